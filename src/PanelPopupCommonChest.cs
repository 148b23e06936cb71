/*
 * Popup that shows one treasure chest's contents and lets the player start, pay for or speed up
 * its unlock, or view, claim or buy a chest from rank and shop screens. Each Play overload hides
 * the action groups, reads the player's league division benefit into m_Benefit, then hands off to
 * OnChest for a chest slot or to OnRankInfoChest for a config row. Those turn on the matching
 * group and fill the name, stage, card counts and guarantee rows. A click then acts through
 * ChestManager, GiftManager or the stored buy callback and closes with OutNow, after which OnOut
 * clears the cached chest state.
 */
using UnityEngine;
using System.Collections;

public class PanelPopupCommonChest : UIPopupPanel
 {

    /// <summary>
    /// Each group holds the controls for one popup mode; Play hides them and the chosen path shows
    /// the matching one.
    /// </summary>
    public GameObject objUnlockStart;
    public GameObject objUnlocking;
    public GameObject objUnlockNow;
    public GameObject objBuy;
    public GameObject objReward;
    public GameObject objRankInfo;
    /// <summary>
    /// objGuaranteeType_1 shows a single epic or rare minimum; objGuaranteeType_2 shows both,
    /// through guaranteeType2.
    /// </summary>
    public GameObject objGuaranteeType_1;
    public GameObject objGuaranteeType_2;

    /// <summary>
    /// All seven buttons go to OnClickFunction, which tells them apart by reference.
    /// </summary>
    public GameObject BtnUnLockStart;
    public GameObject BtnUnLocking;
    public GameObject BtnUnLockNow;
    public GameObject BtnClose;
    public GameObject BtnRankInfoOK;
    public GameObject BtnRewardOk;
    public GameObject BtnBuy;

    public UITexture textureChest;
    public UILabel labelName;
    public UILabel labelStage;
    public UILabel labelTotalItemCount;
    public UILabel labelTotalItemDivision;
    public UILabel labelUnlockingPrice;
    public UILabel labelUnlockStart;
    public UILabel labelUnlockNowPrice;
    public UILabel labelUnlockNowTime;

    public UILabel labelPrice;

    /// <summary>
    /// guaranteeType2 is read at index 0 for epic and index 1 for rare, so it needs at least two
    /// entries.
    /// </summary>
    public Guarantee guaranteeType1;
    public Guarantee[] guaranteeType2;
    public GameObject objTutorial;
    /// <summary>
    /// Icon, division-bonus label and count label for one guaranteed card grade; serializable so it
    /// can be filled in the inspector.
    /// </summary>
    [System.Serializable]
    public struct Guarantee
    {
        public UISprite spriteIcon;
        public UILabel labelDivision;
        public UILabel labelCount;
    }

    /// <summary>
    /// Which guarantee rows a chest has, as decided by GetGuaranteeType; numbering starts at 1, but
    /// only the names are compared.
    /// </summary>
    enum GuaranteeType
    {
        None=1,
        Epic,
        Rare,
        All
    }


    /// <summary>
    /// Purchase callback and product from the shop overload; they are cleared on Close, on back, or
    /// after Buy runs, and Buy only acts when both are set.
    /// </summary>
    System.Action<ReferenceTable.CRefShopProduct> m_BuyAction;
    private ReferenceTable.CRefShopProduct m_BuyProductInfo = null;

    /// <summary>
    /// Division benefit as a percentage of base card amounts; it stays 0 when the player has no
    /// division config.
    /// </summary>
    private int m_Benefit = 0;
    /// <summary>
    /// Cost passed to OpenChest by the Unlocking and UnlockNow buttons: either the full open cost,
    /// or the countdown price that TimeCheck refreshes each second.
    /// </summary>
    private int m_UnlockingPrice = 0;
    private bool m_isGuarantee = false;
    /// <summary>
    /// Chest slot index from the index-based Play; -1 when no slot is shown.
    /// </summary>
    private int m_Index = -1;
    /// <summary>
    /// Slot chest, set only by the index-based Play and cleared in OnOut; the unlock buttons and
    /// TutorialCheck read it.
    /// </summary>
    private Chestinfo m_Info = null;
    private ReferenceTable.CRefLeagueDivision m_DivisionInfo=null;
    /// <summary>
    /// Every button shares one handler; assigning onClick replaces any earlier handler rather than
    /// adding one.
    /// </summary>
    void Awake()
    {

        UIEventListener.Get(BtnUnLockStart).onClick = OnClickFunction;
        UIEventListener.Get(BtnUnLocking).onClick = OnClickFunction;
        UIEventListener.Get(BtnUnLockNow).onClick = OnClickFunction;
        UIEventListener.Get(BtnClose).onClick = OnClickFunction;
        UIEventListener.Get(BtnRankInfoOK).onClick = OnClickFunction;
        UIEventListener.Get(BtnRewardOk).onClick = OnClickFunction;
        UIEventListener.Get(BtnBuy).onClick = OnClickFunction;
    }

    /// <summary>
    /// Shows one of the player's chest slots. objBuy is hidden and BtnClose shown here, so slot
    /// views can be closed by button or back key.
    /// </summary>
    public void Play(int _index,bool _isGuarantee)
    {
        m_Index = _index;
        m_isGuarantee = _isGuarantee;
        objUnlockStart.SetActive(false);
        objUnlocking.SetActive(false);
        objUnlockNow.SetActive(false);
        objBuy.SetActive(false);
        objReward.SetActive(false);
        objRankInfo.SetActive(false);
        
        BtnClose.SetActive(true);
        // The guarantee groups are reset only in guarantee mode; otherwise their active state is
        // left as it was.
        if (m_isGuarantee) {
            objGuaranteeType_1.SetActive(false);
            objGuaranteeType_2.SetActive(false);
        }

        // m_Info must be set before OnChest and TutorialCheck, because both read it.
        m_Info =  ChestManager.Instance.GetBaseChestID(_index);
        
        m_Benefit = 0;
        m_DivisionInfo = RankManager.Instance.GetMyDivisionConfig();
        if(m_DivisionInfo!=null){
            m_Benefit = m_DivisionInfo.LeagueBenefitValue;
        }
        OnChest();
        TutorialCheck();
    }

    /// <summary>
    /// Shows a chest from its config row for ranking info or a reward. Neither m_Info nor m_Index
    /// is set here; the view is built from _info alone.
    /// </summary>
    public void Play(ReferenceTable.CRefTreasureChest _info, bool _isGuarantee, bool _isRankingReward = false, bool _isShopBuy = false)
    {
        m_isGuarantee = _isGuarantee;
        objUnlockStart.SetActive(false);
        objUnlocking.SetActive(false);
        objUnlockNow.SetActive(false);
        objReward.SetActive(false);
        objRankInfo.SetActive(false);
       
        if (m_isGuarantee) {
            objGuaranteeType_1.SetActive(false);
            objGuaranteeType_2.SetActive(false);
        }
        m_Benefit = 0;
        m_DivisionInfo = RankManager.Instance.GetMyDivisionConfig();
        if (m_DivisionInfo != null){
            m_Benefit = m_DivisionInfo.LeagueBenefitValue;
        }
        OnRankInfoChest(_info,_isRankingReward,_isShopBuy);
        TutorialCheck();
    }


    /// <summary>
    /// Shop purchase view: the price label comes from ShopManager, and clicking Buy passes _info to
    /// _callback. TutorialCheck isn't called here.
    /// </summary>
    public void Play(ReferenceTable.CRefTreasureChest configinfo, ReferenceTable.CRefShopProduct _info,  bool _isGuarantee, bool _isShopBuy, System.Action<ReferenceTable.CRefShopProduct> _callback)
    {
        m_isGuarantee = _isGuarantee;
        m_BuyAction = _callback;
        m_BuyProductInfo = _info;
        objUnlockStart.SetActive(false);
        objUnlocking.SetActive(false);
        objUnlockNow.SetActive(false);
        objReward.SetActive(false);
        objRankInfo.SetActive(false);
        if (labelPrice != null)
        {
            // _info must not be null, since its price fields are read here.
            labelPrice.text = ShopManager.Instance.GetPriceString(_info.IAP, _info.PriceCash, _info.ProductID);
        }
        if (m_isGuarantee) {
            objGuaranteeType_1.SetActive(false);
            objGuaranteeType_2.SetActive(false);
        }
        m_Benefit = 0;
        m_DivisionInfo = RankManager.Instance.GetMyDivisionConfig();
        if (m_DivisionInfo != null){
            m_Benefit = m_DivisionInfo.LeagueBenefitValue;
        }
        // OnRankInfoChest blanks labelStage, so the stage text from the product's section has to
        // be written after it.
        OnRankInfoChest(configinfo, false, _isShopBuy);
        if (m_BuyProductInfo != null)
        {
            var section = DataManager.Instance.GetSectionInfo(m_BuyProductInfo.SectionID);
            if (section != null)
            {
                labelStage.text = string.Format("(Stage {0})", section.ActiveStageID);
            }
        }
    }

   

    /// <summary>
    /// Fills the popup from a chest config row, with the same guarantee layout as SetGuarantee but
    /// read from _info. Close is hidden, so unless this is a shop purchase only the OK or reward
    /// button dismisses the popup.
    /// </summary>
    private void OnRankInfoChest(ReferenceTable.CRefTreasureChest _info, bool _isRankingReward, bool _isShopBuy)
    {
        if (m_isGuarantee)
        {
            var _type = GetGuaranteeType(_info);
            switch (_type)
            {
                case GuaranteeType.Epic:
                    objGuaranteeType_1.SetActive(true);
                    // The bonus is the base amount scaled by the m_Benefit percentage and rounded.
                    // For example, 4 epic cards at a 25% benefit give RoundToInt(1.0) = 1, shown
                    // as +1 Division Bonus beside X4 Epic.
                    int _divisionEpi = Mathf.RoundToInt(_info.MinEpicCardAmount * (m_Benefit * 0.01f));
                    int _epicTotal = _info.MinEpicCardAmount + _divisionEpi;
                    guaranteeType1.spriteIcon.spriteName = "IconGradeEpic";
                    guaranteeType1.labelCount.text = string.Format("X{0} Epic", _info.MinEpicCardAmount);
                    guaranteeType1.labelCount.color = new Color(1.2439024f, 2.04f, 1f);
                    guaranteeType1.labelDivision.text = SetDivisionBosus(_divisionEpi);
                    break;
                case GuaranteeType.Rare:
                    objGuaranteeType_1.SetActive(true);
                    int _divisionRare = Mathf.RoundToInt(_info.MinRareCardAmount * (m_Benefit * 0.01f));
                    int _rareTotal = _info.MinRareCardAmount + _divisionRare;
                    guaranteeType1.spriteIcon.spriteName = "IconGradeRare";
                    guaranteeType1.labelCount.text = string.Format("X{0} Rare", _info.MinRareCardAmount);
                    guaranteeType1.labelCount.color = new Color(3.5915494f,1.3858696f,1f);
                    guaranteeType1.labelDivision.text = SetDivisionBosus(_divisionRare);
                    break;
                case GuaranteeType.All:
                    objGuaranteeType_2.SetActive(true);
                    int _divisionEpic = Mathf.RoundToInt(_info.MinEpicCardAmount * (m_Benefit * 0.01f));
                    int _epciTotals = _info.MinEpicCardAmount + _divisionEpic;
                    int _divisionRares = Mathf.RoundToInt(_info.MinRareCardAmount * (m_Benefit * 0.01f));
                    int _rareTotals = _info.MinRareCardAmount + _divisionRares;
                    guaranteeType2[0].labelDivision.text = SetDivisionBosus(_divisionEpic);
                    guaranteeType2[0].labelCount.text = string.Format("X{0} Epic", _info.MinEpicCardAmount);
                    guaranteeType2[1].labelDivision.text = SetDivisionBosus(_divisionRares);
                    guaranteeType2[1].labelCount.text = string.Format("X{0} Rare", _info.MinRareCardAmount);
                    break;
            }
        }
        // With Close hidden, OnBackButton also does nothing.
        BtnClose.SetActive(false);

        if (_isRankingReward)
        {
            objReward.SetActive(true);
        }
        else
        {
            objRankInfo.SetActive(true);
        }
        // Shop mode overrides the info group: it hides it, restores Close and shows the Buy group.
        // If both flags are set, the reward group and the Buy group are both visible.
        if (_isShopBuy)
        {
            objRankInfo.SetActive(false);
            BtnClose.SetActive(true);
            objBuy.SetActive(true);
        }
        else
        {
            objBuy.SetActive(false);
        }
        // Example: 20 cards at a 15% benefit give RoundToInt(3.0) = 3, so the labels read X20
        // Cards and +3 Division Bonus.
        int _divisionCardCount = Mathf.RoundToInt(_info.TotalCardAmount * (m_Benefit * 0.01f));
        int _cardTotal = _info.TotalCardAmount + _divisionCardCount;
        textureChest.mainTexture = ResourceManager.Load("Chest/Icon_"+_info.ChestIconID,true) as Texture;
        labelName.text = _info.ChestName;
        // Config views have no stage; the shop overload fills it in afterwards.
        labelStage.text =string.Empty;
        labelTotalItemCount.text = string.Format("X{0} Cards", _info.TotalCardAmount);
        labelTotalItemDivision.text = SetDivisionBosus(_divisionCardCount);
    }

    /// <summary>
    /// Picks the action group from the slot's state and from whether a chest is already opening, as
    /// given by GetOpenChestinfo. A completed chest closes the popup at once, without filling any
    /// labels.
    /// </summary>
    private void OnChest()
    {
        if (m_Info.m_State == BaseChestState.Complete)
        {
            OutNow();
        }
        else
        {
            // The chest currently opening, or null when none is; its index is compared to m_Index
            // to tell this chest from another.
            var _openChestinfo = ChestManager.Instance.GetOpenChestinfo();

            switch (m_Info.m_State)
            {
                // An open chest offers paying the full TotalOpenCost.
                case BaseChestState.Open:

                    objUnlocking.SetActive(true);
                    m_UnlockingPrice = m_Info.m_Configinfo.TotalOpenCost;
                    labelUnlockingPrice.text = m_UnlockingPrice.ToString();

                    break;

                // With nothing opening, a locked chest can start a free timed unlock. If another
                // chest is opening, only paying the full cost is offered. If the opening chest is
                // this slot, no group is shown.
                case BaseChestState.Lock:

                    if (_openChestinfo == null)
                    {
                        objUnlockStart.SetActive(true);
                        // TotalOpenTime is in minutes: 45 shows 45m, and 150 shows 2h because
                        // integer division drops the remainder.
                        if (m_Info.m_Configinfo.TotalOpenTime < 60)
                        {
                            labelUnlockStart.text = string.Format("{0}m", m_Info.m_Configinfo.TotalOpenTime);
                        }
                        else
                        {
                            labelUnlockStart.text = string.Format("{0}h", (m_Info.m_Configinfo.TotalOpenTime / 60));
                        }
                    }
                    else if (_openChestinfo.m_ChestIndex != m_Index)
                    {
                        objUnlocking.SetActive(true);

                        m_UnlockingPrice = m_Info.m_Configinfo.TotalOpenCost;
                        labelUnlockingPrice.text = m_UnlockingPrice.ToString();
                    }

                    break;

                // A waiting chest that is the one being opened gets a live countdown and price
                // from TimeCheck. Any other waiting chest gets the full-cost option, and nothing
                // is shown when no chest is opening.
                case BaseChestState.Waiting:

                    if (_openChestinfo != null)
                    {
                        if (_openChestinfo.m_ChestIndex == m_Index)
                        {
                            // Updates m_UnlockingPrice each second until the time left reaches
                            // zero; as with any Unity coroutine, it also stops if this object is
                            // deactivated.
                            StartCoroutine(TimeCheck());

                            objUnlockNow.SetActive(true);
                        }
                        else
                        {
                            objUnlocking.SetActive(true);

                            m_UnlockingPrice = m_Info.m_Configinfo.TotalOpenCost;
                            labelUnlockingPrice.text = m_UnlockingPrice.ToString();
                        }
                    }

                    break;
            }
            int _divisionCardCount = Mathf.RoundToInt(m_Info.m_Configinfo.TotalCardAmount * (m_Benefit *0.01f));
            int _cardTotal = m_Info.m_Configinfo.TotalCardAmount + _divisionCardCount;
            textureChest.mainTexture = ResourceManager.Load("Chest/Icon_" + m_Info.m_Configinfo.ChestIconID, true) as Texture;
            labelName.text = m_Info.m_Configinfo.ChestName;
            // The stage comes from the slot instance, unlike config views, which leave it blank.
            labelStage.text = string.Format("(Stage {0})", m_Info.m_ChestStageID);
            labelTotalItemCount.text = string.Format("X{0} Cards",m_Info.m_Configinfo.TotalCardAmount);
            labelTotalItemDivision.text = SetDivisionBosus(_divisionCardCount);
            if (m_isGuarantee)
            {
                SetGuarantee();
            }
        }
    }

    /// <summary>
    /// Fills the guarantee rows from m_Info's config. For GuaranteeType.None no case matches, so
    /// neither guarantee group is turned on.
    /// </summary>
    private void SetGuarantee()
    {
        var _type = GetGuaranteeType(m_Info.m_Configinfo);
        switch (_type)
        {
            case GuaranteeType.Epic:
                objGuaranteeType_1.SetActive(true);
                int _divisionEpi = Mathf.RoundToInt(m_Info.m_Configinfo.MinEpicCardAmount * (m_Benefit * 0.01f));
                int _epicTotal = m_Info.m_Configinfo.MinEpicCardAmount + _divisionEpi;
                guaranteeType1.spriteIcon.spriteName = "IconGradeEpic";
                guaranteeType1.labelCount.text = string.Format("X{0} Epic",m_Info.m_Configinfo.MinEpicCardAmount);
                guaranteeType1.labelCount.color = new Color(1.2439024f, 2.04f, 1f);
                guaranteeType1.labelDivision.text = SetDivisionBosus(_divisionEpi);
                break;
            case GuaranteeType.Rare:
                objGuaranteeType_1.SetActive(true);
                int _divisionRare = Mathf.RoundToInt(m_Info.m_Configinfo.MinRareCardAmount * (m_Benefit * 0.01f));
                int _rareTotal = m_Info.m_Configinfo.MinRareCardAmount + _divisionRare;
                guaranteeType1.spriteIcon.spriteName = "IconGradeRare";
                guaranteeType1.labelCount.text = string.Format("X{0} Rare",m_Info.m_Configinfo.MinRareCardAmount);
                guaranteeType1.labelCount.color = new Color(3.5915494f,1.3858696f,1f);
                guaranteeType1.labelDivision.text = SetDivisionBosus(_divisionRare);
                break;
            case GuaranteeType.All:
                objGuaranteeType_2.SetActive(true);
                // Both rows use the same percentage: 3 epic and 10 rare at 20% give bonuses of 1
                // (0.6 rounded) and 2.
                int _divisionEpic = Mathf.RoundToInt(m_Info.m_Configinfo.MinEpicCardAmount * (m_Benefit * 0.01f));
                int _epciTotals = m_Info.m_Configinfo.MinEpicCardAmount + _divisionEpic;
                int _divisionRares = Mathf.RoundToInt(m_Info.m_Configinfo.MinRareCardAmount * (m_Benefit * 0.01f));
                int _rareTotals = m_Info.m_Configinfo.MinRareCardAmount + _divisionRares;
                guaranteeType2[0].labelDivision.text = SetDivisionBosus(_divisionEpic);
                guaranteeType2[0].labelCount.text = string.Format("X{0} Epic",m_Info.m_Configinfo.MinEpicCardAmount);
                guaranteeType2[1].labelDivision.text = SetDivisionBosus(_divisionRares);
                guaranteeType2[1].labelCount.text = string.Format("X{0} Rare",m_Info.m_Configinfo.MinRareCardAmount);
                break;
        }
    }


    /// <summary>
    /// Both minimums positive gives All, which is checked before the single-grade cases; zero or
    /// negative minimums count as none.
    /// </summary>
    private GuaranteeType GetGuaranteeType(ReferenceTable.CRefTreasureChest _info)
    {
        if (_info.MinEpicCardAmount > 0 && _info.MinRareCardAmount > 0)
        {
            return GuaranteeType.All;
        }
        if (_info.MinEpicCardAmount > 0)
        {
            return GuaranteeType.Epic;
        }
        if (_info.MinRareCardAmount > 0)
        {
            return GuaranteeType.Rare;
        }
        return GuaranteeType.None;
    }

    /// <summary>
    /// Counts down to m_OpenTime, read as DateTime ticks, against the server clock, refreshing the
    /// time label and the pay-now price each second. Price per minute is cost over open time: a
    /// cost of 60 over 120 minutes gives 0.5, so 30m 20s left counts as 31 minutes and costs
    /// ceil(15.5) = 16.
    /// </summary>
    IEnumerator TimeCheck()
    {
        System.DateTime date = new System.DateTime(m_Info.m_OpenTime);

        float price;

        price = (float)m_Info.m_Configinfo.TotalOpenCost / m_Info.m_Configinfo.TotalOpenTime;

        while (true)
        {
            int addPrice = 0;
            System.TimeSpan timeSpan = date - MiniGolfNetwork.Instance.ServerTime;
            addPrice = (int)timeSpan.TotalMinutes;
            // A partial minute counts as a whole one, so leftover seconds add one more minute's
            // price.
            if (timeSpan.Seconds > 0)
            {
                addPrice++;
            }


            // Under an hour the label switches to minutes and seconds, for example 5m 7s.
            if (timeSpan.Hours >= 1)
            {
                labelUnlockNowTime.text = string.Format("{0}h {1}m", timeSpan.Hours, timeSpan.Minutes);
            }
            else
            {
                labelUnlockNowTime.text = string.Format("{0}m {1}s", timeSpan.Minutes, timeSpan.Seconds);
            }

            int totalprice = (int)System.Math.Ceiling(addPrice * price);


            // The cap keeps the rounded-up price at or below the full open cost.
            if (totalprice > m_Info.m_Configinfo.TotalOpenCost)
            {
                totalprice = m_Info.m_Configinfo.TotalOpenCost;
            }

            m_UnlockingPrice = totalprice;
            labelUnlockNowPrice.text = m_UnlockingPrice.ToString();


            // The label and price are written once more before the loop stops, so at zero they
            // show the final values.
            if (timeSpan.Ticks <= 0)
            {
                yield break;
            }


            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Clears the slot data and price when the popup leaves. The buy callback and product are
    /// cleared by the Close, Buy and back paths instead.
    /// </summary>
    override protected void OnOut()
    {
        m_Info = null;
        m_DivisionInfo = null;
        m_Index = -1;
        m_UnlockingPrice = 0;
    }


    /// <summary>
    /// The three unlock buttons need m_Info, so they only work after the index-based Play.
    /// </summary>
    void OnClickFunction(GameObject _obj)
    {
        if (BtnUnLockStart == _obj)
        {
            // Starting the timed unlock costs 0; the paid paths pass m_UnlockingPrice.
            ChestManager.Instance.OpenChest(m_Info.m_ChestIndex, 0);

            OutNow();
            // Each unlock path also closes the tutorial popup through UIPopupPanelManager.
            UIPopupPanelManager.Instance.CloseTutorialPopup();
        }
        else if (BtnUnLocking == _obj)
        {
            ChestManager.Instance.OpenChest(m_Info.m_ChestIndex, m_UnlockingPrice);

            OutNow();
            UIPopupPanelManager.Instance.CloseTutorialPopup();
        }
        else if (BtnUnLockNow == _obj)
        {
            // Uses the price TimeCheck computed most recently, at most about a second old.
            ChestManager.Instance.OpenChest(m_Info.m_ChestIndex, m_UnlockingPrice);

            OutNow();
            UIPopupPanelManager.Instance.CloseTutorialPopup();
        }
        else if (BtnClose == _obj)
        {
            m_BuyAction = null;
            m_BuyProductInfo=null;

            OutNow();
        }
        else if (BtnRankInfoOK == _obj)
        {
            OutNow();
        }
        else if (BtnRewardOk == _obj)
        {
            GiftManager.Instance.RequestReward();
            OutNow();
        }
        else if (BtnBuy == _obj)
        {
            // Without both a callback and a product, the click is ignored and the popup stays
            // open.
            if (m_BuyAction != null && m_BuyProductInfo != null)
            {
                m_BuyAction(m_BuyProductInfo);
                m_BuyAction = null;
                m_BuyProductInfo = null;
                OutNow();
            }
        }
        
    }

    /// <summary>
    /// The back key only closes while Close is visible, so reward and rank-info views ignore it.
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
    /// <summary>
    /// Mirrors the tutorial marker on the first chest slot of the stage-select panel: it is shown
    /// here only while that marker is active in the hierarchy. m_ChestUIinfo must have at least one
    /// entry.
    /// </summary>
    private void TutorialCheck()
    {
        if (objTutorial != null)
        {

            GameObject _obj = PrefabManager.Instance.panelMiniGolfMainStageSelect.m_ChestUIinfo[0].m_TutorialObject;
            if (_obj != null)
            {
                objTutorial.SetActive(_obj.activeInHierarchy);
                // For a waiting chest, the child named BoxBottom is also turned on; nothing here
                // turns it off.
                if (m_Info != null && m_Info.m_State == BaseChestState.Waiting)
                {
                    Transform _trans = Utility.FindChildByName(objTutorial.transform, "BoxBottom");
                    
                    if (_trans != null)
                    {
                        _trans.gameObject.SetActive(true);
                    }
                }

            }
            else
            {
                objTutorial.SetActive(false);   
            }
        }
    }
    /// <summary>
    /// Returns the bonus text, or an empty string when bonus is 0 or less, so the label shows
    /// nothing.
    /// </summary>
    private string SetDivisionBosus(int bonus) {
        string division = string.Empty;
        if(bonus > 0)
        {
            division = string.Format("+{0} Division Bonus", bonus);
        }
        return division;
    }
}
