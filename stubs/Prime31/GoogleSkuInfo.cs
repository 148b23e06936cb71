// Stand-in for Prime31.GoogleSkuInfo (Google Play billing plugin, not available here): a store
// product's listing. The stand-in store lists none, so none is made.
namespace Prime31
{
    public class GoogleSkuInfo
    {
        internal GoogleSkuInfo(string productId, string title, string price, string description)
        {
            this.productId = productId;
            this.title = title;
            this.price = price;
            this.description = description;
        }

        public string title { get; private set; }
        public string price { get; private set; }
        public string description { get; private set; }
        public string productId { get; private set; }
    }
}
