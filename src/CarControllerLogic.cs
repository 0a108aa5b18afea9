using UnityEngine;

// Base of the car controllers: CarBaseLogic drives the car from the outputs.
[System.Serializable]
public class CarControllerLogic : MonoBehaviour
{
	public float output_Steering;
	public float output_Accelerator;
	public bool output_FireNitro;
	[System.NonSerialized]
	public CarBaseLogic Script__CarBaseLogic;
	[System.NonSerialized]
	public Transform respawnNavPoint;

	public virtual void Awake()
	{
		Script__CarBaseLogic = (CarBaseLogic)GetComponent(typeof(CarBaseLogic));
	}

	public virtual void setRespawnNavPoint()
	{
		respawnNavPoint = Script__CarBaseLogic.respawnPoint;
	}

	// The car comes back with the wheels straight and no throttle.
	public virtual void respawned()
	{
		output_Steering = 0;
		output_Accelerator = 0;
		output_FireNitro = false;
	}
}
