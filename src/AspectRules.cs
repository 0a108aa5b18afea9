/*
 * Holds the aspect-ratio thresholds shared by the resizing components and answers small-or-large
 * questions by comparing the current width-to-height ratio against them.
 */
using System;
using UnityEngine;

[Serializable]
public class AspectRules : MonoBehaviour
{
    [NonSerialized]
    private static float cashThreshold;

    [NonSerialized]
    private static float menuThreshold;

    [NonSerialized]
    private static float controlsThreshold;

    static AspectRules()
    {
        cashThreshold = 1.475f;
        menuThreshold = 1.467391f;
        controlsThreshold = 1.496894f;
    }

    /// <summary>
    /// Recomputed on each call from the live screen size; 1920x1080 gives about 1.778.
    /// </summary>
    public static float GetAspectRatio()
    {
        return (float)Screen.width * 1f / ((float)Screen.height * 1f);
    }

    public static float GetCashThreshold()
    {
        return AspectRules.cashThreshold;
    }

    public static float GetControlsTheshold()
    {
        return AspectRules.controlsThreshold;
    }

    /// <summary>
    /// Small and large are exact complements, and a ratio equal to the threshold counts as small;
    /// because the thresholds differ, 1.47 gives small cash but a large menu.
    /// </summary>
    public static bool UseSmallCash()
    {
        return !(AspectRules.GetAspectRatio() > AspectRules.GetCashThreshold());
    }

    public static bool UseLargeCash()
    {
        return AspectRules.GetAspectRatio() > AspectRules.GetCashThreshold();
    }

    public static float GetMenuThreshold()
    {
        return AspectRules.menuThreshold;
    }

    public static bool UseSmallMenu()
    {
        return !(AspectRules.GetAspectRatio() > AspectRules.GetMenuThreshold());
    }

    public static bool UseLargeMenu()
    {
        return AspectRules.GetAspectRatio() > AspectRules.GetMenuThreshold();
    }

    /// <summary>
    /// UseHDControls, UseHDInputs and UseHDHandler share one test and return true at or below the
    /// controls threshold.
    /// </summary>
    public static bool UseHDControls()
    {
        return !(AspectRules.GetAspectRatio() > AspectRules.GetControlsTheshold());
    }

    public static bool UseHDInputs()
    {
        return !(AspectRules.GetAspectRatio() > AspectRules.GetControlsTheshold());
    }

    public static bool UseHDHandler()
    {
        return !(AspectRules.GetAspectRatio() > AspectRules.GetControlsTheshold());
    }
}
