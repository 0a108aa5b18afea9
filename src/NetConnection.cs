using UnityEngine;

// A transport of NetService. It lives on its own object that survives scene loads, so a lobby's
// session carries on into the race.
[System.Serializable]
public abstract class NetConnection : MonoBehaviour
{
	public enum SessionMode { Server, Client, OnlineAutoMatch, OnlineInvite }

	public SessionMode sessionMode;

	public abstract bool StartSession(SessionMode mode);

	public abstract void CloseSession();

	public abstract void BlockIncomingConnections();

	public abstract bool IsConnected();

	public abstract bool IsServer();

	public abstract void SendMessageToOthers(MonoBehaviour target, string method, string data, bool reliable);
}
