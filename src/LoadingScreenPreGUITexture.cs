/*
 * Draws the loading controller's current screenTexture over the whole screen in OnGUI until that
 * controller's fadeOut sets GUITextureLoaded.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadingScreenPreGUITexture : MonoBehaviour
{
    public LoadingScreenController Script__LoadingScreenController;

    public virtual void OnGUI()
    {
        if (!Script__LoadingScreenController.GUITextureLoaded)
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Script__LoadingScreenController.screenTexture);
    }
}
