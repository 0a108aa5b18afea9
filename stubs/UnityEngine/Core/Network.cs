// Stand-in for the engine's legacy networking, plain: a server initialises on this machine alone, connecting to another device fails as the engine reports it, an RPC to all or to the server reaches this peer's own scripts. No sockets.
using System.Linq;

namespace UnityEngine
{
    public static class Network
    {
        public static NetworkPeerType peerType { get; private set; } = NetworkPeerType.Disconnected;
        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
        public static NetworkPlayer player { get { return new NetworkPlayer { ipAddress = "127.0.0.1", guid = "local" }; } }

        static void Tell(string message, object arg = null)
        {
            foreach (MonoBehaviour b in Engine.Behaviours().ToList()) Engine.Call(b, message, arg, arg != null);
        }
        /// <summary>
        /// The connection count, port and NAT flag are ignored and no port is opened, where Unity
        /// listens on the given port.
        /// </summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            peerType = NetworkPeerType.Server;
            Tell("OnServerInitialized");
            return NetworkConnectionError.NoError;
        }
        public static NetworkConnectionError Connect(string IP, int remotePort)
        {
            Tell("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
            return NetworkConnectionError.NoError;
        }
        public static void Disconnect(int timeout = 200)
        {
            if (peerType == NetworkPeerType.Disconnected) return;
            bool server = isServer;
            peerType = NetworkPeerType.Disconnected;
            Tell("OnDisconnectedFromServer", server ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress { get; set; }
        public string guid { get; set; }
        public override string ToString() { return "0"; }
    }
    public struct NetworkViewID { }
    public enum NetworkPeerType { Disconnected, Server, Client }
    public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15 }
    public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
    public enum RPCMode { Server, Others, All, AllBuffered }

    public class NetworkView : Behaviour
    {
        public bool isMine { get { return true; } }
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            bool self = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer);
            // Only the first argument reaches the receiver and the rest are dropped, where Unity
            // passes every argument to the RPC method.
            if (self) Engine.Send(gameObject, name, args.Length > 0 ? args[0] : null, args.Length > 0);
        }
    }
}
