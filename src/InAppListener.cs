/*
 * Forwards Google Play billing events from the Prime31 GoogleIABManager to the InAppManager
 * singleton. Handlers are attached in OnEnable and detached in OnDisable, so events reach
 * InAppManager only while this component is enabled. When billing is supported, an inventory query
 * starts. Its result feeds owned purchases and store prices into InAppManager and then signals
 * completion. Purchases, consumes and verification data are passed on as they arrive.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;


public class InAppListener : MonoBehaviour
{
    /// <summary>
    /// Each += here has a matching -= in OnDisable, so the static events stop holding this
    /// component once it is disabled.
    /// </summary>
    void OnEnable()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;

        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
    }


    void OnDisable()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;

        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;

        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
    }

    void billingSupportedEvent()
    {
        // 인벤 토리 사용 가능 설정 한 후
        InAppManager.Instance.IsAvailable = true;
        // 인벤토리 확인
        InAppManager.Instance.QueryInventory(null);
    }

    void billingNotSupportedEvent(string error)
    {
        // Unsupported billing ends the inventory check with false, the same as a failed query.
        InAppManager.Instance.OnCheckInventoryComplete(false);
    }

    void purchaseSucceededEvent(GooglePurchase purchase)
    {       
        InAppManager.Instance.OnPurchase(purchase.productId, purchase.originalJson, purchase.signature, purchase.orderId, purchase.developerPayload);       
    }

    void purchaseFailedEvent(string error, int result)
    {
        // The second argument is true only when result equals -1005; the raw result is passed as
        // well.
        InAppManager.Instance.OnPurchaseError(error, result == -1005, result);
    }

    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {        
        InAppManager.Instance.OnConsumeProduct(purchase.productId);
    }

    void consumePurchaseFailedEvent(string error)
    {
        // A failed consume reuses OnConsumeProduct with a null product id, so one callback covers
        // both outcomes and null marks the failure.
        InAppManager.Instance.OnConsumeProduct(null);
    }

    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    { 
        InAppManager.Instance.OnAwaitingVerificationData(purchaseData, signature);
    }

    void queryInventorySucceededEvent(
        List<GooglePurchase> listPurchases, 
        List<GoogleSkuInfo> listSkuInfo)
    {  
        // Owned purchases are registered first and store info second.
        // OnCheckInventoryComplete(true) runs only after both lists have been handed over.
        int nCount = listPurchases.Count;
        for ( int i = 0; i < nCount; ++i  )
        {
            InAppManager.Instance.OnAddPurchasedProduct(listPurchases[i]);
        }

        nCount = listSkuInfo.Count;
        for(int i=0; i < nCount; ++i )
        {
            GoogleSkuInfo sku_info = listSkuInfo[ i ];
            // Only id, price, title and description come from the SKU; the last two arguments are
            // passed as empty strings.
            InAppManager.Instance.OnAddStoreProductInfo(
                sku_info.productId, 
                sku_info.price, 
                sku_info.title, 
                sku_info.description, 
                string.Empty,
                string.Empty);
        }

        InAppManager.Instance.OnCheckInventoryComplete(true);
    }

    void queryInventoryFailedEvent(string error)
    {
        InAppManager.Instance.OnCheckInventoryComplete(false);
    }
}
