/*
 * Shows a popup for one equipment item in one of two modes. The owned-item mode is filled by
 * SetItemInfo(EquipItemInfo) and has upgrade controls. The shop mode is filled by SetItemInfoShop
 * and has price, remaining card count, and buy and compare buttons. Both modes send the item's
 * equip type to one of the club, ball or glove views and hide the other two. The shop values and
 * buy callback stored by SetItemInfoShop are reused by both EquipItemUIRefresh overloads to redraw
 * after a purchase. Close and back clear the buy callback before closing.
 */
using UnityEngine;

public class PanelPopupEquip : UIPopupPanel
{
    //--------------------------
    // 장비 정보 표시
    //--------------------------
    public UIEquipInfoProperty m_EquipInfoProperty;
    /// <summary>
    /// The type switches below dereference all three of these views directly, so each must be
    /// assigned for any club, ball or glove item to display.
    /// </summary>
    public UIClubInfoProperty m_ClubInfoProperty;
    public UIBallInfoProperty m_BallInfoProperty;
    public UIGloveInfoProperty m_GloveInfoProperty;
    //--------------------------
    // 닫기 버튼
    public GameObject m_btnClose;
    // 업그레이드 버튼
    public GameObject m_btnUpgrade;
    // 업그레이드 정보없음여부 버튼
    public GameObject m_btnUpgradeNeedInfo;
    // 확인버튼
    public GameObject m_btnOk;
    //--------------------------
    // shop 일때만들어짐
    public GameObject m_ShopObject;
    /// <summary>
    /// Shop-mode controls: SetItemInfoShop shows m_ShopObject, and the owned-item SetItemInfo hides
    /// it.
    /// </summary>
    public GameObject m_BuyBtn;
    public GameObject m_CompareBtn;
    public UILabel m_PriceLabel;
    /// <summary>
    /// In shop mode m_UnlockObject is shown only for items the player does not own, and
    /// m_BuyInfoObject only for owned ones.
    /// </summary>
    public GameObject m_UnlockObject;
    public GameObject m_BuyInfoObject;
    /// <summary>
    /// Hidden when SetItemInfoShop receives a count of -1, otherwise shows the remaining cards.
    /// </summary>
    public UILabel m_CardCount;
    /// <summary>
    /// Given its text once in Awake and shown only for unowned shop items.
    /// </summary>
    public UILabel m_InfoLabel;
    // Effect
    public GameObject[] m_EffectObject;
    public Animation m_BuyAni;
    public AnimationClip m_BuyAniClip;
    // 카드 카운트 사운드
    public AudioClip m_CountUpSound;

    public UILabel m_Title;   

    /// <summary>
    /// Supplied through SetItemInfoShop and run by the Buy button; close and back set it to null so
    /// the popup stops holding it.
    /// </summary>
    private System.Action m_buyAction;

    /// <summary>
    /// Set only by the owned-item SetItemInfo; UpgradeEquipItem reads it, so an upgrade click must
    /// come after that call.
    /// </summary>
    private EquipItemInfo m_equipItemInfo;

    /// <summary>
    /// Table row of the item shown in shop mode; the Compare button uses its equip type and passes
    /// it to the compare popup.
    /// </summary>
    private ReferenceTable.CRefEquip m_ItemInfo;

    /// <summary>
    /// The last id, count and price passed to SetItemInfoShop, kept so the parameterless
    /// EquipItemUIRefresh can redraw with them.
    /// </summary>
    private int m_ShopId;
    private int m_ItemCount;
    private int m_Price;

    /// <summary>
    /// True when the shop item last drawn was not owned; while true, refreshes play no count-up
    /// sound.
    /// </summary>
    private bool m_isUnlockCheck = false;

    /// <summary>
    /// Each button is hooked up only if assigned, and all of them share OnClickFunction, which
    /// tells them apart by reference.
    /// </summary>
    void Awake()
    {
        if (m_btnClose != null)
        {
            UIEventListener.Get(m_btnClose).onClick = OnClickFunction;
        }
        if (m_btnUpgrade != null)
        {
            UIEventListener.Get(m_btnUpgrade).onClick = OnClickFunction;
        }
        if (m_btnUpgradeNeedInfo != null)
        {
            UIEventListener.Get(m_btnUpgradeNeedInfo).onClick = OnClickFunction;
        }
        if (m_btnOk != null)
        {
            UIEventListener.Get(m_btnOk).onClick = OnClickFunction;
        }
        if (m_BuyBtn != null)
        {
            UIEventListener.Get(m_BuyBtn).onClick = OnClickFunction;
        }
        if (m_CompareBtn != null)
        {
            UIEventListener.Get(m_CompareBtn).onClick = OnClickFunction;
        }
        if (m_InfoLabel != null)
        {
            m_InfoLabel.text = "NEW";
        }
    
    }

    protected override void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);
        // Effects are reset on every open, so a purchase effect from a previous showing does not
        // carry over.
        ActiveEffect(false);

    }


    /// <summary>
    /// Tolerates an unassigned array and skips empty slots in it.
    /// </summary>
    void ActiveEffect(bool isActive)
    {
        if (m_EffectObject != null)
        {
            for (int i = 0; i < m_EffectObject.Length; ++i)
            {
                if (m_EffectObject[i] != null)
                {
                    m_EffectObject[i].SetActive(isActive);
                }
            }
        }

    }
    //--------------------------
    // 마이 아이템 정보가 있을때(shop)
    //--------------------------
    public void SetItemInfo(EquipItemInfo _info)
    {
        // Owned-item view; null input leaves the popup unchanged. SetItemInfoShop also calls this
        // for owned items and then overrides the title, hides the three upgrade/OK buttons and
        // reshows the shop object.
        if( _info == null )
        {
            return;
        }

        if (m_Title != null)
        {
            m_Title.text = " Selected Equipment";
        }

        if ( m_EquipInfoProperty != null )
        {
            m_EquipInfoProperty.SetIteminfo( _info.EquipTableInfo );
        }

        if (m_ShopObject != null)
        {
            m_ShopObject.SetActive(false);
        }

        // Equip types not listed here leave all three detail views in whatever state they were in.
        switch ((CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType)
        {
            case CommonDefine.ClubTypes.Driver:
            case CommonDefine.ClubTypes.Iron:
            case CommonDefine.ClubTypes.Wedge:
            case CommonDefine.ClubTypes.Putter:
                {
                    m_ClubInfoProperty.gameObject.SetActive(true);
                    m_GloveInfoProperty.gameObject.SetActive(false);
                    m_BallInfoProperty.gameObject.SetActive(false);

                    m_ClubInfoProperty.SetItemInfo(_info);
               
                }
                break;
            case CommonDefine.ClubTypes.Ball:
                {
                    m_ClubInfoProperty.gameObject.SetActive(false);
                    m_GloveInfoProperty.gameObject.SetActive(false);
                    m_BallInfoProperty.gameObject.SetActive(true);

                    m_BallInfoProperty.SetItemInfo(_info);
                }
                break;
            case CommonDefine.ClubTypes.Glove:
                {
                    m_ClubInfoProperty.gameObject.SetActive(false);
                    m_GloveInfoProperty.gameObject.SetActive(true);
                    m_BallInfoProperty.gameObject.SetActive(false);
                    m_GloveInfoProperty.SetItemInfo(_info);
                }
                break;
            default:break;
        }

        // Kept for UpgradeEquipItem, which reads its cost and ref equip id.
        m_equipItemInfo = _info;
        var levelUpGold = _info;
        // At max level only the OK button is offered.
        var isMax = EquipManager.IsMaxLevel(levelUpGold);

        if (isMax)
        {
            m_btnOk.SetActive(true);
            m_btnUpgrade.SetActive(false);
            m_btnUpgradeNeedInfo.SetActive(false);
        }
        else
        {
            
            // Upgradable once held cards reach the requirement: 12 held with 10 needed shows the
            // upgrade button; 7 held shows the info button instead.
            var isLevelUp = levelUpGold.EquipInfo.i32CardAmount >= levelUpGold.EquipExpInfo.NeedCardAmount;

            m_btnOk.SetActive(false);
            m_btnUpgrade.SetActive(isLevelUp);
            m_btnUpgradeNeedInfo.SetActive(!isLevelUp);

            if (isLevelUp)
            {
                // The price shown comes from the experience row for the next level in the item's
                // level-up group, so a level-3 item reads the level-4 row.
                var item = DataManager.Instance.GetGolfClubExpData(levelUpGold.EquipTableInfo.LevelUpGroupID,
                    (byte)(levelUpGold.EquipInfo.btLevel + 1));

                // If the button has no "LabelNum" child or that child has no UILabel, the button
                // is shown without its price text.
                var labelTransform = Utility.FindChildByName( m_btnUpgrade.transform, "LabelNum");
                if (labelTransform != null)
                {
                    var label = labelTransform.GetComponent<UILabel>();
                    if (label != null)
                    {
                        label.text = item.CostAmount.ToString( string.Empty );
                    }
                }
            }
            else
            {
                var labelTransform = Utility.FindChildByName(m_btnUpgradeNeedInfo.transform, "LabelNum");
                if (labelTransform != null)
                {
                    var label = labelTransform.GetComponent<UILabel>();
                    if (label != null)
                    {
                        // Shows how many cards are still missing: with 10 needed and 7 held this
                        // is 3, giving "COLLECT 3 MORE".
                        var needCount = levelUpGold.EquipExpInfo.NeedCardAmount -
                                             levelUpGold.EquipInfo.i32CardAmount;
                        label.text = string.Format( "COLLECT {0} MORE\nTO UPGRADE!", needCount );
                    }
                }
            }

        }
    }

    /// <summary>
    /// The upgrade-info button is registered but does nothing when clicked.
    /// </summary>
    void OnClickFunction(GameObject go)
    {
        if (m_btnClose == go)
        {
            if (m_buyAction != null)
            {
                m_buyAction = null;
            }

            OutNow();
        }
        else if (m_btnUpgrade == go)
        {
            UpgradeEquipItem();
        }
        else if (m_btnUpgradeNeedInfo == go)
        {

        }
        else if (m_btnOk == go)
        {
            OutNow();
        }
        else if (m_BuyBtn == go)
        {
            if (m_buyAction != null)
            {
                m_buyAction();
            }
        }
        else if(m_CompareBtn == go)
        {
            if (m_ItemInfo != null)
            {
                // Looks up the item of the same type that the player currently has equipped and
                // opens the compare popup with it and the shop item.
                var golfClubData = EquipManager.Instance.GetMyEquipClubItemToType((CommonDefine.ClubTypes)m_ItemInfo.EquipType);

                PrefabManager.Instance.panelPopupClubCompare.InitPopup(golfClubData, m_ItemInfo);
                UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupClubCompare);
            }
        }
    }

    //--------------------------
    // 마이 아이템에 없는 상황(shop)
    //--------------------------
    public void SetItemInfo(ReferenceTable.CRefEquip _info)
    {
        // View for an item the player does not own, taken straight from the table; each detail
        // view gets the extra argument 1. Title, shop object and buttons are left for
        // SetItemInfoShop to set.
        if (_info == null)
        {
            return;
        }

        if (m_EquipInfoProperty != null)
        {
            m_EquipInfoProperty.SetIteminfo(_info);
        }

        switch ((CommonDefine.ClubTypes)_info.EquipType)
        {
            case CommonDefine.ClubTypes.Driver:
            case CommonDefine.ClubTypes.Iron:
            case CommonDefine.ClubTypes.Wedge:
            case CommonDefine.ClubTypes.Putter:
                {
                    m_ClubInfoProperty.gameObject.SetActive(true);
                    m_GloveInfoProperty.gameObject.SetActive(false);
                    m_BallInfoProperty.gameObject.SetActive(false);

                    m_ClubInfoProperty.SetItemInfo(_info, 1);
                }
                break;
            case CommonDefine.ClubTypes.Ball:
                {
                    m_ClubInfoProperty.gameObject.SetActive(false);
                    m_GloveInfoProperty.gameObject.SetActive(false);
                    m_BallInfoProperty.gameObject.SetActive(true);

                    m_BallInfoProperty.SetItemInfo(_info, 1);
                }
                break;
            case CommonDefine.ClubTypes.Glove:
                {
                    m_ClubInfoProperty.gameObject.SetActive(false);
                    m_GloveInfoProperty.gameObject.SetActive(true);
                    m_BallInfoProperty.gameObject.SetActive(false);
                    m_GloveInfoProperty.SetItemInfo(_info, 1);
                }
                break;
        }
    }

    /// <summary>
    /// Redraws the shop view from the stored id, price, count and callback. When isEffect is true
    /// it first plays the effects and buy animation, and plays the count-up sound unless the last
    /// drawn item was unowned.
    /// </summary>
    public void EquipItemUIRefresh(bool isEffect = false)
    {
        if (isEffect)
        {
            ActiveEffect(true);

            if (m_BuyAni != null && m_BuyAniClip != null)
            {
                m_BuyAni.Play(m_BuyAniClip.name);
            }
            if (!m_isUnlockCheck)
            {
                AudioManager.Instance.PlayAudioClip(m_CountUpSound, AudioType.Effect);
            }
        }

        SetItemInfoShop(this.m_ShopId, this.m_Price, m_ItemCount--, this.m_buyAction);
    }

    /// <summary>
    /// A count of 0 closes the popup at once without effects. Any other count always plays the
    /// effects before redrawing with the given values.
    /// </summary>
    public void EquipItemUIRefresh(int itemid, int price, int count)
    {
        if (count == 0)
        {
            OutNow();
            return;
        }

        ActiveEffect(true);

        if (m_BuyAni != null && m_BuyAniClip != null)
        {
            m_BuyAni.Play(m_BuyAniClip.name);
        }

        // m_isUnlockCheck still reflects the previous draw here, because SetItemInfoShop below
        // updates it afterwards.
        if (!m_isUnlockCheck)
        {
            AudioManager.Instance.PlayAudioClip(m_CountUpSound, AudioType.Effect);
        }

        SetItemInfoShop(itemid, price, count, this.m_buyAction);
    }

    /// <summary>
    /// Stores all arguments first so that later refreshes can reuse them, then fills the view
    /// according to whether the player owns item id.
    /// </summary>
    public void SetItemInfoShop(int id, int price, int count, System.Action _callback)
    {
        m_buyAction = _callback;
        m_ShopId = id;
        m_ItemCount = count;
        m_Price = price;

        if (m_PriceLabel != null)
        {
            // A price of zero or less shows "Out of Stock". Otherwise "n0" adds group separators,
            // so 12500 shows as "12,500" under a culture that uses commas.
            if (m_Price > 0)
            {
                m_PriceLabel.text = price.ToString("n0");
            }
            else
            {
                m_PriceLabel.text = "Out of Stock";
            }
            
        }

        // Only -1 hides the count; 0 is still shown, as "0 Cards Left".
        if (count != -1)
        {
            if (m_CardCount != null)
            {
                m_CardCount.gameObject.SetActive(true);
                m_CardCount.text = string.Format("{0} Cards Left", count);
            }
        }
        else
        {
            if (m_CardCount != null)
            {
                m_CardCount.gameObject.SetActive(false);
            }

        }

        var info = EquipManager.Instance.GetMyEquipItem(id);
        //보유중인것이라면
        if (info != null)
        {
            // Reuses the owned-item view; the title and buttons it sets are overwritten at the end
            // of this method.
            SetItemInfo(info);

            if (m_UnlockObject != null)
            {
                m_UnlockObject.SetActive(false);
            }

            if (m_InfoLabel != null)
            {
                m_InfoLabel.gameObject.SetActive(false);
            }
            
            var curEquipclub = EquipManager.Instance.GetMyEquipClubItemToType((CommonDefine.ClubTypes)info.EquipTableInfo.EquipType);

            // Compare is hidden when the owned item is already the one equipped for its type,
            // since it would be compared with itself.
            if (curEquipclub.EquipTableInfo.ID == info.EquipTableInfo.ID)
            {
                m_CompareBtn.SetActive(false);
            }
            else
            {
                m_CompareBtn.SetActive(true);
            }

            if (m_BuyInfoObject != null)
            {
                m_BuyInfoObject.SetActive(true);
            }
            m_ItemInfo = info.EquipTableInfo;
            m_isUnlockCheck = false;
        }
        else//보유중이 아닌것이라면
        {
            // For unowned items Compare is always offered, and the details come from the golf club
            // table by id.
            m_CompareBtn.SetActive(true);
            var _info = DataManager.Instance.GetGolfClubData(id);
            if (_info != null)
            {
                SetItemInfo( _info );
                m_ItemInfo = _info;
                // UnLock object
                if (m_UnlockObject != null)
                {
                    m_UnlockObject.SetActive(true);
                }

                if (m_InfoLabel != null)
                {
                    m_InfoLabel.gameObject.SetActive(true);
                }

                if (m_BuyInfoObject != null)
                {
                    m_BuyInfoObject.SetActive(false);
                }
                m_isUnlockCheck = true;
            }
        }
        // Both branches end here: the lock indicator is hidden and the name comes from the table
        // row stored in m_ItemInfo.
        m_EquipInfoProperty.objInfoLock.SetActive( false );
        m_EquipInfoProperty.labelName.text = m_ItemInfo.Name;
        
        if (m_Title != null)
        {
            m_Title.text = "Buy Equip Card";
        }

        // Hides the upgrade and OK buttons that the owned-item SetItemInfo may have turned on.
        m_btnOk.SetActive(false);
        m_btnUpgrade.SetActive(false);
        m_btnUpgradeNeedInfo.SetActive(false);

        if (m_ShopObject != null)
        {
            m_ShopObject.SetActive(true);
        }
    }

    void UpgradeEquipItem()
    {
        // Checks coins against the current experience row's cost. If coins are short, a shop-move
        // popup opens, and its callback jumps to the shop and closes this popup. Otherwise a
        // level-up request is sent with the item's ref equip id.
        if (!MiniGolfAccountManager.Instance.IsCoinCheck(m_equipItemInfo.EquipExpInfo.CostAmount))
        {
            ShopManager.Instance.OnShopMovePopup(EItemType.Coin, () =>
            {
                ShopManager.Instance.ShopMove();
                OutNow();
            });
        }
        else
        {
            MiniGolfNetwork.Instance.LevelUpEquipItem(m_equipItemInfo.EquipInfo.i32RefEquipID);
        }
    }

    public override void OnBackButton()
    {
        // Behaves like the close button: the buy callback is dropped before closing.
        if (m_buyAction != null)
        {
            m_buyAction = null;
        }

        OutNow();
    }
}
