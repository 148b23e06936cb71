// Stand-in for Prime31.GooglePurchase (Google Play billing plugin, not available here): one
// purchase as the store reports it.
namespace Prime31
{
    public class GooglePurchase
    {
        internal GooglePurchase(string productId, string orderId, string developerPayload, string originalJson, string signature)
        {
            this.productId = productId;
            this.orderId = orderId;
            this.developerPayload = developerPayload;
            this.originalJson = originalJson;
            this.signature = signature;
        }

        public string orderId { get; private set; }
        public string productId { get; private set; }
        public string developerPayload { get; private set; }
        public string originalJson { get; private set; }
        public string signature { get; private set; }
    }
}
