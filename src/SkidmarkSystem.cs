using UnityEngine;

// Keeps the skid mark strips laid by one wheel: each point is a pair of edge positions across the
// wheel's path with an intensity; the oldest points are reused once maxMarks is reached.
[System.Serializable]
public class SkidmarkSystem : MonoBehaviour
{
	public int maxMarks = 256;
	public float markWidth = 0.2f;
	public float minDistance = 0.2f;
	public Vector3[] markLeft;
	public Vector3[] markRight;
	public float[] markIntensity;
	public int[] markStrip;
	public int markCount;
	public int stripCount;

	private int lastMark = -1;

	public virtual void Awake()
	{
		markLeft = new Vector3[maxMarks];
		markRight = new Vector3[maxMarks];
		markIntensity = new float[maxMarks];
		markStrip = new int[maxMarks];
	}

	public virtual void AddPoint(Vector3 dir, Vector3 normal, float intensity)
	{
		Vector3 position = transform.position;
		if (lastMark >= 0 && Vector3.Distance(Vector3.Lerp(markLeft[lastMark], markRight[lastMark], 0.5f), position) < minDistance)
			return;
		if (lastMark < 0)
			stripCount++;
		Vector3 side = Vector3.Cross(dir, normal).normalized * (markWidth * 0.5f);
		int i = markCount % maxMarks;
		markLeft[i] = position + side;
		markRight[i] = position - side;
		markIntensity[i] = intensity;
		markStrip[i] = stripCount;
		lastMark = i;
		markCount++;
	}

	// The next point starts a new strip.
	public virtual void EndSkid()
	{
		lastMark = -1;
	}
}
