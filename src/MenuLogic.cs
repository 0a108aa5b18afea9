/*
 * Runs the front-end menus of a racing game from one scene component: main menu, the career car
 * elevator and garage upgrades, cup and championship selection with trophy and unlock sequences,
 * quick race, the multiplayer lobby, and social links. UI states call its handlers. Those handlers
 * move the main camera through named animation clips and load a StateMachine state when a clip
 * ends. The static isBusy flag is shared by all of them: coroutines raise it while a camera move,
 * unlock or payout runs, and many handlers return early while it is set. Persistent choices live
 * in PlayerPrefs and GameStateAssistant, and race setup is written to GameManager before a level
 * load.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using LANTAVAN.DataStore.Core;
using LANTAVAN.DataStore.Public;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// One instance per scene, exposed through Instance; the static beep helpers do nothing until Awake
/// has set it.
/// </summary>
public class MenuLogic : MonoBehaviour
{
	[HeaderAttribute("Linking")]
	public GameObject mainCamera;

	/// <summary>
	/// Looked up in Start only on builds that are neither Android nor PC, so both stay null on
	/// those builds.
	/// </summary>
	BoxCollider giftCollider;
	GameObject giftBox;

	/// <summary>
	/// soundUpgrades is indexed by upgrade attribute 0 to 3, the same index UpgradeAttribute
	/// receives.
	/// </summary>
	[HeaderAttribute("Button Sounds")]
	public AudioClip[] soundUpgrades;
	public AudioClip soundStartRace;
	public AudioClip soundPaint;
	public AudioClip soundMoney;
	public AudioClip soundSponsorship;
	public AudioClip soundFirstPlace;
	public AudioClip soundElevator;
	public AudioClip soundPurchasedCar;
	public AudioClip soundBrokenGlass;
	public AudioClip soundNotEnoughMoney;
	public AudioClip soundFruitNinjaUnlock;

	[HeaderAttribute("Career Car Select")]
	public Transform[] elevator;

	Transform[] dynamicElevator;
	/// <summary>
	/// World positions of the three platforms, captured in Start. Slot 1 is where the shown car
	/// sits and where elevatorDummy is put back after every move.
	/// </summary>
	Vector3[] elevatorFloorReset;

	public Transform elevatorDummy;
	/// <summary>
	/// Progress per second in moveElevator, so a value of 2 makes a move take about half a second.
	/// </summary>
	public float elevatorSpeed;

	/// <summary>
	/// Maps move progress from 0 to 1 onto the interpolation factor that positions elevatorDummy.
	/// </summary>
	public AnimationCurve escalateCurve;

	public int currentCar = 0;

	/// <summary>
	/// Slot 0 holds the car on display and slot 1 the incoming car during a move; Start replaces
	/// the inspector array with a fresh two-element one.
	/// </summary>
	public Transform[] loadedCars;
	/// <summary>
	/// Added to each spawned car's y so it sits below the platform position it is placed at; set in
	/// Start before any move can run.
	/// </summary>
	float spawnOffset;

	/// <summary>
	/// Set when an elevator button is pressed during a move; it ends the running interpolation loop
	/// so the elevator snaps to its target.
	/// </summary>
	bool doubleMove = false;

	/// <summary>
	/// Saved upgrade level per stat for currentCar, in the order tyres, nitro, accel, speed.
	/// </summary>
	int[] currentStatUpgradeLevel = new int[4];
	/// <summary>
	/// Levels bought in the garage but not yet stored; the effective level of a stat is this value
	/// plus currentStatUpgradeLevel.
	/// </summary>
	int[] tempStatUpgradeLevel = new int[4];
	/// <summary>
	/// Cash already deducted for the pending levels; UndoUpgrades refunds it and ApplyUpgrades
	/// clears it once the levels are saved.
	/// </summary>
	int cashSpentOnUpgradesThisSession = 0;

	[HeaderAttribute("Cars")]
	public string[] carResourceName;
	/// <summary>
	/// carMaterials, carResourceName and GameManager's per-car arrays all share one car index.
	/// </summary>
	public Material[] carMaterials;
	public int[] carSkinCount;
	public string[] carNames;

	/// <summary>
	/// currentQuickMap is zero-based, while GameManager track numbers start at 1; StartQuickRace
	/// adds 1 and Start subtracts it on return.
	/// </summary>
	[HeaderAttribute("Quickrace")]
	int currentQuickMap = 0;
	int currentQuickCar = 0;
	/// <summary>
	/// One display object per car, indexed like the car lists; the selection code keeps only the
	/// current one active.
	/// </summary>
	public GameObject[] quickRaceCars;
	public GameObject quickRaceCamera;
	bool greyCheck = false;

	string[] carResourceMaskName = new string[] { "Car_01_Hatchback", "Car_02_LeMans", "Car_03_Pickup", "Car_04_BigRig", "Car_05_FruitNinja", "Car_06_SantasSleigh", "Car_07_Sports", "Car_08_Sprint", "Car_09_Bus", "Car_10_HotRod", "Car_11_Sedan", "Car_12_Buggy", "Car_13_Time", "Car_14_4WD", "Car_15_Muscle", "Car_16_Touring", "Car_17_Van", "Car_18_Formula1", "car_19_supercar", "Car_20_Roadster", "Car_21_Truck", "Car_22_Aperture" };

	[HeaderAttribute("Multiplayer")]
	public GameObject multiplayerMenuObject;
	public MultiplayerGUI multiplayerGUILogic;
	public string mpName;
	public string searchingMessage = "SEARCHING FOR GAMES";
	float timer;
	string points = "...";

	[HeaderAttribute("Multiplayer Online Facilitation")]
	public MMRGameCenterFacilitator mmrGameCenterFacilitator;
	/// <summary>
	/// The three labels of the connection feedback panel; SetFeedbackMenuItem replaces one by index
	/// and ResetFeedbackMenuText rebuilds all three.
	/// </summary>
	public string[] feedbackTexts = new string[] { string.Empty, string.Empty, string.Empty };

	[HeaderAttribute("Multiplayer Misc")]
	public bool mainMenu_LaunchAtMultiplayer;
	public bool inLobby;
	public GameObject mpCamera;

	[HeaderAttribute("Garage")]
	public bool navToCups = true;
	/// <summary>
	/// Tag of the screen the player came from ("cup", "garage", "cupselect", "mainmenu" or empty),
	/// set during transitions.
	/// </summary>
	public string sponsorReturn;

	[HeaderAttribute("Sounds")]
	public AudioClip touchSound;

	[HeaderAttribute("Globals")]
	float soundVolume;

	/// <summary>
	/// On HD builds, Start moves element 0 one unit right and element 2 one unit left.
	/// </summary>
	public Vector3[] optionsSelectionObjectPos;

	/// <summary>
	/// Distance below which slideObject treats its target as arrived.
	/// </summary>
	public float slideObjectTolerance = 0.01f;
	public float optionsSelectionSlideSpeed = 10.0f;

	[HeaderAttribute("Track Naming")]
	public int currentMpTrack;
	public int currentMpLaps;
	public int currentMpDifficulty;

	/// <summary>
	/// Per-screen number set on each transition: 0 main menu, 1 quick race car, 2 quick race track,
	/// 3 options, 4 multiplayer, 5 WiFi search, 6 host, 7 career car select, 8 garage, 9 cups, 10
	/// store, 11 social confirm.
	/// </summary>
	[HeaderAttribute("Back Button")]
	public int droidTrack = 0;

	bool hasResetAll;

	bool isElevating;

	int quickCarSkin = 1;

	/// <summary>
	/// Set in Awake when the camera aspect rounds to 1.3; for example, 4:3 gives 1.333, times ten
	/// is 13.33, which rounds to 13.
	/// </summary>
	bool iPadAspect = false;
	bool leaveLocked;
	/// <summary>
	/// Raised by jumpToCups and cleared at the end of NewCupTrophy; the cup arrows and race buttons
	/// ignore input while it is set.
	/// </summary>
	bool updatingCupScreen;
	/// <summary>
	/// Static, so it keeps its value across scene reloads; GotoCheckCupSelect shows its ad state at
	/// most once while the process runs.
	/// </summary>
	static bool shownAdThisSession;

	/// <summary>
	/// UnlockSecretCar waits while this is true; endUnlockSecretCar clears it to let the sequence
	/// finish.
	/// </summary>
	bool inSecretUnlock = false;
	bool garageStore = false;

	/// <summary>
	/// Intent tag stored by OpenGenericConfirmPanel and read by PerformIntent when the player
	/// accepts.
	/// </summary>
	string genericPanelIntent;

	static public bool onFrontPage = false;

	[NonSerialized]
	public static MenuLogic Instance;
	/// <summary>
	/// Shared input lock. Because it is static and not counted, whichever coroutine clears it
	/// releases the lock for every handler, even if another sequence is still running.
	/// </summary>
	[NonSerialized]
	public static bool isBusy;

	/// <summary>
	/// Registers the singleton and finds the multiplayer GUI and facilitator. It then rewrites
	/// every car's current lock state with the false flag and saves once at the end.
	/// </summary>
	public virtual void Awake()
	{
		Instance = this;
		var aspectRatio = Mathf.Round(Camera.main.aspect * 10);

		if (aspectRatio == 13) iPadAspect = true;

		isBusy = true;

		// The multiplayer root is switched on only long enough to fetch its MultiplayerGUI
		// component, then hidden again.
		multiplayerMenuObject.active = true;
		multiplayerGUILogic = (MultiplayerGUI)multiplayerMenuObject.GetComponent(typeof(MultiplayerGUI));
		multiplayerMenuObject.active = false;

		GameObject menuFacilitator = GameObject.Find("MMRGameCenterFacilitator");

		if (menuFacilitator != null) mmrGameCenterFacilitator = (MMRGameCenterFacilitator)menuFacilitator.GetComponent("MMRGameCenterFacilitator");

		// Subscribes to a static event; each invite update then starts GoToInvitePanel on this
		// instance.
		MMRGameCenterFacilitator.OnInvitesUpdated += MpInviteRecieved;

		Camera.main.GetComponent<AudioSource>().enabled = true;

		Camera.main.GetComponent<AudioSource>().playOnAwake = true;

		// Indexes GameManager.carDisplayName with carResourceName's length, so that name list must
		// be at least as long.
		for (int i = 0; i < carResourceName.Length; i++)
		{
			string carUnlockKey = GameManager.carDisplayName[i] + "_unlocked";

			if (GameStateAssistant.IsCarUnlocked(carUnlockKey)) GameStateAssistant.UnlockCar(carUnlockKey, false);
			else GameStateAssistant.LockCar(carUnlockKey, false);
		}

		UserAssistant.Save();
	}

	public virtual void UnlockCachedCars(string joinedParams)
	{
		// Expects "key|value" with an integer after the bar; int.Parse throws on anything else.
		// The lock rules and the collector check are then re-run.
		var p = joinedParams.Split(char.Parse("|"));
		var key = p[0];
		var value = int.Parse(p[1]);
		LockCars();
		syncPips();
	}

	/// <summary>
	/// Picks the first screen, loads saved skins, locks and volumes, builds the elevator with the
	/// saved career car, and honours the return flags GameManager sets before the menu scene loads.
	/// </summary>
	public virtual IEnumerator Start()
	{
		// An invite opens the invite panel only when neither the return-to-quick-race flag nor the
		// return-to-cups flag is pending.
		bool requestedInvite = mmrGameCenterFacilitator.HasInvite() && 
			!GameManager.mainMenu_LaunchAtQuickRaceTrackSelect && 
			!GameManager.mainMenu_LaunchAtCareerCupSelect;

		// An already connected network session takes priority over both invites and the normal
		// main menu.
		if(NetService.isConnected)
		{
			print("Were connected already, let's jump straight to lobby");
			GoToMPLobbyPanel();
		}
		else if (requestedInvite)
			StartCoroutine (GoToInvitePanel(true));
		else
			StateMachine.LoadSpawnedState(typeof(MainMenuState));
		ResultsState.ResetMpButtons();

		// A missing key counts as audio on (default 1); only an explicit 0 silences the camera's
		// music source.
		if (PlayerPrefs.GetInt("user_settings_AudioOnNew", 1) == 0)
		{
			Camera.main.GetComponent<AudioSource>().enabled = false;
			Camera.main.GetComponent<AudioSource>().playOnAwake = false;
		}
		else Camera.main.GetComponent<AudioSource>().enabled = true;

		print(Application.systemLanguage);
			
		// On PC this adds 50000 career cash once, keyed on "giftedForPC".
		if(GameManager.isPC && !PlayerPrefs.HasKey("giftedForPC"))
		{
			GameStateAssistant.UpdateCareerCash(50000, true);
			PlayerPrefs.SetInt("giftedForPC", 1);
		}
		
		// The gift objects are looked up only on these builds; elsewhere giftCollider and giftBox
		// remain null.
		if (!GameManager.isDroid && !GameManager.isPC)
		{
			giftCollider = (BoxCollider)GameObject.Find("Gift").GetComponent(typeof(BoxCollider));
			giftBox = GameObject.Find("GiftMesh");
		}

		currentCar = PlayerPrefs.GetInt("careerCar", 0);

    // A saved index outside 0 to carResourceName.Length - 1 falls back to car 0 and is written
    // back.
    if (currentCar >= carResourceName.Length || currentCar < 0) {
      currentCar = 0;
      PlayerPrefs.SetInt("careerCar", currentCar);
    }

    restorePaint();
    LockCars();
    syncPips();
		syncroniseOptions();

    isBusy = true;

    if (GameManager.isHD)
		{
			optionsSelectionObjectPos[0].x += 1;
      optionsSelectionObjectPos[2].x -= 1;
    }

    // Floor positions come from the inspector-placed platforms here; moveElevator later uses these
    // stored positions rather than live ones.
    elevatorFloorReset = new Vector3[elevator.Length];
    loadedCars = new Transform[2];

    for (int i = 0; i < elevator.Length; i++)
			elevatorFloorReset[i] = elevator[i].position;
    
			// The display car spawns at platform 1 and is lowered by spawnOffset, the same
			// correction moveElevator applies to each incoming car.
			elevatorDummy.position = elevatorFloorReset[1];
			loadedCars[0] = Instantiate((Transform)Resources.Load(carResourceName[currentCar], typeof(Transform))) as Transform;
			loadedCars[0].position = elevator[1].position;

      spawnOffset = -2.1895757f;
      var carYPos = loadedCars[0].position.y;

      var cms = loadedCars[0].position;

      carYPos += spawnOffset;

      cms.y = carYPos;

      loadedCars[0].position = cms;

		// Loads the saved upgrade levels of the shown car so the garage starts from them.
		GetUpgradeLevelsForCar(currentCar);
		AudioListener.volume = 1f;

		string panelName = string.Empty;

		if (GameManager.isDroid) panelName = "Panel-Login-Android";
		else panelName = "Panel-Login-IOS";

		string playerName = PlayerPrefs.GetString("playerName", "Enter Name");

		// Returning from a quick race restores the track and car and snaps straight to track
		// select. QRSkinTemp was stored zero-based, hence the +1.
		if (GameManager.mainMenu_LaunchAtQuickRaceTrackSelect)
		{
			GameManager.mainMenu_LaunchAtQuickRaceTrackSelect = false;
			currentQuickMap = GameManager.race_Track - 1;
			currentQuickCar = GameManager.localPlayer.carType;
			quickCarSkin = PlayerPrefs.GetInt("QRSkinTemp", 0) + 1;
			jumpToQRTrackSelect();
		}
		else if (GameManager.mainMenu_LaunchAtCareerCupSelect)
		{
			// Returning from a career race: after 0.2 s, jumpToCups runs the result sequence. The
			// yield break skips the isBusy reset at the end of Start, so the lock stays with that
			// sequence.
			if (PlayerPrefs.GetInt("Credits") != 0) isBusy = false;

			GameManager.mainMenu_LaunchAtCareerCupSelect = false;
			currentQuickMap = GameManager.race_Track - 1;
			currentQuickCar = GameManager.localPlayer.carType;
			yield return new WaitForSeconds(0.2f);
			StartCoroutine(jumpToCups());
			yield break;
		}
		else if (mainMenu_LaunchAtMultiplayer)
		{
				mainMenu_LaunchAtMultiplayer = false;
		}

		// If car 11 is unlocked and the unlockedSanta flag is missing, HoHoHo is awarded once and
		// the flag is set.
		if (GameStateAssistant.IsCarUnlocked(GameManager.carDisplayName[11] + "_unlocked") && !PlayerPrefs.HasKey("unlockedSanta") && SocialKit.isGameCenterActive)
		{
			SocialKit.UnlockAchievement("HoHoHo");
			PlayerPrefs.SetInt("unlockedSanta", 1);
		}

		isBusy = false;
	}

	/// <summary>
	/// Sets the four upgrade keys "car{n}Tires/Nitro/Accel/Speed" to 0 for every car, with n
	/// one-based, then reloads the PC menu scene.
	/// </summary>
	public virtual void ResetAllCarStats()
	{
		for (int i = 0; i < GameManager.carDisplayName.Length; i++)
		{
			GameStateAssistant.UpgradeCar("car" + (i + 1) + "Tires", 0, false);
			GameStateAssistant.UpgradeCar("car" + (i + 1) + "Nitro", 0, false);
			GameStateAssistant.UpgradeCar("car" + (i + 1) + "Accel", 0, false);
			GameStateAssistant.UpgradeCar("car" + (i + 1) + "Speed", 0, false);
		}
		Application.LoadLevel("Main_Menu_PC");
	}

	public virtual void Update()
	{
	}

	//PURCHASE GIFT BUTTON - this is hidden on PC and Droid
	public virtual void PurchaseGift()
	{
		// Ignores presses during the first two seconds after the level loads.
		if (Time.timeSinceLevelLoad < 1f) return;
		if (Time.timeSinceLevelLoad < 2f) return;
		
		print("Opening iTunes");
		// Opens a store gift page; the HD flag picks which of the two product URLs is used.
		if (GameManager.isHD) OpenURL("itms-appss://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=com.lanvavia.minimoto&productType=C&pricingParameter=STDQ&mt=8&ign-mscache=1");
		else OpenURL("itms-appss://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=com.lanvavia.minimotorhd&productType=C&pricingParameter=STDQ&mt=8&ign-mscache=1");
	}

	public virtual void Review()
	{
	}

	public virtual void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	/// <summary>
	/// Static entry points for other classes; each does nothing while Instance is null.
	/// </summary>
	public static void Beep()
	{
		if (Instance == null) return;
		Instance.beep();
	}

	public static void MoneyBeep()
	{
		if (Instance == null) return;
		Instance.beep(Instance.soundMoney);
	}

	public static void CustomBeep(AudioClip clip)
	{
		if (Instance == null) return;
		Instance.beep(clip);
	}

	public virtual void sponsorSound()
	{
		beep(soundSponsorship);
	}

	/// <summary>
	/// Lock keys are the display name plus "_unlocked"; a car counts as locked when that key is not
	/// reported as unlocked.
	/// </summary>
	public virtual bool GetQRCarLocked(int id)
	{
		return !GameStateAssistant.IsCarUnlocked(GameManager.carDisplayName[id] + "_unlocked");
	}

	public virtual int GetCurrentQRCarIndex()
	{
		return currentQuickCar;
	}

	public virtual int GetCurrentQRTrackIndex()
	{
		return currentQuickMap;
	}

	public virtual bool GetQRTrackLocked(int id)
	{
		return GameManager.quickraceTrackLocked[id];
	}

	/// <summary>
	/// Coroutine form of syncPips that waits delay seconds first.
	/// </summary>
	public virtual IEnumerator syncPips(float delay)
	{
		yield return new WaitForSeconds(delay);
		syncPips();
	}

	public virtual int GetCurrentCarIndex()
	{
		return currentCar;
	}

	public virtual bool GetIsCarLocked(int i)
	{
		return !GameStateAssistant.IsCarUnlocked(GameManager.carDisplayName[i] + "_unlocked");
	}

	/// <summary>
	/// Counts locked cars over the whole list, including currentCar. When the count is zero and the
	/// Collector pref is not 1, the Collector achievement is unlocked.
	/// </summary>
	public virtual void syncPips()
	{
		int carsLockedCheck = 0;

		for (int i = 0; i < carResourceName.Length; i++)
		{
			if (currentCar == i)
			{
				if (!GameStateAssistant.IsCarUnlocked(GameManager.carDisplayName[i] + "_unlocked")) carsLockedCheck++;
			}
			else
			{
				if (!GameStateAssistant.IsCarUnlocked(GameManager.carDisplayName[i] + "_unlocked")) carsLockedCheck++;
			}
		}

		if (carsLockedCheck == 0 && PlayerPrefs.GetInt("achievmentUnlocked_Collector") != 1) SocialKit.UnlockAchievement("Collector");
	}

	/// <summary>
	/// Applies unlock rules and never locks anything. The first four cars are always unlocked.
	/// Every car priced above zero is unlocked when the user has UnlockCars or AllTheThings. Every
	/// car is unlocked under global_UNLOCKALLCARS. It saves once at the end.
	/// </summary>
	public virtual void LockCars()
	{
		int unlockAllCars = 0;

		if (UserAssistant.User.UnlockCars == 1 || UserAssistant.User.AllTheThings == 1)
			unlockAllCars = 1;

		for (int i = 0; i < GameManager.carDisplayName.Length; i++)
		{
			if (i < 4)
			{
				GameStateAssistant.UnlockCar(GameManager.carDisplayName[i] + "_unlocked", false);
			}

			if (unlockAllCars == 1 && GameManager.carPurchasePrice[i] > 0)
				GameStateAssistant.UnlockCar(GameManager.carDisplayName[i] + "_unlocked", false);

			if (GameManager.global_UNLOCKALLCARS)
				GameStateAssistant.UnlockCar(GameManager.carDisplayName[i] + "_unlocked", false);
		}

		UserAssistant.Save();
	}

	/// <summary>
	/// Plays the touch sound at the camera position at the user's sound volume; the overload below
	/// plays a given clip the same way.
	/// </summary>
	public virtual void beep()
	{
		AudioSource.PlayClipAtPoint(touchSound, mainCamera.transform.position, GameManager.user_settings_SoundVolume);
	}

	public virtual void beep(AudioClip clipName)
	{
		AudioSource.PlayClipAtPoint(clipName, mainCamera.transform.position, GameManager.user_settings_SoundVolume);
	}

	public virtual void jumpToQRTrackSelect()
	{
		// Jumps the camera to the end pose of Start-To-Quick by sampling it, with no playback.
		mainCamera.GetComponent<Animation>()["Start-To-Quick"].time = mainCamera.GetComponent<Animation>()["Start-To-Quick"].length;
		mainCamera.GetComponent<Animation>()["Start-To-Quick"].enabled = true;
		mainCamera.GetComponent<Animation>().Sample();

		// Loads track select directly and skips the car select screen that gotoQuickRace leads to.
		StateMachine.LoadSpawnedState(typeof(QuickRaceTrackState));

		droidTrack = 2;
	}

	//ENTERS CUPS SCREEN
	public virtual IEnumerator jumpToCups()
	{
		// Snaps the camera to the end of Garage-To-Cups without playback, opens cup select,
		// refreshes it, and then starts NewCupTrophy for the race just run. isBusy and
		// updatingCupScreen stay raised until NewCupTrophy ends.
		isBusy = true;
		updatingCupScreen = true;
		sponsorReturn = "cup";
		mainCamera.GetComponent<Animation>()["Garage-To-Cups"].time = mainCamera.GetComponent<Animation>()["Garage-To-Cups"].length;
		mainCamera.GetComponent<Animation>()["Garage-To-Cups"].enabled = true;
		mainCamera.GetComponent<Animation>().Sample();

		StateMachine.LoadSpawnedState(typeof(CupSelectState));
		// WaitForSeconds(0) still yields a frame, so the refresh runs on the next frame and the
		// trophy sequence starts only after it.
		yield return StartCoroutine(UpdateCupDisplay(0, false, true));

		// The display refresh clears isBusy, so the flag is raised again for the trophy sequence.
		isBusy = true;
		StartCoroutine(NewCupTrophy(GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]));

		UpdateCareerCashDisplay();
		droidTrack = 9;
	}
	/// <summary>
	/// Holds isBusy for one frame; the float overload holds it for s seconds. Both clear the flag
	/// at the end, even if another coroutine raised it in the meantime.
	/// </summary>
	public virtual IEnumerator lockGui()
	{
		isBusy = true;
		yield return null;
		isBusy = false;
	}

	public virtual IEnumerator lockGui(float s)
	{
		isBusy = true;
		yield return new WaitForSeconds(s);
		isBusy = false;
	}

	public virtual IEnumerator timedActive(GameObject obj, bool state, float timeToWait)
	{
		// The log runs at once; the state change waits timeToWait seconds.
		Debug.Log("Turning On " + obj.name);
		yield return new WaitForSeconds(timeToWait);
		obj.active = state;
	}

	public virtual IEnumerator timedActiveRecursively(GameObject obj, bool state, float timeToWait)
	{
		yield return new WaitForSeconds(timeToWait);
		obj.SetActiveRecursively(state);
	}

	/// <summary>
	/// Each frame the target closes the fraction t = deltaTime × veloc × 2 of the remaining
	/// distance. For example, veloc 10 at 0.016 s per frame closes 32 percent per frame. Lerp
	/// clamps t to 1, so a long frame lands exactly on dest. On HD builds the destination is one
	/// unit lower.
	/// </summary>
	public virtual IEnumerator slideObject(Transform target, Vector3 dest, float veloc, bool lockInterface)
	{
		if (lockInterface) isBusy = true;
		if (GameManager.isHD) dest = new Vector3(dest.x, dest.y - 1, dest.z);

		while (true)
		{
			target.position = Vector3.Lerp(target.position, dest, Time.deltaTime * (veloc * 2));
			if (Vector3.Distance(target.position, dest) < slideObjectTolerance) break;
			yield return null;
		}
		if (lockInterface) isBusy = false;
	}

	//GET GAME SOUNDS FROM PLAYERPREFS
	public virtual void syncroniseOptions()
	{
		// Writes defaults for missing keys (music 0.5, sound 1.0) so the reads below find a value,
		// then applies the music volume to the camera source.
		if (!PlayerPrefs.HasKey("musicVolume"))
		{
			PlayerPrefs.SetFloat("musicVolume", 0.5f);
			print("*** musicVolume key not found - setting default volume: " + PlayerPrefs.GetFloat("musicVolume"));
		}
		if (!PlayerPrefs.HasKey("soundVolume"))
		{
			PlayerPrefs.SetFloat("soundVolume", 1.0f);
		}
		soundVolume = PlayerPrefs.GetFloat("soundVolume");
		mainCamera.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("musicVolume");
	}


	//***EVENT FIRES WHEN CONFIRM PURCHASE OF CAR IS CLICKED ON THE PURCHASE PANEL
	public virtual void careerConfirmPurchase()
	{
		// Charges currentCar's purchase price and unlocks the car with the true flag; the balance
		// is not compared with the price in this method.
		beep(soundPurchasedCar);
		// Runs before the deduction, so the maximum-cash record sees the balance as it was before
		// the purchase.
		UpdateCareerCashDisplay();

		GameStateAssistant.UpdateCareerCash(-GameManager.carPurchasePrice[currentCar], false);

		GameStateAssistant.UnlockCar(GameManager.carDisplayName[currentCar] + "_unlocked", true);

		AnalyticsMediator.FireEvent("Cars:Purchased:" + GameManager.carDisplayName[currentCar]);

		syncPips();
		isBusy = false;
	}

	//CLICKED ELEVATOR UP AND DOWN BUTTONS
	public virtual IEnumerator moveElevator(int dir)
	{
		// dir 0 shows the next car and shifts everything toward floor 0; any other dir shows the
		// previous car and shifts toward floor 2. currentCar wraps, so the last car goes up to 0
		// and 0 goes down to the last. The incoming car spawns on the far floor, then platforms
		// and cars are parented to elevatorDummy so that one Lerp moves them all.
		isElevating = true;

		isBusy = true;

		Vector3 to = new Vector3();

		if (dir == 0)
		{
			to = elevatorFloorReset[0];
			currentCar++;

			if (currentCar >= carResourceName.Length) currentCar = 0;

			loadedCars[1] = Instantiate((Transform)Resources.Load(carResourceName[currentCar], typeof(Transform))) as Transform;
			loadedCars[1].position = elevatorFloorReset[2];

			float carYPos = loadedCars[1].position.y;
			Vector3 cms = loadedCars[1].position;
			carYPos += spawnOffset;
			cms.y = carYPos;
			loadedCars[1].position = cms;
		}
		else
		{
			to = elevatorFloorReset[2];
			currentCar--;

			if (currentCar < 0) currentCar = carResourceName.Length - 1;

			loadedCars[1] = Instantiate((Transform)Resources.Load(carResourceName[currentCar], typeof(Transform))) as Transform;
			loadedCars[1].position = elevatorFloorReset[0];

			float carYPos = loadedCars[1].position.y;
			Vector3 cms = loadedCars[1].position;
			carYPos += spawnOffset;
			cms.y = carYPos;
			loadedCars[1].position = cms;
		}

		// Waits one frame after spawning before platforms and cars are grouped under the dummy.
		yield return null;

		for (int i = 0; i < elevator.Length; i++) elevator[i].parent = elevatorDummy;

		loadedCars[0].parent = elevatorDummy;
		loadedCars[1].parent = elevatorDummy;

		Vector3 from = elevatorDummy.position;

		float part = 0.0f;

		// part grows by deltaTime × elevatorSpeed and escalateCurve shapes the motion. doubleMove
		// ends the loop early, and the line after it snaps the dummy to the target.
		while (part < 1 && !doubleMove)
		{
			part += Time.deltaTime * elevatorSpeed;
			elevatorDummy.position = Vector3.Lerp(from, to, escalateCurve.Evaluate(part));
			yield return null;
		}

		elevatorDummy.position = to;

		syncPips();
		// Children are detached before the dummy is reset; otherwise moving it back to floor 1
		// would drag the platforms and cars with it.
		for (int i = 0; i < elevator.Length; i++)
		{
			elevator[i].parent = null;
		}
		loadedCars[0].parent = null;
		loadedCars[1].parent = null;

		elevatorDummy.position = elevatorFloorReset[1];
		Transform tempObject = null;

		// The platform references are rotated to their new floors. For dir 0, the platform pushed
		// past floor 0 is moved to floor 2 and becomes the last entry; dir 1 does the mirror move.
		if (dir == 0)
		{
			elevator[0].position = elevatorFloorReset[2];
			tempObject = elevator[0];
			elevator[0] = elevator[1];
			elevator[1] = elevator[2];
			elevator[2] = tempObject;
		}
		else
		{
			elevator[2].position = elevatorFloorReset[0];
			tempObject = elevator[0];
			elevator[0] = elevator[2];
			elevator[2] = elevator[1];
			elevator[1] = tempObject;
		}

		// After the swap, slot 0 is the newly shown car and the old car, now in slot 1, is
		// destroyed.
		tempObject = loadedCars[0];
		loadedCars[0] = loadedCars[1];
		loadedCars[1] = tempObject;
		Destroy(loadedCars[1].gameObject);
		System.GC.Collect();

		// The selection is saved only after the move has finished.
		PlayerPrefs.SetInt("careerCar", currentCar);
		isBusy = false;
		isElevating = false;
		doubleMove = false;
	}

	public virtual void joinMpPaintChange()
	{
		if (!isBusy)
		{
			beep();
		}
	}

	public virtual void testButton()
	{
	}

	/// <summary>
	/// Puts every car's material back on skin 1 without touching the stored presentSkin prefs.
	/// </summary>
	public virtual void resetPaint()
	{
		for (int i = 0; i < carResourceName.Length; i++)
		{
			var path = PackedManager.bundleGroups.CAREER;
			carMaterials[i].mainTexture = PackedManager.LoadTexture(path, carResourceName[i] + "_Skin_1");
			carMaterials[i].SetTexture("_MaskTex", Resources.Load("InGameTextures/" + GameManager.carSkinTextureName[i] + "_skin01", typeof(Texture2D)) as Texture2D);
		}
	}

	/// <summary>
	/// Applies each car's saved skin, turning a missing or zero pref into 1 first. The texture is
	/// resource name + "_Skin_" + n, and the mask is "InGameTextures/" + skin name + "_skin0" + n,
	/// so n = 2 gives "_Skin_2" and "_skin02".
	/// </summary>
	public virtual void restorePaint()
	{
		for (int i = 0; i < carResourceName.Length; i++)
		{
			if(PlayerPrefs.GetInt(string.Format("car_{0}_presentSkin", i)) == 0)
				PlayerPrefs.SetInt(string.Format("car_{0}_presentSkin", i), 1);

			var path = PackedManager.bundleGroups.CAREER;

			carMaterials[i].mainTexture = PackedManager.LoadTexture(path, carResourceName[i] + "_Skin_" + PlayerPrefs.GetInt(string.Format("car_{0}_presentSkin", i)));

			carMaterials[i].SetTexture("_MaskTex", Resources.Load("InGameTextures/" + GameManager.carSkinTextureName[i] + "_skin0" + PlayerPrefs.GetInt(string.Format("car_{0}_presentSkin", i)), typeof(Texture2D)) as Texture2D);
		}
	}

	public virtual void changePaint()
	{
		// Skipped while isBusy; otherwise moves the displayed career car to its next skin.
		if (!isBusy)
		{
			Debug.Log(currentCar);
			changeCarMaterial(currentCar);
			beep(soundPaint);
		}
	}

	public virtual void destroyCarMaterialPrefs()
	{
		// Deletes only the keys for indices 1 to 4; restorePaint treats a missing key as skin 1.
		PlayerPrefs.DeleteKey("car_1_presentSkin");
		PlayerPrefs.DeleteKey("car_2_presentSkin");
		PlayerPrefs.DeleteKey("car_3_presentSkin");
		PlayerPrefs.DeleteKey("car_4_presentSkin");
	}

	/// <summary>
	/// Cycles the stored skin of carNum; one past carSkinCount wraps to 1, so with 3 skins, 3 goes
	/// to 1. The textures are set on the material at currentCar, so callers pass currentCar as
	/// carNum.
	/// </summary>
	public virtual void changeCarMaterial(int carNum)
	{
		int currentSkin;

		currentSkin = PlayerPrefs.GetInt(string.Format("car_{0}_presentSkin", carNum), 1);

		currentSkin++;
		if (currentSkin > GameManager.carSkinCount[carNum]) currentSkin = 1;

		var path = PackedManager.bundleGroups.CAREER;

		carMaterials[currentCar].mainTexture = PackedManager.LoadTexture(path, carResourceName[carNum] + "_Skin_" + currentSkin);
		carMaterials[currentCar].SetTexture("_MaskTex", Resources.Load("InGameTextures/" + GameManager.carSkinTextureName[carNum] + "_skin0" + currentSkin, typeof(Texture2D)) as Texture2D);

		PlayerPrefs.SetInt(string.Format("car_{0}_presentSkin", carNum), currentSkin);
	}

	public virtual void updateQuickCarMaterial()
	{
		// Reapplies the quick race car's saved skin without changing the pref.
		quickCarSkin = PlayerPrefs.GetInt(string.Format("car_{0}_presentSkin", currentQuickCar), 1);

		var path = PackedManager.bundleGroups.CAREER;

		carMaterials[currentQuickCar].mainTexture = PackedManager.LoadTexture(path, carResourceName[currentQuickCar] + "_Skin_" + quickCarSkin);
		carMaterials[currentQuickCar].SetTexture("_MaskTex", Resources.Load("InGameTextures/" + GameManager.carSkinTextureName[currentQuickCar] + "_skin0" + quickCarSkin, typeof(Texture2D)) as Texture2D);
	}

	public virtual void incrementQuickCarMaterial()
	{
		// Advances and saves the quick race car's skin with the same wrap as changeCarMaterial. It
		// then applies the skin through changeQuickCarMaterial, which also tells the multiplayer
		// GUI.
		if (!isBusy)
		{
			beep(soundPaint);

			int currentSkin = PlayerPrefs.GetInt(string.Format("car_{0}_presentSkin", currentQuickCar), 1);

			currentSkin++;

			if (currentSkin > GameManager.carSkinCount[currentQuickCar]) currentSkin = 1;

			PlayerPrefs.SetInt(string.Format("car_{0}_presentSkin", currentQuickCar), currentSkin);
			changeQuickCarMaterial(currentSkin);
		}
	}

	public virtual void SetQuickCarSkin()
	{
		var skin = PlayerPrefs.GetInt(string.Format("car_{0}_presentSkin", currentQuickCar), 1);

		changeQuickCarMaterial(skin);
	}

	public virtual void changeQuickCarMaterial(int currentSkin)
	{

		var path = PackedManager.bundleGroups.CAREER;

		carMaterials[currentQuickCar].mainTexture = PackedManager.LoadTexture(path, carResourceName[currentQuickCar] + "_Skin_" + currentSkin);
		carMaterials[currentQuickCar].SetTexture("_MaskTex", Resources.Load("InGameTextures/" + GameManager.carSkinTextureName[currentQuickCar] + "_skin0" + currentSkin, typeof(Texture2D)) as Texture2D);
		// Skins are one-based here and zero-based in the multiplayer GUI, hence currentSkin - 1.
		multiplayerGUILogic.SetLocalCarSkin(currentSkin - 1);

		quickCarSkin = currentSkin;
	}

	public virtual IEnumerator leaveCareer()
	{
		// Does nothing while busy. Otherwise it plays Start-To-Car backwards from its end, holds
		// the GUI for the clip's length, and returns to the main menu state afterwards.
		if (!isBusy)
		{
			beep();
			droidTrack = 0;
			StartCoroutine(lockGui(mainCamera.GetComponent<Animation>()["Start-To-Car"].length));
			ResourceCleanup(mainCamera.GetComponent<Animation>()["Start-To-Car"].length + 0.15f);

			mainCamera.GetComponent<Animation>()["Start-To-Car"].time = mainCamera.GetComponent<Animation>()["Start-To-Car"].length;
			mainCamera.GetComponent<Animation>()["Start-To-Car"].speed = -1.0f;
			mainCamera.GetComponent<Animation>().Play("Start-To-Car");

			// time was just set to the clip length, so this waits for the whole reverse playback.
			yield return new WaitForSeconds(mainCamera.GetComponent<Animation>()["Start-To-Car"].time);

			StateMachine.CloseState();
			StateMachine.LoadSpawnedState(typeof(MainMenuState));
		}
	}
	public virtual void escalateDown()
	{
		// A press during a move sets doubleMove, which cuts the move short instead of queuing
		// another. Otherwise, StartCoroutine runs moveElevator up to its first yield, so
		// currentCar has already changed when the upgrade levels are read; the stats refresh waits
		// 0.4 s.
		if (isBusy)
		{
			doubleMove = true;
			StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0));
		}
		else
		{
			beep(soundElevator);
			StartCoroutine(moveElevator(1));
			GetUpgradeLevelsForCar(currentCar);
			StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0.4f));
		}
	}
	public virtual void escalateUp()
	{
		// Same as escalateDown, but it moves to the next car with dir 0.
		if (isBusy)
		{
			doubleMove = true;
			StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0));
		}
		else
		{
			beep(soundElevator);
			StartCoroutine(moveElevator(0));
			GetUpgradeLevelsForCar(currentCar);
			StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0.4f));
		}
	}

	//EVENT FIRED WHEN YOU CLICK THE CAREER MENU
	public virtual void gotoCareer()
	{
		// Ignored during the first second after load or while busy. The tutorial runs while
		// tutorialCareer is still 0.
		if (Time.timeSinceLevelLoad < 1f) return;
		if (!isBusy)
		{
			UpdateCareerCashDisplay();
			beep();
			droidTrack = 7;
			StartCoroutine(openCareerPanels(PlayerPrefs.GetInt("tutorialCareer") == 0));
		}
	}
	public virtual IEnumerator openCareerPanels(bool requireTute)
	{
		// isBusy is raised only when the tutorial will run, and cleared after the tutorial closes.
		// The waits end 0.2 s before the camera clip does.
		bool tut = requireTute;

		if (tut) isBusy = true;
		mainCamera.GetComponent<Animation>().Rewind("Start-To-Car");
		mainCamera.GetComponent<Animation>()["Start-To-Car"].speed = 1;
		mainCamera.GetComponent<Animation>().Play("Start-To-Car");

		yield return new WaitForSeconds(mainCamera.GetComponent<Animation>()["Start-To-Car"].length - 0.2f);

		if (tut)
		{
			// Polls every frame until the tutorial is dismissed, then marks it as seen.
			TutorialState tutState = TutorialState.Display(1);
			while (tutState.IsWaiting()) yield return null;
			isBusy = false;
			PlayerPrefs.SetInt("tutorialCareer", 1);
		}

		GetUpgradeLevelsForCar(currentCar);

		StateMachine.LoadSpawnedState(typeof(CareerCarSelectState));
		StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0));
	}

	//EVENT FIRED WHEN YOU CLICK THE OPTIONS BUTTON
	public virtual IEnumerator gotoOptions()
	{
		// The early exits are silent: no beep and no camera move in the first second or while
		// busy.
		if (Time.timeSinceLevelLoad < 1f) yield break;
		if (isBusy) yield break;
		beep();
		droidTrack = 3;
		mainCamera.GetComponent<Animation>().Rewind("Start-To-Options");
		mainCamera.GetComponent<Animation>()["Start-To-Options"].speed = 1;
		mainCamera.GetComponent<Animation>().Play("Start-To-Options");
		yield return new WaitForSeconds(mainCamera.GetComponent<Animation>()["Start-To-Options"].length);

		StateMachine.LoadSpawnedState(typeof(OptionsState));
	}

	//EVENT FIRED WHEN YOU LEAVE THE OPTIONS PANEL
	public virtual IEnumerator leaveOptions()
	{
		if (isBusy) yield break;

		beep();
		droidTrack = 0;
		print("Leave options toggled");
		mainCamera.GetComponent<Animation>()["Start-To-Options"].time = mainCamera.GetComponent<Animation>()["Start-To-Options"].length;
		mainCamera.GetComponent<Animation>()["Start-To-Options"].speed = -1;
		mainCamera.GetComponent<Animation>().Play("Start-To-Options");
		yield return new WaitForSeconds(mainCamera.GetComponent<Animation>()["Start-To-Options"].length);

		StateMachine.LoadSpawnedState(typeof(MainMenuState));
	}

	/// <summary>
	/// Waits for the length of the Animation's default clip, whichever clip was played last.
	/// </summary>
	public virtual IEnumerator WaitForCamera()
	{
		yield return new WaitForSeconds(mainCamera.GetComponent<Animation>().clip.length);
	}

	public virtual void ShowGiftBox()
	{
		// This overload always hides the gift; the bool overload shows or hides the mesh and
		// collider together.
		giftBox.SetActiveRecursively(false);
		giftCollider.enabled = false;
	}

	public virtual void ShowGiftBox(bool state)
	{
		giftBox.SetActiveRecursively(state);
		giftCollider.enabled = state;
	}

	public virtual void EnableGiftCollider()
	{
		// Skipped on Android builds.
		if (!GameManager.isDroid)
			giftCollider.enabled = true;
	}

	public virtual void ResourceCleanup(float delay)
	{
	}

	public virtual void GoToQuickRaceCarSelect()
	{
		// The camera and car turn on 0.3 s later through coroutines, so the call returns at once.
		Rotation.toggleStateOn();
		droidTrack = 1;
		StartCoroutine(timedActive(quickRaceCamera, true, 0.3f));
		StartCoroutine(timedActiveRecursively(quickRaceCars[currentQuickCar], true, 0.3f));
	}

	public virtual IEnumerator leaveQuickRace()
	{
		// Hides the quick race car and camera, restores the career skins that browsing may have
		// changed, then reverses Start-To-Quick back to the main menu.
		if (isBusy) yield break;
		Rotation.toggleStateOff();
		droidTrack = 0;
		quickRaceCamera.active = false;
		quickRaceCars[currentQuickCar].SetActiveRecursively(false);
		restorePaint();

		mainCamera.GetComponent<Animation>()["Start-To-Quick"].time = mainCamera.GetComponent<Animation>()["Start-To-Quick"].length;
		mainCamera.GetComponent<Animation>()["Start-To-Quick"].speed = -1;
		mainCamera.GetComponent<Animation>().Play("Start-To-Quick");
		yield return new WaitForSeconds(mainCamera.GetComponent<Animation>()["Start-To-Quick"].time);
		StateMachine.LoadSpawnedState(typeof(MainMenuState));
	}

	public virtual void gotoQuickRace()
	{
		if (isBusy) return;
		// A user with UnlockQuickRace clears every track lock in GameManager before the screen
		// opens.
		if (UserAssistant.User.UnlockQuickRace == 1)
		{
			for (int i = 0; i < GameManager.quickraceTrackLocked.Length; i++)
				GameManager.quickraceTrackLocked[i] = false;
		}

		beep();

		droidTrack = 1;
		Rotation.toggleStateOn();

		// A tutorialQuickrace value of 0, or a missing key, means the tutorial has not been seen.
		if (PlayerPrefs.GetInt("tutorialQuickrace", 0) != 0) StartCoroutine(openQRPanels(false));
		else StartCoroutine(openQRPanels(true));
	}
	public virtual IEnumerator openQRPanels(bool requiresTute)
	{
		Debug.Log("Requires Tute: " + requiresTute);

		// The camera clip plays in full before the optional tutorial and the car select state.
		mainCamera.GetComponent<Animation>().Rewind("Start-To-Quick");
		mainCamera.GetComponent<Animation>()["Start-To-Quick"].speed = 1;
		mainCamera.GetComponent<Animation>().Play("Start-To-Quick");
		yield return new WaitForSeconds(mainCamera.GetComponent<Animation>()["Start-To-Quick"].length);

		if (requiresTute)
		{
			TutorialState tutState = TutorialState.Display(0);
			while (tutState.IsWaiting()) yield return null;
			isBusy = false;
			PlayerPrefs.SetInt("tutorialQuickrace", 1);
		}

		StateMachine.LoadSpawnedState(typeof(QuickRaceCarState));

		quickRaceCamera.SetActive(true);
		quickRaceCars[currentQuickCar].SetActiveRecursively(true);
	}

	public virtual void QuickRaceCarSelectLeftArrow()
	{
		beep();
		// Steps to the previous car with wrap, so 0 goes to quickRaceCars.Length - 1. It saves the
		// choice as carType, shows only that car, and reloads its saved skin.
		currentQuickCar--;
		if (currentQuickCar < 0) currentQuickCar = quickRaceCars.Length - 1;
		if (currentQuickCar > quickRaceCars.Length - 1) currentQuickCar = 0;
		PlayerPrefs.SetInt("carType", currentQuickCar);
		quickCarSkin = PlayerPrefs.GetInt(string.Format("car_{0}_presentSkin", currentQuickCar), 1);
		for (int i = 0; i < quickRaceCars.Length; i++)
		{
			quickRaceCars[i].SetActiveRecursively(i == currentQuickCar);
		}
		updateQuickCarMaterial();
	}

	public virtual void QuickRaceCarSelectRightArrow()
	{
		beep();
		// Mirror of the left arrow; the last car wraps to 0.
		currentQuickCar++;
		if (currentQuickCar < 0) currentQuickCar = quickRaceCars.Length - 1;
		if (currentQuickCar > quickRaceCars.Length - 1) currentQuickCar = 0;
		PlayerPrefs.SetInt("carType", currentQuickCar);
		quickCarSkin = PlayerPrefs.GetInt(string.Format("car_{0}_presentSkin", currentQuickCar), 1);
		for (int i = 0; i < quickRaceCars.Length; i++)
		{
			quickRaceCars[i].SetActiveRecursively(i == currentQuickCar);
		}
		updateQuickCarMaterial();
	}

	public virtual void confirmCurrent()
	{
		for (int i = 0; i < quickRaceCars.Length; i++) if (i != currentQuickCar) quickRaceCars[i].SetActiveRecursively(false); else quickRaceCars[i].SetActiveRecursively(true);
	}

	public virtual void GoToQuickRaceTrackSelect()
	{
		droidTrack = 2;
		// Only an unlocked car proceeds. Car 12 always races with skin 1. The skin is saved
		// zero-based in QRSkinTemp, and Start adds 1 back when the player returns.
		if (GameStateAssistant.IsCarUnlocked(GameManager.carDisplayName[currentQuickCar] + "_unlocked"))
		{
			if (currentQuickCar == 12) quickCarSkin = 1;
			PlayerPrefs.SetInt("QRSkinTemp", quickCarSkin - 1);
			StateMachine.LoadSpawnedState(typeof(QuickRaceTrackState));
			AnalyticsMediator.FireEvent("Quickrace:Car:" + GameManager.carDisplayName[currentQuickCar]);
			AnalyticsMediator.FireEvent("Quickrace:Car:" + GameManager.carDisplayName[currentQuickCar] + "-Skin" + quickCarSkin);
		}
	}

	public virtual string GetCurrentQRLapTime()
	{
		// A missing array or the value 599.99 is shown as "-- --"; any other value is formatted by
		// Utils.
		if (GameManager.bestQRLapTimeForTrack == null || GameManager.bestQRLapTimeForTrack[currentQuickMap] == 599.99f)
		{
			return "-- --";
		}
		else
		{
			return Utils.ReturnTimeFloatAsFormattedString(GameManager.bestQRLapTimeForTrack[currentQuickMap]);
		}
	}

	public virtual void QuickRaceTrackSelectLeftArrow()
	{
		beep();
		currentQuickMap--;
		// Wraps over quickraceTrackLocked's length. Locked tracks can be browsed, but
		// StartQuickRace refuses them.
		if (currentQuickMap < 0) currentQuickMap = GameManager.quickraceTrackLocked.Length - 1;
		if (currentQuickMap > GameManager.quickraceTrackLocked.Length - 1) currentQuickMap = 0;
	}

	public virtual void QuickRaceTrackSelectRightArrow()
	{
		beep();
		currentQuickMap++;
		if (currentQuickMap < 0) currentQuickMap = GameManager.quickraceTrackLocked.Length - 1;
		if (currentQuickMap > GameManager.quickraceTrackLocked.Length - 1) currentQuickMap = 0;
	}

	//LOAD TRACK FOR QUICK RACE
	public virtual void StartQuickRace()
	{

		// A locked track does nothing. The zero-based index becomes a one-based track number for
		// initGame, loadLevel and the level name lookup, so index 0 is track 1. The skin sent to
		// the race is 0.
		if (!GameManager.quickraceTrackLocked[currentQuickMap])
		{
			beep(soundStartRace);
			GameManager.localPlayer.carType = currentQuickCar;
			GameManager.localPlayer.carSkin = 0;
			GameManager.initGame(gameMode.quickRace, currentQuickMap + 1, 5, 1, 6, true);
			isBusy = true;
			PlayerPrefs.SetInt("inQuickRace", 1);
			StartCoroutine(loadLevel(currentQuickMap + 1, false));
			AnalyticsMediator.FireEvent("Quickrace:Map:" + GameManager.levelDisplayName[currentQuickMap + 1]);
		}
	}
	public virtual IEnumerator loadLevel(int level, bool normalLoad)
	{
		isBusy = true;
		// -1337 is the credits request made by ShowCredits. An in-game load fades and waits 1.2 s.
		// A garage load waits briefly, shows the loading screen and yields one frame before the
		// blocking LoadLevel. Abs maps negative track numbers to a file name.
		if (level == -1337)
		{
			Loader.SetDisplay(true, true);
			yield return new WaitForSeconds(1.2f);
			Application.LoadLevel("Track_Credits");
			yield break;
		}
		if (normalLoad) //IN GAME NOT FROM GARAGE
		{

			GameManager.fadeLoadingScreen(level);
			yield return new WaitForSeconds(1.2f);
		}
		else //FROM GARAGE
		{
			yield return new WaitForSeconds(0.22f);
			GameManager.showLoadingScreen(level);
			yield return null;
		}

		Application.LoadLevel(GameManager.levelFileName[Mathf.Abs(level)]);
	}

	//EVENT FIRED WHEN CLICK GARAGE TO START MODDING VEHICLE
	public virtual void gotoGarage()
	{
		if (!isBusy)
		{
			isBusy = true;


			// Only an unlocked currentCar continues. The upgrades tutorial runs while
			// tutorialUpgrades is 0.
			if (!GameStateAssistant.IsCarUnlocked(GameManager.carDisplayName[currentCar] + "_unlocked")) return;

			droidTrack = 8;

			if (PlayerPrefs.GetInt("tutorialUpgrades", 0) != 0)
			{
				UnityEngine.Debug.Log("**Read tutorialUpgrades and it's 1");
				StartCoroutine(openGaragePanels(false));
			}
			else
			{
				UnityEngine.Debug.Log("**Read tutorialUpgrades and it's 0");
				StartCoroutine(openGaragePanels(true));
			}
		}
	}
	public virtual IEnumerator openGaragePanels(bool requireTute)
	{
		// Plays Car-To-Garage, then opens the garage in the existing car select state. On the
		// first visit it instead closes that state, shows tutorial 2, and reloads the state
		// flagged to enter as garage.
		bool tut = requireTute;

		if (tut) isBusy = true;

		StartCoroutine(lockGui(mainCamera.GetComponent<Animation>()["Car-To-Garage"].length));

		mainCamera.GetComponent<Animation>().Rewind("Car-To-Garage");
		mainCamera.GetComponent<Animation>()["Car-To-Garage"].speed = 1;
		mainCamera.GetComponent<Animation>().Play("Car-To-Garage");



		yield return new WaitForSeconds(mainCamera.GetComponent<Animation>()["Car-To-Garage"].length);

		// GetInstance can return null when no car select state exists, so each use is guarded.
		CareerCarSelectState state = CareerCarSelectState.GetInstance();

		if (tut)
		{
			if (state != null)
				state.SetEntryAsGarage();

			StateMachine.CloseState();

			TutorialState tutState = TutorialState.Display(2);
			while (tutState.IsWaiting()) yield return null;
			isBusy = false;
			PlayerPrefs.SetInt("tutorialUpgrades", 1);
			StateMachine.LoadSpawnedState(typeof(CareerCarSelectState));
		}
		else if (state != null)
			state.OpenGarage();

		StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0));
		CheckUpgradeAvailability();
	}

	public virtual void CheckCarStats()
	{
		StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0));
		CheckUpgradeAvailability();
	}

	//EVENT FIRED WHEN LEAVING GARAGE BUTTON PANEL
	public virtual IEnumerator leaveGarage()
	{
		// Sets cup_tracer to 0 so the next cups visit opens championship select instead of a
		// remembered championship. It then reverses Car-To-Garage back to car select.
		beep();

		droidTrack = 7;
		sponsorReturn = "garage";

		garageStore = false;
		GameManager.cup_tracer = 0;

		StartCoroutine(lockGui(mainCamera.GetComponent<Animation>()["Car-To-Garage"].length));

		mainCamera.GetComponent<Animation>()["Car-To-Garage"].time = mainCamera.GetComponent<Animation>()["Car-To-Garage"].length;
		mainCamera.GetComponent<Animation>()["Car-To-Garage"].speed = -1;
		mainCamera.GetComponent<Animation>().Play("Car-To-Garage");

		yield return new WaitForSeconds(mainCamera.GetComponent<Animation>()["Car-To-Garage"].length);

		CareerCarSelectState state = CareerCarSelectState.GetInstance();

		if (state != null)
			state.OpenCarSelect();

		StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0));
	}

	public virtual IEnumerator UpdateStatsDisplayForCar(int carNo, float delay)
	{
		// After delay seconds, refreshes the stats in the car select state if one exists, then
		// updates the cash records.
		yield return new WaitForSeconds(delay);

		CareerCarSelectState state = CareerCarSelectState.GetInstance();

		if (state != null)
			state.UpdateStats();

		UpdateCareerCashDisplay();
	}

	public virtual int GetCurrentStatUpgradeLevel(int stat)
	{
		// Stat indices are 0 tyres, 1 nitro, 2 accel, 3 speed; any index outside 0 to 3 throws.
		return currentStatUpgradeLevel[stat];
	}

	public virtual int GetTempStatUpgradeLevel(int stat)
	{
		return tempStatUpgradeLevel[stat];
	}

	public virtual int GetSessionUpgradeSpending()
	{
		return cashSpentOnUpgradesThisSession;
	}
	public virtual void UpdateCareerCashDisplay()
	{
		// Updates no display itself. It awards MoneyBags once when the balance reaches 100000 and
		// SocialKit reports Game Center active, and it keeps the highest balance seen in
		// maximumCareerCash.
		if (GameStateAssistant.CareerCash >= 100000 && !PlayerPrefs.HasKey("moneyBagsAchievement") && SocialKit.isGameCenterActive)
		{
			SocialKit.UnlockAchievement("MoneyBags");
			PlayerPrefs.SetInt("moneyBagsAchievement", 1);
		}

		int maxCash = PlayerPrefs.GetInt("maximumCareerCash", 0);
		if (GameStateAssistant.CareerCash > maxCash)
			PlayerPrefs.SetInt("maximumCareerCash", GameStateAssistant.CareerCash);
	}

	public virtual void UpgradeTyres()
	{
		// Fixed attribute indices for the four buttons: 0 tyres, 1 nitro, 2 accel, 3 speed.
		UpgradeAttribute(0);
	}

	public virtual void UpgradeNitro()
	{
		UpgradeAttribute(1);
	}

	public virtual void UpgradeAccel()
	{
		UpgradeAttribute(2);
	}

	public virtual void UpgradeSpeed()
	{
		UpgradeAttribute(3);
	}

	public virtual void UpgradeAttribute(int attributeIndex)
	{
		// The next level is the saved level plus the pending level. It is refused at the car's cap
		// from carNumUpgrades, or when cash is below its price. For example, saved 1 and pending 1
		// costs upgradeValue[attribute][2].
		if (currentStatUpgradeLevel[attributeIndex] + tempStatUpgradeLevel[attributeIndex] >= GameManager.carNumUpgrades[currentCar][attributeIndex])
			print("upgrade " + attributeIndex + " at MAX!");
		else if (GameStateAssistant.CareerCash < GameManager.upgradeValue[attributeIndex][currentStatUpgradeLevel[attributeIndex] + tempStatUpgradeLevel[attributeIndex]])
			print("not enough cash!");
		else
		{
			beep(soundUpgrades[attributeIndex]);

			int upgradePrice = GameManager.upgradeValue[attributeIndex][currentStatUpgradeLevel[attributeIndex] + tempStatUpgradeLevel[attributeIndex]];
			cashSpentOnUpgradesThisSession += upgradePrice;
			// Cash is taken at once and recorded so UndoUpgrades can refund it; the level is saved
			// only by ApplyUpgrades.
			GameStateAssistant.UpdateCareerCash(-upgradePrice, false);
			tempStatUpgradeLevel[attributeIndex]++;

			StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0));

			CheckUpgradeAvailability();
		}
	}
	public virtual void UndoUpgrades()
	{
		// Drops every pending level and refunds the whole session spending in one credit.
		beep();
		tempStatUpgradeLevel[0] = 0;
		tempStatUpgradeLevel[1] = 0;
		tempStatUpgradeLevel[2] = 0;
		tempStatUpgradeLevel[3] = 0;

		StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0));

		GameStateAssistant.UpdateCareerCash(cashSpentOnUpgradesThisSession, false);
		cashSpentOnUpgradesThisSession = 0;
		CheckUpgradeAvailability();
	}

	public virtual void ApplyUpgrades()
	{
		// Stores saved plus pending for each stat; only the last of the four writes passes true.
		GameStateAssistant.UpgradeCar("car" + (currentCar + 1) + "Tires", currentStatUpgradeLevel[0] + tempStatUpgradeLevel[0], false);
		GameStateAssistant.UpgradeCar("car" + (currentCar + 1) + "Nitro", currentStatUpgradeLevel[1] + tempStatUpgradeLevel[1], false);
		GameStateAssistant.UpgradeCar("car" + (currentCar + 1) + "Accel", currentStatUpgradeLevel[2] + tempStatUpgradeLevel[2], false);
		GameStateAssistant.UpgradeCar("car" + (currentCar + 1) + "Speed", currentStatUpgradeLevel[3] + tempStatUpgradeLevel[3], true);


		//SET STATBARS
		tempStatUpgradeLevel[0] = 0;
		tempStatUpgradeLevel[1] = 0;
		tempStatUpgradeLevel[2] = 0;
		tempStatUpgradeLevel[3] = 0;

		cashSpentOnUpgradesThisSession = 0;

		StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0));
		// Re-reading the saved levels lets the loop below see the new totals.
		GetUpgradeLevelsForCar(currentCar);

		// Adds 25 per stat at its cap, so two maxed stats give 50 and all four give 100.
		float achievProgress = 0;

		for (int i = 0; i < 4; i++)
		{
			print("CURRENT UPGRADE THING THROUGH KIMS stuff " + currentStatUpgradeLevel[i]);
			if (currentStatUpgradeLevel[i] == GameManager.carNumUpgrades[currentCar][i])
				achievProgress += 25; //because there are only 4 stat types per car to upgrade
		}

		// Any maxed stat unlocks Tuner once. ProTuner reports 100 only when all four stats are
		// maxed, and the car is then reported to analytics as fully upgraded.
		if (achievProgress > 0)
		{
			print("Higher achievement than 0");

			if (!PlayerPrefs.HasKey("achievmentUnlocked_Tuner") || PlayerPrefs.GetInt("achievmentUnlocked_Tuner") == 0)
			{
				print("Attempting to unlock GameCenter achievement 'Tuner'...");
				SocialKit.UnlockAchievement("Tuner");
				PlayerPrefs.SetInt("achievmentUnlocked_Tuner", 1);
			}

			if (!PlayerPrefs.HasKey("achievmentUnlocked_ProTuner") || PlayerPrefs.GetInt("achievmentUnlocked_ProTuner") == 0)
			{
				print("Updating GameCenter achievement 'ProTuner'...");
				print("PRESENT ACHIEVEMENT THINGINIY ====== " + achievProgress);
				if (achievProgress > 99) {
					SocialKit.UpdateAchievement(100, "ProTuner");
					
					PlayerPrefs.SetInt("achievmentUnlocked_ProTuner", 1);
					
					AnalyticsMediator.FullyUpgradedCar(GameManager.carDisplayName[currentCar]);
				}
				
			}
		}
		UserAssistant.Save();
	}

	public virtual void GetUpgradeLevelsForCar(int carNo)
	{
		// Keys use one-based car numbers, so car index 0 reads "car1Tires".
		currentStatUpgradeLevel[0] = GameStateAssistant.GetCarUpgradeLevel("car" + (carNo + 1) + "Tires");
		currentStatUpgradeLevel[1] = GameStateAssistant.GetCarUpgradeLevel("car" + (carNo + 1) + "Nitro");
		currentStatUpgradeLevel[2] = GameStateAssistant.GetCarUpgradeLevel("car" + (carNo + 1) + "Accel");
		currentStatUpgradeLevel[3] = GameStateAssistant.GetCarUpgradeLevel("car" + (carNo + 1) + "Speed");

		CheckUpgradeAvailability();
	}

	public virtual int GetCurrentUpgradeLevel(int carNo)
	{
		return currentStatUpgradeLevel[carNo];
	}

	public virtual void CheckUpgradeAvailability()
	{
		// Refreshes the upgrade buttons only when a car select state exists.
		CareerCarSelectState state = CareerCarSelectState.GetInstance();

		if (state != null)
			state.UpdateUpgrades();
	}

	//ON GARAGE CONFIRM
	public virtual void garageConfirmSave()
	{
		beep();
		ApplyUpgrades();
		cashSpentOnUpgradesThisSession = 0;
	}

	//APPLIES TO CHOOSING CUPS
	public virtual void resetBusy() { isBusy = false; }

	public virtual void CloseChampState() { StateMachine.CloseState(); }

	public virtual IEnumerator ChooseCareerAfter(int index, float wait)
	{
		// Delayed call to ChooseCareer for UI callers.
		yield return new WaitForSeconds(wait);
		ChooseCareer(index);
	}

	public virtual void ChooseCareer(int index)
	{
		// Opens championship index on the page of the first race without a trophy. Entries from 1
		// to 3 are skipped, and the first other entry decides the page: a 0 gives the page of the
		// race before it, anything else its own page. For example, [1,1,1,1,0,…] stops at i = 4
		// and gives (4-1)/4 = 0, and [1,2,9,…] stops at i = 2 and gives 0. If no entry stops the
		// loop, the last page stays selected.
		if (isBusy) return;
		isBusy = true;
		droidTrack = 9;
		GameManager.cupCurrentChampionship = index;
		int firstUnlockedPage = GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1;

		for (int i = 0; i < GameManager.cupRaceProgress[index].Length; i++)
		{
			if (GameManager.cupRaceProgress[index][i] > 0 && GameManager.cupRaceProgress[index][i] < 4)
				continue;

			if (GameManager.cupRaceProgress[index][i] == 0)
				firstUnlockedPage = (i - 1) / 4;
			else
				firstUnlockedPage = i / 4; //races on page 1 (races 0-3) are 0,0,0,0, page 2 is 1,1,1,1 etc

			break;
		}

		//sanity checks
		if (firstUnlockedPage < 0) firstUnlockedPage = 0;
		else if (firstUnlockedPage > GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1) firstUnlockedPage = GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1;

		// The page was clamped to 0 to totalCupPages - 1 above. C# division truncates toward zero,
		// so a 0 at i = 0 already gives page 0.
		GameManager.currentlySelectedCupPage = firstUnlockedPage;
		CloseChampState();
		gotoCups();

		// Stores index + 1 so that 0 can mean no championship chosen; GotoCupSelect subtracts the
		// 1 again.
		GameManager.cup_tracer = index + 1;
		// isBusy is released 0.2 s later through Invoke by name, so resetBusy must keep that name.
		Invoke("resetBusy", 0.2f);

	}
	/// <summary>
	/// Parameterless wrappers for UI events and for GotoCupSelect's Invoke by name, which covers
	/// only cup_tracer values 1 to 4.
	/// </summary>
	public virtual void ChooseCareer0() { ChooseCareer(0); }
	public virtual void ChooseCareer1() { ChooseCareer(1); }
	public virtual void ChooseCareer2() { ChooseCareer(2); }
	public virtual void ChooseCareer3() { ChooseCareer(3); }

	public virtual void switchBusy()
	{
		isBusy = true;
	}

	public virtual IEnumerator leaveCareerSelectionAfter(float wait)
	{
		yield return new WaitForSeconds(wait);
		leaveCareerSelection();
	}
	public virtual void leaveCareerSelection()
	{
		// Closes championship select, reverses Garage-To-Cups, and reopens car select in garage
		// mode once the clip has played.
		if (isBusy) return;

		StateMachine.CloseState();

		StartCoroutine(lockGui(mainCamera.GetComponent<Animation>()["Garage-To-Cups"].length));

		mainCamera.GetComponent<Animation>()["Garage-To-Cups"].time = mainCamera.GetComponent<Animation>()["Garage-To-Cups"].length;
		mainCamera.GetComponent<Animation>()["Garage-To-Cups"].speed = -1;
		mainCamera.GetComponent<Animation>().Play("Garage-To-Cups");

		droidTrack = 8;
		sponsorReturn = "garage";

		StartCoroutine(EnterGarageUiAfter(mainCamera.GetComponent<Animation>()["Garage-To-Cups"].length));
	}

	//FiredwWhen Click Cups
	public virtual IEnumerator GotoCheckCupSelect()
	{
		// tWait is the clip's play position read before the rewind. The current state closes 0.32
		// s into the clip. The ad needs the anniversary championship locked, no remembered
		// championship, and no ad shown yet in this run.
		beep();
		isBusy = true;
		float tWait = mainCamera.GetComponent<Animation>()["Garage-To-Cups"].time;

		mainCamera.GetComponent<Animation>().Rewind("Garage-To-Cups");
		mainCamera.GetComponent<Animation>()["Garage-To-Cups"].speed = 1;
		mainCamera.GetComponent<Animation>().Play("Garage-To-Cups");



		yield return new WaitForSeconds(0.32f);
		StateMachine.CloseState();
		yield return new WaitForSeconds(tWait - 0.32f);
		isBusy = false;

		if (!GameStateAssistant.IsChampionshipUnlocked("anniversary") && GameManager.cup_tracer == 0 && !shownAdThisSession)
		{
			shownAdThisSession = true;
			yield return new WaitForSeconds(mainCamera.GetComponent<Animation>()["Garage-To-Cups"].length + 0.075f);
			StateMachine.LoadStateResource(typeof(ExtendedAdState), "CareerAd_3");
		}
		else
		{
			GotoCupSelect();
		}
	}

	public virtual void GotoCupSelect()
	{
		// With no remembered championship, championship select opens after the clip. Otherwise
		// championship cup_tracer - 1 reopens after 0.9 s through ChooseCareer0 to ChooseCareer3.
		sponsorReturn = string.Empty;
		if (GameManager.cup_tracer == 0)
		{
			sponsorReturn = "cupselect";

			StartCoroutine(OpenChampionSelectAfter(mainCamera.GetComponent<Animation>()["Garage-To-Cups"].length + 0.075f));
		}
		else
		{
			Invoke("ChooseCareer" + (GameManager.cup_tracer - 1), 0.9f);
			droidTrack = 9;
		}
	}

	public virtual IEnumerator OpenChampionSelectAfter(float wait)
	{
		yield return new WaitForSeconds(wait);
		StateMachine.LoadSpawnedState(typeof(ChampionshipSelectState));
	}

	public virtual void OpenChampionSelect()
	{
		StateMachine.LoadSpawnedState(typeof(ChampionshipSelectState));
	}

	public virtual void CorrectInvalidProgress()
	{
		// Walks the current championship's races while they hold values from 1 to 3, counting them
		// in cupNum. A 0 found next sets every race of the cup starting at cupNum to 9, which
		// makes them playable. An entry above 3 stops the walk with nothing changed.
		int currentUnlockedRace = 1;
		int cupNum = 0;
		int cupIndex = 0;

		for (int i = 0; i < GameManager.cupRaceProgress[GameManager.cupCurrentChampionship].Length; i++)
		{
			//PROGRESS = 0, NEED TO UNLOCK
			if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][i] == 0 && currentUnlockedRace < 4)
			{
				print("******* INVALID CAREER PROGRESS FOUND *******");
				AnalyticsMediator.FireEvent("Misc:InvalidProgress");
				int racesInCupCount = 0;

				// Sums cup sizes until reaching cupNum. For example, with cups of 3 and 4 races
				// and progress [1,2,3,0,…], cupNum is 3; one step gives 3 and cupIndex 1, so races
				// 3 to 6 become 9.
				while (racesInCupCount < cupNum && racesInCupCount < GameManager.cupRaceProgress[GameManager.cupCurrentChampionship].Length)
				{
					racesInCupCount = racesInCupCount + GameManager.racesInCup[GameManager.cupCurrentChampionship][cupIndex];
					cupIndex++;
				}

				racesInCupCount = 0;
				while (racesInCupCount < GameManager.racesInCup[GameManager.cupCurrentChampionship][cupIndex])
				{
					GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][cupNum + racesInCupCount] = 9;
					racesInCupCount++;
				}

				break;
			}
			else if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][i] > 3)
			{ //LOCKED CUP RACE
				break;
			}

			cupNum++;

			if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][i] > currentUnlockedRace)
			{
				currentUnlockedRace = GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][i];
				if (currentUnlockedRace == 4) return;
			}
		}
	}

	public virtual void gotoCups()
	{
		droidTrack = 9;
		// Progress is repaired before cup select loads, so the display reads the corrected values.
		CorrectInvalidProgress();
		StateMachine.LoadSpawnedState(typeof(CupSelectState));
		UpdateCupDisplay(true, true);
	}

	public virtual IEnumerator EnterGarageUiAfter(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		CareerCarSelectState state = CareerCarSelectState.GetInstance();

		if (state != null)
			state.SetEntryAsGarage();

		StateMachine.LoadSpawnedState(typeof(CareerCarSelectState));
	}

	public virtual void EnterGarageUi()
	{
		CareerCarSelectState state = CareerCarSelectState.GetInstance();

		if (state != null)
			state.SetEntryAsGarage();

		StateMachine.LoadSpawnedState(typeof(CareerCarSelectState));
	}

	public virtual void CupSelectLeftArrow()
	{
		beep();
		if (isBusy || updatingCupScreen) return;
		// Pages stop at 0 and at totalCupPages - 1 instead of wrapping.
		if (GameManager.currentlySelectedCupPage > 0) GameManager.currentlySelectedCupPage--;

		UpdateCupDisplay(true, true);
	}

	public virtual void CupSelectRightArrow()
	{
		beep();
		if (isBusy || updatingCupScreen) return;

		if (GameManager.currentlySelectedCupPage < GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1) GameManager.currentlySelectedCupPage++;

		UpdateCupDisplay(true, true);
	}

	public virtual void TopLeftCupRace()
	{
		// The four buttons map to slots 0 to 3 of the current page, and race index = slot + page ×
		// 4; bottom-left on page 2 is 2 + 8 = 10. Only an entry above 0 launches.
		if (isBusy || updatingCupScreen) return;

		if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][(0 + GameManager.currentlySelectedCupPage * 4)] > 0)
		{
			print("chose page " + (GameManager.currentlySelectedCupPage + 1) + " race 1");
			LaunchCupRace(1);
		}
	}

	public virtual void TopRightCupRace()
	{
		if (isBusy || updatingCupScreen) return;

		if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][(1 + GameManager.currentlySelectedCupPage * 4)] > 0)
		{
			print("chose page " + (GameManager.currentlySelectedCupPage + 1) + " race 2");
			LaunchCupRace(2);
		}
	}

	public virtual void BottomLeftCupRace()
	{
		if (isBusy || updatingCupScreen) return;

		if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][(2 + GameManager.currentlySelectedCupPage * 4)] > 0)
		{
			print("chose page " + (GameManager.currentlySelectedCupPage + 1) + " race 3");
			LaunchCupRace(3);
		}
	}

	public virtual void BottomRightCupRace()
	{
		if (isBusy || updatingCupScreen) return;

		if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][(3 + GameManager.currentlySelectedCupPage * 4)] > 0)
		{
			print("chose page " + (GameManager.currentlySelectedCupPage + 1) + " race 4");
			LaunchCupRace(4);
		}
	}

	public virtual void LaunchCupRace(int raceChosen)
	{
		UnityEngine.MonoBehaviour.print("LaunchCupRace()");
		// raceChosen is one-based, so 1 maps to slot 0.
		LaunchCupTrack((raceChosen - 1) + GameManager.currentlySelectedCupPage * 4);
	}

	public virtual void LaunchCupTrack(int track)
	{
		// Records the chosen race and looks up its track number and lap count. It takes the career
		// car from prefs, then runs initGame and the fading load.
		if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][track] <= 0)
		{
			return;
		}

		beep(soundStartRace);

		isBusy = true;

		GameManager.cupCurrentRace[GameManager.cupCurrentChampionship] = track;

		int cupTrackNum = GameManager.cupTrack[GameManager.cupCurrentChampionship][GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]];

		print("chosen page " + (GameManager.currentlySelectedCupPage + 1) + ", race " + track + "");

		print("       track num: " + cupTrackNum + " (" + GameManager.levelDisplayNameString(cupTrackNum) + ")");
		int lapLimit = GameManager.cupRaceLaps[GameManager.cupCurrentChampionship][GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]];

		GameManager.localPlayer.carType = PlayerPrefs.GetInt("careerCar");
		// The skin is read from "careerCar" + car index + "Skin", a different key from the
		// presentSkin keys used by the paint code.
		GameManager.localPlayer.carSkin = PlayerPrefs.GetInt("careerCar" + GameManager.localPlayer.carType + "Skin");

		GameManager.initGame(gameMode.career, cupTrackNum, lapLimit, 1, 6, true);


		PlayerPrefs.SetInt("inQuickRace", 1);
		PlayerPrefs.SetInt("careerCup", GameManager.currentlySelectedCupPage);

		////            LOAD TRACK           ////
		StartCoroutine(loadLevel(cupTrackNum, true));
	}

	public virtual void UpdateCupDisplay()
	{
		// Parameterless form for UI callers.
		UpdateCupDisplay(true, false);
	}

	public virtual void UpdateCupDisplay(bool needsButtons, bool newPage)
	{
		// Runs synchronously and clears isBusy at the end, whatever the flag held before the call.
		// Unused assets are unloaded after each refresh.
		isBusy = true;
		CupSelectState.GetInstance().UpdateDisplay();

		Resources.UnloadUnusedAssets();
		isBusy = false;
	}

	public virtual IEnumerator UpdateCupDisplay(float delay, bool needsButtons, bool newPage)
	{
		yield return new WaitForSeconds(delay);
		UpdateCupDisplay(needsButtons, newPage);
	}

	//NEW RACE DIALOG - APPLIES THE NEW RANK, AWARDS THE TROPHY AND CASH
	public virtual IEnumerator NewCupTrophy(int cupRace)
	{
		// Plays out the result of the race just run. It applies a better rank, awards achievements
		// and winnings, and unlocks the next cup when the current one is complete. It then saves
		// progress and makes the cup screen interactive again, raising isBusy again after each
		// step that clears it.
		print("NewCupTrophy(" + cupRace + ")");

		isBusy = true;
		CupSelectState.GetInstance().SetInteractive(false);

		yield return new WaitForSeconds(1.0f);

		// Only a positive new rank that beats the stored value is applied, for example stored 9
		// and new 2, or stored 3 and new 1.
		if (GameManager.cupRaceProgressNewRank[GameManager.cupCurrentChampionship][cupRace] > 0 &&
			GameManager.cupRaceProgressNewRank[GameManager.cupCurrentChampionship][cupRace] < GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][cupRace])
		{

			// 9 is the value a race gets when it is unlocked, so this fires on the first result
			// applied to that race.
			if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][cupRace] == 9)
			{
				AnalyticsMediator.FireEvent("Progress:Cup-" + GameManager.cupCurrentChampionship + ":Race-" + GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]);
				int carPrice = 0;
				if (currentCar >= 0 && currentCar < GameManager.carPurchasePrice.Length)
					carPrice = GameManager.carPurchasePrice[currentCar];

				// The car's price sign sets the label: 0 gives Default, a negative price Unlocked,
				// a positive one Purchased.
				string mode = string.Empty;
				if (carPrice == 0)
					mode = "Default";
				else if (carPrice < 0)
					mode = "Unlocked";
				else
					mode = "Purchased";

				int skin = GameManager.user_settings_ControlScheme;
				bool flipped = GameManager.user_settings_ControlFlip;
				bool autoAccelerate = GameManager.user_settings_ControlAutoAccelerate;

				AnalyticsMediator.CareerRaceCompleted(mode, skin, flipped, autoAccelerate);
			}

			yield return new WaitForSeconds(1f);

			// A race counts toward its cup the first time it moves from above 3 to below 4.
			if (GameManager.cupRaceProgressNewRank[GameManager.cupCurrentChampionship][cupRace] < 4 && GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][cupRace] > 3)
				GameManager.racesCompletedInCurrentCup[GameManager.cupCurrentChampionship]++;

			GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][cupRace] = GameManager.cupRaceProgressNewRank[GameManager.cupCurrentChampionship][cupRace];

			if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][cupRace] < 4)
			{
				// The slot on the page is the race index mod 4.
				CupSelectState.GetInstance().PlayTrophyParticle(cupRace % 4);

				beep(soundFirstPlace);

				bool achievementAwarded = true;

				int i = 0;
				float achProg = 0;

				if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][cupRace] == 1)
				{

					if (!PlayerPrefs.HasKey("achievmentUnlocked_First") || PlayerPrefs.GetInt("achievmentUnlocked_First") == 0)
					{
						SocialKit.UnlockAchievement("First");
						PlayerPrefs.SetInt("achievmentUnlocked_First", 1);
					}

					// CupGet counts first places in races 0 to 3 at 25 percent each.
					if (achievementAwarded && cupRace < 4)
					{
						for (i = 0; i < 4; i++)
						{
							if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][i] == 1)
								achProg += 25;
						}

						SocialKit.UpdateAchievement(achProg, "CupGet");
					}

					// MiniMotorMaster is the share of first places across all of championship 0,
					// so 10 first places out of 40 races gives 25.
					if (GameManager.cupCurrentChampionship == 0)
					{
						achProg = 0;
						for (i = 0; i < GameManager.cupRaceProgress[0].Length; i++)
						{
							if (GameManager.cupRaceProgress[0][i] == 1)
								achProg += (100f / GameManager.cupRaceProgress[0].Length);
						}

						SocialKit.UpdateAchievement(achProg, "MiniMotorMaster");
					}
				}
			}

			print("   - new trophy for reaching position " + GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][cupRace] + " in career race " + cupRace);



			UpdateCupDisplay(false, false);

			isBusy = true;
		}

		// Winnings are paid whenever any are pending, even when no new rank was applied.
		if (GameManager.cupRaceWinnings > 0)
		{
			yield return new WaitForSeconds(0.8f);

			yield return StartCoroutine(AddCupWinnings());
			isBusy = true;
		}
		//UNLOCK RACE
		int totalRaceNum = 0;
		// Finds the cup that holds cupRace by counting races through the cup sizes. With cups of 4
		// and cupRace 5, the count reaches 4 at i = 3, so cupNum becomes 1.
		int cupNum = 0;
		for (int i = 0; i < cupRace; i++)
		{
			totalRaceNum++;
			if (totalRaceNum >= GameManager.racesInCup[GameManager.cupCurrentChampionship][cupNum])
			{
				cupNum++;
				totalRaceNum = 0;
			}
		}


		// The next cup unlocks only when the completed count equals the size of the highest
		// unlocked cup and the race belongs to that cup.
		if (GameManager.racesCompletedInCurrentCup[GameManager.cupCurrentChampionship] == GameManager.racesInCup[GameManager.cupCurrentChampionship][GameManager.highestUnlockedCup[GameManager.cupCurrentChampionship]]
		 && cupNum == GameManager.highestUnlockedCup[GameManager.cupCurrentChampionship])
		{

			print("** CUP " + GameManager.highestUnlockedCup[GameManager.cupCurrentChampionship] + " COMPLETE!!! ***");

			int cupCheck = GameManager.highestUnlockedCup[GameManager.cupCurrentChampionship] + 1;

			yield return StartCoroutine(UnlockCup(cupCheck));

			// Review is called once, on the first unlock of cup 5 or higher.
			if (cupCheck >= 5 && !PlayerPrefs.HasKey("askedForReview"))
			{
				Review();
				PlayerPrefs.SetInt("askedForReview", 1);
			}

			GameManager.racesCompletedInCurrentCup[GameManager.cupCurrentChampionship] = 0;
		}

		GameManager.saveCareerModeProgress();
		yield return new WaitForSeconds(1.0f);

		UpdateCupDisplay();
		isBusy = false;
		CupSelectState.GetInstance().SetInteractive(true);
		updatingCupScreen = false;
	}

	public virtual IEnumerator AddCupWinnings()
	{
		// Winnings are scaled by the user's WinningsMultiplier and rounded, so 150 × 1.5 gives
		// 225. The cash animation starts before the balance changes, and pending winnings and
		// pickup cash are cleared before the credit.
		isBusy = true;
		int addWinAmount = UnityEngine.Mathf.RoundToInt(GameManager.cupRaceWinnings * LANTAVAN.DataStore.Public.UserAssistant.User.WinningsMultiplier);

		CupSelectState.GetInstance().AnimateCash(GameStateAssistant.CareerCash, GameStateAssistant.CareerCash + addWinAmount);

		yield return new WaitForSeconds(1.0f);
		beep(soundMoney);

		GameManager.cupRaceWinnings = 0;
		GameManager.cupPickupCash = 0;
		  
		GameStateAssistant.UpdateCareerCash(addWinAmount, true);

		yield return new WaitForSeconds(1.0f);
		isBusy = false;
	}

	public virtual IEnumerator UnlockCupRace(int cupRace)
	{
		// A race above 0 is already unlocked and is skipped. Otherwise the page turns to the race,
		// the race is marked 9, one frame passes for the refreshed display, the unlock effect
		// plays, and the matching quick race track is unlocked.
		print("UnlockCupRace(" + cupRace + ")");
		if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][cupRace] > 0) yield break;

		int prevCupPage = GameManager.currentlySelectedCupPage;

		GameManager.currentlySelectedCupPage = cupRace / 4;

		GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][cupRace] = 9;

		if (GameManager.currentlySelectedCupPage != prevCupPage)
			UpdateCupDisplay(false, true);
		else
			UpdateCupDisplay(false, false);

		yield return null;

		CupSelectState.GetInstance().PlayUnlockParticle(cupRace % 4);

		beep(soundBrokenGlass);

		// cupTrack holds one-based track numbers, some negative, so Abs minus 1 gives the
		// zero-based quick race index.
		GameManager.quickraceTrackLocked[Mathf.Abs(GameManager.cupTrack[GameManager.cupCurrentChampionship][cupRace]) - 1] = false;
	}

	public virtual IEnumerator UnlockCup(int cup)
	{
		// cup is the index of the cup to open. Certain championship and cup pairs first award a
		// secret car and, if the credits have not been shown, start the credits load. Unless cup
		// equals the number of cups, the races of the new cup are then unlocked one every 0.5 s.
		print("UnlockCup(" + cup + ")");
		UnityEngine.Debug.Log("This is the cup tracer value " + GameManager.cupCurrentChampionship + "_____________________________");
		
		switch (GameManager.cupCurrentChampionship)
		{
		case 0:
			if (cup == 6) yield return StartCoroutine(UnlockSecretCar(4));
			else if (cup == 11) yield return StartCoroutine(UnlockSecretCar(11));
			else if (cup == 19)
			{
				yield return StartCoroutine(UnlockSecretCar(12));
				
				GameManager.saveCareerModeProgress();
				
				if(PlayerPrefs.GetInt("Credits") == 0)
					ShowCredits();
			}
			break;
		case 1:
			if (cup == 12)
				{ 
				
				yield return StartCoroutine(UnlockSecretCar(15));
				GameManager.saveCareerModeProgress();
				
				if(PlayerPrefs.GetInt("Credits") == 0)
					ShowCredits();
				
				}
			break;
		case 2:
			if (cup == 12)
			{ 		
			
				yield return StartCoroutine(UnlockSecretCar(19));
				
				GameManager.saveCareerModeProgress();
				
				if(PlayerPrefs.GetInt("Credits") == 0)
					ShowCredits();
				
				break;
			}
			break;
		case 3:
			if (cup == 4)
			{	
				yield return StartCoroutine(UnlockSecretCar(21));
				
				GameManager.saveCareerModeProgress();
				
				if(PlayerPrefs.GetInt("Credits") == 0)
					ShowCredits();
			}
			break;
		}
		
		{
			if (cup != GameManager.racesInCup[GameManager.cupCurrentChampionship].Length)
			{
				//unlocks next cup page
				int totalRaceNum = 0;

				// The summed sizes of cups 0 to highestUnlocked give the index of the first race
				// of the next cup. With cups of 3 and 4 and highest 0, totalRaceNum is 3, the new
				// page is (3+1)/4 = 1, races 3 to 6 unlock, and highestUnlockedCupPage becomes
				// (3+4)/4 = 1.
				for (int i = 0; i <= GameManager.highestUnlockedCup[GameManager.cupCurrentChampionship]; i++)
					totalRaceNum += GameManager.racesInCup[GameManager.cupCurrentChampionship][i];

				int newCupPage = (totalRaceNum + 1) / 4;

				if (newCupPage != GameManager.currentlySelectedCupPage)
				{
					GameManager.currentlySelectedCupPage = newCupPage;
					UpdateCupDisplay(false, true);
					isBusy = true;
					yield return new WaitForSeconds(0.5f);
				}

				for (int i = 0; i < GameManager.racesInCup[GameManager.cupCurrentChampionship][cup]; i++)
				{
					// Each race unlock runs as its own coroutine; isBusy is raised again because
					// the UpdateCupDisplay inside it clears the flag.
					StartCoroutine(UnlockCupRace(totalRaceNum + i));
					isBusy = true;
					yield return new WaitForSeconds(0.5f);
				}

				GameManager.highestUnlockedCup[GameManager.cupCurrentChampionship] = GameManager.highestUnlockedCup[GameManager.cupCurrentChampionship] + 1;
				print("-----------------------------         highestUnlockedCup is now "+ GameManager.highestUnlockedCup[GameManager.cupCurrentChampionship]);
				GameManager.highestUnlockedCupPage[GameManager.cupCurrentChampionship] = (totalRaceNum + GameManager.racesInCup[GameManager.cupCurrentChampionship][cup]) / 4;
				GameManager.currentlySelectedCupPage = (totalRaceNum + 1) / 4;

				yield return new WaitForSeconds(0.20f);
				UpdateCupDisplay(false, true);
				GameManager.saveCareerModeProgress();
			}
		}
	}

	public virtual void endUnlockSecretCar()
	{
		// Called from the unlock screen to end the wait in UnlockSecretCar.
		inSecretUnlock = false;
		beep();
	}

	public virtual IEnumerator UnlockSecretCar(int indexOfCarToUnlock)
	{
            // Runs only for a car that is still locked. It unlocks the car with the true flag,
            // narrows the camera FOV for the reveal, and shows the text and car. It then waits for
            // endUnlockSecretCar before hiding everything and restoring the FOV. Car 11 gets its
            // own text, and cars 4, 11 and 12 award achievements.
            if (GameStateAssistant.IsCarUnlocked(GameManager.carDisplayName[indexOfCarToUnlock] + "_unlocked")) yield break;
			
			inSecretUnlock = true;
            //unlock car
            GameStateAssistant.UnlockCar(GameManager.carDisplayName[indexOfCarToUnlock] + "_unlocked", true);
			
			AnalyticsMediator.FireEvent("Cars:Unlock:" + GameManager.carDisplayName[indexOfCarToUnlock]);
			
			float tempFOV=0f;
			tempFOV = Camera.main.fieldOfView;
			Camera.main.fieldOfView = 37.9018f;
			
			
			CupSelectState inst = CupSelectState.GetInstance();
			
			if (indexOfCarToUnlock != 11)
                inst.SetUnlockText("You have unlocked the " + GameManager.carDisplayName[indexOfCarToUnlock] + " Car!");
            else
                inst.SetUnlockText("You have unlocked Santa's Sleigh!");

			
			print("Attempting to unlock GameCenter achievement 'Juicy'...");
			if (indexOfCarToUnlock == 4 && PlayerPrefs.GetInt("achievmentUnlocked_Juicy") != 1)
				SocialKit.UnlockAchievement("Juicy");

			if (indexOfCarToUnlock == 11 && PlayerPrefs.GetInt("unlockedSanta") != 1)
				SocialKit.UnlockAchievement("HoHoHo");

			if (indexOfCarToUnlock == 12 && PlayerPrefs.GetInt("achievmentUnlocked_MiniMotorChampion") != 1)
				SocialKit.UnlockAchievement("MiniMotorChampion");
			
			yield return StartCoroutine(inst.ShowCarUnlock());
            restorePaint();
			
			if (indexOfCarToUnlock == 4)
				beep(soundFruitNinjaUnlock);
			else
				beep(soundFirstPlace);
				
				quickRaceCars[indexOfCarToUnlock].SetActiveRecursively(true);
				quickRaceCamera.active=true;
				
				CupSelectState.GetInstance().SetInteractive(true);
				while (inSecretUnlock) yield return null;
				
				CupSelectState.GetInstance().SetInteractive(false);
				
				yield return StartCoroutine(inst.HideCarUnlock());
				DeactivateQuickCars();
				Camera.main.fieldOfView = tempFOV;
			yield return new WaitForSeconds(0.45f);
	}
	
	public virtual void DeactivateQuickCars()
	{
		for (int i = 0; i < quickRaceCars.Length; i++)
		{
			quickRaceCars[i].SetActiveRecursively(false);
		}
	}
	
	public virtual void ShowCredits()
	{
		// The credits flag is set right away, while the load itself runs through the -1337 path in
		// loadLevel.
		StartCoroutine(loadLevel(-1337, true));
		PlayerPrefs.SetInt("Credits", 1);
	}
	//HAS TO CLICK MULTIPLAYER
	public virtual void jumpToMP()
	{
		// Snaps the camera to the end of Start-To-Multi by sampling it, then loads the multiplayer
		// state without playback.
		mainCamera.GetComponent<Animation>()["Start-To-Multi"].time = mainCamera.GetComponent<Animation>()["Start-To-Multi"].length;
		mainCamera.GetComponent<Animation>()["Start-To-Multi"].enabled = true;
		mainCamera.GetComponent<Animation>().Sample();
		


		StateMachine.LoadSpawnedState(typeof(MultiplayerState));

	}

	public virtual void LoginToGameCenter()
	{
		if (isBusy) return;
		beep();
		GameCenterBinding.authenticateLocalPlayer();
	}

	public virtual IEnumerator gotoMultiplayer()
	{
		// Looks the facilitator up by name if Awake did not find one. Any open network session is
		// closed before the camera move.
		if (!mmrGameCenterFacilitator) mmrGameCenterFacilitator = (MMRGameCenterFacilitator)GameObject.Find("MMRGameCenterFacilitator").GetComponent("MMRGameCenterFacilitator");

		
		beep();
		droidTrack = 4;

		multiplayerMenuObject.active = true;
		multiplayerGUILogic.Activate();
		NetService.CloseSession();
		mainCamera.GetComponent<Animation>().Rewind("Start-To-Multi");
		mainCamera.GetComponent<Animation>()["Start-To-Multi"].speed = 1;
		mainCamera.GetComponent<Animation>().Play("Start-To-Multi");
		yield return new WaitForSeconds(mainCamera.GetComponent<Animation>()["Start-To-Multi"].length);
		//Loading a state's resources
		StateMachine.LoadSpawnedState(typeof(MultiplayerState));
	}

	public virtual IEnumerator gotoColdStartFeedback()
	{
		// Same entry as the invite panel, but in online invite mode and without choosing a panel.
		UnityEngine.Debug.Log("gotoColdStartFeedback");
		mainMenu_LaunchAtMultiplayer = true;
		multiplayerMenuObject.active = true;
		multiplayerGUILogic.Activate();
		mainCamera.GetComponent<Animation>().Rewind("Start-To-Multi");
		mainCamera.GetComponent<Animation>()["Start-To-Multi"].speed = 1;
		mainCamera.GetComponent<Animation>().Play("Start-To-Multi");

		multiplayerGUILogic.SetOnlineInviteMode ();
		yield return StartCoroutine(WaitForCamera());
		mmrGameCenterFacilitator.OnMultiplayerMenu = true;
		StateMachine.LoadSpawnedState(typeof(MultiplayerState));


	}

	public virtual void MpInviteRecieved()
	{
		// Handler for the facilitator's static invite event.
		StartCoroutine(GoToInvitePanel(false));
	}

	public virtual IEnumerator GoToInvitePanel(bool forceShow)
	{
		// Invites raised by the event act only on the main menu; Start passes forceShow to open
		// the panel from any state.
		if (!forceShow && StateMachine.currentState.GetType() != typeof(MainMenuState))
		{
			yield break;
		}
		 
		UnityEngine.Debug.Log("Opening Invited automatically");
		mainMenu_LaunchAtMultiplayer = true;
		multiplayerMenuObject.active = true;
		multiplayerGUILogic.Activate();
		mainCamera.GetComponent<Animation>().Rewind("Start-To-Multi");
		mainCamera.GetComponent<Animation>()["Start-To-Multi"].speed = 1;
		mainCamera.GetComponent<Animation>().Play("Start-To-Multi");
		
		yield return StartCoroutine(WaitForCamera());
		mmrGameCenterFacilitator.OnMultiplayerMenu = true;

		StateMachine.LoadSpawnedState(typeof(MultiplayerState));
		MultiplayerState.Instance.SetPanel(MpPanel.Invites);
	}
	//MPINVITE CLICK
	public virtual void GoToMPLobbyPanel()
	{
		// Used when a session is already connected at start: it skips the start panel, snaps to
		// the multiplayer view and opens the lobby.
		MultiplayerState.skipStartPanel = true;
		jumpToMP();
		multiplayerMenuObject.active = true;
		multiplayerGUILogic.Activate();
		MPMenuNewState(MultiplayerGUIState.Lobby);
	}

	public virtual void gotoFacebokMatch()
	{
		UnityEngine.Debug.Log("gotoFacebokMatch");
		mainMenu_LaunchAtMultiplayer = true;
		multiplayerMenuObject.active = true;
		multiplayerGUILogic.Activate();
		mmrGameCenterFacilitator.OnMultiplayerMenu = true;
	}

	public virtual void gotoGameServiceInivte()
	{
		mainMenu_LaunchAtMultiplayer = true;
		multiplayerMenuObject.active = true;
		multiplayerGUILogic.Activate();
		mmrGameCenterFacilitator.OnMultiplayerMenu = true;
	}

	public virtual IEnumerator leaveMPLogin()
	{
		beep();
		droidTrack = 0;
		// Hides the multiplayer GUI, reverses the camera and resets the facilitator before
		// returning to the main menu.
		multiplayerGUILogic.Deactivate();
		multiplayerMenuObject.active = false;
		mainCamera.GetComponent<Animation>()["Start-To-Multi"].time = mainCamera.GetComponent<Animation>()["Start-To-Multi"].length;
		mainCamera.GetComponent<Animation>()["Start-To-Multi"].speed = -1;
		mainCamera.GetComponent<Animation>().Play("Start-To-Multi");
		mmrGameCenterFacilitator.OnMultiplayerMenu = false;
		mmrGameCenterFacilitator.ResetGCFacilitator();
		yield return StartCoroutine(WaitForCamera());
		StateMachine.LoadSpawnedState(typeof(MainMenuState));

	}

	public virtual void leaveJoinPanel()
	{
		
			print("leaveHostOrJoin()");
			beep();
			multiplayerGUILogic.QuitSearchingAndReturnToLogin();
			droidTrack = 4;
	}

	public virtual void SwitchToHostMode()
	{
		print("MenuLogic.SwitchToHostMode()");
		beep();
		droidTrack = 6;
		multiplayerGUILogic.SwitchFromSearchingToHosting();
		openHostPanel();
	}

	public virtual void LeaveHostMode()
	{
		leaveJoinPanel();
	}

	public virtual void leaveMultiplayer()
	{
		beep();
		// Only hides the GUI and reverses the camera; unlike leaveMPLogin, it loads no state.
		multiplayerGUILogic.Deactivate();
		mainCamera.GetComponent<Animation>()["Start-To-Multi"].time = mainCamera.GetComponent<Animation>()["Start-To-Multi"].length;
		mainCamera.GetComponent<Animation>()["Start-To-Multi"].speed = -1;
		mainCamera.GetComponent<Animation>().Play("Start-To-Multi");
	}
	
	public virtual void ChooseWiFi()
	{
		print("ChoseWiFi()");
		beep();
		droidTrack = 5;
		multiplayerGUILogic.SetWifiMode();
		MultiplayerState.Instance.SetPanel(MpPanel.Searching);
	}
	
	public virtual void ChooseBluetooth()
	{
		print("ChoseBluetooth()");
		beep();
		MultiplayerState.Instance.SetPanel(MpPanel.Searching);
		multiplayerGUILogic.SetBluetoothMode();
	}
	
	public virtual void ChooseOnlinePanel()
	{
		print("ChooseOnlinePanel()");
		beep();
		MultiplayerState.Instance.SetPanel(MpPanel.ChooseMatchMethod);
	}
	
	public virtual void LeaveOnlinePanel()
	{
		beep();
		mmrGameCenterFacilitator.OnMultiplayerMenu = true;
	}
	
	public virtual void ChooseOnlineInvite()
	{
		// Any open session is closed before the online invite search starts.
		NetService.CloseSession();
		print("ChooseOnlineInvite()");
		beep();
		MultiplayerState.Instance.SetPanel(MpPanel.Searching);
		multiplayerGUILogic.SetOnlineInviteMode();
	}
	
	public virtual void ChooseOnlineAutoMatch() 
	{
		print("ChooseOnlineAutoMatch()");
		MultiplayerState.Instance.SetPanel(MpPanel.Searching);
		beep();
		multiplayerGUILogic.SetOnlineAutoMatchMode();
		mmrGameCenterFacilitator.OnMultiplayerMenu = true;
	}
	
	public virtual void ChooseMultiplayerFeedback()
	{
		print("ChooseMultiplayerFeedback()");
		MultiplayerState.Instance.SetPanel(MpPanel.Connecting);
		beep();
		mmrGameCenterFacilitator.OnMultiplayerMenu = false;
		mmrGameCenterFacilitator.OnFeedbackMenu = true;
		UpdateFeedbackMenuText();
	}

	public virtual IEnumerator retryChooseMultiplayerFeedback()
	{
		yield return new WaitForSeconds(1);
		ChooseMultiplayerFeedback();
	}
	
	public virtual void SetFeedbackMenuItem(string[] @params)
	{
		// params[0] is the label index from 0 to 2 and params[1] is its text; any other index
		// throws.
		int labelIndex = int.Parse(@params[0]);
		string labelText = @params[1];
		feedbackTexts[labelIndex] = labelText;
		UpdateFeedbackMenuText();
	}

	public virtual void UpdateFeedbackMenuText()
	{
		MultiplayerState.Instance.UpdateFeedbackTexts(feedbackTexts);
	}
	
	public virtual void ResetFeedbackMenuText()
	{
		feedbackTexts = new string[] { "...connecting.", string.Empty, string.Empty };
		UpdateFeedbackMenuText();
	}

	public virtual void ShowMPError(string errorMessage)
	{
		beep();
		MultiplayerState.Instance.ShowMessage(errorMessage, true);
	}

	public virtual void CloseMPErrorPanel()
	{
		MultiplayerState.Instance.CloseMessage();
	}

	public virtual void ShowMPNotification(string message)
	{
		MultiplayerState.Instance.ShowMessage(message, false);
	}

	public virtual void CloseMPNotification()
	{
		MultiplayerState.Instance.CloseMessage();
	}

	public virtual IEnumerator LockGUIBeforeConnection(float timeToWait)
	{
		// Shows a return notice for timeToWait seconds, then closes it and restores the feedback
		// labels.
		ShowMPNotification("Returning to Multiplayer Lobby.");
		yield return new WaitForSeconds(timeToWait);
		CloseMPNotification();
		UpdateFeedbackMenuText();
	}
	
	public virtual void CancelOnlineConnection()
	{
		print("CancelOnlineConnection()");
		beep();
		// Returns the facilitator to menu mode, resets the labels and closes the session.
		mmrGameCenterFacilitator.OnMultiplayerMenu = true;
		mmrGameCenterFacilitator.OnFeedbackMenu = false;
		ResetFeedbackMenuText();
		NetService.CloseSession();
	}
	
	public virtual void SignInGameCenter()
	{
		if (!GameCenterBinding.isPlayerAuthenticated()) GameCenterBinding.authenticateLocalPlayer();
	}
	
	public virtual void MPMenuNewState(MultiplayerGUIState newMenuState)
	{
		// Maps GUI states to panels, and Lobby also opens the host panel; any other state changes
		// nothing.
		print("menuLogic recieved new MPGUIState: " + newMenuState);
		if (newMenuState == MultiplayerGUIState.Lobby) 
		{
			MultiplayerState.Instance.SetPanel(MpPanel.MatchSettings);
			openHostPanel();
		}
		else if (newMenuState == MultiplayerGUIState.ChooseServerOrClientMode) MultiplayerState.Instance.SetPanel(MpPanel.ChooseConnection);
		else if (newMenuState == MultiplayerGUIState.SearchingForGame) MultiplayerState.Instance.SetPanel(MpPanel.Searching);
		else if (newMenuState == MultiplayerGUIState.ShowNetworkNotAvailable) ShowMPError("Network not available.");
	}
	
	public virtual IEnumerator RetryMenuChange(MultiplayerGUIState menuToChangeTo)
	{
		yield return new WaitForSeconds(1);
		MPMenuNewState(menuToChangeTo);
	}

	public virtual void SetMpCar(int car)
	{
		currentQuickCar = car;
	}

	public virtual void openHostPanel()
	{
		// Prepares the lobby. It hides leftover panels, shows the lobby camera and current car,
		// resets to edit mode, applies MultiplayerGUI's current race settings, and sends the car
		// and its zero-based skin.
		GameObject mpMenu = GameObject.Find("MultiplayerMenu");
		if (mpMenu != null)
			mpMenu.active = true;
		else
			Debug.Log("WARNING: The MultiplayerMenu was nto accenot accessable");
		
		print("openHostPanel()");
		hideHostedGamePanel();
		hideOnlineFeedbackPanel();
		hideOnlinePanel();
		UpdateMPTrackNameLabel();
		hideHostedGamePanel();
		inLobby = true;
		mpCamera.SetActive(true);
		// Started with zero delay, so the car appears on the next frame.
		StartCoroutine(timedActiveRecursively(quickRaceCars[currentQuickCar], true, 0));
		setHostEdit();
		SetRaceSettings(MultiplayerGUI._raceSettingsTrack, MultiplayerGUI._raceSettingsNumLaps, MultiplayerGUI._raceSettingsDifficulty);
		
		var skin = PlayerPrefs.GetInt(string.Format("car_{0}_presentSkin", currentQuickCar), 1);
		
		multiplayerGUILogic.SetLocalCarType(currentQuickCar);
		multiplayerGUILogic.SetLocalCarSkin(skin - 1);
		mmrGameCenterFacilitator.OnMultiplayerMenu = false;
	}

	public virtual void closeHostPanel()
	{
		// Resets currentQuickCar to 0. Outside bluetooth mode, it tells the multiplayer menu that
		// the online peer left before closing the session.
		beep();
		for (int i = 0; i < quickRaceCars.Length; i++) quickRaceCars[i].SetActiveRecursively(false);
		mpCamera.SetActive(false);
		hideMPText();
		inLobby = false;
		currentQuickCar = 0;
		
		if (mmrGameCenterFacilitator.ConnectionPhase != MMRGameCenterFacilitator.connectionPhases.bluetoothMode)
			multiplayerMenuObject.SendMessage("OnOnlineClientPlayerDisconnected", mmrGameCenterFacilitator.WanNetID);
		
		NetService.CloseSession();
		mmrGameCenterFacilitator.OnMultiplayerMenu = true;
		droidTrack = 4;
	}

	public virtual void setJoinReady()
	{
		beep();
	}

	public virtual void setJoinEdit()
	{
		beep();
	}

	public virtual void SetMPEntry(int entryNum, string playerName, int playerCarType, int playerCarSkin, bool playerIsReady, bool playerIsLocal)
	{
		// Entries are written only while inLobby, and the skin number is shown as passed.
		string status = "Waiting...";
		
		if (playerIsReady) status = "READY";
		
		if (inLobby) setMPText(entryNum, playerName, GameManager.carDisplayName[playerCarType], "Skin " + playerCarSkin, status, false);
	}

	public virtual void ClearMPEntry(int entryNum)
	{
		hideMPText(entryNum);
	}

	public virtual void ChangeAllReadyStatus(bool isEveryoneReady)
	{
		MultiplayerState.Instance.SetReadyState(inLobby, isEveryoneReady);
	}

	public virtual void SetRaceSettings(int raceSettingsTrack, int raceSettingsNumLaps, int raceSettingsDifficulty)
	{
		// Stores and shows the settings; SendRaceSettingsToLogic is the path that also pushes them
		// to the multiplayer GUI.
		currentMpTrack = raceSettingsTrack;
		currentMpLaps = raceSettingsNumLaps;
		currentMpDifficulty = raceSettingsDifficulty;
		MultiplayerState.Instance.SetRacePanel(raceSettingsTrack, raceSettingsNumLaps, raceSettingsDifficulty);
	}

	public virtual void SendRaceSettingsToLogic()
	{
		MultiplayerState.Instance.SetRacePanel(currentMpTrack, currentMpLaps, currentMpDifficulty);
		multiplayerGUILogic.SetRaceSettings(currentMpTrack, currentMpLaps, currentMpDifficulty);
	}

	public virtual void UpdateMPTrackNameLabel()
	{
		MultiplayerState.Instance.SetRaceTrack(currentMpTrack);
	}

	public virtual void mpTrackChangeLeft()
	{
		beep();
		// Tracks range from 1 to levelDisplayName.Length - 1 and index 0 is never chosen; with 10
		// names, 1 goes to 9.
		currentMpTrack--;
		if (currentMpTrack < 1) currentMpTrack = GameManager.levelDisplayName.Length - 1;
		UpdateMPTrackNameLabel();
		SendRaceSettingsToLogic();
	}

	public virtual void mpTrackChangeRight()
	{
		beep();
		currentMpTrack++;
		if (currentMpTrack >= GameManager.levelDisplayName.Length) currentMpTrack = 1;
		UpdateMPTrackNameLabel();
		SendRaceSettingsToLogic();
	}

	public virtual void toggleMpUpgrades()
	{
		beep();
		// Cycles 0, 1, 2.
		currentMpDifficulty = (currentMpDifficulty + 1) % 3;
		SendRaceSettingsToLogic();
	}

	public virtual void toggleMpLaps()
	{
		beep();
		// Laps cycle 1, 3, 5; any other value, such as 2 or 5, goes to 1.
		if (currentMpLaps <= 1) currentMpLaps = 3;
		else if (currentMpLaps == 3) currentMpLaps = 5;
		else currentMpLaps = 1;
		SendRaceSettingsToLogic();
	}


	public virtual void toggleMpCarSkin()
	{
		beep(soundPaint);
		incrementQuickCarMaterial();
	}

	public virtual void switchFromSuperCar()
	{
	}

	public virtual void toggleMpCarModel()
	{
		beep();
		// Moves to the next unlocked car. If the search runs past the end, it stops on 0 without
		// testing it. The new car starts on skin 1, which is saved to its presentSkin pref and
		// sent zero-based to the GUI.
		currentQuickCar++;

		if (currentQuickCar >= quickRaceCars.Length) currentQuickCar = 0;
		for(;;)
		{
			if(GameStateAssistant.IsCarUnlocked(GameManager.carDisplayName[currentQuickCar] + "_unlocked"))
			{
				break;
			}
			currentQuickCar++;
			if (currentQuickCar > quickRaceCars.Length - 1) 
			{
				currentQuickCar = 0;
				break;
			}
		}
		for (int i = 0; i < quickRaceCars.Length; i++)
		{
			if (i != currentQuickCar) quickRaceCars[i].SetActiveRecursively(false);
			else quickRaceCars[i].SetActiveRecursively(true);
		}
		multiplayerGUILogic.SetLocalCarType(currentQuickCar);

        int currentSkin = 1;
        // Sets the texture from Resources; SetQuickCarSkin then reloads both textures from the
        // packed bundle for the same skin.
        carMaterials[currentQuickCar].mainTexture = Resources.Load(carResourceName[currentQuickCar] + "_Skin_" + currentSkin, typeof(Texture2D)) as Texture2D;
        PlayerPrefs.SetInt(string.Format("car_{0}_presentSkin", currentQuickCar), currentSkin);

        multiplayerGUILogic.SetLocalCarSkin(currentSkin - 1);
		
		SetQuickCarSkin();
	}

	public virtual void startMpGame()
	{
		multiplayerGUILogic.LaunchGame();
	}

	public virtual void beginHostedGame()
	{
		if (!isBusy) beep();
	}

	public virtual void joinMPGame1()
	{
	}

	public virtual void joinMPGame2()
	{
	}

	public virtual void joinMPGame3()
	{
	}

	public virtual void setHostEdit()
	{
		beep();
		// This peer is the host when its netID equals the server's.
		bool isHost = NetService.netID == NetService.serverNetID;
		multiplayerGUILogic.SetReady(false);
		MultiplayerState.Instance.SetRaceEdit(isHost);
	}

	public virtual void setHostReady()
	{
		beep();
		bool isHost = NetService.netID == NetService.serverNetID;
		multiplayerGUILogic.SetReady(true);
		MultiplayerState.Instance.SetRaceReady(isHost);
	}

	public virtual void changeHostPaint()
	{
		if (!isBusy) beep();
	}

	public virtual void hideOnlineFeedbackPanel()
	{
		MultiplayerState.Instance.CloseMessage();
	}

	public virtual void hideOnlinePanel()
	{
	}

	public virtual void hideHostedGamePanel()
	{
		MultiplayerState.Instance.HidePlayerEntries();
	}

	public virtual void hideHostedGamePanel(int i)
	{
		MultiplayerState.Instance.HidePlayerEntry(i);
	}

	public virtual void setHostedGamePanel(int panelNum, string ipString, int players, int ping)
	{
	}

	public virtual void updateJoinPanel(int upgradeLevel, int laps, int trackNum)
	{
	}

	//TURN OFF TEXT FROM LOBBY
	public virtual void hideMPText()
	{
		MultiplayerState.Instance.HidePlayerEntries();
	}

	public virtual void hideMPText(int playerNum)
	{
		MultiplayerState.Instance.HidePlayerEntry(playerNum);
	} 

	//INSIDE LOBBY SHOWS NAME, CAR, SKIN AND STATUS FROM LOBBY WHEN SIGNIN
	public virtual void setMPText(int playerNum, string playerName, string carType, string paintType, string status, bool ghosted)
	{
		MultiplayerState.Instance.UpdatePlayerEntry(playerNum, playerName, carType, paintType, status, ghosted);
	}

	public virtual void killTutorial()
	{
		beep();
		Resources.UnloadUnusedAssets();
		isBusy = false;
	} 

	public virtual void controlToggleShake()
	{
		// Any value other than 1 turns shake on.
		if(GameManager.user_settings_ShakeOn == 1)
			GameManager.SetShake(0);
		else
			GameManager.SetShake(1);
	}

	public virtual void controlToggleAudio()
	{
		// Any value other than 1 turns audio on.
		if(GameManager.user_settings_AudioOn == 1)
			GameManager.SetAudio(0);
		else
			GameManager.SetAudio(1);
	}

	public virtual void AcceptGenericConfirmPanel()
	{
		// Closing the panel clears isBusy, then the stored intent runs.
		beep();
		CloseGenericConfirmPanel();
		PerformIntent();
		droidTrack = 0;
	}
	public virtual void CloseGenericConfirmPanel()
	{
		beep();
		isBusy = false;
		droidTrack = 0;
	}

	public virtual IEnumerator OpenGenericConfirmPanel(string message, string intent)
	{
		// isBusy is raised at once, but the intent is stored one frame later.
		if (GameManager.debugVerbose) print("OpenGenericConfirmPanel( " + message + ", " + intent + ");");
		isBusy = true;
		beep();
		yield return null;
		genericPanelIntent = intent;
	}

	public virtual void PerformIntent()
	{
		// Each known intent pays 200 career cash once, shared across all intents through
		// giftedForSocial, and then opens its page. An unknown intent does nothing.
		string theIntent = genericPanelIntent;
		if (theIntent == "Facebook")
		{
			if (!PlayerPrefs.HasKey("giftedForSocial"))
			{
				GameStateAssistant.UpdateCareerCash(200, true);
				PlayerPrefs.SetInt("giftedForSocial", 1);
			}

			Application.OpenURL("http://www.facebook.com/RalmeVan");
		}
		else if (theIntent == "Twitter")
		{
			if (!PlayerPrefs.HasKey("giftedForSocial"))
			{
				GameStateAssistant.UpdateCareerCash(200, true);
				PlayerPrefs.SetInt("giftedForSocial", 1);
			}

			Application.OpenURL("http://twitter.com/#!/RalmeVan");
		}
		else if (theIntent == "Steam")
		{
			if (!PlayerPrefs.HasKey("giftedForSocial"))
			{
				GameStateAssistant.UpdateCareerCash(200, true);
				PlayerPrefs.SetInt("giftedForSocial", 1);
			}

			Application.OpenURL("http://steamcommunity.com//app/209520");
		}
		else if (theIntent == "Google")
		{
			if (!PlayerPrefs.HasKey("giftedForSocial"))
			{
				GameStateAssistant.UpdateCareerCash(200, true);
				PlayerPrefs.SetInt("giftedForSocial", 1);
			}

			Application.OpenURL("https://plus.google.com/000000000000000000000/posts");
		}
	}

	public virtual void GotoFacebook()
	{
		// The wording depends on whether the shared social gift was already paid; the page opens
		// only when the player accepts.
		if (Time.timeSinceLevelLoad < 1f) return;
		if (isBusy) return;
		if (PlayerPrefs.HasKey("giftedForSocial"))
			StartCoroutine(OpenGenericConfirmPanel("You are about to open Facebook, proceed?", "Facebook"));
		else
			StartCoroutine(OpenGenericConfirmPanel("Like us on Facebook for 200 Career Cash!", "Facebook"));
		droidTrack = 11;
	}

	public virtual void GotoGoogle()
	{
		// Same pattern as GotoFacebook with the Google intent.
		if (Time.timeSinceLevelLoad < 1f) return;
		if (isBusy) return;
		if (PlayerPrefs.HasKey("giftedForSocial"))
			StartCoroutine(OpenGenericConfirmPanel("You are about to open Google+, proceed?", "Google"));
		else
			StartCoroutine(OpenGenericConfirmPanel("+1 us on Google Plus for 200 Career Cash!", "Google"));
		droidTrack = 11;
	}

	public virtual void GotoTwitter()
	{
		// Same pattern as GotoFacebook with the Twitter intent.
		if (Time.timeSinceLevelLoad < 1f) return;
		if (isBusy) return;
		if (PlayerPrefs.HasKey("giftedForSocial"))
			StartCoroutine(OpenGenericConfirmPanel("You are about to open Twitter, proceed?", "Twitter"));
		else
			StartCoroutine(OpenGenericConfirmPanel("Follow us on Twitter for 200 Career Cash!", "Twitter"));
		droidTrack = 11;
	}
	public virtual void GotoSteam()
	{
		// Same pattern as GotoFacebook with the Steam intent.
		if (Time.timeSinceLevelLoad < 1f) return;
		if (isBusy) return;
		if (PlayerPrefs.HasKey("giftedForSocial"))
			StartCoroutine(OpenGenericConfirmPanel("You are about to browse to Steam, proceed?", "Steam"));
		else
			StartCoroutine(OpenGenericConfirmPanel("Follow us on Steam for 200 Career Cash!", "Steam"));
		droidTrack = 11;
	}

	public virtual IEnumerator OpenStoreFromFront()
	{
		// exitState is set after the store state loads and points it back to the main menu.
		droidTrack = 10;
		beep();
		onFrontPage = true;
		sponsorReturn = "mainmenu";
		yield return new WaitForSeconds(0.2f);
		StateMachine.LoadSpawnedState(typeof(StoreState));
		StoreState.exitState = typeof(MainMenuState);
	}
}
