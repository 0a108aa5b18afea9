/*
 * Names a product's flair marker: None, New or Special.
 */
using UnityEngine;

[System.Serializable]
public enum ProductFlair
{
    None,
    New,
    Special
}
