/*
 * Collects the AI's fast and slow waypoints from scene objects named by a prefix and a two-digit
 * index. Awake gathers both sets, lets an empty set fall back to the other and stores the fast
 * count in totalNavPoints.
 */
using UnityEngine;

[System.Serializable]
public class AIManager : MonoBehaviour
{
    [System.NonSerialized]
    private static string[][] waypointNames = new string[][]{ new string[]{"BestLine_"}, new string[]{"SlowLine_","WorstLine_","Point"} };
    public Transform[] fastWaypoints;
    public Transform[] slowWaypoints;
    public int totalNavPoints;
    public float aiStartDelaySpeedModifier = 1;
    public float aiStartDelayTime = 0.7f;

    //finds a waypoint for the object given (the AI)
    public static GameObject FindWaypoint(GameObject obj, int index, int waypointType)
    {
        string name;
        GameObject point;
        string[] prefixes = waypointNames[waypointType];
        for(int i = 0, count = prefixes.Length; i < count; i++)
        {
            name = prefixes[i];
            //add a 0 appended to name (String name = "01, 02, 03 ... " etc)
            if(index < 10)
                name += "0";
            // Indices below 10 get a leading zero: index 7 with BestLine_ looks for BestLine_07,
            // and index 12 for BestLine_12. The first prefix that matches wins.
            name += index;
            point = GameObject.Find(name);
            if(point != null)
                return point;
        }
        return null;
    }

    public static Transform[] GatherWaypoints(GameObject obj, WaypointType wpType)
    {
        UnityScript.Lang.Array wpPos = new UnityScript.Lang.Array();

        //keep increasing the index until three indices in a row are missing
        int attempts = 0, index = 0;

        // Gaps of up to two indices are bridged: if 0 to 5 are found, 6 is missing and 7 is found,
        // the search goes on, but missing 8, 9 and 10 ends it.
        while(attempts < 3)
        {
            GameObject wp = FindWaypoint(obj, index, (int)wpType);
            //checking whether the GameObject wp has been found.
            if(wp != null)
            {
                wpPos.push(wp.transform);
                attempts = 0;
            }
            else attempts++;
            index++;
        }
        if(GameManager.race_Reverse) wpPos.reverse();

        return (Transform[])wpPos.ToBuiltin(typeof(Transform));
    }

    public virtual void Awake()
    {
        fastWaypoints = GatherWaypoints(this.gameObject, WaypointType.Fast);
        slowWaypoints = GatherWaypoints(this.gameObject, WaypointType.Slow);

        if(fastWaypoints.Length == 0)
            fastWaypoints = slowWaypoints;

        if(slowWaypoints.Length == 0)
            slowWaypoints = fastWaypoints;

        totalNavPoints = fastWaypoints.Length;
    }
}
