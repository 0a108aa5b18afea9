/*
 * Runs scene scripts in this process. Each test places components on new objects with Place,
 * advances the engine with Run or Engine.Frame, and checks transforms, materials, preferences and
 * the captured console log. The constructor resets the static engine and game state before each
 * test: data folder, PlayerPrefs, live objects, level, a 1280 by 720 screen, a resting
 * acceleration and no game mode. Dispose deletes the data folder. Log fails the test if the
 * captured output contains the word Exception. Tests that change other statics, such as the system
 * language or GameManager flags, set them back themselves.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts that sit in scenes, placed on objects in this process and run through the engine's frames.
// The engine is static: each test starts from an empty scene.
public class PropsSceneTests : IDisposable
{
    /// <summary>
    /// A new folder name for each test, since xunit creates a new instance of the class for every
    /// test.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public void Dispose() { Directory.Delete(data, true); }

    public PropsSceneTests()
    {
        Application.persistentDataPath = data;
        PlayerPrefs.DeleteAll();
        // ToList copies the live objects first, so destroying them does not change the sequence
        // being walked.
        foreach (GameObject left in Engine.Live().ToList()) UnityEngine.Object.DestroyImmediate(left);
        Application.LoadLevel("-");
        Screen.width = 1280; Screen.height = 720;
        // Acceleration of (0, 0, -1) is the resting value; the snow globe test returns to it after
        // its one-frame shake.
        Input.acceleration = new Vector3(0, 0, -1);
        GameManager.game_Mode = gameMode.none;
    }

    // What the scripts log while it runs; it fails on any exception they throw.
    static string Log(Action run)
    {
        TextWriter was = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { run(); }
        finally { Console.SetOut(was); }
        // Checked after Console is restored, so the failure message carries the whole log. An
        // exception thrown out of run propagates instead and never reaches this check.
        Assert.False(log.ToString().Contains("Exception"), log.ToString());
        return log.ToString();
    }

    /// <summary>
    /// Advances the engine's frames by the given number of seconds and returns what the scripts
    /// logged meanwhile.
    /// </summary>
    static string Run(float seconds) { return Log(() => Engine.RunSeconds(seconds)); }

    // An object as the scene holds it: its inspector values are set before it wakes.
    static T Place<T>(string name, Vector3 pos, Action<T> set = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        // The object stays inactive while the component is added and set, so Awake and OnEnable
        // run only at SetActive(true) and see the values from set, as for an object loaded with a
        // scene.
        go.SetActive(false);
        go.transform.parent = parent;
        go.transform.position = pos;
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void LanguageTableGivesTheChosenLanguagesText()
    {
        Application.systemLanguage = SystemLanguage.Unknown;
        string was = Directory.GetCurrentDirectory();
        // InitLanguage runs with the data folder as working directory, so relative file access
        // lands there. The directory is restored even if the call throws.
        Directory.SetCurrentDirectory(data);
        try { LanguageHandler.InitLanguage(); }
        finally { Directory.SetCurrentDirectory(was); }
        Assert.Equal("English", LanguageHandler.GetText(0));
        LanguageHandler.SetLanguage(SystemLanguage.French);
        Assert.Equal("Français", LanguageHandler.GetText(0));
        Assert.Equal("!!", LanguageHandler.GetText(450));
        // The constructor does not reset the system language, so the test sets it back itself.
        Application.systemLanguage = SystemLanguage.English;
    }

    [Fact]
    public void PromotionScreenFadesBetweenItsImagesAndSkipsToTheLoader()
    {
        // The Renderer is added inside set, so it exists when AdController wakes.
        AdController ad = Place<AdController>("Ad", Vector3.zero, a => a.gameObject.AddComponent<Renderer>());
        Material mat = ad.GetComponent<Renderer>().material;
        Run(0.1f);
        Assert.NotNull(ad.portalTexture);
        Assert.NotNull(ad.tf2Texture);
        // Forcing the first texture gives the timings below a known start.
        mat.mainTexture = ad.portalTexture;
        // By about 2.6 seconds the image is fully opaque. By 3.9 seconds it has switched to the
        // second texture in the middle of a fade. By 7.9 seconds it is back on the first.
        Run(2.5f);
        Assert.Equal(1f, mat.color.a);
        Run(1.3f);
        Assert.Same(ad.tf2Texture, mat.mainTexture);
        Assert.InRange(mat.color.a, 0.01f, 0.99f);
        Run(4f);
        Assert.Same(ad.portalTexture, mat.mainTexture);
        Assert.NotEqual(0f, ad.transform.position.x);
        Assert.Contains("OpenURL: http", Log(ad.openTrailer));
        Assert.Contains("OpenURL: http", Log(ad.openSteamLink));
        ad.skipToGame();
        Assert.Equal("Loader", Application.loadedLevelName);
    }

    [Fact]
    public void LayoutScriptsFitTheScreensAspect()
    {
        // At 1024 by 768 the aspect is 1.333, so the scripts take their 4:3 layout. The second
        // half switches to 1280 by 720 (1.778) while the same objects live, and checks that they
        // lay out again on later frames.
        Screen.width = 1024; Screen.height = 768;
        Transform scaled = Place<AspectRescale>("Scaled", Vector3.zero, a => a.actingForm = a.transform).transform;
        var sized = (RectTransform)Place<AspectSizeDelta>("Sized", Vector3.zero, a => a.actingForm = (RectTransform)a.transform).transform;
        var shifted = (RectTransform)Place<MainMenuPositionShift>("Shifted", Vector3.zero, a => a.actingForm = (RectTransform)a.transform).transform;
        CashSizer cash = Place<CashSizer>("Cash", Vector3.zero, c =>
        {
            c.cashObject = new GameObject("CashImage");
            c.cashAmount = (RectTransform)new GameObject("CashAmount").transform;
            c.cashBacking = (RectTransform)c.transform;
        });
        Transform droid = Place<DroidResizeScript>("Overlay", Vector3.zero, d => d.mode = mode.cupOverlayScaling).transform;
        GameObject platform = Place<OnlyShowOnPlatform>("AndroidOnly", Vector3.zero).gameObject;
        Place<AspectRules>("Rules", Vector3.zero);
        // hasStore is false while Store-Panel and Mid-Panel wake. Mid-Panel's named children are
        // created before its StoreToggle is added, so it can find them. hasStore goes back to true
        // before any frame runs.
        GameManager.hasStore = false;
        GameObject panel = Place<StoreToggle>("Store-Panel", Vector3.zero).gameObject;
        var mid = new GameObject("Mid-Panel");
        mid.SetActive(false);
        foreach (string child in new[] { "PurchaseSponsor", "Text_WinningLabel", "Text_Winnings", "MoneyFocus" })
            new GameObject(child).transform.parent = mid.transform;
        mid.AddComponent<StoreToggle>();
        mid.SetActive(true);
        GameManager.hasStore = true;
        PrintAspect print = Place<PrintAspect>("PrintAspect", Vector3.zero);
        // PrintAspect must log the 4:3 value it measured.
        Assert.Contains("Error: 1.333", Run(0.5f));
        Assert.Equal(0.85f, scaled.localScale.x, 3);
        Assert.Equal(-40f, sized.sizeDelta.x);
        Assert.Equal(114f, shifted.localPosition.x);
        Assert.False(cash.cashObject.activeSelf);
        Assert.Equal(400f, cash.cashBacking.sizeDelta.x);
        Assert.Equal(0.8876f, droid.localScale.x, 3);
        // DroidResizeScript removes itself once it has scaled its object.
        Assert.Null(droid.GetComponent<DroidResizeScript>());
        Assert.False(platform.activeSelf);
        Assert.False(panel.activeSelf);
        Assert.Equal(-100f, mid.transform.Find("PurchaseSponsor").localPosition.y);
        Assert.Equal(4.4f, mid.transform.Find("MoneyFocus").localPosition.x, 3);

        Screen.width = 1280; Screen.height = 720;
        Camera camera = Place<Camera>("Camera", Vector3.zero, c => c.gameObject.AddComponent<ChangeFieldOfView>());
        Run(0.5f);
        Assert.Equal(1f, scaled.localScale.x);
        Assert.Equal(-170f, sized.sizeDelta.x);
        Assert.Equal(0f, shifted.localPosition.x);
        Assert.True(cash.cashObject.activeSelf);
        Assert.Equal(86f, cash.cashAmount.localPosition.x);
        Assert.Equal(570f, cash.cashBacking.sizeDelta.x);
        // The camera's field of view is asserted for the 16:9 screen.
        Assert.Equal(39f, camera.fieldOfView);
        UnityEngine.Object.DestroyImmediate(print.gameObject);
    }

    [Fact]
    public void TrackPropsMoveAnimateAndFade()
    {
        // A 200 by 200 ground on layer 16, whose top face is at y 0 (centre -0.5, height 1), for
        // the tumbleweeds dropped from y 3 to land on.
        Place<BoxCollider>("Ground", new Vector3(0, -0.5f, 0), g => { g.gameObject.layer = 16; g.transform.localScale = new Vector3(200, 1, 200); });
        var weeds = new GameObject[3];
        var shadows = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            weeds[i] = Place<TumbleWeedIndiv>("TumbleWeed" + i, new Vector3(i * 5, 3f, 0), w => { w.gameObject.AddComponent<Rigidbody>(); w.gameObject.AddComponent<SphereCollider>(); }).gameObject;
            shadows[i] = new GameObject("Shadow" + i);
        }
        Place<TumbleShadow>("Shadows", Vector3.zero, t => { t.tumbleWeed = weeds; t.shadow = shadows; });
        Material water = Place<TropicalTrack_WaterAnimator>("Water", Vector3.zero, w => w.gameObject.AddComponent<Renderer>()).GetComponent<Renderer>().material;
        SnowGlobeWorking globe = Place<SnowGlobeWorking>("SnowGlobe", Vector3.zero);
        Transform wave = Place<WaveMotion>("Boat", Vector3.zero).transform;
        Transform gift = Place<RotateGift>("Gift", Vector3.zero, g => g.rotSpeed = 10).transform;
        AnimationState spin = null;
        Place<slowAnimation>("Windmill", Vector3.zero, a => spin = a.gameObject.AddComponent<Animation>()["Spin"]);
        Material front = Place<ForceRenderPosition>("Front", Vector3.zero, f => f.gameObject.AddComponent<Renderer>()).GetComponent<Renderer>().material;
        Transform turned = Place<ReverseOffset>("Sign", Vector3.zero, r => { r.testOverride = true; r.yOffset = 180; }).transform;
        PhysicMaterial ice = Place<BoxCollider>("Ice", new Vector3(0, 0, 50), c => c.gameObject.AddComponent<FrictionOverride>()).material;
        // slowHardware is true only while Snow, Lamp and Headlight wake and during the first 0.1
        // seconds, and the test expects those objects to be destroyed by the end. It is cleared
        // right after.
        GameManager.slowHardware = true;
        GameObject snow = Place<RemoveSnow>("Snow", Vector3.zero).gameObject;
        Transform lamp = Place<headlighthandler>("Lamp", Vector3.zero).transform;
        Transform car = new GameObject("Car1").transform;
        Transform lights = new GameObject("Lights").transform;
        lights.parent = new GameObject("Body").transform;
        lights.parent.parent = car;
        // The headlight sits under Car1/Body/Lights, three levels below the car root.
        GameObject pcLight = Place<HeadlightHandler_PC>("Headlight", Vector3.zero, h => h.gameObject.AddComponent<Light>(), lights).gameObject;
        // The spawner should create a Car_01_Hatchback child at its own position after its 0.5
        // second delay.
        AutoSpawn spawner = Place<AutoSpawn>("Spawn", new Vector3(0, 0, 30), a => { a.spawnName = "Car_01_Hatchback"; a.isCar = true; a.delay = 0.5f; });
        // The toy stays kinematic until the test releases it before the last long run, after which
        // it must be gone.
        Rigidbody toy = Place<Physics_DestructableToy>("Toy", new Vector3(0, 3, 70), t => { t.gameObject.AddComponent<BoxCollider>(); t.gameObject.AddComponent<Rigidbody>().isKinematic = true; }).GetComponent<Rigidbody>();
        CanvasGroup title = Place<TitleOverlay>("Title", Vector3.zero, t => t.group = t.gameObject.AddComponent<CanvasGroup>()).group;
        var revealed = new GameObject("Revealed");
        revealed.SetActive(false);
        GUITexture fade = Place<FadeOut>("Fade", Vector3.zero, f => { f.gameObject.AddComponent<GUITexture>(); f.speed = 0.05f; f.enableOnDeath = revealed; }).GetComponent<GUITexture>();
        GenericTransitionHandler slide = Place<GenericTransitionHandler>("Slide", Vector3.zero, g => g.startPos = 5);

        Run(0.1f);
        // The exit transition starts after the first frames. After the later runs the slide must
        // sit at x 5, its startPos.
        slide.StartCoroutine(slide.exit());
        GameManager.slowHardware = false;
        Assert.Equal(1f, ice.dynamicFriction);
        Run(1.9f);
        Assert.Equal(0f, globe.intertia);
        Assert.Equal(0f, globe.transform.eulerAngles.z);
        // A single frame with acceleration z 1.5 shakes the globe, which had no inertia before.
        Input.acceleration = new Vector3(0, 0, 1.5f);
        Engine.Frame();
        Input.acceleration = new Vector3(0, 0, -1);
        // Removing the title overlay takes its alpha to 0, and the object is gone by the checks
        // below.
        TitleOverlay.GetInstance().Remove();
        Run(3);
        Assert.True(globe.intertia > 0);
        Assert.NotEqual(0f, globe.transform.eulerAngles.z);
        Assert.True(weeds[0].transform.position.y < 2f);
        // Each shadow follows its tumbleweed at 0.4 further along x.
        Assert.Equal(weeds[2].transform.position.x + 0.4f, shadows[2].transform.position.x, 3);
        Assert.NotEqual(0f, water.mainTextureOffset.x);
        Assert.NotEqual(Vector3.zero, wave.position);
        // About 5 seconds have run (0.1 + 1.9 + one frame + 3), so a gift turning at 10 degrees a
        // second has reached about 50 degrees.
        Assert.InRange(gift.eulerAngles.y, 45f, 55f);
        Assert.Equal(0.7f, spin.speed);
        Assert.Equal(3000, front.renderQueue);
        Assert.Equal(180f, turned.localEulerAngles.y, 1);
        Assert.Equal(0.6f, ice.dynamicFriction);
        Assert.False(snow);
        Assert.False(lamp);
        Assert.False(pcLight);
        Assert.Equal(spawner.transform.position, spawner.transform.Find("Car_01_Hatchback(Clone)").position);
        Assert.Equal(0f, title.alpha);
        Assert.False(title);
        Assert.False(fade);
        Assert.True(revealed.activeSelf);
        // Deactivating the spawner's object removes its spawned car. After it is reactivated with
        // the component disabled, no new car appears.
        spawner.gameObject.SetActive(false);
        toy.isKinematic = false;
        Run(6.5f);
        Assert.Null(spawner.transform.Find("Car_01_Hatchback(Clone)"));
        Assert.False(toy);
        Assert.Equal(5f, slide.transform.position.x);
        spawner.gameObject.SetActive(true);
        spawner.enabled = false;
        Run(1);
        Assert.Null(spawner.transform.Find("Car_01_Hatchback(Clone)"));
    }

    /// <summary>
    /// Counts resetCar calls, so the test can see that ForceRespawn reached the player car.
    /// </summary>
    class Respawned : MonoBehaviour { public int count; public void resetCar() { count++; } }

    /// <summary>
    /// Each car starts at x -5, y 1, with gravity off and a speed of 10 along x. A car therefore
    /// reaches a trigger centred at x after about (x + 5) / 10 seconds: 1 second for FadeZone at 5,
    /// 2.9 seconds for Water at 24. Its tagged Body collider is what the triggers see.
    /// </summary>
    static Rigidbody Car(string name, float z, string tag)
    {
        Rigidbody car = Place<Rigidbody>(name, new Vector3(-5, 1, z), r => r.useGravity = false);
        car.velocity = new Vector3(10, 0, 0);
        Place<BoxCollider>("Body", car.transform.position, b => b.tag = tag, car.transform);
        return car;
    }

    /// <summary>
    /// A trigger box centred at (x, 1, z) and scaled to length along x, 3 across, so it covers x -
    /// length/2 to x + length/2 on the cars' path.
    /// </summary>
    static T Trigger<T>(string name, float x, float z, float length, Action<T> set = null) where T : Component
    {
        return Place<T>(name, new Vector3(x, 1, z), t =>
        {
            t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            t.transform.localScale = new Vector3(length, 3, 3);
            set?.Invoke(t);
        });
    }

    [Fact]
    public void TrackTriggersReactToTheCarsDrivingThrough()
    {
        new GameObject("GameLogic").AddComponent<AIManager>();
        // Car0 is tagged PlayerCar and drives at z 0. The AI car drives at z 10, the row where the
        // two nitro triggers sit.
        Respawned respawned = Car("Car0", 0, "PlayerCar").gameObject.AddComponent<Respawned>();
        CarController_AI ai = Car("Car1", 10, "Untagged").gameObject.AddComponent<CarController_AI>();
        var tree = new GameObject("Tree");
        // FadeZone spans x 3 to 7. The player car is inside it after the first second, hiding the
        // tree, and has left it by 7.5 seconds, showing the tree again.
        Trigger<FadeObjectOnTrigger>("FadeZone", 5, 0, 4, f => f.ObjectToFade = tree);
        AudioSource speaker = new GameObject("Speaker").AddComponent<AudioSource>();
        GameManager.user_settings_SoundVolume = 0.8f;
        // The bell must play at the 0.8 sound volume with a varied pitch. The 10-second clip is
        // still playing when checked.
        Trigger<PlaySoundOnTriggerEntry>("Bell", 12, 0, 1, p => { p.sourceToPlayFrom = speaker; p.soundToPlay = new AudioClip { length = 10 }; p.varyPitch = true; });
        Trigger<trigger_achievementsontrigger>("Jump", 18, 0, 1, t => t.flyMeToMoon = true);
        Trigger<ForceRespawn>("Water", 24, 0, 1);
        Trigger<AINitroPointTransmitter>("Boost", 30, 10, 1, n => n.nitroModifier = 1.5f);
        // The reverse-only boost must leave the AI car's charge at the 1.5 from the first boost.
        Trigger<AINitroPointTransmitter>("ReverseBoost", 35, 10, 1, n => { n.nitroModifier = 1; n.reverseRaceOnly = true; });
        Renderer glass = Place<Renderer>("Glass", Vector3.zero);
        // The tunnel spans x 50 to 90, so at 7.5 seconds the player car is still inside and the
        // glass has faded to 0.3 alpha.
        Trigger<ColorInterp>("Tunnel", 70, 0, 40, c => c.targetObject = glass.gameObject);
        Renderer arch = Place<Renderer>("ArchGlass", Vector3.zero);
        // The arch spans x 8 to 22, which the player car enters and leaves during the first 7.5
        // seconds.
        Trigger<ColorInterp>("Arch", 15, 0, 14, c => c.targetObject = arch.gameObject);
        // Sized before the LapCounters wake, so Marker0 can register itself at index 0.
        GameManager.lapMarkerTransform = new Transform[13];
        Transform start = Place<LapCounter>("Marker0", Vector3.zero).transform;
        Place<LapCounter>("MarkerSign", Vector3.zero);
        // A camera tagged MainCamera with an AudioSource, placed before the crash sound handler
        // wakes.
        Place<AudioSource>("Main Camera", Vector3.zero, c => { c.tag = "MainCamera"; c.gameObject.AddComponent<Camera>(); });
        options_audiohandler crash = Place<options_audiohandler>("Car2", Vector3.zero, o =>
        {
            o.gameObject.AddComponent<AudioSource>();
            o.isCar = true;
            o.crashSound = new[] { new AudioClip { length = 1 } };
        });
        Run(1);
        Assert.False(tree.activeSelf);
        string log = Run(6.5f);
        Assert.True(tree.activeSelf);
        Assert.Equal(0.8f, speaker.volume);
        Assert.InRange(speaker.pitch, 0.8f, 1.2f);
        Assert.True(speaker.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("achievmentUnlocked_FlyMeToTheMoon"));
        Assert.Contains("Social.ReportProgress FlyMeToTheMoon 100", log);
        Assert.Equal(1, respawned.count);
        Assert.Equal(1.5f, ai.nitroCharge);
        Assert.Equal(0.3f, glass.material.color.a, 3);
        Assert.Same(start, GameManager.lapMarkerTransform[0]);
        crash.wakeUpPlayer();
        crash.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(5, 0, 0) });
        // After wakeUpPlayer, a collision adds a second AudioSource whose volume follows the 0.8
        // sound volume.
        Assert.Equal(0.8f, crash.gameObject.GetComponents<AudioSource>()[1].volume);
        // In and out of the arch while triggers are held: the fade in and then the fade back both happen.
        Run(2);
        Assert.Equal(1f, arch.material.color.a, 3);
    }

    [Fact]
    public void ReplayCamerasSwitchAtTheirZonesAndTheCareerCarWearsItsSavedSkin()
    {
        Camera[] cams = { Place<Camera>("Replay0", Vector3.zero), Place<Camera>("Replay1", Vector3.zero) };
        Collider[] zones = { Place<BoxCollider>("Zone0", Vector3.zero), Place<BoxCollider>("Zone1", Vector3.zero) };
        ReplayHandler replay = Place<ReplayHandler>("Replay", Vector3.zero, r =>
        {
            r.replayCamera = cams;
            r.replayCameraTrigger = zones;
            r.mainCamera = Place<Camera>("Main", Vector3.zero);
        });
        replay.activate();
        // Hitting zone 1 leaves only replay camera 1 enabled.
        replay.trackerHitTrigger(zones[1]);
        Assert.False(cams[0].enabled);
        Assert.True(cams[1].enabled);
        replay.deactivate();

        PlayerPrefs.SetInt("careerCar", 1);
        PlayerPrefs.SetInt("careerSkin", 2);
        // A fixed seed makes any random choice at boot repeat from run to run.
        UnityEngine.Random.seed = 2;
        var body = new GameObject("CarBody").AddComponent<MeshFilter>();
        Place<SkinSelector>("Car", Vector3.zero, s => { s.car = 1; s.chooseSkinOnBoot = true; body.transform.parent = s.transform; });
        Run(0.1f);
        // Car 1's strip starts a quarter to the left; skin 2 is two quarters on.
        Assert.Equal(0.25f, body.mesh.uv[0].x, 3);
        // Booting with chooseSkinOnBoot must keep the saved career skin.
        Assert.Equal(2, PlayerPrefs.GetInt("careerSkin"));
    }

    [Fact]
    public void DebugAndDemoScriptsShowWhatTheyMeasure()
    {
        GUIText fps = Place<FPS>("FPS", Vector3.zero, f => f.gameObject.AddComponent<GUIText>()).GetComponent<GUIText>();
        GameObject hidden = Place<test>("Test", Vector3.zero).gameObject;
        GameObject music = Place<Singleton>("Music", Vector3.zero).gameObject;
        GameObject second = Place<Singleton>("Music", Vector3.zero).gameObject;
        Place<GameKitGUIManagerJS>("GameKitGUI", Vector3.zero);
        GameKitTestObjectJS demo = Place<GameKitTestObjectJS>("GameKitTestObject", Vector3.zero, d =>
        {
            d.guiTextFieldTime = d.gameObject.AddComponent<GUIText>();
            d.someTransform = new GameObject("Touch").transform;
        });
        Run(2);
        // The FPS text must read 30.00 under the engine's frame timing.
        Assert.Equal("30.00", fps.text);
        Assert.False(hidden.activeSelf);
        // A second Singleton named Music destroys its own object, and the first survives a level
        // load.
        Assert.False(second);
        demo.SendMessage("gameKitTestMethod", "12.5");
        // SendMessage passes strings: "12.5" is shown as text, and "2,3" places the transform at
        // (2, 3, 0).
        demo.SendMessage("touchMovedToLocation", "2,3");
        Assert.Equal("12.5", demo.guiTextFieldTime.text);
        Assert.Equal(new Vector3(2, 3, 0), demo.someTransform.position);
        Application.LoadLevel("-");
        Assert.True(music);
        // The Music object survives level loads, so it is destroyed here.
        UnityEngine.Object.DestroyImmediate(music);
    }

    [Fact]
    public void GameCenterButtonsShowNothingWhileNotSignedIn()
    {
        GameCenterHandlers buttons = Place<GameCenterHandlers>("GameCenter", Vector3.zero);
        // Within the first half second the button does not log its action.
        Assert.DoesNotContain("ShowGameCenterAchievements", Run(0.5f) + Log(buttons.ShowGameCenterAchievements));
        // After another second the buttons log their calls and report that Game Center is
        // unavailable, but never open its screens.
        string log = Run(1) + Log(buttons.ShowGameCenterAchievements) + Log(buttons.ShowGameCenterLeaderboards);
        Assert.Contains("ShowGameCenterAchievements", log);
        Assert.Contains("isGameCenterAvailable = False", log);
        Assert.DoesNotContain("GameCenter:", log);
        Assert.False(GameCenterHandlers.isStartupCheckCompleted);
    }
}
