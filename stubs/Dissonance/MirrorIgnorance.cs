// Stand-in for Dissonance's Mirror integration (Dissonance.Integrations.MirrorIgnorance): the voice packet message
// with its Serialize/Deserialize pair that GeneratedNetworkCode registers, and MirrorIgnorancePlayer, the player
// component that joins the scene's DissonanceComms under a player id. Not the vendor's code.
using System;
using Mirror;
using UnityEngine;

namespace Dissonance.Integrations.MirrorIgnorance
{
    public struct DissonanceNetworkMessage : NetworkMessage
    {
        public ArraySegment<byte> Data;
        public DissonanceNetworkMessage(ArraySegment<byte> data) { Data = data; }
    }

    public static class DissonanceNetworkMessageExtensions
    {
        public static void Serialize(this NetworkWriter writer, DissonanceNetworkMessage message) => writer.WriteBytesAndSizeSegment(message.Data);

        public static DissonanceNetworkMessage Deserialize(this NetworkReader reader)
        {
            var bytes = reader.ReadBytesAndSize();
            return new DissonanceNetworkMessage(bytes == null ? default : new ArraySegment<byte>(bytes));
        }
    }

    // The local player takes the comms' LocalPlayerName (one is made up when unset); other players get an id
    // from their netId. Tracking starts once the id is known and stops when the client stops.
    public class MirrorIgnorancePlayer : NetworkBehaviour, IDissonancePlayer
    {
        DissonanceComms comms;

        public string PlayerId { get; private set; }
        public Vector3 Position => transform.position;
        public Quaternion Rotation => transform.rotation;
        public NetworkPlayerType Type => isLocalPlayer ? NetworkPlayerType.Local : NetworkPlayerType.Remote;
        public bool IsTracking { get; private set; }

        public override void OnStartClient()
        {
            base.OnStartClient();
            if (isLocalPlayer) return;
            if (string.IsNullOrEmpty(PlayerId)) PlayerId = "Player" + netId;
            StartTracking();
        }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            var c = Comms();
            if (c != null && string.IsNullOrEmpty(c.LocalPlayerName)) c.LocalPlayerName = "Player" + netId;
            PlayerId = c != null ? c.LocalPlayerName : "Player" + netId;
            StartTracking();
        }

        public override void OnStopClient()
        {
            base.OnStopClient();
            if (!IsTracking) return;
            var c = Comms();
            if (c != null) c.StopTracking(this);
            IsTracking = false;
        }

        void StartTracking()
        {
            if (IsTracking) return;
            var c = Comms();
            if (c == null) { Debug.LogWarning("MirrorIgnorancePlayer: no DissonanceComms in the scene; voice is not tracked for " + PlayerId); return; }
            c.TrackPlayerPosition(this);
            IsTracking = true;
        }

        DissonanceComms Comms()
        {
            if (comms == null) comms = FindObjectOfType<DissonanceComms>();
            return comms;
        }
    }
}
