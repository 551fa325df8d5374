// Stand-in for Unity's Animator, AnimatorStateInfo and legacy Animation: they record parameters and the playing
// state (played, or entered by a bool or trigger of its name); a state whose clip (same name, in the
// runtimeAnimatorController) has events sends them as the engine does, in simulated time. Not the vendor's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullCompletely = 2 }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => stateName == name;
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> ticking = new List<Animator>();

        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;
        float stateTime, playStart;
        AnimationClip stateClip;

        [field: SerializeField] public float speed { get; set; } = 1f;
        [field: SerializeField] public AnimatorCullingMode cullingMode { get; set; }
        [field: SerializeField] public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was) Enter(name);
        }
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetTrigger(string name) { parameters[name] = true; Enter(name); }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;

        public void Play(string stateName)
        {
            AnimationClip found = null;
            if (runtimeAnimatorController != null)
                foreach (var clip in runtimeAnimatorController.animationClips)
                    if (clip != null && clip.name == stateName) found = clip;
            // A controller built from clips lists its states: a name not among them is not found, as the engine
            // warns, and the animator keeps playing what it played.
            if (found == null && runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Length > 0)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            state = stateName;
            stateTime = 0f;
            playStart = Time.time;
            stateClip = found;
            if (stateClip != null && stateClip.events.Length > 0)
            {
                lock (ticking) if (!ticking.Contains(this)) ticking.Add(this);
                EngineHost.FrameUpdate -= Tick;
                EngineHost.FrameUpdate += Tick;
            }
        }

        // The controller's transitions take a bool turned true, or a trigger, into its state of that name where it
        // has one, so that state's clip events fire.
        void Enter(string name)
        {
            if (runtimeAnimatorController != null && System.Array.Exists(runtimeAnimatorController.animationClips, c => c != null && c.name == name)) Play(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float len = stateClip != null ? stateClip.length : 0f;
            return new AnimatorStateInfo { stateName = state, length = len, normalizedTime = len > 0 ? (Time.time - playStart) * speed / len : 0f };
        }

        static void Tick()
        {
            Animator[] list;
            lock (ticking) { ticking.RemoveAll(a => a == null || a.stateClip == null); list = ticking.ToArray(); }
            foreach (var a in list)
            {
                if (!a.isActiveAndEnabled) continue;
                var clip = a.stateClip;
                float before = a.stateTime;
                a.stateTime += Time.deltaTime * a.speed;
                foreach (var e in clip.events)
                {
                    bool due = e.time > before && e.time <= a.stateTime || before == 0f && e.time == 0f;
                    if (due && a.stateClip == clip && a) a.gameObject.SendMessage(e.functionName);
                }
                if (a.stateClip == clip && a.stateTime >= clip.length) lock (ticking) ticking.Remove(a);
            }
        }
    }

    public class Animation : Behaviour
    {
        string playing;

        [field: SerializeField] public AnimationClip clip { get; set; }
        public bool isPlaying => playing != null;

        public bool Play() => Play(clip != null ? clip.name : "");
        public bool Play(string animation) { playing = animation; return true; }
        public bool IsPlaying(string name) => playing == name;
    }
}
