/*
 * Fades the alpha of all materials on a target object's renderer when a player car enters or
 * leaves this trigger. Both trigger handlers set a target alpha, switch every material to the
 * triggered shader and start the shared interpolation coroutine, so fades share _timeLeft,
 * _startColor and targetAlpha. Awake disables the object when its name does not match the race
 * direction.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Collections;

[System.Serializable]
public class ColorInterp : MonoBehaviour{
	public float interpolationTime = 1.0f;
	public float targetAlpha = 1f;
	public GameObject targetObject;
	public bool isSnapOnExit;
	public bool isTwoWayTrigger = true;
	public float twoWay_EntryTargetAlpha = 0.3f;
	public float twoWay_ExitTargetAlpha = 1f;
	public bool haltTrigger= true;
	
	private float _timeLeft = 0;
	private Color _startColor;
	
	public Shader _shaderDefault;
	public Shader _shaderTriggered;
	
	public CarBaseLogic Script__CarLogic;
	
	public void Awake(){
		
		haltTrigger= true;
		// Triggers that arrive in the first 3.5 seconds, before allowTrigger clears the flag, are
		// handled only after a five second wait.
		Invoke("allowTrigger",3.5f);
		
		
		// Objects whose name contains "Reverse" stay active only in reverse races, and all other
		// objects stay active only in forward races.
		if (gameObject.name.IndexOf("Reverse") != -1){
			if (!GameManager.race_Reverse) {
				gameObject.active = false;
			}
		}
		else{
			if (GameManager.race_Reverse) {
				gameObject.active = false;
			}
		}
		
		_shaderDefault = Shader.Find("Prebaked");
		_shaderTriggered = Shader.Find("iPhone/Transparent/Vertex Color");
	}
	
	public IEnumerator OnTriggerEnter(Collider other) {
		
		if (haltTrigger){
			yield return new WaitForSeconds(5);
		}
		
		
		// In multiplayer only the local player's car counts, found through the NetworkView on the
		// collider's parent; otherwise the collider must carry the PlayerCar tag.
		if (GameManager.game_Mode == gameMode.multiplayer){
			if (other.transform.parent.GetComponent<NetworkView>().isMine){
				FadeOutObject();
			}
			
		}else{
			if (other.tag == "PlayerCar"){
				FadeOutObject();
			}
		}
	}
	
	
	public void FadeOutObject(){
		
		for (int materialIndex = 0; materialIndex < targetObject.GetComponent<Renderer>().materials.Length; materialIndex++) {
			targetObject.GetComponent<Renderer>().materials[materialIndex].shader = _shaderTriggered;
		}
		
		_timeLeft = interpolationTime;
		_startColor = targetObject.GetComponent<Renderer>().material.color;
		
		// One-way triggers keep the targetAlpha from the inspector, or the one a previous exit
		// wrote.
		if (isTwoWayTrigger){
			targetAlpha = twoWay_EntryTargetAlpha;
		}
		
		StartCoroutine(InterpolateColorCoroutine());
	}
	
	public IEnumerator OnTriggerExit(Collider other) {
		
		if (haltTrigger){
			yield return new WaitForSeconds(5);
		}
		
		
		if (GameManager.game_Mode == gameMode.multiplayer){
			if (other.transform.parent.GetComponent<NetworkView>().isMine){
				FadeInObject();
			}
			
		}else{
			if (other.tag == "PlayerCar"){
				FadeInObject();
			}
		}
	}
	
	public void FadeInObject(){
		
		for (int materialIndex = 0; materialIndex < targetObject.GetComponent<Renderer>().materials.Length; materialIndex++) {
			targetObject.GetComponent<Renderer>().materials[materialIndex].shader = _shaderTriggered;
		}
		
		_timeLeft = interpolationTime;
		_startColor = targetObject.GetComponent<Renderer>().material.color;
		targetAlpha = twoWay_ExitTargetAlpha;
		
		StartCoroutine(InterpolateColorCoroutine());
	}
	
	
	
	public IEnumerator InterpolateColorCoroutine() {
		
		
		while (_timeLeft >= 0)  {
			
			
			Color color = _startColor;
			// Alpha moves from the start alpha toward targetAlpha as the elapsed fraction grows;
			// with interpolationTime 1, _timeLeft 0.25, start 1 and target 0.3 it gives 0.475.
			color.a = Mathf.Lerp(_startColor.a, targetAlpha, 1- (_timeLeft / interpolationTime));
			
			int materialIndex;
			for (materialIndex = 0; materialIndex < targetObject.GetComponent<Renderer>().materials.Length; materialIndex++) {
				
				targetObject.GetComponent<Renderer>().materials[materialIndex].color = color;
				
				
			}
			
			_timeLeft -= Time.deltaTime;
			
			if (_timeLeft < 0)  {
				
				_timeLeft = 0;
				
				
				// On the last step each material's alpha is set exactly to targetAlpha, since the
				// loop's last lerp can stop short of it.
				for (materialIndex = 0; materialIndex < targetObject.GetComponent<Renderer>().materials.Length; materialIndex++) {
					
					Color finalColor = targetObject.GetComponent<Renderer>().materials[materialIndex].color;
					finalColor.a = targetAlpha;
					targetObject.GetComponent<Renderer>().materials[materialIndex].color = finalColor;
					
					
				}
				
				
				// The default shader comes back only when targetAlpha is exactly 1, so a partly
				// faded object keeps the triggered shader.
				if (targetAlpha == 1){
					
					for (materialIndex = 0; materialIndex < targetObject.GetComponent<Renderer>().materials.Length; materialIndex++) {
						
						targetObject.GetComponent<Renderer>().materials[materialIndex].shader = _shaderDefault;
						
					}
				}
				
				// Ends this fade only, so a trigger handler still waiting out the hold goes on.
				yield break;
			}
			
			// Each step waits about one frame's time before the next.
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
	
	
	public void allowTrigger(){
		
		haltTrigger = false;
		
	}
}
