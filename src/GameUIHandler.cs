/*
 * Runs the in-race HUD: it shows race position and lap digits by shifting mesh UVs across a digit
 * strip, passes timer, input, nitro and minimap calls to their handler components, and lays the
 * panels out for the screen aspect. initialiseUI has to run before the other public methods,
 * because it fills the cached handlers, meshes, default UVs and base positions they use.
 * raceFinished stops the timers, submits best times, handles achievements and starts
 * postRaceCountdown. FixedUpdate counts that down and at zero loads the results state for the
 * current game mode, after which Update keeps passing finished players to that results list. The
 * static selfReference points at the live instance from Awake until OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameUIHandler : MonoBehaviour
{
	public GameObject pauseMenuPrefab;
	public GameObject raceResultsMenuPrefab;

	/// <summary>
	/// Orthographic camera that renders the HUD; rescaleUI sets its size, pauseUI and
	/// pauseUIForTutorial switch it off and unpauseUI switches it back on.
	/// </summary>
	public Camera hudCamera;

	private int inputSteeringTouchIndex = -1;
	private float inputSteeringTouchStartX = -1f;
	private float inputMaxLeftSteerBuffer = 30f;

	/// <summary>
	/// Wheel angle in degrees, worked out in Awake from the spawn point and the main camera and
	/// kept within -180..180; divided by -180 it becomes the steering position sent to the input
	/// display.
	/// </summary>
	private float controlWheelAngle;

	private Transform UI_Root;
	private GameObject UI_display_RacePosition;
	private GameObject UI_display_RacePositionTH;
	private GameObject UI_display_LapCounter_CurrentLaps;
	private GameObject UI_display_LapCounter_TotalLaps;
	private GameObject UI_display_LapCounter_CurrentLaps_Tens;
	private GameObject UI_display_LapCounter_TotalLaps_Tens;
	private GameObject UI_display_Flags;
	private GameObject UI_display_RaceComplete_Position;
	public GameObject UI_object_Inputs;
	public GameObject UI_object_Timer_LapTimer;
	public GameObject UI_object_Timer_RaceTimer;
	public GameObject UI_object_Timer_BestLap;
	public GameObject UI_object_RaceCountdown;
	public GameObject UI_object_MiniMap;

	private UIRaceCountdownHandler Script__UIRaceCountdownHandler;
	private UITimerHandler Script__UILapTimerHandler;
	private UITimerHandler Script__UIRaceTimerHandler;
	private UITimerHandler Script__UIBestLapHandler;
	private UIUserInputs Script__UIInputHandler;
	private UIMiniMapHandler Script__UIMiniMapHandler;

	public GameObject UI_object_RacePos;
	public GameObject UI_object_RacePosTH;
	private Mesh Mesh__RacePos;
	private Mesh Mesh__RacePosTH;
	public GameObject UI_object_CurrentLap;
	public GameObject UI_object_TotalLaps;
	private GameObject UI_object_CurrentLap_Tens;
	private GameObject UI_object_TotalLaps_Tens;
	private Mesh Mesh__CurrentLap;
	private Mesh Mesh__TotalLaps;
	private Mesh Mesh__CurrentLap_Tens;
	private Mesh Mesh__TotalLaps_Tens;

	/// <summary>
	/// Four-entry scratch array that each digit update fills from a mesh's default UVs plus an
	/// offset before assigning it to that mesh's uv.
	/// </summary>
	private Vector2[] uvs;
	private Vector2[] uvs_default_RacePos;
	private Vector2[] uvs_default_RacePosTH;
	/// <summary>
	/// Height in V of one cell of the race-position strip, taken from default UV corners 0 and 3;
	/// position n is drawn n cell heights from the defaults.
	/// </summary>
	private float uvs_RacePos_Vsize;
	private Vector2[] uvs_default_CurrentLap;
	private Vector2[] uvs_default_TotalLaps;
	private Vector2[] uvs_default_CurrentLap_Tens;
	private Vector2[] uvs_default_TotalLaps_Tens;
	/// <summary>
	/// Width in U of one lap-counter digit cell; digit d is drawn d widths along U from the default
	/// UVs.
	/// </summary>
	private float uvs_LapNum_Usize;

	public GameObject UI_object_PositionPanel;

	private ParticleEmitter UI_hud_Particles_NewBestLap;

	private bool changeTrackForNextRace = false;

	private float zoomFactor = 1f;

	private GameObject hidePanel;

	private Base_GameLogic_NEW GameLogic;

	/// <summary>
	/// Rank passed to raceFinished, -1 before that; it goes to the results screen's trophy display.
	/// </summary>
	private int finalRank = -1;
	private bool bestRaceTimeThisRace = false;
	private bool bestLapTimeThisRace = false;
	private float screenAspect = 1.5f;

	private Spawner spawner;

	// public properties

	[System.NonSerialized]
	public static GameUIHandler selfReference;

	/// <summary>
	/// Base positions captured in initialiseUI; rescaleUI puts the panels back at these before
	/// adding offsets, so repeated rescales do not pile up.
	/// </summary>
	private float posX;
	private float posY;
	private float mmX;
	private float mmY;
	private float inpY;
	private float pauseY;
	private bool raceIsFinished;
	/// <summary>
	/// Counted down once per FixedUpdate after the race ends; raceFinished sets it to 150, the
	/// results state loads when it reaches zero, and endRaceResultsList sets it to -1.
	/// </summary>
	private int postRaceCountdown = 300;
	/// <summary>
	/// Number of finished players seen on the previous updateResultsList pass; entries at or past
	/// this index are sent to the results list again.
	/// </summary>
	private int playersFinishedLastUpdate;


	// ===== UnityEvents =============================================================================

	public virtual IEnumerator OnApplicationPause(bool paused)
	{
		// Pauses only when the app is paused, the race is not finished and pauseReady is set; on
		// resume with GameManager.isDroid set, the Spawner's atlas is rebuilt between two
		// one-frame yields.
		if (!raceIsFinished && Base_GameLogic_NEW.pauseReady == true && paused)
		{
			GlobalEventController.PauseGame(true);
		}
		else if (!paused && GameManager.isDroid)
		{
			yield return null;
			spawner.AtlasGameObjectTextures();
			yield return null;
		}
	}


	public virtual void Awake()
	{
		// Set first so other code can reach this instance while the rest of Awake runs.
		selfReference = this;

		// GameObject.Find returns null for a missing name, so the scene needs Spawner, GameLogic
		// and ParticleEmitter_NewBestLap, or GetComponent throws here.
		spawner = GameObject.Find("Spawner").GetComponent(typeof(Spawner)) as Spawner;
		GameLogic = (Base_GameLogic_NEW)GameObject.Find("GameLogic").GetComponent(typeof(Base_GameLogic_NEW));
		UI_hud_Particles_NewBestLap = GameObject.Find("ParticleEmitter_NewBestLap").GetComponent<ParticleEmitter>();

		zoomFactor = 1f;
		UI_Root = transform.Find("UI_InGame_08");

		// Sets the HUD root's x and y scale to zoomFactor, which is 1 here.
		Vector3 rootScale = UI_Root.localScale;
		rootScale.x = zoomFactor;
		UI_Root.localScale = rootScale;
		rootScale = UI_Root.localScale;
		rootScale.y = zoomFactor;
		UI_Root.localScale = rootScale;

		// Reverse races use the reverse spawn point, so the wheel angle follows the direction the
		// car starts in.
		Transform spawnpoint = GameObject.Find(!GameManager.race_Reverse ? "RaceSpawn1" : "RaceSpawn_Reverse1").transform;
		Transform camera = GameObject.Find("Main Camera").transform;

		GameObject headingObject = new GameObject("WheelReferenceObject(TEMP)");
		Transform heading = headingObject.transform;

		// The temporary object sits one unit along the spawn point's negative right axis, looks at
		// the spawn point and is then turned -90 degrees about Y; its yaw feeds the wheel angle in
		// the next step.
		heading.position = spawnpoint.position - spawnpoint.right.normalized;
		heading.LookAt(spawnpoint, Vector3.up);
		heading.Rotate(0f, -90f, 0f);

		// calculate absolute rotation of wheel

		controlWheelAngle = -(heading.eulerAngles.y - camera.eulerAngles.y + 90f);

		// destroy temp object

		UnityEngine.Object.Destroy(headingObject);

		// Wraps the angle into -180..180: a raw 270 becomes -90, and -270 becomes 90. With heading
		// and camera yaw both 0 the raw value is -(0 - 0 + 90) = -90.
		while (controlWheelAngle > 180f)
			controlWheelAngle -= 360;
		while (controlWheelAngle < -180f)
			controlWheelAngle += 360;
		// Width over height as a float; 1920x1080 gives about 1.78.
		screenAspect = 1.0f * Screen.width / Screen.height;
		// Desktop players have no touch controls, so the on-screen buttons, slider, wheel and
		// pause button renderers are hidden.
		if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			GameObject.Find("UI_button_Accelerator").GetComponent<Renderer>().enabled = false;
			GameObject.Find("UI_button_TurnRight").GetComponent<Renderer>().enabled = false;
			GameObject.Find("UI_button_TurnLeft").GetComponent<Renderer>().enabled = false;
			GameObject.Find("UI_button_AnalogueSlider").GetComponent<Renderer>().enabled = false;
			GameObject.Find("UI_button_DirectionalWheel").GetComponent<Renderer>().enabled = false;
			GameObject.Find("UI_hud_SliderBar").GetComponent<Renderer>().enabled = false;
			GameObject.Find("UI_button_Pause").GetComponent<Renderer>().enabled = false;
		}

		print("GameUI Awake() completed");
	}


	public virtual void Start()
	{
		// Clears the per-race result flags so results from an earlier race are not reused.
		changeTrackForNextRace = false;
		bestRaceTimeThisRace = false;
		bestLapTimeThisRace = false;

		// For control scheme 1 the wheel display starts at the computed angle; an angle of -90
		// gives steering position 0.5.
		if (GameManager.user_settings_ControlScheme == 1)
			updateControlsUI(controlWheelAngle / -180f, false, false);

		print("GameUI Start() completed");
	}


	public virtual void Update()
	{
		// Once the countdown is over, the results list is refreshed every frame so players who
		// finish later still appear.
		if (raceIsFinished && postRaceCountdown <= 0)
			updateResultsList();
	}


	public virtual void FixedUpdate()
	{
		// Counts in fixed steps, so 150 steps after raceFinished the HUD hides its finish display
		// and the results state is loaded exactly once, on the step that reaches zero.
		if (raceIsFinished && postRaceCountdown > 0)
		{
			postRaceCountdown = postRaceCountdown - 1;
			if (postRaceCountdown == 0)
			{
				// Hides the finish flags and the big race position before the results screen takes
				// over.
				UI_display_Flags.active = false;
				UI_display_RaceComplete_Position.active = false;
				UI_object_RacePos.active = false;
				UI_object_RacePosTH.active = false;

				// Tells the game logic that the post-race delay has run out.
				GameLogic.postRaceCountdownFinished = true;

				string trackName = string.Empty;
				bool seasonTime = false;

				// << Change track name to just the track name

				trackName += GameManager.levelDisplayName[GameManager.race_Track];
				// The display name must contain '(' with one character before it: "Harbour (Day)"
				// splits into "Harbour " and "Day)", the trailing space is dropped, and "Day" in
				// the second part sets seasonTime.
				string[] splitStr = trackName.Split(new char[] { '(' });
				trackName = splitStr[0].Substring(0, splitStr[0].Length - 1);

				if (splitStr[1].IndexOf("Day") != -1)
					seasonTime = true;

				// >>

				ResultsState results = null;

				// Each game mode loads ResultsState and fills it differently; quick race shows
				// stored records, the trophy, the track and 6 slides.
				if (GameManager.game_Mode == gameMode.quickRace)
				{
					results = (ResultsState)StateMachine.LoadState(typeof(ResultsState));
					results.SetQuickRace();
					// The best-time arrays are indexed by race_Track - 1, while levelDisplayName
					// is indexed by race_Track directly.
					results.DisplayRecords(Utils.ReturnTimeFloatAsFormattedString(GameManager.bestQRLapTimeForTrack[GameManager.race_Track - 1]), bestLapTimeThisRace,
											Utils.ReturnTimeFloatAsFormattedString(GameManager.bestQRRaceTimeForTrack[GameManager.race_Track - 1]), bestRaceTimeThisRace);
					results.DisplayTrophy(finalRank);
					results.DisplayTrack(trackName, seasonTime, GameManager.race_Reverse);
					results.SpawnSlides(6);
				}
				else if (GameManager.game_Mode == gameMode.career)
				{
					results = (ResultsState)StateMachine.LoadState(typeof(ResultsState));
					results.SetCareer();
					results.DisplayTrophy(finalRank);
					results.DisplayCareerTrack(trackName, GameManager.race_Reverse);

					results.SpawnSlides(8);

					// Prize is the cup cash times the user's winnings multiplier, truncated to
					// int: 1000 at 2.0 gives 2000, so the total shown with 150 pickup cash is
					// 2150.
					int prize = (int)(GameManager.cupRaceCash * LANTAVAN.DataStore.Public.UserAssistant.User.WinningsMultiplier);
					int pickup = GameManager.cupPickupCash;
					results.DisplayCash(prize, pickup, prize + pickup);
					// Tested against 1.9999 rather than 2 so a multiplier that is 2 after float
					// rounding still shows the doubled badge.
					results.DisplayDoubled(LANTAVAN.DataStore.Public.UserAssistant.User.WinningsMultiplier >= 1.9999f);

					// reset Cup pickup cash to 0
					GameManager.cupPickupCash = 0;
				}

				// Multiplayer is checked in its own if, after the quick race and career branches.
				if (GameManager.game_Mode == gameMode.multiplayer)
				{
					results = (ResultsState)StateMachine.LoadState(typeof(ResultsState));
					results.SetMultiplayer();
					results.DisplayTrophy(finalRank);
					results.DisplayTrack(trackName, seasonTime, GameManager.race_Reverse);
					results.SpawnSlides(6);
				}

				// Runs after the results state is loaded, so memory is freed with the results
				// screen already in place.
				killHUD();
			}
		}
	}


	public virtual void updateResultsList()
	{
		// Walks every car slot and counts those with a finished position (a value above -1);
		// results is the results state loaded in FixedUpdate.
		int updatedPlayersFinishedCount = 0;
		for (int playerIndex = 0; playerIndex < GameManager.race_NumCars; playerIndex++)
		{
			if (GameManager.race_PlayerInFinishedPosition[playerIndex] > -1)
			{
				// With two players seen last pass, indices 0 and 1 are skipped and only later ones
				// are sent again, unless refreshResults asks for a full resend.
				if (playerIndex > (playersFinishedLastUpdate - 1) || GlobalEventController.refreshResults)
				{
					int racePosition = GameManager.race_PlayerInFinishedPosition[playerIndex];
					float raceBestLap = GameManager.race_PlayerBestLapTime[racePosition];
					float raceTime = GameManager.race_PlayerRaceTime[racePosition];

					bool localPlayer = false;

					// A finished-position value of 0 marks the local player outside multiplayer;
					// that row takes its best lap from the HUD's best-lap timer instead of the
					// stored array.
					if (GameManager.race_PlayerInFinishedPosition[playerIndex] == 0 && GameManager.game_Mode != gameMode.multiplayer)
					{
						localPlayer = true;
						raceBestLap = Script__UIBestLapHandler.getTime();
					}
					else
					{
						raceBestLap = GameManager.race_PlayerBestLapTime[GameManager.race_PlayerInFinishedPosition[playerIndex]];
					}

					// In multiplayer the lap and race times come from GlobalEventController's
					// lapStore and raceStore, indexed by the finished position.
					ResultsState.GetInstance().DisplayResult(playerIndex,
																GameManager.MPplayer[racePosition].username,
																GameManager.carDisplayName[GameManager.MPplayer[racePosition].carType],
																Utils.ReturnTimeFloatAsFormattedString(GameManager.game_Mode != gameMode.multiplayer ? raceBestLap : GlobalEventController.lapStore[racePosition]),
																Utils.ReturnTimeFloatAsFormattedString(GameManager.game_Mode != gameMode.multiplayer ? raceTime : GlobalEventController.raceStore[racePosition]),
																localPlayer);
				}
				updatedPlayersFinishedCount++;
			}
		}

		// Cleared after one pass so a requested full refresh happens only once.
		GlobalEventController.refreshResults = false;

		// The stored count sets which indices the next pass treats as new.
		if (updatedPlayersFinishedCount == playersFinishedLastUpdate)
			return;
		playersFinishedLastUpdate = updatedPlayersFinishedCount;
	}


	// ===== public methods =============================================

	public virtual void initialiseUI()
	{
		print("++ initialise UI ++");

		// Caches everything the HUD updates during the race: the flag displays (hidden until the
		// finish), the handler components, the digit meshes with their default UVs, and the
		// panels' base positions.
		uvs = new Vector2[4];
		uvs_default_RacePos = new Vector2[4];
		uvs_default_RacePosTH = new Vector2[4];
		UI_display_Flags = GameObject.Find("UI_hud_Flags");
		UI_display_RaceComplete_Position = GameObject.Find("UI_hud_RaceComplete_Position");
		UI_display_Flags.active = false;
		UI_display_RaceComplete_Position.active = false;

		Script__UIRaceCountdownHandler = (UIRaceCountdownHandler)UI_object_RaceCountdown.GetComponent(typeof(UIRaceCountdownHandler));
		Script__UILapTimerHandler = (UITimerHandler)UI_object_Timer_LapTimer.GetComponent(typeof(UITimerHandler));
		Script__UIRaceTimerHandler = (UITimerHandler)UI_object_Timer_RaceTimer.GetComponent(typeof(UITimerHandler));
		Script__UIBestLapHandler = (UITimerHandler)UI_object_Timer_BestLap.GetComponent(typeof(UITimerHandler));
		Script__UIInputHandler = (UIUserInputs)UI_object_Inputs.GetComponent(typeof(UIUserInputs));
		Script__UIMiniMapHandler = (UIMiniMapHandler)UI_object_MiniMap.GetComponent(typeof(UIMiniMapHandler));

		Mesh__RacePos = (UI_object_RacePos.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		Mesh__RacePosTH = (UI_object_RacePosTH.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		uvs_default_RacePos = Mesh__RacePos.uv;
		uvs_default_RacePosTH = Mesh__RacePosTH.uv;
		// Default UV corners 0 and 3 span one position cell vertically; updateRacePosition shifts
		// by multiples of this.
		uvs_RacePos_Vsize = uvs_default_RacePos[0].y - uvs_default_RacePos[3].y;

		// LapCounter

		uvs_default_CurrentLap = new Vector2[4];
		uvs_default_TotalLaps = new Vector2[4];
		uvs_default_CurrentLap_Tens = new Vector2[4];
		uvs_default_TotalLaps_Tens = new Vector2[4];

		Mesh__CurrentLap = (UI_object_CurrentLap.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		Mesh__TotalLaps = (UI_object_TotalLaps.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		uvs_default_CurrentLap = Mesh__CurrentLap.uv;
		uvs_default_TotalLaps = Mesh__TotalLaps.uv;
		// Default UV corners 3 and 0 span one digit horizontally.
		uvs_LapNum_Usize = uvs_default_CurrentLap[3].x - uvs_default_CurrentLap[0].x;

		raceIsFinished = false;

		// These base positions have to be captured before rescaleUI runs, because rescaleUI starts
		// by moving the panels back to them.
		posX = UI_object_PositionPanel.transform.position.x;
		posY = UI_object_PositionPanel.transform.position.y;
		mmX = UI_object_MiniMap.transform.position.x;
		mmY = UI_object_MiniMap.transform.position.y;
		inpY = UI_object_Inputs.transform.position.y;
		pauseY = GameObject.Find("UI_button_Pause").transform.position.y;

		// Lays out the panels without the input handler, which is initialised only after this.
		rescaleUI(false);

		Script__UIInputHandler.initialise();

		print("GameUI initialiseUI() completed");
	}


	/// <summary>
	/// Full rescale, including the input handler, which is told the HUD camera.
	/// </summary>
	public virtual void rescaleUI()
	{
		rescaleUI(true);
	}


	public virtual void rescaleUI(bool alsoInput)
	{
		// Recomputes the aspect on each call, so a changed screen size is picked up.
		screenAspect = 1.0f * Screen.width / Screen.height;
		Transform UI_hud_PauseOption = GameObject.Find("UI_button_Pause").transform;
		Vector3 position;

		// Moves the position panel, minimap, inputs and pause button back to their base positions
		// before any platform offsets are added.
		position = UI_object_PositionPanel.transform.position;
		position.x = posX;
		UI_object_PositionPanel.transform.position = position;
		position = UI_object_PositionPanel.transform.position;
		position.y = posY;
		UI_object_PositionPanel.transform.position = position;
		position = UI_object_MiniMap.transform.position;
		position.x = mmX;
		UI_object_MiniMap.transform.position = position;
		position = UI_object_MiniMap.transform.position;
		position.y = mmY;
		UI_object_MiniMap.transform.position = position;
		position = UI_object_Inputs.transform.position;
		position.y = inpY;
		UI_object_Inputs.transform.position = position;
		position = UI_hud_PauseOption.position;
		position.y = pauseY;
		UI_hud_PauseOption.position = position;

		// On PC the position panel is shrunk to 70% and moved 0.56 left and 1.2 up.
		if (GameManager.isPC)
		{
			UI_object_PositionPanel.transform.localScale = new Vector3(0.70f, 0.70f, 0.70f);
			position = UI_object_PositionPanel.transform.position;
			position.x = UI_object_PositionPanel.transform.position.x - 0.56f;
			UI_object_PositionPanel.transform.position = position;
			position = UI_object_PositionPanel.transform.position;
			position.y = UI_object_PositionPanel.transform.position.y + 1.2f;
			UI_object_PositionPanel.transform.position = position;
		}

		// HD layout: orthographic size 480/25 = 19.2, panels moved 1.4 sideways and 3 units
		// vertically, pause button raised 6.
		if (AspectRules.UseHDHandler())
		{
			hudCamera.orthographicSize = 480f / 25;

			position = UI_object_PositionPanel.transform.position;
			position.x = UI_object_PositionPanel.transform.position.x - (350f / 250f);
			UI_object_PositionPanel.transform.position = position;
			position = UI_object_PositionPanel.transform.position;
			position.y = UI_object_PositionPanel.transform.position.y + (750f / 250f);
			UI_object_PositionPanel.transform.position = position;
			position = UI_object_MiniMap.transform.position;
			position.x = UI_object_MiniMap.transform.position.x + (350f / 250f);
			UI_object_MiniMap.transform.position = position;
			position = UI_object_MiniMap.transform.position;
			position.y = UI_object_MiniMap.transform.position.y + (750f / 250f);
			UI_object_MiniMap.transform.position = position;
			position = UI_object_Inputs.transform.position;
			position.y = UI_object_Inputs.transform.position.y - (750f / 250f);
			UI_object_Inputs.transform.position = position;
			position = UI_hud_PauseOption.position;
			position.y = UI_hud_PauseOption.position.y + (1500f / 250);
			UI_hud_PauseOption.position = position;
		}
		else
		{
			// Otherwise the view is 32 units high and 32 times the aspect wide: at aspect 1.5 that
			// is 48 wide, so the position panel sits at x = 24 - 6.2 = 17.8 and the minimap at
			// -17.8.
			hudCamera.orthographicSize = 16;
			float viewHeight = hudCamera.orthographicSize * 2;
			float viewWidth = screenAspect * viewHeight;

			print("viewHeight = " + viewHeight + "  viewWidth = " + viewWidth);

			position = UI_object_PositionPanel.transform.localPosition;
			position.x = (viewWidth / 2 - 6.2f);
			UI_object_PositionPanel.transform.localPosition = position;
			position = UI_object_MiniMap.transform.localPosition;
			position.x = (viewWidth / -2 + 6.2f);
			UI_object_MiniMap.transform.localPosition = position;
		}

		if (alsoInput)
			Script__UIInputHandler.rescaleUI(hudCamera);
	}


	public virtual void pauseUI()
	{
		print("++ pause UI ++");

		// Hides the HUD, pauses the game and loads PauseState.
		hudCamera.enabled = false;
		GlobalEventController.PauseGame(true);
		StateMachine.LoadState(typeof(PauseState));
	}

	public virtual void pauseUIForTutorial()
	{
		print("++ pause UI ++");
		// Only hides the HUD camera; the game is not paused and no pause state is loaded.
		hudCamera.enabled = false;
	}

	public virtual void unpauseUI()
	{
		print("++ unpause UI ++");
		hudCamera.enabled = true;
	}

	public virtual void updateScheme()
	{
		Script__UIInputHandler.updateScheme();
	}

	public virtual void setControlScheme(int selectedScheme, bool controlsFlipped, bool autoAccelerate, int maxNitros)
	{
		// Flip and auto-accelerate are applied before the scheme is switched.
		Script__UIInputHandler.flipControls(controlsFlipped);
		Script__UIInputHandler.autoAccelerate(autoAccelerate);
		Script__UIInputHandler.setControlScheme(selectedScheme);
	}

	public virtual void updateControlsUI(float steeringPosition, bool accelDown, bool nitroDown)
	{
		Script__UIInputHandler.updateControls(steeringPosition, accelDown, nitroDown);
	}

	public virtual void resetTimers()
	{
		// Resets the best-lap display as well; startTimers and stopTimers leave it alone, so it
		// changes only here and through setTime at lap ends.
		Script__UILapTimerHandler.resetTimer();
		Script__UIRaceTimerHandler.resetTimer();
		Script__UIBestLapHandler.resetTimer();
	}

	public virtual void startTimers()
	{
		Script__UILapTimerHandler.startTimer();
		Script__UIRaceTimerHandler.startTimer();
	}

	public virtual void pauseTimers()
	{
	}

	public virtual void resumeTimers()
	{
	}

	public virtual void stopTimers()
	{
		Script__UILapTimerHandler.stopTimer();
		Script__UIRaceTimerHandler.stopTimer();
	}


	public virtual void updateRacePosition(int racePos)
	{
		// Shifts the position mesh down the strip by racePos cells: with a cell height of 0.1 and
		// racePos 2 the UVs move 0.2 in V.
		float zeroOffset = racePos * uvs_RacePos_Vsize;
		uvs[0] = new Vector2(uvs_default_RacePos[0].x, uvs_default_RacePos[0].y + zeroOffset);
		uvs[1] = new Vector2(uvs_default_RacePos[1].x, uvs_default_RacePos[1].y + zeroOffset);
		uvs[2] = new Vector2(uvs_default_RacePos[2].x, uvs_default_RacePos[2].y + zeroOffset);
		uvs[3] = new Vector2(uvs_default_RacePos[3].x, uvs_default_RacePos[3].y + zeroOffset);
		Mesh__RacePos.uv = uvs;

		// Suffix cells stop at index 3, so every position from 3 upward uses the same suffix cell.
		if (racePos > 3)
			racePos = 3;
		zeroOffset = racePos * uvs_RacePos_Vsize;
		uvs[0] = new Vector2(uvs_default_RacePosTH[0].x, uvs_default_RacePosTH[0].y + zeroOffset);
		uvs[1] = new Vector2(uvs_default_RacePosTH[1].x, uvs_default_RacePosTH[1].y + zeroOffset);
		uvs[2] = new Vector2(uvs_default_RacePosTH[2].x, uvs_default_RacePosTH[2].y + zeroOffset);
		uvs[3] = new Vector2(uvs_default_RacePosTH[3].x, uvs_default_RacePosTH[3].y + zeroOffset);
		Mesh__RacePosTH.uv = uvs;
	}


	public virtual void initialiseLapCounter(int totalLaps)
	{
		print("initialise LapCounter: " + totalLaps);

		// Ten or more laps need a tens digit: the total digit is cloned 0.97 to the left, the
		// slash and current-lap digit move 0.97 left, a hidden current-lap tens clone goes a
		// further 0.97 left, and the "Lap" label moves 1.94 left to make room.
		if (totalLaps > 9)
		{
			Vector3 position;

			UI_object_TotalLaps_Tens = UnityEngine.Object.Instantiate<GameObject>(UI_object_TotalLaps, UI_object_TotalLaps.transform.position, UI_object_TotalLaps.transform.rotation);
			UI_object_TotalLaps_Tens.name = "UI_hud_LapCounter_TotalLaps_Tens";
			UI_object_TotalLaps_Tens.transform.parent = UI_object_TotalLaps.transform.parent;
			position = UI_object_TotalLaps_Tens.transform.position;
			position.x = UI_object_TotalLaps_Tens.transform.position.x - 0.97f;
			UI_object_TotalLaps_Tens.transform.position = position;
			position = GameObject.Find("UI_hud_LapCounter_Slash").transform.position;
			position.x = GameObject.Find("UI_hud_LapCounter_Slash").transform.position.x - 0.97f;
			GameObject.Find("UI_hud_LapCounter_Slash").transform.position = position;
			position = UI_object_CurrentLap.transform.position;
			position.x = UI_object_CurrentLap.transform.position.x - 0.97f;
			UI_object_CurrentLap.transform.position = position;

			UI_object_CurrentLap_Tens = UnityEngine.Object.Instantiate<GameObject>(UI_object_CurrentLap, UI_object_CurrentLap.transform.position, UI_object_CurrentLap.transform.rotation);
			UI_object_CurrentLap_Tens.name = "UI_hud_LapCounter_CurrentLap_Tens";
			UI_object_CurrentLap_Tens.transform.parent = UI_object_CurrentLap.transform.parent;
			position = UI_object_CurrentLap_Tens.transform.position;
			position.x = UI_object_CurrentLap_Tens.transform.position.x - 0.97f;
			UI_object_CurrentLap_Tens.transform.position = position;
			// Stays hidden until lapComplete reaches lap 10.
			UI_object_CurrentLap_Tens.active = false;

			position = GameObject.Find("UI_hud_LapCounter_Lap").transform.position;
			position.x = GameObject.Find("UI_hud_LapCounter_Lap").transform.position.x - 1.94f;
			GameObject.Find("UI_hud_LapCounter_Lap").transform.position = position;

			Mesh__CurrentLap_Tens = (UI_object_CurrentLap_Tens.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
			Mesh__TotalLaps_Tens = (UI_object_TotalLaps_Tens.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;

			// The clones' own default UVs are stored so their digits can be offset just like the
			// ones digits.
			uvs_default_CurrentLap_Tens = Mesh__CurrentLap_Tens.uv;
			uvs_default_TotalLaps_Tens = Mesh__TotalLaps_Tens.uv;
		}

		// The current-lap digit starts at 1.
		float offsetX = 1 * uvs_LapNum_Usize;

		uvs[0] = new Vector2(uvs_default_CurrentLap[0].x + offsetX, uvs_default_CurrentLap[0].y);
		uvs[1] = new Vector2(uvs_default_CurrentLap[1].x + offsetX, uvs_default_CurrentLap[1].y);
		uvs[2] = new Vector2(uvs_default_CurrentLap[2].x + offsetX, uvs_default_CurrentLap[2].y);
		uvs[3] = new Vector2(uvs_default_CurrentLap[3].x + offsetX, uvs_default_CurrentLap[3].y);
		Mesh__CurrentLap.uv = uvs;

		// For 12 laps the ones digit shows 12 % 10 = 2 and the tens digit 12 / 10 = 1.
		offsetX = (totalLaps % 10) * uvs_LapNum_Usize;

		uvs[0] = new Vector2(uvs_default_TotalLaps[0].x + offsetX, uvs_default_TotalLaps[0].y);
		uvs[1] = new Vector2(uvs_default_TotalLaps[1].x + offsetX, uvs_default_TotalLaps[1].y);
		uvs[2] = new Vector2(uvs_default_TotalLaps[2].x + offsetX, uvs_default_TotalLaps[2].y);
		uvs[3] = new Vector2(uvs_default_TotalLaps[3].x + offsetX, uvs_default_TotalLaps[3].y);
		Mesh__TotalLaps.uv = uvs;

		if (totalLaps > 9)
		{
			offsetX = (totalLaps / 10) * uvs_LapNum_Usize;

			uvs[0] = new Vector2(uvs_default_TotalLaps_Tens[0].x + offsetX, uvs_default_TotalLaps_Tens[0].y);
			uvs[1] = new Vector2(uvs_default_TotalLaps_Tens[1].x + offsetX, uvs_default_TotalLaps_Tens[1].y);
			uvs[2] = new Vector2(uvs_default_TotalLaps_Tens[2].x + offsetX, uvs_default_TotalLaps_Tens[2].y);
			uvs[3] = new Vector2(uvs_default_TotalLaps_Tens[3].x + offsetX, uvs_default_TotalLaps_Tens[3].y);
			Mesh__TotalLaps_Tens.uv = uvs;
		}
	}


	public virtual bool lapComplete(int updateLap)
	{
		bool newBestLapTime = false;

		// Shows the new lap number's ones digit, and for lap 10 and above also its tens digit,
		// which is then switched on.
		float offsetX = (updateLap % 10) * uvs_LapNum_Usize;

		uvs[0] = new Vector2(uvs_default_CurrentLap[0].x + offsetX, uvs_default_CurrentLap[0].y);
		uvs[1] = new Vector2(uvs_default_CurrentLap[1].x + offsetX, uvs_default_CurrentLap[1].y);
		uvs[2] = new Vector2(uvs_default_CurrentLap[2].x + offsetX, uvs_default_CurrentLap[2].y);
		uvs[3] = new Vector2(uvs_default_CurrentLap[3].x + offsetX, uvs_default_CurrentLap[3].y);
		Mesh__CurrentLap.uv = uvs;

		if (updateLap > 9)
		{
			offsetX = (updateLap / 10) * uvs_LapNum_Usize;

			uvs[0] = new Vector2(uvs_default_CurrentLap_Tens[0].x + offsetX, uvs_default_CurrentLap_Tens[0].y);
			uvs[1] = new Vector2(uvs_default_CurrentLap_Tens[1].x + offsetX, uvs_default_CurrentLap_Tens[1].y);
			uvs[2] = new Vector2(uvs_default_CurrentLap_Tens[2].x + offsetX, uvs_default_CurrentLap_Tens[2].y);
			uvs[3] = new Vector2(uvs_default_CurrentLap_Tens[3].x + offsetX, uvs_default_CurrentLap_Tens[3].y);
			Mesh__CurrentLap_Tens.uv = uvs;
			UI_object_CurrentLap_Tens.active = true;
		}

		// check for 'best lap time'

		float lapTime = Script__UILapTimerHandler.getTime();

		// A best time of 0 means no lap has been set yet, so the first completed lap always
		// becomes the best and triggers 24 particles.
		if (lapTime < Script__UIBestLapHandler.getTime() || Script__UIBestLapHandler.getTime() == 0)
		{
			Script__UIBestLapHandler.setTime(lapTime);
			UI_hud_Particles_NewBestLap.Emit(24);
			newBestLapTime = true;
		}

		// The lap timer restarts from zero for the next lap after its time has been read.
		Script__UILapTimerHandler.resetTimer();

		// some extra bits for data collection
		if (GameManager.TEST_BalanceTestMode)
		{
			GameManager.TEST_LapsCompleted++;

			// Running mean: with an average of 60 over one lap and a new lap of 62, the result is
			// (60*1 + 62) / 2 = 61.
			GameManager.TEST_AverageLapTime = (GameManager.TEST_AverageLapTime * (GameManager.TEST_LapsCompleted - 1) + lapTime) / GameManager.TEST_LapsCompleted;
		}

		return newBestLapTime;
	}


	public virtual void raceFinished(int playerRank)
	{
		print("-- RACE Complete --");

		// The final lap gets the same best-lap check as lapComplete, but the lap timer is stopped
		// instead of reset.
		float lapTime = Script__UILapTimerHandler.getTime();

		if (lapTime < Script__UIBestLapHandler.getTime() || Script__UIBestLapHandler.getTime() == 0)
		{
			Script__UIBestLapHandler.setTime(lapTime);
			UI_hud_Particles_NewBestLap.Emit(24);
		}

		Script__UILapTimerHandler.stopTimer();
		Script__UIRaceTimerHandler.stopTimer();

		// Both submit calls return whether a new record was stored; the flags feed the quick race
		// results screen later.
		bestLapTimeThisRace = GameManager.submitNewBestLapTime((int)GameManager.game_Mode, GameManager.race_Track - 1, Script__UIBestLapHandler.getTime());
		bestRaceTimeThisRace = GameManager.submitNewBestRaceTime((int)GameManager.game_Mode, GameManager.race_Track - 1, Script__UIRaceTimerHandler.getTime());

		// some extra bits for data collection
		if (GameManager.TEST_BalanceTestMode)
		{
			GameManager.TEST_LapsCompleted++;
			// The test average here is the total race time divided by all laps, including the
			// final one just counted.
			GameManager.TEST_AverageLapTime = Script__UIRaceTimerHandler.getTime() / GameManager.TEST_LapsCompleted;

			// print report
			print("******************* TEST COMPLETE *******************");
			print("* Test Track: " + GameManager.levelDisplayName[GameManager.race_Track]);
			print("* Test Vehicle: " + GameManager.carTypeString(GameManager.MPplayer[0].carType));
			print("* Laps completed: " + GameManager.TEST_LapsCompleted);

			// Splits the average into hundredths, seconds and minutes (0.016666668 is 1/60): 75.5
			// gives 50, 15 and 1, printed as " 1:15.50".
			int millisecondsPassed = Mathf.FloorToInt(GameManager.TEST_AverageLapTime * 100) % 100;	// convert Timer in Fractions of a second
			int secondsPassed = Mathf.FloorToInt(GameManager.TEST_AverageLapTime) % 60;	// convert Timer in Seconds
			int minutesPassed = (int)(GameManager.TEST_AverageLapTime * 0.016666668f);	// convert Timer in Minutes

			string millisecondsPassedText = string.Empty;
			string secondsPassedText = string.Empty;
			string minutesPassedText = string.Empty;
			if (millisecondsPassed < 10)
				millisecondsPassedText = "0" + millisecondsPassed;
			else
				millisecondsPassedText = "" + millisecondsPassed;
			if (secondsPassed < 10)
				secondsPassedText = "0" + secondsPassed;
			else
				secondsPassedText = "" + secondsPassed;
			// Minutes below 10 get a leading space, while seconds and hundredths get a leading
			// zero.
			if (minutesPassed < 10)
				minutesPassedText = " " + minutesPassed;
			else
				minutesPassedText = "" + minutesPassed;

			print("* Total Race Time: " + Script__UIRaceTimerHandler.GetTimeAsFormattedString());
			print("* Best Lap Time: " + Script__UIBestLapHandler.GetTimeAsFormattedString());
			print("* Average Lap Time: " + minutesPassedText + ":" + secondsPassedText + "." + millisecondsPassedText);
			print("*****************************************************");

			GameManager.TEST_LapsCompleted = 0;
		}

		// Shows the finish flags and the finished-position display.
		UI_display_Flags.active = true;
		UI_display_RaceComplete_Position.active = true;

		Script__UIInputHandler.disable();

		// draw final race position
		UI_object_MiniMap.SetActiveRecursively(false);
		// The live panels are turned off and the race-position digit is reparented under the flags
		// at local x 0, y 2.
		UI_object_PositionPanel.SetActiveRecursively(false);

		UI_object_RacePos.active = true;
		UI_object_RacePos.transform.parent = UI_display_Flags.transform;
		Vector3 racePosLocal = UI_object_RacePos.transform.localPosition;
		racePosLocal.x = 0;
		UI_object_RacePos.transform.localPosition = racePosLocal;
		racePosLocal = UI_object_RacePos.transform.localPosition;
		racePosLocal.y = 2;
		UI_object_RacePos.transform.localPosition = racePosLocal;
		UI_object_RacePosTH.active = true;

		finalRank = playerRank;

		// change state
		raceIsFinished = true;
		// Sets the delay before FixedUpdate loads the results screen.
		postRaceCountdown = 150;

		Base_GameLogic_NEW.canPause = false; // stop pausing to keep results screen after lapfinish

		// Achievements
		if (finalRank == 1)
		{
			// The First unlock is attempted only in career mode and only while its PlayerPrefs
			// flag is absent or 0.
			if (GameManager.game_Mode == gameMode.career && (!PlayerPrefs.HasKey("achievmentUnlocked_First") || PlayerPrefs.GetInt("achievmentUnlocked_First") == 0))
			{
				print("Attempting to unlock GameCenter achievement 'First'...");
				SocialKit.UnlockAchievement("First");
			}
			if (GameManager.game_Mode == gameMode.multiplayer)
			{
				print("Attempting to unlock GameCenter achievement 'Pwned'...");
				// The unlocked flags read from PlayerPrefs keep repeated unlock calls from being
				// sent once they are set to 1.
				if (PlayerPrefs.GetInt("achievmentUnlocked_Powned") != 1) SocialKit.UnlockAchievement("Powned");
			}
		}
		if (GameManager.game_Mode == gameMode.multiplayer)
		{
			if (PlayerPrefs.GetInt("achievmentUnlocked_Tourer") != 1)
			{
				Debug.Log("Attempting to unlock GameCenter achievement 'Tourer'...");
				SocialKit.UnlockAchievement("Tourer");
			}
			if (PlayerPrefs.GetInt("achievmentUnlocked_ProTourer") != 1)
			{
				// Counts finished multiplayer races in PlayerPrefs while ProTourer is not flagged
				// as unlocked; the unlock is attempted from the 25th race on.
				int raceCount = PlayerPrefs.GetInt("multiplayerRacesFinished");
				raceCount++;
				PlayerPrefs.SetInt("multiplayerRacesFinished", raceCount);
				Debug.Log("Attempting to unlock GameCenter achievement 'ProTourer'...");
				if (raceCount >= 25)
					SocialKit.UnlockAchievement("ProTourer");
			}
		}
	}


	public virtual IEnumerator startRaceCountdown()
	{
		// Coroutine: starts the on-screen countdown, then after 3 seconds puts the wheel display
		// back at its starting angle.
		Script__UIRaceCountdownHandler.startCountdown();
		yield return new WaitForSeconds(3);
		updateControlsUI(controlWheelAngle / -180f, false, false);
	}


	public virtual void initialiseMiniMap(int map)
	{
		Script__UIMiniMapHandler.initialise(map);
	}

	public virtual void linkCarToMiniMap(int car, Transform tf, bool local)
	{
		Script__UIMiniMapHandler.linkCarToMiniMap(car, tf, local);
	}

	public virtual void fireNitro()
	{
		Script__UIInputHandler.fireNitro();
	}

	public virtual void endNitro()
	{
		Script__UIInputHandler.endNitro();
	}

	public virtual void addNitro()
	{
		Script__UIInputHandler.addNitro();
	}

	public virtual void setAvailableNitros(int nitros)
	{
		Script__UIInputHandler.setAvailableNitros(nitros);
	}


	public virtual void setMaxNitros(int maxNitros)
	{
		Script__UIInputHandler.setMaxNitros(maxNitros);
	}


	public virtual IEnumerator QuitToMainAndDisconnect()
	{
		// Removes the multiplayer menu if one exists, shows the returning loading screen,
		// disconnects with a 200 ms timeout and loads the main menu one second later.
		GameObject multiplayerMenu = GameObject.Find("MultiplayerMenu");
		if (multiplayerMenu)
			UnityEngine.Object.Destroy(multiplayerMenu);

		GameManager.showLoadingScreen(0); // The "Returning" loading screens
		Network.Disconnect(200);
		yield return new WaitForSeconds(1f);
		Application.LoadLevel("MainMenu_EZGui");
	}

	public virtual void endRaceResultsList()
	{
		// -1 stops FixedUpdate's countdown without running its zero-step branch, while Update's <=
		// 0 test still holds.
		postRaceCountdown = -1;
	}

	public virtual void killHUD()
	{
		Debug.Log("################################ About To kill the hud!! ##########################################");

		// Unloads assets that are no longer referenced, then forces a garbage collection.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		Debug.Log("################################ Finished killing the hud!! ##########################################");
	}

	public virtual void OnDestroy()
	{
		// Cleared so code using the static reference does not reach a destroyed HUD.
		selfReference = null;
		Debug.Log("In-game UI destroyed");
	}
}
