/*
 * Runs the front menu. Each navigation button animates the menu out, disables input on the
 * CanvasGroup, logs an analytics event, and hands off to MenuLogic or loads another state. Escape
 * starts a quit confirmation only once per visit. The Google Plus, Twitter and Steam buttons show
 * a popup whose confirm action may award 200 career cash and then opens a page. The award is
 * guarded by the same "giftedForSocial" key that FacebookState uses, so one claim covers every
 * social button on both screens.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;

[System.Serializable]
public class MainMenuState : State
{
	public Animator anim;
	public CanvasGroup group;
	public GameObject socialAwardText;
	
	/// <summary>
	/// Name of the animator bool that drives the show and hide animation.
	/// </summary>
	private string animShow = "Show";
	/// <summary>
	/// Blocks repeated back presses until OnEnter clears it again.
	/// </summary>
	private bool escaped;
	
	public override void OnEnter()
	{
		base.OnEnter();
		this.escaped = false;
		// Input is re-enabled on entry because every navigation button leaves the group
		// non-interactable.
		this.Animate(true);
		this.Interact(true);
		this.UpdateSocialText();
	}

	public virtual void Career()
	{
		this.Animate(false);
		this.Interact(false);
		// Career and Quickrace call MenuLogic directly. Options, Store and Multiplayer return
		// coroutines that run on this component.
		MenuLogic.Instance.gotoCareer();
		AnalyticsMediator.FireEvent("Buttons:MainMenu:Career");
	}
		
	public virtual void Options()
	{
		this.Animate(false);
		this.Interact(false);
		StartCoroutine(MenuLogic.Instance.gotoOptions());
		AnalyticsMediator.FireEvent("Buttons:MainMenu:Option");
	}
		
	public virtual void Store()
	{
		this.Animate(false);
		this.Interact(false);
		StartCoroutine(MenuLogic.Instance.OpenStoreFromFront());
		AnalyticsMediator.FireEvent("Buttons:MainMenu:Store");
	}

	public virtual void Quickrace()
	{
		this.Animate(false);
		this.Interact(false);
		MenuLogic.Instance.gotoQuickRace();
		AnalyticsMediator.FireEvent("Buttons:MainMenu:Quickrace");
	}

	public virtual void Multiplayer()
	{
		this.Animate (false);
		this.Interact (false);
		StartCoroutine(MenuLogic.Instance.gotoMultiplayer());
		AnalyticsMediator.FireEvent("Buttons:MainMenu:Multiplayer");
	}
	
	public virtual void Facebook()
	{
		this.Animate(false);
		this.Interact(false);
		MenuLogic.Beep();
		StartCoroutine(this.FacebookAfter());
		AnalyticsMediator.FireEvent("Buttons:MainMenu:Facebook");
	}
	
	IEnumerator FacebookAfter()
	{
		yield return new WaitForSeconds(0.2f);
		StateMachine.LoadSpawnedState(typeof(FacebookState));
	}
	
	public virtual void Animate(bool show)
	{
		this.anim.SetBool(this.animShow, show); //Use bools instead to have the animator control the interactability
	}

	public virtual void Interact(bool isInteract)
	{
		// The CanvasGroup is optional. Without it only the animator changes.
		if (this.group == null)
		{
			return;
		}
		
		this.group.interactable = isInteract;
	}

	public override bool Escape()
	{
		//Ignore when we're trying to quit
		if (this.escaped)
		{
			// Both paths return false. A second press is ignored until the state is entered again.
			return false;
		}
		
		MenuLogic.Beep();
		this.escaped = true;
		this.Animate(false);
		this.Interact(false);
		// Waits 0.2s for the out-animation, then loads ConfirmQuitState.
		StartCoroutine(this.QuitAfter());
		return false;
	}
	
	public virtual IEnumerator QuitAfter()
	{
		yield return new WaitForSeconds(0.2f);
		StateMachine.LoadSpawnedState(typeof(ConfirmQuitState));
	}
	
	//Menu awarding
	public virtual void UpdateSocialText()
	{
		if (this.socialAwardText == null)
		{
			return;
		}
		
		// The award hint is visible only while the social reward has not been claimed.
		this.socialAwardText.SetActive(!PlayerPrefs.HasKey("giftedForSocial"));
	}
	
	public virtual void AwardSocial()
	{
		// The key check makes the 200 award a one-time grant shared with FacebookState's like
		// reward.
		if (!PlayerPrefs.HasKey("giftedForSocial"))
		{
			LANTAVAN.DataStore.Public.GameStateAssistant.UpdateCareerCash(200, true);
			PlayerPrefs.SetInt("giftedForSocial", 1);
		}
		
		UpdateSocialText();
	}

	public virtual void TapGooglePlus()
	{
		MenuLogic.Beep();
		
		var hasGifted = PlayerPrefs.HasKey("giftedForSocial");
		var desc = !hasGifted ? "+1 us on Google Plus for 200 Career Cash!" : "You are about to open Google+, proceed?";

		//Create popup to if it wants to follow
		StateMachine.SpawnGenericPopup("Plus", desc, "OK", true, delegate {
			// The award is made before the page opens, and only after the popup's OK is pressed.
			this.AwardSocial();
			Application.OpenURL("https://plus.google.com/PROFILE_ID/posts");
		});
	}

	public virtual void TapTwitter()
	{
		MenuLogic.Beep();
		
		var hasGifted = PlayerPrefs.HasKey("giftedForSocial");
		var desc = !hasGifted ? "Follow us on Twitter for 200 Career Cash!" : "You are about to open Twitter, proceed?";

		//Create popup to if it wants to follow
		StateMachine.SpawnGenericPopup("Twitter", desc, "OK", true, delegate {
			this.AwardSocial();
			Application.OpenURL("http://twitter.com/#!/ExampleStudio");
		});
		AnalyticsMediator.FireEvent("Buttons:MainMenu:Twitter");
	}

	public virtual void TapSteam()
	{
		MenuLogic.Beep();

		var hasGifted = PlayerPrefs.HasKey("giftedForSocial");
		var desc = !hasGifted ? "Follow us on Steam for 200 Career Cash!" : "You are about to browse to Steam, proceed?";

		//Create popup to if it wants to follow
		StateMachine.SpawnGenericPopup("Steam", desc, "OK", true, delegate {
			this.AwardSocial();
			Application.OpenURL("http://steamcommunity.com//app/APP_ID");
		});
	}
	
	public virtual void TapGameCenter()
	{
		GameCenterBinding.showAchievements();
		AnalyticsMediator.FireEvent("Buttons:MainMenu:GameCenter");
	}

	public virtual void TapGooglePlay()
	{
		GameCenterBinding.showAchievements();
		AnalyticsMediator.FireEvent("Buttons:MainMenu:GooglePlay");
	}
}
