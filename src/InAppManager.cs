using UnityEngine;
using System.Collections.Generic;
using Prime31;
using MiniJSON;

/// <summary>
/// Store purchases over the billing plugin. Requests go out through GoogleIAB; the plugin's answers
/// come back through InAppListener (added beside this component), which calls the On* methods
/// here, and those pass the outcome on to the static events that ShopManager listens to.
/// Purchases the store reports as owned stay in the purchased list until they are consumed.
/// </summary>
public class InAppManager : MonoSingleton<InAppManager>
{
    /// <summary>
    /// A purchase made or reported by the store and not yet consumed.
    /// </summary>
    public class PurchasedProductInfo
    {
        public string productID = string.Empty;
        public string orderID = string.Empty;
        public string payLoad = string.Empty;
        public string purchaseData = string.Empty;
        public string signature = string.Empty;

        /// <summary>
        /// What the game server checks the purchase with: the store's purchase data and its
        /// signature, as a JSON object {"purchaseData":..., "signature":...}.
        /// </summary>
        public string GetReceipt()
        {
            Dictionary<string, object> receipt = new Dictionary<string, object>();
            receipt.Add("purchaseData", purchaseData);
            receipt.Add("signature", signature);
            return Json.Serialize(receipt);
        }
    }

    class StoreProductInfo
    {
        public string productID;
        public string price;
        public string title;
        public string description;
        public string currencyCode;
        public string priceAmountMicros;
    }

    public delegate void PurchaseCompleteDelegate(bool result, PurchasedProductInfo data, string error, bool is_canceled, int errorCode);

    /// <summary>
    /// The inventory check ended; true when the store answered.
    /// </summary>
    public static event System.Action<bool> OnCheckInventoryCompleteEvent;
    /// <summary>
    /// A consume ended; the product id, or null when it failed.
    /// </summary>
    public static event System.Action<string> OnConsumeCompleteEvent;
    /// <summary>
    /// A purchase ended, with the purchase on success or the store's error otherwise.
    /// </summary>
    public static event PurchaseCompleteDelegate OnPurchaseCompleteEvent;

    // The billing plugin's response code for "billing unavailable".
    const int BILLING_UNAVAILABLE = 3;

    // The application's licence key for the store. The billing stand-in does not check it.
    const string BILLING_PUBLIC_KEY = "";

    bool m_isAvailable = false;
    bool m_isInitStarted = false;
    string[] m_productIDs = new string[0];

    List<PurchasedProductInfo> m_listPurchased = new List<PurchasedProductInfo>();
    Dictionary<string, StoreProductInfo> m_dicStoreProduct = new Dictionary<string, StoreProductInfo>();
    System.Action<bool> m_onQueryInventory = null;

    string m_awaitingPurchaseData = string.Empty;
    string m_awaitingSignature = string.Empty;

    /// <summary>
    /// True once the store has said that billing is supported.
    /// </summary>
    public bool IsAvailable
    {
        get { return m_isAvailable; }
        set { m_isAvailable = value; }
    }

    protected override void OnAwake()
    {
        DontDestroyOnLoad(gameObject);

        // The listener turns the plugin's events into calls on this manager.
        if (GetComponent<InAppListener>() == null)
        {
            gameObject.AddComponent<InAppListener>();
        }
    }

    /// <summary>
    /// Forgets the purchases and prices the store reported; a new inventory check fills them again.
    /// </summary>
    public void Clear()
    {
        m_listPurchased.Clear();
        m_dicStoreProduct.Clear();
        m_onQueryInventory = null;
        m_awaitingPurchaseData = string.Empty;
        m_awaitingSignature = string.Empty;
    }

    /// <summary>
    /// Sets the store product ids. The first call starts the billing service, whose answer starts
    /// the inventory check; later calls check the inventory again if billing is available.
    /// </summary>
    public void Init(string[] productIDs)
    {
        m_productIDs = (productIDs != null) ? productIDs : new string[0];

        if (!m_isInitStarted)
        {
            m_isInitStarted = true;
            GoogleIAB.init(BILLING_PUBLIC_KEY);
        }
        else if (m_isAvailable)
        {
            QueryInventory(null);
        }
    }

    /// <summary>
    /// Asks the store for owned purchases and prices of the product ids. callback (may be null)
    /// gets the outcome, after OnCheckInventoryCompleteEvent.
    /// </summary>
    public void QueryInventory(System.Action<bool> callback)
    {
        if (!m_isAvailable)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        m_onQueryInventory = callback;
        GoogleIAB.queryInventory(m_productIDs);
    }

    /// <summary>
    /// Starts a store purchase. payload travels with the purchase and comes back in it.
    /// </summary>
    public void PurchaseItem(string productID, string payload, string extra)
    {
        if (!m_isAvailable)
        {
            if (OnPurchaseCompleteEvent != null)
            {
                OnPurchaseCompleteEvent(false, null, "billing not available", false, BILLING_UNAVAILABLE);
            }
            return;
        }

        GoogleIAB.purchaseProduct(productID, payload);
    }

    /// <summary>
    /// Consumes an owned purchase so it can be bought again. Products not in the purchased list are
    /// not sent to the store.
    /// </summary>
    public void ConsumeItem(string productID)
    {
        if (!m_isAvailable || string.IsNullOrEmpty(productID))
        {
            return;
        }

        if (FindPurchased(productID) == null)
        {
            return;
        }

        GoogleIAB.consumeProduct(productID);
    }

    /// <summary>
    /// A copy of the owned purchases not yet consumed.
    /// </summary>
    public List<PurchasedProductInfo> GetPurchasedList()
    {
        return new List<PurchasedProductInfo>(m_listPurchased);
    }

    /// <summary>
    /// The store's price text for a product, or an empty string when the store gave none.
    /// </summary>
    public string GetStoreProductFormatedPrice(string productID)
    {
        StoreProductInfo info;
        if (!string.IsNullOrEmpty(productID) && m_dicStoreProduct.TryGetValue(productID, out info))
        {
            return info.price;
        }
        return string.Empty;
    }

    public void OnAddPurchasedProduct(GooglePurchase purchase)
    {
        if (purchase == null)
        {
            return;
        }

        AddPurchased(purchase.productId, purchase.originalJson, purchase.signature, purchase.orderId, purchase.developerPayload);
    }

    public void OnAddStoreProductInfo(string productID, string price, string title, string description, string currencyCode, string priceAmountMicros)
    {
        if (string.IsNullOrEmpty(productID))
        {
            return;
        }

        StoreProductInfo info = new StoreProductInfo();
        info.productID = productID;
        info.price = price;
        info.title = title;
        info.description = description;
        info.currencyCode = currencyCode;
        info.priceAmountMicros = priceAmountMicros;

        m_dicStoreProduct[productID] = info;
    }

    public void OnCheckInventoryComplete(bool result)
    {
        System.Action<bool> callback = m_onQueryInventory;
        m_onQueryInventory = null;

        if (OnCheckInventoryCompleteEvent != null)
        {
            OnCheckInventoryCompleteEvent(result);
        }

        if (callback != null)
        {
            callback(result);
        }
    }

    /// <summary>
    /// The store verified data comes just before the purchase itself; it is kept for that purchase.
    /// </summary>
    public void OnAwaitingVerificationData(string purchaseData, string signature)
    {
        m_awaitingPurchaseData = (purchaseData != null) ? purchaseData : string.Empty;
        m_awaitingSignature = (signature != null) ? signature : string.Empty;
    }

    /// <summary>
    /// A purchase succeeded: it is kept as owned until consumed and reported to the listeners.
    /// </summary>
    public void OnPurchase(string productID, string purchaseData, string signature, string orderID, string payload)
    {
        if (string.IsNullOrEmpty(purchaseData))
        {
            purchaseData = m_awaitingPurchaseData;
        }
        if (string.IsNullOrEmpty(signature))
        {
            signature = m_awaitingSignature;
        }
        m_awaitingPurchaseData = string.Empty;
        m_awaitingSignature = string.Empty;

        PurchasedProductInfo info = AddPurchased(productID, purchaseData, signature, orderID, payload);

        if (OnPurchaseCompleteEvent != null)
        {
            OnPurchaseCompleteEvent(true, info, string.Empty, false, 0);
        }
    }

    public void OnPurchaseError(string error, bool isCanceled, int errorCode)
    {
        m_awaitingPurchaseData = string.Empty;
        m_awaitingSignature = string.Empty;

        if (OnPurchaseCompleteEvent != null)
        {
            OnPurchaseCompleteEvent(false, null, error, isCanceled, errorCode);
        }
    }

    /// <summary>
    /// A consume ended: a product id removes that purchase from the owned list; null means failure.
    /// </summary>
    public void OnConsumeProduct(string productID)
    {
        if (!string.IsNullOrEmpty(productID))
        {
            PurchasedProductInfo info = FindPurchased(productID);
            if (info != null)
            {
                m_listPurchased.Remove(info);
            }
        }

        if (OnConsumeCompleteEvent != null)
        {
            OnConsumeCompleteEvent(productID);
        }
    }

    PurchasedProductInfo FindPurchased(string productID)
    {
        for (int i = 0; i < m_listPurchased.Count; ++i)
        {
            if (m_listPurchased[i].productID == productID)
            {
                return m_listPurchased[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The same order reported twice (inventory and purchase) is kept once.
    /// </summary>
    PurchasedProductInfo AddPurchased(string productID, string purchaseData, string signature, string orderID, string payload)
    {
        for (int i = 0; i < m_listPurchased.Count; ++i)
        {
            PurchasedProductInfo owned = m_listPurchased[i];
            if (owned.productID == productID && owned.orderID == orderID)
            {
                return owned;
            }
        }

        PurchasedProductInfo info = new PurchasedProductInfo();
        info.productID = (productID != null) ? productID : string.Empty;
        info.purchaseData = (purchaseData != null) ? purchaseData : string.Empty;
        info.signature = (signature != null) ? signature : string.Empty;
        info.orderID = (orderID != null) ? orderID : string.Empty;
        info.payLoad = (payload != null) ? payload : string.Empty;

        m_listPurchased.Add(info);
        return info;
    }
}
