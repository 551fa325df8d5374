// Stand-in for UnityEngine.AudioSource (and the UnityEngine.Audio namespace): no sound; a source plays for its
// clip's length in simulated time. Not the vendor's code.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime, pausedAt = -1f;

        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public float pitch { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }
        public AudioClip lastOneShot { get; private set; } // host-side: the last clip sent to PlayOneShot

        public float time => playing ? (pausedAt >= 0f ? pausedAt : (Time.time - startTime) * Math.Abs(pitch)) : 0f;

        public bool isPlaying =>
            playing && pausedAt < 0f && isActiveAndEnabled && clip != null && (loop || time < clip.length);

        public void Play()
        {
            if (!isActiveAndEnabled) return; // the engine refuses to play a disabled source
            playing = true;
            pausedAt = -1f;
            startTime = Time.time;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (isActiveAndEnabled) lastOneShot = clip; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
