/*
 * Runs the results screen after a race in quick race, career or multiplayer mode. Race code fills
 * it through the Display methods and DisplayResult, which adds one slide row per finishing place
 * by cloning slideBase as needed. The Set methods switch the child ResultsModeEnablers between
 * layouts and can also be run from the editor's context menu. The Tap handlers lock input and hide
 * the panes, then either fade and load a scene after one second, or close the state and pass
 * control to the multiplayer services. A static instance, set on entry and cleared on exit, lets
 * static calls reach the live screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class ResultsState : State {
    public ResultsModeEnabler[] modeEnablers;
    public CupTrophy trophy;
    public TextMeshProUGUI positionText;
    public ResultsSlide slideBase;
    public RectTransform slideParent;
    public TextMeshProUGUI lapRecordText;
    public TextMeshProUGUI trackRecordText;
    public TextMeshProUGUI trackNameText;
    public GameObject reverseObject;
    public Image timeImage;
    public Sprite[] timeSprites;
    public GameObject leaderboardButton;
    public TextMeshProUGUI careerPrizeText;
    public TextMeshProUGUI careerPickupsText;
    public TextMeshProUGUI careerTotalText;
    public GameObject doubleDisplay;
    public TextMeshProUGUI careerTrackNameText;
    public GameObject careerReverseObject;
    public Color normalColor;
    public Color selectedColor;
    public CanvasGroup group;
    public LerpHide[] paneLerps;
    [System.NonSerialized]
    private static ResultsState instance;
    private List<ResultsSlide> slides;
    public CanvasGroup[] mpRemoveButtons;
    [System.NonSerialized]
    private static bool _removeMpButtons;

    public static void RemoveMPReplayButton() {
        _removeMpButtons = true;
        // With no live screen, SetMpButtons returns at once and the flag alone takes effect when
        // SetMultiplayer next runs.
        SetMpButtons(false);
    }

    public static void ResetMpButtons() {
        _removeMpButtons = false;
    }

    private static void SetMpButtons(bool visible) {
        if (instance == null) return;
        for (int i = 0; i < instance.mpRemoveButtons.Length; i++) {
            // Hidden buttons get alpha 0 and stop taking input, but they stay active and keep
            // their place in the layout.
            instance.mpRemoveButtons[i].alpha = (float)(visible ? 1 : 0);
            instance.mpRemoveButtons[i].interactable = visible;
        }
    }

    public static ResultsState GetInstance() {
        if (instance != null) return instance;
        instance = (ResultsState)FindObjectOfType(typeof(ResultsState));
        return instance;
    }

    public override void OnEnter() {
        base.OnEnter();
        instance = this;
        group.interactable = true;
        // Outside multiplayer, the panes snap hidden and animate in a frame later; in multiplayer
        // they appear at once without animation.
        if (GameManager.game_Mode != gameMode.multiplayer) StartCoroutine(LerpInNextFrame()); else LerpItems(true, true);
    }

    public virtual IEnumerator LerpInNextFrame() {
        LerpItems(false, true);
        // The one-frame yield puts the instant hide and the animated show in separate frames.
        yield return null;
        LerpItems(true);
    }

    public override void OnExit() {
        base.OnExit();
        instance = null;
        // The screen object is destroyed on exit, so each results screen is a fresh instance.
        Destroy(gameObject);
    }

    public virtual void LerpItems(bool show) {
        LerpItems(show, false);
    }

    public virtual void LerpItems(bool show, bool instant) {
        for (int i = 0; i < paneLerps.Length; i++) paneLerps[i].Show(show, instant);
    }

    [ContextMenu("Assign Child Enablers")]
    public virtual void FindEnablers() {
        modeEnablers = GetComponentsInChildren<ResultsModeEnabler>(true);
    }

    [ContextMenu("Set Quick Race")]
    public virtual void SetQuickRace() {
        for (int i = 0; i < modeEnablers.Length; i++) modeEnablers[i].SetQuickRace();
    }

    [ContextMenu("Set Career")]
    public virtual void SetCareer() {
        for (int i = 0; i < modeEnablers.Length; i++) modeEnablers[i].SetCareer();
    }

    [ContextMenu("Set Multiplayer")]
    public virtual void SetMultiplayer() {
        for (int i = 0; i < modeEnablers.Length; i++) modeEnablers[i].SetMultiplayer();
        // Only in play mode; when run from the editor menu, the buttons' alpha and input are left
        // untouched.
        if (Application.isPlaying) SetMpButtons(!_removeMpButtons);
    }

    [ContextMenu("Set None")]
    public virtual void SetNone() {
        for (int i = 0; i < modeEnablers.Length; i++) modeEnablers[i].SetNone();
    }

    [ContextMenu("Set All")]
    public virtual void SetAll() {
        for (int i = 0; i < modeEnablers.Length; i++) modeEnablers[i].SetAll();
    }

    public virtual void TapQuickRaceMenu() {
        // Each tap handler first turns off input on the group, so a second tap cannot start
        // another transition during the fade.
        group.interactable = false;
        LerpItems(false);
        StartCoroutine(ToMenuAfter());
    }

    public virtual IEnumerator ToMenuAfter() {
        // The menu route fades with scene 0 and loads Track_Empty. ToQuickRaceAfter and
        // ToCareerAfter do the same after setting a GameManager flag that chooses where the menu
        // opens.
        GameManager.fadeLoadingScreen(0);
        yield return new WaitForSeconds(1f);
        Application.LoadLevel("Track_Empty");
    }

    public virtual IEnumerator RestartAfter() {
        // Fades with the current track, closes this state, and after one second reloads that
        // track's level file.
        GameManager.fadeLoadingScreen(GameManager.race_Track);
        yield return new WaitForSeconds(1f);
        StateMachine.CloseState();
        Application.LoadLevel(GameManager.levelFileNameString(GameManager.race_Track));
    }

    public virtual IEnumerator ToQuickRaceAfter() {
        GameManager.mainMenu_LaunchAtQuickRaceTrackSelect = true;
        GameManager.fadeLoadingScreen(0);
        yield return new WaitForSeconds(1f);
        Application.LoadLevel("Track_Empty");
    }

    public virtual void TapQuickRaceNewRace() {
        group.interactable = false;
        LerpItems(false);
        StartCoroutine(ToQuickRaceAfter());
    }

    public virtual void TapQuickRaceRaceAgain() {
        group.interactable = false;
        LerpItems(false);
        StartCoroutine(RestartAfter());
    }

    public virtual IEnumerator ToCareerAfter() {
        GameManager.mainMenu_LaunchAtCareerCupSelect = true;
        GameManager.fadeLoadingScreen(0);
        yield return new WaitForSeconds(1f);
        Application.LoadLevel("Track_Empty");
    }

    public virtual void TapCareerRaceAgain() {
        group.interactable = false;
        LerpItems(false);
        StartCoroutine(RestartAfter());
    }

    public virtual void TapCareerContinue() {
        group.interactable = false;
        LerpItems(false);
        StartCoroutine(ToCareerAfter());
    }

    public virtual void TapMultiplayerMenu() {
        group.interactable = false;
        StateMachine.CloseState();
        // If the mode is no longer multiplayer when this is tapped, ToMenuMpError closes the
        // session and loads the menu scene. Otherwise the loading screen shows and the quit goes
        // through the game logic, closing the session only while connected.
        if (GameManager.game_Mode != gameMode.multiplayer) StartCoroutine(ToMenuMpError()); else {
            GameManager.showLoadingScreen(0);
            if (NetService.isConnected) NetService.CloseSession();
            Base_GameLogic_NEW.instance.QuitToMain();
        }
    }

    public virtual IEnumerator ToMenuMpError() {
        NetService.CloseSession();
        GameManager.showLoadingScreen(0);
        yield return new WaitForSeconds(1f);
        Application.LoadLevel("Track_Empty");
    }

    public virtual void TapMultiplayerRaceAgain() {
        group.interactable = false;
        StateMachine.CloseState();
        // Race again and lobby close the state at once, with no fade, and leave the rest to
        // GlobalEventController.
        GlobalEventController.RestartMPRace();
    }

    public virtual void TapMultiplayerLobby() {
        group.interactable = false;
        StateMachine.CloseState();
        if (GameManager.game_Mode != gameMode.multiplayer) StartCoroutine(ToMenuMpError()); else {
            GameManager.showLoadingScreen(0);
            GlobalEventController.MPBackToMenu();
        }
    }

    public virtual void DisplayRecords(string lapRecord, bool lapHighlight, string trackRecord, bool trackHighlight) {
        lapRecordText.text = lapRecord;
        trackRecordText.text = trackRecord;
        lapRecordText.color = (lapHighlight ? selectedColor : normalColor);
        trackRecordText.color = (trackHighlight ? selectedColor : normalColor);
    }

    public virtual void DisplayTrophy(int position) {
        trophy.Display(position);
        DisplayPosition(position);
    }

    public virtual void DisplayPosition(int position) {
        string text = null;
        // 1, 2 and 3 get st, nd and rd; every other number gets th, so 4 shows 4th and 12 shows
        // 12th.
        if (position == 1) text = "1st"; else if (position == 2) text = "2nd"; else if (position == 3) text = "3rd"; else text = position + "th";
        positionText.text = text;
    }

    public virtual void DisplayTrack(string trackName, bool dayTime, bool reverse) {
        trackNameText.text = trackName;
        // timeSprites[0] is the day sprite and [1] the night sprite, so the array needs at least
        // two entries.
        timeImage.sprite = (dayTime ? timeSprites[0] : timeSprites[1]);
        reverseObject.SetActive(reverse);
    }

    public virtual void DisplayCareerTrack(string trackName, bool reverse) {
        careerTrackNameText.text = trackName;
        careerReverseObject.SetActive(reverse);
    }

    public virtual void DisplayCash(int prize, int pickups, int total) {
        // Amounts print with a dollar sign and no separators, so 30000 shows as $30000.
        careerPrizeText.text = "$" + prize;
        careerPickupsText.text = "$" + pickups;
        careerTotalText.text = "$" + total;
    }

    public virtual void DisplayDoubled(bool show) {
        doubleDisplay.SetActive(show);
    }

    public virtual void SpawnSlides(int amount) {
        SpawnSlides(amount, true);
    }

    /// <summary>
    /// Grows the list up to amount and keeps existing rows. Row 0 is slideBase itself and later
    /// rows are clones under slideParent. With deactivate set, rows 0 to amount-1 are switched off;
    /// rows beyond that are left alone.
    /// </summary>
    public virtual void SpawnSlides(int amount, bool deactivate) {
        if (slides == null) slides = new List<ResultsSlide>(amount);
        for (int i = 0; i < amount; i++) {
            if (slides.Count <= i) if (i == 0) slides.Add(slideBase); else {
                ResultsSlide resultsSlide = Instantiate<ResultsSlide>(slideBase);
                resultsSlide.transform.SetParent(slideParent, false);
                slides.Add(resultsSlide);
            }
            if (deactivate) slides[i].gameObject.SetActive(false);
        }
    }

    public virtual void DisplayResult(int placeNum, string driverName, string carName, string fastestLap, string totalTime, bool isHighlight) {
        // placeNum is zero-based, so rows up to index placeNum are made.
        if (slides == null || placeNum >= slides.Count) SpawnSlides(placeNum + 1, false);
        slides[placeNum].gameObject.SetActive(true);
        // The label is one-based, so row 0 shows 1 and row 2 shows 3.
        slides[placeNum].SetInfo((placeNum + 1).ToString(), driverName, carName, fastestLap, totalTime, isHighlight);
    }

    public virtual void TapLeaderboard() {
        // The loaded scene's name is used as the leaderboard id.
        GameCenterBinding.showLeaderboard(Application.loadedLevelName);
    }
}
