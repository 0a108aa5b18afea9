/*
 * Only holds inspector settings; Start is empty and nothing shown here reads these fields.
 */
using UnityEngine;


[System.Serializable]
public class iOSParticleHandler : MonoBehaviour {
	
	public bool killOnNonHD = false;
	public bool lowerForGen3 = false;
	public bool lowerForGen4 = false;
	public float maxParticleMultiplier = 0.33f;
	public bool killForGen3 = false;
	public bool killForGen4 = false;
	
	public bool isRain = false;
	
	public void Start () {
		
	}
	
}
