using UnityEngine;

[System.Serializable]
public class FPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	float accum = 0.0f; // FPS accumulated over the interval
	int frames = 0; // Frames drawn over the interval
	float timeleft; // Left time for current interval

	public virtual void Start()
	{
		if( !GetComponent(typeof(GUIText))) {
			print ("FramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval;
	}

	public virtual void Update()
	{
		// The interval counts down in scaled time, so it never ends while timeScale is zero.
		timeleft -= Time.deltaTime;
		// Each frame adds its instantaneous rate, scaled by timeScale, so a paused game reads
		// zero.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0f) 
		{
			// display two fractional digits (f2 format)
			GetComponent<GUIText>().text = "" + (accum/frames).ToString("f2");
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
