// Stand-in for Mirror (networking): NetworkManager (singleton MonoBehaviour) starting/stopping host, server and
// client in one process and calling its virtual callbacks in Mirror's order; Transport as a plain holder.
// Not the vendor's code.
using System;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public enum NetworkManagerMode { Offline, ServerOnly, ClientOnly, Host }

    public abstract class Transport : MonoBehaviour
    {
        public static Transport activeTransport;
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public bool dontDestroyOnLoad = true;
        public string networkAddress = "localhost";
        public int maxConnections = 100;
        public Transport transport;
        public GameObject playerPrefab;
        // Off here: the game creates its players through its own message (the scene's setting is not known).
        public bool autoCreatePlayer;

        public NetworkManagerMode mode { get; private set; }

        bool stoppingClient;

        public virtual void Awake()
        {
            if (singleton != null && singleton != this && dontDestroyOnLoad)
            {
                Debug.LogWarning("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will be destroyed.");
                Destroy(gameObject);
                return;
            }
            singleton = this;
            if (dontDestroyOnLoad)
            {
                transform.SetParent(null);
                DontDestroyOnLoad(gameObject);
            }
            if (transport == null) transport = GetComponent<Transport>();
            Transport.activeTransport = transport;
        }

        public virtual void OnDestroy()
        {
            if (singleton == this) singleton = null;
        }

        // ---- start ----
        public void StartServer()
        {
            if (NetworkServer.active) { Debug.LogWarning("Server already started."); return; }
            mode = NetworkManagerMode.ServerOnly;
            SetupServer();
            // Spawns scene objects straight away in every case. Mirror's StartServer first
            // switches to the online scene when one is set, and spawns only after that scene has
            // loaded. This stub has no online or offline scene.
            NetworkServer.SpawnObjects();
        }

        public void StartHost()
        {
            if (NetworkServer.active || NetworkClient.active) { Debug.LogWarning("Server or Client already started."); return; }
            mode = NetworkManagerMode.Host;
            SetupServer();
            OnStartHost();
            NetworkServer.SpawnObjects();
            StartHostClient();
        }

        // With a server running in this process the client joins it as the host's local client.
        public void StartClient()
        {
            if (NetworkClient.active) { Debug.LogWarning("Client already started."); return; }
            if (NetworkServer.active)
            {
                mode = NetworkManagerMode.Host;
                StartHostClient();
                return;
            }
            mode = NetworkManagerMode.ClientOnly;
            RegisterClientEvents();
            OnStartClient();
            NetworkClient.Connect(networkAddress);
        }

        void SetupServer()
        {
            NetworkServer.Listen(maxConnections);
            NetworkServer.OnConnectedEvent += conn => OnServerConnect(conn);
            NetworkServer.OnDisconnectedEvent += conn => OnServerDisconnect(conn);
            NetworkServer.RegisterHandler<ReadyMessage>((NetworkConnectionToClient conn, ReadyMessage msg) => OnServerReady(conn));
            NetworkServer.RegisterHandler<AddPlayerMessage>((NetworkConnectionToClient conn, AddPlayerMessage msg) => OnServerAddPlayer(conn));
            OnStartServer();
        }

        void StartHostClient()
        {
            NetworkClient.ConnectHost();
            RegisterClientEvents();
            OnStartClient();
            NetworkClient.ConnectLocalServer();
        }

        void RegisterClientEvents()
        {
            NetworkClient.OnConnectedEvent += OnClientConnect;
            NetworkClient.OnDisconnectedEvent += () => { if (mode != NetworkManagerMode.ServerOnly && mode != NetworkManagerMode.Offline) OnClientDisconnect(); };
        }

        // ---- stop ----
        public void StopHost()
        {
            OnStopHost();
            StopClient();
            StopServer();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            mode = NetworkClient.active ? NetworkManagerMode.ClientOnly : NetworkManagerMode.Offline;
        }

        public void StopClient()
        {
            if (mode == NetworkManagerMode.Offline || mode == NetworkManagerMode.ServerOnly || stoppingClient) return;
            stoppingClient = true;
            try
            {
                NetworkClient.Disconnect();
                OnStopClient();
                NetworkClient.Shutdown();
                mode = NetworkServer.active ? NetworkManagerMode.ServerOnly : NetworkManagerMode.Offline;
            }
            finally { stoppingClient = false; }
        }

        // ---- server callbacks ----
        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
        public virtual void OnServerConnect(NetworkConnectionToClient conn) { }
        public virtual void OnServerDisconnect(NetworkConnectionToClient conn) => NetworkServer.DestroyPlayerForConnection(conn);
        public virtual void OnServerReady(NetworkConnectionToClient conn) => NetworkServer.SetClientReady(conn);

        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            if (playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
            // Instantiates the player at the prefab's own position. Mirror's default uses
            // GetStartPosition to place it at a registered start position when one exists.
            var player = Instantiate(playerPrefab);
            player.name = playerPrefab.name + " [connId=" + conn.connectionId + "]";
            NetworkServer.AddPlayerForConnection(conn, player);
        }

        // ---- client callbacks ----
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }

        public virtual void OnClientConnect()
        {
            OnClientConnect(NetworkClient.connection);
        }

        [Obsolete("Remove the NetworkConnection parameter in your override and use NetworkClient.connection instead.")]
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            // Always runs Ready and AddPlayer. Mirror's default skips both while clientLoadedScene
            // is set and leaves them to OnClientSceneChanged. This stub has no scene changes, so
            // that case never arises.
            if (!NetworkClient.ready) NetworkClient.Ready();
            if (autoCreatePlayer) NetworkClient.AddPlayer();
        }

        // Called when the client's connection ends (also during StopClient); the default stops the client.
        public virtual void OnClientDisconnect()
        {
            if (!stoppingClient) StopClient();
        }
    }
}
