using UnityEngine;


[System.Serializable]
public class GizmoScript_SpawnPoint : MonoBehaviour{
	
	public string GizmoImage = "patrol.tif";
	
	public void OnDrawGizmos () {
		// Draw a gizmo image for this point
		Gizmos.DrawIcon (transform.position, GizmoImage);
	}
}
