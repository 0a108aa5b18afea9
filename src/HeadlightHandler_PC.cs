using UnityEngine;


[System.Serializable]
public class HeadlightHandler_PC : MonoBehaviour {
	
	public bool brakeLight = false;
	
	public void Awake () {
		
		// The light object is destroyed unless this is PC with real headlights enabled; return
		// stops the rest of Awake on the doomed object.
		if (!GameManager.isPC || !GameManager.realHeadlights){
			Destroy(gameObject);
			return;
		}
		
		/************************************ WE ARE PC ****************************************/
		
		/*******Brake Lights**********/
		if (GameManager.isPC && GameManager.brakeLights == false){
			// Brake lights are dropped when the brake-light setting is off; headlights are not
			// affected.
			if (brakeLight){
				Destroy(gameObject);
				return;
			}
		}
		

		/*******Headlights************/
		
		
		GetComponent<Light>().shadows = LightShadows.None;
		
		
		
		//Set player and AI intensity and range to something realistic
		if (!brakeLight){
			// Headlights take intensity, range and cone width from the globals. Brake lights take
			// only intensity and range.
			GetComponent<Light>().intensity = GameManager.globalHeadlightIntensity;
			GetComponent<Light>().range = GameManager.globalHeadlightRange;
			
			GetComponent<Light>().spotAngle = GameManager.globalHeadlightWidth;
		}else{
			GetComponent<Light>().intensity = GameManager.globalBrakelightIntensity;
			GetComponent<Light>().range = GameManager.globalBrakelightRange;
		}
	}
	
	/// <summary>
	/// The owning car is found by climbing parents: three levels up for headlights, two for brake
	/// lights. Anything other than Car0 is treated as AI.
	/// </summary>
	public void Start(){
		
		if (!brakeLight){
			if (transform.parent.parent.parent.name != "Car0"){
				//Turn off shadows for AI lights
				GetComponent<Light>().shadows = LightShadows.None;
				
				//Reduce visibility range of AI headlights as we can't see them as much
				//This should help fps a bit
				GetComponent<Light>().range = GetComponent<Light>().range * GameManager.globalHeadlightNonPlayerRange;
				
			}else{
				//Set player shadow quality depending on user settings
				//case lowSetting: no shadows = NONE
				if (GameManager.headlightShadowQuality == 1)
					GetComponent<Light>().shadows = LightShadows.Hard;
					
				// Shadow quality 1 gives hard and 2 soft shadows; any other value keeps None from
				// Awake.
				if (GameManager.headlightShadowQuality == 2)
					GetComponent<Light>().shadows = LightShadows.Soft;
				
				
			}
		}else{
		
			//Brake light stuff
			
			if (GameManager.brakeLightsPlayerOnly && transform.parent.parent.name != "Car0")
				Destroy(gameObject);
		
		}

	}
}
