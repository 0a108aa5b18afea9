using System.Globalization;
using UnityEngine;

// Keeps a car in step over the engine's network (clients of version 1.5): the local player's car
// sends where it is and how it moves; the copies on the other devices follow, extrapolated by
// the age of the last state.
[System.Serializable]
public class NetworkRigidbody15 : MonoBehaviour
{
	public float sendRate = 15;
	public float extrapolationLimit = 0.5f;
	public float smoothing = 10;
	public Vector3 nameOffset = new Vector3(0, 1.5f, 0);
	[System.NonSerialized]
	public Transform MPPlayerName;

	protected CarBaseLogic car;
	private Rigidbody body;
	private float nextSend;
	private bool hasState;
	private float stateTime;
	private Vector3 statePosition;
	private Quaternion stateRotation;
	private Vector3 stateVelocity;

	public virtual void Awake()
	{
		car = (CarBaseLogic)GetComponent(typeof(CarBaseLogic));
		body = (Rigidbody)GetComponent(typeof(Rigidbody));
	}

	public virtual void SetTransformMPPlayerName(Transform nameTransform)
	{
		MPPlayerName = nameTransform;
	}

	public virtual void FixedUpdate()
	{
		if (car.isLocalPlayer)
		{
			if (NetService.isConnected && Time.time >= nextSend)
			{
				nextSend = Time.time + 1 / sendRate;
				NetService.SendMessageToOthers(this, "RecieveRigidbodyState", Pack(GetState()), false);
			}
		}
		else if (hasState)
		{
			Vector3 target = statePosition + stateVelocity * Mathf.Min(Time.time - stateTime, extrapolationLimit);
			transform.position = Vector3.Lerp(transform.position, target, Mathf.Min(1, Time.deltaTime * smoothing));
			transform.rotation = stateRotation;
			body.velocity = stateVelocity;
		}
	}

	// The player's name label (a screen-space text) stays over the car.
	public virtual void LateUpdate()
	{
		if (MPPlayerName)
			MPPlayerName.position = Camera.main.WorldToViewportPoint(transform.position + nameOffset);
	}

	// Where the car is and how it moves.
	public virtual float[] GetState()
	{
		Vector3 p = transform.position;
		Quaternion r = transform.rotation;
		Vector3 v = body.velocity;
		return new float[] { p.x, p.y, p.z, r.x, r.y, r.z, r.w, v.x, v.y, v.z };
	}

	[RPC]
	public virtual void RecieveRigidbodyState(string data)
	{
		float[] f = Unpack(data);
		if (f.Length == StateLength())
			SetState(f);
	}

	public virtual int StateLength()
	{
		return 10;
	}

	public virtual void SetState(float[] f)
	{
		statePosition = new Vector3(f[0], f[1], f[2]);
		stateRotation = new Quaternion(f[3], f[4], f[5], f[6]);
		stateVelocity = new Vector3(f[7], f[8], f[9]);
		stateTime = Time.time;
		hasState = true;
	}

	public static string Pack(params float[] values)
	{
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
			parts[i] = values[i].ToString(CultureInfo.InvariantCulture);
		return string.Join(";", parts);
	}

	public static float[] Unpack(string data)
	{
		string[] parts = data.Split(';');
		float[] values = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		return values;
	}
}
