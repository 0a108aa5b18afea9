/*
 * Title screen cover that survives scene loads and fades out on request. Start registers the
 * static instance and makes it fully opaque. Remove fades the alpha to zero over fadeTime using
 * unscaled time, then clears the instance and destroys the object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TitleOverlay : MonoBehaviour {

	[System.NonSerialized]
	static TitleOverlay _instance = null;

	public CanvasGroup group;
	public float fadeTime = 1f;
	public AnimationCurve fadeCurve;

	public static TitleOverlay GetInstance () {
		return _instance;
	}

	public void Start () {
		_instance = this;
		DontDestroyOnLoad(gameObject);
		group.alpha = 1f;
	}

	public void Remove () {
		StartCoroutine(RemoveRoutine());
	}

	public IEnumerator RemoveRoutine () {
		float ticker = 0f;
		group.alpha = 1f;

		yield return null;

		while(ticker < fadeTime){
			ticker += Time.unscaledDeltaTime;

			group.alpha = 1f - (ticker / fadeTime);

			yield return null;
		}

		group.alpha = 0f;
		_instance = null;
		Destroy(gameObject);
	}

}
