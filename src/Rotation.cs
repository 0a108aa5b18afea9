/*
 * Spins a showcase pivot and lets the player grab the car to orbit and tilt the view. Each frame,
 * touch or mouse input (plus controller sticks on PC) sets hitCar and feeds OrbitView, which
 * writes pivotInertia and the tilt angle. RotatePivot then turns the pivot by that inertia, idling
 * at rotSpeed when nothing holds the car. Start also spawns a RotateCar object held in a static
 * field that the static toggles show or hide.
 */
using System;
using UnityEngine;

[Serializable]
public class Rotation : MonoBehaviour
{
    Transform thisObj;
    public float rotSpeed;
    bool released;
    public bool hitCar;
    float pivotInertia;
    float touchRatio;
    Vector2 touchPosition;
    public Transform pivotTilt;
    float pivotMaxDownAngle;
    float pivotMaxUpAngle;
    Vector2 touchDelta;
    int prevDelta;
    public Camera sceneCamera;
    public bool spinOn;
    public float alter;
    bool playPC;
    bool playDevice;
    [NonSerialized]
    private static GameObject holdingObject;
    public float rightstick;
    public float leftstick;

    public Rotation()
    {
        rotSpeed = 1f;
        // The negative ratio makes a rightward drag spin the pivot the other way.
        touchRatio = -0.4f;
        pivotMaxDownAngle = 20f;
        pivotMaxUpAngle = 60f;
        spinOn = true;
        alter = 25;
    }

    public virtual void Awake()
    {
        playDevice = true;
    }

    public virtual void Start()
    {
        string prefabName = null;
        prefabName = "RotateCar";

        thisObj = transform;

        // The prefab must sit under a Resources folder as "RotateCar"; its clone is then found by
        // Unity's "(Clone)" name.
        Instantiate(Resources.Load(prefabName), transform.position, Quaternion.identity);
        // The field is static, so with several instances the last Start decides which object the
        // toggles affect.
        holdingObject = GameObject.Find("RotateCar(Clone)");
        holdingObject.active = false;
    }

    public virtual void Update()
    {
        if (playPC)
            HandleMouse();
        else
            HandleTouch();
        // Input runs before the pivot turns, so inertia set this frame is applied this frame.
        RotatePivot();
        // Releasing drops the grab, so RotatePivot returns to the idle spin next frame.
        if (released)
            hitCar = false;
        // controller
        if (GameManager.isPC)
            HandleController();
    }

    public virtual void HandleTouch()
    {
        // Zero touches or two or more both count as a release; only a single touch can orbit.
        int touchCount = Input.touchCount;
        if (touchCount == 0)
        {
            released = true;
        }
        else if (touchCount == 1)
        {
            Touch t = Input.GetTouch(0);
            TouchPhase touchPhase = t.phase;
            switch (touchPhase)
            {
                case TouchPhase.Began:
                    {
                        released = false;
                        RaycastHit hit;
                        hit = new RaycastHit();
                        hitCar = false;
                        // Only a collider tagged "PlayerCar" within 200 units of the ray starts a
                        // grab.
                        if (Physics.Raycast(sceneCamera.ScreenPointToRay(t.position), out hit, 200))
                        {
                            pivotInertia = 0;
                            GameObject ht = hit.collider.gameObject;
                            Debug.Log(ht.name);
                            if (ht.tag == "PlayerCar")
                            {
                                hitCar = true;
                                spinOn = false;
                            }
                        }
                    }
                    break;
                case TouchPhase.Stationary:
                    {
                    }
                    break;
                case TouchPhase.Moved:
                    {
                        if (hitCar)
                            OrbitView(t.deltaPosition);
                    }
                    break;
            }
        }
        else
            released = true;
    }

    public virtual void OrbitView(Vector2 touchDelta)
    {
        int newDelta = 1;
        if (touchDelta.x < 0)
            newDelta = -1;
        // Reversing horizontal drag direction zeroes inertia so the old spin does not carry into
        // the new one.
        if (newDelta != prevDelta)
            pivotInertia = 0;
        prevDelta = newDelta;
        if (Mathf.Abs(touchDelta.x * touchRatio) > touchRatio + 0.1f)
        {
            // For example, a 10-pixel drag right gives 10 × -0.4 = -4 degrees per frame.
            pivotInertia = touchDelta.x * touchRatio;
        }
        if (Mathf.Abs(touchDelta.y) > 1.5f)
        {
            // Dragging up 10 pixels lowers the tilt by 2 degrees, clamped between 20 and 60.
            float newAngle = Mathf.Clamp(pivotTilt.localEulerAngles.x + touchDelta.y * -0.2f, pivotMaxDownAngle, pivotMaxUpAngle);
            Vector3 localEulerAngles = pivotTilt.localEulerAngles;
            localEulerAngles.x = newAngle;
            pivotTilt.localEulerAngles = localEulerAngles;
        }
    }

    public virtual void RotatePivot()
    {
        thisObj.Rotate(Vector3.up * pivotInertia);
        // Lerp clamps t at 1, so at 100 frames per second or slower the held inertia drops to zero
        // after one use; only continued dragging keeps the pivot turning.
        if (hitCar)
            pivotInertia = Mathf.Lerp(pivotInertia, 0, Time.deltaTime * 100);
        else
            pivotInertia = Time.deltaTime * rotSpeed;
    }

    public virtual void HandleMouse()
    {
        touchPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        if (Input.GetMouseButtonDown(0))
        {
            released = false;
            RaycastHit hit;
            hit = new RaycastHit();
            hitCar = false;
            if (Physics.Raycast(sceneCamera.ScreenPointToRay(touchPosition), out hit, 200))
            {
                GameObject ht = hit.collider.gameObject;
                if (ht.tag == "PlayerCar")
                {
                    hitCar = true;
                    spinOn = false;
                }
            }
        }
        if (Input.GetMouseButton(0))
            if (hitCar)
                OrbitView(new Vector2(Input.GetAxis("Mouse X") * 25, Input.GetAxis("Mouse Y") * 20));
        if (Input.GetMouseButtonUp(0))
            released = true;
    }

    public virtual void HandleController()
    {
        // Beyond a 0.25 dead zone, either stick grabs the car; rightstick drives spin and
        // leftstick drives tilt, both scaled by 5.
        if ((rightstick < -0.25f || rightstick > 0.25f || leftstick < -0.25f || leftstick > 0.25f))
        {
            hitCar = true;
            spinOn = false;
        }
        if (hitCar)
            OrbitView(new Vector2(rightstick * 5, leftstick * 5));
        // Both sticks inside the dead zone mark a release, which clears hitCar in Update.
        if (rightstick > -0.25f && rightstick < 0.25f && leftstick > -0.25f && leftstick < 0.25f)
        {
            released = true;
        }
    }

    public virtual void restartSpin()
    {
        spinOn = true;
    }

    public static void toggleStateOn()
    {
        holdingObject.active = true;
    }

    public static void toggleStateOff()
    {
        holdingObject.active = false;
    }
}
