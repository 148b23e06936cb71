// Stand-in settings and record for the Adjust analytics SDK (not available here): whether the SDK
// answers as enabled, and the events that were tracked, for tests to read.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public static class AdjustStandIn
    {
        /// <summary>
        /// One tracked event as it was handed to Adjust.trackEvent.
        /// </summary>
        public sealed class TrackedEvent
        {
            public string EventToken { get; internal set; }
            public double? Revenue { get; internal set; }
            public string Currency { get; internal set; }
            public IReadOnlyList<KeyValuePair<string, string>> CallbackParameters { get; internal set; }
        }

        static readonly object s_lock = new object();
        static readonly List<TrackedEvent> s_trackedEvents = new List<TrackedEvent>();

        /// <summary>What Adjust.isEnabled() answers; true unless set otherwise.</summary>
        public static bool Enabled { get; set; } = true;

        /// <summary>A copy of the events tracked so far, oldest first.</summary>
        public static IReadOnlyList<TrackedEvent> TrackedEvents
        {
            get
            {
                lock (s_lock)
                {
                    return s_trackedEvents.ToArray();
                }
            }
        }

        public static void ClearTrackedEvents()
        {
            lock (s_lock)
            {
                s_trackedEvents.Clear();
            }
        }

        internal static void Record(AdjustEvent adjustEvent)
        {
            var tracked = new TrackedEvent
            {
                EventToken = adjustEvent.m_eventToken,
                Revenue = adjustEvent.m_revenue,
                Currency = adjustEvent.m_currency,
                CallbackParameters = adjustEvent.m_callbackParameters.ToArray()
            };
            lock (s_lock)
            {
                s_trackedEvents.Add(tracked);
            }
        }
    }
}
