/*
 * Wraps Game Center calls: Start signs the player in once per run, and the show methods sign in if
 * needed before opening the leaderboard or achievements view.
 */
using System;
using UnityEngine;

[Serializable]
public class GameCenterHandlers : MonoBehaviour
{
    [System.NonSerialized]
    public static bool isStartupCheckCompleted;

    public virtual void Start()
    {
        if (!isStartupCheckCompleted && GameCenterBinding.isGameCenterAvailable())
        {
            GameCenterBinding.authenticateLocalPlayer();
            isStartupCheckCompleted = true;
        }
    }

    public virtual void LoginToGameCenterIfNecessary()
    {
        if (GameCenterBinding.isGameCenterAvailable() && !GameCenterBinding.isPlayerAuthenticated())
        {
            Debug.Log("authenticateLocalPlayer");
            GameCenterBinding.authenticateLocalPlayer();
        }
    }

    public virtual void ShowGameCenterLeaderboards()
    {
        this.LoginToGameCenterIfNecessary();
        Debug.Log("ShowGameCenterLeaderboards");
        bool isGameCenterAvailable = GameCenterBinding.isGameCenterAvailable();
        bool isGameCenterPlayerAuthenticated = GameCenterBinding.isPlayerAuthenticated();
        bool isSocialCheckPassed = SocialKit.isGameCenterActive;
        Debug.Log("isGameCenterAvailable = " + isGameCenterAvailable);
        Debug.Log("isGameCenterPlayerAuthenticated = " + isGameCenterPlayerAuthenticated);
        Debug.Log("isSocialCheckPassed = " + isSocialCheckPassed);
        // Display depends on SocialKit's flag, not on the two checks logged above.
        if (SocialKit.isGameCenterActive)
        {
            Debug.Log("showLeaderboardWithTimeScope");
            string leaderboardName;
            // The leaderboard id is the current scene name, with "_pad" appended on HD; scene
            // Level1 gives Level1_pad.
            leaderboardName = string.Empty + Application.loadedLevelName;
            if (GameManager.isHD)
            {
                leaderboardName = leaderboardName + "_pad";
            }

            Debug.Log("Attempt to display a leaderboard <" + leaderboardName + ">");
            GameCenterBinding.showLeaderboard(leaderboardName);
        }
    }

    public virtual void ShowGameCenterAchievements()
    {
        // Requests in the first second after a level load are ignored.
        if (!(Time.timeSinceLevelLoad >= 1f))
        {
            return;
        }

        this.LoginToGameCenterIfNecessary();
        Debug.Log("ShowGameCenterAchievements");
        if (SocialKit.isGameCenterActive)
        {
            Debug.Log("showAchievements");
            GameCenterBinding.showAchievements();
        }
    }
}
