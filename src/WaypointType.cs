/// <summary>
/// Two serializable waypoint kinds; Fast is 0 and therefore the default value.
/// </summary>
[System.Serializable]
public enum WaypointType
{
    Fast,
    Slow
}
