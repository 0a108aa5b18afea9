/*
 * Runs one race scene: it sets the race up from the game manager's settings, spawns the cars and a
 * rotating pickup, plays a scripted start-camera countdown, then follows the local car with a
 * speed-dependent camera while ranking cars by marker progress. Start mutes audio and launches
 * Init, which builds the UI and rank tables, waits on any multiplayer or tutorial handshake, then
 * starts beginRaceCountDown, which finally sets ready. Update and UpdateCamera move the camera
 * according to ready, camState and postRaceCountdownFinished. Each progress report goes through
 * SetCarRaceProgress, which re-sorts carRaceData, rebuilds currentCarToRank and hands a raised lap
 * count to LocalPlayerLapComplete or RaceFinish.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Base_GameLogic_NEW : MonoBehaviour
{
    [System.NonSerialized]
    public static bool soundState = true;
    /// <summary>
    /// Markers per lap. A car counts as finished once markersPassed reaches totalLaps times this
    /// value, e.g. 5 laps * 13 = 65.
    /// </summary>
    [System.NonSerialized]
    public static int maxNoOfMarkers = 13;
    [System.NonSerialized]
    public static bool canPause = true;

    public bool hasAI = true;
    public bool hasMiniMap;
    public bool reverseTrackLocal;
    [System.NonSerialized]
    public static bool reverseTrack;
    public bool debugOn;
    public GUIText debugLabel;
    public bool ready;
    [System.NonSerialized]
    public static bool pauseReady;

    //-------------------------Camera--------------------------------
    public Transform mainCam;
    private Camera mainCamera;
    /// <summary>
    /// World position the camera eases toward while racing. UpdateCamera rebuilds it each frame
    /// from the target car plus the X/Y/Z offsets, and Update lerps toward it.
    /// </summary>
    private Vector3 mainCamOffset;
    public float mainCamXOffset = 8;
    public float mainCamYOffset = 12.5f;
    public float mainCamZOffset;
    public int mainCamFOV = 70;
    public float mainCamMaxFOV = 70;
    public float mainCamMinFOV = 45;
    /// <summary>
    /// FOV the camera eases toward. It is recomputed from the target's speed only every 30th frame
    /// and is clamped to mainCamMaxFOV.
    /// </summary>
    private float mainCamTargetFOV = 70;
    private float maxZoomSpeed = 2;
    public int mainCamDamp = 5;

    //-------------------------Track camera----------------------------
    public Transform cameraTarget;
    private Vector3 carAccelDir;

    //------------------------Pickup Spawning---------------------------
    public Transform[] nitrousSpawns;
    public GameObject nitrousObject;
    public AudioClip nitrousPickupSound;

    public Transform[] pickupSpawnPoints;
    public GameObject[] pickupObjects;
    public AudioClip[] pickupSounds;

    public int cashPickupsCollected;
    private bool dynamicZoom = true;

    //------------------------------------------------------------------
    public AudioClip lapCompleteSound;
    public AudioClip finalLapSound;
    public AudioClip newBestLapSound;
    public AudioClip raceCompletedSound;
    public AudioClip raceWonSound;

    private StartSoundHandler soundCheck;

    /// <summary>
    /// Stays 0 until the countdown reaches its second camera shot. Update accepts a pause touch
    /// only when it is 1, so the opening shot can't be paused.
    /// </summary>
    private int preventPause;

    public GameObject startCam0;
    public GameObject startCam1;
    public GameObject startCam2;
    public GameObject[] reverseCams;

    public GameObject endCam0;
    private Quaternion camRotReset;

    /// <summary>
    /// Countdown camera phase: 1 dollies the camera backward and 2 moves it forward and right in
    /// Update, while 3 (and 0 before the countdown) leave it still until ready is set.
    /// </summary>
    private int camState;
    private bool soundOn = true;
    /// <summary>
    /// Width divided by height. It is only refreshed at the end of SetCarRaceProgress, and the
    /// post-race camera reads it to pick a narrower FOV on wide screens.
    /// </summary>
    private float screenAspect;
    private bool isQuickRace;

    public float[] AIRubberbandingTargets;

    private int numberOfAICars;
    private int playerStartPosition;

    private int localPlayerCarID;
    private int totalLaps = 5;

    private bool raceFinished;
    public Transform carDir;
    public int raceWinner;
    public GameObject localCarObj;
    public CarBaseLogic localCarBaseLogic;

    public int MPPauseState;
    public int MPPausedByPlayerID;
    public string MPPausedByName = string.Empty;

    /// <summary>
    /// Doubled in Awake when the screen is exactly 960 pixels wide.
    /// </summary>
    public float resolutionMultiplier = 1;

    //-----------race data
    private float raceTime;
    private float raceStartTime;
    /// <summary>
    /// Time.time at which each car, indexed by car number, began its current lap. The countdown
    /// fills it with the race start time, and each lap completion resets that car's entry.
    /// </summary>
    private float[] carLapStartTime;
    public bool postRaceCountdownFinished;

    /// <summary>
    /// Progress records indexed by current rank, so slot 0 holds the leader. The array is re-sorted
    /// after every progress update, which moves records between slots.
    /// </summary>
    public CarLapInfo[] carRaceData;
    /// <summary>
    /// Inverse of carRaceData: maps a car number to its 0-based rank, which is also its slot in
    /// carRaceData. Both arrays must be rebuilt together after each sort.
    /// </summary>
    public int[] currentCarToRank;

    //---------------UI

    public GameObject InGameUIPrefab;
    private GameObject UI_InGame;
    [System.NonSerialized]
    public static GameUIHandler Script__GameUIHandler;

    [System.NonSerialized]
    public static Base_GameLogic_NEW instance;

    private float bestLapTime;
    private float currentLapTime;

    public virtual void Awake()
    {
        // Static handle so other scripts can reach the single active race logic.
        instance = this;

        resolutionMultiplier = 1;
        if (Screen.width == 960)
            resolutionMultiplier = 2;
    }

    // Use this for initialization
    public virtual IEnumerator Start()
    {
        pauseReady = false;
        soundState = true;
        // Audio is silenced at scene start and restored 0.8 seconds later by StartAudio.
        AudioListener.volume = 0;
        Invoke("StartAudio", 0.8F);
        // Init runs as its own coroutine. Start goes on after one frame to create the start sound
        // under the main camera and look it up by path, which is how soundCheck gets set.
        StartCoroutine(Init());
        yield return null;
        Transform startSound = Instantiate(Resources.Load("startSound", typeof(Transform))) as Transform;
        startSound.transform.parent = Camera.main.transform;
        // soundCheck is first used when the countdown is about three seconds in (SoundTrigger) and
        // when a pause touch arrives. By then this lookup, done one frame after Start, has already
        // run.
        soundCheck = (GameObject.Find("Main Camera/startSound(Clone)").GetComponent(typeof(StartSoundHandler)) as StartSoundHandler);
    }

    public virtual void StartAudio()
    {
        AudioListener.volume = 1;
    }

    public virtual void OnDestroy()
    {
        Debug.Log("BaseGameLogic:OnDestroy");
    }

    public virtual IEnumerator Init()
    {
        Debug.Log("BaseGameLogic:Init");

        // With no mode chosen, for example when the scene is loaded directly, a quick race is set
        // up with a fixed argument set so the rest of Init has valid race settings.
        if ((GameManager.game_Mode == gameMode.none))
        {
            GameManager.initGame(gameMode.quickRace, 0, 5, 1, 6, false);
        }

        totalLaps = GameManager.race_NumLaps;

        UI_InGame = Instantiate(InGameUIPrefab, new Vector3(-100, 0, 0), Quaternion.identity) as GameObject;
        
        Script__GameUIHandler = (GameUIHandler)UI_InGame.GetComponent(typeof(GameUIHandler));
        Script__GameUIHandler.initialiseUI();
        Script__GameUIHandler.initialiseLapCounter(totalLaps);

        // Clears finishing slots to -1, which marks them as not yet filled.
        for (int i = 0; i < Consts.MAX_NUM_CARS; i++)
        {
            GameManager.race_PlayerInFinishedPosition[i] = -1;
        }

        raceFinished = false;

        carRaceData = new CarLapInfo[Consts.MAX_NUM_CARS];
        currentCarToRank = new int[Consts.MAX_NUM_CARS];
        // Default tables: every car is at rank i with no markers passed. The loop over spawned
        // cars below overwrites these with the real grid order.
        for (int i = 0; i < Consts.MAX_NUM_CARS; i++)
        {
            carRaceData[i] = new CarLapInfo();
            carRaceData[i].markersPassed = -1;
            carRaceData[i].carNo = i;
            carRaceData[i].index = i;
            currentCarToRank[i] = i;
        }

        carLapStartTime = new float[Consts.MAX_NUM_CARS];
        raceWinner = -1;

        print("Application.loadedLevelName = " + Application.loadedLevelName);
        print("GameManager.race_Track = " + GameManager.race_Track);
        // The absolute value makes track numbers of either sign select the same minimap. For
        // example, race_Track 3 or -3 both read mapIndexes[2].
        int mapnum = GameManager.mapIndexes[Mathf.Abs(GameManager.race_Track) - 1];
        Script__GameUIHandler.initialiseMiniMap(mapnum);
        mainCamera = mainCam.GetComponent<Camera>();

        camRotReset = mainCam.rotation;

        dynamicZoom = true;
        postRaceCountdownFinished = false;
        maxZoomSpeed = 8.5f;
        mainCamYOffset = 18;
        mainCamFOV = 55;
        mainCamMaxFOV = 55;
        mainCamMinFOV = 30;

        // Places the camera 20 units back along its own facing direction from the target, so the
        // chase view keeps the scene camera's starting angle.
        float cameraDistance = 20f;
        Vector3 cameraPos = Vector3.zero + -mainCam.forward * cameraDistance;
        mainCamXOffset = cameraPos.x;
        mainCamYOffset = cameraPos.y;
        mainCamZOffset = cameraPos.z;


        //Set up sound Settings
        if ((PlayerPrefs.GetInt("soundSlider") != 0))
        {
            soundOn = true;
        }
        else
        {
            soundOn = false;
        }

        Physics.gravity = new Vector3(0, -12.5f, 0);
        useGUILayout = false;

        GameObject Object__Spawner = GameObject.Find("Spawner");
        Spawner Script__Spawner = (Spawner)Object__Spawner.GetComponent(typeof(Spawner));
        // The cars have to exist before the tagged search below. The pickup coroutine starts here
        // and then keeps cycling for the life of this object.
        Script__Spawner.spawnCars();
        StartCoroutine(spawnPickup());
        cashPickupsCollected = 0;

        //wait for everyone to load in..
        if (GameManager.game_Mode == gameMode.multiplayer)
        {
            GlobalEventController.OnLocalPlayerLoaded();

            // Polls every 0.1 s until every multiplayer client reports it has loaded, so car setup
            // and ranks stay in step.
            while (!GlobalEventController.isEveryoneLoaded)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        int a = 0;
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Car");
        int len = gos.Length;

        while (a < len)
        {
            CarBaseLogic thisCar_CarLogic = (CarBaseLogic)gos[a].GetComponent(typeof(CarBaseLogic));

            thisCar_CarLogic.initialiseCarData();

            // Only the local player's car becomes the camera target and the car whose rank drives
            // the position display.
            if (thisCar_CarLogic.isLocalPlayer)
            {
                Script__GameUIHandler.linkCarToMiniMap(thisCar_CarLogic.carNum, gos[a].transform, true);
                cameraTarget = gos[a].transform;
                localPlayerCarID = thisCar_CarLogic.carNum;
                localCarObj = gos[a];
                localCarBaseLogic = thisCar_CarLogic;
            }
            else
            {
                Script__GameUIHandler.linkCarToMiniMap(thisCar_CarLogic.carNum, gos[a].transform, false);
            }

            // Grid positions are 1-based, while ranks and carRaceData slots are 0-based. For
            // example, race_Position 1 puts that car at rank 0.
            currentCarToRank[thisCar_CarLogic.carNum] = thisCar_CarLogic.race_Position - 1;
            carRaceData[thisCar_CarLogic.race_Position - 1].carNo = thisCar_CarLogic.carNum;
            GameManager.race_PlayerInFinishedPosition[thisCar_CarLogic.carNum] = -1;
            a++;
        }

        Script__GameUIHandler.updateRacePosition(currentCarToRank[localPlayerCarID]);
        canPause = true;
        if ((GameManager.game_Mode == gameMode.multiplayer))
        {
            // After a fixed 4 second wait, this client declares itself ready and then polls until
            // all clients are ready. Only then does the countdown start.
            yield return new WaitForSeconds(4f);
            GlobalEventController.OnLocalPlayerReadyToStart();

            while (!GlobalEventController.isEveryoneReadyToStart)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        else if (PlayerPrefs.GetInt("hasSeenControlsTutorial", 0) == 0)
        {
            yield return new WaitForSeconds(1);
            GlobalEventController.PauseGameInTutorialMode();
            TutorialState tutState = TutorialState.Display(4);
            while (tutState.IsWaiting()) yield return null;
            PlayerPrefs.SetInt("hasSeenControlsTutorial", 1);
            GlobalEventController.PauseGame(false);
            StateMachine.CloseState();
        }

        StartCoroutine(beginRaceCountDown());
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (ready)
        {
            // Eases toward the chase offset by deltaTime * mainCamDamp of the gap each frame. For
            // example, with damp 5 at 60 fps the camera closes about 8% of the distance per frame.
            mainCam.position = Vector3.Lerp(mainCam.position, mainCamOffset, Time.deltaTime * mainCamDamp);
        }
        else
        {
            if (camState == 1)
                mainCam.Translate(-Vector3.forward * (Time.deltaTime * 2));

            if (camState == 2)
            {
                mainCam.Translate(Vector3.forward * (Time.deltaTime * 2));
                mainCam.Translate(Vector3.right * (Time.deltaTime * 2));
            }
        }
        UpdateCamera();

        // Half the width of the pause hotspot, scaled with screen height. At 640 pixels tall it is
        // 120, so the hotspot is a 240 pixel band centred in the top quarter of the screen.
        float half_pointerWidth = 60 * (Screen.height / 320f);

        foreach (Touch touch in Input.touches)
        {
            float x = touch.position.x;
            float y = touch.position.y;
            // A touch pauses only on its first frame, while the game is unpaused, the countdown
            // has reached its pause point and pausing is allowed.
            if ((!GlobalEventController.isGamePaused) && (preventPause == 1) && (touch.phase == TouchPhase.Began) && canPause)
            {
                if (touch.position.y > (Screen.height * 0.75f))
                {
                    if ((x > ((Screen.width * 0.5f) - half_pointerWidth)) && (x < ((Screen.width * 0.5f) + half_pointerWidth)))
                    {
                        GlobalEventController.PauseGame(true);
                        if (soundState)
                            soundCheck.pauseAudio();
                    }
                }
            }
        }
    }
    public virtual void QuitToMain()
    {
        // Unpauses before leaving so the next scene does not inherit a paused state. Any lobby
        // object is destroyed before the empty track loads.
        GlobalEventController.PauseGame(false);
        GameObject multiplayerLobby = GameObject.Find("MultiplayerMenu");
        if (multiplayerLobby)
        {
            Destroy(multiplayerLobby);
        }
        GameManager.showLoadingScreen(0);
        Application.LoadLevel("Track_Empty");
    }

    public virtual void FixedUpdate()
    {
        if (ready)
        {
            // Race time runs from raceStartTime, which the countdown sets half a second after the
            // cars are released.
            raceTime = Time.time - raceStartTime;
        }
    }

    public virtual IEnumerator startMPRaceCountdown(double offset)
    {
        // The countdown is delayed by 3 seconds minus the given offset. For example, an offset of
        // 0.25 starts the countdown after 2.75 seconds.
        yield return new WaitForSeconds(3f - (float)offset);
        StartCoroutine(beginRaceCountDown());
    }

    public virtual IEnumerator beginRaceCountDown()
    {
        bool isReverse = GameManager.race_Reverse;

        GameObject tempCam = null;
        // Reverse races use the alternate shot cameras only when at least three are assigned, and
        // each shot still falls back to its normal start camera when its own slot is empty.
        bool useRevCam = (isReverse && !ReferenceEquals(reverseCams, null) && reverseCams.Length >= 3);
        if ((useRevCam) && reverseCams[0] != null)
            tempCam = reverseCams[0];
        else
            tempCam = startCam0;
        mainCam.position = tempCam.transform.position;
        mainCam.rotation = tempCam.transform.rotation;
        mainCam.GetComponent<Camera>().fieldOfView = tempCam.GetComponent<Camera>().fieldOfView;
        // Timeline from here: the UI countdown starts after 2 s, the second shot and start sound
        // come 1 s later, the third shot 0.9 s after that, then the chase view after another 0.9
        // s. Cars are released 1 s later, about 5.8 s after the start.
        yield return new WaitForSeconds(2);

        StartCoroutine(Script__GameUIHandler.startRaceCountdown());
        yield return new WaitForSeconds(1f);

        if ((useRevCam) && reverseCams[1] != null)
            tempCam = reverseCams[1];
        else
            tempCam = startCam1;
        // From this shot onward a pause touch is honoured.
        preventPause = 1;
        soundCheck.SoundTrigger();
        mainCam.position = tempCam.transform.position;
        mainCam.rotation = tempCam.transform.rotation;
        mainCam.GetComponent<Camera>().fieldOfView = tempCam.GetComponent<Camera>().fieldOfView;
        camState = 1;
        yield return new WaitForSeconds(0.9f);

        if ((useRevCam) && reverseCams[2] != null)
            tempCam = reverseCams[2];
        else
            tempCam = startCam2;
        mainCam.position = tempCam.transform.position;
        mainCam.rotation = tempCam.transform.rotation;
        mainCam.GetComponent<Camera>().fieldOfView = tempCam.GetComponent<Camera>().fieldOfView;
        camState = 2;
        yield return new WaitForSeconds(0.9f);

        // A lerp factor of 1 returns the target exactly, so this snaps the camera to the chase
        // position at the narrowest FOV. The dynamic zoom then widens it with speed.
        mainCam.position = Vector3.Lerp(mainCam.position, mainCamOffset, 1);
        Camera.main.fieldOfView = mainCamMinFOV;
        mainCam.rotation = camRotReset;
        camState = 3;
        yield return new WaitForSeconds(1);

        // Setting ready switches Update to chase following, lets UpdateCamera recompute the FOV,
        // and starts race timing in FixedUpdate.
        ready = true;
        pauseReady = true;
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Car");

        for (int v = 0, vLen = gos.Length; v < vLen; v++)
        {
            ((CarBaseLogic)gos[v].GetComponent(typeof(CarBaseLogic))).SendMessage("setReady");
        }
        yield return new WaitForSeconds(0.5f);

        Script__GameUIHandler.resetTimers();
        Script__GameUIHandler.startTimers();
        raceStartTime = Time.time;

        // Every car's first lap is timed from the same start instant.
        for (int carNum = 0; carNum < Consts.MAX_NUM_CARS; carNum++)
            carLapStartTime[carNum] = raceStartTime;
    }

    //update camera worldIndicator
    public virtual void UpdateCamera()
    {
        if (!cameraTarget)
        {
            return;
        }

        if (postRaceCountdownFinished)
        {
            // After the post-race countdown, a fixed end camera replaces the chase view. At an
            // aspect of 1.7 or more (16:9 gives about 1.78) the FOV is forced to 35 instead of the
            // end camera's own value.
            mainCam.position = endCam0.transform.position;
            mainCam.rotation = endCam0.transform.rotation;
            if (screenAspect >= 1.7f)
                mainCam.GetComponent<Camera>().fieldOfView = 35;
            else
                mainCam.GetComponent<Camera>().fieldOfView = endCam0.GetComponent<Camera>().fieldOfView;
            mainCam.GetComponent<Camera>().farClipPlane = 150;
        }
        else
        {
            // Leads the view to the car's right by up to 7.5 units. For example, a speed of 15 or
            // more gives 15 * 0.5 = 7.5, and a speed of 4 gives 2.
            float offsetMul = Mathf.Min(localCarBaseLogic.carCurrentSpeed, 15.0f) * 0.5f;
            mainCamOffset = cameraTarget.position + (cameraTarget.right * offsetMul);
            mainCamOffset.y = cameraTarget.position.y;
            mainCamOffset.x = mainCamOffset.x + mainCamXOffset;
            mainCamOffset.y = mainCamOffset.y + mainCamYOffset;
            mainCamOffset.z = mainCamOffset.z + mainCamZOffset;

            if (ready && (Time.frameCount % 30) == 0)
            {
                // FOV grows linearly with speed, reaching the maximum at 20 units per second. With
                // the Init values (min 30, max 55), a speed of 10 gives 10 * 0.05 * 25 + 30 =
                // 42.5.
                mainCamTargetFOV = (cameraTarget.GetComponent<Rigidbody>().velocity.magnitude * 0.05f) * (mainCamMaxFOV - mainCamMinFOV) + mainCamMinFOV;

                if (mainCamTargetFOV > mainCamMaxFOV)
                    mainCamTargetFOV = mainCamMaxFOV;
            }

            if (ready)
                if (dynamicZoom)
                    mainCamera.fieldOfView = Mathf.SmoothStep(mainCamera.fieldOfView, mainCamTargetFOV, Time.smoothDeltaTime * maxZoomSpeed);
        }
    }

    //gets a circular areas of pickups
    public virtual void initialisePickups()
    {

        // GET THE NUMBER OF PICKUP ZONES
        int numPickupZones = 0;
        // Zones must be named PickupZone1, PickupZone2 and so on in sequence. Counting stops at
        // the first missing number, so zones after a gap are ignored.
        for (; ; )
        {
            if (GameObject.Find("PickupZone" + (numPickupZones + 1)))
            {
                numPickupZones++;
            }
            else
            {
                break;
            }
        }
        // IF THERE ARE ONLY ONE OR MORE PICKUP ZONES
        if (numPickupZones > 0)
        {
            // SET PICKUP SPAWNS TO THE NUMBER OF PICKUP ZONES
            pickupSpawnPoints = new Transform[numPickupZones];
            for (int i = 0; i < numPickupZones; i++)
            {
                GameObject tempObj = GameObject.Find("PickupZone" + (i + 1));
                pickupSpawnPoints[i] = tempObj.transform;
            }
        }
        else
        {
            // Without named zones, the nitrous spawn points double as pickup spawn points.
            pickupSpawnPoints = new Transform[nitrousSpawns.Length];
            for (int i = 0; i < nitrousSpawns.Length; i++)
                pickupSpawnPoints[i] = nitrousSpawns[i];
        }

        //HIDING PARENT TO PICKUP ZONES!!! 
        //If you want to draw these, comment out the following line!
        pickupSpawnPoints[0].parent.gameObject.SetActiveRecursively(false);

        if (GameManager.pickupPrefab.Length > 0)
        {
            pickupObjects = new GameObject[GameManager.pickupPrefab.Length];
            pickupSounds = new AudioClip[GameManager.pickupSound.Length];
            for (int i = 0; i < GameManager.pickupPrefab.Length; i++)
            {
                // Each pickup instance is parked out of sight below the track, 3.5 units apart,
                // until spawnPickup moves it onto a spawn point.
                pickupObjects[i] = Instantiate(GameManager.pickupPrefab[i], new Vector3(0, -100 + i * 3.5f, 0), Quaternion.identity) as GameObject;
                pickupSounds[i] = GameManager.pickupSound[i];
            }
            Destroy(nitrousObject);
        }
        else
        {
            // nitrous is the default pickup
            pickupObjects = new GameObject[1];

            pickupSounds = new AudioClip[1];

            pickupObjects[0] = nitrousObject;

            pickupSounds[0] = nitrousPickupSound;

            // The probability list holds indexes into pickupObjects. Setting it to the single
            // index 0 makes nitrous the only pickup that can be chosen.
            GameManager.pickupProbabilityList = new int[1];
            GameManager.pickupProbabilityList[0] = 0;
        }

        //hide all the pickups until needed
        for (int i = 0; i < pickupObjects.Length; i++)
        {
            pickupObjects[i].SetActiveRecursively(false);
        }
    }

    //Method to Spawn AI Pickups (as Coroutine)
    public virtual IEnumerator spawnPickup()
    {
        initialisePickups();

        int currentSpawn = -1;
        while (true)
        {
            int currentObject = 0;
            // After three cash pickups, only pickup 0 spawns. Otherwise an entry is drawn
            // uniformly from the probability list, so an index listed more times comes up more
            // often.
            if (cashPickupsCollected >= 3)
                currentObject = 0;
            else
                currentObject = GameManager.pickupProbabilityList[Random.Range(0, GameManager.pickupProbabilityList.Length)];

            int nextSpawn = Random.Range(0, pickupSpawnPoints.Length);
            if (nextSpawn == currentSpawn)
            {
                // Avoids repeating the last spot by moving one ahead, wrapping. With one spawn
                // point it still repeats.
                nextSpawn = (nextSpawn + 1) % pickupSpawnPoints.Length;
            }

            pickupObjects[currentObject].transform.position = pickupSpawnPoints[nextSpawn].position;
            pickupObjects[currentObject].SetActiveRecursively(true);
            currentSpawn = nextSpawn;
            // The integer overload excludes the upper bound, so each pickup stays out for 10 to 19
            // whole seconds before it is hidden and another is placed.
            yield return new WaitForSeconds(Random.Range(10, 20));
            pickupObjects[currentObject].SetActiveRecursively(false);

        }
    }

    public virtual void initialisePlayerControlUI()
    {
        Script__GameUIHandler.initialiseUI();
    }

    //called from locla player
    public virtual void RaceFinish(int carNo)
    {
        raceFinished = true;

        // The finishing table is indexed by the car's current rank and stores the car number, so
        // slot 0 names the winner.
        GameManager.race_PlayerInFinishedPosition[currentCarToRank[carNo]] = carNo;

        //update win count in multiplayer
        int place = currentCarToRank[carNo] + 1;
        if (place == 1)
        {
            raceWinner = carNo;
            GameManager.MPplayer[carNo].wins++;
        }

        if (carNo == localPlayerCarID)
        {
            print("*** local player completed another lap! RACE COMPLETE!!! ***");
            Script__GameUIHandler.raceFinished(place);

            if (GameManager.game_Mode == gameMode.career)
            {
                if (place < GameManager.cupRaceBestPlaceThisSession)
                    GameManager.cupRaceBestPlaceThisSession = place;

                // A stored place of 0 means this cup race has no result yet. A new place is
                // recorded only when it beats the stored place and is no worse than the best place
                // this session.
                if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]] == 0 || place < GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]])
                {
                    if (place <= GameManager.cupRaceBestPlaceThisSession)
                    {
                        print("cupCurrentRace: " + GameManager.cupCurrentRace[GameManager.cupCurrentChampionship] + "   finishRank: " + place);
                        GameManager.cupRaceProgressNewRank[GameManager.cupCurrentChampionship][GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]] = place;
                    }
                }

                //substract 50% of race's prize when second place, 75% when person gets third, and 87,5% in any other case 
                int raceWinnings = GameManager.cupRacePrize[GameManager.cupCurrentChampionship][GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]];

                if (place == 2)
                {
                    // Adding 2.5 before dividing by 5 and truncating rounds to the nearest
                    // multiple of 5. For example, a 1000 prize pays 500 for second, 250 for third
                    // and 125 from fourth down, while a 130 prize in fourth gives (16.25 + 2.5) /
                    // 5 = 3.75, then 3 * 5 = 15.
                    raceWinnings = (int)((raceWinnings * 0.5f + 2.5f) / 5);
                    raceWinnings *= 5;
                }
                else if (place == 3)
                {
                    raceWinnings = (int)((raceWinnings * 0.25f + 2.5f) / 5);
                    raceWinnings *= 5;
                }
                else if (place > 3)
                {
                    raceWinnings = (int)((raceWinnings * 0.125f + 2.5f) / 5);
                    raceWinnings *= 5;
                }

                print("   race winnings: " + raceWinnings);
                print("   pickup cash: " + GameManager.cupPickupCash);

                GameManager.cupRaceCash = raceWinnings;
                // Cash from pickups is added to the placing prize in the cumulative cup winnings.
                GameManager.cupRaceWinnings += raceWinnings + GameManager.cupPickupCash;

                print("   total winnings: " + GameManager.cupRaceWinnings);
            }

            PlayClip(raceCompletedSound, mainCam.position, GameManager.user_settings_SoundVolume);

            if (place == 1)
                PlayClip(raceWonSound, mainCam.position, GameManager.user_settings_SoundVolume);

            // The finished local car is handed to an AI controller so it keeps driving while the
            // end-of-race UI plays.
            localCarBaseLogic.attachControllerOfType(typeof(CarController_AI));
            mainCam.SendMessage("playWinMusic", SendMessageOptions.DontRequireReceiver);

            GameManager.race_PlayerRaceTime[carNo] = bestLapTime;

            GlobalEventController.SendEndOfRaceEvent(carNo, raceTime, GameManager.race_PlayerBestLapTime[carNo]);
        }

        GameManager.race_PlayerRaceTime[carNo] = raceTime;

        // Clearing pauseReady on any car's finish withdraws the flag the countdown set once the
        // race began.
        pauseReady = false;
    }

    public virtual void SetCarRaceProgress(int carNo, int totalMarks)
    {
        // The rank slot is looked up before the sort, because sorting moves this car's record.
        int carRaceInfoIndex = currentCarToRank[carNo];

        //check car is not already finished
        if (carRaceData[carRaceInfoIndex].markersPassed >= totalLaps * maxNoOfMarkers)
        {
            return;
        }

        if (carRaceData[carRaceInfoIndex].NumLapsCompleted() == totalLaps)
        {
            return;
        }

        int numLapsCompleted = carRaceData[carRaceInfoIndex].NumLapsCompleted();

        //set the passedMarks race progress for this car
        carRaceData[carRaceInfoIndex].markersPassed = totalMarks;

        //sort the racecordinate array, according to current level and race progress
        System.Array.Sort(carRaceData);

        //update the car->racerank array
        for (int i = 0; i < Consts.MAX_NUM_CARS; i++)
        {
            currentCarToRank[carRaceData[i].carNo] = i;
            carRaceData[i].index = i;
        }
        updateRaceUI_RacePosition();

        // The slot is looked up again after the sort, because the car's record may have moved.
        carRaceInfoIndex = currentCarToRank[carNo];

        int newLapsCompleted = carRaceData[carRaceInfoIndex].NumLapsCompleted();

        if (newLapsCompleted > numLapsCompleted)
        {
            float lapTime = Time.time - carLapStartTime[carNo];
            // Lap time is measured from this car's last lap start and replaces its best lap when
            // it is shorter.
            if (!(lapTime >= GameManager.race_PlayerBestLapTime[carNo]))
                GameManager.race_PlayerBestLapTime[carNo] = lapTime;

            carLapStartTime[carNo] = Time.time;

            if (newLapsCompleted < totalLaps)
            {
                if (carNo == localPlayerCarID)
                {
                    LocalPlayerLapComplete(newLapsCompleted);
                    // Completing the second-to-last lap announces the final lap. For example, with
                    // 5 laps the final-lap sound plays when the count reaches 4.
                    if (newLapsCompleted == (totalLaps - 1))
                    {
                        PlayClip(finalLapSound, mainCam.position, GameManager.user_settings_SoundVolume);
                    }
                    else
                    {
                        PlayClip(lapCompleteSound, mainCam.position, GameManager.user_settings_SoundVolume);
                    }
                }
            }
            else if (newLapsCompleted == totalLaps)
            {
                RaceFinish(carNo);
            }
        }

        // Refreshes the aspect ratio used by the post-race end camera.
        screenAspect = (1.0f * Screen.width) / Screen.height;
    }

    public virtual void LocalPlayerLapComplete(int numLapsCompleted)
    {
        // Passes the next lap number (completed plus one) to the UI. A true result plays the
        // new-best-lap sound.
        if (Script__GameUIHandler.lapComplete(numLapsCompleted + 1))
        {
            PlayClip(newBestLapSound, mainCam.position, GameManager.user_settings_SoundVolume);
        }
    }

    public virtual void updateRaceUI_RacePosition()
    {
        // Position updates are dropped while paused. The UI receives the 0-based rank.
        if (!GlobalEventController.isGamePaused)
            Script__GameUIHandler.updateRacePosition(currentCarToRank[localPlayerCarID]);
    }

    public virtual AudioSource PlayClip(AudioClip clip, Vector3 position, float volume)
    {
        var go = new GameObject("AudioOneShot2D");
        go.transform.position = position;
        var source = go.AddComponent(typeof(AudioSource)) as AudioSource;
        source.clip = clip;
        source.volume = volume;
        // A spatial blend of 0 plays the clip fully 2D, so the position given does not change its
        // loudness. The temporary object is destroyed once the clip's length has passed.
        source.spatialBlend = 0;
        source.Play();
        Destroy(go, clip.length);
        return source;
    }
}
