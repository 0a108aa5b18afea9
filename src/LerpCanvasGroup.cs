/*
 * Fades a CanvasGroup toward fully shown or fully hidden, switching interaction and raycast
 * blocking at the start of the fade.
 */
using UnityEngine;

[System.Serializable]
public class LerpCanvasGroup : MonoBehaviour
{
	public CanvasGroup group;
	public float fadeTime = 0.25f;
	public bool visible;

	private bool fading;

	public virtual void Awake()
	{
		if (group == null)
			group = GetComponent<CanvasGroup>();
	}

	// Interaction follows the target at once; only alpha fades.
	public virtual void SetVisible(bool show)
	{
		visible = show;
		fading = true;
		group.interactable = show;
		group.blocksRaycasts = show;
	}

	public virtual void SetVisibleInstant(bool show)
	{
		SetVisible(show);
		fading = false;
		group.alpha = show ? 1 : 0;
	}

	public virtual void Update()
	{
		if (!fading)
			return;
		float step = Time.deltaTime / fadeTime;
		group.alpha = Mathf.Clamp(group.alpha + (visible ? step : -step), 0, 1);
		// The clamp lands alpha exactly on 0 or 1, so this comparison ends the fade; with fadeTime
		// 0.25 a full fade takes 0.25 s.
		fading = group.alpha != (visible ? 1 : 0);
	}
}
