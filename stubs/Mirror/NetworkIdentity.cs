// Stand-in for Mirror (networking): NetworkIdentity and NetworkBehaviour. The identity holds netId, ownership and
// the server/client/local-player flags (one shared object in host mode) and calls the behaviours' OnStart*/OnStop*
// callbacks once each, at the moments NetworkServer/NetworkClient spawn and despawn it. Not the vendor's code.
using System;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    [DisallowMultipleComponent]
    public sealed class NetworkIdentity : MonoBehaviour
    {
        bool serverStarted, clientStarted, authorityStarted, localPlayerStarted;
        NetworkBehaviour[] behaviours;

        public uint netId { get; internal set; }
        public ulong sceneId { get; internal set; }
        public Guid assetId { get; set; }
        public bool isServer { get; internal set; }
        public bool isClient { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public bool hasAuthority { get; internal set; }
        public NetworkConnectionToClient connectionToClient { get; internal set; }
        public NetworkConnection connectionToServer { get; internal set; }

        public NetworkBehaviour[] NetworkBehaviours
        {
            get
            {
                if (behaviours == null || behaviours.Any(b => b == null)) behaviours = GetComponentsInChildren<NetworkBehaviour>(true);
                return behaviours;
            }
        }

        internal void SetOwner(NetworkConnectionToClient conn)
        {
            if (connectionToClient != null && connectionToClient != conn) connectionToClient.owned.Remove(this);
            connectionToClient = conn;
            conn.owned.Add(this);
        }

        internal void RemoveOwner()
        {
            connectionToClient?.owned.Remove(this);
            connectionToClient = null;
            connectionToServer = null;
            if (authorityStarted) { authorityStarted = false; hasAuthority = false; Each(b => b.OnStopAuthority()); }
            hasAuthority = false;
        }

        internal void LosePlayer(NetworkConnectionToClient conn)
        {
            if (conn.IsLocal) ClearLocalPlayer();
        }

        internal void ClearLocalPlayer()
        {
            isLocalPlayer = false;
            if (localPlayerStarted) { localPlayerStarted = false; Each(b => b.OnStopLocalPlayer()); }
        }

        internal void ResetState(bool keepOwner = false)
        {
            netId = 0;
            isServer = isClient = isLocalPlayer = hasAuthority = false;
            serverStarted = clientStarted = authorityStarted = localPlayerStarted = false;
            connectionToServer = null;
            behaviours = null;
            if (!keepOwner) connectionToClient = null;
        }

        internal void StartServerCallbacks()
        {
            if (serverStarted) return;
            serverStarted = true;
            behaviours = null;
            Each(b => b.OnStartServer());
        }

        internal void StopServerCallbacks()
        {
            if (!serverStarted) return;
            serverStarted = false;
            Each(b => b.OnStopServer());
            isServer = false;
        }

        internal void StartClientCallbacks(bool isOwner, bool localPlayer)
        {
            isClient = true;
            hasAuthority = isOwner;
            if (localPlayer) isLocalPlayer = true;
            if (isOwner && !authorityStarted) { authorityStarted = true; Each(b => b.OnStartAuthority()); }
            if (!clientStarted) { clientStarted = true; Each(b => b.OnStartClient()); }
            if (isLocalPlayer && !localPlayerStarted) { localPlayerStarted = true; Each(b => b.OnStartLocalPlayer()); }
        }

        internal void StopClientCallbacks()
        {
            if (authorityStarted) { authorityStarted = false; Each(b => b.OnStopAuthority()); }
            if (localPlayerStarted) { localPlayerStarted = false; Each(b => b.OnStopLocalPlayer()); }
            if (clientStarted) { clientStarted = false; Each(b => b.OnStopClient()); }
            isClient = false;
            isLocalPlayer = false;
            hasAuthority = false;
            connectionToServer = null;
        }

        void Each(Action<NetworkBehaviour> callback)
        {
            foreach (var b in NetworkBehaviours.ToArray())
            {
                if (b == null) continue;
                try { callback(b); }
                catch (Exception e) { EngineHost.ReportException(e); }
            }
        }

        // Destroyed by a scene load or Object.Destroy while spawned: despawn it as Mirror does.
        void OnDestroy()
        {
            if (netId == 0) return;
            NetworkServer.Despawn(this);
            NetworkClient.ForgetSpawned(this);
        }
    }

    public abstract class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity identity;

        public struct NetworkBehaviourSyncVar : IEquatable<NetworkBehaviourSyncVar>
        {
            public uint netId;
            public byte componentIndex;
            public NetworkBehaviourSyncVar(uint netId, int componentIndex) { this.netId = netId; this.componentIndex = (byte)componentIndex; }
            public bool Equals(NetworkBehaviourSyncVar other) => other.netId == netId && other.componentIndex == componentIndex;
            public bool Equals(uint netId, int componentIndex) => this.netId == netId && this.componentIndex == componentIndex;
            public override bool Equals(object obj) => obj is NetworkBehaviourSyncVar o && Equals(o);
            public override int GetHashCode() => HashCode.Combine(netId, componentIndex);
            public override string ToString() => "[netId:" + netId + " compIndex:" + componentIndex + "]";
        }

        public NetworkIdentity netIdentity
        {
            get
            {
                if (identity == null) identity = GetComponent<NetworkIdentity>();
                if (identity == null) identity = GetComponentInParent<NetworkIdentity>();
                return identity;
            }
        }

        /// <summary>
        /// Only these identity values are exposed here, while Mirror's NetworkBehaviour also offers
        /// isServer, authority flags and members such as syncInterval.
        /// </summary>
        public uint netId => netIdentity != null ? netIdentity.netId : 0;
        public bool isClient => netIdentity != null && netIdentity.isClient;
        public bool isLocalPlayer => netIdentity != null && netIdentity.isLocalPlayer;
        public NetworkConnectionToClient connectionToClient => netIdentity != null ? netIdentity.connectionToClient : null;
        public byte ComponentIndex
        {
            get
            {
                int i = netIdentity != null ? Array.IndexOf(netIdentity.NetworkBehaviours, this) : -1;
                return i < 0 ? (byte)0 : (byte)i;
            }
        }

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStopLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStopAuthority() { }
    }
}
