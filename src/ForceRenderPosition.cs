/*
 * Sets this renderer's material render queue to renderPosition at start.
 */
using UnityEngine;



[System.Serializable]
public class ForceRenderPosition : MonoBehaviour {
	
	public int renderPosition = 3000;
	
	public void Start () {
		GetComponent<Renderer>().material.renderQueue = renderPosition;
	}
	
}
