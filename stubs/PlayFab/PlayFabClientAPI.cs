// Stand-in for the PlayFab client SDK: calls are recorded (PlayFabClientAPI.Events) and answered with success at
// once; no network. Not the vendor's code.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public class PlayFabError
    {
        public string ErrorMessage;
        public string GenerateErrorReport() => ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        public static readonly List<WriteClientPlayerEventRequest> Events = new List<WriteClientPlayerEventRequest>();

        static PlayFabClientAPI() { EngineHost.Resetting += Events.Clear; }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            request.Timestamp ??= DateTime.UtcNow;
            Events.Add(request);
            resultCallback?.Invoke(new WriteEventResponse { EventId = Guid.NewGuid().ToString("N") });
        }
    }
}

namespace PlayFab.ClientModels
{
    public class WriteClientPlayerEventRequest
    {
        public string EventName;
        public Dictionary<string, object> Body;
        public DateTime? Timestamp;
    }

    public class WriteEventResponse
    {
        public string EventId;
    }
}

namespace PlayFab.EconomyModels
{
    // src only imports this namespace.
    public class InventoryItem
    {
    }
}

namespace PlayFab.Json
{
    // src only imports this namespace.
    public static class PlayFabSimpleJson
    {
    }
}
