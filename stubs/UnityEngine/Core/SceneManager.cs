// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built by builders the host
// registers; loading one destroys what is not DontDestroyOnLoad and builds the new one. Not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string sceneName;
        public string name => sceneName;
        /// <summary>
        /// In this stub, scenes compare by name only, so two Scene values with the same name are
        /// equal; Unity compares scene handles.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) => a.sceneName == b.sceneName;
        public static bool operator !=(Scene a, Scene b) => a.sceneName != b.sceneName;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => sceneName?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> builders = new List<(string, Action)>();
        internal static readonly HashSet<string> loaded = new HashSet<string>();
        internal static string activeSceneName = "";
        internal static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => new Scene { sceneName = activeSceneName };
        /// <summary>
        /// This stub returns a Scene for any name, loaded or not, while Unity returns an invalid
        /// Scene when no loaded scene has that name.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene { sceneName = name };

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) { var op = Queue(sceneName, mode); if (op != null) op.progressValue = 0.9f; }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode);

        static string NameOf(int index) => index >= 0 && index < builders.Count ? builders[index].name : "#" + index;
        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            string name = Resolve(sceneName);
            if (name == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add((name, mode, op));
            return op;
        }
        static string Resolve(string sceneName)
        {
            string n = System.IO.Path.GetFileNameWithoutExtension(sceneName ?? "");
            return builders.Any(b => b.name == n) ? n : null;
        }

        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (!p.op.allowSceneActivation) { p.op.progressValue = 0.9f; continue; }
                if (p.op.progressValue < 0.9f) { p.op.progressValue = Math.Min(0.9f, p.op.progressValue + 0.45f); continue; }
                pending.Remove(p);
                Load(p.name, p.mode);
                p.op.Complete();
            }
        }

        static void Unload(string name)
        {
            foreach (var go in EngineHost.LiveObjects().Where(g => g.sceneName == name && g.transform.parent == null).ToArray())
                EngineHost.DestroyNow(go);
            if (loaded.Remove(name)) sceneUnloaded?.Invoke(new Scene { sceneName = name });
        }

        internal static void Load(string name, LoadSceneMode mode)
        {
            var previous = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToArray()) Unload(s);
                foreach (var go in EngineHost.LiveObjects().Where(g => g.transform.parent == null && g.sceneName != EngineHost.DontDestroyScene).ToArray())
                    EngineHost.DestroyNow(go);
                activeSceneName = name;
            }
            loaded.Add(name);
            string keep = activeSceneName;
            activeSceneName = name;
            try { builders.First(b => b.name == name).build(); } catch (Exception e) { EngineHost.ReportException(e); }
            if (mode == LoadSceneMode.Additive) activeSceneName = keep;
            var scene = new Scene { sceneName = name };
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(previous, scene);
            try { sceneLoaded?.Invoke(scene, mode); } catch (Exception e) { EngineHost.ReportException(e); }
        }
    }
}
