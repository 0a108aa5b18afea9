/*
 * Each frame moves the first three shadows to follow the matching tumbleweeds at offsets of 0.4 in
 * x, 0.35 in z and -0.45 in y, so both arrays need at least three entries.
 */
using UnityEngine;


[System.Serializable]
public class TumbleShadow : MonoBehaviour{
	
	public GameObject[] tumbleWeed; 
	public GameObject[] shadow;
	
	
	
	public void Update(){
		
		for (int i = 0; i < 3; i++) {
			Vector3 shadowPos = shadow[i].transform.position;
			shadowPos.x = tumbleWeed[i].transform.position.x + 0.4f;
			shadow[i].transform.position = shadowPos;
			
			shadowPos = shadow[i].transform.position;
			shadowPos.z = tumbleWeed[i].transform.position.z + 0.35f;
			shadow[i].transform.position = shadowPos;
			
			shadowPos = shadow[i].transform.position;
			shadowPos.y = tumbleWeed[i].transform.position.y - 0.45f;
			shadow[i].transform.position = shadowPos;
		}
	}

}
