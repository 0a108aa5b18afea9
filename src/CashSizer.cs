/*
 * Switches a cash display between a small and a large layout as the screen's aspect ratio crosses
 * the cash threshold in AspectRules. Update acts only when the screen size changes and calls
 * ResizePane only when the small-or-large result differs from the last one applied. ResizePane
 * hides or shows the cash image, moves the header and amount horizontally and sets the backing
 * width, skipping any reference left empty.
 */
using System;
using UnityEngine;

[Serializable]
public class CashSizer : MonoBehaviour
{
    [Header("Sizing Values")]
    public float largeSize;
    public float smallSize;
    public float largeOffset;
    public float smallOffset;

    [Header("Affected Objects")]
    public GameObject cashObject;
    public RectTransform cashHeader;
    public RectTransform cashAmount;
    public RectTransform cashBacking;

    private int previousWidth;
    private int previousHeight;
    private bool setOnce;
    private bool previousSmall;


    /// <summary>
    /// smallOffset is left at 0; the -1 sizes make the first Update always run.
    /// </summary>
    public CashSizer()
    {
        this.largeSize = 570f;
        this.smallSize = 400f;
        this.largeOffset = 86f;
        this.previousWidth = -1;
        this.previousHeight = -1;
    }

    /// <summary>
    /// An editor reset looks up children by the exact names CashImage, CashHeader and CashAmount
    /// and uses this object's RectTransform as the backing; a missing child leaves that field as it
    /// was.
    /// </summary>
    private void Reset()
    {
        this.largeSize = 570f;
        this.smallSize = 400f;
        this.largeOffset = 86f;
        this.smallOffset = 0;
        Transform child = this.transform.Find("CashImage");
        if (child != null)
        {
            this.cashObject = child.gameObject;
        }
        RectTransform rectTransform = null;
        child = null;
        child = this.transform.Find("CashHeader");
        if (child != null)
        {
            rectTransform = (RectTransform)child.GetComponent(typeof(RectTransform));
        }
        if (rectTransform != null)
        {
            this.cashHeader = rectTransform;
        }
        child = null;
        rectTransform = null;
        child = this.transform.Find("CashAmount");
        if (child != null)
        {
            rectTransform = (RectTransform)child.GetComponent(typeof(RectTransform));
        }
        if (rectTransform != null)
        {
            this.cashAmount = rectTransform;
        }
        rectTransform = null;
        rectTransform = (RectTransform)this.GetComponent(typeof(RectTransform));
        if (rectTransform != null)
        {
            this.cashBacking = rectTransform;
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
        bool small = AspectRules.UseSmallCash();
        // setOnce forces the first result through even when it matches previousSmall's initial
        // false.
        if (this.setOnce && this.previousSmall == small)
        {
            return;
        }
        this.setOnce = true;
        this.previousSmall = small;
        this.ResizePane(small);
    }

    /// <summary>
    /// Example with the defaults: 1024x768 gives 1.333, so the layout is small, with the image
    /// hidden, header and amount at x 0 and the backing 400 wide; 1920x1080 gives large, with the
    /// image shown, x at 86 and a width of 570.
    /// </summary>
    public virtual void ResizePane(bool small)
    {
        if (this.cashObject != null)
        {
            this.cashObject.SetActive(!small);
        }
        if (this.cashHeader != null)
        {
            float offset = !small ? this.largeOffset : this.smallOffset;
            Vector3 localPosition = this.cashHeader.localPosition;
            localPosition.x = offset;
            this.cashHeader.localPosition = localPosition;
        }
        if (this.cashAmount != null)
        {
            float offset = !small ? this.largeOffset : this.smallOffset;
            Vector3 localPosition = this.cashAmount.localPosition;
            localPosition.x = offset;
            this.cashAmount.localPosition = localPosition;
        }
        if (this.cashBacking != null)
        {
            float width = !small ? this.largeSize : this.smallSize;
            Vector2 sizeDelta = this.cashBacking.sizeDelta;
            sizeDelta.x = width;
            this.cashBacking.sizeDelta = sizeDelta;
        }
    }
}
