/*
 * Drives the multiplayer lobby screen. SetPanel records the chosen MpPanel in currentPanel and
 * activates only the matching panel, and TappedBack walks backwards through those panels. Most
 * button handlers forward to MenuLogic, MMRGameCenterFacilitator, PhotonMatchMaker or
 * FacebookHandler. The public setters (SetRacePanel, SetReadyState, UpdatePlayerEntry,
 * ShowMessage) fill in match settings, player rows and errors. Update runs a one-second poll that
 * refreshes the connectivity buttons, the invite list or the searching dots, depending on the
 * current panel. It also watches online configuration every frame and gives up after ten seconds.
 * Awake sets the static Instance and subscribes SetupInvites to invite updates until OnDestroy
 * removes it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using Crosstales.BWF.Manager;

[System.Serializable]
public class MultiplayerState : State
{
	/// <summary>
	/// Assigned in Awake to the instance that woke last.
	/// </summary>
	[System.NonSerialized]
	public static MultiplayerState Instance;
	
	[HeaderAttribute("Panels")]
	public GameObject matchSettingsPanel;
	
	public GameObject searchingPanel;
	
	public GameObject connectingPanel;
	
	public GameObject chooseConnectionPanel;
	
	public GameObject matchMethodPanel;
	
	public GameObject chooseInvitePanel;
	
	public GameObject invitesPanel;
	
	public GameObject errorPanel;
	
	public GameObject configuringPanel;
	
	/// <summary>
	/// Seconds left until the next poll in Update. The constructor sets it to 1, and it goes back
	/// to 1 each time it reaches zero or below.
	/// </summary>
	private float timeTillNextPoll;
	
	/// <summary>
	/// Panel most recently chosen through SetPanel. Update, CloseMessage and TappedBack branch on
	/// it.
	/// </summary>
	private MpPanel currentPanel;
	
	[HeaderAttribute("Connection buttons")]
	public CanvasGroup onlineCG;
	
	public CanvasGroup wifiCG;
	
	public CanvasGroup bluetoothCG;
	
	public InputField nameInput;
	
	[HeaderAttribute("Connecting Feedback")]
	public TextMeshProUGUI[] connectingFeedbackTxts;
	
	[HeaderAttribute("Match Settings")]
	public TextMeshProUGUI trackName;
	
	public TextMeshProUGUI lapTxtEdit;
	
	public TextMeshProUGUI lapTxtView;
	
	public TextMeshProUGUI upgradeTxt;
	
	public Button upgradeBtn;
	
	public Image upgradeIcon;
	
	public Sprite upgradeLow;
	
	public Sprite upgradeMed;
	
	public Sprite upgradeHigh;
	
	public GameObject upgradeBG;
	
	public GameObject topView;
	
	public GameObject topEdit;
	
	public GameObject midView;
	
	public GameObject midEdit;
	
	[HeaderAttribute("Start Button")]
	public LerpHide startBtnLerp;
	
	public CanvasGroup startBtnCanvas;
	
	public GameObject startBtnWaitingTxt;
	
	public GameObject startBtnReadyTxt;
	
	[HeaderAttribute("Match Players")]
	public Text[] nameEntries;
	
	public Text[] carEntries;
	
	public Text[] skinEntries;
	
	public Text[] statusEntries;
	
	public GameObject[] entries;
	
	[HeaderAttribute("Invite Panel")]
	public Text[] senderEntries;
	
	public Text[] platformEntries;
	
	public Text[] timeEntries;
	
	public GameObject[] invEntries;
	
	public GameObject FacebookInvLoginTxt;
	
	public GameObject gameServicesInvLoginTxt;
	
	public GameObject FacebookInvAltTxt;
	
	public GameObject gameServicesInvAltTxt;
	
	[HeaderAttribute("Error Panel")]
	public TextMeshProUGUI errorTxt;
	
	[HeaderAttribute("Start Button")]
	public LerpHide hostBtnLerp;
	
	public CanvasGroup hostBtnCanvas;
	
	[HeaderAttribute("Lerps")]
	public LerpHide chooseConnectionLerp;
	
	public LerpHide backButtonLerp;
	
	/// <summary>
	/// Set by TappedWifi and used up by the next switch to Searching, which then shows the host
	/// button once and clears this flag.
	/// </summary>
	private bool _searchingForWifiGame;
	
	/// <summary>
	/// Seconds spent on the ConfigureOnline panel. TappedOnline resets it and Update adds frame
	/// time to it; past 10 the error panel is shown.
	/// </summary>
	private float _onlineConfigureTime;
	
	/// <summary>
	/// Count of one-second polls. Modulo checks on it fire invite checks on every tenth poll on the
	/// main menu and every fifth on the invites panel.
	/// </summary>
	private int _pollCount;
	
	/// <summary>
	/// True only while OnEnter runs. During that time SetPanel and SetHostButton skip their
	/// animated lerps, because OnEnter snaps those buttons itself.
	/// </summary>
	private bool _isSetupPhase;
	
	public GameObject[] googleAssets;
	
	public GameObject[] iosAssets;
	
	/// <summary>
	/// If this is set before the state is entered, OnEnter keeps whatever panel is showing instead
	/// of resetting to ChooseConnection. That entry then clears the flag.
	/// </summary>
	[NonSerialized]
	public static bool skipStartPanel;
	
	[HeaderAttribute("Loading Panel")]
	public TextMeshProUGUI loadingTxt;
	
	/// <summary>
	/// Number of dots appended to the searching text; it cycles from 0 to 6.
	/// </summary>
	private int loadingDots;
	
	/// <summary>
	/// Gates every Debug.Log call in this class.
	/// </summary>
	private bool debug = false;
	
	public MultiplayerState() : base()
	{
		// Makes the first poll happen one second after Update starts running.
		timeTillNextPoll = 1f;
	}
	
	static MultiplayerState()
	{
	}
	
	/// <summary>
	/// Registers the singleton and hooks SetupInvites to invite updates. Because useIosAssets is
	/// fixed to false, every googleAssets object is activated and every iosAssets object is
	/// deactivated.
	/// </summary>
	public virtual void Awake()
	{
		Instance = this;
		MMRGameCenterFacilitator.OnInvitesUpdated += new System.Action(SetupInvites);
		bool useIosAssets = false;
		int i = 0;
		while (i < googleAssets.Length)
		{
			googleAssets[i].SetActive(!useIosAssets);
			i++;
		}
		int j = 0;
		while (j < iosAssets.Length)
		{
			iosAssets[j].SetActive(useIosAssets);
			j++;
		}
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		// Keeps SetPanel from starting animated start- and host-button lerps during entry, since
		// the instant hides below replace them.
		_isSetupPhase = true;
		if (!skipStartPanel)
		{
			SetPanel(MpPanel.ChooseConnection);
			// Snaps the panel hidden and then animates it in, so it always slides in from its
			// hidden pose.
			chooseConnectionLerp.Show(false, true);
			chooseConnectionLerp.Show(true);
		}
		else
		{
			skipStartPanel = false;
		}
		// The back, host and start buttons are snapped hidden. Only the back button is animated
		// back in; the others wait for SetPanel or SetHostButton.
		backButtonLerp.Show(false, true);
		hostBtnLerp.Show(false, true);
		startBtnLerp.Show(false, true);
		backButtonLerp.Show(true);
		_isSetupPhase = false;
	}
	
	public virtual void Update()
	{
		// Counts down using frame time, so the block below runs about once per second.
		timeTillNextPoll -= Time.deltaTime;
		if (!(timeTillNextPoll > 0f))
		{
			_pollCount++;
			timeTillNextPoll = 1f;
			// This check runs even when another state is current. On the main menu, every tenth
			// poll (about every 10 seconds) checks for race invites.
			if (StateMachine.currentState != null && StateMachine.currentState.GetType() == typeof(MainMenuState))
			{
				if (_pollCount % 10 == 0)
				{
					FacebookHandler.CheckForRaceInv(null);
				}
			}
			// The rest of the polled work applies only while this state is the current one.
			if (StateMachine.currentState == null || StateMachine.currentState.GetType() != typeof(MultiplayerState))
			{
				return;
			}
			if (currentPanel == MpPanel.ChooseConnection)
			{
				PollConnectivity();
			}
			if (currentPanel == MpPanel.Invites)
			{
				SetupInvites();
				if (_pollCount % 5 == 0)
				{
					FacebookHandler.CheckForRaceInv(null);
				}
			}
			if (currentPanel == MpPanel.Searching)
			{
				// Cycles through 0 to 6 dots. For example, the sixth poll ends the text in six
				// dots and the seventh shows none.
				loadingDots = (loadingDots + 1) % 7;
				string searchingText = (!string.IsNullOrEmpty(MMRGameCenterFacilitator.CustomLoadingString)) ? MMRGameCenterFacilitator.CustomLoadingString : "Searching for games";
				int dotsAdded = 0;
				while (dotsAdded < loadingDots)
				{
					searchingText = searchingText + ".";
					dotsAdded++;
				}
				loadingTxt.text = searchingText;
			}
		}
		// Checked on every frame rather than once per poll, except poll frames that returned early
		// above. As soon as the facilitator has a WAN id, the online panel opens.
		if (currentPanel == MpPanel.ConfigureOnline)
		{
			if (!string.IsNullOrEmpty(MMRGameCenterFacilitator.Instance.WanNetID))
			{
				MenuLogic.Instance.ChooseOnlinePanel();
			}
			_onlineConfigureTime += Time.deltaTime;
			// After 10 seconds without an id, the error panel appears. ShowMessage moves
			// currentPanel away from ConfigureOnline, so this fires only once.
			if (_onlineConfigureTime > 10f)
			{
				ShowMessage("Couldn't configure online.\nPlease confirm you have internet connection.", true);
			}
		}
	}
	
	/// <summary>
	/// The online button is always passed as available, while the wifi and bluetooth buttons follow
	/// their platform checks.
	/// </summary>
	public virtual void PollConnectivity()
	{
		bool wifiAvailable = NetConnectionUnityNetwork.IsLocalWifiAvailable();
		bool bluetoothAvailable = NetConnectionGameKit.IsBluetoothAvailable();
		bool isAuthenticated = GameCenterBinding.isPlayerAuthenticated();
		bool onlineAvailable = true;
		string currentLiveVersionAndroid = GameManager.currentLiveVersionAndroid;
		SetConnectionButton(onlineCG, onlineAvailable);
		SetConnectionButton(wifiCG, wifiAvailable);
		SetConnectionButton(bluetoothCG, bluetoothAvailable);
	}
	
	/// <summary>
	/// An unavailable button stays visible at 60% opacity and cannot be clicked.
	/// </summary>
	public virtual void SetConnectionButton(CanvasGroup cg, bool active)
	{
		cg.interactable = active;
		cg.alpha = ((!active) ? 0.6f : 1f);
	}
	
	/// <summary>
	/// The argument is replaced by the input field's text. An empty name, or one BadWordManager
	/// flags, becomes "Player"; that fallback is written back to the field and then stored under
	/// the "playerName" key that SetPanel reads.
	/// </summary>
	public virtual void SaveName(string enteredName)
	{
		enteredName = nameInput.text;
		bool isBadWord = BadWordManager.Contains(enteredName, new string[0]);
		if (enteredName.Length == 0 || isBadWord)
		{
			enteredName = "Player";
			nameInput.text = enteredName;
		}
		PlayerPrefs.SetString("playerName", enteredName);
	}
	
	/// <summary>
	/// Copies each feedback string to the text slot with the same index. feedback must not be
	/// longer than connectingFeedbackTxts, and any slots beyond it keep their previous text.
	/// </summary>
	public virtual void UpdateFeedbackTexts(string[] feedback)
	{
		int i = 0;
		while (i < feedback.Length)
		{
			connectingFeedbackTxts[i].text = feedback[i];
			i++;
		}
	}
	
	/// <summary>
	/// Shows the error panel with the message. CloseMessage leaves it through TappedBack, which
	/// resets the facilitator and returns to ChooseConnection.
	/// </summary>
	public virtual void ShowMessage(string message, bool closable)
	{
		if (debug)
		{
			Debug.Log("showing multiplayer error: " + message);
		}
		SetPanel(MpPanel.Error);
		errorTxt.text = message;
	}
	
	public virtual void CloseMessage()
	{
		if (currentPanel == MpPanel.Error)
		{
			TappedBack();
		}
	}
	
	public virtual void SetReadyState(bool hostReady, bool clientsReady)
	{
		// The start button is enabled only when both sides are ready. For example, (true, false)
		// leaves it disabled with the waiting text showing.
		bool canStart = (!hostReady) ? false : clientsReady;
		startBtnCanvas.interactable = canStart;
		startBtnWaitingTxt.SetActive(!canStart);
		startBtnReadyTxt.SetActive(canStart);
	}
	
	/// <summary>
	/// Laps are shown with an x prefix in both the edit and view labels, for example "x3".
	/// Difficulty 0 shows Low, 1 shows Med, and any other value, including negatives, shows High.
	/// </summary>
	public virtual void SetRacePanel(int track, int laps, int difficulty)
	{
		SetRaceTrack(track);
		lapTxtEdit.text = "x" + laps;
		lapTxtView.text = "x" + laps;
		if (difficulty == 0)
		{
			upgradeTxt.text = "Low";
			upgradeIcon.sprite = upgradeLow;
		}
		else
		{
			if (difficulty == 1)
			{
				upgradeTxt.text = "Med";
				upgradeIcon.sprite = upgradeMed;
			}
			else
			{
				upgradeTxt.text = "High";
				upgradeIcon.sprite = upgradeHigh;
			}
		}
	}
	
	public virtual void SetRaceTrack(int track)
	{
		// track indexes GameManager.levelDisplayName directly, so it must lie within that array.
		trackName.text = GameManager.levelDisplayName[track];
	}
	
	/// <summary>
	/// The handlers from here to TapEdit only forward the tap to MenuLogic and change nothing on
	/// this screen themselves.
	/// </summary>
	public virtual void TrackArrowLeft()
	{
		MenuLogic.Instance.mpTrackChangeLeft();
	}
	
	public virtual void TrackArrowRight()
	{
		MenuLogic.Instance.mpTrackChangeRight();
	}
	
	public virtual void ToggleUpgrades()
	{
		MenuLogic.Instance.toggleMpUpgrades();
	}
	
	public virtual void ToggleLaps()
	{
		MenuLogic.Instance.toggleMpLaps();
	}
	
	public virtual void ToggleCar()
	{
		MenuLogic.Instance.toggleMpCarModel();
	}
	
	public virtual void TogglePaint()
	{
		MenuLogic.Instance.toggleMpCarSkin();
	}
	
	public virtual void TapReady()
	{
		MenuLogic.Instance.setHostReady();
	}
	
	public virtual void TapEdit()
	{
		MenuLogic.Instance.setHostEdit();
	}
	
	public virtual void StartGame()
	{
		// The PhotonMatchMaker match is disconnected before MenuLogic starts the game.
		PhotonMatchMaker.Instance.disconnectFromMatch();
		MenuLogic.Instance.startMpGame();
	}
	
	public virtual void SetRaceEdit(bool isHost)
	{
		SetPlayerReady(false, isHost);
	}
	
	public virtual void SetRaceReady(bool isHost)
	{
		SetPlayerReady(true, isHost);
	}
	
	public virtual void SetPlayerReady(bool ready, bool isHost)
	{
		// Edit controls appear only for a host who is not ready. Ready shows top and mid views. A
		// non-ready host gets both edit parts and the upgrade button. A non-ready client gets the
		// top view and the mid edit part, with upgrades disabled.
		bool canEdit = (!ready) ? isHost : false;
		topView.SetActive(!canEdit);
		midView.SetActive(ready);
		topEdit.SetActive(canEdit);
		midEdit.SetActive(!ready);
		upgradeBtn.interactable = canEdit;
		upgradeBG.SetActive(canEdit);
	}
	
	public virtual void HidePlayerEntries()
	{
		int i = 0;
		// Always hides exactly four rows, so entries needs at least four elements.
		while (i < 4)
		{
			HidePlayerEntry(i);
			i++;
		}
	}
	
	public virtual void HidePlayerEntry(int i)
	{
		SetPlayerEntryDisplay(i, false);
	}
	
	/// <summary>
	/// player indexes all four text arrays and entries, so each of them must cover that index. The
	/// row is shown after its texts are filled.
	/// </summary>
	public virtual void UpdatePlayerEntry(int player, string name, string car, string paint, string status, bool ghosted)
	{
		nameEntries[player].text = name;
		carEntries[player].text = car;
		skinEntries[player].text = paint;
		statusEntries[player].text = status;
		SetPlayerEntryDisplay(player, true);
	}
	
	public virtual void SetPlayerEntryDisplay(int i, bool show)
	{
		entries[i].SetActive(show);
	}
	
	public virtual void TappedOnline()
	{
		AnalyticsMediator.FireEvent("Buttons:Multiplayer:Online");
		// With a WAN id the online panel opens at once. Otherwise the configuring panel appears
		// with a fresh timer, and Update finishes the step later or shows the error after 10
		// seconds.
		if (!string.IsNullOrEmpty(MMRGameCenterFacilitator.Instance.WanNetID))
		{
			MenuLogic.Instance.ChooseOnlinePanel();
		}
		else
		{
			_onlineConfigureTime = 0;
			SetPanel(MpPanel.ConfigureOnline);
		}
	}
	
	public virtual void TappedWifi()
	{
		AnalyticsMediator.FireEvent("Buttons:Multiplayer:Wifi");
		// Set before ChooseWiFi so that the next switch to Searching also shows the host button.
		_searchingForWifiGame = true;
		MenuLogic.Instance.ChooseWiFi();
	}
	
	public virtual void TappedBluetooth()
	{
		MenuLogic.Instance.ChooseBluetooth();
	}
	
	public virtual void TappedInvite()
	{
		AnalyticsMediator.FireEvent("Buttons:Multiplayer:Invite");
		SetPanel(MpPanel.ChooseInvite);
	}
	
	public virtual void TappedRandom()
	{
		AnalyticsMediator.FireEvent("Buttons:Multiplayer:Random");
		// Photon is set up on the facilitator before MenuLogic starts auto-matching.
		MMRGameCenterFacilitator.Instance.SetupPhoton();
		MenuLogic.Instance.ChooseOnlineAutoMatch();
	}
	
	public virtual void TappedFacebook()
	{
		AnalyticsMediator.FireEvent("Buttons:Multiplayer:InvFacebook");
		FacebookHandler.InviteFriendsToRace(OnFbFriendsInvited);
	}
	
	public virtual void TappedHost()
	{
		MenuLogic.Instance.SwitchToHostMode();
	}
	
	/// <summary>
	/// ChooseConnection leaves the lobby, and ChooseMatchMethod returns to ChooseConnection. Match
	/// settings, searching, error, connecting and configuring all reset the facilitator and leave
	/// the join panel before returning to ChooseConnection. ChooseInvite and Invites return to
	/// ChooseMatchMethod. Any other panel gets only the beep.
	/// </summary>
	public virtual void TappedBack()
	{
		MenuLogic.Instance.beep();
		MpPanel mpPanel = currentPanel;
		if (mpPanel == MpPanel.ChooseConnection)
		{
			LerpToMenu();
		}
		else
		{
			if (mpPanel == MpPanel.ChooseMatchMethod)
			{
				SetPanel(MpPanel.ChooseConnection);
			}
			else
			{
				if (mpPanel == MpPanel.MatchSettings || mpPanel == MpPanel.Searching || mpPanel == MpPanel.Error || mpPanel == MpPanel.Connecting || mpPanel == MpPanel.ConfigureOnline)
				{
					MMRGameCenterFacilitator.Instance.ResetGCFacilitator();
					MenuLogic.Instance.leaveJoinPanel();
					SetPanel(MpPanel.ChooseConnection);
				}
				else
				{
					if (mpPanel == MpPanel.ChooseInvite)
					{
						SetPanel(MpPanel.ChooseMatchMethod);
					}
					else
					{
						if (mpPanel == MpPanel.Invites)
						{
							SetPanel(MpPanel.ChooseMatchMethod);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Animates every lobby button out, then runs MenuLogic's leaveMPLogin coroutine on this
	/// component.
	/// </summary>
	private void LerpToMenu()
	{
		hostBtnLerp.Show(false);
		startBtnLerp.Show(false);
		chooseConnectionLerp.Show(false);
		backButtonLerp.Show(false);
		StartCoroutine(MenuLogic.Instance.leaveMPLogin());
	}
	
	/// <summary>
	/// Callback passed to FacebookHandler.InviteFriendsToRace. Zero invited friends changes
	/// nothing. Otherwise the match details use the invite id and a count of invitees plus one, so
	/// 3 friends gives 4.
	/// </summary>
	private void OnFbFriendsInvited(int amount, string inviteId)
	{
		if (debug)
		{
			Debug.Log(string.Format("Invited {0} friends to game with id {1}", amount, inviteId));
		}
		if (amount != 0)
		{
			PhotonMatchMaker.Instance.SetCustomMatchDetails(inviteId, true, amount + 1);
			MMRGameCenterFacilitator.Instance.SetupPhoton();
			MenuLogic.Instance.ChooseOnlineInvite();
		}
	}
	
	public virtual void SetupPhotonFromInv()
	{
		// The Searching panel is shown before Photon setup starts.
		SetPanel(MpPanel.Searching);
		MMRGameCenterFacilitator.Instance.SetupPhoton();
	}
	
	public virtual void TappedGameService()
	{
		AnalyticsMediator.FireEvent("Buttons:Multiplayer:InvGameService");
		MMRGameCenterFacilitator.Instance.SetupGameService();
		MenuLogic.Instance.ChooseOnlineInvite();
	}
	
	public virtual void SetPanel(MpPanel state)
	{
		if (debug)
		{
			Debug.Log("setting panel to : " + state);
		}
		// Panels whose MpPanel is not the requested one are all deactivated, so only one of these
		// GameObjects stays active.
		currentPanel = state;
		chooseConnectionPanel.SetActive(state == MpPanel.ChooseConnection);
		matchMethodPanel.SetActive(state == MpPanel.ChooseMatchMethod);
		searchingPanel.SetActive(state == MpPanel.Searching);
		connectingPanel.SetActive(state == MpPanel.Connecting);
		matchSettingsPanel.SetActive(state == MpPanel.MatchSettings);
		chooseInvitePanel.SetActive(state == MpPanel.ChooseInvite);
		invitesPanel.SetActive(state == MpPanel.Invites);
		errorPanel.SetActive(state == MpPanel.Error);
		configuringPanel.SetActive(state == MpPanel.ConfigureOnline);
		// Entering match settings brings in the start button in its not-ready state. Any other
		// panel hides the start button, unless OnEnter is still running.
		if (state == MpPanel.MatchSettings)
		{
			startBtnLerp.Show(true, false);
			SetReadyState(false, false);
		}
		else
		{
			if (!_isSetupPhase)
			{
				startBtnLerp.Show(false, false);
			}
		}
		// Whenever the connection choice is shown, the saved player name is restored into the
		// field.
		if (state == MpPanel.ChooseConnection)
		{
			nameInput.text = PlayerPrefs.GetString("playerName");
		}
		if (state == MpPanel.ChooseConnection)
		{
			nameInput.text = PlayerPrefs.GetString("playerName");
		}
		// Opening the invites panel marks the facilitator as being on the multiplayer menu, sets
		// up the game service and fills the invite rows.
		if (state == MpPanel.Invites)
		{
			MMRGameCenterFacilitator.Instance.OnMultiplayerMenu = true;
			MMRGameCenterFacilitator.Instance.SetupGameService();
			SetupInvites();
		}
		// The host button appears only when Searching is reached right after TappedWifi. Every
		// other panel hides it.
		if (state == MpPanel.Searching)
		{
			loadingTxt.text = "Searching for games";
			if (_searchingForWifiGame)
			{
				SetHostButton(true);
				_searchingForWifiGame = false;
			}
		}
		else
		{
			SetHostButton(false);
		}
	}
	
	/// <summary>
	/// Clickability changes at once. The slide animation is skipped during OnEnter, which has
	/// already snapped the button hidden.
	/// </summary>
	public virtual void SetHostButton(bool show)
	{
		hostBtnCanvas.interactable = show;
		if (!_isSetupPhase)
		{
			hostBtnLerp.Show(show, false);
		}
	}
	
	public virtual void TappedInvites()
	{
		AnalyticsMediator.FireEvent("Buttons:Multiplayer:Invites");
		SetPanel(MpPanel.Invites);
	}
	
	/// <summary>
	/// Called on every poll while the Invites panel is open and on each OnInvitesUpdated event.
	/// Rows with an empty id are hidden and the others are filled, so invEntries and the text
	/// arrays must be at least as long as the invite array. Each service then shows its login
	/// prompt or its alternative text, depending on sign-in.
	/// </summary>
	public virtual void SetupInvites()
	{
		RaceInv[] raceInvitations = MMRGameCenterFacilitator.Instance.GetInviteData();
		int i = 0;
		while (i < raceInvitations.Length)
		{
			RaceInv raceInv = raceInvitations[i];
			if (string.IsNullOrEmpty(raceInv.id))
			{
				invEntries[i].SetActive(false);
			}
			else
			{
				invEntries[i].SetActive(true);
				senderEntries[i].text = raceInv.name;
				platformEntries[i].text = raceInv.platform;
				timeEntries[i].text = raceInv.time;
			}
			i++;
		}
		FacebookInvLoginTxt.SetActive(!FacebookHandler.IsLoggedIn);
		gameServicesInvLoginTxt.SetActive(!GameCenterBinding.isPlayerAuthenticated());
		FacebookInvAltTxt.SetActive(FacebookHandler.IsLoggedIn);
		gameServicesInvAltTxt.SetActive(GameCenterBinding.isPlayerAuthenticated());
	}
	
	public virtual void Race(bool topEntry)
	{
		if (debug)
		{
			Debug.Log("MMRGameCenterFacilitator.Instance.OnMultiplayerMenu: " + MMRGameCenterFacilitator.Instance.OnMultiplayerMenu);
		}
		// The top entry accepts the current FacebookHandler invite. It switches to Searching,
		// configures and joins the room from the invite's race code, then accepts the invite. Any
		// other entry accepts the game service invite while Searching is shown.
		if (topEntry)
		{
			AnalyticsMediator.FireEvent("Buttons:Multiplayer:ReceivedInvFacebook");
			MenuLogic.Instance.gotoFacebokMatch();
			SetupPhotonFromInv();
			PhotonMatchMaker.Instance.SetCustomMatchDetails(FacebookHandler.CurrentInv.raceCode, false, 4);
			PhotonMatchMaker.Instance.JoinRoomFromInvite(FacebookHandler.CurrentInv.raceCode, OnJoinFbMatch);
			MMRGameCenterFacilitator.Instance.AcceptFacebookInvite();
		}
		else
		{
			AnalyticsMediator.FireEvent("Buttons:Multiplayer:GameService");
			MenuLogic.Instance.gotoGameServiceInivte();
			SetPanel(MpPanel.Searching);
			MMRGameCenterFacilitator.Instance.AcceptGameServiceInvite();
		}
	}
	
	public virtual void OnJoinFbMatch()
	{
		if (debug)
		{
			Debug.Log("Joined facebok match");
		}
	}
	
	public virtual void TappedInvFacebook()
	{
		// Toggles the login. If signed in it logs out; otherwise it logs in, passing SetupInvites
		// as the callback.
		if (FacebookHandler.IsLoggedIn)
		{
			FacebookHandler.Logout();
		}
		else
		{
			FacebookHandler.Login(SetupInvites, true);
		}
	}
	
	public virtual void TappedInvGameService()
	{
		// When authenticated, opens the game service invites and shows Searching. Otherwise it
		// only starts authentication.
		if (GameCenterBinding.isPlayerAuthenticated())
		{
			MMRGameCenterFacilitator.Instance.OpenGameServiceInvites();
			SetPanel(MpPanel.Searching);
		}
		else
		{
			GameCenterBinding.authenticateLocalPlayer();
		}
	}
	
	public virtual void OnDestroy()
	{
		// A new delegate for the same method and instance compares equal, so this removes the
		// handler added in Awake.
		MMRGameCenterFacilitator.OnInvitesUpdated -= new System.Action(SetupInvites);
	}
}
