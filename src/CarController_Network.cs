using UnityEngine;

// Controller of a car driven on another device: the outputs are what its sync component last
// received.
[System.Serializable]
public class CarController_Network : CarControllerLogic
{
	public float inputTimeout = 1;
	public float lastInputTime;

	public virtual void SetInputs(float steering, float accelerator)
	{
		output_Steering = steering;
		output_Accelerator = accelerator;
		lastInputTime = Time.time;
	}

	// A car whose updates stop coasts instead of holding its last input.
	public virtual void Update()
	{
		if (Time.time - lastInputTime > inputTimeout)
		{
			output_Steering = 0;
			output_Accelerator = 0;
		}
	}
}
