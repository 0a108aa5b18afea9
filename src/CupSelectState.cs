/*
 * Cup selection screen showing one page of cup panes for the championship that GameManager has
 * chosen. The page position lives in GameManager.currentlySelectedCupPage. TapLeft and TapRight
 * keep it within totalCupPages for that championship and ask MenuLogic to refresh. UpdateDisplay
 * sets the cup title, the panes, the arrow visibility, the page label and the banner. Coroutines
 * run a cash count-up and a secret-car unlock overlay in timed steps. A static instance is set by
 * Start or OnEnter, or found on demand by GetInstance.
 */
using System.Collections;
using TMPro;
using UnityEngine;

[System.Serializable]
public class CupSelectState : State
{
    [System.NonSerialized]
    private static CupSelectState instance;
    public TextMeshProUGUI cupTitle;
    public TextMeshProUGUI champTitle;
    public LerpHide leftButton;
    public LerpHide rightButton;
    public CupSelectPane[] cupPanes;
    public CanvasGroup canvasGroup;
    public LerpHide cashObject;
    public TextMeshProUGUI cashText;
    public LerpHide[] paneLerps;
    public LerpHide[] lockLerps;
    public TextMeshProUGUI unlockText;
    public GameObject lockObject;
    /// <summary>
    /// UpdateDisplay fills this many panes, so cupPanes needs at least this many entries.
    /// </summary>
    private int perPage = 4;
    public TextMeshProUGUI pageNo;

    public static CupSelectState GetInstance()
    {
        if (instance == null)
        {
            // Lazy lookup for callers that run before Start or OnEnter has set the instance.
            instance = (CupSelectState)FindObjectOfType(typeof(CupSelectState));
        }
        return instance;
    }


    private void Start()
    {
        instance = this;
    }


    public override void OnEnter()
    {
        base.OnEnter();
        // Fallback in case OnEnter runs before Start has set the instance.
        if (instance == null)
            instance = this;
        DoLerps(false, true);
        leftButton.Show(false, true);
        rightButton.Show(false, true);
        StartCoroutine(DoLerpsAfter(true, 0.03f));
        LockLerps(false, true);
        lockObject.SetActive(false);
    }

    public virtual void UpdateDisplay()
    {
        int champIndex = GameManager.cupCurrentChampionship;
        int pageIndex = GameManager.currentlySelectedCupPage;

        // The page names are indexed first by championship, then by page.
        SetCupName(GameManager.cupSelectionPageNames[champIndex][pageIndex]);

        for (int i = 0; i < perPage; i++)
            cupPanes[i].DisplayTrack(i);

        // With 3 pages and page index 2, the left arrow shows, the right arrow hides, and the
        // label reads "Page 3/3".
        leftButton.Show(pageIndex > 0);
        rightButton.Show(pageIndex < GameManager.totalCupPages[champIndex] - 1);
        pageNo.text = string.Format("Page {0}/{1}", pageIndex + 1, GameManager.totalCupPages[champIndex]);

        UpdateBanner(champIndex);
    }

    public virtual void UpdateBanner(int index)
    {
        string title = null;

        // Indices 0 to 3 get a championship title; any other index falls back to "Select Race".
        switch (index)
        {
            case 0:
                title = "Original Championship";
                break;
            case 1:
                title = "Bonus Championship";
                break;
            case 2:
                title = "Extended Championship";
                break;
            case 3:
                title = "Anniversary Championship";
                break;
            default:
                title = "Select Race";
				break;
        }

        champTitle.text = title;
    }

    public virtual void PlayTrophyParticle(int pane)
    {
        // Clamps out-of-range pane numbers to the nearest pane; with 4 panes, 7 becomes 3.
        pane = Mathf.Clamp(pane, 0, cupPanes.Length - 1);
        cupPanes[pane].PlayTrophyParticles();
    }

    public virtual void PlayUnlockParticle(int pane)
    {
        pane = Mathf.Clamp(pane, 0, cupPanes.Length - 1);
        cupPanes[pane].PlayUnlockParticles();
    }

    public virtual void SetCupName(string cupName)
    {
        cupTitle.text = cupName;
    }

    public virtual void TapRight()
    {
        // Click sound.
        MenuLogic.Beep();

        // Change the page.
        if (GameManager.currentlySelectedCupPage < GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1)
            GameManager.currentlySelectedCupPage++;

        // Update the display.
        MenuLogic.Instance.UpdateCupDisplay();
    }

    public virtual void TapLeft()
    {
        // Click sound.
        MenuLogic.Beep();

        // Change the page.
        if (GameManager.currentlySelectedCupPage > 0)
            GameManager.currentlySelectedCupPage--;

        // Update the display.
        MenuLogic.Instance.UpdateCupDisplay();
    }

    public virtual void TapUpgrades()
    {
        // Click sound.
        MenuLogic.Beep();

        DoLerps(false);
        leftButton.Show(false);
        rightButton.Show(false);

        StartCoroutine(MenuLogic.Instance.leaveCareerSelectionAfter(0.3f));
    }

    public virtual void TapChangeChamp()
    {
        // Click sound.
        MenuLogic.Beep();

        DoLerps(false);
        leftButton.Show(false);
        rightButton.Show(false);

        StartCoroutine(MenuLogic.Instance.OpenChampionSelectAfter(0.3f));
    }

    public virtual void HideAll()
    {
        DoLerps(false);
        leftButton.Show(false);
        rightButton.Show(false);
    }

    /// <summary>
    /// Only interactable is toggled, so the panes stay visible while input is off.
    /// </summary>
    public virtual void SetInteractive(bool isInteractive)
    {
        canvasGroup.interactable = isInteractive;
    }

    public virtual IEnumerator DoLerpsAfter(bool show, float wait)
    {
        yield return new WaitForSeconds(wait);
        DoLerps(show);
    }

    public virtual void DoLerps(bool show)
    {
        DoLerps(show, false);
    }

    public virtual void DoLerps(bool show, bool instant)
    {
        for (int i = 0; i < paneLerps.Length; i++)
            paneLerps[i].Show(show, instant);
    }

    public virtual void LockLerps(bool show)
    {
        LockLerps(show, false);
    }

    public virtual void LockLerps(bool show, bool instant)
    {
        for (int i = 0; i < lockLerps.Length; i++)
            lockLerps[i].Show(show, instant);
    }

    public virtual void AnimateCash(int from, int to)
    {
        StartCoroutine(AnimateCashRoutine(from, to));
    }

    private IEnumerator AnimateCashRoutine(int from, int to)
    {
        // Reused as the pause after the pop-in, after the count and after the hide.
        float pauseTime = 0.55f;

        // The instant call sets the start position so the following Show(true) animates in from
        // there.
        cashObject.Show(false, true);
        cashText.text = "$" + from;
        cashObject.Show(true);

        yield return new WaitForSeconds(cashObject.GetLerpTime() + pauseTime);

        float ticker = 0;
        float target = 0.5f;

        // Counts from "from" to "to" over 0.5 s; going from 1000 to 2000, at ticker 0.25 the label
        // shows $1500.
        while (ticker < target)
        {
            cashText.text = "$" + Mathf.RoundToInt(Mathf.Lerp(from, to, ticker / target));
            ticker += Time.deltaTime;
            yield return null;
        }

        // The loop exits before the fraction reaches 1, so the exact final amount is written here.
        cashText.text = "$" + to;

        yield return new WaitForSeconds(pauseTime);

        cashObject.Show(false);

        yield return new WaitForSeconds(cashObject.GetLerpTime() + pauseTime);
    }

    /// <summary>
    /// The lock overlay is activated and snapped hidden while the panes and arrows go away. After
    /// 0.1 s the lock lerps animate in, and the trailing wait lets a caller that yields on this
    /// coroutine continue once the lock lerps are shown.
    /// </summary>
    public virtual IEnumerator ShowCarUnlock()
    {
        lockObject.SetActive(true);
        LockLerps(false, true);
        DoLerps(false);
        leftButton.Show(false, true);
        rightButton.Show(false, true);

        yield return new WaitForSeconds(0.1f);

        LockLerps(true);

        yield return new WaitForSeconds(0.22f);
    }

    /// <summary>
    /// Reverses ShowCarUnlock: the lock lerps hide, the panes come back after 0.1 s, and lockObject
    /// is deactivated only after a further 0.22 s wait. The arrows are not shown again here.
    /// </summary>
    public virtual IEnumerator HideCarUnlock()
    {
        LockLerps(false);

        yield return new WaitForSeconds(0.1f);

        DoLerps(true);

        yield return new WaitForSeconds(0.22f);

        lockObject.SetActive(false);
    }

    public virtual void SetUnlockText(string newText)
    {
        unlockText.text = newText;
    }

    public virtual void TapUnlockOk()
    {
        // Ending the unlock sequence is left to MenuLogic.
        MenuLogic.Instance.endUnlockSecretCar();
    }
}
