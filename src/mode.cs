/// <summary>
/// Two serializable modes, numbered by declaration order: cupOverlayScaling 0,
/// objectRelativePosition 1.
/// </summary>
[System.Serializable]
public enum mode
{
    cupOverlayScaling,
    objectRelativePosition
}
