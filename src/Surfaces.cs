/// <summary>
/// Seven serializable surface kinds, numbered in declaration order from tarmac 0 to snow 6.
/// </summary>
[System.Serializable]
public enum Surfaces
{
    tarmac,
    sand,
    dirt,
    water,
    grass,
    ice,
    snow
}
