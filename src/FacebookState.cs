/*
 * Drives a tabbed social screen with four panels, selected by the static tabActive. Because the
 * field is static, the last tab chosen is reopened on the next visit. OnEnter resets the per-visit
 * flags, sets up the remembered tab without a beep, and animates the panes in. The general tab
 * shows like and login status. The received tab fetches a race invite through FacebookHandler once
 * per visit. Liking and inviting friends pay career cash through popups. TapMenu animates out and
 * loads the main menu after 0.25s.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

[System.Serializable]
public class FacebookState : State
{
	public LerpHide[] paneLerps;
	public GameObject generalPanel;
	public GameObject invitePanel;
	public GameObject recievedPanel;
	public GameObject rewardPanel;
	
	public Image generalTabBtn;
	public Image inviteTabBtn;
	public Image recievedTabBtn;
	public Image rewardTabBtn;
	
	[System.NonSerialized]
	public static int tabActive;
	
	[Header("General Dependecies")]
	public GameObject likeObject;
	public GameObject likedObject;
	public TMPro.TextMeshProUGUI loginTxt;
	
	[Header("Recieved Dependecies")]
	public TMPro.TextMeshProUGUI nameTxt;
	public TMPro.TextMeshProUGUI timeTxt;
	public string raceId;
	
	[Header("Reward Dependecies")]
	public Image[] profilePics;
	public Sprite basePanelSprite;
	public Button collectRewardBtn;
	public GameObject tapToCollectTxt;
	
	/// <summary>
	/// All three flags are reset in OnEnter. _checkedRaceInv limits the invite fetch to one per
	/// visit, and firstSetup silences the beep on the initial SetupPanel call.
	/// </summary>
	private bool _checkedRaceInv;
	private bool _checkedRewardFriends;
	private bool firstSetup;
	
	public override void OnEnter()
	{
		this._checkedRaceInv = false;
		this._checkedRewardFriends = false;
		this.firstSetup = true;
		this.SetupPanel(FacebookState.tabActive);
		base.OnEnter();
		// Instant hide followed by an animated show, so the panes always slide in from hidden.
		this.LerpItems(false, true);
		this.LerpItems(true);
	}
	
	public virtual void LerpItems(bool show)
	{
		this.LerpItems(show, false);
	}
	
	public virtual void LerpItems(bool show, bool instant)
	{
		var length = this.paneLerps.Length;
		for (var i = 0; i < length; i++)
			this.paneLerps[i].Show(show, instant);
	}
	
	public virtual void SetupPanel(int panel)
	{
		if (!this.firstSetup)
			MenuLogic.Beep();
		this.firstSetup = false;
		FacebookState.tabActive = panel;
		
		//General
		if (tabActive == 0)
			this.SetGeneralPanel();
		
		//Race Request
		if (tabActive == 2)
			this.SetReceivedPanel();
		
		//Global
		this.generalPanel.SetActive(tabActive == 0);
		this.invitePanel.SetActive(tabActive == 1);
		this.recievedPanel.SetActive(tabActive == 2);
		this.rewardPanel.SetActive(tabActive == 3);
		
		// Each tab image is enabled only for the active tab, which highlights it. A value outside
		// 0–3 hides every panel and every highlight.
		this.generalTabBtn.enabled = tabActive == 0;
		this.inviteTabBtn.enabled = tabActive == 1;
		this.recievedTabBtn.enabled = tabActive == 2;
		this.rewardTabBtn.enabled = tabActive == 3;
	}
	
	public virtual void RefreshRaceRequest()
	{
		// panel comes from State. If it is inactive, nothing is fetched, and because
		// SetReceivedPanel has already set _checkedRaceInv, the tab does not retry during this
		// visit.
		if (!this.panel.activeSelf)
		{
			return;
		}
		
		FacebookHandler.CheckForRaceInv(this.OnCheckedForRaceInv);
	}
	
	public virtual void OnCheckedForRaceInv(bool newInv)
	{
		// The newInv flag is not read. The labels are always refreshed from
		// FacebookHandler.CurrentInv.
		this.SetRaceRequest(FacebookHandler.CurrentInv);
	}
	
	public virtual void SetRaceRequest(RaceInv inv)
	{
		//Set the labels
		this.nameTxt.text = inv.name;
		this.timeTxt.text = inv.time;
		this.raceId = inv.raceCode;
	}
	
	public virtual void GoToRaceInv()
	{
		MenuLogic.Beep();
	}
	
	public virtual void SetReceivedPanel()
	{
		if (this._checkedRaceInv)
		{
			return;
		}
		
		this._checkedRaceInv = true;
		this.RefreshRaceRequest();
	}
	
	public virtual void SetGeneralPanel()
	{
		// GetInt returns 0 for a missing key, so this reads as liked only once the key holds 1.
		var hasLiked = PlayerPrefs.GetInt("giftedForSocial") == 1;
		this.likeObject.SetActive(!hasLiked);
		this.likedObject.SetActive(hasLiked);
		// The label names the action a tap will take.
		this.loginTxt.text = !FacebookHandler.IsLoggedIn ? "Login" : "Logout";
	}
	
	public virtual void ToggleLogin()
	{
		MenuLogic.Beep();
		
		// Logout refreshes the panel immediately. Login refreshes it through the callback passed
		// to FacebookHandler.Login.
		if (FacebookHandler.IsLoggedIn) {
			FacebookHandler.Logout();
			this.SetGeneralPanel();
		}
		else
			FacebookHandler.Login(this.SetGeneralPanel, true);
	}
	
	public virtual void Like()
	{
		MenuLogic.Beep();
		// The popup text depends on whether the reward key exists. The payment happens inside the
		// popup callback.
		var hasLiked = PlayerPrefs.HasKey("giftedForSocial");
		var desc = !hasLiked ? "Like us on Facebook for 200 Career Cash!" : "You are about to browse to Facebook, proceed?";
		
		//Create popup to like
		StateMachine.SpawnGenericPopup("Facebook", desc, "OK", true, delegate {
			// The key is checked again when the callback runs and then set, so the 200 is paid at
			// most once per stored key.
			if (!PlayerPrefs.HasKey("giftedForSocial"))
				LANTAVAN.DataStore.Public.GameStateAssistant.UpdateCareerCash(200, true);
			PlayerPrefs.SetInt("giftedForSocial", 1);
			Application.OpenURL("http://www.facebook.com/ExampleStudio");
			this.SetGeneralPanel();
		});
	}
	
	public virtual void InviteToRace()
	{
		MenuLogic.Beep();
	}
	
	public virtual void InviteToGame()
	{
		MenuLogic.Beep();
		// A negative amount means an error and zero means no new friends. Otherwise the reward is
		// 200 per friend, so 3 friends gives "Invited 3 friends for a total of $600 career cash!".
		FacebookHandler.InviteFriendsToGame(delegate (int amount) {
			if (amount < 0)
			{
				StateMachine.SpawnGenericPopup("Error", "Something went wrong, check internet connection", "OK");
			}
			else if (amount == 0)
			{
				StateMachine.SpawnGenericPopup("Reward", "No unique friends invited, you can only invite a friend once", "OK");
			}
			else
			{
				var cashAmount = amount * 200;
				var message = string.Format("Invited {0} {1} for a total of ${2} career cash!", amount, amount != 1 ? "friends" : "friend", cashAmount);
				// The cash is added only in the callback handed to the popup, not when the message
				// is built.
				StateMachine.SpawnGenericPopup("Reward", message, "OK",
												false,
												delegate { LANTAVAN.DataStore.Public.GameStateAssistant.UpdateCareerCash(cashAmount, true); });
			}
		});
	}
	
	public virtual void TapMenu()
	{
		MenuLogic.Beep();
		this.LerpItems(false);
		// The 0.25s delay lets the panes lerp out before the main menu state loads.
		StartCoroutine(this.MenuAfter(0.25f));
	}
	
	public virtual IEnumerator MenuAfter(float time)
	{
		yield return new WaitForSeconds(time);
		StateMachine.LoadSpawnedState(typeof(MainMenuState));
	}
}
