// Stand-in for UnityEngine.Input, KeyCode and Cursor: one simulated input state set by the host. Not the vendor's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270,
        KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304,
        RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
        Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
        public static Texture2D texture;

        static Cursor() { EngineHost.Resetting += () => { visible = true; lockState = CursorLockMode.None; texture = null; }; }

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
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));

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
