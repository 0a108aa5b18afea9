// Stand-in for the Prime31 GameCenter and GameKit bindings: not available, not signed in, no peers; calls are logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameCenterBinding
{
    /// <summary>
    /// Always false here, so NetConnectionGameKit never starts a session; the Prime31 binding
    /// reports whether the device supports Game Center.
    /// </summary>
    public static bool isGameCenterAvailable() { return false; }
    public static bool isPlayerAuthenticated() { return false; }
    public static void authenticateLocalPlayer() { Debug.Log("GameCenter: authenticateLocalPlayer (not available)"); }
    public static void showLeaderboard(string leaderboardId) { Debug.Log("GameCenter: showLeaderboard " + leaderboardId + " (not available)"); }
    public static void showAchievements() { Debug.Log("GameCenter: showAchievements (not available)"); }
}

public enum GameKitSessionMode { Server, Client }

public static class GameKitBinding
{
    const string NotAvailable = "GameKit not available";

    public static void showPeerPicker(bool showOnlineOption) { Debug.Log("GameKit: showPeerPicker (not available)"); }
    public static void setSessionMode(GameKitSessionMode mode) { Debug.Log("GameKit: setSessionMode " + mode); }
    public static GameKitSessionMode currentSessionMode() { return GameKitSessionMode.Client; }
    public static string[] getConnectedPeers() { return new string[0]; }
    public static string sendData(string gameObject, string method, string param, bool reliable) { return NotAvailable; }
    public static string sendMessageToPeers(string[] peers, string gameObject, string method, string param, bool reliable) { return NotAvailable; }
    public static void invalidateSession() { Debug.Log("GameKit: invalidateSession"); }
    public static string displayNameForPeer(string peerId) { return peerId; }
    public static void setVoiceChatEnabled(bool enabled) { Debug.Log("GameKit: setVoiceChatEnabled (not available)"); }
}

public static class GameKitManager
{
    public static List<string> connectedPeers = new List<string>();
    public static bool isConnected() { return false; }

    public static event Action<string> peerConnected;
    public static event Action<string> peerDisconnected;
    public static event Action peerPickerCancelled;
    public static event Action<string> peerBecameAvailable;
    public static event Action<string> peerBecameUnavailable;
    public static event Action<string> receivedConnectionRequestFromPeer;
    public static event Action<string> peerConnectedForVoiceChat;
    public static event Action<string> peerDisconnectedFromVoiceChat;
}
