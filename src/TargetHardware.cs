/// <summary>
/// Three serializable hardware targets, numbered in declaration order with Gen3and4 as 0.
/// </summary>
[System.Serializable]
public enum TargetHardware
{
    Gen3and4,
    iPad2and4S,
    iPhone5
}
