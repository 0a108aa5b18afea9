/*
 * Runs the quick race track select screen. It shows the current track's art, minimap, day or night
 * badge, name and lap record, plus a row of pips marking each track as locked or unlocked with the
 * current one highlighted. SetState rebuilds all of this from MenuLogic's current track index, and
 * Left and Right move that index and redraw. Menu animates the screen out and, after a short
 * delay, loads the car select state. Select fades in the loading cover and starts the race. The
 * pips are created on the first SetState and reused after that.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class QuickRaceTrackState : State {
    public GameObject pip;
    private Image[] pips;
    public Sprite pipUnlocked;
    public Sprite pipUnlockedSelected;
    public Sprite pipLocked;
    public Sprite pipLockedSelected;
    public TextMeshProUGUI trackNameTxt;
    public TextMeshProUGUI timeTxt;
    public TextMeshProUGUI trackRecordTxt;
    private bool spawnedPips;
    public Image trackImg;
    public Image miniMapImg;
    public Image miniMapReflImg;
    public Image timeOfDayImg;
    public Image timeOfDayReflImg;
    public Sprite daySprite;
    public Sprite nightSprite;
    public LerpHide[] paneLerps;
    public LerpHide startLerp;
    public LerpHide[] barLerps;
    public LerpCanvasGroup fillLerp;
    public LerpCanvasGroup lockLerp;
    public LerpCanvasGroup fadeIntoLoadGroup;
    public GameObject fadeIntoLoadObject;

    public override void OnEnter() {
        base.OnEnter();
        lockLerp.SetVisibleInstant(false);
        // Each pair first snaps the elements hidden with instant set, then starts an animated
        // show, so on every entry they animate in from a known hidden start.
        LerpItems(false, true);
        LerpItems(true);
        LerpFill(false, true);
        LerpFill(true);
        fadeIntoLoadGroup.SetVisibleInstant(false);
        fadeIntoLoadObject.SetActive(false);
        SetState();
    }

    public virtual void SetState() {
        // Guarded by spawnedPips so re-entering the state reuses the same pips instead of cloning
        // the template again.
        if (!spawnedPips) SpawnPips();
        int trackIndex = MenuLogic.Instance.GetCurrentQRTrackIndex();
        SyncPips(trackIndex);
        trackRecordTxt.text = MenuLogic.Instance.GetCurrentQRLapTime();
        // The start control is shown only when the selected track is unlocked.
        startLerp.Show(!MenuLogic.Instance.GetQRTrackLocked(trackIndex));
        trackImg.sprite = (Sprite)Resources.Load("TrackArt/" + GameManager.TrackArt[trackIndex], typeof(Sprite));
        int mapNumber = GameManager.mapIndexes[trackIndex];
        // Map numbers below 10 get a leading zero: map 7 loads MiniMap_Track_07 and map 12 loads
        // MiniMap_Track_12.
        string mapDigits = ((mapNumber >= 10) ? mapNumber.ToString() : "0" + mapNumber);
        Sprite sprite = (Sprite)Resources.Load(string.Format("MiniMaps/MiniMap_Track_{0}", mapDigits), typeof(Sprite));
        float pivotY;
        if (sprite != null) {
            // The pivot's height is turned into a fraction of the sprite's height. A pivot 40
            // pixels up a 200 pixel sprite gives 0.2, so both images share the sprite's own
            // vertical anchor while staying centred horizontally.
            pivotY = sprite.pivot.y / sprite.rect.height;
            miniMapImg.sprite = sprite;
            miniMapImg.rectTransform.pivot = new Vector2(0.5f, pivotY);
            miniMapReflImg.sprite = sprite;
            miniMapReflImg.rectTransform.pivot = new Vector2(0.5f, pivotY);
        }
        else {
            // With no minimap for the track, both images are cleared so the previous track's map
            // does not linger.
            miniMapImg.sprite = null;
            miniMapReflImg.sprite = null;
        }
        // Even indices are day and odd ones are night, so track 0 is day, 1 is night and 2 is day;
        // timeTxt uses the same rule.
        Sprite timeSprite = ((trackIndex % 2 != 0) ? nightSprite : daySprite);
        timeOfDayImg.sprite = timeSprite;
        timeOfDayReflImg.sprite = timeSprite;
        // levelDisplayName is read one past trackIndex. The day and night suffixes are stripped
        // because the time of day is shown separately.
        string trackName = GameManager.levelDisplayName[trackIndex + 1];
        trackName = trackName.Replace(" (Day)", string.Empty);
        trackName = trackName.Replace(" (Night)", string.Empty);
        trackNameTxt.text = trackName;
        timeTxt.text = ((trackIndex % 2 != 0) ? "Night" : "Day");
        // Lets art and minimaps loaded for tracks no longer shown be released as the player
        // scrolls.
        Resources.UnloadUnusedAssets();
    }

    public virtual void LerpItems(bool show) {
        LerpItems(show, false);
    }

    public virtual void LerpItems(bool show, bool instant) {
        for (int i = 0; i < paneLerps.Length; i++) paneLerps[i].Show(show, instant);
    }

    public virtual void LerpFill(bool show) {
        LerpFill(show, false);
    }

    public virtual void LerpFill(bool show, bool instant) {
        for (int i = 0; i < barLerps.Length; i++) barLerps[i].Show(show, instant);
        if (instant) fillLerp.SetVisibleInstant(show); else fillLerp.SetVisible(show);
    }

    public virtual void SpawnPips() {
        spawnedPips = true;
        // One pip per entry in quickraceTrackLocked. Pip 0 is the template already in the scene,
        // and the others are clones parented beside it; passing false to SetParent keeps their
        // local layout.
        int count = GameManager.quickraceTrackLocked.Length;
        pips = new Image[count];
        for (int i = 0; i < count; i++) {
            GameObject pipObject = null;
            if (i == 0) pipObject = pip; else {
                pipObject = Instantiate<GameObject>(pip);
                pipObject.transform.SetParent(pip.transform.parent, false);
            }
            pips[i] = (Image)pipObject.GetComponent(typeof(Image));
        }
    }

    /// <summary>
    /// Chooses one of four sprites from locked and selected. The lock overlay follows only the
    /// current track.
    /// </summary>
    public virtual void SyncPips(int current) {
        for (int i = 0; i < pips.Length; i++) {
            bool trackLocked = MenuLogic.Instance.GetQRTrackLocked(i);
            if (i == current) {
                lockLerp.SetVisible(trackLocked);
                if (trackLocked) pips[i].sprite = pipLockedSelected; else pips[i].sprite = pipUnlockedSelected;
            }
            else if (trackLocked) pips[i].sprite = pipLocked; else pips[i].sprite = pipUnlocked;
        }
    }

    public virtual void Left() {
        MenuLogic.Instance.QuickRaceTrackSelectLeftArrow();
        SetState();
    }

    public virtual void Right() {
        MenuLogic.Instance.QuickRaceTrackSelectRightArrow();
        SetState();
    }

    public virtual void Menu() {
        MenuLogic.Beep();
        LerpItems(false);
        LerpFill(false);
        lockLerp.SetVisible(false);
        StartCoroutine(MenuWait());
    }

    public virtual IEnumerator MenuWait() {
        // The 0.22 second wait gives the hide animations started in Menu time to play before the
        // state changes.
        yield return new WaitForSeconds(0.22f);
        MenuLogic.Instance.GoToQuickRaceCarSelect();
        StateMachine.LoadSpawnedState(typeof(QuickRaceCarState));
    }

    public virtual void Select() {
        LerpItems(false);
        lockLerp.SetVisible(false);
        // The loading cover is made invisible before it is activated, so its fade starts from zero
        // every time.
        fadeIntoLoadGroup.SetVisibleInstant(false);
        fadeIntoLoadObject.SetActive(true);
        fadeIntoLoadGroup.SetVisible(true);
        MenuLogic.Instance.StartQuickRace();
    }
}
