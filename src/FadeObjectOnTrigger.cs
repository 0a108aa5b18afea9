using UnityEngine;


[System.Serializable]
public class FadeObjectOnTrigger : MonoBehaviour {
	
	public GameObject ObjectToFade;
	
	public void OnTriggerEnter(Collider other){
		// Skip if it's not a player
		if (other.tag != "PlayerCar")
			return;
		
		ObjectToFade.active = false;
		
	}
	
	public void OnTriggerExit(Collider other){
		// Skip if it's not a player
		if (other.tag != "PlayerCar")
			return;
		
		ObjectToFade.active = true;
		
	}

}
