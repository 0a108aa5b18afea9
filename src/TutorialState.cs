/*
 * Tutorial page loaded by Display from a numbered resource prefab. It animates its panes in on
 * enter and destroys itself on exit. TapOkay animates the panes out and, 0.22 real seconds later,
 * clears IsWaiting for callers that poll it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TutorialState : State
{
    bool tapped;
    bool waited;

    [System.NonSerialized]
    static TutorialState instance;

    public AudioClip openSound;

    public LerpHide[] paneLerps;

    public static TutorialState GetInstance()
    {
        if(instance != null)
            return instance;
        instance = (TutorialState)FindObjectOfType(typeof(TutorialState));
        return instance;
    }

    public virtual void Start()
    {
        instance = this;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        if (instance == null)
            instance = this;

        LerpItems(false, true);
        LerpItems(true);

        if(openSound != null)
            MenuLogic.CustomBeep(openSound);
    }

    public override void OnExit()
    {
        base.OnExit();
        // Destroying on exit means every Display instantiates a fresh copy.
        Destroy(gameObject);
    }

    public virtual void LerpItems(bool show)
    {
        LerpItems(show, false);
    }

    public virtual void LerpItems(bool show, bool instant)
    {
        for(int i = 0; i < paneLerps.Length; i++)
        {
            paneLerps[i].Show(show, instant);
        }
    }

    public virtual void TapOkay()
    {
        // tapped blocks repeat taps during the 0.22 s before waited is set.
        if(waited || tapped)
            return;
        MenuLogic.Beep();
        tapped = true;
        LerpItems(false);
        StartCoroutine(SetWaitedAfter());
    }

    public virtual IEnumerator SetWaitedAfter()
    {
        // Real time keeps the wait running when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.22f);
        waited = true;
    }

    public virtual bool IsWaiting()
    {
        return !waited;
    }

    public static TutorialState Display(int index)
    {
        StateMachine.CloseState();
        TutorialState s = (TutorialState)StateMachine.LoadStateResource(typeof(TutorialState), "TutorialState_" + index);
        // The flags are reset after OnEnter has already run inside LoadStateResource; index 3
        // loads TutorialState_3.
        s.waited = false;
        s.tapped = false;
        return s;
    }
}
