/*
 * Decides per race mode whether a results-screen object is visible; the caller picks the mode
 * method, and each method can also be run from the inspector's context menu.
 */
using UnityEngine;

[System.Serializable]
public class ResultsModeEnabler : MonoBehaviour {

	public bool enableInQuickRace;
	public bool enableInCareer;
	public bool enableInMultiplayer;


	[ContextMenu("Set Quick Race")]
	public void SetQuickRace () {
		gameObject.SetActive(enableInQuickRace);
	}

	[ContextMenu("Set Career")]
	public void SetCareer () {
		gameObject.SetActive(enableInCareer);
	}

	[ContextMenu("Set Multiplayer")]
	public void SetMultiplayer () {
		gameObject.SetActive(enableInMultiplayer);
	}

	[ContextMenu("Set None")]
	public void SetNone () {
		gameObject.SetActive(false);
	}

	[ContextMenu("Set All")]
	public void SetAll () {
		gameObject.SetActive(true);
	}

}
