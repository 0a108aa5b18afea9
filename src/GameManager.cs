/*
 * Holds the game's shared state as static fields on one persistent MonoBehaviour: device flags,
 * user settings, race setup, career progress, and large lookup tables for tracks, cups and cars.
 * Awake keeps the first instance as Script__GameManager, generates lap counts and prizes for every
 * championship, loads settings and saved career progress, and works out which cups and quick race
 * tracks are open. Before a race, initGame, or InitialiseMPGameToLaunch which ends in initGame,
 * writes the race fields and resets the per-car arrays, then GenerateCars fills MPplayer with the
 * local car and AI opponents under quick race or career rules. Static helpers show or hide the
 * loading screen, record best times and save career progress, and most of them rely on Awake
 * having run first, since they use the arrays and the instance it sets up.
 */
using UnityEngine;
using System.Collections;
using LANTAVAN.DataStore.Public;
using LANTAVAN.DataStore.Core;

/// <summary>
/// Only the first instance to wake stays; a later copy destroys its GameObject once it reaches the
/// singleton check in Awake. Instance fields are inspector settings that Awake copies into statics,
/// because the static methods other code calls cannot reach instance fields.
/// </summary>
[System.Serializable]
public class GameManager : MonoBehaviour {
	
	// device modes
	public static bool isDroid = true;
	/// <summary>
	/// When true, Awake writes the deviceModeHD pref as 1, and submitNewBestRaceTime adds _pad to
	/// the leaderboard name, so HD scores go to a separate board.
	/// </summary>
	public static bool isHD;
	public static bool slowHardware;
	/// <summary>
	/// When true, Awake swaps the main menu and several track scenes for _PC variants and forces
	/// control scheme 1 after reading the saved scheme.
	/// </summary>
	public static bool isPC;
	
	/// <summary>
	/// Screen diagonal in inches. Awake replaces this default only when Screen.dpi reports a value
	/// above zero, so devices without dpi data keep 3.5.
	/// </summary>
	public static float screenPhysicalSize = 3.5f;
	
	/// <summary>
	/// When false, Awake halves every car price except -1 and sets a winnings multiplier of 2
	/// through GameStateAssistant.
	/// </summary>
	public static bool hasStore = true;
	/// <summary>
	/// Guards the halving in Awake so another wake in the same run cannot halve the prices a second
	/// time. Being static, it outlives scene loads and destroyed duplicates.
	/// </summary>
	static bool pricesHalved;
	
	// graphics options
	public static bool brakeLights;
	public static bool brakeLightsPlayerOnly;
	public static bool realHeadlights = true;
	public static int headlightShadowQuality = 1;
	public static float globalHeadlightRange = 12;
	public static float globalHeadlightWidth = 63;
	public static float globalHeadlightIntensity = 2.0f;
	public static float globalHeadlightNonPlayerRange = 0.75f;
	public static float globalBrakelightRange = 1.75f;
	public static float globalBrakelightIntensity = 4.0f;
	
	// debug
	public static bool debugOn = true;
	/// <summary>
	/// Gates the longer prints in GenerateCups and in the career scan in Awake. debugOn gates the
	/// shorter ones.
	/// </summary>
	public static bool debugVerbose = true;
	
	/// <summary>
	/// The surviving instance, set in Awake. initGame, ResetMPGame and hideLoadingScreen
	/// dereference it to reach inspector flags and the loading controller, so they must not run
	/// before the first Awake.
	/// </summary>
	public static GameManager Script__GameManager;

	// version information
	public static string gameVersion = "1.8";
	/// <summary>
	/// Overwritten together with gameVersion by SetCurrentLiveVersion.
	/// </summary>
	public static string currentLiveVersionAndroid = "-1";
	/// <summary>
	/// Static fields initialise in declaration order, so this starts with gameVersion's initial
	/// text. SetMinClientVersion later replaces it with a major.minor string.
	/// </summary>
	public static string minClientVersion = gameVersion;


	// game variables
    public static gameMode game_Mode;
	/// <summary>
	/// initisaliseGameState sets this from Network.peerType in multiplayer and to true in other
	/// modes. GenerateCars also forces it true for quick race and career.
	/// </summary>
	public static bool game_LocalDeviceIsServer;
    public static bool game_IsPaused;
	public static int cup_tracer;
	public static bool isPurchasing;
	
	// player only variables
	public static Player localPlayer;
	/// <summary>
	/// One slot per possible car, allocated in Awake with Consts.MAX_NUM_CARS entries. Slot 0 is
	/// the local player in quick race and career, and GenerateCars fills slots 1 to race_NumCars-1
	/// with AI cars.
	/// </summary>
	public static Player[] MPplayer;
	public static UnityScript.Lang.Array mpPlayersReplay;
	public static NetworkPlayer localPlayerNP;
	public static NetworkViewID localPlayerCarNVID;
	public static int localPlayerID;
	/// <summary>
	/// GetUsername replaces this with the SocialKit alias. initGame calls GetUsername again while
	/// the name still equals this default.
	/// </summary>
	public static string localPlayerUsername = "Player";

	
	// race variables
	public static int race_Track = 0;
	/// <summary>
	/// Count of human players. ResetMPGame resets this many MPplayer slots before it restarts a
	/// race.
	/// </summary>
	public static int race_NumPlayers = 1;
	public static int race_NumLaps = 5;
	/// <summary>
	/// Total cars in the race. In career, GenerateCars replaces it from the cup's allowance string
	/// and may lower it further, and balance test mode sets it to 1.
	/// </summary>
	public static int race_NumCars = (Consts.MAX_NUM_CARS - 2);
	/// <summary>
	/// Set from the sign of the track number passed to the setup methods. A negative track means a
	/// reversed race, while race_Track always holds the absolute value.
	/// </summary>
	public static bool race_Reverse;
	/// <summary>
	/// The four per-car arrays are sized Consts.MAX_NUM_CARS in Awake and reset by initGame before
	/// every race: start positions 1, 2, 3 and so on, finish position -1 for not finished, race
	/// time 0 and best lap 599 seconds.
	/// </summary>
	public static int[] race_PlayerStartPosition;
	public static int[] race_PlayerInFinishedPosition;
	public static float[] race_PlayerRaceTime;
	public static float[] race_PlayerBestLapTime;
	/// <summary>
	/// Kept by InitialiseMPGameToLaunch so the race difficulty is still available once the hosting
	/// client has loaded.
	/// </summary>
	public static int mpRaceDifficultyReplay;
	
	// settings variables
	public static int user_settings_ControlScheme;
	/// <summary>
	/// Loaded in Awake from the controlRight pref and true only when that pref holds 1, so a
	/// missing key reads as false.
	/// </summary>
	public static bool user_settings_ControlFlip;	
	/// <summary>
	/// Loaded in Awake from controlAutoAccel, which defaults to 1 and so to on. Awake writes the
	/// default back when the key is missing.
	/// </summary>
	public static bool user_settings_ControlAutoAccelerate;
	public static bool user_settings_keyboardon = true;
	/// <summary>
	/// Read in Awake from the soundVolume pref, default 1.
	/// </summary>
	public static float user_settings_SoundVolume;
	/// <summary>
	/// Awake sets this from the soundSlider int pref. A missing key reads as 0, which leaves sound
	/// off.
	/// </summary>
	public static bool user_settings_SoundOn;
	//new settings variables
	public static int user_settings_AudioOn = 1;
	public static float user_settings_MusicVolume;
	/// <summary>
	/// Read from and written to the user_settings_ShakeOn pref by the two SetShake overloads. The
	/// default is 0.
	/// </summary>
	public static int user_settings_ShakeOn ;
	public static int user_settings_WheelControl = 1;
	public static int user_settings_RightLeftController;
	public static bool user_settings_DeviceAsWheel;
	
	// for resolution scalability
	public static float device_UIResolutionMultiplier;
	/// <summary>
	/// Inspector styles and fonts. Awake points the static device styles at these same objects and
	/// chooses their font by screen width.
	/// </summary>
	public GUIStyle LabelFontStyle;
	public UnityEngine.Font iPhone3Font;
	public UnityEngine.Font iPhone4Font;
	/// <summary>
	/// GUIStyle is a reference type, so this holds the same object as LabelFontStyle, and the font
	/// Awake sets through one is seen by the other.
	/// </summary>
	public static GUIStyle device_LabelFontStyle;
	
	public GUIStyle ButtonFontStyle;
	public static GUIStyle device_ButtonFontStyle;
	
	// new loading screen
	private GameObject LoadingScreenControllerObject;
    /// <summary>
    /// Found by the LoadingScreen object name in Awake and left null when no such object exists.
    /// hideLoadingScreen checks it before fading.
    /// </summary>
    private LoadingScreenController Script__LoadingScreenController;

	// lap marker trackers
	public static Transform[] lapMarkerTransform;
	
	
	// cup settings
	public static int cupCurrentChampionship;
    /// <summary>
    /// Restored from the currentlySelectedCupPage pref in Awake and stored again by
    /// saveCareerModeProgress. In career, GenerateCars uses it to pick the AI allowance string and
    /// to gate some special cars.
    /// </summary>
    public static int currentlySelectedCupPage = 0;
	/// <summary>
	/// cupRaceCash and cupPickupCash are set to zero by initGame at the start of each career race.
	/// </summary>
	public static int cupRaceCash;
	public static int cupPickupCash;
	public static int cupRaceWinnings;
	
	// iap
	public static bool fetchedProducts;
	
	// quick race score info
	public static float[] bestQRLapTimeForTrack;
	/// <summary>
	/// One entry per level, leaving out the main menu. Lap bests are loaded from prefs in Awake.
	/// Race bests start at 599.99 on each run, are kept only in memory, and each new one is sent to
	/// the leaderboard.
	/// </summary>
	public static float[] bestQRRaceTimeForTrack;

	
	// all the car prefabs
	public static Rigidbody[] carPrefabObjects;
	/// <summary>
	/// Inspector car prefabs. Their count sets how many car types GenerateCars chooses from, and 4
	/// is used if the list is empty.
	/// </summary>
	public Rigidbody[] carPrefabs;
	
	// shortcut skippers to boot straight into the track select 
	public static bool mainMenu_LaunchAtQuickRaceTrackSelect = false;
	/// <summary>
	/// Together with the quick race flag above, this chooses how long OnLevelWasLoaded waits before
	/// it hides the loading screen.
	/// </summary>
	public static bool mainMenu_LaunchAtCareerCupSelect = false;
	
	// pickups
	public GameObject[] pickupPrefabList;
	public AudioClip[] pickupSoundList;
	public static GameObject[] pickupPrefab;
	public static AudioClip[] pickupSound;
	/// <summary>
	/// Built by initGame: 18 slots in career, with six of them set from career progress, and a
	/// single zero slot in other modes.
	/// </summary>
	public static int[] pickupProbabilityList;
	
	// testing
	public bool TEST_MODE;
	/// <summary>
	/// Car type forced for the player in quick race while balance test mode is on.
	/// </summary>
	public carTypes TEST_CAR = carTypes.hatchback;
	/// <summary>
	/// Lap count initGame uses in balance test mode, which also cuts the field to the player's car
	/// alone.
	/// </summary>
	public int TEST_NUMLAPS = 100;
	/// <summary>
	/// Makes Awake and initGame set TEST_UpgradeLevel to 5, which GenerateCars turns into 20 single
	/// upgrade steps for the quick race player.
	/// </summary>
	public bool TEST_FULLUPGRADES;
	public static bool TEST_BalanceTestMode;
	public static float TEST_AverageLapTime;
	public static int TEST_LapsCompleted;
	/// <summary>
	/// Upgrade steps per stat that GenerateCars gives the quick race player, either 0 or 5.
	/// </summary>
	public static int TEST_UpgradeLevel;
	
	public bool FORCE_KEYBOARDCONTROL;
	public static bool FORCE_KeyboardControl;
	/// <summary>
	/// Read again by every initGame call, where it makes each race reversed whatever the sign of
	/// the track.
	/// </summary>
	public bool FORCE_REVERSERACES;
	public bool FORCE_UNLOCKALLTRACKS;
	/// <summary>
	/// When set, Awake unlocks every car by display name through GameStateAssistant, saves, and
	/// copies the flag to global_UNLOCKALLCARS.
	/// </summary>
	public bool FORCE_UNLOCKALLCARS;
	public static bool global_UNLOCKALLCARS;
	public int FORCE_STARTINGCASH;
	public static bool FORCE_EditorTouchControl;
	
	// generated cup data (visible in editor)
	public int[] tempRaceContainer;
	public int[] cupTrack_VisibleInEditor;
	/// <summary>
	/// Lap counts from the latest GenerateCups call, copied into cupRaceLaps. Because Awake
	/// generates all championships in order, the inspector ends up showing the last one.
	/// </summary>
	public int[] cupRaceLaps_VisibleInEditor;
	
	/// <summary>
	/// Counts completed GenerateCups calls. Once it reaches numChampionships, further calls return
	/// at once.
	/// </summary>
	private int cupsGenerated;
	/// <summary>
	/// Set by OnLevelWasLoaded. Start returns early when it is already true.
	/// </summary>
	private bool handlingLoadingScreen;
		
	/// <summary>
	/// Cup names per championship. GenerateCups uses each row's length as that championship's page
	/// count, and Awake sizes progress at four races per page, so 30, 23, 26 and 20 pages give 120,
	/// 92, 104 and 80 entries.
	/// </summary>
	public static string[][] cupSelectionPageNames = new string[][]{
		new string[]{
				"Beginner Cup",
				"Piston Cup",
				"Crankshaft Cup",				
				"Fruit Ninja Cup (1/3)",
				"Fruit Ninja Cup (2/3)",
				"Fruit Ninja Cup (3/3)",
				"Stargazer Cup",
				"Dusty Cup",
				"Transaxle Cup",
				"Overdrive Cup",
				"Winter Cup (1/3)",
				"Winter Cup (2/3)",
				"Winter Cup (3/3)",
				"Club Cup (1/2)",
				"Club Cup (2/2)",
				"Driveshaft Cup",
				"Turbo Cup",
				"Gearbox Cup (1/2)",
				"Gearbox Cup (2/2)",
				"Torque Cup (1/2)",
				"Torque Cup (2/2)",
				"Speed Cup (1/2)",
				"Speed Cup (2/2)",
				"Redline Cup (1/2)",
				"Redline Cup (2/2)",
				"Championship Cup (1/5)",
				"Championship Cup (2/5)",
				"Championship Cup (3/5)",
				"Championship Cup (4/5)",
				"Championship Cup (5/5)"
				},
		new string[]{
				"Welcome Back Cup",
				"Apex Cup",
				"Muffler Cup",
				"Radiator Cup",
				"Fender Cup",
				"Downforce Cup (1/2)",
				"Downforce Cup (2/2)",
				"Camshaft Cup",
				"Fanbelt Cup",
				"Horsepower Cup (1/2)",
				"Horsepower Cup (2/2)",
				"Odometer Cup (1/2)",
				"Odometer Cup (2/2)",
				"Super Cup (1/3)",
				"Super Cup (2/3)",
				"Super Cup (3/3)",

				"Championship Cup (1/7)",
				"Championship Cup (2/7)",
				"Championship Cup (3/7)",
				"Championship Cup (4/7)",
				"Championship Cup (5/7)",
				"Championship Cup (6/7)",
				"Championship Cup (7/7)"				
				},
		new string[]{
				"Accelerator Cup",
				"Conrod Cup",
				"Hubcap Cup",
				"Globetrotter Cup (1/2)",
				"Globetrotter Cup (2/2)",
				"Manifold Cup",
				"City Cup",
				"Ethanol Cup (1/3)",
				"Ethanol Cup (2/3)",
				"Ethanol Cup (3/3)",
				"Spoiler Cup",
				"Midnight Cup (1/2)",
				"Midnight Cup (2/2)",
				"Spark Plug Cup (1/3)",
				"Spark Plug Cup (2/3)",
				"Spark Plug Cup (3/3)",
				"Supercharger Cup (1/3)",
				"Supercharger Cup (2/3)",
				"Supercharger Cup (3/3)",
				
				"Championship Cup (1/7)",
				"Championship Cup (2/7)",
				"Championship Cup (3/7)",
				"Championship Cup (4/7)",
				"Championship Cup (5/7)",
				"Championship Cup (6/7)",
				"Championship Cup (7/7)"				
				},
		new string[]{
				"Pearl Cup (1/4)",
				"Pearl Cup (2/4)",
				"Pearl Cup (3/4)",
				"Pearl Cup (4/4)",
				"Ruby Cup (1/4)",
				"Ruby Cup (2/4)",
				"Ruby Cup (3/4)",
				"Ruby Cup (4/4)",
				"Golden Cup (1/6)",
				"Golden Cup (2/6)",
				"Golden Cup (3/6)",
				"Golden Cup (4/6)",
				"Golden Cup (5/6)",
				"Golden Cup (6/6)",
				"Diamond Cup (1/6)",
				"Diamond Cup (2/6)",
				"Diamond Cup (3/6)",
				"Diamond Cup (4/6)",
				"Diamond Cup (5/6)",
				"Diamond Cup (6/6)"
				}
	};

	/// <summary>
	/// Races in each cup, in play order, per championship, with row sums of 120, 92, 104 and 80.
	/// GenerateCups sums a row to size its lists, and the career scan in Awake walks the cups in
	/// this order to find the highest unlocked one.
	/// </summary>
	public static int[][] racesInCup = new int[][]{
			new int[]{1,1,2,
					4,4,12,
					4,4,4,4,
					12,8,4,
					4,8,8,8,
					8,20},
		
			new int[]{4,4,4,
					4,4,8,
					4,4,8,8,
					12,28
					},
			new int[]{4,4,4,
					8,4,4,
					12,4,8,
					12,12,28
					},
			new int[]{16,16,24,24}
			};

	public static int[][] cupMinimumTrophyToPass = new int[][]{
		new int[]{3,3,3, 3,3,3, 3,3,3,3, 3,3,3, 3,3,3,3, 3,3},
		new int[]{3,3,3, 3,3,3, 3,3,3,3, 3,3},
		new int[]{3,3,3, 3,3,3, 3,3,3,3, 3,3,3},
		new int[]{3,3,3, 3,3,3, 3,3,3,3, 3,3,3}
		};
	
	
	// AI car permissions on cups
	// dimensions: championship / race in cup page / cup page
	public static string[][][] cupAICarsAllowed = new string[][][]{
		
		new string[][]{
			
			new string[]{
				"100100000000000000000",
				"322220000000000000000",
				"522220111100000000000",
				"400004000000000000000",
				"400004000000000000000",
				"400004000000000000000",
				"522222222210000000000",
				"520211032011000000000",
				"510140011014000000000",
				"512112212211000000000",
				"400000000000400000000",
				"400000000000400000000",
				"400000000000400000000",
				"522222222222000000000",
				"522222222222000000000",
				"521311122221000000000",
				"512000201200000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522211212210000000000",
				"522211212210000000000",
				"522222222222000000000",
				"522222222222000000000",
				"542222222222000000000",
				"522224222222000000000",
				"522222222422000000000",
				"524222222222000000000",
				"522222422222000000000",
			},			
			
			new string[]{
				"211000000000000000000",
				"322220000000000000000",
				"522220111100000000000",
				"400004000000000000000",
				"400004000000000000000",
				"400004000000000000000",
				"522222222201000000000",
				"520211032011000000000",
				"510140011014000000000",
				"512112212211000000000",
				"400000000000400000000",
				"400000000000400000000",
				"400000000000400000000",
				"522222222222000000000",
				"522222222222000000000",
				"521311122221000000000",
				"512000201200000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522211212210000000000",
				"522211212210000000000",
				"522222222222000000000",
				"522222222222000000000",
				"524222222222000000000",
				"522222422222000000000",
				"522222222242000000000",
				"522422222222000000000",
				"522222242222000000000",
			},
			
			new string[]{
				"310110000000000000000",
				"522220110000000000000",
				"522220212100000000000",
				"400004000000000000000",
				"400004000000000000000",
				"400004000000000000000",
				"522222222211000000000",
				"520211032011000000000",
				"510140011014000000000",
				"512112212211000000000",
				"400000000000400000000",
				"400000000000400000000",
				"400000000000400000000",
				"522222222222000000000",
				"522222222222000000000",
				"521311122221000000000",
				"512000201200000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522211212210000000000",
				"522211212210000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522422222222000000000",
				"522222242222000000000",
				"522222222224000000000",
				"522242222222000000000",
				"522222224222000000000",
			},
			
			new string[]{
				"321210000000000000000",
				"522220001100000000000",
				"522220121200000000000",
				"400004000000000000000",
				"400004000000000000000",
				"400004000000000000000",
				"522222222211000000000",
				"520211032011000000000",
				"510140011014000000000",
				"512112212211000000000",
				"400000000000400000000",
				"400000000000400000000",
				"400000000000400000000",
				"522222222222000000000",
				"522222222222000000000",
				"521311122221000000000",
				"512000201200000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522211212210000000000",
				"522211212210000000000",
				"522222222222000000000",
				"522222222222000000000",
				"522242222222000000000",
				"522222224222000000000",
				"542222222222000000000",
				"522224222222000000000",
				"522222222422000000000",
			}
		},
		
		new string[][]{
			
			new string[]{
				"100100000000000001000",
				"322220000000000000000",
				"522220111100100000000",
				"522220111111001111110",
				"522220111111001111110",
				"522220111111001111110",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"542222222222002222220",
				"522224222222002222220",
				"522222222422002222220",
				"522222222222002422220",
				"542222222222002222240",
				"522224222222002222220",
				"522222222422002222220",
			},			
			
			new string[]{
				"211000100100000100000",
				"322220000000000000000",
				"522220111100100000000",
				"522220111111001111110",
				"522220111111001111110",
				"522220111111001111110",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"524222222222002222220",
				"522222422222002222220",
				"522222222242002222220",
				"522222222222002242220",
				"524222222222002222220",
				"522222422222002222220",
				"522222222242002222220",
			},
			
			new string[]{
				"310110001000000010000",
				"522220110000000000000",
				"522220212100100000000",
				"522220111111001111110",
				"522220111111001111110",
				"522220111111001111110",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522422222222002222220",
				"522222242222002222220",
				"522222222224002222220",
				"522222222222002224220",
				"522422222222002222220",
				"522222242222002222220",
				"522222222224002222220",
			},
						
			new string[]{
				"321210000000000001000",
				"522220001100000000000",
				"522220121200100000000",
				"522220111111001111110",
				"522220111111001111110",
				"522220111111001111110",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522242222222002222220",
				"522222224222002222220",
				"522222222222004222220",
				"522222222222002222420",
				"522242222222002222220",
				"522222224222002222220",
				"522222222222004222220",
			}
		},
		
		new string[][]{
			
			new string[]{
				"100100000000000001000",
				"322220000000000000000",
				"522220111100100000000",
				"522220111111001111110",
				"522220111111001111110",
				"522220111111001111110",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"542222222222002222220",
				"522224222222002222220",
				"522222222422002222220",
				"522222222222002422220",
				"542222222222002222240",
				"522224222222002222220",
				"522222222422002222220",
				"522222222422002222220",
				"522222222422002222220",
				"522222222422002222220",
			},
			
			new string[]{
				"211000100100000100000",
				"322220000000000000000",
				"522220111100100000000",
				"522220111111001111110",
				"522220111111001111110",
				"522220111111001111110",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"524222222222002222220",
				"522222422222002222220",
				"522222222242002222220",
				"522222222222002242220",
				"524222222222002222220",
				"522222422222002222220",
				"522222222242002222220",
				"522222222422002222220",
				"522222222422002222220",
				"522222222422002222220",
			},
			
			new string[]{
				"310110001000000010000",
				"522220110000000000000",
				"522220212100100000000",
				"522220111111001111110",
				"522220111111001111110",
				"522220111111001111110",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522422222222002222220",
				"522222242222002222220",
				"522222222224002222220",
				"522222222222002224220",
				"522422222222002222220",
				"522222242222002222220",
				"522222222224002222220",
				"522222222422002222220",
				"522222222422002222220",
				"522222222422002222220",
			},
			
			new string[]{
				"321210000000000001000",
				"522220001100000000000",
				"522220121200100000000",
				"522220111111001111110",
				"522220111111001111110",
				"522220111111001111110",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522222222222002222220",
				"522242222222002222220",
				"522222224222002222220",
				"522222222222004222220",
				"522222222222002222420",
				"522242222222002222220",
				"522222224222002222220",
				"522222222222004222220",
				"522222222422002222220",
				"522222222422002222220",
				"522222222422002222220",
			}
		},
		
		new string[][]{
			
			new string[]{
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"54222222222200222222222",
				"52222422222200222222222",
				"52222222242200222222222",
				"52222222222200242222222",
			},
			
			new string[]{
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52422222222200222222222",
				"52222242222200222222222",
				"52222222224200222222222",
				"52222222222200224222222",
			},
			
			new string[]{
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52242222222200222222222",
				"52222224222200222222222",
				"52222222222400222222222",
				"52222222222200222422222",
			},
			
			new string[]{
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52222222222200222222222",
				"52224222222200222222222",
				"52222222422200222222222",
				"52222222222200422222222",
				"52222222222200222242222",
			}
		},
	};
	
	/// <summary>
	/// Planned track for each career race. The absolute value is a levelFileName index and a
	/// negative value means the race runs reversed, while GenerateCups treats 0 as no planned
	/// track. Awake uses these entries to open quick race tracks, and GenerateCars scales AI
	/// upgrades by each row's length.
	/// </summary>
	public static int[][] cupTrack = new int[][]{
		
		new int[]{
			7,1,17,9, 5,8,15,1, -1,7,9,16, 19,-3,-8,-17, 20,-5,-9,-19,
			13,-1,-12,-20, 6,4,2,14, 3,11,5,17, 16,1,-11,-6, -5,4,-16,20,
			21,2,11,-14, 22,8,10,-21, 15,-4,-18,-22, 13,2,-10,11, -15,-4,6,-14,
			-1,-11,-6,7, -10,19,-15,-8, 2,18,20,3, 1,12,-17,-7, 3,-16,-9,-11,
			-12,-10,-8,-18, -1,-17,16,7, 9,19,-18,-8, 10,-16,-2,-7, 11,17,15,-10,
			8,-9,-11,-17, -13,-16,-3,-1, 5,12,-4,-19, -6,-20,-15,-7, 14,-18,-2,10			
			},
			
		new int[]{
			29,-2,5,27, 8,-15,23,-17, 25,9,-11,1, -12,-1,-13,28, -19,7,-4,30,
			-26,2,-16,-29, 24,-27,1,-9, 12,-23,8,-25, 17,26,15,-7, 2,-30,-10,-11,
			-27,-20,-3,29, 16,-24,14,-18, -28,-1,17,10, 12,-29,-16,-26, 15,-6,-30,23,
			25,-18,-24,28, 13,-29,4,19, -8,27,11,17, -23,3,26,1, -5,-12,-25,30,
			6,20,15,7, -14,18,2,-10, -28,16,9,24			
			},

		new int[]{
			35,-10,15,-24, -30,34,-1,-5, 27,18,-8,31, 35,-13,-2,-26, 12,-17,23,30,
			38,-16,33,7, 32,-23,24,-31, 9,36,-4,16, 6,-11,29,2, 25,-28,-33,-37,
			17,-7,3,-9, -38,-36,-12,26, 32,28,-10,-34, 37,-6,-1,-29, -18,-15,31,-36,
			-11,8,-25,-35, -24,38,-27,-34, -32,-20,-2,-16, 33,37,-10,36, 31,24,28,17,
			34,25,30,1, 5,15,12,7, 18,38,3,27, 35,26,29,10, 19,22,33,23, 16,37,32,36			
			},

		new int[]{
			47,16,32,44, -1,21,11,46, -3,10,-26,-13, 30,-27,-36,39, 49,-24,5,-33,
			-8,17,-20,42, 48,-38,-45,35, 2,7,41,-43, 51,50,28,-31, -39,-42,15,47,
			-12,45,-40,34, -49,24,43,52, 44,25,-41,-46, -50,48,51,40, -32,41,-29,39,
			-44,-51,45,33, -47,50,37,-9, 27,36,-16,52, 42,23,49,46, -40,-48,43,-52			
			}
		};
		
	/// <summary>
	/// Starting values only; GenerateCups replaces each row with one generated lap count per race.
	/// </summary>
	public static int[][] cupRaceLaps = new int[][]{
		
		new int[]{
			4,2,3,2, 5,4,3,3, 4,6,4,5,
			5,4,3,3, 4,6,4,5			
			},
			
		new int[]{
			4,2,3,2, 5,4,3,3, 4,6,4,5,
			5,4,3,3, 4,6,4,5			
			},

		new int[]{
			4,2,3,2, 5,4,3,3, 4,6,4,5,
			5,4,3,3, 4,6,4,5			
			},

		new int[]{
			4,2,3,2, 5,4,3,3, 4,6,4,5,
			5,4,3,3, 4,6,4,5			
			}
		};

	/// <summary>
	/// Starting values only; GenerateCups replaces each row with 100, plus 25 for each position
	/// inside a group of four, plus 25 for each earlier group.
	/// </summary>
	public static int[][] cupRacePrize = new int[][]{
			
		new int[]{
			100,125,150,200, 150,175,200,250, 150,175,200,250,
			150,175,200,250, 200,225,250,300		
			},

		new int[]{
			100,125,150,200, 150,175,200,250, 150,175,200,250,
			150,175,200,250, 200,225,250,300		
			},
		
		new int[]{
			100,125,150,200, 150,175,200,250, 150,175,200,250,
			150,175,200,250, 200,225,250,300		
			},
		
		new int[]{
			100,125,150,200, 150,175,200,250, 150,175,200,250,
			150,175,200,250, 200,225,250,300		
			}
		};
		
	public static int[] championshipCosts = new int[]{
		0, 0,
		25000,
		35000
		};
	
	public static string[] cupTrackArt = new string[]{
		"CareerCups_01_Island_day",
		"CareerCups_01_Island_Day",	
		"CareerCups_01_Island_Night",
		"CareerCups_02_Desert_Day",
		"CareerCups_02_Desert_Night",
		"CareerCups_03_Alpine_Day",
		"CareerCups_03_Alpine_Night",
		"CareerCups_04_Tarmac_Day",
		"CareerCups_04_Tarmac_Night",
		"CareerCups_05_GrandPrix_Day",
		"CareerCups_05_GrandPrix_Night",
		"CareerCups_07_Ruins_Day",
		"CareerCups_07_Ruins_Night",
		"CareerCups_08_Cliffs_Day",
		"CareerCups_08_Cliffs_Night",
		"CareerCups_09_Docks_Day",
		"CareerCups_09_Docks_Night",
		"CareerCups_10_Safari_Day",
		"CareerCups_10_Safari_Night",
		"CareerCups_11_Garden_Day",
		"CareerCups_11_Garden_Night",
		"CareerCups_12_Xmas_Day",
		"CareerCups_12_Xmas_Night",
		"CareerCups_13_Downtown_Day",
		"CareerCups_13_Downtown_Night",
		"CareerCups_14_GhostTown_Day",
		"CareerCups_14_GhostTown_Night",
		"CareerCups_15_Vineyard_Day",
		"CareerCups_15_Vineyard_Night",
		"CareerCups_16_Suburbia_Day",
		"CareerCups_16_Suburbia_Night",
		"CareerCups_19_Uptown_Day",
		"CareerCups_19_Uptown_Night",
		"CareerCups_20_Speedway_Day",
		"CareerCups_20_Speedway_Night",
		"CareerCups_21_Airport_Day",
		"CareerCups_21_Airport_Night",
		"CareerCups_22_Turnpike_Day",
		"CareerCups_22_Turnpike_Night",
		"CareerCups_17_TF2_Day",
		"CareerCups_17_TF2_Night",
		"CareerCups_18_Portal2_Day",
		"CareerCups_18_Portal2_Night",
		"CareerCups_23_TheDig_Day",
		"CareerCups_23_TheDig_Night",
		"CareerCups_24_Bunker51_Day",
		"CareerCups_24_Bunker51_Night",
		"CareerCups_25_Resort_Day",
		"CareerCups_25_Resort_Night",
		"CareerCups_26_Outback_Day",
		"CareerCups_26_Outback_Night",
		"CareerCups_27_FarEast_Day",
		"CareerCups_27_FarEast_Night"
	};
	
	// cups
    public static int[] totalCupPages = new int[]{5,5,5,5};
	/// <summary>
	/// Set again to totalCupPages.Length in Awake before the cups are generated, so it has to match
	/// the number of rows in every per-championship table.
	/// </summary>
	public static int numChampionships = 4;
	/// <summary>
	/// Index of the current race in each championship. initGame scales cash pickups from it, and
	/// GenerateCars uses it to pick the AI allowance row and the AI upgrade levels.
	/// </summary>
	public static int[] cupCurrentRace = new int[4];
	/// <summary>
	/// Largest stored progress value per championship, rebuilt by the career scan in Awake and by
	/// saveCareerModeProgress.
	/// </summary>
	public static int[] championshipTrophy = new int[4];	
	/// <summary>
	/// One-entry placeholders that Awake replaces with four entries per cup page. In this code 0 is
	/// locked, 9 is written when a race is unlocked, and values 1 to 3 count as finished.
	/// </summary>
	public static int[][] cupRaceProgress = new int[][]{ new int[1], new int[1], new int[1], new int[1] };
	public static int[][] cupRaceProgressNewRank = new int[][]{ new int[1], new int[1], new int[1], new int[1] };
	/// <summary>
	/// Filled by the career scan in Awake. highestUnlockedCup holds the cup reached through
	/// finished races, and highestUnlockedCupPage holds the unlocked races counted in that cup
	/// divided by 4.
	/// </summary>
	public static int[] highestUnlockedCup = new int[4];
	public static int[] highestUnlockedCupPage = new int[4];
	/// <summary>
	/// Finished races, with values 1 to 3, inside the highest unlocked cup. Awake adds to these
	/// counts and does not clear them first.
	/// </summary>
	public static int[] racesCompletedInCurrentCup = new int[4];
	/// <summary>
	/// initGame sets this back to 9, the worst place, at each race setup.
	/// </summary>
	public static int cupRaceBestPlaceThisSession = 9;

	
	
	/// <summary>
	/// Scene names by level index: 0 is the main menu and each later pair is a day scene followed
	/// by its night scene. On PC, Awake overwrites several entries with _PC scenes.
	/// levelDisplayName uses the same indexes, and TrackArt is offset by one.
	/// </summary>
	public static string[] levelFileName = new string[]{
		"MainMenu",
		"Track1",
		"Track1_Night",
		"Track2",
		"Track2_Night",
		"Track3",
		"Track3_Night",
		"Track4",
		"Track4_Night",
		"Track5",
		"Track5_Night",
		"Track7",
		"Track7_Night",
		"Track8",
		"Track8_Night",
		"Track9",
		"Track9_Night",
		"Track10",
		"Track10_Night",
		"Track11",
		"Track11_Night",
		"Track12",
		"Track12_Night",
		"Track13",
		"Track13_Night",
		"Track14",
		"Track14_Night",
		"Track15",
		"Track15_Night",
		"Track16",
		"Track16_Night",
		"Track19",
		"Track19_Night",
		"Track20",
		"Track20_Night",
		"Track21",
		"Track21_Night",
		"Track22",
		"Track22_Night",
		"Track17",
		"Track17_Night",
		"Track18",
		"Track18_Night",
		"Track24",
		"Track24_Night",
		"Track25",
		"Track25_Night",
		"Track23",
		"Track23_Night",
		"Track27",
		"Track27_Night",
		"Track26",
		"Track26_Night"
		};
	
	/// <summary>
	/// Display names by the same level index as levelFileName. Awake sizes quickraceTrackLocked
	/// from this length minus one, leaving out the main menu.
	/// </summary>
	public static string[] levelDisplayName = new string[]{
		"Main Menu",
		"Island (Day)",
		"Island (Night)",
		"Desert (Day)",
		"Desert (Night)",
		"Alpine (Day)",
		"Alpine (Night)",		
		"Tarmac (Day)",
		"Tarmac (Night)",
		"Grand Prix (Day)",
		"Grand Prix (Night)",
		"Ruins (Day)",
		"Ruins (Night)",
		"Cliffs (Day)",
		"Cliffs (Night)",
		"Docks (Day)",
		"Docks (Night)",
		"Safari (Day)",
		"Safari (Night)",
		"Fruit Ninja (Day)",
		"Fruit Ninja (Night)",
		"Snowy Alps (Day)",
		"Snowy Alps (Night)",
		"Downtown (Day)",
		"Downtown (Night)",
		"Ghost Town (Day)",
		"Ghost Town (Night)",
		"Countryside (Day)",
		"Countryside (Night)",
		"Suburbia (Day)",
		"Suburbia (Night)",
		"Uptown (Day)",
		"Uptown (Night)",
		"Speedway (Day)",
		"Speedway (Night)",
		"Airport (Day)",
		"Airport (Night)",
		"Turnpike (Day)",
		"Turnpike (Night)",
		"Goldmine (Day)",
		"Goldmine (Night)",
		"Tech Lab (Day)",
		"Tech Lab (Night)",
		"The Dig (Day)",
		"The Dig (Night)",
		"Bunker 51 (Day)",
		"Bunker 51 (Night)",
		"Resort (Day)",
		"Resort (Night)",
		"Outback (Day)",
		"Outback (Night)",
		"Far East (Day)",
		"Far East (Night)"
		};
		
	public static float[][] carShaderSettings = new float[][]{
		new float[]{0.6f, 0.2f}, 
		new float[]{0.6f, 0.25f}, 
		new float[]{0.25f, 0.25f}, 
		new float[]{0.6f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.8f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.82f, 0.25f}, 
		new float[]{0.34f, 0.19f}, 
		new float[]{0.5f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.4f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.5f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.5f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.5f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.5f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.5f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.6f, 0.25f}, 
		new float[]{0.25f, 0.25f}, 
		new float[]{0.6f, 0.25f}, 
		new float[]{0.35f, 0.25f}, 
		new float[]{0.7f, 0.25f}, 
		new float[]{0.25f, 0.25f}, 
		new float[]{0.8f, 0.25f}, 
		new float[]{0.4f, 0.25f}, 
		new float[]{0.8f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.82f, 0.25f}, 
		new float[]{0.34f, 0.19f}, 
		new float[]{0.6f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.8f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.7f, 0.25f}, 
		new float[]{0.25f, 0.25f}, 
		new float[]{0.7f, 0.25f}, 
		new float[]{0.25f, 0.25f}, 
		new float[]{0.8f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.8f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.8f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.8f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
		new float[]{0.8f, 0.25f}, 
		new float[]{0.3f, 0.25f}, 
	};
	
	/// <summary>
	/// Art names with no main menu entry, so level index n uses TrackArt[n-1]. The loading screen
	/// helpers subtract one, and GetTrackArt clamps its index into range.
	/// </summary>
	public static string[] TrackArt = new string[]{
		"Track_01_Island_Day",
		"Track_01_Island_Night",
		"Track_02_Desert_Day",
		"Track_02_Desert_Night",
		"Track_03_Alpine_Day",
		"Track_03_Alpine_Night",
		"Track_04_Tarmac_Day",
		"Track_04_Tarmac_Night",
		"Track_05_GrandPrix_Day",
		"Track_05_GrandPrix_Night",
		"Track_07_Ruins_Day",
		"Track_07_Ruins_Night",
		"Track_08_Cliffs_Day",
		"Track_08_Cliffs_Night",
		"Track_09_Docks_Day",
		"Track_09_Docks_Night",
		"Track_10_Safari_Day",
		"Track_10_Safari_Night",
		"Track_11_Garden_Day",
		"Track_11_Garden_Night",
		"Track_12_Snowy_Alps_Day",
		"Track_12_Snowy_Alps_Night",
		"Track_13_Downtown_Day",
		"Track_13_Downtown_Night",
		"Track_14_GhostTown_Day",
		"Track_14_GhostTown_Night",
		"Track_15_Vineyard_Day",
		"Track_15_Vineyard_Night",
		"Track_16_Suburbia_Day",
		"Track_16_Suburbia_Night",
		"Track_19_Uptown_Day",
		"Track_19_Uptown_Night",
		"Track_20_Speedway_Day",
		"Track_20_Speedway_Night",
		"Track_21_Airport_Day",
		"Track_21_Airport_Night",
		"Track_22_Turnpike_Day",
		"Track_22_Turnpike_Night",
		"Track_17_Goldmine_Day",
		"Track_17_Goldmine_Night",
		"Track_18_Warehouse_Day",
		"Track_18_Warehouse_Night",
		"Track_24_TheDig_Day",
		"Track_24_TheDig_Night",
		"Track_25_Bunker51_Day",
		"Track_25_Bunker51_Night",
		"Track_23_Resort_Day",
		"Track_23_Resort_Night",
		"Track_27_Outback_Day",
		"Track_27_Outback_Night",
		"Track_26_FarEast_Day",
		"Track_26_FarEast_Night"
	};
	
	/// <summary>
	/// Starting table only; Awake rebuilds it with one entry per non-menu level, based on career
	/// progress.
	/// </summary>
	public static bool[] quickraceTrackLocked = new bool[]{
		false, false,
		true, true, false, false, 
		false, false, false, false, 
		true, true, true, true, true, true, 
		false, true, true, 
		true, true, true, true, 
		true, true, 
		true, true, 
		true,true,
		true,true,
		true,true,
		true,true,
		true, true,
		true, true,
		true, true,
		true, true,
		true, true,
		true, true,
		true, true,
		true, true, true
	};
	
	
	public static int[] mapIndexes = new int[]{
		1,1,
		2,2,
		3,3,
		4,4,
		5,5,
		7,7,
		8,8,
		9,9,
		10,10,
		11,11,
		12,12,
		13,13,
		14,14,
		15,15,
		16,16,
		19,19,
		20,20,
		21,21,
		22,22,
		17,17,
		18,18,
		24,24,
		25,25,
		23,23,
		27,27,
		26,26		
		};

    /// <summary>
    /// Indexed by car type. The names also serve as keys, because unlocks are looked up as the name
    /// followed by _unlocked.
    /// </summary>
    public static string[] carDisplayName = new string[]{   "Hatchback",
        													"Racer",
															"Pickup",
															"BigRig",
															"Fruit Ninja", 
															"Sports",
															"Sprint",
															"Buggy",
															"HotRod",
															"Sedan",
															"Bus",
															"Sleigh",
															"LeDorean",
															"4WD",
															"Muscle", 
															"Touring",
															"Van",
															"Formula",
															"Supercar",
															"Roadster",
															"Flatbed",
															"Prototype"
															};
															
	
	
	
	/// <summary>
	/// Price by car type, where -1 marks a car that is not sold. Quick race AI uses such a car only
	/// after it is unlocked, and the halving in Awake skips it.
	/// </summary>
	public static int[] carPurchasePrice = {
		0, 																		// 1 Hatchback
		0,																		// 1 Racer
		0,																		// 1 Pickup
		0,																		// 1 Big Rig
		-1, 																	// 2 Fruit Ninja
		30000,																	// 2 Sports
		30000,																	// 2 Sprint
		30000,																	// 2 Buggy
		30000,																	// 2 HotRod
		30000,																	// 2 Sedan
		30000,																	// 2 Bus
		-1,																		// 3 Sleigh
		-1,																		// 3 LeDorean
		15000,																	// 3 4WD
		30000,															      	// 3 Muscle
		-1,																		// 3 Touring
		30000,																	// 4 Van
		30000,																	// 4 Formula
		30000,																	// 4 Supercar
		-1,																		// 4 Roadster
		25000,																	// 4 Flatbed
		-1																		// 4 Prototype
	};

	// car base stats
	public static float[][] carBaseStats = new float[][]{
		
		new float[]{0.60f,3,1.500f,13.75f,4.0f},	// hatchback
		new float[]{1.00f,2,1.550f,12.50f,3.0f},	// racer
		new float[]{0.80f,3,1.400f,13.00f,4.5f},	// pickup
		new float[]{0.90f,3,1.350f,18.00f,3.0f},	// big rig
		new float[]{0.80f,3,1.500f,16.00f,3.5f},	// fruit ninja
		
		new float[]{0.90f,2,1.600f,12.00f,3.3f},	// sports
		new float[]{0.50f,4,1.800f,13.00f,4.0f},	// sprint
		new float[]{0.80f,3,1.400f,17.00f,3.5f},	// buggy
		new float[]{0.80f,3,1.500f,17.00f,2.0f},	// hotrod
		new float[]{0.80f,3,1.350f,17.50f,2.2f},	// sedan
		new float[]{0.85f,4,1.250f,19.00f,4.0f},	// bus
		
		new float[]{0.80f,3,1.500f,17.00f,2.5f},	// santas sleigh
		new float[]{0.80f,5,1.500f,17.00f,2.5f},	// leDorean
		new float[]{0.80f,4,1.400f,16.00f,3.5f},	// 4wd
		new float[]{0.65f,3,1.750f,13.50f,3.0f},	// muscle
		new float[]{1.00f,2,1.550f,12.50f,3.0f},	// touring
		
		new float[]{0.70f,3,1.700f,12.00f,3.0f},	// van
		new float[]{1.20f,2,1.650f,11.50f,3.0f},	// formula
		new float[]{0.90f,2,1.650f,11.00f,3.0f},	// supercar
		new float[]{0.70f,3,1.650f,14.70f,3.0f},	// roadster
		new float[]{0.80f,3,1.350f,17.50f,2.2f},	// flatbed
		new float[]{0.90f,2,1.650f,11.00f,3.0f},	// prototype
	};
	
    /// <summary>
    /// Upgrade caps used by GenerateCars. The quick race test loop moves to the next stat when one
    /// reaches its cap, and AI cars may go one past the tyre, nitro and accel caps.
    /// </summary>
    public static int[][] carNumUpgrades = new int[][]{
        //tyres, nitro, accel, speed
        	new int[]{5,5,5,5},		// hatchback
        	new int[]{6,4,5,5},		// racer
        	new int[]{5,5,5,5},		// pickup
        	new int[]{6,4,4,6},		// bigrig
			new int[]{4,5,5,6},		// fruit ninja
			new int[]{5,3,6,6},		// sports
			new int[]{4,4,6,6},		// sprint
			new int[]{4,5,5,6},		// buggy
			new int[]{5,3,6,6},		// hotrod
			new int[]{4,4,6,6},		// sedan
			new int[]{4,3,7,6},		// bus
			new int[]{6,4,5,5},		// sleigh
			new int[]{6,3,5,6},		// leDorean
			new int[]{4,4,6,6},		// 4WD
			new int[]{5,5,5,5},		// muscle
			new int[]{6,2,6,6},		// touring
			new int[]{5,4,6,5},		// van
			new int[]{5,2,6,7},		// formula
			new int[]{5,3,6,6},		// supercar
			new int[]{6,3,6,5},		// roadster
			new int[]{5,3,6,6},		// flatbed
			new int[]{5,3,5,7}		// prototype
    	};

    public static float[][] carFullyUpgradedStats = new float[][]{

        new float[]{1.60f,8,2.25f,21.25f},	// hatchback
        new float[]{2.00f,6,2.30f,20.50f},	// racer
        new float[]{1.80f,8,2.50f,19.50f},	// pickup
        new float[]{1.85f,7,2.05f,26.00f},	// bigrig
        new float[]{1.50f,8,2.20f,23.50f},	// fruit ninja
        new float[]{1.90f,5,2.40f,21.00f},	// sports
        new float[]{1.45f,8,2.45f,21.50f},	// sprint
        new float[]{1.65f,8,1.75f,24.00f},	// buggy
        new float[]{1.15f,6,2.00f,25.60f},	// hotrod
        new float[]{1.20f,7,1.90f,25.30f},	// sedan
        new float[]{1.50f,7,2.20f,25.70f},	// bus
        new float[]{1.90f,7,1.80f,21.50f},	// sleigh
        new float[]{1.85f,8,1.80f,22.50f},	// leDorean
        new float[]{1.75f,8,1.95f,20.00f},	// 4WD
        new float[]{1.40f,8,2.25f,22.00f},	// muscle
        new float[]{1.60f,4,2.50f,23.25f},	// touring
        new float[]{1.60f,7,2.50f,21.00f},	// van
        new float[]{2.00f,4,2.00f,23.00f},	// formula
        new float[]{1.75f,5,2.50f,22.00f},	// supercar
        new float[]{1.66f,6,2.25f,25.00f},	// roadster
        new float[]{1.55f,7,2.10f,26.00f},	// flatbed
        new float[]{1.85f,5,2.50f,21.50f}	// prototype

    };
	
	// skin count per car
	public static int[] carSkinCount = new int[]{
			4,4,4,4,4,
			4,4,4,4,4,
			4,4,1,4,4,
			4,4,4,4,4,
			4,4
		};
	
	public static string[] carSkinTextureName = new string[]{
			"Car_01_Hatchback",
			"Car_02_LeMans",
			"Car_03_Pickup",
			"Car_04_BigRig",
			"Car_05_FruitNinja",
			"Car_07_Sports",
			"Car_08_Sprint",
			"Car_12_Buggy",
			"Car_10_HotRod",
			"Car_11_Sedan",
			"Car_09_Bus",
			"Car_06_SantasSleigh",
			"Car_13_Time",
			"Car_14_4WD",
			"Car_15_Muscle",
			"Car_16_Touring",
			"Car_17_Van",
			"Car_18_Formula1",
			"Car_19_Supercar",
			"Car_20_Roadster",
			"Car_21_Truck",
			"Car_22_Aperture"
		};
	
	/// <summary>
	/// Indexed [skin][car type], four rows of 22 names. GenerateCars names each AI car from its
	/// final skin and type.
	/// </summary>
	public static string[][] carDriverName = new string[][]{
		new string[]{"Jason","M. Webb","Woody","Mia","Shainiel","Wayne","Ryan","Sandra","Adam","Elwood","Daniel","Santa Claus","Marty","Potter","Dukes","Francesco","Evel","Gerhard","Boris","Geof","Jackson","Arcfalt"},
		new string[]{"Ryan","Jaidyn","Bubba","Crazy Ivan","Phil","P. Daddy","Alexander","Jim","Ray","Ben","Troy","St. Nicholas","Emmett","Reisman","Britten","Seb","Mikey","Nigel","Jimothy","Patrick","Hank","Tacocat"},
		new string[]{"Mark","Zool","Bentley","Gibbo","Luke","Steve","Arnie","Tamsyn","Danny","Skot","J","Kris Kringle","McFly","Lawrence","Spike","Dave","Fred","Ralf","Max","Vinny","George","1337"},
		new string[]{"Johnson","Larry","Cameron","Timmeh","Tina","Ingmar","Dusty","Fiddy","Sam","Larry L","Jolene","Father Christmas","Brown","Grodin","Simon","Dan","B.A.","Ayrton","Olaf","Brad","Gertrude","DootDoot"}
	};
	
	
	public static float MaxPossibleTyres = 2.0f;
	public static float MaxPossibleNitro = 8.0f;
	public static float MaxPossibleAccel = 2.5f;
	public static float MaxPossibleSpeed = 26.0f;
	
	/// <summary>
	/// Each row doubles at every step, for example 200, 400, 800 up to 25600.
	/// </summary>
	public static int[][] upgradeValue = new int[][]{
		new int[]{200, 400, 800, 1600, 3200, 6400, 12800, 25600},
		new int[]{300, 600, 1200, 2400, 4800, 9600, 19200, 38400},
		new int[]{400, 800, 1600, 3200, 6400, 12800, 25600, 51200},
		new int[]{500, 1000, 2000, 4000, 8000, 16000, 32000, 64000},
		};

	/// <summary>
	/// Fills cupRaceLaps and cupRacePrize for one championship and sets its totalCupPages entry
	/// from the page names, which Awake needs before it sizes the progress arrays. It sums
	/// racesInCup for the race count, builds a list of forward and reversed track runs in
	/// tempRaceContainer, clears the entries that match planned tracks, then picks each race's lap
	/// count from a target duration and that track's average lap time.
	/// </summary>
	public void GenerateCups( int championshipToGenerate )
	{
		if(debugOn){ print( "GameManager.GenerateCups("+championshipToGenerate+")" ); }
		if(debugVerbose){ print( "cupsGenerated: "+cupsGenerated ); }
		
		// The guard counts calls, not championships, so after four calls any further request
		// returns here, even for an index not yet generated.
		if( cupsGenerated >= numChampionships ) { return; }
		
		if(debugVerbose){ print( "GameManager.GenerateCups()... Passed return" ); }
		
		// bounds for race duration
		float minimumTime = 60.0f;
		// The target race length runs from 60 seconds for early races to 150 seconds once the
		// difficulty bracket reaches 1, before the small per-race offset is added.
		float maximumTime = 150.0f;
		
		// average lap time in seconds per track
		float[] averageLapTimesHardLevel = new float[]{14.39f, 22.83f, 28.79f, 16.07f, 22.51f, 16.29f, 29.96f, 21.24f, 16.86f, 17.72f, 28.79f, 20.68f, 16.28f, 17.52f, 14.32f, 18.09f, 15.73f, 18.78f, 39.27f, 32.79f, 22.09f, 20.00f, 20.00f, 20.00f, 20.00f, 20.00f };
		// One entry per day and night track pair, so track t reads index (t-1)/2: tracks 1 and 2
		// read index 0, and tracks 3 and 4 read index 1. Hard-level times are used early and
		// normal-level times late.
		float[] averageLapTimesNormalLevel = new float[]{9.96f, 17.05f, 20.02f, 10.30f, 15.30f, 11.26f, 19.18f, 15.11f, 10.71f, 12.30f, 20.02f, 16.42f, 13.21f, 14.13f, 11.63f, 10.91f, 9.87f, 12.14f, 27.58f, 20.36f, 15.13f, 15.0f, 15.0f, 15.0f, 15.0f, 15.0f };
		
		// determine the amount of cup pages in the selected championship
		totalCupPages[championshipToGenerate] = cupSelectionPageNames[championshipToGenerate].Length;
		
		// determine the amount of races in the championship
		int totalRaces = 0;
		int i = 0;
		
		
		// Sums the cup sizes for this championship, which gives 120 for championship 0.
		for( i = 0; i < racesInCup[championshipToGenerate].Length; i++ )
		{ totalRaces += racesInCup[championshipToGenerate][i]; }
		
		if(debugVerbose) { print( "totalRaces: "+totalRaces ); }
		print( "championshipToGenerate: "+championshipToGenerate+"   totalRaces: "+totalRaces );
		
		// Sized to the race total. The fill loop below writes four blocks of
		// raceDistribution[c][k] entries for each k until the total is reached.
		tempRaceContainer = new int[ totalRaces ];
		cupRaceLaps_VisibleInEditor = new int[ totalRaces ];
		
		int r = 0;
		
		// races per track pair for each championship
		int[][] raceDistribution = new int[][]{
				new int[]{4,2,2, 3,3,4, 2,3,4,3, 1}, 
				new int[]{2,1,1,1, 2,2,1, 2,2,2,1, 2, 2, 2, 2}, 
				new int[]{1,1,1,1, 2,1,1, 2,1,1,1, 2, 1, 1, 1, 0, 0, 2,2,2,2}, 
				new int[]{1,1,1,1, 2,1,1, 2,1,1,1, 2, 1, 1, 1, 0, 0, 2,2,2,2}
				};
			
		int k = 0;
		i = 0;
		
		// For championship 0, k = 0 with a count of 4 writes 1 four times, -1 four times, 2 four
		// times and -2 four times, 16 entries in all. k = 1 with a count of 2 then writes 3, 3,
		// -3, -3, 4, 4, -4, -4. Pair k covers level indexes 2k+1 and 2k+2, and negative values are
		// the reversed runs.
		while( i < totalRaces )
		{
			for( r = 0; r < raceDistribution[championshipToGenerate][k]; r++ )
			{
				tempRaceContainer[i] = ( k * 2 ) + 1;
				i++;
			}
			
			// inverse
			for( r = 0; r < raceDistribution[championshipToGenerate][k]; r++ )
			{
				tempRaceContainer[i] = ( ( k * 2 ) + 1 ) * -1;
				i++;
			}
			
			// next track
			for( r = 0; r < raceDistribution[championshipToGenerate][k]; r++ )
			{
				tempRaceContainer[i] = ( k * 2 ) + 2;
				i++;
			}
			
			// inverse
			for( r = 0; r < raceDistribution[championshipToGenerate][k]; r++ )
			{
				tempRaceContainer[i] = ( ( k * 2 ) + 2 ) * -1;
				i++;
			}
			
			k++;
		}
		
		// now scrub! tracks already listed that have planned races
		for( i = 0; i < totalRaces; i++ )
		{ 
			// For each planned race, the first entry with the same track and direction is set to
			// 0, so each planned race uses up one entry of the list.
			if( cupTrack[championshipToGenerate][i] != 0 )
			{
				for( r = 0; r < totalRaces; r++ )
				{
					if( tempRaceContainer[r] == cupTrack[championshipToGenerate][i] )
					{
						// clean! not needed any more
						tempRaceContainer[r] = 0;
						// Stopping at the first match keeps one planned race from clearing more
						// than one entry.
						break;
					}
				}
			}
		}
		
		if(debugVerbose){ print("races listed"); }
		
		Random.seed = -570331738;
		print("   seed set");
		
		for( i = 0; i < totalRaces; i++ )
		{
			// A 0 in cupTrack leaves track at 0, and (0-1)/2 truncates to 0 in C#, so such a race
			// uses the first pair's lap times.
			int track = 0;
			if( cupTrack[championshipToGenerate][i] != 0 ) { track = Mathf.Abs( cupTrack[championshipToGenerate][i] ); }
			
			// calculate difficulty bracket
			float clamp = Mathf.Min( (i-8) / 104.0f, 1.0f );
			
			// calculate race duration
			int raceLength = i%4;
			
			// offset the duration of the race
			float timeCalc = Mathf.Lerp( minimumTime, maximumTime, clamp ) + (raceLength*(clamp+1)*5.0f);
			
			// calculate the amount of laps
			float lapTime = Mathf.Lerp( averageLapTimesHardLevel[(track-1)/2], averageLapTimesNormalLevel[(track-1)/2], clamp );
			// Counts up to the smallest lap count whose total time reaches timeCalc. For race 0 of
			// championship 0, clamp is -8/104, which Mathf.Lerp treats as 0, so timeCalc is 60.
			// Track 7 reads index 3 with a lap time of 16.07, and 4 laps (64.28 s) is the first
			// count to reach 60. The offset term uses clamp without clamping, so race 1 adds about
			// 4.7 seconds, while at race 115 it adds 3 x 2 x 5 = 30, giving 180.
			cupRaceLaps_VisibleInEditor[i] = 0;
			while( (cupRaceLaps_VisibleInEditor[i]*lapTime) < timeCalc )
			{ cupRaceLaps_VisibleInEditor[i]++; }
		}		

		if(debugVerbose){ print( "List generated with seed: "+Random.seed ); }
		
		// save these settings
		cupRaceLaps[championshipToGenerate] = new int[totalRaces];
		cupRacePrize[championshipToGenerate] = new int[totalRaces];
		
		for( i = 0; i < totalRaces; i++ )
		{ 
			cupRaceLaps[championshipToGenerate][i] = cupRaceLaps_VisibleInEditor[i]; 
			// For example, race 5 pays 100 + 25 + 25 = 150, and race 119 pays 100 + 75 + 29 x 25 =
			// 900.
			cupRacePrize[championshipToGenerate][i] = 100 + (i%4)*25 + (i/4)*25; 
		}
		
		if(debugOn){ print( "Processing completed" );}
		
		
		// Counted only when a call reaches the end, after both tables are written.
		cupsGenerated++;
		
		// Reseeds from the clock so later Random calls, such as the AI car picks in GenerateCars,
		// do not repeat from one run to the next.
		Random.seed = (int)System.DateTime.Now.Ticks;
	}
	
	
	
	/// <summary>
	/// Allows automatic rotation between the landscape orientations only, because both portrait
	/// options are switched off before AutoRotation is set.
	/// </summary>
	public virtual void PollOrientation()
	{
		Screen.autorotateToPortrait = false;            
    	Screen.autorotateToPortraitUpsideDown = false;
        Screen.orientation = ScreenOrientation.AutoRotation;
	}
	
	/// <summary>
	/// Loads a sprite from Resources/TrackArt by TrackArt index. The index is clamped to the table,
	/// so an out-of-range value shows the first or last track, and Resources.Load gives null if the
	/// asset is absent.
	/// </summary>
	public static Sprite GetTrackArt( int index )
	{
		index = Mathf.Clamp( index, 0, TrackArt.Length - 1 );
		return (Sprite) Resources.Load( "TrackArt/" + TrackArt[index], typeof(Sprite) );
	}
	
	/// <summary>
	/// Same as GetTrackArt but loads from the TrackArtSmall folder.
	/// </summary>
	public static Sprite GetSmallTrackArt( int index )
	{
		index = Mathf.Clamp( index, 0, TrackArt.Length - 1 );
		return (Sprite) Resources.Load( "TrackArtSmall/" + TrackArt[index], typeof(Sprite) );
	}

	// Use this for initialization
	public virtual void Awake () {
		// Every instance runs the device and price setup up to the singleton check. Only the first
		// then generates cups, loads settings and saved progress, builds the per-car arrays and
		// works out unlocks. GenerateCups must run before the progress arrays are sized, since it
		// sets totalCupPages.
		PollOrientation();
		if(debugOn) print ("GameManager.Awake()");
		
		// Only ever writes 1. A device that is not HD leaves any value stored earlier as it is.
		if( isHD ){ PlayerPrefs.SetInt("deviceModeHD",1); }
		
		// Creates the generated identifier once and keeps it on later runs.
		if(!PlayerPrefs.HasKey("mmr_generated_id")) 
		{
			PlayerPrefs.SetString("mmr_generated_id", System.Guid.NewGuid().ToString());
		}
		
		// Records the device model the first time only.
		if(!PlayerPrefs.HasKey("systemDevice")) 
		{
			PlayerPrefs.SetString("systemDevice", SystemInfo.deviceModel);
		}
		
		
		if( Screen.dpi > 0 ) 
		{
			// Diagonal pixels divided by dots per inch gives the diagonal in inches. For example,
			// 1920 x 1080 at 400 dpi is about 2203 / 400, or 5.5 inches.
			screenPhysicalSize = Mathf.Sqrt( Screen.width*Screen.width + Screen.height*Screen.height ) / Screen.dpi;
			print ("-------------------------------------                      screen dpi detected - screenPhysicalSize set to " + screenPhysicalSize + " inches");
		}
		else 
		{
			print ("-------------------------------------                      screen dpi not available - screenPhysicalSize set to smartphone default (" + screenPhysicalSize + " inches)");
		}
		
		
		// This runs before the singleton check, so it runs for every GameManager that wakes. The
		// prices are halved once a run, as the table is built anew each run, and -1 prices are
		// left as they are.
		if( !hasStore )
		{
			// we'll effectively revive the older prices
			for( int i = 0; i < carPurchasePrice.Length; i++ )
			{
				// For example, 30000 becomes 15000 and 15000 becomes 7500, while free cars stay at
				// 0.
				int cPP = carPurchasePrice[i];
				if( cPP != -1 && !pricesHalved )
				{ carPurchasePrice[i] = cPP / 2; }
			}
			
			// Winnings are doubled in the same step that prices are halved.
			GameStateAssistant.SetWinningsMultiplier(2.0f, false);
			pricesHalved = true;
		}
		
		if( isPC ) { levelFileName[0] = "MainMenu_EZGui-PC"; }
		
		// _PC scenes replace levels 1, 2, 9, 10, 19 and 20, the day and night scenes of three
		// tracks.
		if( isPC ) 
		{ 
			levelFileName[1] = "Track1_PC";
			levelFileName[2] = "Track1_Night_PC";
			levelFileName[19] = "Track11_PC";
			levelFileName[20] = "Track11_Night_PC";
			levelFileName[9] = "Track5_PC";
			levelFileName[10] = "Track5_Night_PC";			
		}
		
		
		// A manager already exists, so this copy removes its GameObject. Static values written
		// above this point stay in effect.
		if( Script__GameManager )
		{ Destroy( this.gameObject ); }
		else
		{
			Script__GameManager = this;
			
			// Keeps this manager across scene loads, so the static state it fills and its
			// OnLevelWasLoaded handler carry on.
			DontDestroyOnLoad( this );
			
			// Four here, one per row of totalCupPages. Every per-championship table above is
			// indexed up to this count.
			numChampionships = totalCupPages.Length;
			
			
			// Generate cup ONCE
			if( cupsGenerated < numChampionships )
			{
				for( int n = 0; n < numChampionships; n++)
				{ GenerateCups( n ); }
			}
			
			
			// Copies inspector test and force flags into statics so static methods can read them.
			TEST_BalanceTestMode = TEST_MODE;
			FORCE_KeyboardControl = FORCE_KEYBOARDCONTROL;
			FORCE_EditorTouchControl = false;
			
			if( TEST_FULLUPGRADES ) { TEST_UpgradeLevel = 5; }
			else { TEST_UpgradeLevel = 0; }
			
			if(FORCE_REVERSERACES) { race_Reverse = true; }
			
			// Reads the saved scheme with a default of 1, and writes that default back when the
			// key is missing so later reads find it.
			user_settings_ControlScheme = PlayerPrefs.GetInt("controlScheme", 1);
			if(!PlayerPrefs.HasKey("controlScheme"))
			{ PlayerPrefs.SetInt("controlScheme", 1); user_settings_ControlScheme = 1; }
			
			if( isPC ) { user_settings_ControlScheme = 1; }
			
			// These overloads without arguments only reload values from prefs. They do not touch
			// the camera audio the way SetAudio(int) does.
			SetShake();
			SetAudio();
			user_settings_ControlFlip = (PlayerPrefs.GetInt("controlRight",0) == 1);
			user_settings_ControlAutoAccelerate = (PlayerPrefs.GetInt("controlAutoAccel",1) == 1);
			
			if(!PlayerPrefs.HasKey("controlRight")) { PlayerPrefs.SetInt("controlRight",0); }
			if(!PlayerPrefs.HasKey("controlAutoAccel")) { PlayerPrefs.SetInt("controlAutoAccel",1); }
			
			
			// Copies the inspector arrays into static arrays, so static code can reach the car
			// prefabs, pickup prefabs and sounds.
			carPrefabObjects = new Rigidbody[carPrefabs.Length];
			for( int p = 0; p < carPrefabObjects.Length; p++ ) { carPrefabObjects[p] = carPrefabs[p]; }
			
			pickupPrefab = new GameObject[pickupPrefabList.Length];
			for( int p = 0; p < pickupPrefab.Length; p++ ) { pickupPrefab[p] = pickupPrefabList[p]; }
			
			pickupSound = new AudioClip[pickupSoundList.Length];
			for( int p = 0; p < pickupSound.Length; p++ ) { pickupSound[p] = pickupSoundList[p]; }
		
			// Slots are reset here with id -1 and car type and skin 0, and initGame resets them
			// again before each race.
			MPplayer = new Player[Consts.MAX_NUM_CARS];	
			race_PlayerStartPosition = new int[Consts.MAX_NUM_CARS];
			race_PlayerInFinishedPosition = new int[Consts.MAX_NUM_CARS];
			race_PlayerRaceTime = new float[Consts.MAX_NUM_CARS];
			race_PlayerBestLapTime = new float[Consts.MAX_NUM_CARS];
			
			for( int i = 0; i < Consts.MAX_NUM_CARS; i++ ) 
			{
				MPplayer[i].id = -1;
				MPplayer[i].carType = 0;
				MPplayer[i].carSkin = 0;
				race_PlayerStartPosition[i] = i + 1;
				
				race_PlayerInFinishedPosition[i] = -1;
				race_PlayerRaceTime[i] = 0;
				// 599 seconds serves as the value for no lap yet, so any real lap is lower.
				race_PlayerBestLapTime[i] = 599.0f;
			}
			
			lapMarkerTransform = new Transform[13];
			
			// career progress, check which races are completed
			
			for( int n = 0; n < numChampionships; n++)
			{
				// Four progress entries per cup page: 120, 92, 104 and 80 for the four
				// championships.
				cupRaceProgress[n] = new int[4*totalCupPages[n]];
				cupRaceProgressNewRank[n] = new int[4*totalCupPages[n]];
			
				// These prefs do not depend on n, so each pass reads the same selection. A missing
				// key is first written as 0.
				if(!PlayerPrefs.HasKey("currentlySelectedChampionship")) { PlayerPrefs.SetInt("currentlySelectedChampionship", 0); }
				cupCurrentChampionship = PlayerPrefs.GetInt("currentlySelectedChampionship");
			
				if(!PlayerPrefs.HasKey("currentlySelectedCupPage")) { PlayerPrefs.SetInt("currentlySelectedCupPage", 0); }
				currentlySelectedCupPage = PlayerPrefs.GetInt("currentlySelectedCupPage");
				// This sits inside the championship loop, so with the flag on, the unlock and the
				// save run once per championship.
				if(FORCE_UNLOCKALLCARS)
				{
					for( int j = 0; j < carDisplayName.Length; j++ )
					{ GameStateAssistant.UnlockCar(carDisplayName[j]+"_unlocked", false); }
					UserAssistant.Save(null);
				}
				
				global_UNLOCKALLCARS = FORCE_UNLOCKALLCARS;
				
				// Saved progress for championship n. An empty array means nothing was saved;
				// otherwise the saved array replaces the freshly sized one, whatever its length.
				int[] cupRaceProgressFromDataStore = GameStateAssistant.GetProgress(n);
				
				if( cupRaceProgressFromDataStore.Length == 0 )
				{
					// no saved progress: only the first race starts unlocked
					int appliedRank = 9;
					
					// for every cup stage
					for( int j = 0; j < racesInCup[n].Length; j++ )
					{
						// for every race in that cup
						for( int i = 0; i < racesInCup[n][j]; i++ )
						{
							// Only index 0 gets 9, which marks the first race as open but not
							// finished. Every other entry stays 0.
							cupRaceProgress[n][j] = j != 0 ? 0 : appliedRank;
						}
					}
				}
				else
				{
					cupRaceProgress[n] = cupRaceProgressFromDataStore;
				}
				
				
				
				// Scan state: raceBlock counts open races since the last cup change, prevRaceBlock
				// counts finished ones, and firstRaceInHighestUnlockedCup tracks where the current
				// cup starts in the progress array.
				int raceBlock = 0;
				int prevRaceBlock = 0;
				
				highestUnlockedCup[n] = 0;
				int firstRaceInHighestUnlockedCup = 0;
				
				if(debugVerbose){ print( "highestUnlockedCup = "+highestUnlockedCup[n]+"   racesInCup = "+racesInCup[n][highestUnlockedCup[n]]+"   firstRaceInHighestUnlockedCup = "+firstRaceInHighestUnlockedCup ); }
				
				// for all races
				for(int i = 0; i < cupRaceProgress[n].Length; i++ )
				{
					// if a race is unlocked or complete
					if( cupRaceProgress[n][i] > 0 ) 
					{
						raceBlock++;
						
						// Values 1 to 3 are finished. A 9 is only open, so it adds to raceBlock
						// but not to prevRaceBlock.
						if( cupRaceProgress[n][i]  < 4 ) { prevRaceBlock++; }
						
						// if a cup is complete
						if( prevRaceBlock >= racesInCup[n][highestUnlockedCup[n]] )
						{
							
							// Example for championship 0 with progress 2, 1, 9, 0 and so on. Race
							// 0 fills cup 0, which holds one race, so the scan moves to cup 1
							// starting at 1. Race 1 fills cup 1, so it moves to cup 2 starting at
							// 2. Race 2 only counts as open, giving cup 2, start 2 and page 1/4 =
							// 0.
							prevRaceBlock -= racesInCup[n][highestUnlockedCup[n]];
							firstRaceInHighestUnlockedCup += racesInCup[n][highestUnlockedCup[n]];
							
							highestUnlockedCup[n]++;
							raceBlock = 0;
							
							// do a full reset
							if( highestUnlockedCup[n] >= racesInCup[n].Length )
							{
								// Past the last cup, the scan stays on the last cup, points at its
								// races at the end of the list, and counts them all as open and
								// finished.
								highestUnlockedCup[n]--;
								firstRaceInHighestUnlockedCup = cupTrack[n].Length - racesInCup[n][highestUnlockedCup[n]];
								raceBlock = racesInCup[n][highestUnlockedCup[n]];
								
								prevRaceBlock = racesInCup[n][highestUnlockedCup[n]];
							}
							print( "championship: "+n+"   highestUnlockedCup = "+highestUnlockedCup[n]+"   racesInCup = "+racesInCup[n][highestUnlockedCup[n]]+"   firstRaceInHighestUnlockedCup = "+firstRaceInHighestUnlockedCup );
						}
						
						// keep the highest race rank value as the championship trophy
						if( cupRaceProgress[n][i] > championshipTrophy[n] )
						{ championshipTrophy[n] = cupRaceProgress[n][i]; }
					}
				}
				
				// this gives me a start position for which cup page to launch on
				highestUnlockedCupPage[n] = raceBlock/4;
				
				if(debugVerbose){ print( "   highestUnlockedCup[" + n + "] = " + highestUnlockedCup[n] ); }
				if(debugVerbose){ print( "   firstRaceInHighestUnlockedCup = " + firstRaceInHighestUnlockedCup ); }
				
				// count the completed races in the highest unlocked cup
				for (int k = 0 ; k < racesInCup[n][highestUnlockedCup[n]] ; k++)
				{
					// Counts only finished values, 1 to 3, within the highest unlocked cup's slice
					// of the progress array.
					if( cupRaceProgress[n][firstRaceInHighestUnlockedCup+k] > 0 && cupRaceProgress[n][firstRaceInHighestUnlockedCup+k]<4 )
					{ racesCompletedInCurrentCup[n]++; }
				}
				
				if(debugVerbose){ print( "   racesCompletedInCurrentCup = " + racesCompletedInCurrentCup[n] ); }
			}
			
			// Reads the username here, so it is set before any race setup.
			GetUsername();
				
			
			
			quickraceTrackLocked = new bool[levelDisplayName.Length-1];		// -1 to lose the mainmenu track!
			
			
			
			// unlocked quickrace tracks are based off the switched on cup tracks
			for(int j = 0; j < quickraceTrackLocked.Length; j++ )
			{ quickraceTrackLocked[j] = true; }
			
			// Each open or finished race opens the level of its planned track at quick race index
			// |track| - 1, so a track of -7 opens index 6. Races in championship 3 count only once
			// its anniversary unlock is held.
			for( int n = 0; n < numChampionships; n++)
			{
				if(n == 3 && !GameStateAssistant.IsChampionshipUnlocked("anniversary")) { continue; }
				
				for (int j = 0 ; j < cupRaceProgress[n].Length ; j++)
				{
					if( cupRaceProgress[n][j] > 0 ) { quickraceTrackLocked[Mathf.Abs(cupTrack[n][j])-1] = false; }
				}
			}
			
			// Indexes 0 and 6 are always open: Island (Day) and Tarmac (Day) in levelDisplayName,
			// offset by one.
			quickraceTrackLocked[0] = false;
			quickraceTrackLocked[6] = false;

			
			
			// A user account flag that opens every quick race track, whatever the career progress.
			if( UserAssistant.User.UnlockQuickRace == 1 )
			{
				for(int x = 0; x < quickraceTrackLocked.Length; x++)
    			{ quickraceTrackLocked[x] = false; }
			}
			
			
			// Indexed by level without the main menu. A lap best with no saved value reads as
			// 599.99.
			bestQRLapTimeForTrack = new float[levelFileName.Length-1];
			bestQRRaceTimeForTrack = new float[levelFileName.Length-1];
			for(int j = 0; j < levelFileName.Length-1; j++)
			{ 
				bestQRLapTimeForTrack[j] = PlayerPrefs.GetFloat("bestQRLapTimeForTrack"+j, 599.99f);
				bestQRRaceTimeForTrack[j] = 599.99f;
			}

			
			device_UIResolutionMultiplier = 1.0f;
			device_LabelFontStyle = LabelFontStyle;
			device_ButtonFontStyle = ButtonFontStyle;
			device_LabelFontStyle.font = iPhone3Font;
			device_ButtonFontStyle.font = iPhone3Font;
			// Screens at least 960 pixels wide halve the UI multiplier and use the second font.
			// Narrower screens keep 1.0 and the first font.
			if( Screen.width >= 960 )		// retina display
			{ 
				device_UIResolutionMultiplier = 0.5f;
				device_LabelFontStyle.font = iPhone4Font;
				device_ButtonFontStyle.font = iPhone4Font;
			}
			
			
			// settings controls
			if( PlayerPrefs.GetInt("soundSlider") <= 0.0f ) { user_settings_SoundOn = false; }
			else { user_settings_SoundOn = true; }
			
			user_settings_SoundVolume = PlayerPrefs.GetFloat("soundVolume",1.0f);
			

			// Searched by name in the scene loaded when the manager wakes.
			LoadingScreenControllerObject = GameObject.Find("LoadingScreen");
			if( LoadingScreenControllerObject )
			{ Script__LoadingScreenController = (LoadingScreenController) LoadingScreenControllerObject.GetComponent(typeof(LoadingScreenController)); }
		}
	}
	
	
	/// <summary>
	/// Unity calls this after each scene load, and since it returns IEnumerator it runs as a
	/// coroutine. It counts a play of the scene, waits, then hides the loading screen and removes
	/// the title overlay.
	/// </summary>
	public virtual IEnumerator OnLevelWasLoaded( int level ) {
		
		// Marks the load as handled, so Start returns before its remaining logs.
		handlingLoadingScreen = true;
		
		AudioListener.volume = 1.0f;
		
		var useScene = Application.loadedLevelName;
		
		// keep track of how many times each map has been played
		int timesPlayed;
		
		// The key joins the scene name and the game mode's enum name, so each scene keeps a
		// separate count per mode, such as Track3 played in quickRace.
		timesPlayed = PlayerPrefs.GetInt(string.Empty+Application.loadedLevelName+string.Empty+game_Mode,0);
		timesPlayed++;
		
		PlayerPrefs.SetInt(string.Empty+Application.loadedLevelName+string.Empty+game_Mode,timesPlayed);
		
		
		// Waits 1.5 s when the menu is jumping to quick race track select, 0.95 s for career cup
		// select and 0.5 s otherwise before the loading screen goes.
		if( mainMenu_LaunchAtQuickRaceTrackSelect )
		{ yield return new WaitForSeconds(1.5f); }
		else if( mainMenu_LaunchAtCareerCupSelect )
		{ yield return new WaitForSeconds(0.95f); }
		else
		{ yield return new WaitForSeconds(0.5f); }
		
		// Track_Empty is the scene QuitToMenuMP loads, and the loading screen is left showing
		// there.
		if( Script__LoadingScreenController && useScene != "Track_Empty" ) { hideLoadingScreen(); }
		
		if( TitleOverlay.GetInstance () != null ) { TitleOverlay.GetInstance().Remove(); }
	}
	

	public virtual void Start () 
	{
		Debug.Log("Start1");
		if(handlingLoadingScreen) return;
		Debug.Log("Start2");
		Debug.Log("Start3");
	}
	
	/// <summary>
	/// Takes the SocialKit alias, and an empty one falls back to Player, the value initGame checks
	/// before it retries this lookup.
	/// </summary>
	public virtual void GetUsername()
	{
		if(debugOn) print( "attempting to get username from SocialKit..." );
		localPlayerUsername = SocialKit.playerAlias;
		if( localPlayerUsername == string.Empty ) { localPlayerUsername = "Player"; }
		if(debugOn) print( "...ended up with: "+localPlayerUsername );
	}
	
	/// <summary>
	/// Shows the loading screen without art and then waits one second. The wait only happens when
	/// the caller runs this through StartCoroutine.
	/// </summary>
	public virtual IEnumerator showMultiplayerLoadingScreen()
	{
		showLoadingScreen(0);
		yield return new WaitForSeconds(1.0f);
	}
	
	/// <summary>
	/// track is a level index, with 0 for none. It is reduced by one to index TrackArt, so track 3
	/// shows Track_02_Desert_Day, the art for levelFileName[3], which is Track2. Zero or less shows
	/// the screen without art.
	/// </summary>
	public static void showLoadingScreen( int track )
	{ 
		track--;
		if( track >= 0 ) { Loader.SetDisplay(true, false, TrackArt[track], null); }
		else { Loader.SetDisplay(true, false); }
	}
	
	/// <summary>
	/// Uses the same track mapping as showLoadingScreen, but passes true as the second SetDisplay
	/// argument.
	/// </summary>
	public static void fadeLoadingScreen( int track )
	{ 
		track--;
		if( track >= 0 ) { Loader.SetDisplay(true, true, TrackArt[track], null); }
		else { Loader.SetDisplay(true, true); }
	}
	
	
	/// <summary>
	/// Fades the loading controller found in Awake, if there is one, then turns off the Loader
	/// display if it has been spawned. Script__GameManager must already be set.
	/// </summary>
	public static void hideLoadingScreen() { 
		
		if( Script__GameManager.Script__LoadingScreenController )
		{
			if(debugOn) print( "hideLoadingScreen()" );
			Script__GameManager.Script__LoadingScreenController.fadeOut();	
		}
		
		if( Loader.IsSpawned() )
		{ Loader.SetDisplay(false, true); }
	}
	
	
	// restart the current multiplayer race with the same settings
	public static void ResetMPGame()
	{
		// Turns race_Track back into the signed form initGame expects, negative for a reversed
		// race.
		int TTrack = race_Track;
		if( race_Reverse ) { TTrack = -TTrack; }
		
		for (int i = 0; i < race_NumPlayers; i++) 
		{ MPplayer[i].Reset(); }
		
		// Players and total cars are both race_NumPlayers, and wins are kept because resetWins is
		// false.
		initGame(gameMode.multiplayer, TTrack, race_NumLaps, race_NumPlayers, race_NumPlayers, false );
	}


    /// <summary>
    /// Shows the loading screen without art and loads Track_Empty, where OnLevelWasLoaded leaves
    /// that screen up.
    /// </summary>
    public static void QuitToMenuMP()
    {
        showLoadingScreen(0);
        Application.LoadLevel("Track_Empty");
    }
		
	/// <summary>
	/// Sets up a multiplayer race from lobby settings: signed track, laps, difficulty and the
	/// player descriptions in mpPlayers. Each entry fills the MPplayer slot at its position in the
	/// list, then initGame runs with the field size set to the list length and wins kept.
	/// </summary>
	public static void InitialiseMPGameToLaunch( int raceSettingsTrack, int raceSettingsNumLaps, int raceSettingsDifficulty, UnityScript.Lang.Array mpPlayers )
    {
		
		game_Mode = gameMode.multiplayer;
		
		race_Track = Mathf.Abs( raceSettingsTrack );
		race_Reverse = false;
		
		if( raceSettingsTrack < 0 ) { race_Reverse = true; }
		
		race_NumLaps = raceSettingsNumLaps;
		race_NumPlayers = mpPlayers.length;
		race_NumCars = mpPlayers.length;
		
		// save here until hosting client loaded
		mpRaceDifficultyReplay = raceSettingsDifficulty;
		
		// bot skill dependant on race skill
		int botSkill = Mathf.FloorToInt( raceSettingsDifficulty * 2.5f );
		
		// multiplayer: initialise players and data
		int i = 0;
		
		// botSkill is floor(difficulty x 2.5), so 1 gives 2, 2 gives 5 and 3 gives 7. An entry
		// that is not a NetworkPlayerDesc reaches Init as null through the as cast.
		foreach( object o in mpPlayers )
	 	{ 
			NetworkPlayerDesc p = o as NetworkPlayerDesc;
			
			MPplayer[i].Init(p, botSkill, i); 
			i++;
		}
		
		initGame(gameMode.multiplayer, raceSettingsTrack, race_NumLaps, race_NumPlayers, mpPlayers.length, false );
    }
	
	// this function is for matchmaking games
	// I don't want to "initGame" fully because it will break match making
	public static void initisaliseGameState( gameMode setGameMode, int setTrack, int setLaps, int setPlayers )
	{
		// Writes only the mode, the server flag and the race fields. Player slots, timings and AI
		// cars are left as they are, which is what matchmaking needs. Outside multiplayer the
		// local device counts as the server.
		game_Mode = setGameMode;
		
		if( game_Mode == gameMode.multiplayer ) 
		{ 
			if( Network.peerType == NetworkPeerType.Server ) { game_LocalDeviceIsServer = true; }
			else { game_LocalDeviceIsServer = false; }
		}
		else { game_LocalDeviceIsServer = true; }
		
		race_Track = Mathf.Abs( setTrack );
		race_Reverse = false;
		
		if( setTrack < 0 ) { race_Reverse = true; }
		
		race_NumLaps = setLaps;
		race_NumPlayers = setPlayers;
		race_NumCars = setPlayers;
	}
	
	// when a player finds a match, a bunch of information need to 
	// be organised and bootstrapped together
	// CAREER AND QUICKRACE SINGLE PLAYER USES THIS
	public static void initGame( gameMode setGameMode, int setTrack, int setLaps, int setPlayers, int setTotalCars, bool resetWins )
    {
		// Sets the race fields from the arguments, resets the per-car timing arrays, applies test
		// settings, fills the field through GenerateCars, then sets career cash pickup levels.
		// Awake must already have built MPplayer and the static arrays and set
		// Script__GameManager.
		print( "GameManager.initGame()" );
		
        game_Mode = setGameMode;

		race_NumPlayers = setPlayers;     

		race_Track = Mathf.Abs( setTrack );
		race_Reverse = false;
		
		if( setTrack < 0 ) { race_Reverse = true; }
		
		// testing only
		if(Script__GameManager.FORCE_REVERSERACES) { race_Reverse = true; }
		
		race_NumLaps = setLaps;
		race_NumCars = setTotalCars;
		
		cupRaceBestPlaceThisSession = 9;    //9 = worst
		
		int i = 0;

		for (i = 0; i < Consts.MAX_NUM_CARS; i++) 
		{
			// In multiplayer the slots keep the player data written by Init or setPlayer. Other
			// modes clear them here before GenerateCars fills them again.
			if( game_Mode != gameMode.multiplayer ) 
			{
				MPplayer[i].id = -1;
				MPplayer[i].carType = 0;
				MPplayer[i].carSkin = 0;
			}
			race_PlayerStartPosition[i] = i + 1;
			
			race_PlayerInFinishedPosition[i] = -1;
			race_PlayerRaceTime[i] = 0;
			race_PlayerBestLapTime[i] = 599.0f;
		}
		
		TEST_BalanceTestMode = Script__GameManager.TEST_MODE;
		
		
		if( Script__GameManager.TEST_FULLUPGRADES ) { TEST_UpgradeLevel = 5; }
		else { TEST_UpgradeLevel = 0; }
		
		// Balance test races use the inspector lap count with the player's car alone.
		if( TEST_BalanceTestMode ) {
			race_NumLaps = Script__GameManager.TEST_NUMLAPS;
			race_NumCars = 1;
		}
		
		print( "            race_NumLaps = "+race_NumLaps );
		
		if( resetWins ) {
			for (i = 0; i < Consts.MAX_NUM_CARS; i++) { MPplayer[i].wins = 0; }
		}

		if( localPlayerUsername == "Player" ) { Script__GameManager.GetUsername(); }

		// GenerateCars reads game_Mode, race_NumCars and the test fields set above, so it has to
		// come after them.
		Script__GameManager.GenerateCars();
		
		
		if( game_Mode == gameMode.career ) {
			
			pickupProbabilityList = new int[18];
			
			for(i = 0; i < 18; i++)
			{ pickupProbabilityList[i] = 0; }
			
			// cash pickup levels rise with career progress
			var table = new int[]{0,0,0,
					1,1,1,1,
					2,2,2,2,2,
					3,3,3 };
			
			// Maps the current race to a start position in the 15-entry table, capped at 9 so that
			// start + 5 stays inside it. Race 50 gives floor(4.5) = 4 and levels 1, 1, 1, 2, 2, 2.
			// Race 100 or later gives 9 and levels 2, 2, 2, 3, 3, 3.
			var curRaceFake = Mathf.Min(Mathf.FloorToInt(9.0f*cupCurrentRace[cupCurrentChampionship]/100.0f),9);
			
			// Six of the 18 slots, every third one from slot 2, are set, and the rest stay 0.
			pickupProbabilityList[2] = table[curRaceFake];
			pickupProbabilityList[5] = table[curRaceFake+1];
			pickupProbabilityList[8] = table[curRaceFake+2];
			pickupProbabilityList[11] = table[curRaceFake+3];
			pickupProbabilityList[14] = table[curRaceFake+4];
			pickupProbabilityList[17] = table[curRaceFake+5];
			
			print( "   cash pickup levels set: "+pickupProbabilityList[2]+", "+pickupProbabilityList[5]+", "+pickupProbabilityList[8]+", "+pickupProbabilityList[11]+", "+pickupProbabilityList[14]+", "+pickupProbabilityList[17] );
			
			// Cash totals start from zero for each career race.
			cupRaceCash = 0;
			cupPickupCash = 0;
		}
		else {
			pickupProbabilityList = new int[1];
			pickupProbabilityList[0] = 0;	// banana			
		}

	}
	
	/// <summary>
	/// Fills MPplayer slot 0 with the local car and slots 1 to race_NumCars-1 with AI cars for
	/// quick race or career; other modes change nothing here. Types are chosen by weighted retries,
	/// and a type's weight falls after each pick so the field spreads out. A second pass then
	/// changes skin or type until each car's code, type x 100 + skin, differs from every car before
	/// it.
	/// </summary>
	public virtual void GenerateCars()
	{
		int carSkinCap = 0;
		
		print( "GameManager.GenerateCars()" );
		
		// defaults to 4
		var MaxDefaultColours = 4;
		
		
		int numCarTypes = carPrefabObjects.Length;
		// An empty prefab list falls back to four car types.
		if( numCarTypes == 0 ) { numCarTypes = 4; }
			
		print( "*** initGame()   numCarTypes = "+numCarTypes );
		int[] carTypeProbability = new int[numCarTypes];						// probability of accepting 
		int[] carTypeNumberAllowed = new int[numCarTypes];						// number of cars of this type allowed to spawn
		bool foundCar = false;
		int carRandChoice = 0;
		int carProbabilityRand = 0;
		int[] carSelected = new int[Consts.MAX_NUM_CARS];
		bool duplicatesFound = true;
		int duplicatesFoundCarID = 0;
		int i = 0;
		
		
		print( "                 game_Mode = "+game_Mode );

        if( game_Mode == gameMode.quickRace ) {
			
			game_LocalDeviceIsServer = true;
			race_PlayerStartPosition[0] = 1;     
			// Balance test mode uses the inspector car, and otherwise the car type held by
			// localPlayer is used.
			if( TEST_BalanceTestMode ) { MPplayer[0].carType = (int) TEST_CAR; }
			else { MPplayer[0].carType = localPlayer.carType; }
			MPplayer[0].carSkin = PlayerPrefs.GetInt("QRSkinTemp",0);
			
			if( TEST_BalanceTestMode || TEST_UpgradeLevel > 0 ) {
				MPplayer[0].upgradeLevel_Tyres = 0;
				MPplayer[0].upgradeLevel_Accel = 0;
				MPplayer[0].upgradeLevel_Speed = 0;
				MPplayer[0].upgradeLevel_Nitro = 0;
				
				// breadth then depth
				int cycle = 0;
				// Raises one stat until it reaches its carNumUpgrades cap, then moves on in the
				// order tyres, nitro, accel, speed. A hatchback at level 5 takes 20 steps, 5 for
				// each stat. Once the fourth stat is full, any further steps change nothing.
				for( i = 0; i < TEST_UpgradeLevel*4; i++ )
				{
					int cycleDisplace = cycle;
					
					if(cycleDisplace == 0) {
						MPplayer[0].upgradeLevel_Tyres++;
						if(MPplayer[0].upgradeLevel_Tyres == carNumUpgrades[MPplayer[0].carType][0]) { cycle++; }
					}
					else if(cycleDisplace == 1) {
						MPplayer[0].upgradeLevel_Nitro++;
						if(MPplayer[0].upgradeLevel_Nitro == carNumUpgrades[MPplayer[0].carType][1]) { cycle++; }
					}
					else if(cycleDisplace == 2) {
						MPplayer[0].upgradeLevel_Accel++;
						if(MPplayer[0].upgradeLevel_Accel == carNumUpgrades[MPplayer[0].carType][2]) { cycle++; }
					}
					else if(cycleDisplace == 3) {
						MPplayer[0].upgradeLevel_Speed++;
						if(MPplayer[0].upgradeLevel_Speed == carNumUpgrades[MPplayer[0].carType][3]) { cycle++; }
					}
				}
				
				
			} else {
				// Without test settings the quick race player gets level 2 in every stat, the same
				// as the AI cars below.
				MPplayer[0].upgradeLevel_Tyres = 2;
				MPplayer[0].upgradeLevel_Accel = 2;
				MPplayer[0].upgradeLevel_Speed = 2;
				MPplayer[0].upgradeLevel_Nitro = 2;
			}
			
			MPplayer[0].username = localPlayerUsername;
			
			// Type 0 keeps a weight of 0 unless it is the player's type. The player's type then
			// gets 50 and every other type starts at 100.
			for (i = 1; i < numCarTypes; i = i + 1) { carTypeProbability[i] = 100; }
			carTypeProbability[MPplayer[0].carType] = 50;								// set carType for Client = 50% chance
			
			for(i = 1; i < race_NumCars; i = i + 1) {
				race_PlayerStartPosition[i] = i + 1;
				foundCar = false;
				while (!foundCar) {
					carRandChoice = Random.Range(0, numCarTypes);
					// Range(1, 100) returns 1 to 99, so a weight of 100 always passes, 50 passes
					// 49 times in 99, and 0 never passes.
					carProbabilityRand = Random.Range(1, 100);
					if ( carProbabilityRand < carTypeProbability[carRandChoice]) {
						// A car priced -1 only joins the field once it is unlocked.
						if( carPurchasePrice[carRandChoice] > -1 || GameStateAssistant.IsCarUnlocked(carDisplayName[carRandChoice]+"_unlocked") )
						{
							foundCar = true;
							
							// Each pick lowers the type's weight through 100, 50, 10, 1 and then
							// 0, so a fifth car of one type is never chosen.
							if( carTypeProbability[carRandChoice] == 100 ) { carTypeProbability[carRandChoice] = 50; }
							else if( carTypeProbability[carRandChoice] == 50 ) { carTypeProbability[carRandChoice] = 10; }
							else if( carTypeProbability[carRandChoice] == 10 ) { carTypeProbability[carRandChoice] = 1; }
							else { carTypeProbability[carRandChoice] = 0; }
						}
					}
				}

				MPplayer[i].carType = carRandChoice;			
				// Type 12 has one skin in carSkinCount, so it always uses skin 0.
				if ( MPplayer[i].carType == 12 ) { MPplayer[i].carSkin = 0; }
				else { MPplayer[i].carSkin = Random.Range(0, MaxDefaultColours); }
				MPplayer[i].upgradeLevel_Tyres = 2;
				MPplayer[i].upgradeLevel_Accel = 2;
				MPplayer[i].upgradeLevel_Speed = 2;
				MPplayer[i].upgradeLevel_Nitro = 2;
			}
			
			carSelected = new int[Consts.MAX_NUM_CARS];
			
			// The code is type x 100 + skin, so hatchback skin 2 is 2 and type 5 skin 1 is 501.
			carSelected[0] = MPplayer[0].carType*100 + MPplayer[0].carSkin;
			for(i = 1; i < race_NumCars; i = i + 1) {
				duplicatesFound = true;
				while(duplicatesFound) {
					duplicatesFound = false;
					duplicatesFoundCarID = MPplayer[i].carType * 100 + MPplayer[i].carSkin;
					for(int j = 0; j < i; j = j + 1) {
						if( duplicatesFoundCarID == carSelected[j] ) { duplicatesFound = true; }
					}
					if( duplicatesFound ) {
						// On a clash the skin goes up by one. Past skin 3, or past 0 for type 12,
						// it wraps to skin 0 of the next type, and past the last type it goes back
						// to type 0. For example, if the player is type 0 skin 2, an AI car with
						// type 0 skin 2 moves to skin 3, code 3.
						MPplayer[i].carSkin = MPplayer[i].carSkin + 1;
						if(MPplayer[i].carSkin > (MaxDefaultColours-1) || ((MPplayer[i].carType==12) && MPplayer[i].carSkin > 0)) {
							MPplayer[i].carSkin = 0;
							MPplayer[i].carType = MPplayer[i].carType + 1;
							if (MPplayer[i].carType > (numCarTypes-1)) { MPplayer[i].carType = 0; }
						}
					} else {
						carSelected[i] = duplicatesFoundCarID;
					}
				}
				// The driver name is taken only after the final skin and type are settled, so it
				// matches the car that will race.
				MPplayer[i].username = carDriverName[MPplayer[i].carSkin][MPplayer[i].carType];
			}

        } else if( game_Mode == gameMode.career ) {
			
			print( "game_Mode == gameMode.career" );
			
			// player
			game_LocalDeviceIsServer = true;
			race_PlayerStartPosition[0] = 1;
			MPplayer[0].carType = localPlayer.carType;
			// The saved skin is 1-based with a default of 1, so a missing key gives skin 0.
			MPplayer[0].carSkin = PlayerPrefs.GetInt("car_"+localPlayer.carType+"_presentSkin",1)-1;
			// Upgrade keys use the 1-based car number, such as car1Tires for type 0.
			MPplayer[0].upgradeLevel_Tyres = GameStateAssistant.GetCarUpgradeLevel("car"+(localPlayer.carType+1)+"Tires");
			MPplayer[0].upgradeLevel_Accel = GameStateAssistant.GetCarUpgradeLevel("car"+(localPlayer.carType+1)+"Accel");
			MPplayer[0].upgradeLevel_Speed = GameStateAssistant.GetCarUpgradeLevel("car"+(localPlayer.carType+1)+"Speed");
			MPplayer[0].upgradeLevel_Nitro = GameStateAssistant.GetCarUpgradeLevel("car"+(localPlayer.carType+1)+"Nitro");
			MPplayer[0].username = localPlayerUsername;
			
			// cup restrictions
			var carTypeString = cupAICarsAllowed[cupCurrentChampionship][cupCurrentRace[cupCurrentChampionship]%4][currentlySelectedCupPage];
			// In the allowance string, the first digit + 1 is the field size, and digit i+1 is how
			// many cars of type i may start. For example, 522220111100000000000 gives 6 cars, with
			// two each of types 0 to 3, none of type 4 and one each of types 5 to 8. Types past
			// the end of the string get 0.
			race_NumCars = int.Parse(carTypeString.Substring(0,1))+1;
			
			print("*** initGame()   race_NumCars = "+race_NumCars );
			
			int totalCarsAllowed = 0;
			
			for (i = 0; i < numCarTypes; i = i + 1) {
				if(i < carTypeString.Length-1) { carTypeNumberAllowed[i] = int.Parse(carTypeString.Substring(i+1,1)); }
				else { carTypeNumberAllowed[i] = 0; }
				
				// default bans
				if( carTypeNumberAllowed[i] == 0 ) { 
					// A type with no allowance gets weight 1 as a last resort. An allowed type
					// gets 10000, which Range(0, 10000) always passes on its first pick.
					carTypeProbability[i] = 1; 
					
					// Unlocked special types 4, 11, 12 and 15 are removed outright when the string
					// does not allow them.
					if( i == 4 && GameStateAssistant.IsCarUnlocked(carDisplayName[i]+"_unlocked") ) { carTypeProbability[i] = 0; }	
					else if(i == 11 && GameStateAssistant.IsCarUnlocked(carDisplayName[i]+"_unlocked") ) { carTypeProbability[i] = 0; }
					else if(i == 12 && GameStateAssistant.IsCarUnlocked(carDisplayName[i]+"_unlocked") ) { carTypeProbability[i] = 0; }
					else if(i == 15 && GameStateAssistant.IsCarUnlocked(carDisplayName[i]+"_unlocked") ) { carTypeProbability[i] = 0; }
				}
				else { carTypeProbability[i] = 10000; }			// give more than 100% to make a car dominant		
				
				// Even when allowed, an unlocked type 4 only appears in championship 0 on pages 3
				// to 5, type 11 in championship 0 on pages 10 to 12, and type 15 in championship 1
				// from page 16. An unlocked type 12 never appears.
				if(i == 4 && GameStateAssistant.IsCarUnlocked(carDisplayName[i]+"_unlocked") ) { if(cupCurrentChampionship != 0 || currentlySelectedCupPage <= 2 || currentlySelectedCupPage >= 6) { carTypeProbability[i] = 0; } }	
				else if( i == 11 && GameStateAssistant.IsCarUnlocked(carDisplayName[i]+"_unlocked") ) { if(cupCurrentChampionship != 0 || currentlySelectedCupPage <= 9 || currentlySelectedCupPage >= 13) { carTypeProbability[i] = 0; } }
				else if( i == 12 && GameStateAssistant.IsCarUnlocked(carDisplayName[i]+"_unlocked") ) { carTypeProbability[i] = 0; }	
				else if( i == 15 && GameStateAssistant.IsCarUnlocked(carDisplayName[i]+"_unlocked") ) { if(cupCurrentChampionship != 1 || currentlySelectedCupPage <= 15) { carTypeProbability[i] = 0; } }				
				
				print("   carTypeNumberAllowed["+i+"] = "+carTypeNumberAllowed[i]);
				
				totalCarsAllowed += carTypeNumberAllowed[i];
			}
			
			// local player
			if( carTypeProbability[MPplayer[0].carType] > 5000 ) { carTypeProbability[MPplayer[0].carType] = 5000; }
			
			
			// Just before this, the player's own type is capped at 5000, so its first AI copy is a
			// coin toss. If the allowances add up to fewer AI cars than the first digit asks for,
			// the field shrinks: an allowance total of 3 with a first digit of 5 gives 4 cars.
			if( totalCarsAllowed < race_NumCars-1 ) { race_NumCars = totalCarsAllowed+1; }			// not enough allowed AI cars - reduce the field
			
			for(i = 1; i < race_NumCars; i = i + 1) {
				print("   generating AI car no. "+i);
				race_PlayerStartPosition[i] = i + 1;
				foundCar = false;
				int c_i = 0;
				// The inner loop finds a type with weight above zero, drawing at random for the
				// first 250 tries and then stepping through the types in order. A drawn type is
				// taken when Range(0, 10000) falls below its weight.
				while (!foundCar) {
					var loopGoAbit = false;
					while(!loopGoAbit)
					{
						// prevent endless spinning
						if( c_i < 250 ) { carRandChoice = Random.Range(0, numCarTypes); }
						else { carRandChoice = (carRandChoice+1)%numCarTypes; }
						c_i++;
						
						if( carTypeProbability[carRandChoice] > 0 ) 
						{
							loopGoAbit = true;
							c_i = 0;
						}
					}
					// inflate random decision
					carProbabilityRand = Random.Range(0, 10000);
					
					if ( c_i > 260 || carProbabilityRand < carTypeProbability[carRandChoice] ) {
							foundCar = true;
							
							// Weights fall through 10000, 5000, 1000, 100 and then 0, so an
							// allowed type is taken for sure once and then at 50%, 10% and 1%
							// odds. A type with weight 1 is dropped after one pick.
							if( carTypeProbability[carRandChoice] >= 10000 ) { carTypeProbability[carRandChoice] = 5000; }
							else if( carTypeProbability[carRandChoice] >= 5000 ) { carTypeProbability[carRandChoice] = 1000; }
							else if( carTypeProbability[carRandChoice] >= 1000 ) { carTypeProbability[carRandChoice] = 100; }
							else { carTypeProbability[carRandChoice] = 0; }
					} else { c_i++; }
				}
				
				MPplayer[i].carType = carRandChoice;
				
				carSkinCap = 4;
				if ( MPplayer[i].carType == 12 ) { carSkinCap = 1; }
				MPplayer[i].carSkin = Random.Range(0, carSkinCap);
				
				// do the car upgradeLevel here
				MPplayer[i].upgradeLevel_Tyres = 0;
				MPplayer[i].upgradeLevel_Accel = -2;	// permanently slow
				MPplayer[i].upgradeLevel_Speed = -2;	// permanently slow
				MPplayer[i].upgradeLevel_Nitro = 0;
				
				// upgradePenalties counts the steps still needed to lift accel and speed back to
				// 0. It is 4 up to race index 3, 2 from index 4 with both stats at -1, and 0 from
				// index 8 or in championships 1 and 2.
				int upgradePenalties = 4;
				
				if( cupCurrentRace[cupCurrentChampionship] > 3 )
				{ MPplayer[i].upgradeLevel_Accel = -1; MPplayer[i].upgradeLevel_Speed = -1; upgradePenalties = 2; }
				
				if( cupCurrentRace[cupCurrentChampionship] > 7 )
				{ MPplayer[i].upgradeLevel_Accel = 0; MPplayer[i].upgradeLevel_Speed = 0; upgradePenalties = 0; }
				
				if(cupCurrentChampionship == 1 || cupCurrentChampionship == 2) 
				{ MPplayer[i].upgradeLevel_Accel = 0; MPplayer[i].upgradeLevel_Speed = 0; upgradePenalties = 0; }
				
				print("   upgradePenalties: "+upgradePenalties );
				
				// Races per extra upgrade step: 0.045 x the cupTrack row length, which is 5.4 for
				// championship 0's 120 races and 3.6 for championship 3's 80.
				float playerTierDifficulty = ( 0.045f * cupTrack[cupCurrentChampionship].Length );
				
				print("   difficulty: "+playerTierDifficulty / 5.4f);
				
				// introduce difficulty scaling
				// as the championship progresses upgrades come into play for the bots as well
				
				// current race number
				int cR = cupCurrentRace[cupCurrentChampionship]+1;
				
				// total cup races
				int totalCupRaces = 0;
				
				for( int racesInChamp = 0; racesInChamp < racesInCup[cupCurrentChampionship].Length; racesInChamp++ )
				{ totalCupRaces += racesInCup[cupCurrentChampionship][racesInChamp]; }
				
				// current race ratio
				float raceRatio = (1.0f*cR)/totalCupRaces;
				
				// difficulty from race sequential count
				int upgradableDifficulty = Mathf.FloorToInt( cR / playerTierDifficulty ) + 1;
				
				// By default there are floor(cR / tier) + 1 upgrade steps, so cR 20 in
				// championship 0 gives floor(3.7) + 1 = 4. Championships 1 and 2 instead scale 0
				// to 20 by the share of races reached, so race 46 of 92 gives 10.
				if( cupCurrentChampionship == 1 ) { upgradableDifficulty = Mathf.FloorToInt(Mathf.Lerp( 0, 20, raceRatio )); }
				else if( cupCurrentChampionship == 2 ) { upgradableDifficulty = Mathf.FloorToInt(Mathf.Lerp( 0, 20, raceRatio )); }
				
				print("   applying "+upgradableDifficulty+" upgrades...");
				
				int appliedUpgradeTimeout = 0;
				
				for( int upd=0; upd < upgradableDifficulty; upd++ )
				{
					// Each step keeps trying random stats until one may rise. While penalties
					// remain, only a negative stat can rise, which means accel or speed, and each
					// rise to 0 or below uses up one penalty. After that, tyres, nitro and accel
					// may rise to their cap plus one and speed to its cap. For example, race index
					// 2 in championship 0 gives one step, which lifts accel or speed from -2 to
					// -1.
					appliedUpgradeTimeout = 0;
					bool foundUpgrade = false;
					while( !foundUpgrade )
					{
						// prevent infinites
						int appliedUpgrade = 0;
						// A step is abandoned after 60 failed tries. From the 51st try on only
						// nitro is tried, because appliedUpgrade starts at 0 on each pass.
						if(appliedUpgradeTimeout > 60){ break; }
						if( appliedUpgradeTimeout > 50 ) { appliedUpgrade += 1; }
						else { appliedUpgrade = Random.Range(0,4); }
						
						switch( appliedUpgrade )
						{
							case 0:
								if( ( upgradePenalties > 0 && MPplayer[i].upgradeLevel_Tyres < 0 ) || ( upgradePenalties == 0 && MPplayer[i].upgradeLevel_Tyres < carNumUpgrades[MPplayer[i].carType][appliedUpgrade]+1 ) ) 
								{
									MPplayer[i].upgradeLevel_Tyres++;
									foundUpgrade = true;
									
									if( MPplayer[i].upgradeLevel_Tyres <= 0 ) { upgradePenalties--; }
								}
								else { appliedUpgradeTimeout++; }
							break;
							
							case 1:
								if( ( upgradePenalties > 0 && MPplayer[i].upgradeLevel_Nitro < 0 ) || ( upgradePenalties == 0 && MPplayer[i].upgradeLevel_Nitro < carNumUpgrades[MPplayer[i].carType][appliedUpgrade]+1 ) ) 
								{
									MPplayer[i].upgradeLevel_Nitro++;
									foundUpgrade = true;
									
									if( MPplayer[i].upgradeLevel_Nitro <= 0 ) { upgradePenalties--; }
								}
								else { appliedUpgradeTimeout++; }
							break;
							
							case 2:
								if( ( upgradePenalties > 0 && MPplayer[i].upgradeLevel_Accel < 0 ) || ( upgradePenalties == 0 && MPplayer[i].upgradeLevel_Accel < carNumUpgrades[MPplayer[i].carType][appliedUpgrade]+1 ) ) 
								{
									MPplayer[i].upgradeLevel_Accel++;
									foundUpgrade = true;
									
									if( MPplayer[i].upgradeLevel_Accel <= 0 ) { upgradePenalties--; }
								}
								else { appliedUpgradeTimeout++; }
							break;
							
							case 3:
								if( ( upgradePenalties > 0 && MPplayer[i].upgradeLevel_Speed < 0 ) || ( upgradePenalties == 0 && MPplayer[i].upgradeLevel_Speed < carNumUpgrades[MPplayer[i].carType][appliedUpgrade] ) ) 
								{
									MPplayer[i].upgradeLevel_Speed++;
									foundUpgrade = true;
									
									if( MPplayer[i].upgradeLevel_Speed <= 0 ) { upgradePenalties--; }
								}
								else { appliedUpgradeTimeout++; }
							break;
						}
					}
				}
				
				print("   applied upgrades - tyres: "+MPplayer[i].upgradeLevel_Tyres+"   nitro: "+MPplayer[i].upgradeLevel_Nitro+"   accel: "+MPplayer[i].upgradeLevel_Accel+"   speed: "+MPplayer[i].upgradeLevel_Speed );
				
				// Uses up one of the type's allowance. At zero its weight drops to 1, so it can
				// still fill a gap when nothing else qualifies.
				carTypeNumberAllowed[carRandChoice] -= 1;
				
				print("one car of type: "+carRandChoice+" chosen, with skin: "+MPplayer[i].carSkin );
				
				if(carTypeNumberAllowed[carRandChoice] == 0)
				{
					carTypeProbability[carRandChoice] = 1;
					
					print("   - no more of type: "+carRandChoice+" allowed");
				}
			}
			
			// The duplicate check uses the same codes as quick race, but here the skin wraps
			// inside carSkinCap without changing type until more than four clashes. After that,
			// each clash moves the car to skin 0 of the next type.
			carSelected = new int[Consts.MAX_NUM_CARS];
			
			carSelected[0] = MPplayer[0].carType*100 + MPplayer[0].carSkin;
			
			int pcsc = 0;
			
			print("now testing for duplicate entries..");
			for(i = 1; i < race_NumCars; i = i + 1)
			{
				duplicatesFound = true;
				
				int xCCC = 0;
				while(duplicatesFound)
				{
					duplicatesFound = false;
					duplicatesFoundCarID = MPplayer[i].carType * 100 + MPplayer[i].carSkin;
					
					for(int j = 0; j < i; j = j + 1)
					{
						if( duplicatesFoundCarID == carSelected[j] ) 
						{ duplicatesFound = true; }
					}
					
					if( duplicatesFound )
					{
						print("car "+i+" rejected - Type: "+MPplayer[i].carType+"   Skin: "+MPplayer[i].carSkin );
						MPplayer[i].carSkin = MPplayer[i].carSkin + 1;
						
						if(MPplayer[i].carSkin >= carSkinCap) 
						{ MPplayer[i].carSkin = 0; }
						
						xCCC++;
						
						if( xCCC > 4 )
						{
							MPplayer[i].carSkin = 0;
							MPplayer[i].carType = MPplayer[i].carType + 1;
							if (MPplayer[i].carType > (numCarTypes-1)) { MPplayer[i].carType = 0; }
						}
						
						pcsc++;
						// Retries build up across cars until one is accepted, and they are logged
						// at 150, 200 and 250. At 300 a random type below 10 and skin below 4 is
						// forced, and the check for this car stops.
						if(pcsc > 100 && pcsc%50==0)
						{
							print( "retries = "+pcsc );
							
							if(pcsc > 250) 
							{ 
								MPplayer[i].carType = Random.Range(0,10);
								MPplayer[i].carSkin = Random.Range(0,4);
								duplicatesFound = false;
								
								print("timed out - forced car "+i+" to Type: "+MPplayer[i].carType+"   Skin: "+MPplayer[i].carSkin );
								
								carSelected[i] = duplicatesFoundCarID; 
								pcsc = 0;
							}
						}
						
					} else {
						
						print("car "+i+" accepted - Type: "+MPplayer[i].carType+"   Skin: "+MPplayer[i].carSkin );
						
						carSelected[i] = duplicatesFoundCarID;
						pcsc = 0;
					}
				}
				MPplayer[i].username = carDriverName[MPplayer[i].carSkin][MPplayer[i].carType];
			}
		}
    }

    public static void setPlayer(int playerNo, int setID, string setName, NetworkPlayer setNP, 
    	NetworkViewID setCarNVID, int setCarType, int setCarSkin, 
    	int setUpgradeLevel_Tyres, int setUpgradeLevel_Accel, int setUpgradeLevel_Speed, int setUpgradeLevel_Nitro)
    {
		// Copies the given id, name, car and upgrade levels into slot playerNo and sets its cash
		// to zero. playerNo must be below Consts.MAX_NUM_CARS, the size of MPplayer.
		print ("setPlayer "+playerNo);
        MPplayer[playerNo].id = setID;
        MPplayer[playerNo].username = setName;
      	MPplayer[playerNo].carType = setCarType;
		MPplayer[playerNo].carSkin = setCarSkin;
		MPplayer[playerNo].upgradeLevel_Tyres = setUpgradeLevel_Tyres;
		MPplayer[playerNo].upgradeLevel_Accel = setUpgradeLevel_Accel;
		MPplayer[playerNo].upgradeLevel_Speed = setUpgradeLevel_Speed;
		MPplayer[playerNo].upgradeLevel_Nitro = setUpgradeLevel_Nitro;
		MPplayer[playerNo].cash = 0;
    }

	public static void updateCareerModeProgress()
	{
		// Counts finished races, with values 1 to 3, in the current championship. It then marks as
		// open (9) every locked race whose index is at most that count, and saves. Progress 2, 3,
		// 0, 0 gives 2 finished and opens index 2 only.
		print( "updateCareerModeProgress()" );
		int tracksFinished = 0;
		
		// search for tracks that are done
		for (int j = 0 ; j < cupRaceProgress[cupCurrentChampionship].Length ; j++)
		{
			if( cupRaceProgress[cupCurrentChampionship][j] == 0 )
			{
			}
			else if(cupRaceProgress[cupCurrentChampionship][j] < 4) { tracksFinished += 1; }
			
			championshipTrophy[cupCurrentChampionship] = 0;
			
			if( cupRaceProgress[cupCurrentChampionship][j] > championshipTrophy[cupCurrentChampionship] )
			{ championshipTrophy[cupCurrentChampionship] = cupRaceProgress[cupCurrentChampionship][j]; }
		}
		
		print( "tracksFinished: "+tracksFinished );
		
		for (int j = 0 ; j < cupRaceProgress[cupCurrentChampionship].Length ; j++)
		{
			if(cupRaceProgress[cupCurrentChampionship][j] == 0 && j <= tracksFinished) 
			{ 
				cupRaceProgress[cupCurrentChampionship][j] = 9; 
				
				print( "+++ new race ("+j+") unlocked" );
			}
		}
		
		// Saving also recomputes the trophy value and stores the current selection.
		saveCareerModeProgress();
	}
	
	public static void saveCareerModeProgress()
	{
		// Recomputes the championship's trophy as its largest progress value, sends the array to
		// GameStateAssistant and stores the selected championship and page in prefs. It acts only
		// on cupCurrentChampionship, which is why callers change that field before calling.
		print( "saveCareerModeProgress()" );
		
		championshipTrophy[cupCurrentChampionship] = 0;
			
		for(int j = 0; j < cupRaceProgress[cupCurrentChampionship].Length; j++ )
		{
			if( cupRaceProgress[cupCurrentChampionship][j] > championshipTrophy[cupCurrentChampionship] )
			{ championshipTrophy[cupCurrentChampionship] = cupRaceProgress[cupCurrentChampionship][j]; }
		}
		
		//Update cloud data
		GameStateAssistant.UpdateProgress( cupCurrentChampionship, cupRaceProgress[cupCurrentChampionship], true );
		
		PlayerPrefs.SetInt("currentlySelectedChampionship", cupCurrentChampionship);
		PlayerPrefs.SetInt("currentlySelectedCupPage", currentlySelectedCupPage);
	}
	
	public virtual void UnlockAllCareerCups()
	{
		// set all to try mode
		for(int i = 0; i < numChampionships; i++ )
		{
			for (int j = 0 ; j < cupRaceProgress[i].Length ; j++)
			{
				// Locked entries become 9, open but not finished, and finished values are kept.
				if(cupRaceProgress[i][j] == 0) { cupRaceProgress[i][j] = 9; }
			}
		}
		
		// go through every championship and save it
		int ccc = cupCurrentChampionship;
		
		// This saves every championship, then the one that was selected, and restores
		// cupCurrentChampionship.
		for(int i = 0; i < numChampionships; i++ )
		{
			cupCurrentChampionship = i;
			saveCareerModeProgress();
		}
		
		// The last save, for the original championship, leaves the stored selection prefs pointing
		// back at it.
		cupCurrentChampionship = ccc;
		saveCareerModeProgress();
	}
	
	// local submit
	public static bool submitNewBestLapTime( int forGameMode, int trackNum, float timeToSubmit )
	{
		// Only quick race times are kept, and any other mode returns false. A time is stored in
		// memory and under bestQRLapTimeForTrack plus the track index only when it is strictly
		// lower, so a tie returns false. trackNum indexes the levels without the main menu.
		switch ( forGameMode )
		{
		case (int)gameMode.quickRace:
			
			// only submit if current is better
			if( timeToSubmit < bestQRLapTimeForTrack[trackNum] ) 
			{ 
				// set at this cycle
				bestQRLapTimeForTrack[trackNum] = timeToSubmit;
				
				// save to prefs
				PlayerPrefs.SetFloat("bestQRLapTimeForTrack"+trackNum, timeToSubmit );
				
				return true;
			} else { return false; }
		}
		
		return false;
	}
	
	// local submit, followed by leaderboard submit attempt
	public static bool submitNewBestRaceTime( int forGameMode, int trackNum, float timeToSubmit )
	{
		// A better race time is kept in memory only and sent to the leaderboard named after the
		// loaded scene, with _pad added on HD. The score is in hundredths and truncated, so 83.456
		// s sends 8345. A tie returns false.
		switch ( forGameMode )
		{
		case (int)gameMode.quickRace:
			
			// only submit if current is better
			if( timeToSubmit < bestQRRaceTimeForTrack[trackNum] ) 
			{ 
				// set at this cycle
				bestQRRaceTimeForTrack[trackNum] = timeToSubmit;
				
				string levelname =  string.Empty + Application.loadedLevelName;
				
				if( isHD ) { levelname += "_pad"; }
				
				print( "attempting to send race time to SocialKit/OF leaderboards: "+levelname+"..." );
				SocialKit.SubmitHighScore( (long)(timeToSubmit*100.0f) , levelname );
				
				return true;
			} else { return false; }
		}
		
		return false;
	}
	
	public static string carTypeString( int carType ){
		return carDisplayName[carType];
	}
	
	public static string levelFileNameString( int levelNum )
	{
		// Uses the absolute value, so a reversed track stored as a negative number maps to the
		// same scene. Index 0 is the main menu.
		return levelFileName[ Mathf.Abs( levelNum ) ];		
	}
	
	public static string levelDisplayNameString( int levelNum )
	{
		// The same sign handling as levelFileNameString, applied to display names.
		return levelDisplayName[ Mathf.Abs( levelNum ) ];		
	}
	
	public static string powerLevelString( int level )
	{	
		// Levels 0 to 2 have names, and any other value gets the fallback text.
		if(level == 0) return "Slow";
		else if(level == 1) return "Medium";
		else if(level == 2) return "Fast";
		else return "whoops";
	}
	
	//
	// settings
	//
	public static void SetShake(int state)
	{
		// Stores the shake setting and writes it to prefs straight away. 1 logs ON and any other
		// value logs OFF.
		if (state == 1) print ("Set to ON"); else print ("Set to OFF");
		user_settings_ShakeOn = state;
		PlayerPrefs.SetInt("user_settings_ShakeOn",state);	
	}
	
	public static void SetShake()
	{ user_settings_ShakeOn = PlayerPrefs.GetInt("user_settings_ShakeOn",0); }
	
	public static void SetAudio( int state )
	{
		if (state == 1) print ("Set to ON"); else print ("Set to OFF");
		user_settings_AudioOn = state;
		// The pref key is user_settings_AudioOnNew, not the field's own name, and SetAudio() reads
		// the same key.
		PlayerPrefs.SetInt("user_settings_AudioOnNew",state);
	    
		if( user_settings_AudioOn == 0 )
	    {
	    	// Needs Camera.main with an AudioSource. Turning audio off disables that source, and
	    	// turning it on sets playOnAwake before enabling it.
	    	Camera.main.GetComponent<AudioSource>().enabled = false;
	    }
	    else
	    {
	    	Camera.main.GetComponent<AudioSource>().playOnAwake = true;
	    	Camera.main.GetComponent<AudioSource>().enabled = true;
	    }
	}
	
	public static void SetAudio()
	{ user_settings_AudioOn = PlayerPrefs.GetInt("user_settings_AudioOnNew",1); }
	
	public virtual void SetCurrentLiveVersion( string[] versionInfo )
	{
		// Expects at least two entries: the game version first, then the live Android version.
		gameVersion = versionInfo[0];
		currentLiveVersionAndroid = versionInfo[1];
	}
	
	public virtual void SetMinClientVersion( string newMinClientVersion )
	{
		// keep only the major and minor parts
		string s = null;
		// Joins the first two dot-separated parts, so 2.3.1 becomes 2.3. A lone 2 becomes 2.
		// because the dot is added after the first part whatever follows.
		var splitInfo = newMinClientVersion.Split('.');
		for(var i = 0; i < Mathf.Min(splitInfo.Length,2); i++ )
		{
			s += splitInfo[i];
			if(i == 0 ) s+= ".";
		}
		
		minClientVersion = s;
	}
}
