/*
 * Sizes and places a GUITexture tutorial element to suit the screen, optionally plays a sound, and
 * decides from the object's name how it reacts to input. "Page" gets a fixed-size scale, "Button"
 * is scaled from its texture, and several other names are only marked as buttons. Start waits 0.5
 * seconds before setting readyToProceed, which career pop-up buttons need before they respond.
 * Update watches clicks, touches or Escape and calls HandleTutorialClose, which is virtual and
 * empty here.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TutorialHandler : MonoBehaviour
{
    public Vector2 offset;

    private bool isButton;

    private MenuLogic menu;

    private Base_GameLogic_NEW GameLogic;

    public AudioClip soundToPlay;

    public bool isCareerPopUp;

    /// <summary>
    /// Stays false until Start has waited 0.5 seconds. Only career pop-up buttons check it.
    /// </summary>
    public bool readyToProceed = false;

    public TutorialHandler()
    {
        offset = new Vector2(0, 0);
    }

    public virtual System.Collections.IEnumerator Start()
    {
        // The paths are absolute, so only root objects named "MenuLogic" or "GameLogic" are found,
        // and GameLogic is looked up only when there is no MenuLogic.
        if (GameObject.Find("/MenuLogic"))
        {
            menu = (MenuLogic)GameObject.Find("/MenuLogic").GetComponent(typeof(MenuLogic));
        }
        else
        {
            if (GameObject.Find("/GameLogic"))
            {
                GameLogic = (Base_GameLogic_NEW)GameObject.Find("/GameLogic").GetComponent(typeof(Base_GameLogic_NEW));
            }
        }
        if (soundToPlay && Camera.main.GetComponent<AudioSource>())
        {
            Camera.main.GetComponent<AudioSource>().PlayOneShot(soundToPlay, GameManager.user_settings_SoundVolume);
        }
        if ((gameObject.name == "Page"))
        {
            int width = 0;
            // Width and height are set to zero so the texture's on-screen size comes from the
            // transform scale alone.
            Rect pixelInsets = GetComponent<GUITexture>().pixelInset;
            pixelInsets.width = (float)width;
            GetComponent<GUITexture>().pixelInset = pixelInsets;
            int height = 0;
            Rect pixelInsets2 = GetComponent<GUITexture>().pixelInset;
            pixelInsets2.height = (float)height;
            GetComponent<GUITexture>().pixelInset = pixelInsets2;
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            if ((Screen.width > 1920))
            {
                // Scales the page to about 901 by 604 pixels. On a 1280x720 screen that gives x =
                // 901/1280 ≈ 0.704 and y = 603.88/720 ≈ 0.839. Both branches compute the same
                // values.
                float new_localscale_x = ((float)(901) / screenSize.x);
                Vector3 localScale = transform.localScale;
                localScale.x = new_localscale_x;
                transform.localScale = localScale;
                float new_localscale_y = (603.88f / screenSize.y);
                Vector3 localScale2 = transform.localScale;
                localScale2.y = new_localscale_y;
                transform.localScale = localScale2;
            }
            else
            {
                float new_localscale_x2 = ((float)(901) / screenSize.x);
                Vector3 localScale3 = transform.localScale;
                localScale3.x = new_localscale_x2;
                transform.localScale = localScale3;
                float new_localscale_y2 = (603.88f / screenSize.y);
                Vector3 localScale4 = transform.localScale;
                localScale4.y = new_localscale_y2;
                transform.localScale = localScale4;
            }
            if (isCareerPopUp)
            {
                // A career pop-up replaces the page size with 960 by 640 pixels.
                float new_localscale_x3 = ((float)(960) / screenSize.x);
                Vector3 localScale5 = transform.localScale;
                localScale5.x = new_localscale_x3;
                transform.localScale = localScale5;
                float new_localscale_y3 = ((float)(640) / screenSize.y);
                Vector3 localScale6 = transform.localScale;
                localScale6.y = new_localscale_y3;
                transform.localScale = localScale6;
            }
            // Narrow screens shrink the result: at a width of 480 or less it is halved, and at 855
            // or less it is multiplied by 0.7.
            if ((screenSize.x <= 480))
            {
                transform.localScale = (transform.localScale * 0.5f);
            }
            else
            {
                if ((screenSize.x <= 855))
                {
                    transform.localScale = (transform.localScale * 0.7f);
                }
            }
            if ((Screen.width > 1920))
            {
                // On screens wider than 1920 the scale is doubled. At 2560 wide, 901/2560 ≈ 0.352
                // becomes about 0.704.
                float new_localscale_x4 = (transform.localScale.x * 2);
                Vector3 localScale7 = transform.localScale;
                localScale7.x = new_localscale_x4;
                transform.localScale = localScale7;
                float new_localscale_y4 = (transform.localScale.y * 2);
                Vector3 localScale8 = transform.localScale;
                localScale8.y = new_localscale_y4;
                transform.localScale = localScale8;
            }
            // Offset is applied after scaling, so the offset is added to the position only and is
            // not affected by the scale.
            Offset();
        }
        if ((gameObject.name == "Button"))
        {
            Resize();
            if ((Screen.width > 1920))
            {
                float new_localscale_x5 = (transform.localScale.x * 2);
                Vector3 localScale9 = transform.localScale;
                localScale9.x = new_localscale_x5;
                transform.localScale = localScale9;
                float new_localscale_y5 = (transform.localScale.y * 2);
                Vector3 localScale10 = transform.localScale;
                localScale10.y = new_localscale_y5;
                transform.localScale = localScale10;
            }
            Offset();
            isButton = true;
        }
        if ((((gameObject.name == "Skip") || (gameObject.name == "Buy")) || (gameObject.name == "Store")))
        {
            isButton = true;
        }
        if ((gameObject.name == "CreditButton"))
        {
            isButton = true;
        }
        // Setting readyToProceed after this delay keeps a click that opened the pop-up from also
        // closing it.
        yield return new WaitForSeconds(0.5f);
        readyToProceed = true;
    }

    public virtual void Resize()
    {
        //Resize the texture to the screen width
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        // Uses the texture's own pixel size, so the button keeps its native size on screens 960 or
        // wider.
        Vector2 screenTex = new Vector2((float)GetComponent<GUITexture>().texture.width, (float)GetComponent<GUITexture>().texture.height);
        //Set the default scale - this is the amount that the texture has to be scaled to take the full screen width
        float scaleCorrection;
        Rect pixelInsets = GetComponent<GUITexture>().pixelInset;
        pixelInsets.width = (float)0;
        GetComponent<GUITexture>().pixelInset = pixelInsets;
        Rect pixelInsets2 = GetComponent<GUITexture>().pixelInset;
        pixelInsets2.height = (float)0;
        GetComponent<GUITexture>().pixelInset = pixelInsets2;
        scaleCorrection = ((float)1);
        //Limit the scaling for screens that have a width higher than 960.0
        if ((screenSize.x < 960))
        {
            // Example: a 200-pixel-wide texture on a 480-wide screen gets x = 200/480 × 0.5 ≈
            // 0.208, which is 100 pixels, half its native width.
            scaleCorrection = (screenSize.x / 960);
        }
        //Work out the scale - This is the amount that the texture currently is over the screen width
        float new_localscale_x = (screenTex.x / screenSize.x * scaleCorrection);
        Vector3 localScale = transform.localScale;
        localScale.x = new_localscale_x;
        transform.localScale = localScale;
        //Calculate the Y scale the same way
        float new_localscale_y = (screenTex.y / screenSize.y * scaleCorrection);
        Vector3 localScale2 = transform.localScale;
        localScale2.y = new_localscale_y;
        transform.localScale = localScale2;
    }

    public virtual void Justify()
    {
        // Sets x to 1 minus half the x scale. For a scale of 0.4 that puts x at 0.8.
        float adjustedPos = ((float)(1 - transform.localScale.x / 2));
        Vector3 position = transform.position;
        position.x = (float)adjustedPos;
        transform.position = position;
    }

    public virtual void Offset()
    {
        float new_position_x = ((float)(transform.position.x + offset.x));
        Vector3 position = transform.position;
        position.x = (float)new_position_x;
        transform.position = position;
        float new_position_y = ((float)(transform.position.y + offset.y));
        Vector3 position2 = transform.position;
        position2.y = (float)new_position_y;
        transform.position = position2;
        // A career pop-up page then forces its local y to 0.25, overriding the y offset added just
        // above.
        if ((isCareerPopUp && (gameObject.name == "Page")))
        {
            float new_localPos_y = 0.25f;
            Vector3 localPosition = transform.localPosition;
            localPosition.y = (float)new_localPos_y;
            transform.localPosition = localPosition;
        }
    }

    public virtual void Update()
    {
        //Button Detection
        if (isCareerPopUp)
        {
            // Career pop-up buttons close on mouse release over the texture, and only after
            // readyToProceed is set.
            if (((readyToProceed && (gameObject.name != "Page")) && isButton))
            {
                if ((Input.GetMouseButtonUp(0) && GetComponent<GUITexture>().HitTest(Input.mousePosition)))
                {
                    HandleTutorialClose();
                }
            }
        }
        else
        {
            if (isButton)
            {
                if ((gameObject.name != "Page"))
                {
                    // Ordinary buttons close on mouse press, without waiting for readyToProceed.
                    if ((Input.GetMouseButtonDown(0) && GetComponent<GUITexture>().HitTest(Input.mousePosition)))
                    {
                        HandleTutorialClose();
                    }
                }
            }
            else
            {
                // Elements that are not buttons, including a plain "Page", close on Escape release
                // or on any touch anywhere.
                if ((Input.GetKeyUp(KeyCode.Escape) || (Input.touchCount > 0)))
                {
                    HandleTutorialClose();
                }
            }
        }
    }

    // Called when the player closes the tutorial
    public virtual void HandleTutorialClose()
    {
    }
}
