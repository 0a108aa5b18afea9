/*
 * Keeps race time and shows it as up to six digit quads; each quad shows one digit by shifting its
 * mesh UVs along a strip of digits. startTimer, pauseTimer, resumeTimer and setTime adjust a start
 * time, and FixedUpdate turns that into elapsed time while the timer is running and not paused.
 * Every sixth frame, Update clamps the time to the largest displayable value and splits it into
 * digits. initialize runs from Start and takes the shared digit layout from the hundredths mesh.
 */
using UnityEngine;
using System;

[Serializable]
public class UITimerHandler : MonoBehaviour {
	//----------
    private float startTime;
    private float currentTime;
    private float pausedTime;
    private bool thisIsActive;
    private bool thisIsPaused;
    /// <summary>
    /// 59:59.99 when a tens-of-minutes digit exists, otherwise 9:59.99.
    /// </summary>
    private float maxDisplayableTime;
	
	private Mesh Mesh__secondsHundredths, Mesh__secondsTenths, Mesh__secondsOnes, Mesh__secondsTens, Mesh__minutesOnes, Mesh__minutesTens;
	
	public GameObject Object__secondsHundredths;
	public GameObject Object__secondsTenths;
	public GameObject Object__secondsOnes;
	public GameObject Object__secondsTens;
	public GameObject Object__minutesOnes;
	public GameObject Object__minutesTens;
		
	private Vector2[] uvs;
	private Vector2[] uvs_default;
	/// <summary>
	/// Width of one digit cell in U; digit d is shown by offsetting every UV by d times this width.
	/// </summary>
	public float uvs_Usize, uvs_Vsize;
		
	//----------
	public virtual void  Start (){
		initialize();
	}
	
		
    private int frameN;

	//----------
	public virtual void  Update (){
        // Digits are refreshed only on every sixth frame.
        frameN++; if (frameN < 6) return; frameN = 0;
        if (thisIsPaused == true) return;

		float showTime;
        showTime = maxDisplayableTime;
        // Clamping stops the digits from wrapping past the highest time the quads can show.
        if (currentTime < maxDisplayableTime) showTime = currentTime;

		// hundredths of seconds (calculate u texure coordinate offset)
		Object__secondsHundredths.active = true;
		
		float uOffset; uOffset = 0;
		// Example for 83.25 s: hundredths 8325 % 10 = 5, tenths 832 % 10 = 2, ones 83 % 10 = 3.
		uOffset = Mathf.FloorToInt((showTime * 100)) % 10 * uvs_Usize;
		
		this.uvs[0] = new Vector2(this.uvs_default[0].x + uOffset, this.uvs_default[0].y);
		this.uvs[1] = new Vector2(this.uvs_default[1].x + uOffset, this.uvs_default[1].y);
		this.uvs[2] = new Vector2(this.uvs_default[2].x + uOffset, this.uvs_default[2].y);
		this.uvs[3] = new Vector2(this.uvs_default[3].x + uOffset, this.uvs_default[3].y);
		Mesh__secondsHundredths.uv = uvs;
		
		// tenths of seconds
		Object__secondsTenths.active = true;
		
		uOffset = Mathf.FloorToInt(showTime * 10) % 10 * uvs_Usize;
		
		this.uvs[0] = new Vector2(this.uvs_default[0].x + uOffset, this.uvs_default[0].y);
		this.uvs[1] = new Vector2(this.uvs_default[1].x + uOffset, this.uvs_default[1].y);
		this.uvs[2] = new Vector2(this.uvs_default[2].x + uOffset, this.uvs_default[2].y);
		this.uvs[3] = new Vector2(this.uvs_default[3].x + uOffset, this.uvs_default[3].y);
		Mesh__secondsTenths.uv = uvs;
		
		// seconds (ones row)
		Object__secondsOnes.active = true;
		
		uOffset = Mathf.FloorToInt((showTime)) % 10 * uvs_Usize;
		
		this.uvs[0] = new Vector2(this.uvs_default[0].x + uOffset, this.uvs_default[0].y);
		this.uvs[1] = new Vector2(this.uvs_default[1].x + uOffset, this.uvs_default[1].y);
		this.uvs[2] = new Vector2(this.uvs_default[2].x + uOffset, this.uvs_default[2].y);
		this.uvs[3] = new Vector2(this.uvs_default[3].x + uOffset, this.uvs_default[3].y);
		Mesh__secondsOnes.uv = uvs;
		
		
		// seconds (tens column)
		Object__secondsTens.active = true;
		
		// Seconds within the minute, divided by ten: 83.25 % 60 = 23.25, times 0.1 gives 2.325, so
		// the digit is 2.
		uOffset = (Mathf.FloorToInt((showTime % 60) * 0.1f) % 10 * uvs_Usize);
		
		this.uvs[0] = new Vector2(this.uvs_default[0].x + uOffset, this.uvs_default[0].y);
		this.uvs[1] = new Vector2(this.uvs_default[1].x + uOffset, this.uvs_default[1].y);
		this.uvs[2] = new Vector2(this.uvs_default[2].x + uOffset, this.uvs_default[2].y);
		this.uvs[3] = new Vector2(this.uvs_default[3].x + uOffset, this.uvs_default[3].y);
		Mesh__secondsTens.uv = uvs;
		
		
		// minutes (ones column)
		Object__minutesOnes.active = true;
		
		// Whole minutes: 83.25 / 60 is about 1.39, so the digit is 1.
		uOffset = Mathf.FloorToInt((showTime * (1f/60f)))%10*uvs_Usize;
		
		this.uvs[0] = new Vector2(this.uvs_default[0].x + uOffset, this.uvs_default[0].y);
		this.uvs[1] = new Vector2(this.uvs_default[1].x + uOffset, this.uvs_default[1].y);
		this.uvs[2] = new Vector2(this.uvs_default[2].x + uOffset, this.uvs_default[2].y);
		this.uvs[3] = new Vector2(this.uvs_default[3].x + uOffset, this.uvs_default[3].y);
		Mesh__minutesOnes.uv = uvs;
		
		
		// The else pairs with the inner if, so without a tens-of-minutes object neither branch
		// runs; below ten minutes the digit is hidden.
		if(Object__minutesTens) if(showTime >= 600f) {
			Object__minutesTens.active = true;
			
			// minutes (tens column)
			uOffset = Mathf.FloorToInt(showTime * (1f/600f)) % 10 * uvs_Usize;
			
			this.uvs[0] = new Vector2(this.uvs_default[0].x + uOffset, this.uvs_default[0].y);
			this.uvs[1] = new Vector2(this.uvs_default[1].x + uOffset, this.uvs_default[1].y);
			this.uvs[2] = new Vector2(this.uvs_default[2].x + uOffset, this.uvs_default[2].y);
			this.uvs[3] = new Vector2(this.uvs_default[3].x + uOffset, this.uvs_default[3].y);
			Mesh__minutesTens.uv = uvs;
			
		} else Object__minutesTens.active = false;
    }
	//----------
	public virtual void  FixedUpdate (){
		if (thisIsPaused == true) return;
        // Elapsed time is recomputed from startTime on each step, so it freezes while the timer is
        // paused or stopped.
        if (thisIsActive == true) currentTime = Time.time - startTime;
	}
	//----------
	public virtual void  initialize (){
		Mesh__secondsHundredths = ((MeshFilter) Object__secondsHundredths.GetComponent(typeof(MeshFilter))).mesh;
		Mesh__secondsTenths = ((MeshFilter) Object__secondsTenths.GetComponent(typeof(MeshFilter))).mesh;
		Mesh__secondsOnes = ((MeshFilter) Object__secondsOnes.GetComponent(typeof(MeshFilter))).mesh;
		Mesh__secondsTens = ((MeshFilter) Object__secondsTens.GetComponent(typeof(MeshFilter))).mesh;
		Mesh__minutesOnes = ((MeshFilter) Object__minutesOnes.GetComponent(typeof(MeshFilter))).mesh;
		
		if(Object__minutesTens) {
			Mesh__minutesTens = ((MeshFilter) Object__minutesTens.GetComponent(typeof(MeshFilter))).mesh;
			maxDisplayableTime = 3599.99f;
		}else{
			maxDisplayableTime = 599.99f;
		}

		currentTime = 0;
		thisIsActive = false;
		
		uvs = new Vector2[4];        
		uvs_default = new Vector2[4];
		
		// Every digit uses the hundredths mesh's UVs as its base, so all digit meshes must share
		// the same UV layout.
		uvs_default = Mesh__secondsHundredths.uv;
		// The U distance between corners 0 and 1 is one digit cell.
		uvs_Usize = (uvs_default[1].x - uvs_default[0].x);
		uvs_Vsize = 0;
	}
	

	
	//----------
    public virtual void startTimer (){
        startTime = Time.time;
        currentTime = 0;
        thisIsActive = true;
	}
	//----------
    public virtual void stopTimer (){
        // currentTime keeps its last value, and Update keeps showing it.
        thisIsActive = false;
    }
	//----------
    public virtual void resetTimer (){
        startTime = Time.time;
        // Does not change whether the timer is running.
        currentTime = 0;
    }
	//----------
    public virtual void setTime (float newTime){
        currentTime = newTime;
        // Backdates startTime so that FixedUpdate continues counting from newTime.
        startTime = Time.time - newTime;
    }
    
    public virtual float getTime() {
        return currentTime;
    } //end FUNCTION getTime

	//----------
    public virtual void pauseTimer (){
        thisIsPaused = true;
        pausedTime = Time.time;
    }
	//----------
    public virtual void resumeTimer (){
        // Moves startTime forward by the paused span: started at 10, paused at 15 and resumed at
        // 20 gives startTime 15, so at 21 the time reads 6.
        startTime += Time.time - pausedTime;
        thisIsPaused = false;
    }

	//----------
    public virtual string GetTimeAsFormattedString (){
        // Uses the unclamped currentTime: 83.25 gives " 1:23.25", with minutes padded by a space
        // and the other fields by a zero.
        int mSeconds = Mathf.FloorToInt(currentTime * 100) % 100;
        int seconds = Mathf.FloorToInt(currentTime) % 60;
        int minutes = (int)(currentTime * (1f/60f));

        string mSecondsString = string.Empty;
        string secondsString = string.Empty;
        string minutesString = string.Empty;
    
        if (mSeconds < 10) mSecondsString = "0" + mSeconds;
        else mSecondsString = string.Empty + mSeconds;

        if (seconds < 10) secondsString = "0" + seconds;
        else secondsString = string.Empty + seconds;

        if (minutes < 10) minutesString = " " + minutes;
        else minutesString = string.Empty + minutes;

        return string.Empty + minutesString + ":" + secondsString + "." + mSecondsString;
    }

	
	//----------
    public virtual void Main (){}
    
}
