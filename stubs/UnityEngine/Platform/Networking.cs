// Stand-in for UnityEngine.Networking.UnityWebRequest: no network here; a request is answered from responses the
// host registers (url -> text), else it ends with a connection error. Not the vendor's code.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public static readonly Dictionary<string, string> Responses = new Dictionary<string, string>();
        static UnityWebRequest() { EngineHost.Resetting += Responses.Clear; }

        public string url { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isDone => result != Result.InProgress;
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        // Answers at once; a coroutine yielding the operation resumes the next frame.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (url != null && Responses.TryGetValue(url, out var text)) { downloadHandler.text = text; result = Result.Success; }
            else { result = Result.ConnectionError; error = "Cannot connect to destination host"; }
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.Complete();
            return op;
        }
    }
}
