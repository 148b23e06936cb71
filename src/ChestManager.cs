/*
 * Keeps client-side state for four victory chest slots, free chests and the gem chest, and sends
 * open requests through MiniGolfNetwork. InitVictoryChest fills the slots from the server list and
 * sets each one to Empty, Lock, Waiting or Open by comparing its open tick with server time.
 * AddBaseChest, OnUnLockChest and DeleteBaseChest then change single slots. OpenChest and
 * OnOpenComplete record the slot being opened in m_OpenIndex, and OnChestOpen reads that index to
 * clear the slot when a victory reward arrives. Gem chest fields mirror server packets, and
 * IsGemOpenCheck uses them to decide whether a gem chest request is sent.
 */
using System.Collections.Generic;

/// <summary>
/// One victory chest slot. m_State is derived from m_ChestID and m_OpenTime, and m_ChestIndex holds
/// the server slot number, set to -1 once the slot is deleted.
/// </summary>
public class Chestinfo
{
    public int m_ChestID;
    public int m_ChestStageID;
    public int m_ChestIndex;
    public BaseChestState m_State;
    /// <summary>
    /// Server tick at which the chest becomes openable; 0 means its countdown has not started.
    /// </summary>
    public long m_OpenTime;
    public ReferenceTable.CRefTreasureChest m_Configinfo;
}

public class ChestManager
{
    /// <summary>
    /// 싱글톤 선언
    /// </summary>
    static ChestManager s_instance = null;
    /// <summary>
    /// Created on first access and shared by all callers afterwards.
    /// </summary>
    public static ChestManager Instance
    {
        get
        {
            if( s_instance == null )
            {
                s_instance = new ChestManager();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Looked up through PrefabManager on every access instead of being cached here.
    /// </summary>
    public PanelMiniGolfMainStageSelect panelMiniGolfMainStageSelect { get { return PrefabManager.Instance.panelMiniGolfMainStageSelect; } }

    /// <summary>
    /// Set when a gem amount arrives outside the main menu and title, meaning a gem chest gain is
    /// still to be shown.
    /// </summary>
    bool m_isGemChestAction = false;

    /// <summary>
    /// Points at the same object as the counting-down entry in m_ChestID, so a change made through
    /// either reference shows in both.
    /// </summary>
    Chestinfo m_OpenChestinfo = null;
    /// <summary>
    /// Slot of the last AddBaseChest call; GetChestAddIndex reads it once and then resets it.
    /// </summary>
    int m_AddIndex = -1;

    /// <summary>
    /// Indexed by the server's btSlot. Entries stay null until InitVictoryChest finds a matching
    /// slot, and later methods dereference them without checking.
    /// </summary>
    Chestinfo[] m_ChestID = new Chestinfo[4];
    /// <summary>
    /// Slot whose open request was last sent, or -1 after InitVictoryChest.
    /// </summary>
    int m_OpenIndex = -1;

    /// <summary>
    /// A positive value means no gem chests remain until this tick, and IsGemOpenCheck refuses
    /// while it is set.
    /// </summary>
    long m_GemChestResetTime = 0L;
    /// <summary>
    /// Gems needed to open a gem chest, taken from the stage's MaxObtainableGemAmount.
    /// </summary>
    int m_GemChestCost = 0; 
    int m_GemChestStageID = 0;
    int m_GemChestNextGemAmout = 0;

    public long GemChestResetTime { get { return m_GemChestResetTime; } set { m_GemChestResetTime = value; } }
    public bool IsGemChestAction { get { return m_isGemChestAction; } set { m_isGemChestAction = value; } }
    public int GemChestNextGemAmout { get { return m_GemChestNextGemAmout; } }
    public int GemChestCost { get { return m_GemChestCost; } set { m_GemChestCost = value; } }
    public int GemChestStageID { get { return m_GemChestStageID; } set { m_GemChestStageID = value; } }

    int m_BaseChestCount = 0;
    /// <summary>
    /// Minutes per free chest recharge, loaded in InitVictoryChest and added in OnFreeChestAdd.
    /// </summary>
    int m_FreeChestChargeTime = 0;

    public int GetBaseChestCount()
    {
        return m_BaseChestCount;
    }

    public Chestinfo GetOpenChestinfo()
    {
        return m_OpenChestinfo;
    }

    public void SetGemChestStageCost( ReferenceTable.CRefStage info )
    {
        if( info == null )
        { return; }

        // Once a gem chest stage is fixed, info for other stages is ignored; for example, with
        // stage 12 fixed, info for stage 15 leaves the cost unchanged. With stage 0, any stage
        // sets the cost.
        if( m_GemChestStageID > 0 && info.ID != m_GemChestStageID )
        { return; }

        this.m_GemChestCost = info.MaxObtainableGemAmount;
    }

    public void InitGemChestStageInfo()
    {
        this.m_GemChestResetTime = 0L;
        this.m_GemChestStageID = 0;
        this.m_isGemChestAction = false;
        this.m_GemChestNextGemAmout = 0;

        MiniGolfAccountManager.Instance.GemChestCount = 0;

        // The stage ID was cleared above, so this call always takes the cost from the last
        // unlocked stage.
        SetGemChestStageCost( MiniGolfAccountManager.Instance.UnlockLastStageInfo );
    }

    public void ReciveGemChest( CGemTreasureChestInfo info )
    {
        // With chests remaining the reset time is cleared. At zero remaining, only the refresh
        // tick is stored and the gem amount and stage are left as they were.
        if( info.btRemainChestCnt > 0 )
        { 
            this.m_GemChestResetTime = 0L; 
        } 
        else
        {
            this.m_GemChestResetTime = info.i64RefreshChestCntTimeTick;
            return;
        }

        // During play the amount is held in m_GemChestNextGemAmout and flagged, but in the main
        // menu or title it goes straight into the account's GemChestCount.
        if( PhaseManager.Instance.IsMainMenu() == false && PhaseManager.Instance.IsTitle() == false )
        {
            if( info.i32GemAmount > 0 )
            { this.m_isGemChestAction = true; }

            this.m_GemChestNextGemAmout = info.i32GemAmount;
        }
        else
        { 
            this.m_isGemChestAction = false;
            MiniGolfAccountManager.Instance.GemChestCount = info.i32GemAmount;
        }

        if( info.i32StageID > 0 )
        {

            if( this.m_GemChestStageID != info.i32StageID )
            { 
                this.m_GemChestStageID = info.i32StageID;

                // When the new stage is the last unlocked stage, the cost is not refreshed here.
                if( MiniGolfAccountManager.Instance.UnlockLastStageID != this.m_GemChestStageID )
                {
                    ReferenceTable.CRefStage tempinfo = DataManager.Instance.GetGolfStageData(this.m_GemChestStageID);
                    if( tempinfo != null )
                    {
                        SetGemChestStageCost( tempinfo );
                    }
                }
            } 
        }
        else 
        { 
            // The server sent no stage, so the cost falls back to the last unlocked stage.
            this.m_GemChestStageID = 0;
            SetGemChestStageCost( MiniGolfAccountManager.Instance.UnlockLastStageInfo );
        }
    }

    public void InitVictoryChest( List<CVictoryTreasureChest> listVictoryTreasureChestInfo )
    {
        // For each slot, the list is searched for an entry with the same btSlot. Slots without an
        // entry are skipped and keep their earlier Chestinfo, or null.
        for( int i = 0; i < this.m_ChestID.Length; i++ )
        {
            CVictoryTreasureChest temp = null;
            for( int j = 0; j < listVictoryTreasureChestInfo.Count; j++ )
            {
                if( i == listVictoryTreasureChestInfo[j].btSlot  )
                {
                    temp = listVictoryTreasureChestInfo[j];
                    break;
                }
            }
            if( temp == null )
            { continue; }

            this.m_ChestID[i] = new Chestinfo();
            this.m_ChestID[i].m_ChestStageID = temp.i32StageID;
            this.m_ChestID[i].m_ChestID = temp.i32ChestID;
            this.m_ChestID[i].m_ChestIndex = temp.btSlot;
            this.m_ChestID[i].m_OpenTime = temp.i64OpenTimeTick;

            // A chest ID of 0 marks an empty slot, and no config is loaded for it.
            if( this.m_ChestID[i].m_ChestID == 0 )
            {
                this.m_ChestID[i].m_State = BaseChestState.Empty;
            }
            else
            {
                if (this.m_ChestID[i].m_OpenTime == 0) //최초로 들어온 상자는 잠김 상태
                {
                    this.m_ChestID[i].m_State = BaseChestState.Lock;    //잠김
                }
                else if (this.m_ChestID[i].m_OpenTime - MiniGolfNetwork.Instance.ServerTime.Ticks > 0) //서버 시간이 기간 내에 들어오지 않으면 기다림 상태
                {
                    this.m_ChestID[i].m_State = BaseChestState.Waiting; //기다림
                    // If several slots are waiting, the last one in slot order becomes the open
                    // chest.
                    m_OpenChestinfo = this.m_ChestID[i];                //열리고 있는 상자
                }
                else //서버 시간이 기간 내에 들어오면 열 수 있음
                {
                    this.m_ChestID[i].m_State = BaseChestState.Open;    //열림
                }

                this.m_ChestID[i].m_Configinfo = DataManager.Instance.GetChestConfig(this.m_ChestID[i].m_ChestID);
            }
        }

        // Until this runs, m_FreeChestChargeTime is 0 and OnFreeChestAdd does not move the charge
        // tick.
        this.m_FreeChestChargeTime = DataManager.Instance.GetCommonConfig<int>("Free_Chest_Recharge_Time");


        this.m_OpenIndex = -1;
    }

    public bool IsOpenChestInfo(int index)
    {
        if(m_OpenChestinfo !=null && m_OpenChestinfo.m_ChestIndex == index)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void InitOpenChestInfo()
    {
        m_OpenChestinfo = null;
    }

    public bool AddBaseChest(CVictoryTreasureChest _chestinfo)
    { 
        if (_chestinfo == null)
        {
            return false;
        }

        // Recorded even when the slot proves occupied and false is returned.
        m_AddIndex = _chestinfo.btSlot;
         
        // Occupancy is judged by stage ID. A new chest starts locked with open time 0, so
        // InitVictoryChest would class it as Lock as well.
        if (m_ChestID[_chestinfo.btSlot].m_ChestStageID == 0)
        {
            m_ChestID[_chestinfo.btSlot].m_ChestStageID = _chestinfo.i32StageID;
            m_ChestID[_chestinfo.btSlot].m_ChestID = _chestinfo.i32ChestID;
            m_ChestID[_chestinfo.btSlot].m_State = BaseChestState.Lock;
            m_ChestID[_chestinfo.btSlot].m_ChestIndex = _chestinfo.btSlot;
            m_ChestID[_chestinfo.btSlot].m_OpenTime = 0;
            m_ChestID[_chestinfo.btSlot].m_Configinfo = DataManager.Instance.GetChestConfig(m_ChestID[_chestinfo.btSlot].m_ChestID);
            return true;
        }
        return false;
    }

    public int GetChestAddIndex()
    {
        int index = m_AddIndex;
        m_AddIndex = -1;
        return index;
    }

    public Chestinfo GetBaseChestID(int _index)
    {
        if (m_ChestID != null)
        {
            // _index must be 0 to 3 or the array access throws.
            return m_ChestID[_index];
        }
        return null;
    }

    /// <summary>
    /// 상자 오픈 버튼 클릭 후 서버에 상자 열림 요청
    /// 
    /// 상자 오픈 버튼은 활성화
    /// </summary>
    /// <param name="_index"></param>
    public bool OpenChest(int _index, int _price = 0)
    {
        // With too few jewels, only the chest whose ID equals the Tutorial_Chest config goes on;
        // other chests open the cash shop and return false.
        if (MiniGolfAccountManager.Instance.IsJewelCheck(_price) == false)
        {
            int tutorialChest = DataManager.Instance.GetCommonConfig<int>("Tutorial_Chest");

            if (m_ChestID[_index].m_ChestID != tutorialChest)
            {
                ShopManager.Instance.OnShopMovePopup(EItemType.Cash);
                return false;
            }
        }

        // With no chest counting down, a locked chest starts its countdown and is the only path
        // that returns true. Otherwise a waiting open chest, or a locked chest in another slot, is
        // opened at once.
        if (m_OpenChestinfo == null)
        {
            if (m_ChestID[_index].m_State == BaseChestState.Lock)
            {
                MiniGolfNetwork.Instance.OpeningVictoryTreasureChestReq((byte)m_ChestID[_index].m_ChestIndex);
                return true;
            }
        }
        else if (m_OpenChestinfo.m_ChestIndex == _index)
        {
            if (m_ChestID[_index].m_State == BaseChestState.Waiting)
            {
                OnOpenComplete(_index);     //즉시 열림
            }
        }
        else
        {
            if (m_ChestID[_index].m_State == BaseChestState.Lock)
            {
                OnOpenComplete(_index);//즉시 열림
            }
        }
        return false;
    }

    public void OnVictoryChestOpen(byte slot)
    {
        panelMiniGolfMainStageSelect.SetVictoryChestUI(false);
    }

    public void OnUnLockChest(int _index)
    {
        // Only a waiting chest becomes Open, and it is stamped with the current server time.
        if (m_ChestID[_index].m_State == BaseChestState.Waiting)
        {
            m_ChestID[_index].m_State = BaseChestState.Open;
            m_ChestID[_index].m_OpenTime = MiniGolfNetwork.Instance.ServerTime.Ticks;

            // Clears the open chest pointer when this slot was the one counting down.
            if (m_OpenChestinfo != null && m_ChestID[_index].m_ChestIndex == m_OpenChestinfo.m_ChestIndex)
            {
                InitOpenChestInfo();
            }

            panelMiniGolfMainStageSelect.SetVictoryChestUI(false);
        }
    }

    /// <summary>
    /// 서버에 상자 오픈 요청
    /// </summary>
    /// <param name="_index"></param>
    public void OnOpenComplete(int _index, bool opencheck = true)
    {
        // opencheck is passed on unchanged, and the slot is kept so that OnChestOpen can clear it
        // when the reward comes back.
        MiniGolfNetwork.Instance.OpenTreasureChestReq(ETreasureChestType.Victory, opencheck, (byte)m_ChestID[_index].m_ChestIndex);
        m_OpenIndex = _index;
    }

    public bool DeleteBaseChest(int _index, int _id)
    {
        for (int i = 0; i < m_ChestID.Length; i++)
        {
            // A slot is matched by stage ID and slot number together, and a stage ID of 0 never
            // matches.
            if (m_ChestID[i].m_ChestStageID != 0 && m_ChestID[i].m_ChestStageID == _id && m_ChestID[i].m_ChestIndex == _index)
            {
                m_ChestID[i].m_ChestStageID = 0;
                m_ChestID[i].m_ChestID = 0;
                m_ChestID[i].m_ChestIndex = -1;
                m_ChestID[i].m_State = BaseChestState.Empty;
                m_ChestID[i].m_OpenTime = 0;
                m_ChestID[i].m_Configinfo = null;

                if (m_OpenChestinfo != null && m_ChestID[i].m_ChestIndex == m_OpenChestinfo.m_ChestIndex)
                {
                    InitOpenChestInfo();
                }
            }
        }
        // The result is false whether or not a slot was cleared.
        return false;
    }

    #region Free Chest

    public bool IsFreeChestOpen()
    {
        if (MiniGolfAccountManager.Instance.FreeChestCount >= 1)
        {
            return true;
        }

        return false;
    }


    public void OnFreeChestAdd()
    {
        int count = MiniGolfAccountManager.Instance.FreeChestCount;
        long ticktime = MiniGolfAccountManager.Instance.FreeChestChargeTick;

        // The count is capped at 2, so 2 becomes 3 and is then clamped back to 2. The charge tick
        // moves forward from its earlier value by the recharge minutes; for example, a 30-minute
        // setting moves it 30 minutes later.
        count = count + 1;

        if (count > 2)
        {
            count = 2;
        }

        ticktime = (new System.DateTime(ticktime)).AddMinutes(m_FreeChestChargeTime).Ticks;

        MiniGolfAccountManager.Instance.FreeChestCount = count;
        MiniGolfAccountManager.Instance.FreeChestChargeTick = ticktime;

        panelMiniGolfMainStageSelect.SetFreeChestUI();
    }

    public void OnFreeChestReset()
    {
        // The UI is refreshed only on the main menu; elsewhere the reset has no visible effect
        // here.
        if (PhaseManager.Instance.IsMainMenu())
        {
            panelMiniGolfMainStageSelect.SetFreeChestUI();
        }
    }

    public void OpenFreeChest()
    {
        if (IsFreeChestOpen() == false)
        { return; }

        MiniGolfNetwork.Instance.OpenTreasureChestReq(ETreasureChestType.Free);
    }
    #endregion

    #region GemChest
    public bool IsGemOpenCheck()
    {
        // Both conditions must hold: the reset time is cleared and the account has at least the
        // cost in gems.
        if( m_GemChestResetTime <= 0 && MiniGolfAccountManager.Instance.GemChestCount >= m_GemChestCost )
        { return true; }

        return false;
    }

    public void OpenSpecialChest()
    {
        if( IsGemOpenCheck() == false )
        { return; }

        MiniGolfNetwork.Instance.OpenTreasureChestReq(ETreasureChestType.Gem);
    }
    #endregion

    public void OnChestOpen(CRewardTreasureChest cReward)
    {
        // Stays empty if a victory chest's config lookup fails.
        string chestIconcID = string.Empty;

        switch (cReward.eTreasureChestType)
        {
            case ETreasureChestType.Free:
                chestIconcID = "ChestFree";
                break;
            case ETreasureChestType.Gem:
                chestIconcID = "ChestGem";
                break;
            // The default case covers Victory and any other type, but slot deletion runs only for
            // Victory, using m_OpenIndex set by OnOpenComplete.
            default: //ETreasureChestType.Victory
                
                ReferenceTable.CRefTreasureChest chestRef = DataManager.Instance.GetChestConfig(cReward.i32ChestID);
                if( chestRef != null )
                { chestIconcID = chestRef.ChestIconID; }

                if ( cReward.eTreasureChestType == ETreasureChestType.Victory )
                {
                    DeleteBaseChest(m_ChestID[m_OpenIndex].m_ChestIndex, m_ChestID[m_OpenIndex].m_ChestStageID);
                }
                break;
        }

        //상자 보상 확인 창
        UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelOpenChest, false);
        // The popup is shown first and then filled with the reward, and the top bar is refreshed
        // to show the new balances.
        PrefabManager.Instance.panelOpenChest.SetOpenPopup(cReward, chestIconcID);
        PrefabManager.Instance.panelMiniGolfMainTop.SetUserInfo();

        // The stage select panel is reset only while it is active.
        if( PrefabManager.Instance.panelMiniGolfMainStageSelect._activeSelf )
        { PrefabManager.Instance.panelMiniGolfMainStageSelect.OnResetUI(); }
    }

    public void GetEquipItem(EquipItemInfo[] infoArray)
    {
        // A null array is ignored and the top panel is not called.
        if(infoArray!=null)
        {
            PrefabManager.Instance.panelMiniGolfMainTop.GetEquipItem(infoArray);
        }
    }
}
