/*
 * Hands a pickup to a car whose collider touches this trigger, then hides the whole pickup.
 */
using System;
using UnityEngine;

[Serializable]
public class PickupTransmitter : MonoBehaviour
{
    public GameObject target;
    public int pickupType;

    public virtual void OnTriggerEnter(Collider other)
    {
        // The touching collider must be a child of the car root, and that parent must be tagged
        // "Car".
        Transform carTransform = other.transform.parent;
        if (carTransform != null && carTransform.tag == "Car")
        {
            ((CarBaseLogic)carTransform.GetComponent(typeof(CarBaseLogic))).getPickup(pickupType);
            // Deactivating the hierarchy stops further triggers, so a pickup is collected at most
            // once.
            gameObject.SetActiveRecursively(false);
        }
    }
}
