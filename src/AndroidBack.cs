/*
 * Ties a back-control helper to the scene's MenuLogic object: Awake enables control and resets
 * droidTrack, and Start clears disableStart about 1.5 seconds later.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class AndroidBack : MonoBehaviour
{
    public GameObject menuLogicPrefab;

    public MenuLogic script;

    public bool allowControl;

    private bool disableStart;

    public AndroidBack()
    {
        this.disableStart = true;
    }

    public virtual void Awake()
    {
        this.menuLogicPrefab = GameObject.Find("MenuLogic");
        this.allowControl = true;
        this.disableStart = true;
        // script is used here as already set; Main is what fills it from menuLogicPrefab.
        this.script.droidTrack = 0;
    }

    public virtual IEnumerator Start()
    {
        yield return null;
        // One frame plus 0.5 s, then Invoke adds 1 s, so disableStart clears about 1.5 s after
        // Start.
        yield return new WaitForSeconds(0.5f);
        this.Invoke("AllowButton", (float) 1);
    }

    public virtual void AllowButton()
    {
        this.disableStart = false;
        Debug.Log("I changed");
    }

    public virtual void Update()
    {
    }

    public virtual void allowControlStart()
    {
        this.allowControl = true;
    }

    public virtual void Main()
    {
        this.script = (MenuLogic) this.menuLogicPrefab.GetComponent(typeof(MenuLogic));
    }
}
