/*
 * Runs a Bluetooth session through the GameKit bindings. Where Bluetooth is available,
 * StartSession hooks the peer events and opens the peer picker; peer events are then passed on to
 * NetService, and CloseSession unhooks them and ends the session.
 */
using UnityEngine;

// Bluetooth sessions through GameKit: messages go to the object of the same name on the peers.
[System.Serializable]
public class NetConnectionGameKit : NetConnection
{
	/// <summary>
	/// A fresh 32-digit hex id for each component, used as this device's net id.
	/// </summary>
	public string localID = System.Guid.NewGuid().ToString("N");
	public bool server;
	public bool blocked;

	public static bool IsBluetoothAvailable()
	{
		return GameCenterBinding.isGameCenterAvailable();
	}

	public override bool StartSession(SessionMode mode)
	{
		if (!IsBluetoothAvailable())
			return false;
		server = mode == SessionMode.Server;
		GameKitManager.peerConnected += OnPeerConnected;
		GameKitManager.peerDisconnected += OnPeerDisconnected;
		GameKitBinding.setSessionMode(server ? GameKitSessionMode.Server : GameKitSessionMode.Client);
		GameKitBinding.showPeerPicker(true);
		if (server)
			NetService.ServerInitialized(localID);
		return true;
	}

	public override void CloseSession()
	{
		GameKitManager.peerConnected -= OnPeerConnected;
		GameKitManager.peerDisconnected -= OnPeerDisconnected;
		GameKitBinding.invalidateSession();
	}

	public override void BlockIncomingConnections()
	{
		blocked = true;
	}

	public override bool IsConnected()
	{
		// A host reports connected even before any peer joins.
		return server || GameKitManager.isConnected();
	}

	public override bool IsServer()
	{
		return server;
	}

	public override void SendMessageToOthers(MonoBehaviour target, string method, string data, bool reliable)
	{
		string error = GameKitBinding.sendData(target.gameObject.name, method, data, reliable);
		if (error.Length > 0)
			Debug.Log("NetConnectionGameKit: failed to send " + method + ": " + error);
	}

	public virtual void OnPeerConnected(string peerID)
	{
		// A client takes the peer's id as the server's id, while a blocked host ignores new peers.
		if (!server)
			NetService.ClientConnectedToServer(localID, peerID);
		else if (!blocked)
			NetService.ServerPlayerConnected(peerID);
	}

	public virtual void OnPeerDisconnected(string peerID)
	{
		if (server)
			NetService.ServerPlayerDisconnected(peerID);
		else
			NetService.DisconnectedFromServer();
	}
}
