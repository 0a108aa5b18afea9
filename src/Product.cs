/*
 * Names the purchasable products, with None meaning no product.
 */
using UnityEngine;

[System.Serializable]
public enum Product
{
    DoubleWinnings,
    UnlockCars,
    UnlockTracks,
    Career30k,
    Career60k,
    Career100k,
    Career200k,
    Career500k,
    Career1m,
    AllAccess,
    None,
}
