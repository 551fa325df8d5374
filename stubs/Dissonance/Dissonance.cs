// Stand-in for Dissonance (voice chat): a plain state holder. DissonanceComms keeps mute, remote voice volume and
// the voice state of each tracked player (IsSpeaking is set by the host); a broadcast trigger tells whether it transmits.
// No audio is captured or played. Not the vendor's code.
using System.Collections.Generic;
using UnityEngine;

namespace Dissonance
{
    public enum NetworkPlayerType { Local = 1, Remote = 2 }
    public enum CommTriggerTarget { Self = 2 }
    public enum CommActivationMode { None = 0, VoiceActivation = 1 }

    public interface IDissonancePlayer
    {
        string PlayerId { get; }
        Vector3 Position { get; }
        Quaternion Rotation { get; }
        NetworkPlayerType Type { get; }
        bool IsTracking { get; }
    }

    public class VoicePlayerState
    {
        public VoicePlayerState(string name, bool isLocalPlayer) { Name = name; IsLocalPlayer = isLocalPlayer; }

        public string Name { get; }
        public bool IsLocalPlayer { get; }
        public bool IsSpeaking { get; set; }
        public IDissonancePlayer Tracker { get; internal set; }
    }

    public class DissonanceComms : MonoBehaviour
    {
        readonly List<VoicePlayerState> players = new List<VoicePlayerState>();

        public bool IsMuted { get; set; }
        public string LocalPlayerName { get; set; }
        public float RemoteVoiceVolume { get; set; } = 1f;

        public VoicePlayerState FindPlayer(string playerId) => players.Find(p => p.Name == playerId);

        public void TrackPlayerPosition(IDissonancePlayer player)
        {
            var state = FindPlayer(player.PlayerId);
            if (state == null) players.Add(state = new VoicePlayerState(player.PlayerId, player.Type == NetworkPlayerType.Local));
            state.Tracker = player;
        }

        public void StopTracking(IDissonancePlayer player)
        {
            var state = FindPlayer(player.PlayerId);
            if (state != null && state.Tracker == player) players.Remove(state);
        }
    }

    // Transmits the local voice (no microphone here: voice activation counts as speaking) unless muted. With
    // UseColliderTrigger only while the local player's collider is inside this object's trigger; ChannelType Self
    // sends to the player on this object, so a trigger on the local player sends nowhere.
    public class VoiceBroadcastTrigger : MonoBehaviour
    {
        int localInside;

        public CommTriggerTarget ChannelType { get; set; }
        public CommActivationMode Mode { get; set; }
        public bool UseColliderTrigger { get; set; }
        public bool BroadcastPosition { get; set; }

        public bool IsTransmitting
        {
            get
            {
                var comms = FindObjectOfType<DissonanceComms>();
                var self = GetComponent<IDissonancePlayer>();
                if (Mode == CommActivationMode.None || comms == null || comms.IsMuted) return false;
                if (ChannelType == CommTriggerTarget.Self && (self == null || self.Type == NetworkPlayerType.Local)) return false;
                return !UseColliderTrigger || localInside > 0;
            }
        }

        static bool IsLocal(Collider c) => c.GetComponent<IDissonancePlayer>() is IDissonancePlayer p && p.Type == NetworkPlayerType.Local;
        void OnTriggerEnter(Collider other) { if (IsLocal(other)) localInside++; }
        void OnTriggerExit(Collider other) { if (IsLocal(other) && localInside > 0) localInside--; }
    }
}
