// Stand-in for Prime31.GoogleIABManager (Google Play billing plugin, not available here): the
// static events through which the store answers, raised from a hidden component's Update on the
// frame after the call that asked, as the store answers later.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Post queues each answer as a closure and, when no instance exists, creates a GameObject kept
    /// across scene loads that carries this component; its Update runs only the closures queued
    /// when it starts, so an answer posted by a handler waits for the next frame.
    /// </summary>
    public class GoogleIABManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        static GoogleIABManager s_instance;
        static readonly Queue<Action> s_pending = new Queue<Action>();

        void Update()
        {
            int count = s_pending.Count;
            for (int i = 0; i < count; ++i)
            {
                s_pending.Dequeue()();
            }
        }

        static void Post(Action action)
        {
            s_pending.Enqueue(action);
            if (s_instance == null)
            {
                GameObject go = new GameObject("GoogleIABManager");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<GoogleIABManager>();
            }
        }

        internal static void PostBillingSupported()
        {
            Post(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
        }

        internal static void PostQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            Post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); });
        }

        internal static void PostQueryInventoryFailed(string error)
        {
            Post(() => { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); });
        }

        internal static void PostPurchaseSucceeded(GooglePurchase purchase)
        {
            Post(() =>
            {
                if (purchaseCompleteAwaitingVerificationEvent != null)
                {
                    purchaseCompleteAwaitingVerificationEvent(purchase.originalJson, purchase.signature);
                }
                if (purchaseSucceededEvent != null)
                {
                    purchaseSucceededEvent(purchase);
                }
            });
        }

        internal static void PostPurchaseFailed(string error, int response)
        {
            Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); });
        }

        internal static void PostConsumeSucceeded(GooglePurchase purchase)
        {
            Post(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); });
        }

        internal static void PostConsumeFailed(string error)
        {
            Post(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); });
        }
    }
}
