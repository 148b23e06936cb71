/*
 * Queues pop-up gifts and shows them one at a time as chest, coin or cash reward popups, then
 * claims each one from the server. m_listInfo holds every pending gift, and the three typed lists
 * are rebuilt from it whenever their getter runs. The Play methods show the head of one typed list
 * and record it in m_currentGiftInfo. RequestReward claims that gift, and OnRecvPopUpGiftAck drops
 * it from m_listInfo on success. For non-chest gifts, NextGift then removes the head of the typed
 * list and shows the next gift. When restore gifts run out, the run continues into system gifts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GiftManager : MonoBehaviour
{
    private static GiftManager s_instance = null;

    /// <summary>
    /// True from RequestReward until NextGift runs; read through isProcess.
    /// </summary>
    bool m_isGiftProcess;

    /// <summary>
    /// The gift whose popup is showing. RequestReward, the ack handler and NextGift all read it, so
    /// a Play method must have set it first.
    /// </summary>
    CPopUpGiftInfo m_currentGiftInfo;

    /// <summary>
    /// Master list of pending gifts. The typed lists below hold filtered references to it and are
    /// refilled by the Get...List getters.
    /// </summary>
    List<CPopUpGiftInfo> m_listInfo;
    List<CPopUpGiftInfo> m_listRestore;
    List<CPopUpGiftInfo> m_listRankingReward;
    List<CPopUpGiftInfo> m_listSystemGift;

    public static GiftManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject cGo = new GameObject("GiftManager");
                s_instance = cGo.AddComponent<GiftManager>();
            }
            return s_instance;
        }
    }
    public GiftManager()
    {
        m_listInfo = new List<CPopUpGiftInfo>();
        m_listRestore = new List<CPopUpGiftInfo>();
        m_listRankingReward = new List<CPopUpGiftInfo>();
        m_listSystemGift = new List<CPopUpGiftInfo>();
    }
    void Awake()
    {
        s_instance = this;
    }
    /// <summary>
    /// Empties only m_listInfo. The typed lists keep their entries until a getter refills them.
    /// </summary>
    public void Clear()
    {
        this.m_listInfo.Clear();
    }
    /// <summary>
    /// Matches by i64GiftID rather than by reference and changes only m_listInfo, not the typed
    /// lists.
    /// </summary>
    public void Remove(CPopUpGiftInfo _info)
    {
        for (int i = 0; i < this.m_listInfo.Count; i++)
        {
            if (this.m_listInfo[i].i64GiftID == _info.i64GiftID)
            {
                this.m_listInfo.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Appends to what is already held, so call Clear first to replace the set.
    /// </summary>
    public void SetGiftList(List<CPopUpGiftInfo> _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            this.m_listInfo.Add(_list[i]);
        }
    }
    /// <summary>
    /// With _isNext false, the ranking list is rebuilt from m_listInfo and its head is shown. With
    /// true, the head of the cached list (the gift just handled) is removed without a rebuild. An
    /// unclaimed gift therefore stays out of this run but returns on the next rebuild. RemoveAt(0)
    /// throws on an empty list, so passing true needs an earlier call that showed a gift.
    /// </summary>
    public void PlayRankingReward(bool _isNext = false)
    {
        List<CPopUpGiftInfo> a_listGift;
        if (_isNext == true)
        {
            if (this.m_listRankingReward != null)
            {
                this.m_listRankingReward.RemoveAt(0);
            }
            a_listGift = m_listRankingReward;
        }
        else
        {
            a_listGift = this.GetRankingRewardList;
        }

        if (a_listGift == null)
            return;

        if (a_listGift.Count > 0)
        {
            this.m_currentGiftInfo = a_listGift[0];

            switch (this.m_currentGiftInfo.eItemType)
            {
                case EItemType.Chest:
                    // Ranking chests are resolved through a variation group: i32ItemID picks the
                    // group and i32ItemValue picks the stage row.
                    List<ReferenceTable.CRefTreasureChestVariationGroup> a_refdata = DataManager.Instance.GetCashVariationGroup(this.m_currentGiftInfo.i32ItemID);
                    if (null != a_refdata && a_refdata.Count > 0)
                    {
                        Int32 a_i32Id = 0;
                        // The loop has no break, so the last matching row wins. For example, rows
                        // {StageID 3, ChestID 101} and {StageID 5, ChestID 102} with i32ItemValue
                        // 5 give 102.
                        for (Int32 i = 0; i < a_refdata.Count; i++)
                        {
                            if (a_refdata[i].StageID == this.m_currentGiftInfo.i32ItemValue)
                            {
                                a_i32Id = a_refdata[i].ChestID;
                            }
                        }

                        // A ChestID of 0 means no row matched, so no popup is shown, although
                        // m_currentGiftInfo already points at this gift.
                        if (a_i32Id == 0)
                        {
                            return;
                        }

                        ReferenceTable.CRefTreasureChest a_data = DataManager.Instance.GetChestConfig(a_i32Id);
                        if (null != a_data)
                        {
                            // Chests that guarantee rare or epic cards use the guarantee popup;
                            // all other chests use the common chest popup.
                            if (a_data.MinRareCardAmount > 0 || a_data.MinEpicCardAmount > 0)
                            {
                                UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonGuaranteeChest, true);
                                PrefabManager.Instance.panelPopupCommonGuaranteeChest.Play(a_data, true, true, false);
                            }
                            else
                            {
                                UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonChest, true);
                                PrefabManager.Instance.panelPopupCommonChest.Play(a_data, false, true, false);
                            }
                        }
                    }

                    break;
                case EItemType.Coin:
                    UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonMoney, true);
                    PrefabManager.Instance.panelPopupCommonMoney.Play(EItemType.Coin, this.m_currentGiftInfo.i32ItemValue, true);
                    break;
                case EItemType.Cash:
                    UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonMoney, true);
                    PrefabManager.Instance.panelPopupCommonMoney.Play(EItemType.Cash, this.m_currentGiftInfo.i32ItemValue, true);
                    break;
            }
        }
    }
    /// <summary>
    /// Uses the same head-removal scheme as PlayRankingReward, but restore chests map straight from
    /// i32ItemID to a chest config. Returns true whenever the list had a head, even if a missing
    /// config meant no popup was shown. Returns false on an empty list, which NextGift uses to move
    /// on to system gifts.
    /// </summary>
    public bool PlayRestoreReward(bool _isNext = false)
    {
        List<CPopUpGiftInfo> a_listGift;
        if (_isNext == true)
        {
            this.m_listRestore.RemoveAt(0);
            a_listGift = this.m_listRestore;
        }
        else
        {
            a_listGift = this.GetRetoreList;    
        }
        

        if (a_listGift.Count > 0)
        {
            this.m_currentGiftInfo = a_listGift[0];

            switch (m_currentGiftInfo.eItemType)
            {
                case EItemType.Chest:
                    ReferenceTable.CRefTreasureChest a_data = DataManager.Instance.GetChestConfig(m_currentGiftInfo.i32ItemID);
                    if (null != a_data)
                    {
                        if (a_data.MinRareCardAmount > 0 || a_data.MinEpicCardAmount > 0)
                        {
                            UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonGuaranteeChest, true);
                            PrefabManager.Instance.panelPopupCommonGuaranteeChest.Play(a_data, true, true, false);
                        }
                        else
                        {
                            UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonChest, true);
                            PrefabManager.Instance.panelPopupCommonChest.Play(a_data, false, true, false);
                        }
                    }
                    break;
                case EItemType.Coin:
                    UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonMoney, true);
                    PrefabManager.Instance.panelPopupCommonMoney.Play(EItemType.Coin, this.m_currentGiftInfo.i32ItemValue, true);
                    break;
                case EItemType.Cash:
                    UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonMoney, true);
                    PrefabManager.Instance.panelPopupCommonMoney.Play(EItemType.Cash, this.m_currentGiftInfo.i32ItemValue, true);
                    break;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Works like PlayRestoreReward over the system-gift list, returning whether there was a gift
    /// at the head.
    /// </summary>
    public bool PlaySystemReward(bool _isNext = false)
    {
        List<CPopUpGiftInfo> a_listGift;
        if (_isNext == true)
        {
            m_listSystemGift.RemoveAt(0);
            a_listGift = m_listSystemGift;
        }
        else
        {
            a_listGift = GetSystemGiftList;
        }

        if (a_listGift.Count > 0)
        {
            this.m_currentGiftInfo = a_listGift[0];

            switch (this.m_currentGiftInfo.eItemType)
            {
                case EItemType.Chest:
                    ReferenceTable.CRefTreasureChest a_data = DataManager.Instance.GetChestConfig(this.m_currentGiftInfo.i32ItemID);
                    if (a_data.MinRareCardAmount > 0 || a_data.MinEpicCardAmount > 0)
                    {
                        UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonGuaranteeChest, true);
                        PrefabManager.Instance.panelPopupCommonGuaranteeChest.Play(a_data, true, true, false);
                    }
                    else
                    {
                        UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonChest, true);
                        PrefabManager.Instance.panelPopupCommonChest.Play(a_data, false, true, false);
                    }
                    break;
                case EItemType.Coin:
                    UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonMoney, true);
                    PrefabManager.Instance.panelPopupCommonMoney.Play(EItemType.Coin, this.m_currentGiftInfo.i32ItemValue, true);
                    break;
                case EItemType.Cash:
                    UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonMoney, true);
                    PrefabManager.Instance.panelPopupCommonMoney.Play(EItemType.Cash, this.m_currentGiftInfo.i32ItemValue, true);
                    break;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Claims m_currentGiftInfo by its gift ID and turns on the popup manager's input defence,
    /// which OnRecvPopUpGiftAck closes when the answer arrives.
    /// </summary>
    public void RequestReward()
    {
        this.m_isGiftProcess = true;

        MiniGolfNetwork.Instance.RecvPopUpGiftRequest(m_currentGiftInfo.i64GiftID);
        UIPopupPanelManager.Instance.SetInputDefenceBlackBack(true, 20f, 0f);
    }

    /// <summary>
    /// On success, the top panel's cash or coin indicator is turned on and the gift leaves
    /// m_listInfo; on failure it stays there. The entry to remove is found by m_currentGiftInfo's
    /// ID. Non-chest gifts advance at once, while chest gifts hold the queue until
    /// NextRecvPopUpGift is called. The input defence is closed in every case.
    /// </summary>
    public void OnRecvPopUpGiftAck(Int64 _giftID, bool _Complete)
    {
        if (_Complete)
        {
            if (m_currentGiftInfo.eItemType == EItemType.Cash)
            {
                PrefabManager.Instance.panelMiniGolfMainTop.ActiveGetCash(true);
            }
            else if (m_currentGiftInfo.eItemType == EItemType.Coin)
            {
                PrefabManager.Instance.panelMiniGolfMainTop.ActiveGetCoin(true);
            }

            this.Remove(m_currentGiftInfo);
        }
        if (m_currentGiftInfo.eItemType != EItemType.Chest)
        {
            NextGift();
        }

        UIPopupPanelManager.Instance.CloseTouchDefence();
    }

    public void NextRecvPopUpGift()
    {
        NextGift();
    }

    /// <summary>
    /// Moves on within the queue that the current gift came from. A restore run falls through to
    /// the first system gift once the restore list is empty. Ranking and system runs end when their
    /// own list does.
    /// </summary>
    void NextGift()
    {
        this.m_isGiftProcess = false;

        EPopUpGiftType _ePoPupGiftType = this.m_currentGiftInfo.ePopUpGiftType;
        bool _bResult = false;
        if (_ePoPupGiftType == EPopUpGiftType.RankingReward)
        {
            PlayRankingReward(true);
        }
        else if (_ePoPupGiftType == EPopUpGiftType.RestorePurchase)
        {
            _bResult = PlayRestoreReward(true);
            if (_bResult == false)
            {
                _bResult = PlaySystemReward(false);
            }
        }
        else if(_ePoPupGiftType == EPopUpGiftType.SystemGift)
        {
            _bResult = PlaySystemReward(true);
        }

        // _bResult stays false after the ranking branch, so a ranking run also reaches this check
        // while the stage-select panel is active.
        if (_bResult == false && PrefabManager.Instance.panelMiniGolfMainStageSelect._activeSelf == true)
        {
            if (RankManager.Instance.IsPrevRankCheck() == false)
            {
            }
        }
    }

    public int ListCount { get { return this.m_listInfo.Count; } }

    /// <summary>
    /// Each read clears and refills the cached list from m_listInfo, which also changes any
    /// reference taken earlier. The Play methods called with true depend on this getter not being
    /// read between steps.
    /// </summary>
    public List<CPopUpGiftInfo> GetRetoreList
    {
        get
        {
            this.m_listRestore.Clear();
            for (int i = 0; i < this.m_listInfo.Count; i++)
            {
                if (this.m_listInfo[i].ePopUpGiftType == EPopUpGiftType.RestorePurchase)
                {
                    this.m_listRestore.Add(this.m_listInfo[i]);
                }
            }
            return this.m_listRestore;
        }
    }
    /// <summary>
    /// Rebuilds on every read like GetRetoreList, but for RankingReward gifts.
    /// </summary>
    public List<CPopUpGiftInfo> GetRankingRewardList
    {
        get
        {
            this.m_listRankingReward.Clear();
            for (int i = 0; i < this.m_listInfo.Count; i++)
            {
                if (this.m_listInfo[i].ePopUpGiftType == EPopUpGiftType.RankingReward)
                {
                    this.m_listRankingReward.Add(this.m_listInfo[i]);
                }
            }
            return this.m_listRankingReward;
        }
    }
    /// <summary>
    /// Rebuilds on every read like GetRetoreList, but for SystemGift gifts.
    /// </summary>
    public List<CPopUpGiftInfo> GetSystemGiftList
    {
        get
        {
            this.m_listSystemGift.Clear();
            for (int i = 0; i < this.m_listInfo.Count; i++)
            {
                if (this.m_listInfo[i].ePopUpGiftType == EPopUpGiftType.SystemGift)
                {
                    this.m_listSystemGift.Add(this.m_listInfo[i]);
                }
            }
            return this.m_listSystemGift;
        }
    }

    public bool isProcess { get { return this.m_isGiftProcess; } }

    /// <summary>
    /// Returns the live master list, so changes made by callers affect the queue directly.
    /// </summary>
    public List<CPopUpGiftInfo> GetList { get { return this.m_listInfo; } }
}
