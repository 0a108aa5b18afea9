/*
 * Holds the touch position, per-axis inversion flags, axis outputs and an on flag as public
 * fields.
 */
using UnityEngine;
using System;

[Serializable]
public class UIUserInputBase : MonoBehaviour {
	public float touchX, touchY;
    public bool touchStartedInside;

	public bool AxisX_inverted, AxisY_inverted;
    public float output_AxisX, output_AxisY;

    public bool output_On;
}
