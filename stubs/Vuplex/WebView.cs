// Stand-in for Vuplex 3D WebView (Vuplex.WebView): no browser; the web view records the URLs it loads and the
// scripts it runs, and each load "finishes" on the next frame. Not the vendor's code.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Vuplex.WebView
{
    public interface IWebView
    {
        string Url { get; }
        void LoadUrl(string url);
        Task WaitForNextPageLoadToFinish();
        Task<string> ExecuteJavaScript(string javaScript);
    }

    public class RecordingWebView : IWebView
    {
        public List<string> LoadedUrls { get; } = new List<string>();
        public List<string> ExecutedScripts { get; } = new List<string>();
        public string Url { get; private set; }

        bool loadPending;
        TaskCompletionSource<bool> nextLoad;

        public void LoadUrl(string url)
        {
            Url = url;
            LoadedUrls.Add(url);
            loadPending = true;
        }

        public Task WaitForNextPageLoadToFinish()
        {
            nextLoad ??= new TaskCompletionSource<bool>();
            return nextLoad.Task;
        }

        public Task<string> ExecuteJavaScript(string javaScript)
        {
            ExecutedScripts.Add(javaScript);
            return Task.FromResult("");
        }

        // Ends a pending load; the prefab calls this once a frame.
        public void FinishPendingLoad()
        {
            if (!loadPending) return;
            loadPending = false;
            var done = nextLoad;
            nextLoad = null;
            done?.SetResult(true);
        }
    }

    // The web view is created on the prefab's first frame (Start), as the real one initialises asynchronously.
    public class CanvasWebViewPrefab : MonoBehaviour
    {
        [NonSerialized] TaskCompletionSource<bool> initialized;
        [NonSerialized] RecordingWebView webView;

        public IWebView WebView => webView;
        public bool Visible { get; set; } = true;

        public Task WaitUntilInitialized()
        {
            initialized ??= new TaskCompletionSource<bool>();
            return initialized.Task;
        }

        void Start()
        {
            webView = new RecordingWebView();
            initialized ??= new TaskCompletionSource<bool>();
            initialized.TrySetResult(true);
        }

        void Update() => webView?.FinishPendingLoad();
    }

    public static class Web
    {
        static Web() { EngineHost.Resetting += () => AutoplayEnabled = false; }

        public static bool AutoplayEnabled { get; private set; }

        public static void SetAutoplayEnabled(bool enabled) => AutoplayEnabled = enabled;
    }
}
