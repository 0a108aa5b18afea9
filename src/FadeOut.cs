/*
 * After an optional delay, fades the GUITexture's alpha down from 1 by a fixed step each frame,
 * then activates an optional object and destroys its own.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FadeOut : MonoBehaviour 
{
	public bool on = true;
	GUITexture myTex;
	float alpha = 1;
	public float speed = 0.01f;
	public float startDelay = 0;
	bool ready = false;
	public GameObject enableOnDeath;

	public virtual IEnumerator Start () 
	{
		myTex = GetComponent<GUITexture>();
		yield return new WaitForSeconds(startDelay);
		ready = true;
	}

	public virtual void Update ()
	{
	    if (ready)
	    {
		    myTex.color = new Color(myTex.color.r, myTex.color.g, myTex.color.b, alpha);
		    // The step is per frame: a step of 0.01 takes about 100 frames to drop below 0.01.
		    alpha -= speed;

		    if(alpha < 0.01f)
		    {
			    if(enableOnDeath != null)
				    enableOnDeath.SetActiveRecursively(true);

			    Destroy(gameObject);
		    }
	    }
	} 
}
