/*
 * Shows the quit-confirmation screen: on entry the panes snap hidden and then animate in. Cancel
 * animates them out and loads MainMenuState after 0.2 s; confirm calls Application.Quit.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class ConfirmQuitState : State
{
    public LerpHide[] paneLerps;

    public override void OnEnter()
    {
        base.OnEnter();
        // Snapping hidden first makes the next call animate in from the hidden position.
        LerpItems(false, true);
        LerpItems(true);
    }

    public virtual void LerpItems(bool show)
    {
        LerpItems(show, false);
    }

    public virtual void LerpItems(bool show, bool instant)
    {
        for (int i = 0; i < paneLerps.Length; i++)
            paneLerps[i].Show(show, instant);
    }

    public virtual void TapCancel()
    {
        // Click sound.
        MenuLogic.Beep();

        StartCoroutine(ToMenuAfter());
    }

    public virtual IEnumerator ToMenuAfter()
    {
        LerpItems(false);
        yield return new WaitForSeconds(0.2f);
        StateMachine.LoadSpawnedState(typeof(MainMenuState));
    }

    public virtual void TapConfirm()
    {
        // Click sound.
        MenuLogic.Beep();

        // Quit the game.
        Application.Quit();
    }
}
