/*
 * Declares two enums that name the panels of a multiplayer menu and the stages of a multiplayer
 * GUI; they carry no behavior.
 */
using UnityEngine;

[System.Serializable]
public enum MpPanel
{
    ChooseConnection,
    ChooseMatchMethod,
    Searching,
    MatchSettings,
    Connecting,
    ChooseInvite,
    Invites,
    Error,
    ConfigureOnline
}

[System.Serializable]
public enum MultiplayerGUIState
{
    EnterPlayerNameAndChooseNetworkMode,
    ChooseServerOrClientMode,
    SearchingForGame,
    Lobby,
    ShowNetworkNotAvailable
}
