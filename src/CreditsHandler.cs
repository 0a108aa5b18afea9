/*
 * Scrolls a credits camera downward and, when interactive, lets the player drag it with mouse or
 * touch. Awake records the camera's start height and the hit box's y scale as reset values, and
 * OnEnable holds scrolling for one second. Update auto-scrolls until camMaxY, pauses while the
 * pointer is held, maps the drag onto camera height, and resumes once nothing has been held for
 * restartTime seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CreditsHandler : MonoBehaviour
{
    public Transform scrollCam;

    private float camMaxY;

    private float camResetY;

    private bool isScrolling;

    private float maxSpeed;

    private float hitBoxResetY;

    public Transform hitBox;

    public Camera rayCam;

    private float hitOffset;

    private bool offset;

    private float camOffset;

    private float touchSpeed;

    private int restartTime;

    private float lastTime;

    public float eh;

    private bool isInteractive;

    public CreditsHandler()
    {
        this.camMaxY = -90;
        this.maxSpeed = 1f;
        this.touchSpeed = (float) 2;
        this.restartTime = 3;
        this.isInteractive = true;
    }

    public virtual void Awake()
    {
        // In the Track_Credits scene the credits only auto-scroll, twice as fast and down to -180.
        if (Application.loadedLevelName == "Track_Credits")
        {
            this.isInteractive = false;
            this.maxSpeed *= (float) 2;
            this.camMaxY = -180;
        }

        this.hitBoxResetY = this.hitBox.localScale.y;
        this.camResetY = this.scrollCam.position.y;
    }

    public virtual void OnEnable()
    {
        this.StartCoroutine(this.delayScroll());
    }

    public virtual void reset()
    {
        float newY = this.camResetY;
        Vector3 temp = this.scrollCam.position;
        temp.y = newY;
        this.scrollCam.position = temp;
        this.camOffset = this.scrollCam.position.y;
    }

    public virtual IEnumerator delayScroll()
    {
        this.isScrolling = false;
        yield return new WaitForSeconds(1f);
        this.isScrolling = true;
    }

    public virtual void Update()
    {
        if (this.isScrolling)
        {
            if (!(this.scrollCam.position.y <= this.camMaxY))
            {
                this.scrollDown();
            }
        }

        if (this.isInteractive)
        {
            if (Input.GetMouseButton(0))
            {
                // Every held frame pushes the resume time 3 s ahead, so auto-scroll restarts only
                // 3 s after release.
                this.lastTime = Time.time + (float) this.restartTime;
                Ray camRay = this.rayCam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                hit = default(RaycastHit);
                if (this.isScrolling)
                {
                    this.isScrolling = false;
                }

                if (Physics.Raycast(camRay, out hit, 10f))
                {
                    // First hit of a drag: stretch the hit box to a y scale of 24 so the ray keeps
                    // hitting it as the pointer moves, and record where pointer and camera
                    // started.
                    if (!this.offset)
                    {
                        int newScale = 24;
                        Vector3 scaleTemp = this.hitBox.localScale;
                        scaleTemp.y = newScale;
                        this.hitBox.localScale = scaleTemp;
                        this.hitOffset = hit.point.y;
                        this.offset = true;
                        this.camOffset = this.scrollCam.position.y;
                    }

                    // Dragging up lowers the camera by twice the pointer distance: with camOffset
                    // -10 and the hit moving from 0.5 to 1.0, y becomes -10 - 0.5 * 2 = -11. The
                    // clamp requires camResetY to be above camMaxY.
                    float newY = Mathf.Clamp(this.camOffset + (hit.point.y - this.hitOffset) * -1 * this.touchSpeed, this.camMaxY, this.camResetY);
                    Vector3 temp = this.scrollCam.position;
                    temp.y = newY;
                    this.scrollCam.position = temp;
                }
            }
            else
            {
                // On release the hit box returns to its recorded scale and offset clears, so the
                // next press begins a new drag.
                if (this.offset)
                {
                    float newScale = this.hitBoxResetY;
                    Vector3 temp = this.hitBox.localScale;
                    temp.y = newScale;
                    this.hitBox.localScale = temp;
                }

                if (!this.isScrolling)
                {
                    if (!(this.lastTime >= Time.time))
                    {
                        this.isScrolling = true;
                    }
                }

                this.offset = false;
            }
        }
    }

    public virtual void scrollDown()
    {
        this.scrollCam.Translate(Vector3.down * Time.deltaTime * this.maxSpeed);
    }
}
