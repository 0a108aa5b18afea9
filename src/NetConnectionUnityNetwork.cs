using UnityEngine;

// The engine's legacy networking: one device hosts, the others join it by address.
[System.Serializable]
public class NetConnectionUnityNetwork : NetConnection
{
	public int port = 25000;
	public int maxConnections = 3;
	public string hostAddress = "127.0.0.1";
	public float retryTime = 5;
	public bool searching;
	public bool blocked;

	public static bool IsLocalWifiAvailable()
	{
		return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public override bool StartSession(SessionMode mode)
	{
		if (mode == SessionMode.Server)
			return Network.InitializeServer(maxConnections, port, false) == NetworkConnectionError.NoError;
		if (mode == SessionMode.Client)
		{
			searching = true;
			return Network.Connect(hostAddress, port) == NetworkConnectionError.NoError;
		}
		// Online matches need the facilitator's match maker to hand over a host.
		Debug.Log("NetConnectionUnityNetwork: no online match to join");
		return false;
	}

	public override void CloseSession()
	{
		searching = false;
		CancelInvoke();
		Network.Disconnect();
	}

	public override void BlockIncomingConnections()
	{
		blocked = true;
	}

	public override bool IsConnected()
	{
		return Network.peerType == NetworkPeerType.Server || Network.peerType == NetworkPeerType.Client;
	}

	public override bool IsServer()
	{
		return Network.isServer;
	}

	public override void SendMessageToOthers(MonoBehaviour target, string method, string data, bool reliable)
	{
		// Only objects with a NetworkView exist on the other devices.
		NetworkView view = target.networkView;
		if (view != null)
			view.RPC(method, RPCMode.Others, data);
	}

	public virtual void RetryConnect()
	{
		if (searching)
			Network.Connect(hostAddress, port);
	}

	// A closed session's object hears the engine's messages until it is gone; only the running one
	// reports them.
	public virtual void OnServerInitialized()
	{
		if (NetService.connection == this)
			NetService.ServerInitialized(Network.player.ipAddress);
	}

	public virtual void OnPlayerConnected(NetworkPlayer player)
	{
		if (NetService.connection != this)
			return;
		if (blocked)
		{
			Debug.Log("NetConnectionUnityNetwork: the race has started, " + player.ipAddress + " is not let in");
			return;
		}
		NetService.ServerPlayerConnected(player.ipAddress);
	}

	public virtual void OnPlayerDisconnected(NetworkPlayer player)
	{
		if (NetService.connection == this)
			NetService.ServerPlayerDisconnected(player.ipAddress);
	}

	public virtual void OnConnectedToServer()
	{
		searching = false;
		if (NetService.connection == this)
			NetService.ClientConnectedToServer(Network.player.ipAddress, hostAddress);
	}

	// A client keeps searching for the host until it is found or the session is closed; the
	// searching panel says that none was found so far.
	public virtual void OnFailedToConnect(NetworkConnectionError error)
	{
		Debug.Log("NetConnectionUnityNetwork: could not connect to " + hostAddress + ": " + error);
		if (!searching)
			return;
		MMRGameCenterFacilitator.CustomLoadingString = "No game found, searching";
		Invoke("RetryConnect", retryTime);
	}

	public virtual void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		if (NetService.connection == this)
			NetService.DisconnectedFromServer();
	}
}
