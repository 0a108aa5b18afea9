/*
 * Replaces the collider material's dynamic friction with replacementFriction for frictionDelay
 * seconds, then restores the saved value and removes this component.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Collections;

[System.Serializable]
public class FrictionOverride : MonoBehaviour {
	
	private float baseFriction;
	public int replacementFriction = 1;
	public float frictionDelay = 1f;
	
	public IEnumerator Start() {
		
		baseFriction = GetComponent<Collider>().material.dynamicFriction;
		GetComponent<Collider>().material.dynamicFriction = replacementFriction;
		yield return new WaitForSeconds(frictionDelay);
		GetComponent<Collider>().material.dynamicFriction = baseFriction;
		Destroy(this);
	}
	
}
