/*
 * Drives a replay view: while active, a tracker collider follows the target car each physics step,
 * and trackerHitTrigger switches to the replay camera that matches the trigger collider it was
 * given. activate turns off the main camera and shows camera 0; deactivate only clears the active
 * flag.
 */
using System;
using UnityEngine;

[Serializable]
public class ReplayHandler : MonoBehaviour
{
    bool thisIsActive;
    public Camera[] replayCamera;
    int activeCamera;
    public Collider[] replayCameraTrigger;
    public Collider replayTracker;
    public Transform targetCar;
    public Camera mainCamera;

    public virtual void Awake()
    {
        // The loop runs over the trigger array, so replayCamera must have at least as many entries
        // as replayCameraTrigger.
        for (int i = 0; i < replayCameraTrigger.Length; i++)
            replayCamera[i].enabled = false;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (thisIsActive)
        {
        }
    }

    public virtual void FixedUpdate()
    {
        // Moving the tracker in FixedUpdate keeps it in step with physics, where trigger contacts
        // are detected.
        if (thisIsActive)
            replayTracker.transform.position = targetCar.position;
    }

    public virtual void activate()
    {
        thisIsActive = true;
        mainCamera.enabled = false;
        // activeCamera starts at 0, matching this first enabled camera, so the first switch
        // disables the correct one.
        replayCamera[0].enabled = true;
    }

    public virtual void deactivate()
    {
        thisIsActive = false;
    }

    public virtual void trackThisCar(Transform car)
    {
        targetCar = car;
    }

    public virtual void trackerHitTrigger(Collider hit)
    {
        // If triggers overlap, the last matching index wins. The replay view is the enabled replay
        // camera, so the view moves to the camera of the trigger hit.
        for (int i = 0; i < replayCameraTrigger.Length; i++)
            if (hit == replayCameraTrigger[i])
            {
                replayCamera[activeCamera].enabled = false;
                activeCamera = i;
                replayCamera[i].enabled = true;
                // The main camera copies the chosen camera's pose and field of view, so it holds
                // the same shot.
                mainCamera.transform.position = replayCamera[i].transform.position;
                mainCamera.transform.rotation = replayCamera[i].transform.rotation;
                mainCamera.fieldOfView = replayCamera[i].fieldOfView;
            }
    }
}
