/*
 * Shows and hides a UI element by driving a LerpBetween, and toggles an optional CanvasGroup's
 * interactable flag to match. An animated show turns interaction on only after the lerp duration,
 * through a coroutine kept in activationRoutine. A hide turns it off at once and cancels that
 * pending routine. The shown and used flags skip repeated calls for the state already reached, but
 * the first call always runs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LerpHide : MonoBehaviour { 
	
	public LerpBetween lerp;
	public CanvasGroup group;
	public bool unscaledTime;

	public Coroutine activationRoutine;
	bool shown;
	/// <summary>
	/// False until the first Show or Hide, so that first call is not skipped even though shown also
	/// starts false.
	/// </summary>
	bool used;
	
	public void Show(bool isShown){
		Show(isShown, false);
	}

	public void Show (bool isShown, bool instant) 
	{
		if(instant){
			if(activationRoutine != null) {
				// Cancels a pending delayed enable so it cannot later overwrite the interactable
				// value set below.
				StopCoroutine(activationRoutine);
			}
			
			if(isShown){
				shown = true;
				lerp.ChangeInstant(false);
				if(group != null)
					group.interactable = true;
			} else {
				shown = false;
				lerp.ChangeInstant(true);
				if(group != null)
					group.interactable = false;
			}
			used = true;
		} else {
		
			if(isShown)
				Show();
			else 
				Hide();
		}
	}

	public void Show () {			// Shows the UI Element...
		if(shown && used)
			return;
		
		used = true;
		shown = true;

		lerp.Change(false);
		InteractAfter(true, lerp.GetLerpTime());	// Allows Buttons to be clicked after the lerping has finished
	}

	public void Hide () {
		if(!shown && used)
			return;
		used = true;

		shown = false;

		lerp.Change(true);
		// Stops a show that is still waiting, so its coroutine cannot re-enable buttons after this
		// hide.
		if(activationRoutine != null) 
			StopCoroutine(activationRoutine);

		if(group != null)
			group.interactable = false;
	}

	public void InteractAfter (bool interact, float time) {
		if(activationRoutine != null) 
			StopCoroutine(activationRoutine);

		activationRoutine = StartCoroutine(InteractRoutine(interact, time));
	}

	public float GetLerpTime () {
		return lerp.GetLerpTime();
	}

	IEnumerator InteractRoutine (bool interact, float time) {
		// With unscaledTime the delay still elapses while Time.timeScale is 0, for example in a
		// paused menu.
		if(unscaledTime)
			yield return new WaitForSecondsRealtime(time);
		else 
			yield return new WaitForSeconds(time);
		if(group != null)
			group.interactable = interact;
		activationRoutine = null;
	}

	void Reset () {

		// Unity calls Reset when the component is added in the editor; this fills both references
		// from the same GameObject.
		lerp = GetComponent<LerpBetween>();
		group = GetComponent<CanvasGroup>();
	}
	
}
