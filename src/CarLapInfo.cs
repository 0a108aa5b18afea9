/*
 * Lap standing for one car, ordered so that the car with the most markers passed comes first.
 */
using UnityEngine;

//sorts the cars by markers passed, ties are broken by index
[System.Serializable]
public class CarLapInfo : System.IComparable
{
    public int markersPassed;
    public int carNo;
    public int index;

    public virtual int NumLapsCompleted()
    {
        // Integer division: 25 markers with 10 per lap gives 2 completed laps.
        return markersPassed / Base_GameLogic_NEW.maxNoOfMarkers;
    }

    public virtual int CompareTo(object other)
    {
        if(other is CarLapInfo)
        {
            CarLapInfo a = (other as CarLapInfo);
            if(a.markersPassed == markersPassed)
            {
                return index.CompareTo(a.index);
            } else {
                // The operands are swapped to sort in descending order, and other object types
                // compare as equal.
                return a.markersPassed.CompareTo(markersPassed);
            }
        }
        return 0;
    }
}
