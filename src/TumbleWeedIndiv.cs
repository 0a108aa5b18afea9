using UnityEngine;
using System.Collections.Generic;

using System.Collections;

[System.Serializable]
public class TumbleWeedIndiv : MonoBehaviour{
	
	public Vector3 startPosition;
	public bool forward = true;
	public float xRange; 
	public float yRange;
	public float zRange;
	public float NegxRange;
	public float NegyRange;
	public float NegzRange;
	public bool allowMove = true;
	
	
public void Start () {

	startPosition = gameObject.transform.position;
	
	
}



/// <summary>
/// Becoming visible turns physics back on and gives one push.
/// </summary>
public void OnBecameVisible() {
	
	allowMove = true;
	// A wait from an earlier exit is called off, so only the latest exit repositions the weed.
	StopAllCoroutines();
	
	GetComponent<Rigidbody>().isKinematic = false;
	PushWeed();
}

/// <summary>
/// If the weed is still off-screen after 3 seconds, it is frozen and placed at start plus a random
/// offset inside the Neg and positive ranges on each axis.
/// </summary>
public IEnumerator OnBecameInvisible() {
	
	allowMove = false;
	
	yield return new WaitForSeconds(3);
	
	// allowMove is reset by OnBecameVisible, so a weed seen again within the wait keeps its
	// position.
	if (!allowMove){
		
		//RE-positiong tumbleweed to starting location
		GetComponent<Rigidbody>().isKinematic = true;
		
		transform.position = (new Vector3(startPosition.x + Random.Range(NegxRange,xRange),startPosition.y + Random.Range(NegyRange,yRange),startPosition.z + Random.Range(NegzRange,zRange)));
		
	}
	
}

/// <summary>
/// Pushes along +x or -x by 1.8 with a small random z drift, and only when physics is active.
/// </summary>
public void PushWeed(){
	
	
	 
	if (forward && !GetComponent<Rigidbody>().isKinematic){
	 	
	 	
	 	
	 	//With angular drag + drag, helps it go faster and slow down (and not roll when still) 
	 	GetComponent<Rigidbody>().AddForce(1.8f ,0,Random.Range(-0.2f,0.2f));
	 	
	
   	}else if (!forward && !GetComponent<Rigidbody>().isKinematic){
   	
   		GetComponent<Rigidbody>().AddForce(-1.8f ,0,Random.Range(-0.2f,0.2f));
   		
   	}
   	
	
	
}

/// <summary>
/// Main is not a Unity message, so this repeating push starts only if something calls it.
/// </summary>
public void Main(){
	InvokeRepeating("PushWeed",0,1);
}


}
