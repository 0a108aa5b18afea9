/*
 * Static helpers for a signed angle between vectors and for race-clock text.
 */
using UnityEngine;

//contains some helper functions
[System.Serializable]
public class Utils : MonoBehaviour
{
    public static float GetSignedXZAngle(Vector3 vec0, Vector3 vec1)
    {
        float angle = Vector3.Angle(vec0, vec1);
        // The angle is measured in 3D, and only its sign comes from the cross product's Y. Forward
        // (0,0,1) to right (1,0,0) gives Y = 1, so the result is -90.
        float sign = Vector3.Cross(vec0, vec1).y;
        if(sign > 0)
            angle = -angle;

        return angle;
    }

    public static string ReturnTimeFloatAsFormattedString(float timeAsFloat)
    {
        // 125.678 s gives 67 hundredths, 5 s and 2 min, shown as " 2:05.67"; minutes below 10 get
        // a leading space.
        int centis = Mathf.FloorToInt(timeAsFloat*100) % 100;
        int secs = Mathf.FloorToInt(timeAsFloat) % 60;
        int mins = (int)(timeAsFloat / 60);
        string centisString = string.Empty;
        string secsString = string.Empty;
        string minsString = string.Empty;

        if(centis < 10)
            centisString = "0" + centis;
        else
            centisString = string.Empty + centis;

        if(secs < 10)
            secsString = "0" + secs;
        else
            secsString = string.Empty + secs;

        if(mins < 10)
            minsString = " " + mins;
        else
            minsString = string.Empty + mins;

        return string.Empty + minsString + ":" + secsString + "." + centisString;
    }
}
