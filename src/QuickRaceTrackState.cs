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
