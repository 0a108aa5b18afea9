/*
 * Drives one race car's physics body from its controller's outputs. Each fixed step turns
 * steering, throttle and nitro into forces and a yaw rotation, and tracks skid state. Each frame
 * handles particles, engine audio, shadow placement, ground detection and roll recovery. Setup
 * runs in order: Awake caches child transforms and scene objects, initialiseCarData binds the car
 * to its GameManager player slot and attaches a user, network or AI controller, and setReady
 * enables that controller and the update loop. Ground raycasts push back the noGroundTime and
 * noCrashTime deadlines, and when either lapses the car is moved to its respawn point. The code
 * treats local +x as the driving direction and local z as the car's up axis.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Base car behaviour; its empty virtual hooks (setSkin, setShaderParams) are left for subclasses
/// to override.
/// </summary>
[Serializable]
public class CarBaseLogic : MonoBehaviour
{
    /// <summary>
    /// Player slot index into GameManager.MPplayer. It stays -1 until setCarID runs, and
    /// single-player setup indexes MPplayer with it directly, so it must be set before
    /// initialiseCarData.
    /// </summary>
    public int carNum = -1;
    public Rigidbody rigidBody;
    public Transform carTrans;
    public GameObject carObj;
    public carTypes carType;
    public int carSkin;
    private Mesh Mesh__CarBody;
    private Vector2[] uvsReset;
    public int upgrade_Tyres;
    public int upgrade_Accel;
    public int upgrade_Speed;
    public int upgrade_Nitro;
    public GameObject[] ControllerPrefab;
    public GameObject Object__CarController;

    public CarControllerLogic Script__ControllerLogic;
    public float vehicle_BaseAccel = 1.5f;
    public float vehicle_BaseSpeed = 12.5f;
    public float vehicle_BaseGrip = 0.6f;
    public float vehicle_BaseNitro = 4.5f;
    /// <summary>
    /// Scales every driving and nitro force and the body mass (0.1 × this); each car type in
    /// initialisePhysicsProperties overwrites it.
    /// </summary>
    public float carMassMultiplier = 2f;
    /// <summary>
    /// Base linear drag, multiplied by currentTerrainDragFactor in updatePhysicsProperties.
    /// </summary>
    private float carDrag = 0.2f;
    public float carSteerSpeed = 3.8f;
    private float carMinSteeringDrag = 15;
    private float carMaxSteeringDrag = 15;
    /// <summary>
    /// Upgraded acceleration, derived from the stat tables in initialisePhysicsProperties.
    /// </summary>
    public float carAcceleration;
    public float carCurrentSpeed;
    public Vector3 carPreviousPos;
    /// <summary>
    /// Upgraded top speed; throttle force stops once carCurrentSpeed reaches it.
    /// </summary>
    public float carMaxSpeed;
    /// <summary>
    /// Upgraded grip; scales the sideways counter-force in ApplyAnisotropicFriction.
    /// </summary>
    public float carHandling;
    /// <summary>
    /// Nitro charges left. Firing takes one and clamps at 0, and a pickup adds one up to the
    /// per-type cap.
    /// </summary>
    public float carNitrosRemaining;
    /// <summary>
    /// True while a boost is pushing the car; it clears once nozLeft drops below zero.
    /// </summary>
    private bool nitroActivated;
    /// <summary>
    /// Fixed steps of boost force left in the current burst; it is re-armed to 10 whenever a charge
    /// is ready.
    /// </summary>
    private int nozLeft;
    /// <summary>
    /// Extra multiplier on the boost force, taken from stat column 4.
    /// </summary>
    private float nitrousPower;
    /// <summary>
    /// Output flag for controllers and UI, recomputed every step: grounded, not resetting, not
    /// boosting, nitro re-armed and charges above zero.
    /// </summary>
    public bool nitroPossible;
    /// <summary>
    /// False during the 0.1 s cooldown in delayNitrous, and it stays false when no charges remain.
    /// </summary>
    private bool nitrousLive = true;
    public int nitrousDelay = 2;
    /// <summary>
    /// Fixed steps of flame trail left after a boost (set to 50). Reaching zero tells the local
    /// player's UI the boost has ended.
    /// </summary>
    public int nitrousFlameCountdown;
    public int race_Position;
    public int race_Lap;
    public int race_LastCheckpoint;
    public Transform respawnPoint;
    private bool ready;
    public Transform[] carTyres;
    public Transform[] carSteeringPivot;
    public float[] frontTyresResetAngle;
    public float frontTyresMaxSteer = 55f;
    /// <summary>
    /// Seconds the car may go without a ground hit before checkForRoll respawns it.
    /// </summary>
    public float maximumRollTime = 5f;
    /// <summary>
    /// Seconds airborne before hasCrashed may treat a bad pitch as a crash.
    /// </summary>
    public float maximumCrashTime = 2.5f;
    /// <summary>
    /// Absolute time after which a crash may be detected; it moves forward on every ground hit and
    /// respawn.
    /// </summary>
    private float noCrashTime;
    /// <summary>
    /// Absolute time after which checkForRoll respawns the car; it moves forward on every ground
    /// hit.
    /// </summary>
    private float noGroundTime;
    /// <summary>
    /// Index into particleEmitterHolder and terrainSkidSound, so it must stay within 0–3 and within
    /// the sound array. Value 0 is the only terrain that draws skidmarks.
    /// </summary>
    public int currentTerrain;
    public float currentTerrainGripFactor = 1f;
    public float currentTerrainDragFactor = 1f;
    public float[] terrainGripFactor;
    public float[] terrainDragFactor;
    public int prevTerrain;
    /// <summary>
    /// Reset to 0 by every terrain change method.
    /// </summary>
    public int terrainTransitionCount;
    /// <summary>
    /// Set for the frame resetCar moves the car; while it is set, no forces are applied and roll
    /// checks are skipped.
    /// </summary>
    private bool isResetting;
    /// <summary>
    /// Latch that stops hasCrashed from starting a second crash coroutine.
    /// </summary>
    private bool crashed;
    public bool carGrounded = true;
    public float control_Steering;
    private bool isSkidding;
    private float wheelRotation;
    public bool isPlayerCar;
    public bool isLocalPlayer;
    public Transform carShadow;
    public string divider_Audio = "--------------- AUDIO ---------------";
    public AudioSource carAudio;
    private float carAudioMinVol = 0.1f;
    private float carAudioMaxVol = 0.35f;
    public AudioSource carAudio_Skidding;
    public float carAudioMinPitch = 0.5f;
    public float carAudioMaxPitch = 2f;
    public AudioSource carAudio_Nitro;
    public AudioClip nitrousSound;
    public AudioClip[] terrainSkidSound;
    private AudioClip nitrousPickupSound;
    public float directionOfCar;
    public GUIText MP_NameObject;
    public Transform MP_NameObjectTransform;
    public Camera mainCam;
    public GameUIHandler Script__GameUIHandler;
    public CarBodyRoll Script__BodyRoll;
    public Renderer refCarBodyRenderer;
    private bool controlledByAI;
    private Transform dustEmitSource;
    public ParticleEmitter dustEmitter;
    public Transform dustEmitterTransform;
    private float dustEmitCount;
    private float skidEmitCount;
    private ParticleEmitter skidEmitter;
    private Transform skidEmitterTransform;
    private ParticleEmitter flameEmitter;
    private Transform flameEmitterTransform;
    private ParticleEmitter nitroBurstEmitter;
    private Transform nitroBurstEmitterTransform;
    /// <summary>
    /// Dust emitters indexed by terrain type; slots 1 and 2 hold the same scene emitter.
    /// </summary>
    private ParticleEmitter[] particleEmitterHolder;
    /// <summary>
    /// Rear skidmark trails; the BR emitter is only used when the BL emitter is non-null.
    /// </summary>
    private SkidmarkSystem skidEmitter_BL;
    private SkidmarkSystem skidEmitter_BR;
    private Base_GameLogic_NEW Script__GameLogic;
    public Camera refMainCamera;
    private Vector3 _sunDir;
    private int pickupTute;
    /// <summary>
    /// Solver iteration counts for the local player outside and during a boost; the Track2 levels
    /// raise both to 12.
    /// </summary>
    private int minIterations = 6;
    private int maxIterations = 8;
    /// <summary>
    /// Set by CheckFrameRate when frame rate is low; dust then emits on every other call only.
    /// </summary>
    private bool slowHardware;
    /// <summary>
    /// Solver iterations given to non-local cars on non-Android builds, after
    /// updatePhysicsProperties has set 4.
    /// </summary>
    private int aiIterations = 3;
    public float prevTargetRotForce;
    public bool control_FireNitro;
    /// <summary>
    /// Call counter for DetectGround: it counts 0 to 3, and the raycast runs only on the call that
    /// finds 3, once in four calls.
    /// </summary>
    public int _detectGroundFrequency;
    public Transform refMainCameraTrans;
    private float baseStaticFriction = 0.1f;
    private float baseDynamicFriction = 0.5f;
    /// <summary>
    /// Static-friction multiplier: 1.5 from Awake until setReady lowers it to 0.5.
    /// </summary>
    private float staticFriction2 = 1.5f;
    /// <summary>
    /// Toggled each dust call on slow hardware so that only alternate calls emit.
    /// </summary>
    private bool emitFrame = true;
    /// <summary>
    /// Cleared for non-local cars once slow hardware is detected, which stops their skidmarks.
    /// </summary>
    private bool skidMarkSafe = true;
    /// <summary>
    /// On the track ranges listed in Awake, dust is emitted only while skidding.
    /// </summary>
    private bool bTerrainCheck = true;

    public virtual void Awake()
    {
        // The tutorial flag is read here; this class does nothing further with it.
        pickupTute = PlayerPrefs.GetInt("hasSeenPickupTutorial", 0);
        gameObject.tag = "Car";
        rigidBody = (Rigidbody) transform.GetComponent(typeof(Rigidbody));
        carTrans = transform;
        carObj = gameObject;
        // Child object names are fixed: CarBody, the two steering pivots with their wheels, the
        // two rear wheels and DustEmitPoint. Find returns null for a missing name, which would
        // make these lookups throw.
        Mesh__CarBody = ((MeshFilter) transform.Find("CarBody").gameObject.GetComponent(typeof(MeshFilter))).mesh;
        refCarBodyRenderer = (Renderer)transform.Find("CarBody").gameObject.GetComponent(typeof(Renderer));
        uvsReset = new Vector2[Mesh__CarBody.vertices.Length];
        uvsReset = Mesh__CarBody.uv;
        carTyres = new Transform[4];
        carTyres[0] = carTrans.Find("SteeringPivot_Left/Wheel_Left").transform;
        carTyres[1] = carTrans.Find("SteeringPivot_Right/Wheel_Right").transform;
        carTyres[2] = carTrans.Find("Wheel_BackLeft").transform;
        carTyres[3] = carTrans.Find("Wheel_BackRight").transform;
        carSteeringPivot = new Transform[2];
        carSteeringPivot[0] = carTrans.Find("SteeringPivot_Left").transform;
        carSteeringPivot[1] = carTrans.Find("SteeringPivot_Right").transform;
        // Scene-wide emitters are shared by every car, and each emission first moves the emitter
        // to this car. Slot order must match the terrain indices used by SetTerrainType.
        particleEmitterHolder = new ParticleEmitter[4];
        particleEmitterHolder[0] = GameObject.Find("TarmacDustEmitter").GetComponent<ParticleEmitter>();
        particleEmitterHolder[1] = GameObject.Find("DustEmitter").GetComponent<ParticleEmitter>();
        particleEmitterHolder[2] = GameObject.Find("DustEmitter").GetComponent<ParticleEmitter>();
        particleEmitterHolder[3] = GameObject.Find("WaterSplashEmitter").GetComponent<ParticleEmitter>();
        dustEmitter = particleEmitterHolder[0];
        dustEmitterTransform = dustEmitter.transform;
        dustEmitSource = transform.Find("DustEmitPoint");
        skidEmitter = GameObject.Find("SkidMarkEmitter").GetComponent<ParticleEmitter>();
        skidEmitterTransform = skidEmitter.transform;
        flameEmitter = GameObject.Find("FlameTrailEmitter").GetComponent<ParticleEmitter>();
        flameEmitterTransform = flameEmitter.transform;
        nitroBurstEmitter = GameObject.Find("NitroBurstEmitter").GetComponent<ParticleEmitter>();
        nitroBurstEmitterTransform = nitroBurstEmitter.transform;
        GameObject emitterObject;
        // Uses prebuilt rear skidmark children when the prefab has them. Otherwise it creates both
        // emitters 0.3 units below the rear wheels, parented to the car so they follow it.
        if (transform.Find("SkidmarkEmitter_BL"))
        {
            skidEmitter_BL = (SkidmarkSystem) transform.Find("SkidmarkEmitter_BL").GetComponent(typeof(SkidmarkSystem));
            skidEmitter_BR = (SkidmarkSystem) transform.Find("SkidmarkEmitter_BR").GetComponent(typeof(SkidmarkSystem));
        }
        else
        {
            emitterObject = new GameObject("SkidmarkEmitter_BL");
            emitterObject.transform.position = carTyres[2].position;
            float leftY = emitterObject.transform.position.y - 0.3f;
            Vector3 leftPosition = emitterObject.transform.position;
            leftPosition.y = leftY;
            emitterObject.transform.position = leftPosition;
            emitterObject.transform.parent = transform;
            skidEmitter_BL = (SkidmarkSystem) emitterObject.AddComponent(typeof(SkidmarkSystem));
            emitterObject = new GameObject("SkidmarkEmitter_BR");
            emitterObject.transform.position = carTyres[3].position;
            float rightY = emitterObject.transform.position.y - 0.3f;
            Vector3 rightPosition = emitterObject.transform.position;
            rightPosition.y = rightY;
            emitterObject.transform.position = rightPosition;
            emitterObject.transform.parent = transform;
            skidEmitter_BR = (SkidmarkSystem) emitterObject.AddComponent(typeof(SkidmarkSystem));
        }
        frontTyresResetAngle = new float[2];
        // Records the front wheels' initial z angles.
        frontTyresResetAngle[0] = carTyres[0].localEulerAngles.z;
        frontTyresResetAngle[1] = carTyres[1].localEulerAngles.z;
        // An empty scene object created per car; setRespawnPoint copies positions into it and
        // resetCar reads them.
        respawnPoint = new GameObject().transform;
        carCurrentSpeed = 0;
        // Changes gravity for the whole physics scene, not only this car.
        Physics.gravity = new Vector3(0, -12.5f, 0);
        // Starting static friction is 0.1 × 1.5 = 0.15, until setReady drops it to 0.05.
        SetStaticFriction2(1.5f);
        refMainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        refMainCameraTrans = refMainCamera.transform;
        _sunDir = GameObject.Find("Directional light").transform.forward;
        carNum = -1;
        carDrag = 0.2f;
        carSteerSpeed = 3.8f;
        mainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
        Script__GameLogic = (Base_GameLogic_NEW) GameObject.Find("GameLogic").GetComponent(typeof(Base_GameLogic_NEW));
        nitrousPickupSound = Script__GameLogic.nitrousPickupSound;
        // Tracks 7–10, 13–16, 19–20, 23–24, 29–32 and 35–38 enable the skid-only dust rule.
        // currentTerrain is still 0 in Awake, so only the track number decides the result.
        bTerrainCheck = ((GameManager.race_Track >= 7 && GameManager.race_Track <= 10)
            || (GameManager.race_Track >= 13 && GameManager.race_Track <= 16)
            || (GameManager.race_Track >= 19 && GameManager.race_Track <= 20)
            || (GameManager.race_Track >= 23 && GameManager.race_Track <= 24)
            || (GameManager.race_Track >= 29 && GameManager.race_Track <= 32)
            || (GameManager.race_Track >= 35 && GameManager.race_Track <= 38)) && currentTerrain == 0;
        Script__GameUIHandler = (GameUIHandler) GameObject.Find("UI_InGame(Clone)").GetComponent(typeof(GameUIHandler));
        Script__BodyRoll = (CarBodyRoll) GetComponent(typeof(CarBodyRoll));
    }

    /// <summary>
    /// Runs after Awake and after carNum is set for offline cars. It must finish before setReady,
    /// which enables the controller attached here.
    /// </summary>
    public virtual void initialiseCarData()
    {
        Debug.Log("CarBaseLogic.initialiseCarData()");
        // Online, it scans the four player slots for the one whose carObject is this car and whose
        // id is valid. The car is local only if that slot's net ID matches this client's.
        if (GameManager.game_Mode == gameMode.multiplayer)
        {
            for (int playerIndex = 0; playerIndex < 4; playerIndex++)
            {
                if (GameManager.MPplayer[playerIndex].carObject == gameObject && GameManager.MPplayer[playerIndex].id > -1)
                {
                    if (GameManager.MPplayer[playerIndex]._netID == NetService.netID)
                    {
                        Debug.Log("**initialiseCarData. Activate isLocalPlayer for id = " + NetService.netID);
                        isLocalPlayer = true;
                    }
                    setCarID(GameManager.MPplayer[playerIndex].id);
                    setSkin(GameManager.MPplayer[playerIndex].carSkin);
                    setUpgrades(GameManager.MPplayer[playerIndex].upgradeLevel_Tyres, GameManager.MPplayer[playerIndex].upgradeLevel_Accel, GameManager.MPplayer[playerIndex].upgradeLevel_Speed, GameManager.MPplayer[playerIndex].upgradeLevel_Nitro);
                    GameManager.MPplayer[playerIndex].carObject = gameObject;
                    MP_NameObjectTransform = GameObject.Find(("MPNameText" + carNum))?.transform;
                    if ((bool) MP_NameObjectTransform)
                    {
                        MP_NameObjectTransform.GetComponent<GUIText>().font = GameManager.device_LabelFontStyle.font;
                        MP_NameObjectTransform.GetComponent<GUIText>().text = GameManager.MPplayer[playerIndex].username;
                    }
                    // Start position is taken from the matching slot's index in
                    // race_PlayerStartPosition.
                    race_Position = GameManager.race_PlayerStartPosition[playerIndex];
                }
            }
        }
        else
        {
            // Offline, slot 0 is the human player and every other slot is AI.
            if (carNum == 0) isLocalPlayer = true;
            setSkin(GameManager.MPplayer[carNum].carSkin);
            setUpgrades(GameManager.MPplayer[carNum].upgradeLevel_Tyres, GameManager.MPplayer[carNum].upgradeLevel_Accel, GameManager.MPplayer[carNum].upgradeLevel_Speed, GameManager.MPplayer[carNum].upgradeLevel_Nitro);
            GameManager.MPplayer[carNum].carObject = gameObject;
        }
        Debug.Log(("car num = " + carNum));
        // The shadow and name label are scene objects found by carNum, so they only resolve once
        // the id is known.
        carShadow = GameObject.Find(("ShadowPlane" + carNum))?.transform;
        if ((bool) carShadow) Debug.Log("shadow exists"); else Debug.Log("shadow doesn't exist");
        UpdateShadow();
        DetectGround();
        // These values override the serialized defaults: 6 s without ground, 2.5 s airborne before
        // a crash, or 4 s on the Track8 levels.
        maximumRollTime = 6f;
        maximumCrashTime = 2.5f;
        string loadedLevelName = Application.loadedLevelName;
        if (loadedLevelName == "Track8" || loadedLevelName == "Track8_Night") maximumCrashTime = 4f;
        respawnPoint.name = ("Car" + carNum) + "RespawnPoint";
        CarLapCounterHandler carLapCounterHandler = (CarLapCounterHandler) transform.Find("LogicCollider").GetComponent(typeof(CarLapCounterHandler));
        carLapCounterHandler.Initialise();
        // Starts on terrain 0 with neutral factors, so updatePhysicsProperties sees dynamic
        // friction 0.3 and drag 0.2.
        SetTerrainType(0);
        currentTerrainGripFactor = 1f;
        currentTerrainDragFactor = 1f;
        updatePhysicsProperties();
        setShaderParams(GameObject.Find("CarBody").GetComponent<Renderer>().material);
        if (GameManager.game_Mode == gameMode.multiplayer)
        {
            if (isLocalPlayer)
            {
                Debug.Log("**** Adding user controller");
                // Online, the local car reads user input and every other car follows network
                // state.
                attachControllerOfType(typeof(CarController_UserInput));
            }
            else
            {
                Debug.Log("---- Adding network controller");
                attachControllerOfType(typeof(CarController_Network));
            }
            Debug.Log("Enable network rigid body");
            if (NetService.connectionMode == NetService.ConnectionMode.PeerToPeer)
            {
                NetCarSync netCarSync = (NetCarSync) carObj.GetComponent(typeof(NetCarSync));
                netCarSync.SetLocalPlayerFlag(isLocalPlayer);
                // Peer-to-peer sync keys this car by the hash of its slot's net ID.
                netCarSync.netIDHash = GameManager.MPplayer[carNum]._netID.GetHashCode();
                netCarSync.enabled = true;
                netCarSync.SetTransformMPPlayerName(MP_NameObjectTransform);
            }
            else if (NetService.connectionMode == NetService.ConnectionMode.StateServer)
            {
                // Parses minClientVersion with the invariant culture, so "1.6" reads as 1.6 on any
                // locale. Versions above 1.5 use NetworkRigidbody16 and the rest use
                // NetworkRigidbody15. A non-numeric string makes double.Parse throw.
                if (!(double.Parse(GameManager.minClientVersion, System.Globalization.CultureInfo.InvariantCulture) <= 1.5f))
                {
                    NetworkRigidbody16 networkRigidbody = (NetworkRigidbody16) carObj.GetComponent(typeof(NetworkRigidbody16));
                    networkRigidbody.SetTransformMPPlayerName(MP_NameObjectTransform);
                    networkRigidbody.enabled = true;
                }
                else
                {
                    NetworkRigidbody15 networkRigidbody2 = (NetworkRigidbody15) carObj.GetComponent(typeof(NetworkRigidbody15));
                    Debug.Log(((networkRigidbody2 == null)+ " THAT THE THING IS NULL"));
                    networkRigidbody2.SetTransformMPPlayerName(MP_NameObjectTransform);
                    networkRigidbody2.enabled = true;
                }
            }
        }
        else if (carNum == 0) DetermineControlSource(GameManager.FORCE_KeyboardControl);
        else attachControllerOfType(typeof(CarController_AI));
        // Only the local car listens to audio, so sounds are heard from its position.
        if (isLocalPlayer) gameObject.AddComponent(typeof(AudioListener));
        if (!GameManager.isDroid && !isLocalPlayer) rigidBody.solverIterations = aiIterations;
        // On Android a coroutine watches frame rate and may turn on slowHardware.
        if (GameManager.isDroid) StartCoroutine(CheckFrameRate());
        PlaceCar();
    }

    /// <summary>
    /// Casts 2.5 units along local -z from 0.25 units above the car, on the layer in mask 65536
    /// only. On a hit it sets the car 0.1 above the surface, zeroes velocity and turns local z to
    /// the surface normal. A miss leaves the car where it is, with carGrounded false.
    /// </summary>
    public virtual void PlaceCar()
    {
        int layerMask = 65536;
        float maxDistance = 2.5f;
        RaycastHit raycastHit = new RaycastHit();
        Vector3 origin = carTrans.position + new Vector3(0, 0.25f, 0);
        float time = Time.time;
        carGrounded = Physics.Raycast(origin, -carTrans.forward, out raycastHit, maxDistance, layerMask);
        if (carGrounded)
        {
            carTrans.position = raycastHit.point + new Vector3(0, 0.1f, 0);
            rigidBody.velocity = Vector3.zero;
            carTrans.rotation = Quaternion.LookRotation(raycastHit.normal, carTrans.up);
        }
    }

    public virtual void DetermineControlSource(bool AIOrPlayer)
    {
        attachControllerOfType(typeof(CarController_UserInput));
    }
    [RPC]
    public virtual void SetCarRaceProgress(string data)
    {
        string[] fields = data.Split(';');
        if ((fields != null ? fields.Length : 0) == 2)
        {
            int position = int.Parse(fields[0]);
            int lap = int.Parse(fields[1]);
            Script__GameLogic.SetCarRaceProgress(position, lap);
        }
    }

    /// <summary>
    /// Physics step. Remote cars have no locally driven velocity, so their speed comes from
    /// displacement. Controls apply only after setReady and while no crash is starting; hasCrashed
    /// may itself start one here.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (isLocalPlayer) carCurrentSpeed = rigidBody.velocity.magnitude;
        else UpdateNetworkPlayerSpeed();
        if (ready && !hasCrashed()) updateControls();
    }

    /// <summary>
    /// Per-frame work runs before ready too, except particles. Roll checks pause while a reset is
    /// in progress.
    /// </summary>
    public virtual void Update()
    {
        if (ready) UpdateParticleEffects();
        updateEngineSound();
        if (!isResetting) checkForRoll();
        UpdateShadow();
        DetectGround();
    }

    /// <summary>
    /// Speed from how far the synced transform moved over one fixed step. For example, 0.25 units
    /// over 0.02 s gives 12.5.
    /// </summary>
    public virtual void UpdateNetworkPlayerSpeed()
    {
        Vector3 position = transform.position;
        carCurrentSpeed = Vector3.Distance(carPreviousPos, position) / Time.fixedDeltaTime;
        carPreviousPos = position;
    }

    /// <summary>
    /// Waits 4 s, then counts frames in windows just over 3 s. A window below about 91 frames
    /// (count × 0.33 &lt; 30, roughly 30 fps) ends the loop and marks the hardware slow. Otherwise
    /// it keeps polling for the life of the car.
    /// </summary>
    public virtual IEnumerator CheckFrameRate()
    {
        MonoBehaviour.print("**************** Now polling framerate ****************");
        yield return new WaitForSeconds(4);
        int tempCount;
        tempCount = default(int);
        float tempTime;
        tempTime = default(float);
        tempTime = Time.time;
        while (true)
        {
            tempCount++;
            if (Time.time - tempTime > 3)
            {
                if (tempCount * 0.33f < 30) break;
                tempTime = Time.time;
                tempCount = 0;
            }
            yield return null;
        }
        slowHardware = true;
        if (!isLocalPlayer) skidMarkSafe = false;
    }

    public virtual void UpdateParticleEffects()
    {
        // Accumulators turn rates into whole emissions. At speed 10 and 60 fps, dust gains (0.05 +
        // 0.1) × 60 / 60 = 0.15 per frame, about one puff every 7 frames. Skid gains 0.75 per
        // frame. Each call emits at most one of each, so a backlog drains one per frame.
        dustEmitCount += (0.05f + (carCurrentSpeed * 0.01f)) * 60f * Time.deltaTime;
        skidEmitCount += 45f * Time.deltaTime;
        if (!hasCrashed())
        {
            if (skidEmitCount >= 1f)
            {
                // In order of priority: flames while the nitro countdown runs, then skidmarks on
                // terrain 0, then closing any open skid trail when skidding elsewhere or in the
                // air.
                if (nitrousFlameCountdown > 0) makeFlametrail();
                else if (carGrounded && currentTerrain == 0 && isSkidding)
                {
                    if (skidMarkSafe) makeSkidmarks();
                }
                else if (isSkidding && skidEmitter_BL != null)
                {
                    Vector3 normalized = rigidBody.velocity.normalized;
                    normalized.y = 0;
                    Vector3 up = Vector3.up;
                    skidEmitter_BL.AddPoint(normalized, up, 0);
                    skidEmitter_BR.AddPoint(normalized, up, 0);
                    skidEmitter_BL.EndSkid();
                    skidEmitter_BR.EndSkid();
                }
                skidEmitCount--;
            }
            if (carGrounded && dustEmitCount >= 1f)
            {
                emitDust();
                dustEmitCount--;
            }
        }
    }

    public virtual void Disconnected()
    {
        MonoBehaviour.print("*** car disconnected ***");
        // Hides this car's shadow and name label when its player leaves.
        if ((bool) carShadow && (bool) carShadow.gameObject) carShadow.gameObject.active = false;
        if ((bool) MP_NameObjectTransform) MP_NameObjectTransform.gameObject.active = false;
    }
    public virtual void setCarID(int id) => carNum = id;
    public virtual int getCarID() => carNum;
    public virtual bool getLocalPlayer() => isLocalPlayer;
    /// <summary>
    /// Destroys any existing controller before adding the new one. A first controller stays
    /// disabled until setReady enables it, while a replacement is enabled at once because the race
    /// is already running.
    /// </summary>
    public virtual void attachControllerOfType(Type controller)
    {
        bool replacedController = false;
        if ((bool) Script__ControllerLogic)
        {
            UnityEngine.Object.Destroy(Script__ControllerLogic);
            replacedController = true;
        }
        Script__ControllerLogic = gameObject.AddComponent(controller) as CarControllerLogic;
        Script__ControllerLogic.enabled = replacedController;
        if (controller == typeof(CarController_AI) && !replacedController)
        {
            float aiStartDelayTime = ((AIManager) GameObject.Find("GameLogic").GetComponent(typeof(AIManager))).aiStartDelayTime;
        }
        // For the local car, the LogicCollider tag marks whether it is player or AI driven.
        controlledByAI = controller == typeof(CarController_AI);
        if (isLocalPlayer) 
            if (controlledByAI) transform.Find("LogicCollider").tag = "IgnoreMe"; 
            else transform.Find("LogicCollider").tag = "PlayerCar";
    }

    /// <summary>
    /// Copies position and rotation so the shared respawn object does not follow the source
    /// transform. In reverse races it turns 180° about local z, the yaw axis, and then tells the
    /// controller to update its respawn target.
    /// </summary>
    public virtual void setRespawnPoint(Transform newPoint)
    {
        respawnPoint.position = newPoint.position;
        respawnPoint.rotation = newPoint.rotation;
        if (GameManager.race_Reverse) respawnPoint.Rotate((Vector3.forward * 180f));
        if ((bool) Script__ControllerLogic) Script__ControllerLogic.setRespawnNavPoint();
    }
    /// <summary>
    /// Must follow initialiseCarData, since it enables Script__ControllerLogic without a null
    /// check. It lowers static friction to 0.05 and gives the car a full roll and crash allowance
    /// from now.
    /// </summary>
    public virtual void setReady()
    {
        SetStaticFriction2(0.5f);
        ready = true;
        carGrounded = true;
        noGroundTime = Time.time + maximumRollTime;
        noCrashTime = Time.time + maximumCrashTime;
        crashed = false;
        Script__ControllerLogic.enabled = true;
    }
    /// <summary>
    /// Starts a crash only when the car is ready, airborne past noCrashTime, not already crashed or
    /// resetting, and pitched with eulerAngles.x below 220 or above 320. For example, airborne at x
    /// = 10 crashes, while x = 270 does not. The return value is true only on the call that starts
    /// the crash.
    /// </summary>
    public virtual bool hasCrashed()
    {
        int crashStarted;
        if (!(carGrounded || crashed || isResetting || !ready || !(Time.time > noCrashTime)) && (carTrans.eulerAngles.x < 220 || !(carTrans.eulerAngles.x <= 320)))
        {
            crashed = true;
            StartCoroutine(crash());
            crashStarted = 1;
        }
        else crashStarted = 0;
        return crashStarted != 0;
    }

    /// <summary>
    /// Runs each physics step while ready. It applies steering downforce and lateral grip, updates
    /// skid and nitro state, applies throttle and boost forces, and rotates the car. A crash
    /// starting in this step skips it.
    /// </summary>
    public virtual void updateControls()
    {
        if (!isResetting && carGrounded)
        {
            // Pushes along local -z, toward the ground, in proportion to speed, top speed and
            // steering. At speed 10, top speed 12.5 and half lock: 10 × 0.125 × 0.5 = 0.625.
            rigidBody.AddRelativeForce((-Vector3.forward * carCurrentSpeed) * (carMaxSpeed * 0.01f) * Mathf.Abs(control_Steering));
            ApplyAnisotropicFriction();
        }
        // Hysteresis: a skid starts above 15 drift at speed over 1 and ends below 8, when airborne
        // or resetting, or off terrain 0. Between 8 and 15 the state is kept, so marks don't
        // flicker.
        bool startSkid = carGrounded && !isResetting && Mathf.Abs(Script__BodyRoll.drift) > 15f && carCurrentSpeed > 1f;
        bool stopSkid = !carGrounded || isResetting || Mathf.Abs(Script__BodyRoll.drift) < 8f || !(currentTerrain == 0);
        Vector3 normalized;
        Vector3 up;
        if (startSkid) isSkidding = true;
        else if (isSkidding)
        {
            if (stopSkid)
            {
                // Closes the trail with a zero-intensity point at the current flat heading before
                // ending the skid.
                if (skidEmitter_BL != null && isSkidding)
                {
                    normalized = rigidBody.velocity.normalized;
                    normalized.y = 0;
                    up = Vector3.up;
                    skidEmitter_BL.AddPoint(normalized, up, 0);
                    skidEmitter_BR.AddPoint(normalized, up, 0);
                    skidEmitter_BL.EndSkid();
                    skidEmitter_BR.EndSkid();
                }
                isSkidding = false;
            }
        }
        float driftAmount = Mathf.Clamp01(Mathf.Abs(Script__BodyRoll.drift) * 0.02f);
        if (carAudio_Skidding.isPlaying) 
            if (!isSkidding)
            {
                // Without a skid the sound fades by 0.02 volume and 0.005 pitch per step, and
                // stops at zero.
                carAudio_Skidding.volume = carAudio_Skidding.volume - 0.02f;
                carAudio_Skidding.pitch = carAudio_Skidding.pitch - 0.005f;
                if (carAudio_Skidding.volume == 0) carAudio_Skidding.Stop();
            }
            else
            {
                // Louder with drift and speed. At drift 30 (0.6) and speed 10: 0.1 + 0.6 × 0.5 ×
                // 0.75 = 0.325, times the user volume.
                carAudio_Skidding.volume = (0.1f + (driftAmount * 0.5f * (carCurrentSpeed * 0.075f))) * GameManager.user_settings_SoundVolume;
                carAudio_Skidding.pitch = 1f + (driftAmount * 0.15f);
            }
        else if (isSkidding) carAudio_Skidding.Play();
        if (carGrounded && !isResetting && !nitroActivated && nitrousLive && !(carNitrosRemaining <= 0)) nitroPossible = true;
        else nitroPossible = false;
        if (nitrousFlameCountdown > 0)
        {
            nitrousFlameCountdown--;
            if (nitrousFlameCountdown == 0 && isLocalPlayer)
            {
                Script__GameUIHandler.endNitro();
                Script__GameUIHandler.setAvailableNitros(((int) carNitrosRemaining));
            }
        }
        control_Steering = Script__ControllerLogic.output_Steering;
        float accelerator = Script__ControllerLogic.output_Accelerator;
        // Consumes one FireNitro request. It spends a charge (never below 0), starts 50 steps of
        // flames and raises the local car's solver iterations for the burst.
        if (control_FireNitro)
        {
            nitroActivated = true;
            if (isLocalPlayer) rigidBody.solverIterations = maxIterations;
            carAudio_Nitro.volume = GameManager.user_settings_SoundVolume;
            carAudio_Nitro.Play();
            emitNitroBurst();
            nitrousFlameCountdown = 50;
            carNitrosRemaining -= 1;
            if (!(carNitrosRemaining >= 0)) carNitrosRemaining = 0;
            control_FireNitro = false;
        }
        // Acceleration tapers near top speed. With top speed 12.5, speed 12 gives (13.7 − 12) × 5
        // / 12.5 = 0.68. Lower speeds cap at 1.
        float accelFactor = ((carMaxSpeed + 1.2f) - carCurrentSpeed) * 5f / carMaxSpeed;
        if (!(accelFactor <= 1f)) accelFactor = 1f;
        // The boost forces full throttle and adds force each step until nozLeft goes from 10 below
        // 0, 11 steps. delayNitrous then runs a 0.1 s cooldown.
        if (nitroActivated && !isResetting)
        {
            accelerator = 1f;
            rigidBody.AddRelativeForce(Vector3.right * carAcceleration * nitrousPower * carMassMultiplier);
            nozLeft--;
            if (nozLeft < 0)
            {
                if (isLocalPlayer) rigidBody.solverIterations = minIterations;
                nitroActivated = false;
                StartCoroutine(delayNitrous());
            }
        }
        // Throttle force only below top speed, on the ground and not resetting. Input at or below
        // -0.5 adds no force here.
        if (!(accelerator <= -0.5f) && !(carCurrentSpeed >= carMaxSpeed) && carGrounded && !isResetting) rigidBody.AddRelativeForce((Vector3.right * carAcceleration * accelFactor) * carMassMultiplier * accelerator);
        turnWheels(control_Steering);
        // Spin angle grows by speed × 100 degrees per second, wrapped to 0–360.
        wheelRotation = ((wheelRotation + (Time.deltaTime * carCurrentSpeed * 100)) % 360f);
        spinWheels();
        float airZ;
        Vector3 airAngles;
        if (carGrounded)
        {
            // Yaws about local z by steering × 3.8 degrees per 60 fps frame, about 228°/s at full
            // lock. In the air the rate is a tenth of that.
            float z = carTrans.localEulerAngles.z + (control_Steering * carSteerSpeed * (Time.deltaTime * 60f));
            Vector3 groundAngles = carTrans.localEulerAngles;
            groundAngles.z = z;
            carTrans.localEulerAngles = groundAngles;
        }
        else
        {
            airZ = carTrans.localEulerAngles.z + (control_Steering * carSteerSpeed * 0.1f * (Time.deltaTime * 60f));
            airAngles = carTrans.localEulerAngles;
            airAngles.z = airZ;
            carTrans.localEulerAngles = airAngles;
        }
    }

    /// <summary>
    /// Only sets a request; updateControls carries it out on the next step. Online, the local fire
    /// event is also raised.
    /// </summary>
    public virtual void FireNitro()
    {
        control_FireNitro = true;
        if (GameManager.game_Mode == gameMode.multiplayer) GlobalEventController.OnLocalPlayerFireNitro();
    }

    public virtual void DetectGround()
    {
        if (_detectGroundFrequency < 3) _detectGroundFrequency++;
        else
        {
            _detectGroundFrequency = 0;
            int layerMask = 65536;
            float maxDistance = 2f;
            RaycastHit hitInfo = new RaycastHit();
            Vector3 origin = carTrans.position + new Vector3(0, 0.25f, 0);
            float time = Time.time;
            // Same downward ray as PlaceCar but 2 units long. A hit pushes the roll and crash
            // deadlines ahead, so only sustained air time lets them lapse.
            carGrounded = Physics.Raycast(origin, -(carTrans.forward), out hitInfo, maxDistance, layerMask);
            if (carGrounded)
            {
                noGroundTime = time + maximumRollTime;
                noCrashTime = time + maximumCrashTime;
            }
        }
    }

    /// <summary>
    /// Places the shadow on the ground up to 16 units below, shrinking it with height: scale = 1 −
    /// ((d − 1) / 3) / 6. At d = 4 that is about 0.83, and at d = 16 it is about 0.17. It is hidden
    /// when the car body is off camera or no ground is hit.
    /// </summary>
    public virtual void UpdateShadow()
    {
        if (carShadow == null) return;
        if (!refCarBodyRenderer.isVisible) carShadow.localScale = Vector3.zero;
        else
        {
            RaycastHit hitInfo = new RaycastHit();
            Vector3 origin = new Vector3(0, 0.25f, 0);
            float farDistance = 4f;
            float nearDistance = 1f;
            float rayLength = 16f;
            float heightOffset = 0.1f;
            Vector3 rayOrigin = carTrans.position + origin;
            int layerMask = 65536;
            Vector3 normal = Vector3.up;
            float shadowScale = 1f;
            if (Physics.Raycast(rayOrigin, -Vector3.up, out hitInfo, rayLength, layerMask))
            {
                Vector3 point = hitInfo.point;
                point.y += heightOffset;
                normal = hitInfo.normal;
                shadowScale = 1f - (((hitInfo.distance - nearDistance) / (farDistance - nearDistance)) / 6f);
                if (!(shadowScale >= 0)) shadowScale = 0;
                carShadow.position = point;
                carShadow.rotation = Quaternion.LookRotation(normal, -carTrans.up);
                carShadow.localScale = new Vector3(shadowScale * 1.2f, shadowScale * 1.22f, 1f);
            }
            else carShadow.localScale = Vector3.zero;
        }
    }

    public virtual void updateEngineSound()
    {
        if (GlobalEventController.isGamePaused) carAudio.volume = 0;
        else
        {
            // Pitch and volume rise linearly with speed and reach their set maxima at speed 20:
            // pitch 0.5 + 20 × 0.05 × 1.5 = 2.0, volume 0.35 × user volume. Above 20 they keep
            // rising.
            carAudio.pitch = (carCurrentSpeed * 0.05f * (carAudioMaxPitch - carAudioMinPitch)) + carAudioMinPitch;
            carAudio.volume = ((carCurrentSpeed * 0.05f * (carAudioMaxVol - carAudioMinVol)) + carAudioMinVol) * GameManager.user_settings_SoundVolume;
        }
    }

    /// <summary>
    /// Cooldown after a burst. Nitro re-arms after 0.1 s only if charges remain; otherwise a later
    /// pickup re-arms it.
    /// </summary>
    public virtual IEnumerator delayNitrous()
    {
        nitrousLive = false;
        yield return new WaitForSeconds(0.1f);
        if (!(carNitrosRemaining <= 0))
        {
            nitrousLive = true;
            nozLeft = 10;
        }
    }

    public virtual void getPickup(int pickupType)
    {
        if (pickupType == 0)
        {
            carNitrosRemaining += 1;
            // Caps charges at the base count (stat column 1) plus the nitro upgrade. Going from 0
            // to 1 re-arms nitro, which delayNitrous left off.
            if (!(carNitrosRemaining <= GameManager.carBaseStats[GameManager.MPplayer[carNum].carType][1] + GameManager.MPplayer[carNum].upgradeLevel_Nitro)) carNitrosRemaining = GameManager.carBaseStats[GameManager.MPplayer[carNum].carType][1] + GameManager.MPplayer[carNum].upgradeLevel_Nitro;
            else if (carNitrosRemaining == 1)
            {
                nitrousLive = true;
                nozLeft = 10;
            }
            if (isLocalPlayer)
            {
                Script__GameUIHandler.addNitro();
                Script__GameUIHandler.setAvailableNitros(((int) carNitrosRemaining));
            }
        }
        else if (pickupType == 1 && isLocalPlayer)
        {
            GameManager.cupPickupCash += 50;
            Script__GameLogic.cashPickupsCollected = Script__GameLogic.cashPickupsCollected + 1;
        }
        else if (pickupType == 2 && isLocalPlayer)
        {
            GameManager.cupPickupCash += 100;
            Script__GameLogic.cashPickupsCollected = Script__GameLogic.cashPickupsCollected + 1;
        }
        else if (pickupType == 3 && isLocalPlayer)
        {
            GameManager.cupPickupCash += 150;
            Script__GameLogic.cashPickupsCollected = Script__GameLogic.cashPickupsCollected + 1;
        }
        // The pickup sound is indexed by pickup type, so the array needs an entry for every type.
        if (isLocalPlayer) AudioSource.PlayClipAtPoint(GameManager.pickupSound[pickupType], transform.position, GameManager.user_settings_SoundVolume);
    }

    public virtual void turnWheels(float dir)
    {
        // Both steering pivots turn to input × 55°, for example −0.5 gives −27.5°.
        float leftAngle = dir * frontTyresMaxSteer;
        Vector3 leftPivotAngles = carSteeringPivot[0].localEulerAngles;
        leftPivotAngles.z = leftAngle;
        carSteeringPivot[0].localEulerAngles = leftPivotAngles;
        float rightAngle = dir * frontTyresMaxSteer;
        Vector3 rightPivotAngles = carSteeringPivot[1].localEulerAngles;
        rightPivotAngles.z = rightAngle;
        carSteeringPivot[1].localEulerAngles = rightPivotAngles;
    }

    public virtual void spinWheels()
    {
        Vector3 frontLeftAngles = carTyres[0].localEulerAngles;
        frontLeftAngles.y = wheelRotation;
        carTyres[0].localEulerAngles = frontLeftAngles;
        Vector3 frontRightAngles = carTyres[1].localEulerAngles;
        frontRightAngles.y = wheelRotation;
        carTyres[1].localEulerAngles = frontRightAngles;
        Vector3 backLeftAngles = carTyres[2].localEulerAngles;
        backLeftAngles.y = wheelRotation;
        carTyres[2].localEulerAngles = backLeftAngles;
        Vector3 backRightAngles = carTyres[3].localEulerAngles;
        backRightAngles.y = wheelRotation;
        carTyres[3].localEulerAngles = backRightAngles;
    }

    /// <summary>
    /// Freezes control for 0.1 s, then respawns the car and releases the crash latch.
    /// </summary>
    public virtual IEnumerator crash()
    {
        Script__ControllerLogic.enabled = false;
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(resetCar());
        Script__ControllerLogic.enabled = true;
        crashed = false;
    }
    /// <summary>
    /// Respawns once noGroundTime has passed while ready, meaning no ground hit for maximumRollTime
    /// seconds.
    /// </summary>
    public virtual void checkForRoll()
    {
        if (!(Time.time <= noGroundTime) && ready)
        {
            StartCoroutine(resetCar());
            crashed = false;
        }
    }
    /// <summary>
    /// Moves the car 1 unit above the respawn point with zero velocity and full fresh deadlines.
    /// isResetting is held for one frame, blocking forces and repeat resets.
    /// </summary>
    public virtual IEnumerator resetCar()
    {
        if (!isResetting)
        {
            if (GameManager.debugOn) MonoBehaviour.print(("* respawning car " + carNum) + " *");
            isResetting = true;
            Vector3 tempPos = respawnPoint.position;
            tempPos.y = tempPos.y + 1f;
            carTrans.position = tempPos;
            rigidBody.velocity = Vector3.zero;
            carTrans.rotation = respawnPoint.rotation;
            noGroundTime = Time.time + maximumRollTime;
            noCrashTime = Time.time + maximumCrashTime;
            Script__ControllerLogic.respawned();
            yield return null;
            isResetting = false;
        }
    }

    public virtual void setSkin(int newSkin)
    {
    }
    /// <summary>
    /// A level of −10 or lower leaves that upgrade unchanged. Every call recomputes all physics
    /// values.
    /// </summary>
    public virtual void setUpgrades(int newTyreLevel, int newAccelerationLevel, int newTopSpeedLevel, int newNitroLevel)
    {
        MonoBehaviour.print("- setUpgrades()");
        if (newTyreLevel > -10) upgrade_Tyres = newTyreLevel;
        if (newAccelerationLevel > -10) upgrade_Accel = newAccelerationLevel;
        if (newTopSpeedLevel > -10) upgrade_Speed = newTopSpeedLevel;
        if (newNitroLevel > -10) upgrade_Nitro = newNitroLevel;
        initialisePhysicsProperties();
    }

    public virtual void initialisePhysicsProperties()
    {
        // Each car type sets its mass multiplier, centre of mass and mass (0.1 × multiplier). A
        // type with no case keeps the previous multiplier.
        switch (carType)
        {
            case carTypes.hatchback:
                MonoBehaviour.print(" - hatchback");
                carMassMultiplier = 2f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.12f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.lemans:
                MonoBehaviour.print(" - lemans");
                carMassMultiplier = 2f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.14f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.stockcar:
                MonoBehaviour.print(" - pickup");
                carMassMultiplier = 2.8f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.11f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.truck:
                MonoBehaviour.print(" - bigrig");
                carMassMultiplier = 4.2f;
                rigidBody.centerOfMass = new Vector3(0.2f, 0, -0.09f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                Script__BodyRoll.setRideHeight(0.14f);
                break;
            case carTypes.fruitninja:
                MonoBehaviour.print(" - fruitninja");
                carMassMultiplier = 2.4f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.14f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.sports:
                MonoBehaviour.print(" - sports");
                carMassMultiplier = 2f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.14f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.sprint:
                MonoBehaviour.print(" - sprint");
                carMassMultiplier = 1.7f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.12f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.buggy:
                MonoBehaviour.print(" - buggy");
                carMassMultiplier = 2f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.14f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.hotrod:
                MonoBehaviour.print(" - hotrod");
                carMassMultiplier = 2.4f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.12f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.sedan:
                MonoBehaviour.print(" - sedan");
                carMassMultiplier = 2.4f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.12f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.bus:
                MonoBehaviour.print(" - bus");
                carMassMultiplier = 4.4f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.12f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.santa:
                MonoBehaviour.print(" - santa");
                carMassMultiplier = 1.8f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.14f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.ledorean:
                MonoBehaviour.print(" - ledorean");
                carMassMultiplier = 2f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.12f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.fourwd:
                MonoBehaviour.print(" - 4wd");
                carMassMultiplier = 2f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.1f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.muscle:
                MonoBehaviour.print(" - muscle");
                carMassMultiplier = 2.2f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.12f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.touring:
                MonoBehaviour.print(" - touring");
                carMassMultiplier = 2f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.14f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.van:
                MonoBehaviour.print(" - van");
                carMassMultiplier = 2.8f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.12f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.formula:
                MonoBehaviour.print(" - formula");
                carMassMultiplier = 1.6f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.16f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.supercar:
                MonoBehaviour.print(" - supercar");
                carMassMultiplier = 2f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.14f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.roadster:
                MonoBehaviour.print(" - roadster");
                carMassMultiplier = 2.1f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.16f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.tf2truck:
                MonoBehaviour.print(" - flatbed");
                carMassMultiplier = 3.3f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.15f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
            case carTypes.aperture:
                MonoBehaviour.print(" - prototype");
                carMassMultiplier = 2f;
                rigidBody.centerOfMass = new Vector3(0, 0, -0.14f);
                rigidBody.mass = 0.1f * carMassMultiplier;
                break;
        }
        // Stat columns: 0 grip, 1 nitro charges, 2 acceleration, 3 top speed, 4 nitro power.
        vehicle_BaseAccel = GameManager.carBaseStats[(int) carType][2];
        vehicle_BaseSpeed = GameManager.carBaseStats[(int) carType][3];
        vehicle_BaseGrip = GameManager.carBaseStats[(int) carType][0];
        vehicle_BaseNitro = GameManager.carBaseStats[(int) carType][4];
        // Each upgrade level adds an equal share of the gap to the fully upgraded stat. For
        // example, base 12.5, full 15, 5 steps and level 2 gives 12.5 + 2 × 2.5 / 5 = 13.5.
        carAcceleration = vehicle_BaseAccel + (upgrade_Accel * (GameManager.carFullyUpgradedStats[(int) carType][2] - GameManager.carBaseStats[(int) carType][2]) / GameManager.carNumUpgrades[(int) carType][2]);
        carHandling = vehicle_BaseGrip + (upgrade_Tyres * (GameManager.carFullyUpgradedStats[(int) carType][0] - GameManager.carBaseStats[(int) carType][0]) / GameManager.carNumUpgrades[(int) carType][0]);
        carMaxSpeed = vehicle_BaseSpeed + (upgrade_Speed * (GameManager.carFullyUpgradedStats[(int) carType][3] - GameManager.carBaseStats[(int) carType][3]) / GameManager.carNumUpgrades[(int) carType][3]);
        updatePhysicsProperties();
        nitrousPower = vehicle_BaseNitro;
        // Refills charges and re-arms nitro, so changing upgrades mid-race also resets nitro.
        carNitrosRemaining = GameManager.carBaseStats[(int) carType][1] + upgrade_Nitro;
        nitrousLive = true;
        nozLeft = 10;
        if (isLocalPlayer) Script__GameUIHandler.setMaxNitros(((int) carNitrosRemaining));
        ((CarBodyRoll)gameObject.GetComponent(typeof(CarBodyRoll))).SetTyresUpgradeLevel(upgrade_Tyres);
    }

    public virtual void updatePhysicsProperties()
    {
        // Dynamic friction is 0.3 × grip factor, with the factor capped at 1.5. Static friction is
        // 0.1 × staticFriction2. Both write to the collider's material.
        baseDynamicFriction = 1f * currentTerrainGripFactor;
        if (!(baseDynamicFriction <= 1.5f)) baseDynamicFriction = 1.5f;
        rigidBody.GetComponent<Collider>().material.dynamicFriction = baseDynamicFriction * 0.3f;
        baseStaticFriction = 0.1f;
        rigidBody.GetComponent<Collider>().material.staticFriction = baseStaticFriction * staticFriction2;
        // Top turn rate equals carSteerSpeed, 3.8 rad/s.
        rigidBody.maxAngularVelocity = carSteerSpeed;
        rigidBody.drag = carDrag * currentTerrainDragFactor;
        // The local car gets more angular drag (2, or 4 on tracks 3–8, 15 and 16) and more solver
        // iterations than other cars.
        if (isLocalPlayer)
        {
            rigidBody.angularDrag = 2f;
            int race_Track = GameManager.race_Track;
            if (race_Track == 3 || race_Track == 4 || race_Track == 5 || race_Track == 6 || race_Track == 7 || race_Track == 8 || race_Track == 15 || race_Track == 16) rigidBody.angularDrag = 4f;
            rigidBody.solverIterations = minIterations;
        }
        else
        {
            rigidBody.angularDrag = 0.05f;
            rigidBody.solverIterations = 4;
        }
        // The Track2 levels override the values above for the local car and raise both iteration
        // fields, so nitro toggling also stays at 12.
        if (Application.loadedLevelName == "Track2" || Application.loadedLevelName == "Track2_Night")
            if (isLocalPlayer)
            {
                minIterations = 12;
                maxIterations = 12;
                rigidBody.solverIterations = minIterations;
                rigidBody.angularDrag = 8f;
            }
    }

    /// <summary>
    /// Local y is the sideways axis here, since x drives and z is up. The force opposes the
    /// sideways direction with a fixed size of grip × 3.33 × handling: 1 × 3.33 × 0.6 ≈ 2 for a
    /// base car.
    /// </summary>
    public virtual void ApplyAnisotropicFriction()
    {
        Vector3 localVelocity = carTrans.InverseTransformDirection(rigidBody.velocity);
        rigidBody.AddRelativeForce(new Vector3(0, -localVelocity.normalized.y * baseDynamicFriction * 3.3333333f * carHandling, 0));
        rigidBody.velocity = carTrans.TransformDirection(localVelocity);
    }

    /// <summary>
    /// Re-applies both friction values because the static value depends on the new multiplier.
    /// </summary>
    public virtual void SetStaticFriction2(float amount)
    {
        staticFriction2 = amount;
        rigidBody.GetComponent<Collider>().material.dynamicFriction = baseDynamicFriction * 0.3f;
        rigidBody.GetComponent<Collider>().material.staticFriction = baseStaticFriction * staticFriction2;
    }

    /// <summary>
    /// Switches dust and skid sound to the new terrain and remembers the old one for
    /// RevertTerrainType.
    /// </summary>
    public virtual void SetTerrainType(int terrainType)
    {
        prevTerrain = currentTerrain;
        currentTerrain = terrainType;
        dustEmitter = particleEmitterHolder[currentTerrain];
        dustEmitterTransform = particleEmitterHolder[currentTerrain].transform;
        carAudio_Skidding.clip = terrainSkidSound[currentTerrain];
        terrainTransitionCount = 0;
    }

    /// <summary>
    /// Sets the terrain without touching prevTerrain.
    /// </summary>
    public virtual void RevertTerrainTypeExplicit(int terrainType)
    {
        currentTerrain = terrainType;
        dustEmitter = particleEmitterHolder[currentTerrain];
        dustEmitterTransform = particleEmitterHolder[currentTerrain].transform;
        carAudio_Skidding.clip = terrainSkidSound[currentTerrain];
        terrainTransitionCount = 0;
    }

    /// <summary>
    /// The argument is not read; the remembered previous terrain is restored.
    /// </summary>
    public virtual void RevertTerrainType(int terrainType)
    {
        currentTerrain = prevTerrain;
        dustEmitter = particleEmitterHolder[currentTerrain];
        dustEmitterTransform = particleEmitterHolder[currentTerrain].transform;
        carAudio_Skidding.clip = terrainSkidSound[currentTerrain];
        terrainTransitionCount = 0;
    }

    public virtual void emitDust()
    {
        // No dust below speed 2. On tracks with the skid-only rule, no dust unless skidding.
        if (!(carCurrentSpeed >= 2f)) return;
        if (bTerrainCheck && !isSkidding) return;
        dustEmitterTransform.position = dustEmitSource.position;
        if (slowHardware) emitFrame = !emitFrame;
        if (emitFrame) dustEmitter.Emit(1);
    }

    public virtual void emitNitroBurst()
    {
        nitroBurstEmitterTransform.position = dustEmitSource.position;
        nitroBurstEmitter.Emit(1);
    }

    /// <summary>
    /// Intensity is |drift| / 40, clamped to 1, so drift 20 gives 0.5. Points use the flat velocity
    /// direction.
    /// </summary>
    public virtual void makeSkidmarks()
    {
        if (skidEmitter_BL != null)
        {
            float intensity = Mathf.Clamp01(Mathf.Abs(Script__BodyRoll.drift) / 40f);
            Vector3 normalized = rigidBody.velocity.normalized;
            normalized.y = 0;
            Vector3 up = Vector3.up;
            skidEmitter_BL.AddPoint(normalized, up, intensity);
            skidEmitter_BR.AddPoint(normalized, up, intensity);
        }
    }

    public virtual void makeFlametrail()
    {
        // One flame particle 0.3 units below each rear wheel, from the shared emitter moved twice.
        flameEmitterTransform.position = carTyres[2].position;
        float leftY = flameEmitterTransform.position.y - 0.3f;
        Vector3 leftPosition = flameEmitterTransform.position;
        leftPosition.y = leftY;
        flameEmitterTransform.position = leftPosition;
        flameEmitter.Emit(1);
        flameEmitterTransform.position = carTyres[3].position;
        float rightY = flameEmitterTransform.position.y - 0.3f;
        Vector3 rightPosition = flameEmitterTransform.position;
        rightPosition.y = rightY;
        flameEmitterTransform.position = rightPosition;
        flameEmitter.Emit(1);
    }

    public virtual void setShaderParams(Material carMat)
    {
    }
}
