using System;
using UnityEngine;

[Serializable]
public class LapCounter : MonoBehaviour
{
    public int num;

    public LapCounter()
    {
        num = -1;
    }

    public virtual void Start()
    {
        string str = gameObject.name;

        if (str.Length > 6)
        {
            // The marker index is whatever follows the first six characters of the object name;
            // markers outside 0..12, or with no number there, are disabled.
            str = str.Substring(6);
            if (!int.TryParse(str, out num) || num < 0 || num > 12)
                {
                    num = -1;
                    gameObject.active = false;
                    Debug.LogError("Wrong marker name = " + gameObject.name);
                }
                else if (GameManager.race_Reverse && num != 0)
                    num = 13 - num;
        }
        if (num >= 0)
            GameManager.lapMarkerTransform[num] = transform;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        var lapCounterHandler = (CarLapCounterHandler)other.GetComponent(typeof(CarLapCounterHandler));
        lapCounterHandler.hitTrigger(num);
    }
}
