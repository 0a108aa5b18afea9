using System;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Leaderboard and achievement buttons backed by GameCenterBinding.
/// </summary>
[Serializable]
public class GameCenterHandlers : global::UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Static, so the sign-in at Start happens once per app run rather than once per scene.
    /// </summary>
    [global::System.NonSerialized]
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
        // Requests sign-in only when the service is available and the player is not yet signed in.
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
        Debug.Log(RuntimeServices.op_Addition("isGameCenterAvailable = ", (object) isGameCenterAvailable));
        Debug.Log(RuntimeServices.op_Addition("isGameCenterPlayerAuthenticated = ", (object) isGameCenterPlayerAuthenticated));
        Debug.Log(RuntimeServices.op_Addition("isSocialCheckPassed = ", (object) isSocialCheckPassed));
        // Shows nothing unless SocialKit.isGameCenterActive is set; the values logged above do not
        // affect this.
        if (SocialKit.isGameCenterActive)
        {
            Debug.Log("showLeaderboardWithTimeScope");
            string _leaderboardName;
            // The leaderboard ID is the current scene name, with "_pad" added on HD. For example,
            // "Track01" becomes "Track01_pad".
            _leaderboardName = RuntimeServices.op_Addition(string.Empty, Application.loadedLevelName);
            if (GameManager.isHD)
            {
                _leaderboardName = RuntimeServices.op_Addition(_leaderboardName, "_pad");
            }

            Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Attempt to display a leaderboard <", _leaderboardName), ">"));
            GameCenterBinding.showLeaderboard(_leaderboardName);
        }
    }

    public virtual void ShowGameCenterAchievements()
    {
        // Taps in the first second after a scene loads are ignored.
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
