/*
 * Spins the object around the Y axis at rotSpeed degrees per second.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateGift : MonoBehaviour
{
    Transform thisObj;
    public float rotSpeed;
    public bool useUpAxis;

    public RotateGift()
    {
        rotSpeed = 1f;
    }

    public virtual void Start()
    {
        thisObj = transform;
    }

    public virtual void Update()
    {
        // With useUpAxis the spin uses world up, so a tilted object still turns level; otherwise
        // it uses its own Y axis.
        if (useUpAxis)
            thisObj.Rotate(0, Time.deltaTime * rotSpeed, 0, Space.World);
        else
            thisObj.Rotate(0, Time.deltaTime * rotSpeed, 0);
    }
}
