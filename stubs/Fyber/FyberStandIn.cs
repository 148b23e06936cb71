// Stand-in settings and frame pump for the Fyber ads SDK (not available here): whether ads are
// available, and a hidden component that raises the SDK's callbacks on later frames, as the SDK
// answers after the call that asked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FyberPlugin
{
    public static class FyberStandIn
    {
        /// <summary>When true no ad is available (AdNotAvailable answers every request). Defaults
        /// from the environment variable FYBER_STANDIN_NO_ADS ("1", "true" or "yes").</summary>
        public static bool NoAds { get; set; } = ReadFlag(Environment.GetEnvironmentVariable("FYBER_STANDIN_NO_ADS"));

        internal static void Answer(AdFormat adFormat)
        {
            FyberStandInPump.Post(() =>
            {
                if (!Fyber.IsStarted)
                {
                    FyberCallback.RaiseRequestFail(new RequestError());
                }
                else if (NoAds)
                {
                    FyberCallback.RaiseAdNotAvailable(adFormat);
                }
                else
                {
                    FyberCallback.RaiseAdAvailable(new Ad(adFormat));
                }
            });
        }

        static bool ReadFlag(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            value = value.Trim();
            return value == "1"
                || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "yes", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>Runs the posted callbacks in its Update; what a callback posts runs a frame later.</summary>
    internal class FyberStandInPump : MonoBehaviour
    {
        static FyberStandInPump s_instance;
        static readonly Queue<Action> s_pending = new Queue<Action>();

        internal static void Post(Action action)
        {
            s_pending.Enqueue(action);
            if (s_instance == null)
            {
                GameObject go = new GameObject("FyberCallbackPump");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<FyberStandInPump>();
            }
        }

        void Update()
        {
            int count = s_pending.Count;
            for (int i = 0; i < count; ++i)
            {
                s_pending.Dequeue()();
            }
        }
    }
}
