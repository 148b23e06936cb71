// Stand-in for FyberPlugin's ad requesters (Fyber ads SDK, not available here): a request answers
// on the next frame with AdAvailable, or AdNotAvailable when FyberStandIn.NoAds is set, or
// RequestFail when the SDK was not started.
namespace FyberPlugin
{
    public class RewardedVideoRequester
    {
        bool m_notifyUserOnCompletion = true;

        RewardedVideoRequester()
        {
        }

        public static RewardedVideoRequester Create()
        {
            return new RewardedVideoRequester();
        }

        public RewardedVideoRequester NotifyUserOnCompletion(bool notifyUserOnCompletion)
        {
            m_notifyUserOnCompletion = notifyUserOnCompletion;
            return this;
        }

        public void Request()
        {
            FyberStandIn.Answer(AdFormat.REWARDED_VIDEO);
        }
    }

    public class InterstitialRequester
    {
        InterstitialRequester()
        {
        }

        public static InterstitialRequester Create()
        {
            return new InterstitialRequester();
        }

        public void Request()
        {
            FyberStandIn.Answer(AdFormat.INTERSTITIAL);
        }
    }
}
