/*
 * Quick race car select screen. It shows one pip per entry in GameManager.carDisplayName, each
 * marked locked or unlocked and selected or not. A locked selection shows a lock overlay with its
 * unlock text. The arrows change the car in MenuLogic and resync the pips, and Select hides the
 * screen and moves to track select after a short wait.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class QuickRaceCarState : State
{
	public TextMeshProUGUI unlockText;
	
	public GameObject pip;
	
	/// <summary>
	/// One Image per car. Index 0 is the scene's own pip and the rest are clones under the same
	/// parent.
	/// </summary>
	private Image[] pips;
	
	public Sprite pipUnlocked;
	
	public Sprite pipUnlockedSelected;
	
	public Sprite pipLocked;
	
	public Sprite pipLockedSelected;
	
	public LerpHide[] paneLerps;
	
	public LerpHide selectLerp;
	
	public LerpCanvasGroup lockLerp;
	
	private bool initialised;
	
	public QuickRaceCarState() : base()
	{
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		// Pips are spawned only on first entry, because the clones persist between entries.
		if (!initialised)
		{
			SpawnPips();
			initialised = true;
		}
		LerpItems(false, true);
		LerpItems(true);
		lockLerp.SetVisibleInstant(false);
		SyncPips();
	}
	
	public virtual void SpawnPips()
	{
		int carCount = GameManager.carDisplayName.Length;
		pips = new Image[carCount];
		int i = 0;
		while (i < carCount)
		{
			GameObject pipGo = null;
			if (i == 0)
			{
				pipGo = pip;
			}
			else
			{
				pipGo = Object.Instantiate(pip);
				// Passing false keeps the clone's local transform values instead of preserving its
				// world pose under the new parent.
				pipGo.transform.SetParent(pip.transform.parent, false);
			}
			pips[i] = (Image)pipGo.GetComponent(typeof(Image));
			i++;
		}
	}
	
	/// <summary>
	/// Each pip gets one of four sprites according to its locked and selected state. For the
	/// selected car, a locked car hides the select button and shows the overlay with its unlock
	/// text; an unlocked car shows the select button and clears the text.
	/// </summary>
	public virtual void SyncPips()
	{
		int currentQRCarIndex = MenuLogic.Instance.GetCurrentQRCarIndex();
		int i = 0;
		while (i < pips.Length)
		{
			bool qRCarLocked = MenuLogic.Instance.GetQRCarLocked(i);
			if (i == currentQRCarIndex)
			{
				selectLerp.Show(!qRCarLocked);
				lockLerp.SetVisible(qRCarLocked);
				if (qRCarLocked)
				{
					unlockText.text = GetLockText(i);
					pips[i].sprite = pipLockedSelected;
				}
				else
				{
					unlockText.text = string.Empty;
					pips[i].sprite = pipUnlockedSelected;
				}
			}
			else
			{
				if (qRCarLocked)
				{
					pips[i].sprite = pipLocked;
				}
				else
				{
					pips[i].sprite = pipUnlocked;
				}
			}
			i++;
		}
	}
	
	/// <summary>
	/// Car 4, 11 or 12 gives Original Championship, 15 gives Bonus, 19 Extended and 21 Anniversary.
	/// Any other index gives Career Mode.
	/// </summary>
	public virtual string GetLockText(int id)
	{
		string result;
		if (id != 4 && id != 11 && id != 12)
		{
			if (id != 15)
			{
				if (id != 19)
				{
					if (id != 21)
					{
						result = "Unlock in Career Mode";
					}
					else
					{
						result = "Unlock in Anniversary Championship";
					}
				}
				else
				{
					result = "Unlock in Extended Championship";
				}
			}
			else
			{
				result = "Unlock in Bonus Championship";
			}
		}
		else
		{
			result = "Unlock in Original Championship";
		}
		return result;
	}
	
	public virtual void LerpItems(bool show)
	{
		LerpItems(show, false);
	}
	
	public virtual void LerpItems(bool show, bool instant)
	{
		int i = 0;
		while (i < paneLerps.Length)
		{
			paneLerps[i].Show(show, instant);
			i++;
		}
	}
	
	public virtual void Left()
	{
		// MenuLogic changes the selection first, so SyncPips reads the new index.
		MenuLogic.Instance.QuickRaceCarSelectLeftArrow();
		SyncPips();
	}
	
	public virtual void Right()
	{
		MenuLogic.Instance.QuickRaceCarSelectRightArrow();
		SyncPips();
	}
	
	public virtual void Menu()
	{
		MenuLogic.Beep();
		LerpItems(false);
		// The lock overlay is hidden as well, since it is not part of paneLerps.
		lockLerp.SetVisible(false);
		StartCoroutine(MenuLogic.Instance.leaveQuickRace());
	}
	
	public virtual void Select()
	{
		MenuLogic.Beep();
		LerpItems(false);
		lockLerp.SetVisible(false);
		StartCoroutine(SelectWait());
	}
	
	/// <summary>
	/// Waits 0.22 seconds of scaled time so the hide lerps can play before switching to track
	/// select.
	/// </summary>
	public virtual IEnumerator SelectWait()
	{
		yield return new WaitForSeconds(0.22f);
		MenuLogic.Instance.GoToQuickRaceTrackSelect();
	}
	
	public virtual void Paint()
	{
		MenuLogic.Instance.incrementQuickCarMaterial();
	}
}
