/*
 * Singleton that runs shop purchases between UI popups, the game server and the in-app store.
 * Store items go through BuyProductCheck, then OnProductCheck, which starts the store purchase
 * with the server token. OnInAppPurchase then forwards the receipt, and OnBuyProduct applies the
 * server result. Coin and jewel items go through OnBuyPopup and SendBuyProdudct, and curation
 * deals go through SendBuyCuration. Unfinished store purchases found after an inventory check are
 * replayed one at a time by a coroutine, gated by m_isRePurchaseProcessing. m_BuyIteminfo,
 * m_BuyCurationIndex and m_isEquipUnLock carry the pending purchase from the send to its result,
 * so one purchase is tracked at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FyberPlugin;

using UnityEngine;
using MiniGolfKing.Protocol;
using System.Linq;

public class ShopManager : MonoBehaviourObject
{
    private static ShopManager s_instance = null;
    public static ShopManager  Instance
    {
        get
        {
            // Reuses a ShopManager already in the scene, and creates one only when none is found.
            if (s_instance == null)
            {
                     s_instance = FindObjectOfType( typeof ( ShopManager ) ) as ShopManager;
                
                if ( s_instance == null )
                {
                    s_instance = Utility.EditmodeCreateGameObject  <ShopManager>( "ShopManager" );
                }
            }
            return s_instance;
        }
    }
    /// <summary>
    /// Tick of the next allowed curation refresh from the server; zero lets OnShopSync request at
    /// once.
    /// </summary>
    private long                            m_ShopSyncTick              = 0;
    /// <summary>
    /// Token from the last successful product check, or -1 after a failed one.
    /// </summary>
    private long                            m_PurchaseToken             = 0;
    private List<CShopCurationInfo>         m_ListShopCurationInfo      = new List<CShopCurationInfo>();
    /// <summary>
    /// Product of the pending purchase. OnProductCheck and OnBuyProduct read it, and curation
    /// purchases set it to null.
    /// </summary>
    private ReferenceTable.CRefShopProduct  m_BuyIteminfo               = null;
    private int                             m_CurationSectionID         = 0;
    /// <summary>
    /// Index into m_ListShopCurationInfo of the curation being bought; -1 selects the regular
    /// product path in OnBuyProduct.
    /// </summary>
    private int                             m_BuyCurationIndex          = -1;
    private bool                            m_isShopSync                = false;
    /// <summary>
    /// Product IDs that may not be bought again. A sync reply replaces the list, and a successful
    /// buy of a non-repurchaseable product appends to it.
    /// </summary>
    public  List<int>                       m_ListRestrictRefShopProductID = new List<int>();

    List<CShopOfferInfo>                    m_ListShopOfferInfo         = new List<CShopOfferInfo>();

    /// <summary>
    /// Queue of store purchases to resend; RePurchaseProcess works on index 0, and
    /// SetNextInappProduct removes it.
    /// </summary>
    private List<InAppManager.PurchasedProductInfo>  m_listProducts             = new List<InAppManager.PurchasedProductInfo>();
    private List<string>                                m_ListProductid             = new List<string>();
    /// <summary>
    /// True while a replayed purchase awaits its consume or error result; the coroutine sends
    /// nothing new until it clears.
    /// </summary>
    private bool                                        m_isRePurchaseProcessing    = false;
    private System.Action                               m_actionProcessEnd          = null;

    /// <summary>
    /// One-shot flags set when a new unlock or coin offer arrives, and cleared when its popup is
    /// shown.
    /// </summary>
    private bool                                        m_isUnLockStage             = false;
    private bool                                        m_isCoinOffer               = false;
    private bool                                        m_isEquipUnLock             = false;
    private EShopSectionType                            m_SelectSectionType;
    private EItemType                                   m_SelectItemType;
    /// <summary>
    /// Set when missing jewels stopped an equipment purchase, so ShopMove closes the equipment
    /// popup before opening the shop.
    /// </summary>
    private bool                                        m_isEquipCheck              = false;

    private string m_inAppData = string.Empty;

    //---------------------------------------------------------------------------------------------------
    public bool IsRePurchaseProcessing
    {
        get { return m_isRePurchaseProcessing; }
    }
    public bool IsShopSync
    {
        get { return m_isShopSync; }
    }

    //---------------------------------------------------------------------------------------------------
    private PanelMiniGolfMainTop panelMiniGolfMainTop
    {
        get
        {
            return PrefabManager.Instance.panelMiniGolfMainTop;
        }
    }
    private PanelShop panelShop
    {
        get
        {
            return PrefabManager.Instance.panelShop;
        }
    }
    void Awake()
    {
        // The handlers are static events on InAppManager; OnDestroy removes the same three.
        InAppManager.Instance.Clear();
        InAppManager.OnCheckInventoryCompleteEvent += OnInvenCheckComplete;
        InAppManager.OnConsumeCompleteEvent += OnInAppConsume;
        InAppManager.OnPurchaseCompleteEvent += OnInAppPurchase;
    }

    /// <summary>
    /// Unity calls this when the object is destroyed, so the static event handlers are removed
    /// from this instance.
    /// </summary>
    void OnDestroy()
    {
        InAppManager.OnCheckInventoryCompleteEvent -= OnInvenCheckComplete;
        InAppManager.OnConsumeCompleteEvent -= OnInAppConsume;
        InAppManager.OnPurchaseCompleteEvent -= OnInAppPurchase;
    }

    /// <summary>
    /// Collects the store product IDs of every section and registers them with the store. Products
    /// whose ID is "0" are skipped, so a section holding IDs "0" and "A" adds only "A".
    /// </summary>
    public void InAppInit()
    {
        m_ListProductid.Clear();
        foreach (var item in DataManager.Instance.DicSectionInfos)
        {
            List<ReferenceTable.CRefShopProduct> pro_list = DataManager.Instance.GetProductList(item.Value.SectionID);
            if (null == pro_list)
                continue;
            for (int i = 0; i < pro_list.Count; ++i)
            {
                if (string.Compare(pro_list[i].ProductID, "0") != 0)
                {
                    m_ListProductid.Add(pro_list[i].ProductID);
                }
            }
        }

        // The collected list stays in place; OnInvenCheckComplete later consumes these IDs when no
        // purchases are waiting.
        InAppManager.Instance.Init(m_ListProductid.ToArray());
    }

    private void OnInAppPurchase(bool result, InAppManager.PurchasedProductInfo data, string error, bool is_canceled, int errorCode)
    {
        if (result)
        {
            // Resetting the curation index sends the server result down the regular product path
            // in OnBuyProduct.
            m_BuyCurationIndex = -1;
            long token = 0;
            if (!string.IsNullOrEmpty(data.payLoad))
            {
                // The payload is parsed back into the token; an empty payload sends token 0.
                token = long.Parse(data.payLoad);
            }
            ReferenceTable.CRefShopProduct info = DataManager.Instance.GetProductInfo(data.productID);
            // A store product missing from the reference data gets no server call.
            if (null != info)
            {
                MiniGolfNetwork.Instance.SendBuyProduct(info.ID, info.SectionID
                    , false, EEquipGrade.None, 0, data.GetReceipt(), token, data.orderID);
            }
        }
        else
        {
            // Only error code 7 shows the purchase-fail notice, but every failure closes the touch
            // blocker.
            if (errorCode == 7)
            {
                UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.PurchaseFail, NoticeButtonType.Ok, null, null);
            }
            UIPopupPanelManager.Instance.CloseTouchDefence();
        }
    }

    private void OnInAppConsume(string product_id)
    {
        // A finished consume advances the replay queue.
        SetNextInappProduct(product_id);
    }

    private void OnInvenCheckComplete(bool result)
    {
        if (result)
        {
            // Pending purchases start the replay, with the restore reward check as its end
            // callback.
            bool exist = CheckExistProductsToConsume( OnRePurchaseProcessEnd );
            if (!exist)
            {
                // With nothing to replay, every registered product ID is consumed and the list is
                // cleared, so this runs once per InAppInit.
                for (int i = 0; i < m_ListProductid.Count; ++i)
                {
                    InAppManager.Instance.ConsumeItem(m_ListProductid[i]);
                }

                m_ListProductid.Clear();
            }
        }
    }

    void SetNextInappProduct(string product_id)
    {
        // Drops the head of the queue whatever product ID was passed, then reopens the gate so the
        // coroutine sends the next entry.
        if (m_listProducts != null && m_listProducts.Count > 0)
            m_listProducts.RemoveAt(0);
        m_isRePurchaseProcessing = false;
    }

    IEnumerator RePurchaseProcess()
    {
        m_isRePurchaseProcessing = false;
        // The loop yields every frame. For a queue of A and B, A is sent, the loop waits until its
        // consume or error reopens the gate, and B is sent on a later frame.
        while (m_listProducts.Count > 0)
        {
            if (m_isRePurchaseProcessing == false)
            {
                m_isRePurchaseProcessing = true;
                ReferenceTable.CRefShopProduct info = DataManager.Instance.GetProductInfo(m_listProducts[0].productID);
                long token = 0;
                if (!string.IsNullOrEmpty(m_listProducts[0].payLoad))
                {
                    token = long.Parse(m_listProducts[0].payLoad);
                }

                // An entry with no reference data is dropped at once, so the loop moves on next
                // frame without a server call.
                if (info == null)
                {
                    SetNextInappProduct(m_listProducts[0].productID);
                }
                else
                {
                    // The true flag marks this as a replay, unlike the false sent from a live
                    // purchase.
                    MiniGolfNetwork.Instance.SendBuyProduct(info.ID, info.SectionID, true, EEquipGrade.None, 0, m_listProducts[0].GetReceipt(), token, m_listProducts[0].orderID);
                }
                // Stored so OnBuyProduct, and the consume it makes, refer to the replayed product.
                m_BuyIteminfo = info;
            }
            yield return null;
        }

        // Runs only after the queue is empty.
        Utility.SafeInvoke( m_actionProcessEnd );
    }

    bool CheckExistProductsToConsume( System.Action _action )
    {
        List<InAppManager.PurchasedProductInfo> list = InAppManager.Instance.GetPurchasedList();
        // An empty store list leaves the existing queue and coroutine untouched.
        if (list.Count > 0)            
        {
            m_listProducts = list;
            m_actionProcessEnd = _action;
            // Stopping by name first means a second call restarts the replay rather than running
            // two loops on one queue.
            StopCoroutine( "RePurchaseProcess" );
            StartCoroutine( "RePurchaseProcess" );
        }
        // The result reflects m_listProducts, which can still hold an earlier queue when the store
        // list was empty.
        return m_listProducts != null && m_listProducts.Count > 0;
    }

    private void OnRePurchaseProcessEnd()
    {
        // The restore reward plays only on the main menu phase with the order popup up and a
        // non-empty restore list.
        if (PrefabManager.Instance.panelMiniGolfMainStageSelect.IsOrderPopup() && PhaseManager.Instance.CurrentPhase == CommonDefine.Phase.MiniGolfMainMenu && 0 < GiftManager.Instance.GetRetoreList.Count)
        {
            GiftManager.Instance.PlayRestoreReward( false );
        }
    }

    public void OnProductCheck( EErrorCode _eErrorCode, long _PurchaseToken )
    {
        UIPopupPanelManager.Instance.CloseTouchDefence();
        if ( _eErrorCode == EErrorCode.Success )
        {
            m_PurchaseToken = _PurchaseToken;
            // m_BuyIteminfo comes from the preceding BuyProductCheck, so that call must come
            // first; the token travels as the purchase payload.
            InAppManager.Instance.PurchaseItem(m_BuyIteminfo.ProductID, m_PurchaseToken.ToString(), string.Empty);
		}
        else
        {
            // On failure no store purchase starts.
            m_PurchaseToken = -1;
        }
    }

    public bool BuyProductCheck( ReferenceTable.CRefShopProduct _info )
    {
        if ( _info == null )
            return false;
        // The product is remembered so the check reply in OnProductCheck knows what to buy.
        MiniGolfNetwork.Instance.SendBuyProductCheck( _info.ID, _info.SectionID );
        m_BuyIteminfo = _info;
        return true;
    }

    public bool OnBuyPopup(ReferenceTable.CRefShopProduct _info)
    {
        if(_info == null)
        {
            return false;
        }

        m_BuyIteminfo = _info;
        EItemType type = (EItemType)_info.ItemType;
        // Coin, Cash and Chest products open a confirmation popup that calls SendBuyProdudct;
        // Equip and all other types send at once.
        switch (type)
        {
            case EItemType.Coin:
            case EItemType.Cash:
                UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonMoney, true);
                PrefabManager.Instance.panelPopupCommonMoney.Play(type, _info, SendBuyProdudct);
                break;

            case EItemType.Chest:
                ReferenceTable.CRefTreasureChest info = DataManager.Instance.GetChestConfig(_info.ItemKey);
                // With no chest config nothing is shown or sent, yet the method still returns
                // true.
                if (info != null)
                {
                    // A chest that guarantees any rare or epic cards uses the guarantee popup.
                    if (info.MinRareCardAmount > 0 || info.MinEpicCardAmount > 0)
                    {
                        UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonGuaranteeChest, true);
                        PrefabManager.Instance.panelPopupCommonGuaranteeChest.Play(info, _info, true, true, SendBuyProdudct);
                    }
                    else
                    {
                        UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonChest, true);
                        PrefabManager.Instance.panelPopupCommonChest.Play(info, _info, false, true, SendBuyProdudct);
                    }
                }
                break;

            case EItemType.Equip:
                // Remembers whether the equipment is new, so a success shows the
                // acquired-equipment popup only for a first copy.
                if (EquipManager.Instance.GetMyEquipItem(_info.ItemKey) == null)
                {
                    m_isEquipUnLock = true;
                }
                else
                {
                    m_isEquipUnLock = false;
                }
                SendBuyProdudct(_info);
                break;

            default:
                SendBuyProdudct(_info);
                break;
        }

        return true;
    }

    public void SendBuyProdudct( ReferenceTable.CRefShopProduct _info )
    {
        // The curation index and equip flag are reset before the null check, so even a null call
        // clears the last purchase state.
        m_BuyCurationIndex = -1;
        m_isEquipCheck = false;
        if ( _info == null )
            return;
        // Too few jewels for PriceCash sends the player toward the cash shop instead of the
        // server.
        if (MiniGolfAccountManager.Instance.IsJewelCheck(_info.PriceCash) == false)
        {
            if(_info.ItemType == (int)EItemType.Equip)
            {
                m_isEquipCheck = true;
            }
            OnShopMovePopup(EItemType.Cash);
            return;
        }

        m_BuyIteminfo = _info;
        // Non-store purchase: no receipt, token 0 and no order ID.
        MiniGolfNetwork.Instance.SendBuyProduct( _info.ID, _info.SectionID, false, EEquipGrade.None, 0, string.Empty, 0, string.Empty );
    }

    //---------------------------------------------------------------------------------------------------
    // 이 상점에 보유한 상품들을 구입한다.
    public bool SendBuyCuration( CShopCurationInfo _info )
    {
        m_isEquipCheck = false;
        if ( _info != null )
        {
            // A null product skips the revenue and consume step in OnBuyProduct for curation
            // deals.
            m_BuyIteminfo = null;
            if (EquipManager.Instance.GetMyEquipItem(_info.i32RefEquipID) == null)
            {
                m_isEquipUnLock = true;
            }
            else
            {
                m_isEquipUnLock = false;
            }

            //구입하고자 하는 이 아이템을 구입한 횟수.
            int curation_price = DataManager.Instance.GetCurationPrice(_info.i32PurchaseCount + 1, _info.eEquipGrade);
            // Unowned equipment has its price multiplied by the grade multiplier in
            // SetCurationPrice.
            curation_price = SetCurationPrice(_info.i32RefEquipID, curation_price, _info.eEquipGrade);
            // A zero price counts as not for sale, and nothing is sent.
            if (curation_price == 0)
            {
                return false;
            }
            if (MiniGolfAccountManager.Instance.IsJewelCheck(curation_price) == false)
            {
                OnShopMovePopup(EItemType.Cash);
                m_isEquipCheck = true;
                return false;
            }
            // Curation purchases send product ID 0 with the curation section, and the equipment ID
            // and grade pick the item.
            MiniGolfNetwork.Instance.SendBuyProduct( 0, m_CurationSectionID, false, _info.eEquipGrade, _info.i32RefEquipID, string.Empty, 0, string.Empty );
            // 구입할 아이템의 번호를 백업해둔다.
            for ( int i = 0 ; i < m_ListShopCurationInfo.Count ; ++i )
            {
                // The loop doesn't break, so the last matching entry's index is kept for
                // OnBuyProduct.
                if ( m_ListShopCurationInfo[ i ].i32RefEquipID == _info.i32RefEquipID )
                    m_BuyCurationIndex = i;
            }
            return true;
        }

        return false;
    }

    //---------------------------------------------------------------------------------------------------
    // 클라이언트에 맞는 상품만 구매할 수 있다.
    public bool IsClientVersen(ReferenceTable.CRefShopProduct _product)
    {
        bool isMin = false;
        bool isMax = false;

        // "0" on either bound means no limit; otherwise the build version string must sort at or
        // above the minimum and at or below the maximum.
        if (_product.BundleVersionMinGoogle.CompareTo("0") == 0)
        {
            isMin = true;
        }
        else
        {
            if (Version.AOS.BuildVersionDetailString.CompareTo(_product.BundleVersionMinGoogle) != -1)
            {
                isMin = true;
            }
        }
            
        if (_product.BundleVersionMaxGoogle.CompareTo("0") == 0)
        {
            isMax = true;
        }
        else
        {
            if (Version.AOS.BuildVersionDetailString.CompareTo(_product.BundleVersionMaxGoogle) != 1)
            {
                isMax = true;
            }
        }

        return (isMin && isMax);
    }

    //---------------------------------------------------------------------------------------------------
    // 구매 중복 에러 체크
    public bool IsDuplicationBuy(int _id)
    {

        // Returns false when the ID is restricted and true when the product may be bought.
        for (int i = 0; i < m_ListRestrictRefShopProductID.Count; i++)
        {
            if (m_ListRestrictRefShopProductID[i] == _id)
            {
                return false;
            }
        }

        return true;
    }

    //---------------------------------------------------------------------------------------------------
    public void OnBuyProduct( EErrorCode _eErrorCode )
    {
        // The touch blocker closes before any branch, whatever the error code.
        UIPopupPanelManager.Instance.CloseTouchDefence();
        switch ( _eErrorCode  )
        {
            case EErrorCode.Success:
                if ( m_BuyCurationIndex != -1 )
                {
                    //특가상품아이템 구매
                    m_ListShopCurationInfo[ m_BuyCurationIndex ].i32PurchaseCount++;
                    // The lookup runs after the buy, so a previously unowned item is found and
                    // shown with amount 1.
                    if (m_isEquipUnLock)
                    {
                        EquipItemInfo info = EquipManager.Instance.GetMyEquipItem(m_ListShopCurationInfo[m_BuyCurationIndex].i32RefEquipID);
                        if (info != null)
                        {
                            UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelBuyEquipment, false);
                            PrefabManager.Instance.panelBuyEquipment.SetOpenPopup(info, 1);
                        }
                    }

                    // Refreshes with the next price and the remaining count; a grade allowing 5
                    // buys with 3 made shows 2 left and the price of the fourth.
                    PrefabManager.Instance.panelPopupEquip.EquipItemUIRefresh(
                        m_ListShopCurationInfo[m_BuyCurationIndex].i32RefEquipID,
                        DataManager.Instance.GetCurationPrice(m_ListShopCurationInfo[m_BuyCurationIndex].i32PurchaseCount + 1,
                        m_ListShopCurationInfo[m_BuyCurationIndex].eEquipGrade),
                        DataManager.Instance.GetCurationBuyCount(m_ListShopCurationInfo[m_BuyCurationIndex].eEquipGrade) - m_ListShopCurationInfo[m_BuyCurationIndex].i32PurchaseCount);
                }
                else
                {
                    switch ((EItemType)m_BuyIteminfo.ItemType)
                    {
                        case EItemType.Equip:
                            if (m_isEquipUnLock)
                            {
                                EquipItemInfo info = EquipManager.Instance.GetMyEquipItem(m_BuyIteminfo.ItemKey);
                                if (info != null)
                                {
                                    UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelBuyEquipment, false);
                                    PrefabManager.Instance.panelBuyEquipment.SetOpenPopup(info, m_BuyIteminfo.ItemAmount);
                                }
                            }
                            PrefabManager.Instance.panelPopupEquip.EquipItemUIRefresh(true);
                            break;

                        case EItemType.Coin:
                            // The gain effect is skipped while replaying old purchases.
                            if (m_isRePurchaseProcessing == false)
                            {
                                PrefabManager.Instance.panelMiniGolfMainTop.ActiveGetCoin(true);
                            }
                            break;

                        case EItemType.Cash:
                            if (m_isRePurchaseProcessing == false)
                            {
                                PrefabManager.Instance.panelMiniGolfMainTop.ActiveGetCash(true);
                            }
                            break;

                        case EItemType.Chest:
                            break;
                    }

                    // Products marked not repurchaseable are blocked locally right away without
                    // waiting for a shop sync.
                    if (m_BuyIteminfo.Repurchaseable == 0)
                    {
                        m_ListRestrictRefShopProductID.Add(m_BuyIteminfo.ID);
                    }
                }

                panelMiniGolfMainTop.SetUserInfo(false);
                panelShop.SetShopInfo();
                if(PrefabManager.Instance.panelMiniGolfMainStageSelect._activeSelf)
                {
                    PrefabManager.Instance.panelMiniGolfMainStageSelect.InitOfferBtn();
                }

                if (m_BuyIteminfo != null && 0< m_BuyIteminfo.IAP)
                {
                    // IAP holds the price in hundredths, so 499 reports 4.99 as revenue.
                    float price = m_BuyIteminfo.IAP * 0.01f;
                    AdJustManager.Instance.AJRevenue(price, m_BuyIteminfo.ProductID);
                    //리씨트 에러 방지.
                    InAppManager.Instance.ConsumeItem(m_BuyIteminfo.ProductID);
                }
                break;

            case EErrorCode.Shop_Error_Already_Used_Receipt:
                // The receipt is already used, so consuming it clears the store copy; a replay
                // then advances through the consume event.
                InAppManager.Instance.ConsumeItem(m_BuyIteminfo.ProductID);
                break;

            case EErrorCode.Shop_Error_Invalid_Purchase_Info:
                // During replay an invalid entry is skipped so the queue keeps moving.
                if (m_isRePurchaseProcessing)
                {
                    SetNextInappProduct(null);
                }
                break;
            case EErrorCode.Shop_Error_Can_Not_Find_CurationInfo:
            case EErrorCode.Shop_Error_Not_Exists_CurationEquip:
                // Missing curation data triggers a fresh sync, subject to the refresh tick.
                OnShopSync();
                panelShop.SetShopInfo();
                break;

            default:
                if (m_isRePurchaseProcessing)
                {
                    SetNextInappProduct(null);
                }
                break;
        }
    }

    //---------------------------------------------------------------------------------------------------
    // 상품정보를 전부 초기화한다.
    public void ClearShopInfo()
    {
        m_ListShopCurationInfo.Clear();
        m_ListRestrictRefShopProductID.Clear();
        m_ShopSyncTick      = 0;
        m_PurchaseToken     = 0;
    }

    //---------------------------------------------------------------------------------------------------
    // ShopCurationInfo 를 저장한다.
    public void SetCurationInfo( Pack_SyncShopCurationInfo packet )
    {
        m_ShopSyncTick = packet.i64NextCurationTimeTick;
        // Keeps the packet's list itself, not a copy.
        m_ListShopCurationInfo = packet.listShopCurationInfo;
    }

    //---------------------------------------------------------------------------------------------------
    // ShopCurationInfo 를 가져간다.
    public List<CShopCurationInfo> GetCurationInfo()
    {
        return m_ListShopCurationInfo;
    }

    //---------------------------------------------------------------------------------------------------
    // ShopCurationSectionId 를 저장한다.
    public void SetCurationSectionID( int _id )
    {
        m_CurationSectionID = _id;
    }

    public void OnShopSync()
    {
        // A nonzero tick still in the future against server time blocks the request; a tick of 0
        // always sends.
        if(m_ShopSyncTick != 0)
        {
            if (m_ShopSyncTick > MiniGolfNetwork.Instance.ServerTime.Ticks)
            {
                return;
            }
        }
        MiniGolfNetwork.Instance.SyncShopReq(m_ShopSyncTick);   
        // Cleared until the reply arrives in the overload below.
        m_isShopSync = false;
    }

    public void OnShopSync(EErrorCode eErrorCode, List<int> listRestrictRefShopProductID)
    {
        // Marked synced and the restricted list replaced, whatever error code the reply carries.
        m_isShopSync = true;
        m_ListRestrictRefShopProductID = listRestrictRefShopProductID;
    }

    public long GetCurationRefreshTick()
    {
        return m_ShopSyncTick;
    }

    /// <summary>
    /// 서버에 오퍼 정보 받은 리스트 셋팅
    /// </summary>
    public void SetOfferList(List<CShopOfferInfo> listShopOfferInfo)
    {
        m_ListShopOfferInfo = listShopOfferInfo;
    }

    public void OfferListActive(CShopOfferInfo _offerinfo, bool isActive)
    {
        bool isUpdate = false;
        // Only the first offer in the section is examined. The same ID while activating replaces
        // it, and any other case deletes it.
        for (int i = 0; i < m_ListShopOfferInfo.Count; i++)
        {
            if (m_ListShopOfferInfo[i].eSectionType == _offerinfo.eSectionType)
            {
                if (true == isActive && m_ListShopOfferInfo[i].i32ID == _offerinfo.i32ID)
                {
                    m_ListShopOfferInfo[i] = _offerinfo;
                    isUpdate = true;
                }
                else
                {
                    OnDeleteOffer(m_ListShopOfferInfo[i]);
                }
                break;
            }
        }

        // For example, section UnlockOffer holds ID 5 and ID 7 arrives active: 5 is deleted, 7 is
        // appended and the unlock popup flag is set.
        if (false == isUpdate && true == isActive)
        {
            //오퍼를 보낼때 중복되어서 남아있는 오퍼만 보내준다. isUpdate == false && isActive == true 라는 것은 기존에 없던 오퍼
            if (_offerinfo.eSectionType == EShopSectionType.UnlockOffer)
            {
                m_isUnLockStage = true;
            }
            else if (_offerinfo.eSectionType == EShopSectionType.Stake3Offer)
            {
                m_isCoinOffer = true;
            }

            m_ListShopOfferInfo.Add(_offerinfo);
        }

        if (PrefabManager.Instance.panelMiniGolfMainStageSelect._activeSelf)
        {
            PrefabManager.Instance.panelMiniGolfMainStageSelect.InitOfferBtn();
        }
    }

    /// <summary>
    /// 오퍼현황에서 제거
    /// </summary>
    /// <param name="_offerinfo"></param>
    public void OnDeleteOffer(CShopOfferInfo _offerinfo)
    {
        // Removes the first offer with the same ID, whatever its section.
        for (int i = 0; i < m_ListShopOfferInfo.Count; i++)
        {
            if (m_ListShopOfferInfo[i].i32ID == _offerinfo.i32ID)
            {
                m_ListShopOfferInfo.RemoveAt(i);
                //RemoveAt 했으므로 break
                break;
            }
        }
    }

    /// <summary>
    /// 오퍼정보 리턴
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public CShopOfferInfo GetOffer(EShopSectionType _type)
    {
        // First offer of the section, or null when there is none.
        for (int i = 0; i < m_ListShopOfferInfo.Count; i++)
        {
            if (m_ListShopOfferInfo[i].eSectionType == _type)
            {
                return m_ListShopOfferInfo[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 오퍼시간 체크(true - 유지, false - 제거)
    /// </summary>
    /// <param name="_Type"></param>
    /// <param name="_start"></param>
    /// <param name="_end"></param>
    /// <returns></returns>
    public bool ShopTimeCheck(byte _Type, DateTime _start, DateTime _end)
    {
        EShopSalesType type = (EShopSalesType)_Type;
        DateTime curTime         = MiniGolfNetwork.Instance.ServerTime;
        switch (type)
        {
            // Always only needs the start to have passed.
            case EShopSalesType.Always:
                if (curTime < _start)
                {
                    return false;
                }
                break;
            case EShopSalesType.RepeatWeekly:
                if (curTime < _start)
                {
                    return false;
                }
                // Moves the current time back by whole weeks since the start date and tests it
                // against the first window. With the start on day 0 and now on day 15, mul is 2,
                // and the check falls on day 1.
                int diffDay = (curTime.Date - _start.Date).Days;
                int mul = (diffDay == 0) ? 0 : diffDay / 7;
                DateTime check = curTime.AddDays(-mul * 7);

                if (check < _start || check > _end)
                {
                    return false;
                }
                break;
            case EShopSalesType.Once:
                // The window includes both ends.
                if (curTime < _start || _end < curTime)
                {
                    return false;
                }
                break;
        }

        // Sales types not listed pass.
        return true;
    }

    public DateTime SetUnlockOffer(UnlockOfferUI offerUI, ref ReferenceTable.CRefShopProduct productinfo)
    {
        CShopOfferInfo check = GetOffer(EShopSectionType.UnlockOffer);
        // Returned as is, zero ticks, when there is no unlock offer or no offer info.
        DateTime closetime = new DateTime();
        if (check != null)
        {
            if(offerUI.m_OfferInfo != null)
            {
                // The offer ID is shown as the stage number.
                offerUI.m_OfferInfo.text = string.Format("Celebrating your progress to Stage {0}", check.i32ID);
            }

            if(offerUI.m_StageValue != null)
            {
                offerUI.m_StageValue.text = string.Format("Stage {0} Value Pack", check.i32ID);
            }

            if (offerUI.m_StageNum != null)
            {
                offerUI.m_StageNum.text = string.Format("Stage {0}", check.i32ID);
            }

            ReferenceTable.CRefShopUnlockOffer offerinfo = DataManager.Instance.GetStageOfferInfo(check.i32ID);
            if (offerinfo != null)
            {
                if (offerUI.m_BonuValue != null)
                {
                    offerUI.m_BonuValue.text = string.Format("x{0}", offerinfo.XValue);
                }

                // Closing time is the activation tick plus the configured active hours.
                closetime = new DateTime(check.i64ActivationTimeTick).AddHours(offerinfo.ActivePeriodHour);
                // productinfo is overwritten only here, and can become null.
                productinfo = DataManager.Instance.GetProduct(offerinfo.ProductID);
                if(productinfo != null)
                {
                    if(offerUI.m_Price != null)
                    {
                        offerUI.m_Price.text = GetPriceString(productinfo.IAP, productinfo.PriceCash, productinfo.ProductID);
                    }
                    // Item type 3 is read as a chest config.
                    if(productinfo.ItemType == 3)
                    {
                        ReferenceTable.CRefTreasureChest chestinfo = DataManager.Instance.GetChestConfig(productinfo.ItemKey);
                        if(chestinfo != null)
                        {
                            if(offerUI.m_ChestName != null)
                            {
                                offerUI.m_ChestName.text = chestinfo.ChestName;
                            }
                            if (offerUI.m_CoinCount != null)
                            {
                                List<ReferenceTable.CRefTreasureChestCoinGroup> coingroup = DataManager.Instance.GetCoinGroup(chestinfo.CoinGroupID);
                                if(coingroup != null && coingroup.Count > 0)
                                {
                                    // The last coin and cash group entries supply the amounts
                                    // shown.
                                    offerUI.m_CoinCount.text = string.Format("{0:n0}", coingroup[coingroup.Count - 1].CoinAmount); 
                                }
                            }
                            if (offerUI.m_CashCount != null)
                            {
                                List<ReferenceTable.CRefTreasureChestCashGroup> cashgroup = DataManager.Instance.GetCashGroup(chestinfo.CashGroupID);
                                if (cashgroup != null && cashgroup.Count > 0)
                                {
                                    offerUI.m_CashCount.text = string.Format("{0:n0}", cashgroup[cashgroup.Count - 1].CashAmount);
                                }
                            }
                        }
                    }
                }
            }
        }
        return closetime;
    }

    public string GetPriceString(int _iap, int pricecash, string productid)
    {
        string price = string.Empty;

        if (0 < _iap)
        {
            // Prefers the store's formatted price; when it is empty, falls back to US dollars from
            // hundredths, so 299 gives "US$ 2.99" and 300 gives "US$ 3".
            price = InAppManager.Instance.GetStoreProductFormatedPrice(productid);
            if(string.IsNullOrEmpty(price))
            {
                float message = _iap * 0.01f;
                price = String.Format("US$ {0:0.##}", message);
            }
        }
        else
        {
            // Jewel price with group separators in the current culture, such as 1500 as "1,500".
            price = pricecash.ToString("n0");
        }

        return price;
    }

    /// <summary>
    /// 코인 오퍼팝업 여부
    /// </summary>
    /// <returns></returns>
    public bool OnCoinOfferPopup()
    {
        CShopOfferInfo _info = GetOffer(EShopSectionType.Stake3Offer);
        if (m_isCoinOffer && (_info != null))
        {
            UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupOfferCoin, true);
            // Cleared once shown, so the popup appears once for each new coin offer.
            m_isCoinOffer = false;
            return true;
        }
        return false;
    }

    public void OnStageOfferPopup()
    {
        CShopOfferInfo _info = GetOffer(EShopSectionType.UnlockOffer);
        if (m_isUnLockStage && (_info != null))
        {
            UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupOfferUnlock, true);
            m_isUnLockStage = false;
        }
    }

    public void ShopitemTag(UISprite _spr, CommonDefine.ShopTagType _type)
    {
        if (_spr != null)
        {
            // Tag values not listed keep the sprite enabled with its previous name.
            _spr.enabled = true;
            switch (_type)
            {
                case CommonDefine.ShopTagType.None:
                    _spr.enabled = false;
                    break;
                case CommonDefine.ShopTagType.Hot:
                    _spr.spriteName = "BadgeShopHot";
                    break;
                case CommonDefine.ShopTagType.New:
                    _spr.spriteName = "BadgeShopNew";
                    break;
                case CommonDefine.ShopTagType.Sale:
                    _spr.spriteName = "BadgeShopSale";
                    break;
            }
        }
    }

    //---------------------------------------------------------------------------------------------------
    // 보상상자에서 상세화면 보기  등으로 넘어갈때 사용
    public void OnShopOpen(EShopSectionType _Type, EItemType _itemtype = EItemType.None)
    {
        SetShopOpenType(_Type);
        m_SelectItemType = _itemtype;
        PrefabManager.Instance.panelMiniGolfMainBottom.OnShopPopupOpen();
    }

    //---------------------------------------------------------------------------------------------------
    // Coin 보상상자나 장비메뉴에서 없는 재화를 구매할 때 호출 공백일때는 ShopMove 연결
    public void OnShopMovePopup(EItemType _type,System.Action okCallback=null)
    {
        // ShopMove is the default confirm action; Coin shows the coin notice, and every other type
        // shows the jewel notice.
        if (okCallback == null) okCallback = ShopMove;
        m_SelectItemType = _type;
        if (m_SelectItemType == EItemType.Coin)
        {
            UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.CoinEnough, NoticeButtonType.CancelOk, okCallback);
        }
        else {
            UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.JewelEnough, NoticeButtonType.CancelOk, okCallback);
        }
    }

    //---------------------------------------------------------------------------------------------------
    // OnShopMovePopup 이서 ok 버튼 클릭했을때 샵으로 넘어가는 함수
    public void ShopMove()
    {
        if(m_isEquipCheck && PrefabManager.Instance.panelPopupEquip._activeSelf)
        {
            PrefabManager.Instance.panelPopupEquip.OutNow();
        }
        // Opens the Property section with the item type stored by OnShopMovePopup.
        OnShopOpen(EShopSectionType.Property, m_SelectItemType);
    }

    //---------------------------------------------------------------------------------------------------
    // 샵으로 들어갔을 때 어떤 탭을 보여줄지 조정한다.
    public void SetShopOpenType(EShopSectionType _Type)
    {
        m_SelectSectionType = _Type;
    }

    public EShopSectionType GetSelectShopType()
    {
        return m_SelectSectionType;
    }

    public EItemType GetSelectShopItemType()
    {
        return m_SelectItemType;
    }

    //---------------------------------------------------------------------------------------------------
    // 샵갱신
    public void ShopRefresh()
    {
        // 샵 화면을 갱신해준다
        panelShop.SetShopInfo();
        // 장비 화면도 갱신해준다
        PrefabManager.Instance.panelPopupEquip.EquipItemUIRefresh( false );
    }

    //---------------------------------------------------------------------------------------------------
    // 장비구매시 미보유 장비면 장비가격 아닌것은 가격 곱해주기
    public int SetCurationPrice(int itemid, int price, EEquipGrade grade)
    {
        //가지고 있는 장비면 
        if (EquipManager.Instance.GetMyEquipItem(itemid) != null)
        {
            return price;
        }

        int setprice = price;
        int set = 1;

        // Grades other than Normal, Rare and Epic keep a multiplier of 1; a price of 100 with a
        // multiplier of 3 becomes 300.
        switch (grade)
        {
            case EEquipGrade.Normal:
                set = DataManager.Instance.GetCommonConfig<int>("CurationNormalPriceMultiplier");
                break;
            case EEquipGrade.Rare:
                set = DataManager.Instance.GetCommonConfig<int>("CurationRarePriceMultiplier");
                break;
            case EEquipGrade.Epic:
                set = DataManager.Instance.GetCommonConfig<int>("CurationEpicPriceMultiplier");
                break;
        }
        setprice = price * set;

        return setprice;
    }
}
