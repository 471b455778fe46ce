// Stand-in for UnityEngine.Analytics: custom events are recorded (and traced), not sent anywhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        /// <summary>Stand-in only: the events recorded since the last reset.</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Recorded = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Recorded.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            EngineHost.TraceLine("[Analytics] " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
