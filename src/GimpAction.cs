/*
 * Names the three ways PerformanceGimper's Gimp removes an object from play.
 */
using UnityEngine;

[System.Serializable]
public enum GimpAction
{
    destroy,
    disable,
    deactivateRenderer,
}
