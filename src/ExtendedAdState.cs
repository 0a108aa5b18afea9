/*
 * Runs a screen that offers to unlock a championship, selected by actIndex, in exchange for career
 * cash. On entering, the panes are snapped hidden and then animated in one frame later. Skip,
 * Store and Confirm each beep, hide everything, and wait lerpTime before changing state. Buy
 * compares career cash with the price and shows either the confirm panel or the not-enough panel.
 * Cancel brings the panes back. On exit the screen destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Globalization;

[System.Serializable]
public class ExtendedAdState : State
{
	//Panes
	public LerpHide[] paneLerps;
	/// <summary>
	/// Delay used by the *After coroutines before changing state, so the hide lerps started by
	/// HideAll can play out first.
	/// </summary>
	private float lerpTime = 0.22f;
	
	[Header("Champ Info")]
	public int actIndex;
	
	//Shared Purchase Display
	[Header("Purchase Display")]
	public GameObject purchaseNotEnough;
	public GameObject purchaseConfirm;
	
	public LerpHide notEnoughLerp;
	public LerpHide confirmLerp;
	
	public TextMeshProUGUI notEnoughText;
	public TextMeshProUGUI confirmText;

	[Multiline]
	public string notEnoughString;
	[Multiline]
	public string confirmString;
	
	public override void OnEnter()
	{
		base.OnEnter();
		this.purchaseNotEnough.SetActive(false);
		this.purchaseConfirm.SetActive(false);
		// Snapping the panes hidden first means the animated show in EnterAfterFrame always starts
		// from the hidden pose.
		this.ShowItems(false, true);
		this.StartCoroutine(this.EnterAfterFrame());
	}
	
	public virtual IEnumerator EnterAfterFrame()
	{
		yield return null; //Skip frame before showing items
		this.ShowItems(true, false);
	}
	
	public override void OnExit()
	{
		base.OnExit();
		// The state object is destroyed on every exit, so each visit uses a freshly spawned
		// instance.
		Object.Destroy(this.gameObject);
	}
	
	public virtual void ShowItems(bool show, bool instant)
	{
		var length = this.paneLerps.Length;
		for (var i = 0; i < length; i++)
			this.paneLerps[i].Show(show, instant);
	}
	
	public virtual IEnumerator ShowNotEnough(bool show)
	{
		if (show)
		{
			this.notEnoughText.text = string.Format(this.notEnoughString, GameManager.championshipCosts[this.actIndex].ToString ("N0", CultureInfo.CreateSpecificCulture("en-US")));
			
			this.purchaseNotEnough.SetActive(true);
			
			// Hiding instantly before showing makes the show lerp play from the hidden pose, even
			// if the panel was left mid-animation.
			this.notEnoughLerp.Show(false, true);
			this.notEnoughLerp.Show(true);
		}
		else
		{
			// Nothing happens when the panel is already inactive. Otherwise it lerps out and is
			// deactivated after 0.21s.
			if (this.purchaseNotEnough.activeSelf)
			{
				this.notEnoughLerp.Show(false);
				yield return new WaitForSeconds(0.21f);
				this.purchaseNotEnough.SetActive(false);
			}
		}
	}
	
	public virtual IEnumerator ShowConfirm(bool show)
	{
		if (show)
		{
			this.confirmText.text = string.Format(this.confirmString, GameManager.championshipCosts[actIndex].ToString ("N0", CultureInfo.CreateSpecificCulture("en-US")));
			
			this.purchaseConfirm.SetActive(true);
			
			this.confirmLerp.Show(false, true);
			this.confirmLerp.Show(true);
		}
		else
		{
			if (this.purchaseConfirm.activeSelf)
			{
				this.confirmLerp.Show(false);
				yield return new WaitForSeconds(0.21f);
				this.purchaseConfirm.SetActive(false);
			}
		}
	}
	
	public virtual void HideAll()
	{
		this.ShowItems(false, false);
		// Both hide coroutines run at once, and each does nothing if its panel is not active.
		this.StartCoroutine(this.ShowNotEnough(false));
		this.StartCoroutine(this.ShowConfirm(false));
	}
	
	public virtual void TapSkip()
	{
		MenuLogic.Beep();
		this.HideAll();
		StartCoroutine(this.SkipAfter());
		AnalyticsMediator.FireEvent("Buttons:Advert:Skip");
	}
	
	public virtual IEnumerator SkipAfter()
	{
		yield return new WaitForSeconds(this.lerpTime);
		MenuLogic.Instance.OpenChampionSelect();
	}
	
	public virtual void TapStore()
	{
		MenuLogic.Beep();
		this.HideAll();
		StartCoroutine(this.StoreAfter());
		AnalyticsMediator.FireEvent("Buttons:Advert:Store");
	}
	
	public virtual IEnumerator StoreAfter()
	{
		yield return new WaitForSeconds(this.lerpTime);
		StateMachine.LoadSpawnedState(typeof(StoreState));
		StoreState.specialAdExit = this.actIndex;
	}
	
	public virtual void TapBuy()
	{
		MenuLogic.Beep();
		this.ShowItems(false, false);
		
		// A player with exactly the price counts as able to afford it. Only one of the two panels
		// ends up shown.
		if (LANTAVAN.DataStore.Public.GameStateAssistant.CareerCash >= GameManager.championshipCosts[this.actIndex])
		{
			StartCoroutine(ShowNotEnough(false));
			StartCoroutine(ShowConfirm(true));
		}
		else
		{
			StartCoroutine(ShowNotEnough(true));
			StartCoroutine(ShowConfirm(false));
		}
		AnalyticsMediator.FireEvent("Buttons:Advert:Buy");
	}
	
	public virtual void TapCancel()
	{
		MenuLogic.Beep();
		// Cancel reverses TapBuy: the panes animate back in and both purchase panels close.
		this.ShowItems(true, false);
		StartCoroutine(this.ShowNotEnough(false));
		StartCoroutine(this.ShowConfirm(false));
	}
	
	public virtual void TapConfirm()
	{
		MenuLogic.Beep();
		this.HideAll();
		// Cash is deducted and the championship unlocked right away. Only the state change waits
		// for lerpTime.
		this.PurchaseIndex(this.actIndex);
		StartCoroutine(this.ConfirmAfter());
	}
	
	public virtual IEnumerator ConfirmAfter()
	{
		yield return new WaitForSeconds(this.lerpTime);
		StateMachine.CloseState();
		MenuLogic.Instance.OpenChampionSelect();
	}
	
	public virtual void PurchaseIndex(int i)
	{
		// An out-of-range index, or a price of zero or less, returns without touching cash or
		// unlocks.
		if (i < 0 || i >= GameManager.championshipCosts.Length)
		{
			return;
		}
		
		var price = GameManager.championshipCosts[i];
		if (price <= 0)
		{
			return;
		}
		
		LANTAVAN.DataStore.Public.GameStateAssistant.UpdateCareerCash(-price, true);
		// Only indices 2 and 3 unlock a championship. Any other valid index with a positive price
		// deducts cash and unlocks nothing.
		switch (i)
		{
		case 2:
			LANTAVAN.DataStore.Public.GameStateAssistant.UnlockChampionship("extended", true);
			break;
		case 3:
			LANTAVAN.DataStore.Public.GameStateAssistant.UnlockChampionship("anniversary", true);
			break;
		}
	}
}
