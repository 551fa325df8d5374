// Stand-in for ControlFreak2 (touch input rig): CF2Input forwards every query to UnityEngine.Input, which reads
// the one simulated input state the host sets; the rig only holds its touch-control state. Not the vendor's code.
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        static CF2Input() { EngineHost.Resetting += () => activeRig = null; }

        // An enabled InputRig makes itself the active rig when none is set.
        public static InputRig activeRig { get; set; }

        public static bool GetButton(string name) => Input.GetButton(name);
        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
        public static bool GetButtonUp(string name) => Input.GetButtonUp(name);
        public static bool GetKey(KeyCode key) => Input.GetKey(key);
        public static bool GetKeyDown(KeyCode key) => Input.GetKeyDown(key);
        public static bool GetKeyUp(KeyCode key) => Input.GetKeyUp(key);
    }

    public class InputRig : MonoBehaviour
    {
        public bool touchControlsVisible { get; private set; } = true;
        public bool touchControlsAwake { get; private set; } = true;

        void OnEnable()
        {
            if (CF2Input.activeRig == null) CF2Input.activeRig = this;
        }

        public void WakeTouchControlsUp() { touchControlsAwake = true; }

        public void ShowOrHideTouchControls(bool show) { touchControlsVisible = show; }
    }

    public class TouchControl : MonoBehaviour { }

    public class TouchButton : TouchControl { }

    public class TouchButtonSpriteAnimator : MonoBehaviour { }
}
