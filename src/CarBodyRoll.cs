using UnityEngine;

// Measures the car's drift and leans the body into it; better tyres lean less.
[System.Serializable]
public class CarBodyRoll : MonoBehaviour
{
	public float drift;
	public float rollPerDegree = 0.15f;
	public float maxRoll = 8;
	public float rollSpeed = 6;
	public float minDriftSpeed = 1;
	public float rollScale = 1;

	private Rigidbody body;
	private Transform carBody;
	private Vector3 bodyPosition;
	private Vector3 bodyAngles;
	private float roll;

	public virtual void Awake()
	{
		body = (Rigidbody)GetComponent(typeof(Rigidbody));
		carBody = transform.Find("CarBody");
		bodyPosition = carBody.localPosition;
		bodyAngles = carBody.localEulerAngles;
	}

	// The body sits higher along the car's up axis, which is local forward on these models.
	public virtual void setRideHeight(float height)
	{
		carBody.localPosition = bodyPosition + Vector3.forward * height;
	}

	public virtual void SetTyresUpgradeLevel(int level)
	{
		rollScale = Mathf.Clamp(1 - 0.1f * level, 0.3f, 1.5f);
	}

	// Drift is the signed angle in degrees between where the car points (its right axis) and where
	// it moves.
	public virtual void FixedUpdate()
	{
		Vector3 velocity = body.velocity;
		velocity.y = 0;
		if (velocity.magnitude < minDriftSpeed)
		{
			drift = 0;
			return;
		}
		Vector3 heading = transform.right;
		heading.y = 0;
		drift = Vector3.Angle(heading, velocity);
		if (Vector3.Angle(transform.up, velocity) > 90)
			drift = -drift;
	}

	public virtual void Update()
	{
		float target = Mathf.Clamp(-drift * rollPerDegree * rollScale, -maxRoll, maxRoll);
		roll = Mathf.Lerp(roll, target, Mathf.Min(1, Time.deltaTime * rollSpeed));
		carBody.localEulerAngles = new Vector3(bodyAngles.x + roll, bodyAngles.y, bodyAngles.z);
	}
}
