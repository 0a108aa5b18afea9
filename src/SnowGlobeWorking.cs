/*
 * Spins the object about the world forward axis when the device is shaken. Each axis of the
 * accelerometer runs through a low-pass filter, and the gap between the raw and filtered values
 * gives the jolt size.
 */
using System;
using UnityEngine;

[Serializable]
public class SnowGlobeWorking : MonoBehaviour
{
    ParticleSystem pEmitter;
    float myAccelerometer1;
    float myAccelerometer2;
    float myAccelerometer3;
    public float intertia;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        // Each filtered value keeps 90% of its old value and takes 10% of the new reading.
        myAccelerometer1 = Input.acceleration.x * 0.1f + myAccelerometer1 * 0.9f;
        myAccelerometer2 = Input.acceleration.y * 0.1f + myAccelerometer2 * 0.9f;
        myAccelerometer3 = Input.acceleration.z * 0.1f + myAccelerometer3 * 0.9f;
        float joltX = Input.acceleration.x - myAccelerometer1;
        float joltY = Input.acceleration.y - myAccelerometer2;
        float joltZ = Input.acceleration.z - myAccelerometer3;
        float jolt = Mathf.Sqrt(joltX * joltX + joltY * joltY + joltZ * joltZ);
        // Spin speed decays by 0.8% per frame, so it eases to a stop.
        intertia -= 0.008f * intertia;
        if (intertia < 0)
            intertia = 0;
        // A jolt of 2 or more adds 25 degrees per second, capped at 250.
        if (jolt >= 2)
        {
            intertia += 25;
            if (intertia > 250)
                intertia = 250;
        }
        transform.Rotate(Vector3.forward, intertia * Time.deltaTime, Space.World);
    }
}
