/*
 * Slides and scales an element between the pose it has in the scene and a hidden pose. Change
 * eases from wherever the element stands now, ChangeInstant jumps to the end, and Update drives
 * the easing until progress reaches 1.
 */
using UnityEngine;

[System.Serializable]
public class LerpBetween : MonoBehaviour
{
	public Vector3 hiddenOffset = new Vector3(0, -1000, 0);
	public Vector3 hiddenScale = Vector3.one;
	public float lerpTime = 0.3f;
	public bool hidden;

	private bool captured;
	/// <summary>
	/// Starts at 1, so nothing moves until Change is called.
	/// </summary>
	private float progress = 1;
	private Vector3 shownPosition;
	private Vector3 shownScale;
	private Vector3 fromPosition;
	private Vector3 fromScale;

	public virtual void Awake()
	{
		Capture();
	}

	// The pose the element has in the scene is its shown pose; hidden is that pose moved by
	// hiddenOffset and scaled by hiddenScale.
	public virtual void Capture()
	{
		if (captured)
			return;
		captured = true;
		shownPosition = transform.localPosition;
		shownScale = transform.localScale;
	}

	public virtual void Change(bool hide)
	{
		Capture();
		hidden = hide;
		fromPosition = transform.localPosition;
		fromScale = transform.localScale;
		// Easing from the current pose lets a reversal halfway through carry on without a jump.
		progress = 0;
	}

	public virtual void ChangeInstant(bool hide)
	{
		Capture();
		hidden = hide;
		progress = 1;
		Apply(1);
	}

	public virtual float GetLerpTime()
	{
		return lerpTime;
	}

	public virtual void Update()
	{
		if (progress >= 1)
			return;
		// With lerpTime 0.3 at 60 frames a second, progress grows about 0.056 a frame, so the move
		// takes about 18 frames; a lerpTime of 0 or less finishes at once.
		progress = (lerpTime > 0) ? Mathf.Min(1, progress + Time.deltaTime / lerpTime) : 1;
		Apply(Mathf.SmoothStep(0, 1, progress));
	}

	public virtual void Apply(float t)
	{
		Vector3 toPosition = hidden ? shownPosition + hiddenOffset : shownPosition;
		Vector3 toScale = hidden ? Vector3.Scale(shownScale, hiddenScale) : shownScale;
		if (t >= 1)
		{
			transform.localPosition = toPosition;
			transform.localScale = toScale;
			return;
		}
		transform.localPosition = Vector3.Lerp(fromPosition, toPosition, t);
		transform.localScale = Vector3.Lerp(fromScale, toScale, t);
	}
}
