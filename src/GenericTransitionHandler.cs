/*
 * Slides an element between an offscreen position and its resting place along one axis: x, or y
 * when vertTrans is set. Start records the rest position and parks the element at startPos. enter
 * and exit are coroutines that wait pauseTime, then ease toward rest or toward startPos each frame
 * until within distanceTolerance. isOnTheWayIn is set while enter moves the element and makes a
 * running exit stop.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class GenericTransitionHandler : MonoBehaviour
{
    private float resetX;

    private float resetY;

    private Transform myTrans;

    public bool vertTrans;

    public float moveSpeed;

    public float startPos;

    public float distanceTolerance;

    public float pauseTime;

    private int called;

    public bool isOnTheWayIn;

    public bool allowsDisabling;

    public GenericTransitionHandler()
    {
        this.moveSpeed = 1f;
        this.startPos = 1.22f;
        this.distanceTolerance = 0.01f;
        this.allowsDisabling = true;
    }

    public virtual void Start()
    {
        this.myTrans = this.transform;
        // The rest position has to be read before the element is parked, since both enter and exit
        // aim at it.
        this.resetX = this.myTrans.position.x;
        this.resetY = this.myTrans.position.y;
        if (this.myTrans == null)
        {
            this.myTrans = this.transform;
        }

        if (this.vertTrans)
        {
            Vector3 temp = this.myTrans.position;
            temp.y = this.startPos;
            this.myTrans.position = temp;
        }
        else
        {
            Vector3 temp = this.myTrans.position;
            temp.x = this.startPos;
            this.myTrans.position = temp;
        }
    }

    public virtual IEnumerator enter()
    {
        if (this.myTrans == null)
        {
            this.myTrans = this.transform;
        }

        if (this.vertTrans)
        {
            Vector3 temp = this.myTrans.position;
            temp.y = this.startPos;
            this.myTrans.position = temp;
        }
        else
        {
            Vector3 temp = this.myTrans.position;
            temp.x = this.startPos;
            this.myTrans.position = temp;
        }

        yield return new WaitForSeconds(this.pauseTime);
        Vector3 tempVector;
        if (this.vertTrans)
        {
            Vector3 temp = this.myTrans.position;
            temp.y = this.startPos;
            this.myTrans.position = temp;
            tempVector = default(Vector3);
        }

        this.isOnTheWayIn = true;
        while (true)
        {
            if (this.vertTrans)
            {
                // Lerp by Time.deltaTime * moveSpeed closes that fraction of the remaining gap
                // each frame, about 1.7% at 60 fps with moveSpeed 1, so motion slows near the
                // target and never lands exactly, hence the tolerance check; a factor of 1 or more
                // jumps straight there.
                tempVector = Vector3.Lerp(this.myTrans.position, new Vector3(this.resetX, this.resetY, 0f), Time.deltaTime * this.moveSpeed);
                Vector3 temp = this.myTrans.position;
                temp.y = tempVector.y;
                this.myTrans.position = temp;
            }
            else
            {
                tempVector = Vector3.Lerp(this.myTrans.position, new Vector3(this.resetX, this.resetY, 0f), Time.deltaTime * this.moveSpeed);
                Vector3 temp = this.myTrans.position;
                temp.x = tempVector.x;
                this.myTrans.position = temp;
            }

            // Distance compares x and y with z dropped; the axis not moved here is expected to sit
            // at its rest value.
            if (!(Vector3.Distance(new Vector3(this.resetX, this.resetY, 0f), new Vector3(this.myTrans.position.x, this.myTrans.position.y, 0f)) >= this.distanceTolerance))
            {
                break;
            }

            yield return null;
        }

        this.isOnTheWayIn = false;
    }

    public virtual IEnumerator exit()
    {
        this.called++;
        yield return new WaitForSeconds(this.pauseTime);
        // exit first snaps to rest on the moving axis, so it always starts from the same place.
        if (this.vertTrans)
        {
            Vector3 temp = this.myTrans.position;
            temp.y = this.resetY;
            this.myTrans.position = temp;
        }
        else
        {
            Vector3 temp = this.myTrans.position;
            temp.x = this.resetX;
            this.myTrans.position = temp;
        }

        Vector3 tempVector;
        tempVector = default(Vector3);
        while (true)
        {
            // An enter that has begun moving sets isOnTheWayIn, which ends this loop early.
            if (this.isOnTheWayIn)
            {
                break;
            }

            if (this.vertTrans)
            {
                tempVector = Vector3.Lerp(this.myTrans.position, new Vector3(this.resetX, this.startPos, 0f), Time.deltaTime * this.moveSpeed);
                Vector3 temp = this.myTrans.position;
                temp.y = tempVector.y;
                this.myTrans.position = temp;
            }
            else
            {
                tempVector = Vector3.Lerp(this.myTrans.position, new Vector3(this.startPos, this.resetY, 0f), Time.deltaTime * this.moveSpeed);
                Vector3 temp = this.myTrans.position;
                temp.x = tempVector.x;
                this.myTrans.position = temp;
            }

            if (!(Vector3.Distance(this.vertTrans ? new Vector3(this.resetX, this.startPos, 0f) : new Vector3(this.startPos, this.resetY, 0f), new Vector3(this.myTrans.position.x, this.myTrans.position.y, 0f)) >= this.distanceTolerance))
            {
                break;
            }

            yield return null;
        }

        // This also runs after an early stop: the moving axis is set to startPos and the other
        // axis to its rest value.
        if (this.vertTrans)
        {
            Vector3 temp = this.myTrans.position;
            temp.y = this.startPos;
            this.myTrans.position = temp;
            Vector3 tempX = this.myTrans.position;
            tempX.x = this.resetX;
            this.myTrans.position = tempX;
        }
        else
        {
            Vector3 temp = this.myTrans.position;
            temp.x = this.startPos;
            this.myTrans.position = temp;
            Vector3 tempY = this.myTrans.position;
            tempY.y = this.resetY;
            this.myTrans.position = tempY;
        }
    }
}
