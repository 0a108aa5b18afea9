/*
 * Moves a menu RectTransform horizontally between two x positions, depending on whether
 * AspectRules reports a small menu. Update acts only when the screen size changes and calls
 * ShiftForm only when the small-or-large result differs from the last one applied.
 */
using System;
using UnityEngine;

[Serializable]
public class MainMenuPositionShift : MonoBehaviour
{
    [Header("Positional Data")]
    public float largeOffset;
    public float smallOffset;

    [Header("Affected Object")]
    public RectTransform actingForm;


    private int previousWidth;
    private int previousHeight;
    private bool setOnce;
    private bool previousSmall;


    /// <summary>
    /// largeOffset stays at 0; the -1 sizes make the first Update always run.
    /// </summary>
    public MainMenuPositionShift()
    {
        this.smallOffset = 114f;
        this.previousWidth = -1;
        this.previousHeight = -1;
    }

    private void Reset()
    {
        this.largeOffset = (float)0;
        this.smallOffset = 114f;
        RectTransform rectTransform = null;
        rectTransform = (RectTransform)this.GetComponent(typeof(RectTransform));
        if (rectTransform != null)
        {
            this.actingForm = rectTransform;
        }
    }

    private void Update()
    {
        if (Screen.width == this.previousWidth && Screen.height == this.previousHeight)
        {
            return;
        }
        this.previousWidth = Screen.width;
        this.previousHeight = Screen.height;
        bool small = AspectRules.UseSmallMenu();
        // setOnce lets the first result apply even when it equals previousSmall's initial false.
        if (this.setOnce && this.previousSmall == small)
        {
            return;
        }
        this.setOnce = true;
        this.previousSmall = small;
        this.ShiftForm(small);
    }

    /// <summary>
    /// 1024x768 gives small and x 114; 1920x1080 gives large and x 0, with y and z kept.
    /// </summary>
    public virtual void ShiftForm(bool small)
    {
        if (this.actingForm != null)
        {
            float offset = !small ? this.largeOffset : this.smallOffset;
            Vector3 localPosition = this.actingForm.localPosition;
            localPosition.x = offset;
            this.actingForm.localPosition = localPosition;
        }
    }
}
