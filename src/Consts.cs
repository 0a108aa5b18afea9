/*
 * Holds the shared limit of eight cars.
 */
using UnityEngine;

[System.Serializable]
public class Consts : MonoBehaviour 
{
    [System.NonSerialized]
    public static int MAX_NUM_CARS = 8;
}
