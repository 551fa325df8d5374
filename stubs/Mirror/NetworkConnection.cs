// Stand-in for Mirror (networking): connections in one process. A server-side NetworkConnectionToClient delivers
// packed bytes to the host's local client or to a simulated remote client; the client's NetworkConnectionToServer
// delivers them to NetworkServer. Not the vendor's code.
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkConnection
    {
        public readonly int connectionId;
        public bool isAuthenticated;
        public bool isReady;
        public float lastMessageTime;
        public NetworkIdentity identity { get; internal set; }

        protected NetworkConnection(int connectionId) { this.connectionId = connectionId; lastMessageTime = Time.time; }

        public abstract string address { get; }

        /// <summary>
        /// The channel id is ignored, and the packed bytes are delivered to the receiving side
        /// within this same call, while Mirror hands them to its Transport on the given channel.
        /// </summary>
        public void Send<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage => SendBytes(MessagePacking.Pack(message));

        internal abstract void SendBytes(byte[] bytes);
        public abstract void Disconnect();

        public override string ToString() => "connection(" + connectionId + ")";
    }

    public class NetworkConnectionToClient : NetworkConnection
    {
        readonly string clientAddress;
        internal readonly HashSet<NetworkIdentity> owned = new HashSet<NetworkIdentity>();
        internal readonly SimulatedRemoteClient remote;

        internal NetworkConnectionToClient(int connectionId, string address, SimulatedRemoteClient remote) : base(connectionId)
        {
            clientAddress = address;
            this.remote = remote;
        }

        public override string address => clientAddress;
        internal bool IsLocal => connectionId == NetworkServer.LocalConnectionId && remote == null;

        internal override void SendBytes(byte[] bytes)
        {
            if (!NetworkServer.connections.ContainsKey(connectionId)) { Debug.LogWarning("Send on a disconnected " + this); return; }
            if (IsLocal)
            {
                if (!EngineHost.NetworkServerSilent) NetworkClient.OnDataReceived(bytes);
            }
            else remote.Receive(bytes);
        }

        public override void Disconnect() => NetworkServer.RemoveConnection(this);
    }

    public class NetworkConnectionToServer : NetworkConnection
    {
        internal NetworkConnectionToServer() : base(0) { }

        public override string address => "localhost";

        internal override void SendBytes(byte[] bytes)
        {
            var serverSide = NetworkServer.localConnection;
            if (!NetworkClient.isConnected || serverSide == null) { Debug.LogError("NetworkClient.Send: not connected to a server"); return; }
            NetworkServer.OnDataReceived(serverSide, bytes);
        }

        public override void Disconnect() => NetworkClient.Disconnect();
    }
}
