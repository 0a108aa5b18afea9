/*
 * Lets a physics prop play a random impact clip on hard collisions and, once armed five seconds
 * after Start, destroy itself timeUntilDestroy seconds after a collision.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Physics_DestructableToy : MonoBehaviour
{
    public bool isDestroyed;
    public int timeUntilDestroy;
    public bool impactSound;
    public AudioClip[] impactSoundFile;
    public float minMagnitude;
    Transform trans;
    bool isReady;

    public Physics_DestructableToy()
    {
        // Despite the name, true means collisions schedule destruction; false keeps the object
        // alive.
        isDestroyed = true;
        timeUntilDestroy = 5;
        minMagnitude = 2f;
    }

    public virtual IEnumerator Start()
    {
        trans = transform;
        // Collisions in the first five seconds still play sounds but never schedule destruction.
        yield return new WaitForSeconds(5);
        isReady = true;
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        // Each qualifying collision starts its own timer; the first to finish destroys the object.
        if (isDestroyed && isReady)
            StartCoroutine(destroyMe());
        if (impactSound)
            if (collision.relativeVelocity.magnitude > minMagnitude)
                AudioSource.PlayClipAtPoint(impactSoundFile[UnityEngine.Random.Range(0, impactSoundFile.Length)], trans.position);
    }

    public virtual IEnumerator destroyMe()
    {
        yield return new WaitForSeconds(timeUntilDestroy);
        Destroy(gameObject);
    }
}
