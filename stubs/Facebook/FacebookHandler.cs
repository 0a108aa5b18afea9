// Stand-in for the Facebook handler: not available, never signed in, no invites.
using System;
using UnityEngine;

public static class FacebookHandler
{
    public static bool IsLoggedIn { get { return false; } }
    public static RaceInv CurrentInv = new RaceInv();

    public static void CheckForRaceInv(Action<bool> callback) { if (callback != null) callback(false); }
    public static void Login(Action callback, bool publish) { Debug.Log("Facebook: not available"); if (callback != null) callback(); }
    public static void Logout() { }
    public static void InviteFriendsToGame(Action<int> callback) { Debug.Log("Facebook: not available"); callback(-1); }
    public static void InviteFriendsToRace(Action<int, string> callback) { Debug.Log("Facebook: not available"); callback(0, ""); }
}
