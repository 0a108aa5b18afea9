/*
 * Front for the networking. StartSession picks a transport and a connectionMode from the requested
 * mode and puts the transport on a new object that survives scene loads. The transport then calls
 * back into the methods at the end, which record netID and serverNetID and raise the matching
 * events. Only one session runs at a time, because starting a new one closes the last.
 */
using System;
using UnityEngine;

public static class NetService
{
	public enum ConnectionMode { LocalNetwork, Bluetooth, OnlineAutoMatch, OnlineInvite, MasterServer, MMRGameCenter, PeerToPeer, StateServer }

	public static string netID = string.Empty;
	public static string serverNetID = string.Empty;
	// The kind of session running: local network play is kept in step by NetworkRigidbody
	// (StateServer), Bluetooth by NetCarSync messages (PeerToPeer), online play through the
	// facilitator (MMRGameCenter).
	public static ConnectionMode connectionMode = ConnectionMode.LocalNetwork;
	public static NetConnection connection;

	public static event Action eventServerInitialized;
	public static event Action<string> eventServerPlayerConnected;
	public static event Action<string> eventServerPlayerDisconnected;
	public static event Action<string> eventClientConnectedToServer;
	public static event Action eventDisconnectedFromServer;

	public static bool isConnected
	{
		// isConnected and isServer are false while no transport is held.
		get { return connection != null && connection.IsConnected(); }
	}

	public static bool isServer
	{
		get { return connection != null && connection.IsServer(); }
	}

	public static bool StartSession(ConnectionMode mode, NetConnection.SessionMode sessionMode)
	{
		CloseSession();
		// Bluetooth uses GameKit with PeerToPeer, and the two online modes keep the legacy
		// transport but mark the session MMRGameCenter. Every other mode becomes StateServer.
		Type transport = typeof(NetConnectionUnityNetwork);
		if (mode == ConnectionMode.Bluetooth)
		{
			transport = typeof(NetConnectionGameKit);
			connectionMode = ConnectionMode.PeerToPeer;
		}
		else if (mode == ConnectionMode.OnlineAutoMatch || mode == ConnectionMode.OnlineInvite)
			connectionMode = ConnectionMode.MMRGameCenter;
		else
			connectionMode = ConnectionMode.StateServer;

		GameObject holder = new GameObject("NetConnection");
		UnityEngine.Object.DontDestroyOnLoad(holder);
		connection = (NetConnection)holder.AddComponent(transport);
		connection.sessionMode = sessionMode;
		Debug.Log("NetService.StartSession " + mode + " as " + sessionMode);
		if (connection.StartSession(sessionMode))
			return true;
		// A transport that fails to start is closed and its object destroyed, leaving connection
		// null.
		CloseSession();
		return false;
	}

	public static void CloseSession()
	{
		if (connection == null)
			return;
		// Cleared first, so the transport's own disconnect messages are not reported back.
		NetConnection closing = connection;
		connection = null;
		Debug.Log("NetService.CloseSession");
		closing.CloseSession();
		// The holder object was made for this transport alone, so destroying it removes the
		// transport too.
		UnityEngine.Object.Destroy(closing.gameObject);
		netID = string.Empty;
		serverNetID = string.Empty;
	}

	public static void BlockIncomingConnections()
	{
		if (connection != null)
			connection.BlockIncomingConnections();
	}

	public static void SendMessageToOthers(MonoBehaviour target, string method, string data, bool reliable)
	{
		// Without a running connection the message is dropped.
		if (isConnected)
			connection.SendMessageToOthers(target, method, data, reliable);
	}

	// Reaches this peer at once, connected or not, and the others over the session.
	public static void BroadcastMessageToEveryone(MonoBehaviour target, string method, string data, bool reliable)
	{
		SendMessageToOthers(target, method, data, reliable);
		target.SendMessage(method, data);
	}

	// Called by the transports.
	public static void ServerInitialized(string localID)
	{
		netID = localID;
		// The host is its own server, so both ids are the same.
		serverNetID = localID;
		eventServerInitialized?.Invoke();
	}

	public static void ServerPlayerConnected(string clientID)
	{
		eventServerPlayerConnected?.Invoke(clientID);
	}

	public static void ServerPlayerDisconnected(string clientID)
	{
		eventServerPlayerDisconnected?.Invoke(clientID);
	}

	public static void ClientConnectedToServer(string localID, string serverID)
	{
		netID = localID;
		serverNetID = serverID;
		eventClientConnectedToServer?.Invoke(serverID);
	}

	public static void DisconnectedFromServer()
	{
		// Closing before the event means handlers already see isConnected false and empty ids.
		CloseSession();
		eventDisconnectedFromServer?.Invoke();
	}
}
