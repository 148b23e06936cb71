// Stand-in control for the Google Play billing plugin (not available here): only a test's own call
// makes the store take payment; by default every purchase fails.
namespace Prime31
{
    public static class GoogleIABStandIn
    {
        static volatile bool s_isPaid;

        internal static bool IsPaid
        {
            get { return s_isPaid; }
        }

        /// <summary>
        /// true: purchases succeed (purchaseCompleteAwaitingVerificationEvent, then
        /// purchaseSucceededEvent) and stay owned until consumed. false (the default): purchases
        /// fail and the items bought so far are dropped.
        /// </summary>
        public static void SetPaid(bool paid)
        {
            s_isPaid = paid;
            if (!paid)
            {
                GoogleIAB.ClearOwned();
            }
        }
    }
}
