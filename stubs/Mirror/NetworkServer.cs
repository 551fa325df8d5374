// Stand-in for Mirror (networking): NetworkServer in one process. Handlers are registered per message type and
// receive what a connection really sent through the byte buffer; spawning assigns netIds, sets the identity's flags
// and tells ready clients with SpawnMessage. Not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    public static class NetworkServer
    {
        internal const int LocalConnectionId = 0;
        static readonly Dictionary<int, (Type type, Action<NetworkConnectionToClient, NetworkReader> handler)> handlers = new Dictionary<int, (Type, Action<NetworkConnectionToClient, NetworkReader>)>();
        static uint nextNetId = 1;
        static int nextConnectionId = 1;
        static ulong nextSceneId = 1;

        public static bool active { get; private set; }
        public static int maxConnections = 100;
        public static NetworkConnectionToClient localConnection { get; private set; }
        public static readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        public static event Action<NetworkConnectionToClient> OnConnectedEvent;
        public static event Action<NetworkConnectionToClient> OnDisconnectedEvent;

        static NetworkServer() { EngineHost.Resetting += ResetStatics; }
        internal static void EnsureHooks() { }

        internal static void ResetStatics()
        {
            active = false;
            handlers.Clear(); connections.Clear(); spawned.Clear();
            localConnection = null;
            nextNetId = 1; nextConnectionId = 1; nextSceneId = 1;
            OnConnectedEvent = null; OnDisconnectedEvent = null;
            SceneManager.sceneLoaded -= OnSceneLoaded;
            NetworkClient.ResetStatics();
            NetworkManager.singleton = null;
            Transport.activeTransport = null;
            EngineHost.NetworkServerSilent = false;
        }

        public static void Listen(int maxConns)
        {
            maxConnections = maxConns;
            if (active) return;
            active = true;
            RegisterHandler<ReadyMessage>((NetworkConnectionToClient conn, ReadyMessage msg) => SetClientReady(conn));
            RegisterHandler<NetworkPingMessage>((NetworkConnectionToClient conn, NetworkPingMessage msg) => conn.Send(new NetworkPongMessage { clientTime = msg.clientTime, serverTime = Time.timeAsDouble }), false);
            // Commands are received and dropped, because this handler ignores the message.
            // Mirror's server finds the target object and invokes the command on it.
            RegisterHandler<CommandMessage>((NetworkConnectionToClient conn, CommandMessage msg) => { }, true);
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        public static void Shutdown()
        {
            if (!active) return;
            DisconnectAll();
            foreach (var identity in spawned.Values.ToArray())
            {
                identity.StopServerCallbacks();
                if (identity == null) continue;
                if (identity.sceneId == 0) UnityEngine.Object.Destroy(identity.gameObject);
                identity.ResetState();
            }
            spawned.Clear();
            handlers.Clear();
            active = false;
            localConnection = null;
            OnConnectedEvent = null; OnDisconnectedEvent = null;
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        /// <summary>
        /// Spawning on every scene load is this stub's own hook. Mirror's NetworkServer does not
        /// watch sceneLoaded; NetworkManager calls SpawnObjects after a server scene change.
        /// </summary>
        static void OnSceneLoaded(Scene scene, LoadSceneMode mode) { if (active) SpawnObjects(); }

        // ---- handlers ----
        public static void RegisterHandler<T>(Action<NetworkConnection, T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage =>
            Register<T>((conn, msg) => handler(conn, msg), requireAuthentication);
        public static void RegisterHandler<T>(Action<NetworkConnectionToClient, T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage =>
            Register(handler, requireAuthentication);

        static void Register<T>(Action<NetworkConnectionToClient, T> handler, bool requireAuthentication) where T : struct, NetworkMessage
        {
            handlers[NetworkMessageId<T>.Id] = (typeof(T), (conn, reader) =>
            {
                if (requireAuthentication && !conn.isAuthenticated)
                {
                    Debug.LogWarning("Disconnecting " + conn + ": unauthenticated " + typeof(T).Name);
                    conn.Disconnect();
                    return;
                }
                handler(conn, MessagePacking.Unpack<T>(reader));
            });
        }

        internal static void OnDataReceived(NetworkConnectionToClient conn, byte[] bytes)
        {
            if (!active || !connections.ContainsKey(conn.connectionId)) return;
            conn.lastMessageTime = Time.time;
            var reader = new NetworkReader(bytes);
            int id = reader.ReadInt();
            if (!handlers.TryGetValue(id, out var entry)) { Debug.LogWarning("NetworkServer: no handler for message id " + id + " from " + conn); return; }
            try { entry.handler(conn, reader); }
            catch (Exception e) { EngineHost.ReportException(e); }
        }

        // ---- connections ----
        internal static NetworkConnectionToClient AddConnection(string address, SimulatedRemoteClient remote)
        {
            if (!active) throw new InvalidOperationException("NetworkServer is not active: start a server or host first.");
            // Listen stores maxConnections, but nothing here checks it, so any number of
            // connections is accepted. Mirror disconnects a new connection once that count is
            // reached. Each connection is also marked authenticated at once, with no authenticator
            // involved.
            var conn = new NetworkConnectionToClient(remote == null ? LocalConnectionId : nextConnectionId++, address, remote) { isAuthenticated = true };
            if (remote == null) localConnection = conn;
            connections[conn.connectionId] = conn;
            if (OnConnectedEvent != null) OnConnectedEvent(conn);
            return conn;
        }

        internal static void RemoveConnection(NetworkConnectionToClient conn)
        {
            if (conn == null || !connections.TryGetValue(conn.connectionId, out var known) || known != conn) return;
            connections.Remove(conn.connectionId);
            if (OnDisconnectedEvent != null) OnDisconnectedEvent(conn);
            else DestroyPlayerForConnection(conn);
            conn.isReady = false;
            if (conn == localConnection)
            {
                localConnection = null;
                NetworkClient.OnServerDisconnected();
            }
            conn.remote?.OnDisconnected();
        }

        public static void DisconnectAll()
        {
            foreach (var conn in connections.Values.ToArray()) conn.Disconnect();
        }

        public static void SendToAll<T>(T message, int channelId = Channels.Reliable, bool sendToReadyOnly = false) where T : struct, NetworkMessage
        {
            if (!active) { Debug.LogWarning("Can not send using NetworkServer.SendToAll<T>(T msg) because NetworkServer is not active"); return; }
            foreach (var conn in connections.Values.ToArray())
                if (!sendToReadyOnly || conn.isReady) conn.Send(message, channelId);
        }

        public static void SetClientReady(NetworkConnectionToClient conn)
        {
            if (conn.isReady) return;
            conn.isReady = true;
            conn.Send(new ObjectSpawnStartedMessage());
            foreach (var identity in spawned.Values.ToArray())
                if (identity != null && identity.gameObject.activeSelf) SendSpawnMessage(identity, conn);
            conn.Send(new ObjectSpawnFinishedMessage());
        }

        // ---- players ----
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player)
        {
            var connection = conn as NetworkConnectionToClient;
            var identity = player != null ? player.GetComponent<NetworkIdentity>() : null;
            if (connection == null || identity == null)
            {
                Debug.LogWarning("AddPlayer: playerGameObject has no NetworkIdentity (or the connection is not a server connection): " + player);
                return false;
            }
            if (connection.identity != null)
            {
                Debug.Log("AddPlayer: player object already exists for " + connection);
                return false;
            }
            connection.identity = identity;
            identity.SetOwner(connection);
            SetClientReady(connection);
            Spawn(identity, connection);
            return true;
        }

        public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, bool keepAuthority = false)
        {
            var connection = conn as NetworkConnectionToClient;
            var identity = player != null ? player.GetComponent<NetworkIdentity>() : null;
            if (connection == null || identity == null)
            {
                Debug.LogError("ReplacePlayer: playerGameObject has no NetworkIdentity (or the connection is not a server connection): " + player);
                return false;
            }
            if (identity.connectionToClient != null && identity.connectionToClient != connection)
            {
                Debug.LogError("Cannot replace player for " + connection + " because the new object is owned by " + identity.connectionToClient);
                return false;
            }
            var previous = connection.identity;
            if (previous == identity) return true;
            connection.identity = identity;
            identity.SetOwner(connection);
            if (previous != null)
            {
                previous.LosePlayer(connection);
                if (!keepAuthority) previous.RemoveOwner();
            }
            if (!spawned.ContainsValue(identity)) Spawn(identity, connection);
            else SendToObservers(identity, c => new ChangeOwnerMessage { netId = identity.netId, isOwner = c == connection, isLocalPlayer = c == connection });
            return true;
        }

        public static void DestroyPlayerForConnection(NetworkConnectionToClient conn)
        {
            foreach (var identity in conn.owned.ToArray()) if (identity != null) Destroy(identity.gameObject);
            if (conn.identity != null) Destroy(conn.identity.gameObject);
            conn.owned.Clear();
            conn.identity = null;
        }

        static void Spawn(NetworkIdentity identity, NetworkConnectionToClient owner)
        {
            if (!active) { Debug.LogError("SpawnObject for " + identity.name + ", NetworkServer is not active. Cannot spawn objects without an active server."); return; }
            if (identity.netId != 0 && spawned.TryGetValue(identity.netId, out var existing) && existing == identity) return;
            identity.ResetState(keepOwner: true);
            identity.netId = nextNetId++;
            spawned[identity.netId] = identity;
            if (owner != null) identity.SetOwner(owner);
            identity.isServer = true;
            identity.StartServerCallbacks();
            foreach (var conn in connections.Values.ToArray())
                if (conn.isReady) SendSpawnMessage(identity, conn);
        }

        // Spawns the scene's NetworkIdentity objects (active ones not yet spawned) as scene objects.
        public static bool SpawnObjects()
        {
            if (!active) return false;
            foreach (var identity in UnityEngine.Object.FindObjectsOfType<NetworkIdentity>())
            {
                if (identity.netId != 0 && spawned.ContainsKey(identity.netId)) continue;
                // An identity without a sceneId gets the next number from a counter and is spawned
                // as a scene object. Mirror uses sceneIds assigned in the editor and spawns only
                // objects that already have one. FindObjectsOfType returns only active objects, so
                // inactive scene objects are not spawned here.
                if (identity.sceneId == 0) identity.sceneId = nextSceneId++;
                Spawn(identity, null);
            }
            return true;
        }

        public static void Destroy(GameObject obj)
        {
            var identity = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (identity == null) { Debug.LogError("NetworkServer.Destroy: " + obj + " has no NetworkIdentity"); return; }
            Despawn(identity);
            UnityEngine.Object.Destroy(obj);
        }

        // Stop callbacks, observers told, ownership cleared; the object itself stays (Destroy removes it).
        internal static void Despawn(NetworkIdentity identity)
        {
            if (identity.netId == 0 || !spawned.TryGetValue(identity.netId, out var known) || known != identity) return;
            if (active) SendToObservers(identity, c => new ObjectDestroyMessage { netId = identity.netId });
            NetworkClient.ForgetSpawned(identity);
            identity.StopServerCallbacks();
            spawned.Remove(identity.netId);
            var owner = identity.connectionToClient;
            if (owner != null)
            {
                owner.owned.Remove(identity);
                if (owner.identity == identity) owner.identity = null;
            }
        }

        /// <summary>
        /// Sends to every ready connection. Mirror sends only to the identity's observers, as
        /// chosen by interest management.
        /// </summary>
        static void SendToObservers<T>(NetworkIdentity identity, Func<NetworkConnectionToClient, T> make) where T : struct, NetworkMessage
        {
            foreach (var conn in connections.Values.ToArray())
                if (conn.isReady) conn.Send(make(conn));
        }

        /// <summary>
        /// The SpawnMessage payload is always empty, so no component state reaches the client at
        /// spawn. Mirror serializes the object's NetworkBehaviours into it.
        /// </summary>
        static void SendSpawnMessage(NetworkIdentity identity, NetworkConnectionToClient conn)
        {
            var t = identity.transform;
            conn.Send(new SpawnMessage
            {
                netId = identity.netId,
                isLocalPlayer = conn.identity == identity,
                isOwner = identity.connectionToClient == conn,
                sceneId = identity.sceneId,
                assetId = identity.assetId,
                position = t.localPosition,
                rotation = t.localRotation,
                scale = t.localScale,
                payload = new ArraySegment<byte>(Array.Empty<byte>())
            });
        }

        internal static NetworkIdentity FindSpawned(uint netId)
        {
            if (netId == 0) return null;
            if (spawned.TryGetValue(netId, out var identity) && identity != null) return identity;
            if (NetworkClient.spawned.TryGetValue(netId, out identity) && identity != null) return identity;
            return null;
        }
    }
}
