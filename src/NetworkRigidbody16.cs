using UnityEngine;

// As NetworkRigidbody15, for clients of version 1.6 on: the state also carries the driver's
// steering and throttle, so the copy's controller turns its wheels and drives between states.
[System.Serializable]
public class NetworkRigidbody16 : NetworkRigidbody15
{
	public override float[] GetState()
	{
		CarControllerLogic input = car.Script__ControllerLogic;
		float[] f = base.GetState();
		return new float[] { f[0], f[1], f[2], f[3], f[4], f[5], f[6], f[7], f[8], f[9], input.output_Steering, input.output_Accelerator };
	}

	public override int StateLength()
	{
		return 12;
	}

	public override void SetState(float[] f)
	{
		base.SetState(f);
		CarController_Network remote = car.Script__ControllerLogic as CarController_Network;
		if (remote != null)
			remote.SetInputs(f[10], f[11]);
	}
}
