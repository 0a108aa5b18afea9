/*
 * At start, sets the camera field of view to 39 when the aspect is 1.7 or wider, then removes
 * itself.
 */
using UnityEngine;

[System.Serializable]
public class ChangeFieldOfView : MonoBehaviour
{
	float screenAspect;

	// Use this for initialization
	public virtual void Start () 
	{
		screenAspect = 1.0f * Screen.width / Screen.height;
		if(screenAspect >= 1.7f)
			GetComponent<Camera>().fieldOfView = 39;

		Destroy(this);
	}
}
