// Stand-in for UnityEngine.GUILayout (immediate-mode GUI): buttons are "pressed" by the host, drawn labels and
// buttons are recorded per frame for the host to read. Not the vendor's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        static readonly List<string> labels = new List<string>();
        static readonly List<string> buttons = new List<string>();
        public static readonly HashSet<string> PendingPresses = new HashSet<string>();
        public static string PendingText;

        static GUILayout()
        {
            EngineHost.FrameStarting += () => { labels.Clear(); buttons.Clear(); };
            EngineHost.FrameEnded += () => PendingPresses.Clear();
            EngineHost.Resetting += () => { PendingPresses.Clear(); PendingText = null; labels.Clear(); buttons.Clear(); };
        }

        // Labels/boxes and buttons drawn in the current (or just finished) frame.
        public static List<string> DrawnLabels => labels;
        public static List<string> DrawnButtons => buttons;

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            buttons.Add(text);
            return PendingPresses.Remove(text);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            if (PendingText == null) return text;
            string typed = PendingText;
            PendingText = null;
            return typed;
        }

        public static void Label(string text, params GUILayoutOption[] options) => labels.Add(text);
        public static void Box(string text, params GUILayoutOption[] options) => labels.Add(text);
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
    }

    public static partial class EngineHost
    {
        public static List<string> GuiLabels => GUILayout.DrawnLabels;
        public static List<string> GuiButtons => GUILayout.DrawnButtons;

        // The next GUILayout.Button with this label (in the next frame's OnGUI pass) returns true.
        public static void PressGuiButton(string label) => GUILayout.PendingPresses.Add(label);

        // The next GUILayout.TextField returns this text, as if typed.
    }
}
