/*
 * Any collider entering makes its parent and that parent's children receive resetCar.
 */
using UnityEngine;


[System.Serializable]
public class ForceRespawn : MonoBehaviour {
	
	
	public void OnTriggerEnter(Collider other){
		
		print("Reset Car");
		
		other.transform.parent.BroadcastMessage("resetCar",SendMessageOptions.DontRequireReceiver);
		
		
	}
	
	
	
}
