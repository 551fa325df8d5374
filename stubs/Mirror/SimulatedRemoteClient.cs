// Stand-in for Mirror (networking), host side only (not part of Mirror's surface): a simulated REMOTE client
// attached to the running server. It sends messages that reach the server's handlers with its connection, keeps
// every message the server sends it (decodable by type) and can disconnect. EngineHost.NetworkServerSilent drops
// what the server sends to the host's local client. Not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;

namespace Mirror
{
    public class SimulatedRemoteClient
    {
        readonly List<byte[]> received = new List<byte[]>();

        public NetworkConnectionToClient connection { get; }
        public bool isConnected { get; private set; }

        SimulatedRemoteClient(string address)
        {
            isConnected = true;
            connection = NetworkServer.AddConnection(address, this);
        }

        // Attaches a new remote client to the active server (OnServerConnect runs).
        public static SimulatedRemoteClient Connect(string address = "remote") => new SimulatedRemoteClient(address);

        public void Send<T>(T message) where T : struct, NetworkMessage
        {
            if (!isConnected) throw new InvalidOperationException("SimulatedRemoteClient is disconnected.");
            NetworkServer.OnDataReceived(connection, MessagePacking.Pack(message));
        }

        // Every received message of type T, decoded through Reader<T>, oldest first.
        public List<T> ReceivedOf<T>() where T : struct, NetworkMessage
        {
            var list = new List<T>();
            foreach (var bytes in received)
            {
                var reader = new NetworkReader(bytes);
                if (reader.ReadInt() == NetworkMessageId<T>.Id) list.Add(MessagePacking.Unpack<T>(reader));
            }
            return list;
        }

        // Drops the connection; the server's OnServerDisconnect runs.
        public void Disconnect() => NetworkServer.RemoveConnection(connection);

        internal void Receive(byte[] bytes) { if (isConnected) received.Add(bytes); }
        internal void OnDisconnected() => isConnected = false;
    }
}

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // While true, nothing the server sends reaches the host's local client (a silent server).
        public static bool NetworkServerSilent;

        public static SimulatedRemoteClient ConnectRemoteClient(string address = "remote") => SimulatedRemoteClient.Connect(address);
    }
}
