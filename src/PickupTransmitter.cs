using System;
using UnityEngine;

[Serializable]
public class PickupTransmitter : MonoBehaviour
{
    public GameObject target;
    public int pickupType;

    public virtual void OnTriggerEnter(Collider other)
    {
        // Pickups are detected through the parent of the entering collider, where the car logic
        // lives.
        Transform transform = other.transform.parent;
        if (transform != null && transform.tag == "Car")
        {
            ((CarBaseLogic)transform.GetComponent(typeof(CarBaseLogic))).getPickup(pickupType);
            // The pickup is disabled with its children after one car takes it.
            gameObject.SetActiveRecursively(false);
        }
    }

    public virtual void Main()
    {
    }
}
