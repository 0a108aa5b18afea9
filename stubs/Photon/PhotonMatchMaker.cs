// Stand-in for the Photon match maker: offline, nothing to join; calls are logged.
using System;
using UnityEngine;

public class PhotonMatchMaker
{
    public static PhotonMatchMaker Instance = new PhotonMatchMaker();

    public void disconnectFromMatch() { Debug.Log("Photon: disconnectFromMatch"); }
    public void SetCustomMatchDetails(string roomName, bool isHost, int maxPlayers) { Debug.Log("Photon: SetCustomMatchDetails " + roomName + " " + isHost + " " + maxPlayers); }
    public void JoinRoomFromInvite(string roomName, Action onJoined) { Debug.Log("Photon: JoinRoomFromInvite " + roomName + " (not available)"); }
}
