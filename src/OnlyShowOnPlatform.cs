/*
 * On Start, sets its GameObject's active state from showOnAndroid.
 */
using UnityEngine;

[System.Serializable]
public class OnlyShowOnPlatform : MonoBehaviour {

	public bool showOnAndroid;
	public bool showOnIos;


	public void Start () {

		gameObject.SetActive(showOnAndroid);

	}
}
