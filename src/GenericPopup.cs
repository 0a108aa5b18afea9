/*
 * Modal popup with a title, body text, main button and optional cancel button. Init fills the
 * texts, stores the callback and animates the panes in. The main button, cancel and Escape all run
 * Close, which animates out, waits 0.2 s, tells StateMachine the popup is gone and destroys it.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class GenericPopup : MonoBehaviour
{
    public TextMeshProUGUI titleTxt;
    public TextMeshProUGUI subTxt;
    public TextMeshProUGUI buttonTxt;
    public GameObject cancelButton;

    public LerpHide[] paneItems;
    public LerpCanvasGroup group;

    private System.Action call;

    public virtual void LerpItems(bool show)
    {
        LerpItems(show, false);
    }

    public virtual void LerpItems(bool show, bool instant)
    {
        for(int i = 0; i < paneItems.Length; i++)
        {
            paneItems[i].Show(show, instant);
        }
        if(instant)
            group.SetVisibleInstant(show);
        else
            group.SetVisible(show);
    }

    public virtual void Init(string title, string subText, string button, bool hasCancel, Action callback)
    {
        titleTxt.text = title;
        subTxt.text = subText;
        buttonTxt.text = button;
        cancelButton.SetActive(hasCancel);
        call = callback;
        // Snapping everything hidden first makes the show animation start from the hidden state.
        LerpItems(false, true);
        LerpItems(true);
    }

    /// <summary>
    /// Set by Close, so taps during the 0.2 s exit are ignored.
    /// </summary>
    bool closing;

    public virtual void TapCancel()
    {
        if(closing)
            return;
        MenuLogic.Beep();
        StartCoroutine(Close());

    }

    public virtual void TapButton()
    {
        if(closing)
            return;
        MenuLogic.Beep();
        // Only the main button runs the callback, and it runs before the close starts.
        if(call != null)
            call();
        StartCoroutine(Close());

    }

    public virtual void Escape()
    {
        if(closing)
            return;
        StartCoroutine(Close());
    }

    public virtual IEnumerator Close()
    {
        closing = true;
        LerpItems(false);
        yield return new WaitForSeconds(0.2f);
        StateMachine.NotifyClosePopup();
        Destroy(gameObject);
    }
}
