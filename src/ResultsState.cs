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
