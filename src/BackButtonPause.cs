/*
 * Pauses the game when Escape is released, unless it is already paused or the game logic's
 * pause-ready flag is false.
 */
using System;
using UnityEngine;

[Serializable]
public class BackButtonPause : MonoBehaviour
{
    public virtual void Update()
    {
        bool expectedReady = true;
        if (Input.GetKeyUp(KeyCode.Escape) && !GlobalEventController.isGamePaused && Base_GameLogic_NEW.pauseReady == expectedReady)
        {
            GlobalEventController.PauseGame(true);
        }
    }
}
