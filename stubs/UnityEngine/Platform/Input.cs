// Stand-in for UnityEngine.Input, KeyCode and Cursor: one simulated input state set by the host. Not the vendor's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, A = 97,
        B = 98, D = 100, F = 102, M = 109, S = 115, V = 118, W = 119, Delete = 127, Keypad0 = 256, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, F1 = 282, F2 = 283, F3 = 284, F4 = 285,
        F8 = 289, F9 = 290, F11 = 292, F12 = 293, RightShift = 303, LeftShift = 304, RightControl = 305,
        LeftControl = 306, RightAlt = 307, LeftAlt = 308, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum CursorLockMode { None = 0, Locked = 1 }
    public enum CursorMode { ForceSoftware = 1 }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
        public static Texture2D texture;

        static Cursor() { EngineHost.Resetting += () => { visible = true; lockState = CursorLockMode.None; texture = null; }; }

        /// <summary>
        /// Only stores the texture; the hotspot and mode are ignored, unlike Unity, which changes
        /// the cursor that is shown.
        /// </summary>
        public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode cursorMode) { texture = tex; }
    }

    public static class Input
    {
        // One snapshot of what is held; "current" is set by the host, "previous" is taken at each frame end.
        public class State
        {
            public readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
            public readonly HashSet<string> Buttons = new HashSet<string>();
            public readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

            public void CopyFrom(State o)
            {
                Keys.Clear(); Keys.UnionWith(o.Keys);
                Buttons.Clear(); Buttons.UnionWith(o.Buttons);
                Axes.Clear(); foreach (var kv in o.Axes) Axes[kv.Key] = kv.Value;
            }

            public void Clear() { Keys.Clear(); Buttons.Clear(); Axes.Clear(); }

            // The default input manager's axes: a host-set value wins, else the keys.
            public float Axis(string name)
            {
                // Values jump straight to -1, 0 or 1 here, unlike Unity's default axes, which ramp
                // with sensitivity and gravity; any other name with no host-set value reads 0,
                // where Unity throws for an axis that is not set up.
                if (Axes.TryGetValue(name, out var v) && v != 0f) return v;
                switch (name)
                {
                    case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
                    case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
                }
                return 0f;
            }

            float Pair(KeyCode a, KeyCode b) => Keys.Contains(a) || Keys.Contains(b) ? 1f : 0f;

            // A button is held when the host holds it, its default keys are held, or its axis is off zero.
            public bool Button(string name)
            {
                // A name outside this switch that the host does not hold gives false here, while
                // Unity throws an ArgumentException for a button that is not set up in the input
                // manager.
                if (Buttons.Contains(name) || Axis(name) != 0f) return true;
                switch (name)
                {
                    case "Jump": return Keys.Contains(KeyCode.Space);
                    case "Fire1": return Keys.Contains(KeyCode.Mouse0) || Keys.Contains(KeyCode.LeftControl);
                    case "Fire2": return Keys.Contains(KeyCode.Mouse1) || Keys.Contains(KeyCode.LeftAlt);
                    case "Fire3": return Keys.Contains(KeyCode.Mouse2) || Keys.Contains(KeyCode.LeftShift);
                    case "Submit": return Keys.Contains(KeyCode.Return) || Keys.Contains(KeyCode.Space);
                    case "Cancel": return Keys.Contains(KeyCode.Escape);
                }
                return false;
            }
        }

        public static readonly State Current = new State();
        public static readonly State Previous = new State();
        public static Vector3 MousePosition;

        static Input()
        {
            EngineHost.FrameEnded += () => Previous.CopyFrom(Current);
            EngineHost.Resetting += () => { Current.Clear(); Previous.Clear(); MousePosition = default; };
        }

        public static Vector3 mousePosition => MousePosition;

        public static bool GetKey(KeyCode key) => Current.Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Current.Keys.Contains(key) && !Previous.Keys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !Current.Keys.Contains(key) && Previous.Keys.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));

        public static bool GetButton(string name) => Current.Button(name);
        public static bool GetButtonDown(string name) => Current.Button(name) && !Previous.Button(name);
        public static bool GetButtonUp(string name) => !Current.Button(name) && Previous.Button(name);

        public static float GetAxis(string name) => Current.Axis(name);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        // Unity's key names: "a", "1", "space", "up", "left shift", "f1", "[1]", "escape", "return", "mouse 0"...
        public static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            if (n.Length >= 2 && n[0] == 'f' && int.TryParse(n.Substring(1), out int f) && f >= 1 && f <= 15) return KeyCode.F1 + (f - 1);
            if (n.StartsWith("mouse ") && int.TryParse(n.Substring(6), out int m) && m >= 0 && m <= 6) return KeyCode.Mouse0 + m;
            switch (n)
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.KeypadEnter;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                case "delete": return KeyCode.Delete;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public static partial class EngineHost
    {
        public static void SetKey(KeyCode key, bool held) { if (held) Input.Current.Keys.Add(key); else Input.Current.Keys.Remove(key); }
        public static void SetButton(string name, bool held) { if (held) Input.Current.Buttons.Add(name); else Input.Current.Buttons.Remove(name); }
        public static void SetMouseButton(int button, bool held) => SetKey(KeyCode.Mouse0 + button, held);
        public static Vector3 MousePosition { get => Input.MousePosition; set => Input.MousePosition = value; }
    }
}
