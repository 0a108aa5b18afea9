/*
 * Runs a five-light start countdown. startCountdown shows the empty light panel and arms a
 * one-second tick, and each tick in Update steps the count from 4 down to -2, switching which
 * numeral and which lights are visible. Counts 3, 2, 1 and 0 show "3", "2", "1" and "Go", each
 * shrinking during its second. Count -1 hides everything, and -2 is idle. Several steps switch
 * only the lights that change, so they rely on the steps running in order.
 */
using UnityEngine;
using System;

[Serializable]
public class UIRaceCountdownHandler : MonoBehaviour {
    // GameObjects
    public GameObject UI_display_RaceCountdown_1;
    public GameObject UI_display_RaceCountdown_2;
    public GameObject UI_display_RaceCountdown_3;
    public GameObject UI_display_RaceCountdown_Go;
    public GameObject UI_display_RaceCountdown_Lights;
    public GameObject UI_display_RaceCountdown_GreenLight1;
    public GameObject UI_display_RaceCountdown_GreenLight2;
    public GameObject UI_display_RaceCountdown_GreenLight3;
    public GameObject UI_display_RaceCountdown_GreenLight4;
    public GameObject UI_display_RaceCountdown_GreenLight5;
    public GameObject UI_display_RaceCountdown_RedLight1;
    public GameObject UI_display_RaceCountdown_RedLight2;
    public GameObject UI_display_RaceCountdown_RedLight3;
    public GameObject UI_display_RaceCountdown_RedLight4;
    public GameObject UI_display_RaceCountdown_RedLight5;
    
    // private fields
    private int currentCount;
    /// <summary>
    /// Time left in the current one-second step; it also sets the scale of the numeral being shown.
    /// </summary>
    private float currentSubSecond;
   
	//----------
	public virtual void Start () 
    {
        // Set starting variables
        this.currentCount = -2;
    
        // Set to inactive
        this.UI_display_RaceCountdown_3.active = false;
        this.UI_display_RaceCountdown_2.active = false;
        this.UI_display_RaceCountdown_1.active = false;
        this.UI_display_RaceCountdown_Go.active = false;
        this.UI_display_RaceCountdown_Lights.active = false;
        this.UI_display_RaceCountdown_GreenLight1.active = false;
        this.UI_display_RaceCountdown_GreenLight2.active = false;
        this.UI_display_RaceCountdown_GreenLight3.active = false;
        this.UI_display_RaceCountdown_GreenLight4.active = false;
        this.UI_display_RaceCountdown_GreenLight5.active = false;
        this.UI_display_RaceCountdown_RedLight1.active = false;
        this.UI_display_RaceCountdown_RedLight2.active = false;
        this.UI_display_RaceCountdown_RedLight3.active = false;
        this.UI_display_RaceCountdown_RedLight4.active = false;
        this.UI_display_RaceCountdown_RedLight5.active = false;
	} //end FUNCTION Start
	
	//----------
	public virtual void Update () {
        // Idle below -1. Count -1 still runs, so the tick after everything is hidden moves the
        // count to -2, which stops further updates.
        if(this.currentCount < -1){ return; }
        
        this.currentSubSecond -= Time.deltaTime;
        if(this.currentSubSecond <= 0){
             // Adding 1 instead of setting 1 carries this frame's overshoot into the next second,
             // which keeps the steps on a one-second rhythm; at most one step happens per frame.
             this.currentSubSecond += 1;
             this.currentCount -= 1;
             
             // Reached one second after startCountdown; all five red lights come on with the "3".
             if(this.currentCount == 3) {
                 this.UI_display_RaceCountdown_3.active = true;
                 this.UI_display_RaceCountdown_2.active = false;
                 this.UI_display_RaceCountdown_1.active = false;
                 this.UI_display_RaceCountdown_Go.active = false;
                 
                 this.UI_display_RaceCountdown_RedLight1.active = true;
                 this.UI_display_RaceCountdown_RedLight2.active = true;
                 this.UI_display_RaceCountdown_RedLight3.active = true;
                 this.UI_display_RaceCountdown_RedLight4.active = true;
                 this.UI_display_RaceCountdown_RedLight5.active = true;
             }else if(this.currentCount == 2) {
                 this.UI_display_RaceCountdown_3.active = false;
                 this.UI_display_RaceCountdown_2.active = true;
                 this.UI_display_RaceCountdown_1.active = false;
                 this.UI_display_RaceCountdown_Go.active = false;
                 
                 // The outer red lights go off, leaving lights 2 to 4.
                 this.UI_display_RaceCountdown_RedLight1.active = false;
                 this.UI_display_RaceCountdown_RedLight2.active = true;
                 this.UI_display_RaceCountdown_RedLight3.active = true;
                 this.UI_display_RaceCountdown_RedLight4.active = true;
                 this.UI_display_RaceCountdown_RedLight5.active = false;
                 
             }else if(this.currentCount == 1) {
                 this.UI_display_RaceCountdown_3.active = false;
                 this.UI_display_RaceCountdown_2.active = false;
                 this.UI_display_RaceCountdown_1.active = true;
                 this.UI_display_RaceCountdown_Go.active = false;
                 
                 // Lights 1 and 5 are already off from the previous step, so only lights 2 and 4
                 // change, leaving light 3.
                 this.UI_display_RaceCountdown_RedLight2.active = false;
                 this.UI_display_RaceCountdown_RedLight3.active = true;
                 this.UI_display_RaceCountdown_RedLight4.active = false;
                 
             }else if(this.currentCount == 0) {
                 this.UI_display_RaceCountdown_3.active = false;
                 this.UI_display_RaceCountdown_2.active = false;
                 this.UI_display_RaceCountdown_1.active = false;
                 this.UI_display_RaceCountdown_Go.active = true;
                 
                 // Only light 3 was still on, so turning it off clears all the red lights before
                 // the green ones come on.
                 this.UI_display_RaceCountdown_RedLight3.active = false;
                 
                 this.UI_display_RaceCountdown_GreenLight1.active = true;
                 this.UI_display_RaceCountdown_GreenLight2.active = true;
                 this.UI_display_RaceCountdown_GreenLight3.active = true;
                 this.UI_display_RaceCountdown_GreenLight4.active = true;
                 this.UI_display_RaceCountdown_GreenLight5.active = true;
                 
             }else if(this.currentCount == -1) {
                 // One second after "Go", the whole display, including the light panel, is hidden.
                 this.UI_display_RaceCountdown_3.active = false;
                 this.UI_display_RaceCountdown_2.active = false;
                 this.UI_display_RaceCountdown_1.active = false;
                 this.UI_display_RaceCountdown_Go.active = false;
                 this.UI_display_RaceCountdown_Lights.active = false;
                 
                 this.UI_display_RaceCountdown_GreenLight1.active = false;
                 this.UI_display_RaceCountdown_GreenLight2.active = false;
                 this.UI_display_RaceCountdown_GreenLight3.active = false;
                 this.UI_display_RaceCountdown_GreenLight4.active = false;
                 this.UI_display_RaceCountdown_GreenLight5.active = false;
                 
                 this.UI_display_RaceCountdown_RedLight1.active = false;
                 this.UI_display_RaceCountdown_RedLight2.active = false;
                 this.UI_display_RaceCountdown_RedLight3.active = false;
                 this.UI_display_RaceCountdown_RedLight4.active = false;
                 this.UI_display_RaceCountdown_RedLight5.active = false;
                 
             }
        }
        
        
        //-----
        float scaleMod = 1.0f;
        
        // Only counts 3 to 0 animate; during count 4 nothing is scaled.
        if(this.currentCount == 3) {
            // Example: with 0.4 s left, the scale is 1 + 0.5 × 0.4 = 1.2, so the numeral shrinks
            // from 1.5 at the start of its second to 1.0 at the end.
            scaleMod = 1.0f + (0.5f * this.currentSubSecond);
            this.UI_display_RaceCountdown_3.transform.localScale = 
                new UnityEngine.Vector3(scaleMod, scaleMod, 1.0f);
            
        }else if(this.currentCount == 2) {
            scaleMod = 1.0f + (0.5f * this.currentSubSecond);
            this.UI_display_RaceCountdown_2.transform.localScale = 
                new UnityEngine.Vector3(scaleMod, scaleMod, 1.0f);
            
        }else if(this.currentCount == 1) {
            scaleMod = 1.0f + (0.5f * this.currentSubSecond);
            this.UI_display_RaceCountdown_1.transform.localScale = 
                new UnityEngine.Vector3(scaleMod, scaleMod, 1.0f);
            
        }else if(this.currentCount == 0) {
            scaleMod = 1.0f + (0.5f * this.currentSubSecond);
            this.UI_display_RaceCountdown_Go.transform.localScale =
                new UnityEngine.Vector3(scaleMod, scaleMod, 1.0f);
        }
    } //end FUNCTION Update
    
    //----------
    public virtual void startCountdown() {
        // Starting at 4 rather than 3 gives one second with the empty light panel shown before the
        // "3" appears.
        this.currentCount = 4;
        this.currentSubSecond = 1.0f;
        
        this.UI_display_RaceCountdown_3.active = false;
        this.UI_display_RaceCountdown_2.active = false;
        this.UI_display_RaceCountdown_1.active = false;
        this.UI_display_RaceCountdown_Go.active = false;
        // Only the panel is shown; every numeral and light stays hidden until the first tick.
        this.UI_display_RaceCountdown_Lights.active = true;
        this.UI_display_RaceCountdown_GreenLight1.active = false;
        this.UI_display_RaceCountdown_GreenLight2.active = false;
        this.UI_display_RaceCountdown_GreenLight3.active = false;
        this.UI_display_RaceCountdown_GreenLight4.active = false;
        this.UI_display_RaceCountdown_GreenLight5.active = false;
        this.UI_display_RaceCountdown_RedLight1.active = false;
        this.UI_display_RaceCountdown_RedLight2.active = false;
        this.UI_display_RaceCountdown_RedLight3.active = false;
        this.UI_display_RaceCountdown_RedLight4.active = false;
        this.UI_display_RaceCountdown_RedLight5.active = false;

        // Update scales nothing while the count is 4, so the "3" is preset to the size its shrink
        // starts from.
        UI_display_RaceCountdown_3.transform.localScale = new UnityEngine.Vector3(1.5f, 1.5f, 1.0f);
    } //end FUNCTION startCountdown
}
