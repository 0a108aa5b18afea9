[System.Serializable]
public class QuickRaceTrackState : State {
    public UnityEngine.GameObject pip;
    private UnityEngine.UI.Image[] pips;
    public UnityEngine.Sprite pipUnlocked;
    public UnityEngine.Sprite pipUnlockedSelected;
    public UnityEngine.Sprite pipLocked;
    public UnityEngine.Sprite pipLockedSelected;
    public TMPro.TextMeshProUGUI trackNameTxt;
    public TMPro.TextMeshProUGUI timeTxt;
    public TMPro.TextMeshProUGUI trackRecordTxt;
    private bool spawnedPips;
    public UnityEngine.UI.Image trackImg;
    public UnityEngine.UI.Image miniMapImg;
    public UnityEngine.UI.Image miniMapReflImg;
    public UnityEngine.UI.Image timeOfDayImg;
    public UnityEngine.UI.Image timeOfDayReflImg;
    public UnityEngine.Sprite daySprite;
    public UnityEngine.Sprite nightSprite;
    public LerpHide[] paneLerps;
    public LerpHide startLerp;
    public LerpHide[] barLerps;
    public LerpCanvasGroup fillLerp;
    public LerpCanvasGroup lockLerp;
    public LerpCanvasGroup fadeIntoLoadGroup;
    public UnityEngine.GameObject fadeIntoLoadObject;

    public QuickRaceTrackState() {
    }

    public override void OnEnter() {
        {
            base.OnEnter();
            lockLerp.SetVisibleInstant(false);
            // Panels and fill are first hidden instantly and then lerped in, so the entry
            // animation always starts from hidden, even when the state is re-entered with them
            // still shown.
            LerpItems(false, true);
            LerpItems(true);
            LerpFill(false, true);
            LerpFill(true);
            fadeIntoLoadGroup.SetVisibleInstant(false);
            fadeIntoLoadObject.SetActive(false);
            SetState();
        }
    }

    public virtual void SetState() {
        {
            // Pips are created only once per object; later calls reuse them and just restyle them.
            if (!spawnedPips) SpawnPips();
            int num = MenuLogic.Instance.GetCurrentQRTrackIndex();
            SyncPips(num);
            ((TMPro.TMP_Text)trackRecordTxt).text = MenuLogic.Instance.GetCurrentQRLapTime();
            // The start control shows only when the current track is unlocked.
            startLerp.Show(!MenuLogic.Instance.GetQRTrackLocked(num));
            trackImg.sprite = (UnityEngine.Sprite)(object)UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition("TrackArt/", GameManager.TrackArt[num]), typeof(UnityEngine.Sprite));
            int num2 = GameManager.mapIndexes[num];
            // Map numbers below 10 get a leading zero so the resource name is always two digits:
            // map 7 loads "MiniMap_Track_07", map 12 loads "MiniMap_Track_12".
            string text = ((num2 >= 10) ? Boo.Lang.Runtime.RuntimeServices.op_Addition((object)num2, string.Empty) : Boo.Lang.Runtime.RuntimeServices.op_Addition("0", (object)num2));
            UnityEngine.Sprite sprite = (UnityEngine.Sprite)(object)UnityEngine.Resources.Load(string.Format("MiniMaps/MiniMap_Track_{0}", (object)text), typeof(UnityEngine.Sprite));
            float num3;
            if ((UnityEngine.Object)sprite != (UnityEngine.Object)null) {
                // The sprite's own pivot is turned into a 0..1 fraction of its height so the image
                // and its reflection line up on that point whatever the map's shape; a pivot at 40
                // px in a 200 px tall sprite gives 0.2.
                num3 = sprite.pivot.y / sprite.rect.height;
                miniMapImg.sprite = sprite;
                ((UnityEngine.UI.Graphic)miniMapImg).rectTransform.pivot = new UnityEngine.Vector2(0.5f, num3);
                miniMapReflImg.sprite = sprite;
                ((UnityEngine.UI.Graphic)miniMapReflImg).rectTransform.pivot = new UnityEngine.Vector2(0.5f, num3);
            }
            else {
                miniMapImg.sprite = (UnityEngine.Sprite)null;
                miniMapReflImg.sprite = (UnityEngine.Sprite)null;
            }
            // Odd track indexes are night and even ones are day; the same parity drives the time
            // label below.
            UnityEngine.Sprite sprite2 = ((num % 2 != 0) ? nightSprite : daySprite);
            timeOfDayImg.sprite = sprite2;
            timeOfDayReflImg.sprite = sprite2;
            // Display names are read one slot ahead of the quick-race index, so quick-race track 0
            // uses levelDisplayName[1].
            string text2 = GameManager.levelDisplayName[num + 1];
            // The day/night suffix is stripped from the name because the time of day has its own
            // icon and label.
            text2 = text2.Replace(" (Day)", string.Empty);
            text2 = text2.Replace(" (Night)", string.Empty);
            ((TMPro.TMP_Text)trackNameTxt).text = text2;
            ((TMPro.TMP_Text)timeTxt).text = ((num % 2 != 0) ? "Night" : "Day");
            // Each change of track loads new art from Resources, so sprites no longer referenced
            // are released here.
            UnityEngine.Resources.UnloadUnusedAssets();
        }
    }

    public virtual void LerpItems(bool show) {
        {
            LerpItems(show, false);
        }
    }

    public virtual void LerpItems(bool show, bool instant) {
        {
            for (int i = 0; i < paneLerps.Length; i++) paneLerps[i].Show(show, instant);
        }
    }

    public virtual void LerpFill(bool show) {
        {
            LerpFill(show, false);
        }
    }

    public virtual void LerpFill(bool show, bool instant) {
        {
            for (int i = 0; i < barLerps.Length; i++) barLerps[i].Show(show, instant);
            if (instant) fillLerp.SetVisibleInstant(show); else fillLerp.SetVisible(show);
        }
    }

    public virtual void SpawnPips() {
        {
            // The first pip is the scene template itself and the rest are clones placed under the
            // same parent, so there is one pip per entry in quickraceTrackLocked.
            spawnedPips = true;
            int num = GameManager.quickraceTrackLocked.Length;
            pips = new UnityEngine.UI.Image[num];
            for (int num2 = 0; num2 < num; num2++) {
                UnityEngine.GameObject gameObject = null;
                if (num2 == 0) gameObject = pip; else {
                    gameObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(pip);
                    gameObject.transform.SetParent(pip.transform.parent, false);
                }
                pips[num2] = (UnityEngine.UI.Image)(object)gameObject.GetComponent(typeof(UnityEngine.UI.Image));
            }
        }
    }

    public virtual void SyncPips(int current) {
        {
            for (int i = 0; i < pips.Length; i++) {
                bool qRTrackLocked = MenuLogic.Instance.GetQRTrackLocked(i);
                // Only the current pip drives the lock overlay, so the overlay follows the
                // selected track's lock state.
                if (i == current) {
                    lockLerp.SetVisible(qRTrackLocked);
                    if (qRTrackLocked) pips[i].sprite = pipLockedSelected; else pips[i].sprite = pipUnlockedSelected;
                }
                else if (qRTrackLocked) pips[i].sprite = pipLocked; else pips[i].sprite = pipUnlocked;
            }
        }
    }

    public virtual void Left() {
        {
            MenuLogic.Instance.QuickRaceTrackSelectLeftArrow();
            SetState();
        }
    }

    public virtual void Right() {
        {
            MenuLogic.Instance.QuickRaceTrackSelectRightArrow();
            SetState();
        }
    }

    public virtual void Menu() {
        {
            MenuLogic.Beep();
            LerpItems(false);
            LerpFill(false);
            lockLerp.SetVisible(false);
            // The short wait lets the hide lerps play before the car-select state is loaded.
            StartCoroutine(MenuWait());
        }
    }

    public virtual System.Collections.IEnumerator MenuWait() {
        {
            yield return new UnityEngine.WaitForSeconds(0.22f);
            MenuLogic.Instance.GoToQuickRaceCarSelect();
            StateMachine.LoadSpawnedState(typeof(QuickRaceCarState));
        }
    }

    public virtual void Select() {
        {
            // The fade group is reset to invisible before its object is turned on, so the fade
            // into loading always starts from zero.
            LerpItems(false);
            lockLerp.SetVisible(false);
            fadeIntoLoadGroup.SetVisibleInstant(false);
            fadeIntoLoadObject.SetActive(true);
            fadeIntoLoadGroup.SetVisible(true);
            MenuLogic.Instance.StartQuickRace();
        }
    }
}

[System.Serializable]
public class ResultsState : State {
    public ResultsModeEnabler[] modeEnablers;
    public CupTrophy trophy;
    public TMPro.TextMeshProUGUI positionText;
    public ResultsSlide slideBase;
    public UnityEngine.RectTransform slideParent;
    public TMPro.TextMeshProUGUI lapRecordText;
    public TMPro.TextMeshProUGUI trackRecordText;
    public TMPro.TextMeshProUGUI trackNameText;
    public UnityEngine.GameObject reverseObject;
    public UnityEngine.UI.Image timeImage;
    public UnityEngine.Sprite[] timeSprites;
    public UnityEngine.GameObject leaderboardButton;
    public TMPro.TextMeshProUGUI careerPrizeText;
    public TMPro.TextMeshProUGUI careerPickupsText;
    public TMPro.TextMeshProUGUI careerTotalText;
    public UnityEngine.GameObject doubleDisplay;
    public TMPro.TextMeshProUGUI careerTrackNameText;
    public UnityEngine.GameObject careerReverseObject;
    public UnityEngine.Color normalColor;
    public UnityEngine.Color selectedColor;
    public UnityEngine.CanvasGroup group;
    public LerpHide[] paneLerps;
    [System.NonSerialized]
    private static ResultsState instance;
    private System.Collections.Generic.List<ResultsSlide> slides;
    public UnityEngine.CanvasGroup[] mpRemoveButtons;
    [System.NonSerialized]
    private static bool _removeMpButtons;

    public ResultsState() {
    }

    static ResultsState() {
    }

    public static void RemoveMPReplayButton() {
        {
            // The flag is kept even when no results screen is open, so SetMultiplayer can apply it
            // once the screen appears.
            _removeMpButtons = true;
            SetMpButtons(false);
        }
    }

    public static void ResetMpButtons() {
        {
            _removeMpButtons = false;
        }
    }

    private static void SetMpButtons(bool visible) {
        {
            // With no results screen open there is nothing to hide yet; the stored flag covers it
            // later.
            if ((UnityEngine.Object)instance == (UnityEngine.Object)null) return;
            for (int i = 0; i < instance.mpRemoveButtons.Length; i++) {
                // The buttons are hidden by alpha and by interactable together, so they take no
                // taps and stay in the layout.
                instance.mpRemoveButtons[i].alpha = (float)(visible ? 1 : 0);
                instance.mpRemoveButtons[i].interactable = visible;
            }
        }
    }

    public static ResultsState GetInstance() {
        {
            if ((UnityEngine.Object)instance != (UnityEngine.Object)null) return instance;
            instance = (ResultsState)(object)UnityEngine.Object.FindObjectOfType(typeof(ResultsState));
            return instance;
        }
    }

    public override void OnEnter() {
        {
            base.OnEnter();
            instance = this;
            group.interactable = true;
            // Outside multiplayer the panels are hidden now and lerped in on the next frame; in
            // multiplayer they appear at once.
            if (GameManager.game_Mode != gameMode.multiplayer) StartCoroutine(LerpInNextFrame()); else LerpItems(true, true);
        }
    }

    public virtual System.Collections.IEnumerator LerpInNextFrame() {
        {
            LerpItems(false, true);
            yield return null;
            LerpItems(true);
        }
    }

    public override void OnExit() {
        {
            base.OnExit();
            instance = null;
            // The results screen is destroyed when it exits, so each visit builds a new one and
            // its slides.
            UnityEngine.Object.Destroy((UnityEngine.Object)((UnityEngine.Component)this).gameObject);
        }
    }

    public virtual void LerpItems(bool show) {
        {
            LerpItems(show, false);
        }
    }

    public virtual void LerpItems(bool show, bool instant) {
        {
            for (int i = 0; i < paneLerps.Length; i++) paneLerps[i].Show(show, instant);
        }
    }

    [UnityEngine.ContextMenu("Assign Child Enablers")]
    public virtual void FindEnablers() {
        {
            modeEnablers = ((UnityEngine.Component)this).GetComponentsInChildren<ResultsModeEnabler>(true);
        }
    }

    [UnityEngine.ContextMenu("Set Quick Race")]
    public virtual void SetQuickRace() {
        {
            for (int i = 0; i < modeEnablers.Length; i++) modeEnablers[i].SetQuickRace();
        }
    }

    [UnityEngine.ContextMenu("Set Career")]
    public virtual void SetCareer() {
        {
            for (int i = 0; i < modeEnablers.Length; i++) modeEnablers[i].SetCareer();
        }
    }

    [UnityEngine.ContextMenu("Set Multiplayer")]
    public virtual void SetMultiplayer() {
        {
            for (int i = 0; i < modeEnablers.Length; i++) modeEnablers[i].SetMultiplayer();
            // Only in play mode is the stored flag applied, so the editor context menu never
            // changes button visibility.
            if (UnityEngine.Application.isPlaying) SetMpButtons(!_removeMpButtons);
        }
    }

    [UnityEngine.ContextMenu("Set None")]
    public virtual void SetNone() {
        {
            for (int i = 0; i < modeEnablers.Length; i++) modeEnablers[i].SetNone();
        }
    }

    [UnityEngine.ContextMenu("Set All")]
    public virtual void SetAll() {
        {
            for (int i = 0; i < modeEnablers.Length; i++) modeEnablers[i].SetAll();
        }
    }

    public virtual void TapQuickRaceMenu() {
        {
            // Input is blocked right away so a second tap cannot start another scene load while
            // the fade runs.
            group.interactable = false;
            LerpItems(false);
            StartCoroutine(ToMenuAfter());
        }
    }

    public virtual System.Collections.IEnumerator ToMenuAfter() {
        {
            GameManager.fadeLoadingScreen(0);
            yield return new UnityEngine.WaitForSeconds(1f);
            UnityEngine.Application.LoadLevel("Track_Empty");
        }
    }

    public virtual System.Collections.IEnumerator RestartAfter() {
        {
            GameManager.fadeLoadingScreen(GameManager.race_Track);
            yield return new UnityEngine.WaitForSeconds(1f);
            StateMachine.CloseState();
            UnityEngine.Application.LoadLevel(GameManager.levelFileNameString(GameManager.race_Track));
        }
    }

    public virtual System.Collections.IEnumerator ToQuickRaceAfter() {
        {
            GameManager.mainMenu_LaunchAtQuickRaceTrackSelect = true;
            GameManager.fadeLoadingScreen(0);
            yield return new UnityEngine.WaitForSeconds(1f);
            UnityEngine.Application.LoadLevel("Track_Empty");
        }
    }

    public virtual void TapQuickRaceNewRace() {
        {
            group.interactable = false;
            LerpItems(false);
            StartCoroutine(ToQuickRaceAfter());
        }
    }

    public virtual void TapQuickRaceRaceAgain() {
        {
            group.interactable = false;
            LerpItems(false);
            StartCoroutine(RestartAfter());
        }
    }

    public virtual System.Collections.IEnumerator ToCareerAfter() {
        {
            GameManager.mainMenu_LaunchAtCareerCupSelect = true;
            GameManager.fadeLoadingScreen(0);
            yield return new UnityEngine.WaitForSeconds(1f);
            UnityEngine.Application.LoadLevel("Track_Empty");
        }
    }

    public virtual void TapCareerRaceAgain() {
        {
            group.interactable = false;
            LerpItems(false);
            StartCoroutine(RestartAfter());
        }
    }

    public virtual void TapCareerContinue() {
        {
            group.interactable = false;
            LerpItems(false);
            StartCoroutine(ToCareerAfter());
        }
    }

    public virtual void TapMultiplayerMenu() {
        {
            group.interactable = false;
            // The state is closed before the mode check, so a stray multiplayer button outside
            // multiplayer still leaves the screen and goes back to the menu.
            StateMachine.CloseState();
            if (GameManager.game_Mode != gameMode.multiplayer) StartCoroutine(ToMenuMpError()); else {
                GameManager.showLoadingScreen(0);
                if (NetService.isConnected) NetService.CloseSession();
                Base_GameLogic_NEW.instance.QuitToMain();
            }
        }
    }

    public virtual System.Collections.IEnumerator ToMenuMpError() {
        {
            NetService.CloseSession();
            GameManager.showLoadingScreen(0);
            yield return new UnityEngine.WaitForSeconds(1f);
            UnityEngine.Application.LoadLevel("Track_Empty");
        }
    }

    public virtual void TapMultiplayerRaceAgain() {
        {
            group.interactable = false;
            StateMachine.CloseState();
            GlobalEventController.RestartMPRace();
        }
    }

    public virtual void TapMultiplayerLobby() {
        {
            group.interactable = false;
            StateMachine.CloseState();
            if (GameManager.game_Mode != gameMode.multiplayer) StartCoroutine(ToMenuMpError()); else {
                GameManager.showLoadingScreen(0);
                GlobalEventController.MPBackToMenu();
            }
        }
    }

    public virtual void DisplayRecords(string lapRecord, bool lapHighlight, string trackRecord, bool trackHighlight) {
        {
            ((TMPro.TMP_Text)lapRecordText).text = lapRecord;
            ((TMPro.TMP_Text)trackRecordText).text = trackRecord;
            ((TMPro.TMP_Text)lapRecordText).color = (lapHighlight ? selectedColor : normalColor);
            ((TMPro.TMP_Text)trackRecordText).color = (trackHighlight ? selectedColor : normalColor);
        }
    }

    public virtual void DisplayTrophy(int position) {
        {
            trophy.Display(position);
            DisplayPosition(position);
        }
    }

    public virtual void DisplayPosition(int position) {
        {
            string text = null;
            int num = position;
            // Every place above 3 gets "th", so 11, 12 and 13 read "11th", "12th", "13th", while
            // 21 reads "21th".
            if (num == 1) text = "1st"; else if (num == 2) text = "2nd"; else if (num == 3) text = "3rd"; else text = Boo.Lang.Runtime.RuntimeServices.op_Addition((object)position, "th");
            ((TMPro.TMP_Text)positionText).text = text;
        }
    }

    public virtual void DisplayTrack(string trackName, bool dayTime, bool reverse) {
        {
            ((TMPro.TMP_Text)trackNameText).text = trackName;
            // timeSprites[0] is the day sprite and timeSprites[1] the night sprite.
            timeImage.sprite = (dayTime ? timeSprites[0] : timeSprites[1]);
            reverseObject.SetActive(reverse);
        }
    }

    public virtual void DisplayCareerTrack(string trackName, bool reverse) {
        {
            ((TMPro.TMP_Text)careerTrackNameText).text = trackName;
            careerReverseObject.SetActive(reverse);
        }
    }

    public virtual void DisplayCash(int prize, int pickups, int total) {
        {
            ((TMPro.TMP_Text)careerPrizeText).text = Boo.Lang.Runtime.RuntimeServices.op_Addition("$", (object)prize);
            ((TMPro.TMP_Text)careerPickupsText).text = Boo.Lang.Runtime.RuntimeServices.op_Addition("$", (object)pickups);
            ((TMPro.TMP_Text)careerTotalText).text = Boo.Lang.Runtime.RuntimeServices.op_Addition("$", (object)total);
        }
    }

    public virtual void DisplayDoubled(bool show) {
        {
            doubleDisplay.SetActive(show);
        }
    }

    public virtual void SpawnSlides(int amount) {
        {
            SpawnSlides(amount, true);
        }
    }

    public virtual void SpawnSlides(int amount, bool deactivate) {
        {
            // The first slide is the scene template itself; more slides are cloned under
            // slideParent only when the list is shorter than needed.
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator((object)slides, (object)null)) slides = new System.Collections.Generic.List<ResultsSlide>(amount);
            for (int i = 0; i < amount; i++) {
                if (slides.Count <= i) if (i == 0) slides.Add(slideBase); else {
                    ResultsSlide resultsSlide = null;
                    resultsSlide = UnityEngine.Object.Instantiate<ResultsSlide>(slideBase);
                    ((UnityEngine.Component)resultsSlide).transform.SetParent((UnityEngine.Transform)slideParent, false);
                    slides.Add(resultsSlide);
                }
                // By default every slide is hidden so DisplayResult can reveal just the rows that
                // have results.
                if (deactivate) ((UnityEngine.Component)slides[i]).gameObject.SetActive(false);
            }
        }
    }

    public virtual void DisplayResult(int placeNum, string driverName, string carName, string fastestLap, string totalTime, bool isHighlight) {
        {
            // placeNum is zero-based, so rows up to index placeNum are made.
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator((object)slides, (object)null) || placeNum >= slides.Count) SpawnSlides(placeNum + 1, false);
            ((UnityEngine.Component)slides[placeNum]).gameObject.SetActive(true);
            // The position shown is one-based: placeNum 0 is shown as "1".
            slides[placeNum].SetInfo((placeNum + 1).ToString(), driverName, carName, fastestLap, totalTime, isHighlight);
        }
    }

    public virtual void TapLeaderboard() {
        {
            GameCenterBinding.showLeaderboard(UnityEngine.Application.loadedLevelName);
        }
    }
}

[System.Serializable]
public class StoreState : State {
    public ProductUiData data;
    public ProductBtn baseSlide;
    public UnityEngine.Transform slideParent;
    public UnityEngine.CanvasGroup group;
    public TMPro.TextMeshProUGUI feedbackText;
    public UnityEngine.Color successColour;
    public UnityEngine.Color errorColour;
    private bool isProcessing;
    private ProductBtn buyBtn;
    public TMPro.TextMeshProUGUI careerCash;
    public LerpHide[] paneLerps;
    public LerpCanvasGroup bgLerp;
    public LerpCanvasGroup midLerp;
    [System.NonSerialized]
    public static int specialAdExit = -1;
    [System.NonSerialized]
    public static System.Type exitState;
    private System.Collections.Generic.List<ProductBtn> slides;

    public StoreState() {
    }

    public override void OnEnter() {
        // Panels are built before the base enter so every product button is set up before the
        // screen shows.
        SetupPanels();
        base.OnEnter();
        LerpItems(false, true);
        StartCoroutine(LerpInAfter());
    }

    public virtual System.Collections.IEnumerator LerpInAfter() {
        {
            yield return null;
            LerpItems(true);
        }
    }

    public virtual void SetupPanels() {
        {
            ((TMPro.TMP_Text)feedbackText).text = string.Empty;
            SetPanelStates();
        }
    }

    public virtual void SetPanelStates() {
        {
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator((object)slides, (object)null)) slides = new System.Collections.Generic.List<ProductBtn>(data.products.Length);
            for (int i = 0; i < data.products.Length; i++) {
                // Product buttons follow the same template-then-clone pattern as the result
                // slides; existing buttons are re-initialised on every refresh.
                if (slides.Count <= i) if (i == 0) slides.Add(baseSlide); else {
                    ProductBtn productBtn = null;
                    productBtn = UnityEngine.Object.Instantiate<ProductBtn>(baseSlide);
                    ((UnityEngine.Component)productBtn).transform.SetParent(slideParent, false);
                    slides.Add(productBtn);
                }
                slides[i].Init(data.products[i], this);
            }
            ((TMPro.TMP_Text)careerCash).text = Boo.Lang.Runtime.RuntimeServices.op_Addition("$", LANTAVAN.DataStore.Public.GameStateAssistant.CareerCash.ToString());
        }
    }

    public virtual void LerpItems(bool show) {
        {
            LerpItems(show, false);
        }
    }

    public virtual void LerpItems(bool show, bool instant) {
        {
            for (int i = 0; i < paneLerps.Length; i++) paneLerps[i].Show(show, instant);
            if (instant) {
                bgLerp.SetVisibleInstant(show);
                midLerp.SetVisibleInstant(show);
            }
            else {
                bgLerp.SetVisible(show);
                midLerp.SetVisible(show);
            }
        }
    }

    public virtual void Purchase(ProductBtn btn) {
        {
            // Only one purchase runs at a time: later taps are ignored until PurchaseComplete
            // clears the flag.
            if (isProcessing) return;
            buyBtn = btn;
            isProcessing = true;
            group.interactable = false;
            ((TMPro.TMP_Text)feedbackText).text = "Processing...";
            ((TMPro.TMP_Text)feedbackText).color = UnityEngine.Color.white;
            // Without a purchase handler the editor simulates a successful purchase after 2
            // seconds, while a device build fails straight away with an error message.
            if ((UnityEngine.Object)PurchaseHandler.Instance != (UnityEngine.Object)null) PurchaseHandler.Instance.PurchaseProduct(ProductList.GetProductId(btn.GetData().type), new System.Action<string>(PurchaseComplete)); else if (UnityEngine.Application.isEditor) StartCoroutine(FakePurchase()); else PurchaseComplete("Product Initialisation Failed");
        }
    }

    public virtual System.Collections.IEnumerator FakePurchase() {
        {
            yield return new UnityEngine.WaitForSeconds(2f);
            PurchaseComplete(string.Empty);
        }
    }

    public virtual void PurchaseComplete(string error) {
        {
            // An empty error string means success; any other text is shown to the player as the
            // failure reason.
            if (error.Length == 0) {
                ((TMPro.TMP_Text)feedbackText).color = successColour;
                ((TMPro.TMP_Text)feedbackText).text = "Purchase Success!";
                StartCoroutine(ResetFeedbackAfterDelay());
                // buyBtn is the button stored by Purchase, so the product applied is the one that
                // started this purchase.
                ApplyProduct(buyBtn.GetData().type, false);
                SetPanelStates();
                AnalyticsMediator.FireEvent("Purchasing:PurchaseSucceeded");
            }
            else {
                ((TMPro.TMP_Text)feedbackText).color = errorColour;
                ((TMPro.TMP_Text)feedbackText).text = error;
                AnalyticsMediator.FireEvent("Purchasing:PurchaseFailed");
            }
            // Both success and failure unlock the store for the next purchase.
            isProcessing = false;
            group.interactable = true;
        }
    }

    public virtual System.Collections.IEnumerator ResetFeedbackAfterDelay() {
        {
            yield return new UnityEngine.WaitForSeconds(3f);
            ((TMPro.TMP_Text)feedbackText).text = string.Empty;
        }
    }

    public virtual void ApplyProduct(Product product, bool restoring) {
        {
            UnityEngine.Debug.Log((object)"applying product : product");
            // Analytics events are fired only for new purchases, never for restores.
            if (!restoring) AnalyticsMediator.FireEvent(Boo.Lang.Runtime.RuntimeServices.op_Addition("Purchasing:Products:", (object)product));
            Product product2 = product;
            // Unlocks and the winnings multiplier are re-applied on restore, but cash packs add
            // money only on a new purchase, so restoring never pays out again.
            if (product2 == Product.DoubleWinnings) DoubleWinnings(true); else if (product2 == Product.UnlockCars) UnlockCars(true); else if (product2 == Product.UnlockTracks) UnlockTracks(true); else if (product2 == Product.Career30k) 
            {
                if (!restoring) AddCash(30000);
            }
            else if (product2 == Product.Career60k) 
            {
                if (!restoring) AddCash(60000);
            }
            else if (product2 == Product.Career100k) 
            {
                if (!restoring) AddCash(100000);
            }
            else if (product2 == Product.Career200k) 
            {
                if (!restoring) AddCash(200000);
            }
            else if (product2 == Product.Career500k) 
            {
                if (!restoring) AddCash(500000);
            }
            else if (product2 == Product.Career1m) 
            {
                if (!restoring) AddCash(1000000);
            }
            else if (product2 == Product.AllAccess) {
                // All Access grants its unlocks without saving each one; the single save at the
                // end writes everything together.
                if (!restoring) AddCash(1500000);
                DoubleWinnings(false);
                UnlockCars(false);
                UnlockTracks(false);
                LANTAVAN.DataStore.Public.GameStateAssistant.UnlockAllTheThings(true);
            }
            LANTAVAN.DataStore.Public.UserAssistant.Save(null);
        }
    }

    public virtual void AddCash(int amount) {
        {
            LANTAVAN.DataStore.Public.GameStateAssistant.UpdateCareerCash(amount, false);
        }
    }

    public virtual void DoubleWinnings(bool save) {
        {
            LANTAVAN.DataStore.Public.GameStateAssistant.SetWinningsMultiplier(2f, save);
        }
    }

    public virtual void UnlockCars(bool save) {
        {
            // Only cars with a purchase price above zero are unlocked one by one; their keys are
            // the display name plus "_unlocked".
            for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array)GameManager.carDisplayName); i++) if (GameManager.carPurchasePrice[i] > 0) LANTAVAN.DataStore.Public.GameStateAssistant.UnlockCar(Boo.Lang.Runtime.RuntimeServices.op_Addition(GameManager.carDisplayName[i], "_unlocked"), false);
            LANTAVAN.DataStore.Public.GameStateAssistant.UnlockCars(save);
        }
    }

    public virtual void UnlockTracks(bool save) {
        {
            // The in-memory lock flags are cleared so track select shows every track open at once.
            for (int i = 0; i < GameManager.quickraceTrackLocked.Length; i++) GameManager.quickraceTrackLocked[i] = false;
            LANTAVAN.DataStore.Public.GameStateAssistant.UnlockQuickRace(save);
        }
    }

    public virtual void PurchaseSpecial(SpecialProductType type) {
        {
            SpecialProductType specialProductType = type;
            if (specialProductType == SpecialProductType.Gift) UnityEngine.Debug.Log((object)"TODO Friend Gifting"); else if (specialProductType == SpecialProductType.Restore) {
                RestorePurchases();
                UnityEngine.Debug.Log((object)"TODO Restore Purchases");
            }
            else UnityEngine.Debug.LogError((object)"Trying to use special purchase of unknown type, shouldn't happen.");
        }
    }

    public virtual void RestorePurchases() {
        {
            System.Collections.Generic.List<string> durablePurchases = PurchaseHandler.Instance.GetDurablePurchases();
            // With nothing to restore the player is told so, and the message clears itself after 3
            // seconds.
            if (durablePurchases.Count == 0) {
                AnalyticsMediator.FireEvent("Purchasing:RestoredNone");
                ((TMPro.TMP_Text)feedbackText).text = "No Products To Restore";
                ((TMPro.TMP_Text)feedbackText).color = UnityEngine.Color.white;
                StartCoroutine(ResetFeedbackAfterDelay());
            }
            else {
                AnalyticsMediator.FireEvent("Purchasing:Restored");
                for (int i = 0; i < durablePurchases.Count; i++) {
                    // Every durable purchase is applied in restore mode, so cash packs in the list
                    // add nothing.
                    Product product = ProductList.GetProduct(durablePurchases[i]);
                    ApplyProduct(product, true);
                }
                ((TMPro.TMP_Text)feedbackText).text = "Products Restored";
                ((TMPro.TMP_Text)feedbackText).color = UnityEngine.Color.white;
                StartCoroutine(ResetFeedbackAfterDelay());
                SetPanelStates();
            }
        }
    }

    public virtual void Back() {
        {
            MenuLogic.Beep();
            LerpItems(false);
            StartCoroutine(BackAfter());
        }
    }

    public virtual System.Collections.IEnumerator BackAfter() {
        {
            yield return new UnityEngine.WaitForSeconds(0.22f);
            // A non-negative specialAdExit sends Back to the matching career ad resource and is
            // then reset to -1 so it is used only once; otherwise Back returns to exitState.
            if (specialAdExit >= 0) {
                StateMachine.LoadStateResource(typeof(ExtendedAdState), Boo.Lang.Runtime.RuntimeServices.op_Addition("CareerAd_", (object)specialAdExit));
                specialAdExit = -1;
            }
            else StateMachine.LoadSpawnedState(exitState);
        }
    }
}
