/*
 * Doubles the scale, then destroys the object unless the level name contains Night.
 */
using UnityEngine;


[System.Serializable]
public class headlighthandler : MonoBehaviour{
	
	
	
	public void Start(){
		
		
		transform.localScale *=2;
		
		if (Application.loadedLevelName.IndexOf("Night") == -1)
			Destroy(gameObject);
		
		
		
	}
	
	
	
	
}
