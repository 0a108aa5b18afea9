/*
 * Scales a Transform uniformly to suit the screen's aspect ratio. It either snaps between two
 * scales at a threshold or blends between them. Update does work only when the screen size
 * changes; it then either works out small or large and calls ShiftForm when that result changes,
 * or passes the ratio from AspectRules to ScaleForm. Start calls Update so the scale is applied
 * before the first frame.
 */
using System;
using UnityEngine;

[Serializable]
public class AspectRescale : MonoBehaviour
{
    [Header("Scale Data")]
    public float largeScale;
    public float smallScale;

    [Header("Aspect Check")]
    public float aspectThreshold;

    [Header("Affected Object")]
    public Transform actingForm;
    [Header("Smooth Scaling")]
    public bool useSmoothScaling;
    public float aspectLarge;
    public float aspectSmall;


    private int previousWidth;
    private int previousHeight;
    private bool setOnce;
    private bool previousSmall;


    /// <summary>
    /// Width and height start at -1 so the first Update never matches a real screen size and always
    /// runs.
    /// </summary>
    public AspectRescale()
    {
        this.largeScale = 1f;
        this.smallScale = 0.85f;
        this.aspectThreshold = 1.467391f;
        this.aspectLarge = 1.7777778f;
        this.aspectSmall = 1.3333334f;
        this.previousWidth = -1;
        this.previousHeight = -1;
    }

    /// <summary>
    /// Unity calls this when the component is reset in the editor; it restores the constructor
    /// defaults and targets this object's own Transform.
    /// </summary>
    private void Reset()
    {
        this.largeScale = 1f;
        this.smallScale = 0.85f;
        this.aspectThreshold = 1.467391f;
        this.useSmoothScaling = false;
        this.aspectLarge = 1.7777778f;
        this.aspectSmall = 1.3333334f;
        Transform transform = null;
        transform = (Transform)this.GetComponent(typeof(Transform));
        if (transform != null)
        {
            this.actingForm = transform;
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
            // A ratio equal to the threshold counts as small: 1024x768 gives 1.333, which is
            // small, while 1920x1080 gives 1.778, which is large.
            bool small = !(AspectRules.GetAspectRatio() > this.aspectThreshold);
            // setOnce forces the first result through, since previousSmall starts false and would
            // otherwise swallow a first large result.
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
            this.actingForm.localScale = Vector3.one * (!small ? this.largeScale : this.smallScale);
        }
    }

    public virtual void ScaleForm(float aspect)
    {
        if (this.actingForm == null)
        {
            return;
        }
        // InverseLerp clamps to 0..1, so a ratio of 1.556 gives a blend of 0.5 and a scale of
        // 0.925, while any ratio at or beyond the ends uses smallScale or largeScale.
        float blend = Mathf.InverseLerp(this.aspectSmall, this.aspectLarge, aspect);
        this.actingForm.localScale = Vector3.one * Mathf.Lerp(this.smallScale, this.largeScale, blend);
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
