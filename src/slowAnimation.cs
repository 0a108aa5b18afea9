/*
 * Sets every animation state on this object's Animation to 0.7 speed.
 */
using UnityEngine;


[System.Serializable]
public class slowAnimation : MonoBehaviour{
	
	public void Start(){
		
		foreach (AnimationState a in GetComponent<Animation>()){
			a.speed = 0.7f;
		}
	}
	
}
