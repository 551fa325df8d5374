using Mirror;
using PlayFab;
using PlayFab.Json;
using PlayFab.MultiplayerAgent.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    /// <summary>
    /// This is a authoritative server Network Manager, designed specifically for
    /// Playfab hosted VMs or DIYs
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("Network/NetworkManagerPlayfab")]
    [HelpURL("https://mirror-networking.gitbook.io/docs/components/network-manager")]
    public class NetworkManagerPlayfab : NetworkManager
    {
        /// <summary>
        /// -1 means no shutdown is pending.
        /// </summary>
        private float ShutdownTime = -1;  //In seconds
        /// <summary>
        /// 86400 seconds, so the quit deadline is 24 hours after the countdown starts.
        /// </summary>
        private const float SHUTDOWN_AFTER_TIME = 86400f;
        private List<PlayFab.MultiplayerAgent.Model.ConnectedPlayer> _connectedPlayers = new List<PlayFab.MultiplayerAgent.Model.ConnectedPlayer>();
        private List<UnityNetworkConnection> _connections = new List<UnityNetworkConnection>();

        public override void Awake()
        {
            base.Awake();
            if (CommandLineOptions.instance().serverScene != "")
                StartServer();
        }

        /// <summary>
        /// Overriden in order to get more information on connected player count
        /// </summary>
        public List<UnityNetworkConnection> Connections
        {
            get { return _connections; }
            private set { _connections = value;}
        }

        #region Server System Callbacks

        /// <summary>
        /// Called by the server when it has started.
        /// </summary>
        public override void OnStartHost ()
        {
		}

        /// <summary>
        /// Called by the server when it has started.
        /// </summary>
        public override void OnStartServer()
        {
            PlayFabMultiplayerAgentAPI.Start();
            PlayFabMultiplayerAgentAPI.OnServerActiveCallback += OnServerActive;
            PlayFabMultiplayerAgentAPI.OnShutDownCallback += OnShutdown;
            PlayFabMultiplayerAgentAPI.OnMaintenanceCallback += OnMaintenance;
            PlayFabMultiplayerAgentAPI.OnAgentErrorCallback += OnAgentError;
            NetworkServer.RegisterHandler<ReceiveAuthenticateMessage>(OnReceiveAuthenticate, false);
            StartCoroutine(ReadyForPlayers());
            StartCoroutine(ShutdownServerInXTime());
		}

        public override void OnServerConnect(NetworkConnectionToClient conn)
        {
            _connections.Add(new UnityNetworkConnection { ConnectionId = conn.connectionId, Connection = conn });
        }

        // The client's ids fill its connection, which then counts as one of the agent's connected players.
        void OnReceiveAuthenticate(NetworkConnection conn, ReceiveAuthenticateMessage message)
        {
            UnityNetworkConnection connection = _connections.Find(c => c.Connection == conn);
            connection.PlayFabId = message.PlayFabId;
            connection.SessionToken = message.SessionToken;
            connection.UserId = message.UserId;
            connection.Username = message.Username;
            connection.IsAuthenticated = true;
            UpdateConnectedPlayers();
        }

        public override void OnServerDisconnect(NetworkConnectionToClient conn)
        {
            _connections.RemoveAll(c => c.Connection == conn);
            UpdateConnectedPlayers();
            CheckPlayerCountToShutdown();
            base.OnServerDisconnect(conn);
        }

        void UpdateConnectedPlayers()
        {
            _connectedPlayers = _connections.FindAll(c => c.IsAuthenticated).ConvertAll(c => new PlayFab.MultiplayerAgent.Model.ConnectedPlayer(c.UserId));
            PlayFabMultiplayerAgentAPI.UpdateConnectedPlayers(_connectedPlayers);
        }

		private IEnumerator ShutdownServerInXTime()
		{
			// Waits a fixed five minutes before starting the shutdown countdown.
			yield return new WaitForSeconds(300);
			StartShutdownProcess();
		}

		private IEnumerator ReadyForPlayers()
		{
			// Half a second of delay before the agent is told the server can take players.
			yield return new WaitForSeconds(0.5f);
            PlayFabMultiplayerAgentAPI.ReadyForPlayers();
		}

		// This is an example function to do game specific initialization
		private void OnServerActive()
		{
            Debug.Log("Server Started From Agent Activation");
        }

        private void CheckPlayerCountToShutdown()
		{
			// Zero players starts the countdown; the countdown itself cancels if someone joins
			// before the deadline.
			if (_connectedPlayers.Count <= 0)
			{
				StartShutdownProcess();
			}
		}

		private void OnAgentError(string error)
		{
			Debug.Log(error);
		}

		void OnShutdown()
		{
            StartShutdownProcess();
		}

		void StartShutdownProcess()
		{
            // The deadline is in Time.time seconds since startup; a countdown started at 100 s can
            // quit from 86500 s on.
            ShutdownTime = Time.time + SHUTDOWN_AFTER_TIME;
			// Logs the absolute deadline, not the seconds remaining.
			Debug.Log($"Server is shutting down after {ShutdownTime}, Player Count: {_connectedPlayers.Count}");
			StartCoroutine(ShutdownServer());
		}

        IEnumerator ShutdownServer()
		{
			// Polls once a minute, so the quit happens up to 60 seconds after the deadline, and
			// joins are noticed only at each poll.
			while (true)
			{
                //If another player connected, abort the shutdown process
				if(_connectedPlayers.Count > 0)
				{
                    Debug.Log($"Canceling Shutdown, Another User Connected");
                    ShutdownTime = -1;
					StopCoroutine(ShutdownServer());
					break;
                }

                //If there are no players and shutdown pass the allotted time, shutdown the server
                if (Time.time >= ShutdownTime)
				{
					// Clients are told the reason before they are disconnected and the process
					// quits.
					NetworkServer.SendToAll(new ServerMessage("Server Shutdown for Maintenance."));
					NetworkServer.DisconnectAll();
					Debug.Log("Quitting Server");
					Application.Quit();
				}

				yield return new WaitForSeconds(60);
            }
		}


        /// <summary>
        /// Test callback for a maintenance event
        /// </summary>
        /// <param name="NextScheduledMaintenanceUtc"></param>
        void OnMaintenance(DateTime? NextScheduledMaintenanceUtc)
		{
			Debug.LogFormat("Maintenance scheduled for: {0}", NextScheduledMaintenanceUtc.Value.ToLongDateString());
		}

		#endregion

		#region Client System Callbacks

		/// <summary>
		/// Called on clients when connected to a server.
		/// <para>Called on the client when connected to a server.</para>
		/// </summary>
		public override void OnStartClient()
        {
        }

        // The client sends the ids it has as soon as it is connected.
        [Obsolete]
        public override void OnClientConnect(NetworkConnection conn)
        {
            base.OnClientConnect(conn);
            conn.Send(new ReceiveAuthenticateMessage
            {
                Version = Application.version,
                SessionToken = MoralisAppManager.Instance.GetUser()?.sessionToken,
                UserId = MoralisAppManager.Instance.GetUserId(),
                Username = MoralisAppManager.Instance.GetPlayerDisplayName()
            });
        }

        /// <summary>
        /// Called on the server when a server is stopped.
        /// </summary>
        public override void OnStopServer()
        {
        }

        /// <summary>
        /// Called on clients when disconnected from a server.
        /// <para>Called on the client when the client stops.</para>
        /// </summary>
        public override void OnStopClient()
        {
        }

        /// <summary>
        /// Called on clients when a servers tells the client it is no longer ready.
        /// <para>This is commonly used when switching scenes.</para>
        /// </summary>
        public override void OnStopHost()
        {
        }

        #endregion
    }
}
