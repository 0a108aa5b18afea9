/*
 * Shows the game version in a debug text, frees unused assets and memory, then loads the scene at
 * GameManager index 0.
 */
using System;
using UnityEngine;

[Serializable]
public class JumpToMenu : MonoBehaviour
{
    public virtual void Awake()
    {
        GameObject.Find("DEBUG_VersionDisplay").GetComponent<GUIText>().text = "v" + GameManager.gameVersion;
    }

    public virtual void Start()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        // Both branches load the same scene.
        if (GameManager.isHD)
        {
            Application.LoadLevel(GameManager.levelFileNameString(0));
        }
        else
        {
            Application.LoadLevel(GameManager.levelFileNameString(0));
        }
    }
}
