// Stand-in for Prime31.GoogleIAB (Google Play billing plugin, not available here): the store calls.
// Billing is supported; the store answers unpaid (every purchase fails, the inventory is empty)
// unless a test has called GoogleIABStandIn.SetPaid(true).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Prime31
{
    public class GoogleIAB
    {
        /// <summary>The store's answer code for a purchase the user did not pay for (cancelled).</summary>
        const int ResponseUserCancelled = -1005;
        /// <summary>The store's answer code for a general error.</summary>
        const int ResponseError = 6;
        /// <summary>The store's answer code for an item bought and not yet consumed.</summary>
        const int ResponseItemAlreadyOwned = 7;

        static bool s_isSetUp;
        static int s_orderCount;
        static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();

        /// <summary>Connects to the store; billingSupportedEvent follows.</summary>
        public static void init(string publicKey)
        {
            s_isSetUp = true;
            GoogleIABManager.PostBillingSupported();
        }

        /// <summary>Answers with the purchases bought and not yet consumed, and no store listings.</summary>
        public static void queryInventory(string[] skus)
        {
            if (!s_isSetUp)
            {
                GoogleIABManager.PostQueryInventoryFailed("Billing service is not set up");
                return;
            }
            GoogleIABManager.PostQueryInventorySucceeded(new List<GooglePurchase>(s_owned), new List<GoogleSkuInfo>());
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (!s_isSetUp)
            {
                GoogleIABManager.PostPurchaseFailed("Billing service is not set up", ResponseError);
                return;
            }
            if (!GoogleIABStandIn.IsPaid)
            {
                GoogleIABManager.PostPurchaseFailed("User cancelled: the purchase was not paid", ResponseUserCancelled);
                return;
            }
            if (s_owned.Exists(p => p.productId == sku))
            {
                GoogleIABManager.PostPurchaseFailed("Item already owned", ResponseItemAlreadyOwned);
                return;
            }

            GooglePurchase purchase = MakePurchase(sku, developerPayload ?? string.Empty);
            s_owned.Add(purchase);
            GoogleIABManager.PostPurchaseSucceeded(purchase);
        }

        public static void consumeProduct(string sku)
        {
            GooglePurchase purchase = s_owned.Find(p => p.productId == sku);
            if (!s_isSetUp || purchase == null)
            {
                GoogleIABManager.PostConsumeFailed("Item not owned: " + sku);
                return;
            }
            s_owned.Remove(purchase);
            GoogleIABManager.PostConsumeSucceeded(purchase);
        }

        internal static void ClearOwned()
        {
            s_owned.Clear();
        }

        static GooglePurchase MakePurchase(string sku, string developerPayload)
        {
            ++s_orderCount;
            string orderId = "GPA.STANDIN-" + s_orderCount.ToString("D4");
            long purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            string purchaseToken = Guid.NewGuid().ToString("N");
            string originalJson = MiniJSON.Json.Serialize(new Dictionary<string, object>()
            {
                { "orderId", orderId },
                { "productId", sku },
                { "purchaseTime", purchaseTime },
                { "purchaseState", 0 },
                { "developerPayload", developerPayload },
                { "purchaseToken", purchaseToken }
            });
            // There is no store key here: the signature is a digest of the purchase data, not an
            // RSA signature.
            string signature;
            using (SHA256 sha = SHA256.Create())
            {
                signature = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(originalJson)));
            }
            return new GooglePurchase(sku, orderId, developerPayload, originalJson, signature);
        }
    }
}
