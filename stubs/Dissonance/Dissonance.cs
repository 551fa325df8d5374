// Stand-in for Dissonance (voice chat): a plain state holder. DissonanceComms keeps mute, remote voice volume and
// the voice state of each tracked player (IsSpeaking is set by the host); triggers hold their settings.
// No audio is captured or played. Not the vendor's code.
using System.Collections.Generic;
using UnityEngine;

namespace Dissonance
{
    public enum NetworkPlayerType { Unknown, Local, Remote }
    public enum CommTriggerTarget { Room, Player, Self }
    public enum CommActivationMode { None, VoiceActivation, PushToTalk, Open }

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

    public class VoiceBroadcastTrigger : MonoBehaviour
    {
        public CommTriggerTarget ChannelType { get; set; }
        public CommActivationMode Mode { get; set; }
        public bool UseColliderTrigger { get; set; }
        public bool BroadcastPosition { get; set; }
    }
}
