// Stand-in for the ad types of FyberPlugin (Fyber ads SDK, not available here): an available ad
// that plays to its end when started, and the result it finishes with.
namespace FyberPlugin
{
    public enum AdFormat
    {
        REWARDED_VIDEO,
        INTERSTITIAL
    }

    public enum AdStatus
    {
        OK
    }

    public class Ad
    {
        bool m_isStarted;

        internal Ad(AdFormat adFormat)
        {
            AdFormat = adFormat;
        }

        public AdFormat AdFormat { get; private set; }

        /// <summary>Shows the ad: AdStarted on the next frame, AdFinished (OK, "CLOSE_FINISHED") on
        /// the frame after. An ad plays once; starting it again does nothing.</summary>
        public void Start()
        {
            if (m_isStarted)
            {
                return;
            }
            m_isStarted = true;

            FyberStandInPump.Post(() =>
            {
                FyberCallback.RaiseAdStarted(this);
                FyberStandInPump.Post(() => FyberCallback.RaiseAdFinished(new AdResult(AdFormat, AdStatus.OK, "CLOSE_FINISHED")));
            });
        }
    }

    public class AdResult
    {
        internal AdResult(AdFormat adFormat, AdStatus status, string message)
        {
            AdFormat = adFormat;
            Status = status;
            Message = message;
        }

        public AdFormat AdFormat { get; private set; }
        public AdStatus Status { get; private set; }
        public string Message { get; private set; }
    }

    public class RequestError
    {
        internal RequestError()
        {
        }
    }
}
