/// <summary>
/// Four terrain kinds; the trailing NUM_TERRAIN_TYPES gets value 4, matching their count.
/// </summary>
[System.Serializable]
public enum TerrainType
{
    Tarmac,
    Sand,
    Dirt,
    Water,
    NUM_TERRAIN_TYPES
}
