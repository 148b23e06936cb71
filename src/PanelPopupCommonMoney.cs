/*
 * Popup that shows a coin or cash amount in one of three modes: a ranking reward or info view, a
 * notice whose OK button reports the product ID to a callback, or a shop offer whose Buy button
 * passes the product to a callback. Each Play chooses which of the reward, info and buy groups is
 * visible, then fills the name, count and icon, with the texture loaded from an asset bundle into
 * textureMoney once the load completes. OnClickFunction runs the stored callback or reward
 * request, clears it and closes the popup.
 */
using UnityEngine;

public class PanelPopupCommonMoney : UIPopupPanel
 {

    public GameObject objBuy;
    public GameObject objReward;
    public GameObject objRankInfo;

    public GameObject BtnRankInfoOK;
    public GameObject BtnRewardOk;
    public GameObject BtnClose;
    public GameObject BtnBuy;

    public UITexture textureMoney;
    public UISprite spriteIcon;
    public UILabel labelName;
    public UILabel labelCount;
    public UILabel m_InfoFree;
    public UILabel m_BuyPrice;
    public UILabel m_OkText;

    /// <summary>
    /// Product and callbacks set by the shop overloads; each is cleared on Close or after use.
    /// </summary>
    private ReferenceTable.CRefShopProduct m_BuyProductInfo = null;
    System.Action<ReferenceTable.CRefShopProduct> m_BuyAction;
    System.Action<string> m_EmptyAction;


  void Awake()
    {

        UIEventListener.Get(BtnClose).onClick = OnClickFunction;
        UIEventListener.Get(BtnRankInfoOK).onClick = OnClickFunction;
        UIEventListener.Get(BtnRewardOk).onClick = OnClickFunction;
        UIEventListener.Get(BtnBuy).onClick = OnClickFunction;
    }

    /// <summary>
    /// Reward or info view for a fixed type and count; m_OkText is blanked so no custom message
    /// shows.
    /// </summary>
    public void Play(EItemType _type, int _count, bool _isRankingReward=false)
    {
        objBuy.SetActive(false);
        objReward.SetActive(false);
        objRankInfo.SetActive(false);
        if (m_OkText != null)
        {
            m_OkText.text = string.Empty;
        }
        OnRankInfo(_type, _count, _isRankingReward);
    }

    private void OnRankInfo(EItemType _type,int _count,bool _isRankingReward) {
        if (_type == EItemType.Coin)
        {
            // Any type other than Coin is shown as Cash.
            ResourceManager.AssetBundleLoad("Coin#Icon_Coin6", CommonDefine.AssetBundleObjectTypes.Coin, OnCompleteTexture);

            spriteIcon.spriteName = "IconCoinBig";
            labelName.text = "Coin";
        }
        else
        {
            ResourceManager.AssetBundleLoad("Cash#Icon_Cash6", CommonDefine.AssetBundleObjectTypes.Cash, OnCompleteTexture);

            spriteIcon.spriteName = "IconCashBig";
            labelName.text = "Cash";
        }

        labelCount.text = _count.ToString();
        // Close is hidden, so the back key does nothing and the OK or reward button is the only
        // way out.
        BtnClose.SetActive(false);
        if (_isRankingReward)
        {
            objReward.SetActive(true);
        }
        else
        {
            objRankInfo.SetActive(true);
        }
    }

    /// <summary>
    /// Notice view: the info group shows msg, and OK hands the product's ProductID to _callback.
    /// _type is not read.
    /// </summary>
    public void Play(EItemType _type, ReferenceTable.CRefShopProduct _info, string msg, System.Action<string> _callback)
    {
        m_BuyProductInfo = _info;
        m_EmptyAction = _callback;
        objBuy.SetActive(false);
        objRankInfo.SetActive(true);
        BtnClose.SetActive(false);

        if (m_OkText != null) 
        { 
            m_OkText.text = msg;
        }

        SetShopItem();
    }

    /// <summary>
    /// Offer view: Close and the Buy group are shown, along with the discount badge and the store
    /// price.
    /// </summary>
    public void Play(EItemType _type, ReferenceTable.CRefShopProduct _info, System.Action<ReferenceTable.CRefShopProduct> _callback)
    {
        m_BuyProductInfo = _info;
        m_BuyAction = _callback;
        objBuy.SetActive(true);
        objRankInfo.SetActive(false);
        BtnClose.SetActive(true);
        if (m_InfoFree != null)
        {
            // A DiscountRate of exactly "-1" hides the badge; any other string is shown as it is.
            if (string.Compare("-1",_info.DiscountRate) == 0)
            {
                m_InfoFree.gameObject.SetActive(false);
            }
            else
            {
                m_InfoFree.gameObject.SetActive(true);
                m_InfoFree.text = _info.DiscountRate;
            }
        }
        if (m_BuyPrice != null)
        {
            m_BuyPrice.text = ShopManager.Instance.GetPriceString(_info.IAP, _info.PriceCash, _info.ProductID);
        }
        SetShopItem();
    }



    /// <summary>
    /// Needs m_BuyProductInfo to be set. ItemType 1 loads the coin icon and sprite, and any other
    /// type the cash ones. The n0 format adds group separators, so 12500 shows as 12,500 in an
    /// English culture.
    /// </summary>
    private void SetShopItem()
    {
        objReward.SetActive(false);
       
        if (labelName != null)
        {
            labelName.text = m_BuyProductInfo.ItemName;
        }
        if (labelCount != null)
        {
            labelCount.text = m_BuyProductInfo.ItemAmount.ToString("n0");
        }
        if (m_BuyProductInfo.ItemType == 1)
        {
            ResourceManager.AssetBundleLoad(m_BuyProductInfo.AssetID, CommonDefine.AssetBundleObjectTypes.Coin, OnCompleteTexture);

            spriteIcon.spriteName = "IconCoinBig";
        }
        else
        {
            ResourceManager.AssetBundleLoad(m_BuyProductInfo.AssetID, CommonDefine.AssetBundleObjectTypes.Cash, OnCompleteTexture);

            spriteIcon.spriteName = "IconCashBig";
        }
    }

    /// <summary>
    /// A null load result keeps the previous texture.
    /// </summary>
    void OnCompleteTexture(bool is_default, string name, Object obj)
    {
        if (obj != null)
        {
            textureMoney.mainTexture = obj as Texture;
        }
    }

    override protected void OnOut()
    {
       
    }


    void OnClickFunction(GameObject _obj)
    {
        if (BtnClose == _obj)
        {
            m_BuyAction = null;
            m_BuyProductInfo = null;
            m_EmptyAction = null;
            OutNow();
        }else if(BtnRankInfoOK == _obj)
        {
            // Runs the notice callback once if it and the product are both set; the popup closes
            // either way.
            if (m_EmptyAction != null && m_BuyProductInfo != null)
            {
                m_EmptyAction(m_BuyProductInfo.ProductID);
                m_EmptyAction = null;
            }
            OutNow();
        }
        else if (BtnRewardOk == _obj)
        {
            GiftManager.Instance.RequestReward();
            OutNow();

        }else if (BtnBuy == _obj)
        {
            // The popup closes even when no purchase callback is set.
            if (m_BuyAction != null && m_BuyProductInfo != null)
            {
                m_BuyAction(m_BuyProductInfo);
                m_BuyAction = null;
                m_BuyProductInfo = null;
            }
            OutNow();
        }
    }
    /// <summary>
    /// Acts only while Close is visible, which is the offer view.
    /// </summary>
    public override void OnBackButton()
    {
        if (BtnClose.activeSelf)
        {
            m_BuyAction = null;
            m_BuyProductInfo = null;
            OutNow();
        }
    }
}
