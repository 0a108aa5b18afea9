/*
 * Sends the local car's position, rotation, velocity and controller outputs about sendRate times a
 * second. On other devices it moves the matching copy toward the latest received state and hands
 * the outputs to that copy's network controller.
 */
using UnityEngine;

// Keeps a car in step in peer to peer sessions: the local player's car sends its state, tagged
// with the hash of its player's net id, and the copy of that car on every other device follows it.
[System.Serializable]
public class NetCarSync : MonoBehaviour
{
	public int netIDHash;
	public bool isLocalPlayer;
	public float sendRate = 10;
	public float smoothing = 10;
	public Vector3 nameOffset = new Vector3(0, 1.5f, 0);
	[System.NonSerialized]
	public Transform MPPlayerName;

	private CarBaseLogic car;
	private Rigidbody body;
	private float nextSend;
	private bool hasState;
	private Vector3 statePosition;
	private Quaternion stateRotation;
	private Vector3 stateVelocity;

	public virtual void Awake()
	{
		car = (CarBaseLogic)GetComponent(typeof(CarBaseLogic));
		body = (Rigidbody)GetComponent(typeof(Rigidbody));
	}

	public virtual void SetLocalPlayerFlag(bool local)
	{
		isLocalPlayer = local;
	}

	public virtual void SetTransformMPPlayerName(Transform nameTransform)
	{
		MPPlayerName = nameTransform;
	}

	public virtual void FixedUpdate()
	{
		if (isLocalPlayer)
		{
			if (NetService.isConnected && Time.time >= nextSend)
			{
				// A sendRate of 10 leaves at least 0.1 s between messages.
				nextSend = Time.time + 1 / sendRate;
				Vector3 p = transform.position;
				Quaternion r = transform.rotation;
				Vector3 v = body.velocity;
				CarControllerLogic input = car.Script__ControllerLogic;
				// The message is the id hash, a bar, then 12 values joined by semicolons, in the
				// order RecieveCarState reads them back.
				NetService.SendMessageToOthers(this, "RecieveCarState", netIDHash + "|" + NetworkRigidbody15.Pack(p.x, p.y, p.z, r.x, r.y, r.z, r.w, v.x, v.y, v.z, input.output_Steering, input.output_Accelerator), false);
			}
		}
		else if (hasState)
		{
			// Between messages the stored state keeps advancing by its velocity each fixed step,
			// so the copy extrapolates instead of stopping.
			Vector3 target = statePosition + stateVelocity * Time.fixedDeltaTime;
			// Inside FixedUpdate deltaTime is the fixed step, so with smoothing 10 and a 0.02 s
			// step the copy closes a fifth of the gap per step.
			transform.position = Vector3.Lerp(transform.position, target, Mathf.Min(1, Time.deltaTime * smoothing));
			transform.rotation = stateRotation;
			body.velocity = stateVelocity;
			statePosition = target;
		}
	}

	public virtual void LateUpdate()
	{
		if (MPPlayerName)
			MPPlayerName.position = Camera.main.WorldToViewportPoint(transform.position + nameOffset);
	}

	[RPC]
	public virtual void RecieveCarState(string data)
	{
		string[] parts = data.Split('|');
		float[] f = NetworkRigidbody15.Unpack(parts[1]);
		// A message about another car, or one reaching the car that sends it, is ignored.
		if (int.Parse(parts[0]) != netIDHash || isLocalPlayer || f.Length != 12)
			return;
		statePosition = new Vector3(f[0], f[1], f[2]);
		stateRotation = new Quaternion(f[3], f[4], f[5], f[6]);
		stateVelocity = new Vector3(f[7], f[8], f[9]);
		hasState = true;
		CarController_Network remote = car.Script__ControllerLogic as CarController_Network;
		if (remote != null)
			remote.SetInputs(f[10], f[11]);
	}
}
