/*
 * Runs the championship selection menu. On entry it matches each pane's lock overlays and trophy
 * stars to the saved game state, snaps the panes hidden and then animates them in. Tapping an
 * unlocked pane starts that championship through MenuLogic. Tapping a locked pane opens a confirm
 * or a not-enough-cash dialog, chosen by comparing career cash with GameManager.championshipCosts.
 * actIndex carries the tapped index from TapChampionship to the dialog text and to TapPurchase, so
 * a tap must come before either. Update polls career cash every frame to refresh the label.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections;
using TMPro;

[System.Serializable]
public class ChampionshipSelectState : State
{
    public GameObject purchaseNotEnough;
    public GameObject purchaseConfirm;
    public LerpHide notEnoughLerp;
    public LerpHide confirmLerp;
    public GameObject[] standardOverlays;
    public GameObject[] lockOverlays;
    public ChampTrophy[] stars;
    public TextMeshProUGUI careerCash;
    public LerpHide[] paneItems;
    public TextMeshProUGUI notEnoughText;
    public TextMeshProUGUI confirmText;
    [Multiline]
    public string notEnoughString;
    [Multiline]
    public string confirmString;
    /// <summary>
    /// Starts at -1 so the first UpdateCash call writes the label whenever cash is not -1.
    /// </summary>
    int currentCash = -1;
    /// <summary>
    /// Index of the last tapped championship. Only TapChampionship sets it; the dialogs and
    /// TapPurchase read it.
    /// </summary>
    int actIndex;

    /// <summary>
    /// Makes Escape trigger TapUpgrades only once per visit to this state; OnEnter clears it.
    /// </summary>
    bool escapeOn;

    public override void OnEnter()
    {
        base.OnEnter();

        UpdateLockStatus();

        // Hide everything.
        purchaseNotEnough.SetActive(false);
        purchaseConfirm.SetActive(false);

        UpdateTrophies();
        // Snapping the panes hidden first gives the ShowAfter call a start point to animate in
        // from, 0.03 s later.
        ShowItems(false, true);
        StartCoroutine(ShowAfter(true, 0.03f));

        escapeOn = false;
    }

    public virtual void ShowItems(bool show, bool instant)
    {
        for (int i = 0; i < paneItems.Length; i++)
            paneItems[i].Show(show, instant);
    }

    public virtual IEnumerator ShowAfter(bool show, float wait)
    {
        yield return new WaitForSeconds(wait);
        ShowItems(show, false);
    }

    public virtual void UpdateLockStatus()
    {
        // Loops to the longer array so a pane with only one kind of overlay is still updated;
        // SetPaneLocked bounds-checks each array on its own.
        int length = Mathf.Max(standardOverlays.Length, lockOverlays.Length);
        for (int i = 0; i < length; i++)
            SetPaneLocked(i, GetIsCareerLocked(i));
    }

    public virtual void SetPaneLocked(int pane, bool locked)
    {
        if (standardOverlays.Length > pane && standardOverlays[pane] != null)
            standardOverlays[pane].SetActive(!locked);

        if (lockOverlays.Length > pane && lockOverlays[pane] != null)
            lockOverlays[pane].SetActive(locked);
    }

    public virtual bool GetIsCareerLocked(int career)
    {
        // Only indices 2 and 3 can be locked, through the "extended" and "anniversary" unlock
        // keys; any other index, negatives included, counts as unlocked.
        switch (career)
        {
            case 2:
                return !LANTAVAN.DataStore.Public.GameStateAssistant.IsChampionshipUnlocked("extended");
            case 3:
                return !LANTAVAN.DataStore.Public.GameStateAssistant.IsChampionshipUnlocked("anniversary");
            default:
                break;
        }

        return false;
    }
    
    public virtual IEnumerator ShowNotEnough(bool show)
    {
        if (show)
        {
            // The cost is formatted with en-US N0 grouping, so 25000 becomes "25,000", and passed
            // as argument 0 to notEnoughString.
            notEnoughText.text = string.Format(notEnoughString, GameManager.championshipCosts[actIndex].ToString("N0", CultureInfo.CreateSpecificCulture("en-US")));
            purchaseNotEnough.SetActive(true);
            // The instant hide resets the lerp so the following Show(true) animates in from
            // hidden.
            notEnoughLerp.Show(false, true);
            notEnoughLerp.Show(true);
        }
        else if (purchaseNotEnough.activeSelf)
        {
            notEnoughLerp.Show(false);
            // Waits 0.21 s for the hide lerp to finish before deactivating. This branch only runs
            // when the dialog is active, so closing an already closed dialog does nothing.
            yield return new WaitForSeconds(0.21f);
            purchaseNotEnough.SetActive(false);
        }
    }

    public virtual IEnumerator ShowConfirm(bool show)
    {
        if (show)
        {
            // Same formatting as the not-enough dialog, using confirmString.
            confirmText.text = string.Format(confirmString, GameManager.championshipCosts[actIndex].ToString("N0", CultureInfo.CreateSpecificCulture("en-US")));
            purchaseConfirm.SetActive(true);
            confirmLerp.Show(false, true);
            confirmLerp.Show(true);
        }
        else if (purchaseConfirm.activeSelf)
        {
            confirmLerp.Show(false);
            yield return new WaitForSeconds(0.21f);
            purchaseConfirm.SetActive(false);
        }
    }

    public virtual void TapChampionship(int index)
    {
        MenuLogic.Beep();
        actIndex = index;
        if (GetIsCareerLocked(index))
        {
            // Cash equal to the cost is enough, so 5000 cash against a 5000 cost shows the confirm
            // dialog.
            if (LANTAVAN.DataStore.Public.GameStateAssistant.CareerCash >= GameManager.championshipCosts[index])
                StartCoroutine(ShowConfirm(true));
            else
                StartCoroutine(ShowNotEnough(true));
        }
        else
        {
            ShowItems(false, false);
            // The panes animate out while ChooseCareerAfter waits 0.3 s.
            StartCoroutine(MenuLogic.Instance.ChooseCareerAfter(index, 0.3f));
            AnalyticsMediator.FireEvent("Buttons:Championship:Selected" + index);
        }
    }

    public virtual void TapUpgrades()
    {
        MenuLogic.Beep();

        ShowItems(false, false);

        StartCoroutine(MenuLogic.Instance.leaveCareerSelectionAfter(0.3f));
    }

    public virtual void TapCancelPurchase()
    {
        MenuLogic.Beep();
        // Both dialogs are closed because either may be open; the one that is inactive returns at
        // once.
        StartCoroutine(ShowConfirm(false));
        StartCoroutine(ShowNotEnough(false));
    }

    public virtual void TapStore()
    {
        MenuLogic.Beep();

        ShowItems(false, false);
        StartCoroutine(ShowConfirm(false));
        StartCoroutine(ShowNotEnough(false));

        StartCoroutine(ToStoreAfter());
    }

    public virtual void TapPurchase()
    {
        MenuLogic.MoneyBeep();

        // PurchaseIndex runs before UpdateLockStatus so the overlays already show the unlock
        // before the career is chosen.
        PurchaseIndex(actIndex);

        StartCoroutine(ShowConfirm(false));
        StartCoroutine(ShowNotEnough(false));

        UpdateLockStatus();

        MenuLogic.Instance.ChooseCareer(actIndex);
    }

    public override bool Escape()
    {
        // When the base state handles Escape, this screen does nothing more.
        if (base.Escape())
            return false;

        if (!escapeOn)
        {
            escapeOn = true;
            TapUpgrades();
        }

        return false;
    }

    public virtual IEnumerator ToStoreAfter()
    {
        yield return new WaitForSeconds(0.22f);
        StateMachine.LoadSpawnedState(typeof(StoreState));
        // Tells StoreState which state to return to when it exits.
        StoreState.exitState = typeof(ChampionshipSelectState);
    }

    public virtual void Update()
    {
        UpdateCash();
    }

    public virtual void UpdateCash()
    {
        // The label is only rewritten when the cash value changes.
        if (currentCash == LANTAVAN.DataStore.Public.GameStateAssistant.CareerCash)
            return;
        currentCash = LANTAVAN.DataStore.Public.GameStateAssistant.CareerCash;
        careerCash.text = "$" + currentCash;
    }

    public virtual void UpdateTrophies()
    {
        // Takes the shorter length so that neither stars nor championshipTrophy is overrun.
        int length = Mathf.Min(stars.Length, GameManager.championshipTrophy.Length);

        for (int i = 0; i < length; i++)
            SetTrophy(i, GameManager.championshipTrophy[i]);
    }

    public virtual void SetTrophy(int i, int trophy)
    {
        // Trophy values map inversely to stars: 1 gives 3, 2 gives 2, 3 gives 1, and anything
        // else, including 0, gives none.
        switch (trophy)
        {
            case 1:
                stars[i].SetStars(3);
                break;
            case 2:
                stars[i].SetStars(2);
                break;
            case 3:
                stars[i].SetStars(1);
                break;
            default:
                stars[i].SetStars(0);
                break;
        }
    }

    public virtual void PurchaseIndex(int i)
    {
        // An out-of-range index or a price of zero or less returns without charging. Cash is not
        // checked here; only TapChampionship's choice of dialog gates the purchase.
        if (i < 0 || i >= GameManager.championshipCosts.Length)
            return;

        int price = GameManager.championshipCosts[i];

        if (price <= 0)
            return;
        
        // Cash is deducted first, then the matching championship key is unlocked.
        LANTAVAN.DataStore.Public.GameStateAssistant.UpdateCareerCash(-price, true);

        switch (i)
        {
            case 2:
                LANTAVAN.DataStore.Public.GameStateAssistant.UnlockChampionship("extended", true);
                break;
            case 3:
                LANTAVAN.DataStore.Public.GameStateAssistant.UnlockChampionship("anniversary", true);
                break;
            default:
                break;
        }
    }
}
