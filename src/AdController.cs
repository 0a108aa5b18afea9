/*
 * Drives a banner that drifts sideways and cross-fades between two textures. Start waits until
 * PackedManager reports it has unpacked, loads both textures, schedules ToggleDirection every 9
 * seconds and, after a 3 second hold, sets fadingOut. From then on Update starts a fadeOut or
 * fadeIn coroutine on each frame its flag is set. fadeOut swaps the texture at zero alpha and
 * hands over to fadeIn, and fadeIn holds full alpha for 3 seconds before handing back. The last
 * three methods load the Loader scene or open one of two fixed external URLs.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class AdController : MonoBehaviour
{
    private Renderer myRenderer;

    public bool fadingIn;

    public bool fadingOut;

    public bool forward;

    public bool backward;

    public Texture portalTexture;

    public Texture tf2Texture;

    public bool clearToggle;

    public bool stopCycle;

    public AdController()
    {
        this.forward = true;
        this.clearToggle = true;
    }

    public virtual IEnumerator Start()
    {
        while (!PackedManager.unpacked)
        {
            yield return null;
        }

        this.portalTexture = PackedManager.LoadTexture(PackedManager.bundleGroups.MP_Images, "Portal_BG");
        this.tf2Texture = PackedManager.LoadTexture(PackedManager.bundleGroups.MP_Images, "TF2_BG");
        // There is no initial delay, so the first flip comes at once and the first leg runs
        // backward; each 9 second leg at 0.05 units per second covers about 0.45 units of local x.
        this.InvokeRepeating("ToggleDirection", 0f, 9f);
        yield return new WaitForSeconds(3f);
        this.fadingOut = true;
        this.myRenderer = this.GetComponent<Renderer>();
    }

    public virtual void Update()
    {
        // Each started coroutine takes one alpha step before it yields, so alpha moves about 2 per
        // second and a full fade between 0 and 1 lasts about half a second.
        if (this.fadingOut)
        {
            this.StartCoroutine(this.fadeOut());
        }

        if (this.fadingIn)
        {
            this.StartCoroutine(this.fadeIn());
        }

        if (this.forward)
        {
            float newPos = this.gameObject.transform.localPosition.x + 0.05f * Time.deltaTime;
            Vector3 temp = this.gameObject.transform.localPosition;
            temp.x = newPos;
            this.gameObject.transform.localPosition = temp;
        }

        if (this.backward)
        {
            float newPos = this.gameObject.transform.localPosition.x - 0.05f * Time.deltaTime;
            Vector3 temp = this.gameObject.transform.localPosition;
            temp.x = newPos;
            this.gameObject.transform.localPosition = temp;
        }
    }

    public virtual IEnumerator fadeOut()
    {
        // At zero alpha, switch to fading in and swap the texture while it cannot be seen.
        if (!(this.GetComponent<Renderer>().material.color.a > 0))
        {
            this.fadingOut = false;
            this.fadingIn = true;
            this.toggleTexture();
        }

        if (this.fadingIn)
        {
            yield return null;
        }

        if (!(this.GetComponent<Renderer>().material.color.a <= 0))
        {
            float newAlpha = this.GetComponent<Renderer>().material.color.a - 2 * Time.deltaTime;
            Color temp = this.GetComponent<Renderer>().material.color;
            temp.a = newAlpha;
            this.GetComponent<Renderer>().material.color = temp;
        }
    }

    public virtual IEnumerator fadeIn()
    {
        // stopCycle lets only the first coroutine that finds full alpha start the 3 second hold;
        // coroutines started on later frames skip this block while it waits.
        if (!(this.GetComponent<Renderer>().material.color.a < 1) && !this.stopCycle)
        {
            this.stopCycle = true;
            yield return new WaitForSeconds(3f);
            this.clearToggle = true;
            this.fadingOut = true;
            this.fadingIn = false;
            this.stopCycle = false;
        }

        if (this.fadingOut)
        {
            yield return null;
        }

        if (!(this.GetComponent<Renderer>().material.color.a > 1))
        {
            float newAlpha = this.GetComponent<Renderer>().material.color.a + 2 * Time.deltaTime;
            Color temp = this.GetComponent<Renderer>().material.color;
            temp.a = newAlpha;
            this.GetComponent<Renderer>().material.color = temp;
        }
    }

    public virtual void toggleTexture()
    {
        // clearToggle allows one swap per cycle and is re-armed only after fadeIn's hold; a
        // texture matching neither field is left as it is.
        if (this.clearToggle)
        {
            this.clearToggle = false;
            if ((this.GetComponent<Renderer>().material.mainTexture == this.tf2Texture))
            {
                this.GetComponent<Renderer>().material.mainTexture = this.portalTexture;
            }
            else
            {
                if ((this.GetComponent<Renderer>().material.mainTexture == this.portalTexture))
                {
                    this.GetComponent<Renderer>().material.mainTexture = this.tf2Texture;
                }
            }
        }
    }

    public virtual void ToggleDirection()
    {
        if (this.forward)
        {
            this.backward = true;
            this.forward = false;
        }
        else
        {
            this.backward = false;
            this.forward = true;
        }
    }

    public virtual void skipToGame()
    {
        Application.LoadLevel("Loader");
    }

    public virtual void openSteamLink()
    {
        Application.OpenURL("http://store.steampowered.com/app/209520/");
    }

    public virtual void openTrailer()
    {
        Application.OpenURL("http://www.youtube.com/watch?v=5BE_cvcO074&feature=youtu.be");
    }
}
