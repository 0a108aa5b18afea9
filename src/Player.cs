/*
 * Holds one racer's identity, car choice, upgrade levels, score and loading flags, filled from a
 * connected network player by Init and partly cleared by Reset between races.
 */
using System;
using UnityEngine;

[Serializable]
public struct Player
{
    public int id;
    public string username;
    public int carType;
    public int carSkin;
    public int upgradeLevel_Tyres;
    public int upgradeLevel_Accel;
    public int upgradeLevel_Speed;
    public int upgradeLevel_Nitro;
    public int cash;
    public int wins;
    public GameObject carObject;
    public bool _isLoaded;
    public bool _isReadyToStart;
    public String _netID;

    public void Init(NetworkPlayerDesc connectedPlayer, int upgrade, int carIndex)
    {
        // The id is the car slot passed in, not anything from the network descriptor.
        id = carIndex;
        username = connectedPlayer._userName;
        _netID = connectedPlayer._netID;
        carType = connectedPlayer._carType;
        carSkin = connectedPlayer._carSkin;

        upgradeLevel_Tyres= upgrade;
        upgradeLevel_Accel= upgrade;
        upgradeLevel_Speed= upgrade;
        upgradeLevel_Nitro = upgrade;
        // Level 5 is taken as "max": each stat is read per car type, with table columns 0, 2, 3
        // and 1 mapping to tyres, accel, speed and nitro.
        if (upgrade == 5)
        {
            upgradeLevel_Tyres = GameManager.carNumUpgrades[carType][0];
            upgradeLevel_Accel = GameManager.carNumUpgrades[carType][2];
            upgradeLevel_Speed = GameManager.carNumUpgrades[carType][3];
            upgradeLevel_Nitro = GameManager.carNumUpgrades[carType][1];
        }
        cash = 0;
        wins = 0;
        _isLoaded = false;
        _isReadyToStart = false;
    }

    /// <summary>
    /// Only the loading and ready flags are cleared; identity, upgrades, cash and wins carry over.
    /// </summary>
    public void Reset()
    {
        _isLoaded = false;
        _isReadyToStart = false;
    }
}
