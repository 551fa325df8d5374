// Stand-in for Mirror (networking): NetworkClient as the host's local client in the same process. Every message
// it receives comes through the byte buffer to the handler registered for its type and refreshes
// connection.lastMessageTime; SpawnMessage runs the objects' client callbacks. A ping goes to the server every
// 2 s of simulated time, as Mirror's does. Not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public static class NetworkClient
    {
        static readonly Dictionary<int, (Type type, Action<NetworkReader> handler)> handlers = new Dictionary<int, (Type, Action<NetworkReader>)>();
        const float PingInterval = 2f;
        static float lastPingTime;

        public static bool active { get; private set; }
        public static bool isConnected { get; private set; }
        public static bool ready { get; private set; }
        public static NetworkConnection connection { get; private set; }
        public static NetworkIdentity localPlayer { get; internal set; }
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        public static event Action OnConnectedEvent;
        public static event Action OnDisconnectedEvent;

        static NetworkClient()
        {
            NetworkServer.EnsureHooks();
            EngineHost.FrameUpdate += SendPing;
        }

        internal static void ResetStatics()
        {
            handlers.Clear(); spawned.Clear();
            active = false; isConnected = false; ready = false;
            connection = null; localPlayer = null;
            OnConnectedEvent = null; OnDisconnectedEvent = null;
        }

        // ---- handlers ----
        public static void RegisterHandler<T>(Action<T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage =>
            handlers[NetworkMessageId<T>.Id] = (typeof(T), reader => handler(MessagePacking.Unpack<T>(reader)));
        public static bool UnregisterHandler<T>() where T : struct, NetworkMessage => handlers.Remove(NetworkMessageId<T>.Id);

        static void RegisterSystemHandlers()
        {
            RegisterHandler<ObjectSpawnStartedMessage>(msg => { });
            RegisterHandler<ObjectSpawnFinishedMessage>(msg => { });
            RegisterHandler<SpawnMessage>(OnSpawn);
            RegisterHandler<ObjectDestroyMessage>(msg => { if (spawned.TryGetValue(msg.netId, out var identity)) ForgetSpawned(identity); });
            RegisterHandler<ObjectHideMessage>(msg => { if (spawned.TryGetValue(msg.netId, out var identity)) ForgetSpawned(identity); });
            RegisterHandler<ChangeOwnerMessage>(OnChangeOwner);
            RegisterHandler<NotReadyMessage>(msg => ready = false);
            RegisterHandler<NetworkPongMessage>(msg => { });
            // Rpc messages are received and dropped here, whereas Mirror's client invokes the
            // target behaviour's Rpc method. The pong handler likewise does nothing, where Mirror
            // uses the pong to update its round-trip time.
            RegisterHandler<RpcMessage>(msg => { });
            RegisterHandler<EntityStateMessage>(msg => { });
            RegisterHandler<SceneMessage>(msg => { });
        }

        // ---- connecting (only to a server in this process) ----
        public static void ConnectHost()
        {
            if (!NetworkServer.active) throw new InvalidOperationException("ConnectHost needs an active NetworkServer in this process.");
            if (active) return;
            RegisterSystemHandlers();
            active = true;
            connection = new NetworkConnectionToServer { isAuthenticated = true };
        }

        // Completes the host connection: the server sees its local connection, then the client is connected.
        public static void ConnectLocalServer()
        {
            if (!active || isConnected) return;
            isConnected = true;
            connection.lastMessageTime = Time.time;
            lastPingTime = Time.time;
            NetworkServer.AddConnection("localhost", null);
            if (OnConnectedEvent != null) OnConnectedEvent();
        }

        public static void Connect(string address)
        {
            if (NetworkServer.active) { ConnectHost(); ConnectLocalServer(); return; }
            // Mirror would start connecting to the address through its Transport, but this stub
            // makes no attempt. Disconnect then runs at once on the inactive connection, so
            // OnDisconnectedEvent fires and OnConnectedEvent never does.
            Debug.LogWarning("NetworkClient.Connect(" + address + "): no server runs in this process; the connection fails.");
            active = true;
            connection = new NetworkConnectionToServer();
            Disconnect();
        }

        public static void Disconnect()
        {
            if (!active && !isConnected) return;
            bool wasConnected = isConnected;
            isConnected = false;
            ready = false;
            var serverSide = NetworkServer.localConnection;
            if (wasConnected && serverSide != null) NetworkServer.RemoveConnection(serverSide);
            ClientCleanup();
        }

        internal static void OnServerDisconnected()
        {
            if (!isConnected) return;
            isConnected = false;
            ready = false;
            ClientCleanup();
        }

        static void ClientCleanup()
        {
            foreach (var identity in spawned.Values.ToArray()) if (identity != null) ForgetSpawned(identity);
            spawned.Clear();
            localPlayer = null;
            active = false;
            if (OnDisconnectedEvent != null) OnDisconnectedEvent();
        }

        public static void Shutdown()
        {
            if (isConnected) Disconnect();
            handlers.Clear();
            spawned.Clear();
            active = false; isConnected = false; ready = false;
            connection = null; localPlayer = null;
            OnConnectedEvent = null; OnDisconnectedEvent = null;
        }

        // ---- sending / readiness ----
        public static void Send<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            if (connection == null || !isConnected) { Debug.LogError("NetworkClient.Send: not connected to a server"); return; }
            connection.Send(message, channelId);
        }

        public static bool Ready()
        {
            if (ready) { Debug.LogError("NetworkClient is already ready. It shouldn't be called twice."); return false; }
            if (connection == null || !isConnected) { Debug.LogError("Ready() called with an invalid connection object"); return false; }
            ready = true;
            connection.isReady = true;
            connection.Send(new ReadyMessage());
            return true;
        }

        public static bool AddPlayer()
        {
            if (connection == null || !isConnected) { Debug.LogError("AddPlayer: not connected"); return false; }
            if (!ready) { Debug.LogError("AddPlayer: the client is not ready"); return false; }
            if (localPlayer != null) { Debug.LogError("AddPlayer: a local player already exists"); return false; }
            connection.Send(new AddPlayerMessage());
            return true;
        }

        // ---- receiving ----
        internal static void OnDataReceived(byte[] bytes)
        {
            if (!isConnected || connection == null) return;
            connection.lastMessageTime = Time.time;
            var reader = new NetworkReader(bytes);
            int id = reader.ReadInt();
            if (!handlers.TryGetValue(id, out var entry)) { Debug.LogWarning("NetworkClient: no handler for message id " + id); return; }
            try { entry.handler(reader); }
            catch (Exception e) { EngineHost.ReportException(e); }
        }

        static void SendPing()
        {
            if (!isConnected || connection == null || Time.time - lastPingTime < PingInterval) return;
            lastPingTime = Time.time;
            Send(new NetworkPingMessage { clientTime = Time.timeAsDouble });
        }

        // Host mode: the server's object itself is the client's object.
        static void OnSpawn(SpawnMessage msg)
        {
            var identity = NetworkServer.spawned.TryGetValue(msg.netId, out var found) ? found : null;
            if (identity == null) { Debug.LogWarning("Spawn: no object with netId " + msg.netId + " in this process"); return; }
            spawned[msg.netId] = identity;
            identity.connectionToServer = msg.isOwner ? connection : null;
            if (msg.isLocalPlayer)
            {
                if (localPlayer != null && localPlayer != identity) localPlayer.ClearLocalPlayer();
                localPlayer = identity;
                connection.identity = identity;
            }
            identity.StartClientCallbacks(msg.isOwner, msg.isLocalPlayer);
        }

        static void OnChangeOwner(ChangeOwnerMessage msg)
        {
            if (!spawned.TryGetValue(msg.netId, out var identity) || identity == null) return;
            if (msg.isLocalPlayer)
            {
                if (localPlayer != null && localPlayer != identity) localPlayer.ClearLocalPlayer();
                localPlayer = identity;
                connection.identity = identity;
            }
            identity.connectionToServer = msg.isOwner ? connection : null;
            identity.StartClientCallbacks(msg.isOwner, msg.isLocalPlayer);
        }

        internal static void ForgetSpawned(NetworkIdentity identity)
        {
            if (identity.netId != 0 && spawned.TryGetValue(identity.netId, out var known) && known == identity) spawned.Remove(identity.netId);
            if (localPlayer == identity) { localPlayer = null; if (connection != null) connection.identity = null; }
            identity.StopClientCallbacks();
        }
    }
}
