/*
 * Sets the horizontal size delta of a RectTransform to suit the screen's aspect ratio, snapping
 * between two widths at a threshold or blending between them. Update acts only when the screen
 * size changes. In snapping mode it calls ShiftForm only when the small-or-large result changes;
 * otherwise it passes the ratio from AspectRules to ScaleForm. Start runs Update once so the width
 * is set before the first frame.
 */
using System;
using UnityEngine;

[Serializable]
public class AspectSizeDelta : MonoBehaviour
{
    [Header("Size Delta Data")]
    public float largeSize;
    public float smallSize;

    [Header("Aspect Check")]
    public float aspectThreshold;

    [Header("Affected Object")]
    public RectTransform actingForm;
    [Header("Smooth Scaling")]
    public bool useSmoothScaling;
    public float aspectLarge;
    public float aspectSmall;


    private int previousWidth;
    private int previousHeight;
    private bool setOnce;
    private bool previousSmall;


    /// <summary>
    /// The default widths are negative, so with stretched anchors the rect is narrower than its
    /// anchor span; the -1 sizes make the first Update always run.
    /// </summary>
    public AspectSizeDelta()
    {
        this.largeSize = (float)-170;
        this.smallSize = (float)-40;
        this.aspectThreshold = 1.467391f;
        this.aspectLarge = 1.7777778f;
        this.aspectSmall = 1.3333334f;
        this.previousWidth = -1;
        this.previousHeight = -1;
    }

    /// <summary>
    /// An editor reset restores the defaults and targets this object's own RectTransform.
    /// </summary>
    private void Reset()
    {
        this.largeSize = (float)-170;
        this.smallSize = (float)-40;
        this.aspectThreshold = 1.467391f;
        this.useSmoothScaling = false;
        this.aspectLarge = 1.7777778f;
        this.aspectSmall = 1.3333334f;
        RectTransform rectTransform = null;
        rectTransform = (RectTransform)this.GetComponent(typeof(RectTransform));
        if (rectTransform != null)
        {
            this.actingForm = rectTransform;
        }
    }

    private void Start()
    {
        this.Update();
    }

    private void Update()
    {
        if (Screen.width == this.previousWidth && Screen.height == this.previousHeight)
        {
            return;
        }
        this.previousWidth = Screen.width;
        this.previousHeight = Screen.height;
        if (!this.useSmoothScaling)
        {
            bool small = !(AspectRules.GetAspectRatio() > this.aspectThreshold);
            if (this.setOnce && this.previousSmall == small)
            {
                return;
            }
            this.setOnce = true;
            this.previousSmall = small;
            this.ShiftForm(small);
        }
        else
        {
            this.ScaleForm(AspectRules.GetAspectRatio());
        }
    }

    public virtual void ShiftForm(bool small)
    {
        if (this.actingForm != null)
        {
            float width = !small ? this.largeSize : this.smallSize;
            // Only x changes; the height part of the size delta is copied back untouched.
            Vector2 sizeDelta = this.actingForm.sizeDelta;
            sizeDelta.x = width;
            this.actingForm.sizeDelta = sizeDelta;
        }
    }

    public virtual void ScaleForm(float aspect)
    {
        if (this.actingForm == null)
        {
            return;
        }
        // With the defaults, a ratio of 1.556 gives a blend of 0.5 and a width of -105; ratios
        // outside the two aspects clamp to the end widths.
        float blend = Mathf.InverseLerp(this.aspectSmall, this.aspectLarge, aspect);
        float width = Mathf.Lerp(this.smallSize, this.largeSize, blend);
        Vector2 sizeDelta = this.actingForm.sizeDelta;
        sizeDelta.x = width;
        this.actingForm.sizeDelta = sizeDelta;
    }

    [ContextMenu("Set Scaled")]
    public virtual void TestScaled()
    {
        this.ScaleForm((float)Screen.width * 1f / ((float)Screen.height * 1f));
    }

    [ContextMenu("Set Small")]
    public virtual void TestSmall()
    {
        this.ShiftForm(true);
    }

    [ContextMenu("Set Normal")]
    public virtual void TestNormal()
    {
        this.ShiftForm(false);
    }
}
