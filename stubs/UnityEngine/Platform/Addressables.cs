// Stand-in for Unity Addressables (UnityEngine.AddressableAssets) and the ResourceManagement handles: a scene
// key "Assets/Scenes/X.unity" loads scene X through the engine's SceneManager; the handle reports its progress
// and raises Completed when the load is done. Not the vendor's code.
using System;
using System.IO;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    /// <summary>
    /// Empty in this stub, unlike the Addressables interface, which declares members such as
    /// InternalId and PrimaryKey.
    /// </summary>
    public interface IResourceLocation { }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        public Scene Scene { get; set; }
        public AsyncOperation Operation { get; set; }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct DownloadStatus
    {
        public long TotalBytes;
        public long DownloadedBytes;
        public bool IsDone;
    }

    // The operation behind a handle; handles are small structs that share it.
    public class AsyncOperationState<TObject>
    {
        public AsyncOperationStatus Status;
        public TObject Result;
        public Exception OperationException;
        public Func<float> Progress = () => 0f;
        Action<AsyncOperationHandle<TObject>> completed;

        public bool IsDone => Status != AsyncOperationStatus.None;

        public void AddCompleted(Action<AsyncOperationHandle<TObject>> callback)
        {
            if (IsDone) callback?.Invoke(new AsyncOperationHandle<TObject>(this));
            else completed += callback;
        }

        public void RemoveCompleted(Action<AsyncOperationHandle<TObject>> callback) => completed -= callback;

        public void Finish(TObject result, Exception error)
        {
            if (IsDone) return;
            Result = result;
            OperationException = error;
            Status = error == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            var callbacks = completed;
            completed = null;
            callbacks?.Invoke(new AsyncOperationHandle<TObject>(this));
        }
    }

    public struct AsyncOperationHandle<TObject>
    {
        readonly AsyncOperationState<TObject> op;

        public AsyncOperationHandle(AsyncOperationState<TObject> op) { this.op = op; }
        public bool IsDone => op != null && op.IsDone;
        public float PercentComplete => op == null ? 0f : op.IsDone ? 1f : op.Progress();

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add => op?.AddCompleted(value);
            remove => op?.RemoveCompleted(value);
        }

        // Content is local here: nothing to download.
        public DownloadStatus GetDownloadStatus() => new DownloadStatus { IsDone = IsDone };
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>
        /// The priority argument is ignored, and the key is cut to its file name without extension
        /// and loaded by scene name through SceneManager, unlike Addressables, which looks keys up
        /// in its content catalog.
        /// </summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            var state = new AsyncOperationState<SceneInstance>();
            string sceneName = Path.GetFileNameWithoutExtension(key?.ToString() ?? "");
            AsyncOperation load;
            try
            {
                load = SceneManager.LoadSceneAsync(sceneName, loadMode);
            }
            catch (Exception e)
            {
                Debug.LogError("Addressables: cannot load scene '" + key + "': " + e.Message);
                state.Finish(default, e);
                return new AsyncOperationHandle<SceneInstance>(state);
            }
            if (load == null)
            {
                state.Finish(default, new ArgumentException("Unknown scene key " + key));
                return new AsyncOperationHandle<SceneInstance>(state);
            }
            if (!activateOnLoad) load.allowSceneActivation = false;
            state.Progress = () => load.progress;
            var instance = new SceneInstance { Operation = load };
            Action done = () => { instance.Scene = SceneManager.GetSceneByName(sceneName); state.Finish(instance, null); };
            load.completed += _ => done();
            if (load.isDone) done();
            return new AsyncOperationHandle<SceneInstance>(state);
        }
    }
}
