// Stand-in for UnityEngine.Analytics and RemoteSettings: events are recorded and printed; no remote values; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public static class Analytics
    {
        // Host-side, not Unity API: every event sent since the last reset.
        public static readonly List<(string name, IDictionary<string, object> parameters)> events =
            new List<(string, IDictionary<string, object>)>();

        static Analytics() => EngineHost.OnReset(events.Clear);

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var copy = eventData == null ? null : new Dictionary<string, object>(eventData);
            events.Add((customEventName, copy));
            Debug.Log("Analytics: " + customEventName +
                (copy == null ? "" : " {" + string.Join(", ", copy.Select(p => p.Key + "=" + p.Value)) + "}"));
            // Always Ok, with the event kept locally; Unity can return an error result instead.
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        /// <summary>
        /// Always the default here; Unity returns the fetched remote value.
        /// </summary>
        public static float GetFloat(string key, float defaultValue) => defaultValue;

        public static int GetInt(string key, int defaultValue) => defaultValue;
    }
}
