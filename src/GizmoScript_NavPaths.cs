using UnityEngine;

[System.Serializable]
public class GizmoScript_NavPaths : MonoBehaviour {
	public int totalNavPoints;
	public Transform[] fastWaypoints;
	public Transform[] slowWaypoints;
	
	public void Init () {
		
		fastWaypoints = AIManager.GatherWaypoints(gameObject,WaypointType.Fast);
		slowWaypoints = AIManager.GatherWaypoints(gameObject,WaypointType.Slow);
		
		// When only one list is found it is used for both. The count is that of the shorter list.
		if (fastWaypoints.Length == 0) fastWaypoints = slowWaypoints;
		if (slowWaypoints.Length == 0) slowWaypoints = fastWaypoints;
		totalNavPoints = Mathf.Min(fastWaypoints.Length, slowWaypoints.Length);
	}
	
	
	public void OnDrawGizmos () {
		
		// Waypoints are gathered again on every gizmo draw, so edits show up immediately.
		Init();
		
		// If we want the path to be displayed in the editor, we do it here
		if(totalNavPoints == 0) return;
		
		// Draws segments from each point to the next; the closing segment to point 0 is drawn
		// after the loop.
		for (int i = 0; i <= totalNavPoints-2; i++) {
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine(fastWaypoints[i].position, slowWaypoints[i].position);
			
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine(fastWaypoints[i].position, fastWaypoints[i+1].position);
			
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(slowWaypoints[i].position, slowWaypoints[i+1].position);
		}
		
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(fastWaypoints[totalNavPoints-1].position, slowWaypoints[totalNavPoints-1].position);
		
		Gizmos.color = Color.cyan;
		Gizmos.DrawLine(fastWaypoints[totalNavPoints-1].position, fastWaypoints[0].position);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(slowWaypoints[totalNavPoints-1].position, slowWaypoints[0].position);
		
		
	}
}
