// Stand-in for UnityEngine.Application, RuntimePlatform, Screen, Resolution and the Android Java bridge:
// plain state holders the host can read and set. Not the vendor's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17
    }

    public static class Application
    {
        public const RuntimePlatform DefaultPlatform = RuntimePlatform.LinuxPlayer;
        public static RuntimePlatform Platform = DefaultPlatform;
        public static bool QuitRequested;
        public static string Version = "1.0.0";

        static Application()
        {
            EngineHost.Resetting += () => { Platform = DefaultPlatform; QuitRequested = false; targetFrameRate = -1; };
        }

        /// <summary>
        /// Fixed at false, unlike Unity, where it is true when running inside the Editor.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => Platform;
        public static string version => Version;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Built from the process's current working directory, unlike Unity, where it names the
        /// player's own data folder.
        /// </summary>
        public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Data").Replace('\\', '/');
        // The files shipped with the build: Data/ beside the program.
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "Data").Replace('\\', '/');

        // Records the request; the host decides what to do with it. The process keeps running.
        public static void Quit() { QuitRequested = true; }
    }

    public static partial class EngineHost
    {
        public static RuntimePlatform Platform { get => Application.Platform; set => Application.Platform = value; }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public override string ToString() => width + " x " + height;
    }

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, Windowed = 3 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        static FullScreenMode mode;
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static int sleepTimeout;

        static Screen() { Defaults(); EngineHost.Resetting += Defaults; }

        static void Defaults() { width = 1920; height = 1080; mode = FullScreenMode.FullScreenWindow; sleepTimeout = SleepTimeout.SystemSetting; }

        /// <summary>
        /// Fixed at 1920 x 1080 here, unlike Unity, which reports the display's current mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };

        public static bool fullScreen
        {
            get => mode != FullScreenMode.Windowed;
            set { if (value != fullScreen) mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }

        public static FullScreenMode fullScreenMode { get => mode; set => mode = value; }

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    // Only reached when platform is Android; the calls are recorded and answer blanks.
    public class AndroidJavaObject
    {
        public readonly string ClassName;
        public readonly List<string> Calls = new List<string>();
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
        public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default;
        public T Call<T>(string methodName, params object[] args) { Calls.Add(methodName); return default; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
