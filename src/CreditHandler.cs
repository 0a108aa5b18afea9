/*
 * Lets a credits animation play out, then fades a full-screen loading texture in while fading
 * global audio out, and loads the first entry of GameManager.levelFileName. Calling endCredits
 * cuts the wait short.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CreditHandler : MonoBehaviour
{
    private GUITexture screenToFade;

    private bool isBroken;

    public virtual void Start()
    {
        this.screenToFade = GameObject.Find("LoadingScreen").GetComponent<GUITexture>();
        if ((this.screenToFade))
        {
            this.screenToFade.gameObject.active = false;
        }

        this.StartCoroutine(this.checkForEnd());
    }

    public virtual IEnumerator checkForEnd()
    {
        // The loop ends when the animation stops or when endCredits has set isBroken.
        while (this.GetComponent<Animation>().isPlaying)
        {
            if (this.isBroken)
            {
                break;
            }

            yield return null;
        }

        float newAlpha = 0;
        Color temp = this.screenToFade.color;
        temp.a = newAlpha;
        this.screenToFade.color = temp;
        this.screenToFade.gameObject.active = true;
        float startTime;
        startTime = default(float);
        startTime = Time.time;
        while (true)
        {
            // Lerp's t is elapsed seconds clamped to 0..1, so both ramps take about one second;
            // 0.25 s in, alpha is 0.25 and volume 0.75.
            newAlpha = Mathf.Lerp((float) 0, (float) 1, Time.time - startTime);
            temp = this.screenToFade.color;
            temp.a = newAlpha;
            this.screenToFade.color = temp;
            AudioListener.volume = Mathf.Lerp((float) 1, (float) 0, Time.time - startTime);
            yield return null;
            if (!(this.screenToFade.color.a < 1))
            {
                break;
            }
        }

        // The global listener volume is still 0 when the next level loads.
        Application.LoadLevel(GameManager.levelFileName[0]);
    }

    public virtual void endCredits()
    {
        this.isBroken = true;
    }
}
