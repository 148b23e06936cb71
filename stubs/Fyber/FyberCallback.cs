// Stand-in for FyberPlugin.FyberCallback (Fyber ads SDK, not available here): the static events
// through which the ads stand-in answers.
using System;

namespace FyberPlugin
{
    public static class FyberCallback
    {
        /// <summary>
        /// No code raises NativeError here, since only this class can invoke it and it has no
        /// raiser; the Fyber SDK raises it for errors from its native side.
        /// </summary>
        public static event Action<string> NativeError;
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;

        internal static void RaiseAdAvailable(Ad ad)
        {
            Action<Ad> handler = AdAvailable;
            if (handler != null)
            {
                handler(ad);
            }
        }

        internal static void RaiseAdNotAvailable(AdFormat adFormat)
        {
            Action<AdFormat> handler = AdNotAvailable;
            if (handler != null)
            {
                handler(adFormat);
            }
        }

        internal static void RaiseRequestFail(RequestError error)
        {
            Action<RequestError> handler = RequestFail;
            if (handler != null)
            {
                handler(error);
            }
        }

        internal static void RaiseAdStarted(Ad ad)
        {
            Action<Ad> handler = AdStarted;
            if (handler != null)
            {
                handler(ad);
            }
        }

        internal static void RaiseAdFinished(AdResult result)
        {
            Action<AdResult> handler = AdFinished;
            if (handler != null)
            {
                handler(result);
            }
        }
    }
}
