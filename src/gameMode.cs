/// <summary>
/// Serializable game modes; none is 0, so a default gameMode means none.
/// </summary>
[System.Serializable]
public enum gameMode
{
    none,
    career,
    quickRace,
    timeTrial,
    multiplayer
}
