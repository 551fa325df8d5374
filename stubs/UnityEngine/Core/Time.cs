// Stand-in for the Unity engine (UnityEngine): Time on a simulated clock that the host advances frame by
// frame, and Debug writing to the console. Not the vendor's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        // The clock adds up in double, so a long simulated run (a day of server time) does not drift.
        internal static double now, unscaledNow;
        internal static float delta, unscaledDelta;
        internal static int frames;
        public static float time => (float)now;
        public static double timeAsDouble => now;
        public static float deltaTime => delta;
        public static float realtimeSinceStartup => (float)unscaledNow;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => frames;
    }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            EngineHost.Logs.Add((type, text));
            if (EngineHost.EchoLog) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }
}
