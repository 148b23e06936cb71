// Stand-in for com.adjust.sdk.Adjust (Adjust analytics SDK, not available here): events are
// recorded in memory (AdjustStandIn.TrackedEvents) instead of being sent.
namespace com.adjust.sdk
{
    public class Adjust
    {
        public static bool isEnabled()
        {
            return AdjustStandIn.Enabled;
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (adjustEvent == null || !AdjustStandIn.Enabled)
            {
                return;
            }
            AdjustStandIn.Record(adjustEvent);
        }
    }
}
