/*
 * Fills one cup-race panel from GameManager data and handles taps and celebration effects.
 * DisplayTrack reads the race's progress, track, laps and prize, turns the track's display name
 * into a short label and a day-or-other time index, and hands everything to SetInfo. SetInfo sets
 * the texts, images, trophy, lock overlay and button. The remembered track index later lets TapCup
 * launch the race, and the two particle routines each show a burst and hide it again after a fixed
 * delay.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

[Serializable]
public class CupSelectPane : MonoBehaviour
{
    [Header("Texts")]
    public TextMeshProUGUI trackText;

    public TextMeshProUGUI lapText;

    public TextMeshProUGUI prizeText;

    [Header("Images")]
    public Image timeImage;

    public Image trackImage;

    [Header("Locking")]
    public GameObject lockOverlay;

    public Button button;

    [Header("Particles")]
    public ParticleSystem trophyParticles;

    public ParticleSystem unlockParticles;

    [Header("Trophy Display")]
    public CupTrophy trophy;

    [Header("Time Sprites")]
    public Sprite[] timeSprites;

    private bool isLocked;

    /// <summary>
    /// The art index last loaded, so track art is fetched only when it changes; -1 forces the first
    /// load.
    /// </summary>
    private int lastArtIndex;

    /// <summary>
    /// The track index last shown; TapCup does nothing while it is still -1.
    /// </summary>
    private int trackIndex;

    private Coroutine trophyEffectRoutine;

    private Coroutine unlockEffectRoutine;

    public CupSelectPane()
    {
        this.lastArtIndex = -1;
        this.trackIndex = -1;
    }

    private void Reset()
    {
        this.UpdateRefs();
    }

    /// <summary>
    /// Fills only empty references, looking up children by exact name; each named child must exist
    /// for its lookup to succeed.
    /// </summary>
    private void UpdateRefs()
    {
        if (this.trackText == null)
        {
            this.trackText = (TextMeshProUGUI)this.transform.Find("TrackName").GetComponent(typeof(TextMeshProUGUI));
        }
        if (this.lapText == null)
        {
            this.lapText = (TextMeshProUGUI)this.transform.Find("LapCount").GetComponent(typeof(TextMeshProUGUI));
        }
        if (this.prizeText == null)
        {
            this.prizeText = (TextMeshProUGUI)this.transform.Find("PrizeAmount").GetComponent(typeof(TextMeshProUGUI));
        }
        if (this.timeImage == null)
            this.timeImage = (Image)this.transform.Find("TimeIcon").GetComponent(typeof(Image));
        if (this.trackImage == null)
            this.trackImage = (Image)this.transform.Find("TrackArt").GetComponent(typeof(Image));
        if (this.lockOverlay == null)
        {
            this.lockOverlay = this.transform.Find("LockOverlay").gameObject;
        }
        if (this.button == null)
        {
            this.button = (Button)this.GetComponent(typeof(Button));
        }
    }

    public virtual void SetInfo(int trophy, int time, int laps, string trackName, int prize, bool locked)
    {
        this.SetTrackName(trackName);
        this.SetLapCount(laps);
        this.SetPrize(prize);
        this.SetTime(time);
        this.SetTrophy(trophy);
        this.SetLocked(locked);
    }

    public virtual void SetInfo(Sprite trackArt, int trophy, int time, int laps, string trackName, int prize, bool locked)
    {
        this.SetTrackName(trackName);
        this.SetTrackArt(trackArt);
        this.SetLapCount(laps);
        this.SetPrize(prize);
        this.SetTime(time);
        this.SetTrophy(trophy);
        this.SetLocked(locked);
    }

    public virtual void SetTrackArt(Sprite trackArt)
    {
        if (trackArt == null)
        {
            return;
        }
        this.trackImage.sprite = trackArt;
    }

    public virtual void SetTrackName(string trackName)
    {
        this.trackText.text = trackName;
    }

    public virtual void SetLapCount(int laps)
    {
        this.lapText.text = laps + " Laps";
    }

    public virtual void SetPrize(int prize)
    {
        this.prizeText.text = "$" + prize;
    }

    public virtual void SetTrophy(int position)
    {
        this.trophy.Display(position);
    }

    /// <summary>
    /// Out-of-range times are clamped to the first or last sprite.
    /// </summary>
    public virtual void SetTime(int time)
    {
        time = Mathf.Clamp(time, 0, this.timeSprites.Length - 1);
        this.timeImage.sprite = this.timeSprites[time];
    }

    /// <summary>
    /// A locked panel shows its overlay, and its button stops accepting presses.
    /// </summary>
    public virtual void SetLocked(bool setLocked)
    {
        this.isLocked = setLocked;
        this.lockOverlay.SetActive(this.isLocked);
        this.button.interactable = !this.isLocked;
    }

    public virtual void DisplayTrack(int panelNum)
    {
        // There are four panels per page, so page 2, panel 1 gives track 9.
        this.DisplayTrack(GameManager.cupCurrentChampionship, GameManager.currentlySelectedCupPage * 4 + panelNum);
    }

    public virtual void DisplayTrack(int championship, int track)
    {
        this.trackIndex = track;
        // A progress of 0 marks the race as locked; the same value is passed on as the trophy
        // position.
        int progress = GameManager.cupRaceProgress[championship][track];
        bool locked = progress == 0;
        // A negative track number marks the reversed layout; its absolute value picks the display
        // name and the art.
        string trackName = GameManager.levelDisplayName[Mathf.Abs(GameManager.cupTrack[championship][track])].ToString();
        string[] nameParts = trackName.Split(new char[] { '(' });
        // The name must contain '('. The text before it, minus its last character, becomes the
        // label, so "Harbor Run (Day)" gives "Harbor Run" with time 0.
        trackName = nameParts[0].Substring(0, nameParts[0].Length - 1);
        if (GameManager.cupTrack[championship][track] < 0)
        {
            // Labels of eight or more characters get the shorter suffix.
            if (trackName.Length >= 8)
            {
                trackName = trackName + " (rev)";
            }
            else
            {
                trackName = trackName + " (reverse)";
            }
        }
        int timeOfDay = 1;
        if (nameParts[1].IndexOf("Day") != -1)
        {
            timeOfDay = 0;
        }
        int laps = GameManager.cupRaceLaps[championship][track];
        // The prize is scaled by the user's WinningsMultiplier and rounded, so 1000 with a
        // multiplier of 1.5 gives 1500.
        int prize = Mathf.RoundToInt(GameManager.cupRacePrize[championship][track] * LANTAVAN.DataStore.Public.UserAssistant.User.WinningsMultiplier);
        int artIndex = Mathf.Abs(GameManager.cupTrack[championship][track]) - 1;
        // The art-setting SetInfo overload runs only when the art index changes.
        if (artIndex != this.lastArtIndex)
        {
            this.lastArtIndex = artIndex;
            Sprite trackArt = GameManager.GetSmallTrackArt(artIndex);
            this.SetInfo(trackArt, progress, timeOfDay, laps, trackName, prize, locked);
        }
        else
        {
            this.SetInfo(progress, timeOfDay, laps, trackName, prize, locked);
        }
    }

    public virtual void TapCup()
    {
        if (this.trackIndex < 0)
        {
            return;
        }
        // Interaction is switched off on the cup state before the race is launched.
        CupSelectState.GetInstance().SetInteractive(false);
        MenuLogic.Instance.LaunchCupTrack(this.trackIndex);
    }

    public virtual void PlayTrophyParticles()
    {
        // A running hide timer is stopped first so an earlier burst cannot hide this one early;
        // the system is cleared and replayed from the start.
        if (this.trophyEffectRoutine != null)
        {
            this.StopCoroutine(this.trophyEffectRoutine);
        }
        this.trophyParticles.gameObject.SetActive(true);
        this.trophyParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        this.trophyParticles.Play(true);
        this.trophyEffectRoutine = this.StartCoroutine(this.ReturnTrophyParticles());
    }

    /// <summary>
    /// Hides the particle object 1.6 seconds after play and clears the handle.
    /// </summary>
    private IEnumerator ReturnTrophyParticles()
    {
        yield return new WaitForSeconds(1.6f);
        this.trophyParticles.gameObject.SetActive(false);
        this.trophyEffectRoutine = null;
    }

    public virtual void PlayUnlockParticles()
    {
        if (this.unlockEffectRoutine != null)
        {
            this.StopCoroutine(this.unlockEffectRoutine);
        }
        this.unlockParticles.gameObject.SetActive(true);
        this.unlockParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        this.unlockParticles.Play(true);
        this.unlockEffectRoutine = this.StartCoroutine(this.ReturnUnlockParticles());
    }

    private IEnumerator ReturnUnlockParticles()
    {
        yield return new WaitForSeconds(1.6f);
        this.unlockParticles.gameObject.SetActive(false);
        this.unlockEffectRoutine = null;
    }
}
