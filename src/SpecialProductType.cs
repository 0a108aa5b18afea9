/*
 * Serializable product kinds; NotSpecial is 0 and therefore the default.
 */
using UnityEngine;

[System.Serializable]
public enum SpecialProductType
{
    NotSpecial,
    Gift,
    Restore
}
