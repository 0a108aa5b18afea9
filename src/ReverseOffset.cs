/*
 * Adds yOffset to the local Y rotation once on awake in reverse races, and again when testOverride
 * is set, so with both it turns by twice yOffset.
 */
using UnityEngine;


[System.Serializable]
public class ReverseOffset : MonoBehaviour {
	
	public float yOffset = 0f;
	public bool testOverride = false;
	
	//Spins the object by yOffset when racing in reverse
	public void Awake () {
		
		if (GameManager.race_Reverse){
			Vector3 angles = transform.localEulerAngles;
			angles.y = transform.localEulerAngles.y + yOffset;
			transform.localEulerAngles = angles;
		}
		if (testOverride){
			Vector3 angles = transform.localEulerAngles;
			angles.y = transform.localEulerAngles.y + yOffset;
			transform.localEulerAngles = angles;
		}
	}
	

}
