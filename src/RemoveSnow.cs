/*
 * Destroys this object at start when the game runs on slow hardware.
 */
using UnityEngine;


[System.Serializable]
public class RemoveSnow : MonoBehaviour {
	
	public void Start () {
		
		if (GameManager.slowHardware)
			Destroy(gameObject);
		
	}
	
}
