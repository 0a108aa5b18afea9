/*
 * Fits an object's transform to the screen once at startup and then removes itself. On HD a fixed
 * scale is applied; otherwise mode selects either aspect-based width scaling or placing the object
 * at another transform plus an offset.
 */
using System;
using UnityEngine;

[Serializable]
public class DroidResizeScript : MonoBehaviour
{
    public mode mode;
    public Transform objectForComparison;

    public Vector3 objectForComparisonOffset;

    public bool destroyOnComplete;

    public DroidResizeScript()
    {
        this.destroyOnComplete = true;
    }

    public virtual void Start()
    {
        if (GameManager.isHD)
        {
            this.transform.localScale = new Vector3(1.033274f, 1.164142f, 1.164142f);
            // On HD the component is removed whether or not destroyOnComplete is set.
            UnityEngine.Object.Destroy(this);
        }
        else
        {
            if (this.mode == global::mode.cupOverlayScaling)
            {
                this.ScaleProportions();
            }

            if (this.mode == global::mode.objectRelativePosition)
            {
                this.MoveProportionally();
            }

            if (this.destroyOnComplete)
            {
                UnityEngine.Object.Destroy(this);
            }
        }
    }

    public virtual void ScaleProportions()
    {
        float baseline = 1.779167f;
        float sharpEnd = 1.3333f;
        float sharpScale = 0.8875624f;
        float smoothScale = 1.17234f;
        if (GameManager.debugVerbose)
        {
            MonoBehaviour.print("Android Scaler script from " + this.gameObject.name + " executed ScaleProportions");
        }

        Vector2 size = new Vector2((float) Screen.width, (float) Screen.height);
        float aspect = size.x / size.y;
        if (GameManager.debugVerbose)
        {
            MonoBehaviour.print("Detected aspect = " + aspect + " from size of " + size);
        }

        // At the baseline aspect, or any wider one, x scale is 1.17234; narrower screens blend
        // toward 0.8875624 as aspect falls to 1.3333.
        if (Mathf.Approximately(baseline, aspect))
        {
            if (GameManager.debugVerbose)
            {
                MonoBehaviour.print("Most common aspect ratio detected and set");
            }

            this.SetScale(smoothScale, 1f);
        }
        else
        {
            if ((aspect <= baseline))
            {
                if (GameManager.debugVerbose)
                {
                    MonoBehaviour.print("Lower ratio aspect detected!");
                }

                // t = (baseline - aspect) / (baseline - 1.3333); at aspect 1.3333 t is 1 and x is
                // 0.8875624, and because Lerp clamps t, narrower screens keep that value.
                this.SetScale(Mathf.Lerp(smoothScale, sharpScale, (baseline - aspect) * (1 / (baseline - sharpEnd))), 1f);
            }
            else
            {
                this.SetScale(smoothScale, 1f);
            }
        }
    }

    /// <summary>
    /// Writes x and y of the local scale; z keeps its value.
    /// </summary>
    public virtual void SetScale(float x, float y)
    {
        Vector3 temp = this.transform.localScale;
        temp.x = x;
        this.transform.localScale = temp;
        temp = this.transform.localScale;
        temp.y = y;
        this.transform.localScale = temp;
    }

    public virtual void MoveProportionally()
    {
        // World position is used, so the result does not depend on this object's parent.
        this.transform.position = this.objectForComparison.position;
        this.transform.position = this.transform.position + this.objectForComparisonOffset;
    }
}
