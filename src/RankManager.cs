/*
 * Keeps one shared, lazily created store of ranking state: the league and global player lists, the
 * player's division and own rank, the time each list was last received, last week's league results
 * and the end tick of each ranking season. GetRankInfo sends a search request only while no
 * earlier request is pending, and OnRankRecv stores the answer, stamps it with Time.time and
 * allows the next request. Last week's results flow in order: SetPrevWeekRankInfo stores them,
 * IsPrevRankCheck queues the result popup, and ClearPrevWeekRank and ClearPrevWeekPrevDivisionID
 * reset them and move on to the division popup or the ranking reward.
 */
using UnityEngine;
using System.Collections.Generic;
using TABLE;
/// <summary>
/// Rank manager
/// </summary>
public class RankManager
{
    static RankManager s_instance = null;

    /// <summary>
    /// Division id; 0 means none, so GetMyDivisionConfig returns null and GetRankChange returns 0.
    /// </summary>
    byte m_MyRankDivision;
    List<CRankPlayerInfo> m_LeagueRankPlayerInfo = new List<CRankPlayerInfo>();
    CChangeMyRankInfo m_ChangeRankInfo;
    byte m_PrevDivisionID;
    List<CPrevMyLeagueRankHistory> m_ListPrevMyLeagueRankInfo;

    List<CRankPlayerInfo> m_GlobalRankPlayerInfo = new List<CRankPlayerInfo>();

    /// <summary>
    /// Own rank taken from the latest league result or change notice; 0 means not known yet.
    /// </summary>
    int m_MyRank = 0;

    /// <summary>
    /// Time.time when the list was last received; zero after a clear or a rank change notice.
    /// </summary>
    float m_LeagueResetTime = 0;
    float m_GlobalResetTime = 0;

    float m_FriendResetTime = 0;

    /// <summary>
    /// Request gate: true while no search is pending. GetRankInfo sets it false and only OnRankRecv
    /// sets it true again, so without a response every later GetRankInfo call returns false.
    /// </summary>
    bool m_isSetRank = true;

    List<CRankingSeasonInfo> m_ListRankingSeasonInfo;
    
    bool m_IsRankStart = false;

    public static RankManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new RankManager();
            }
            return s_instance;
        }
    }

    public bool IsRankStart
    {
        set
        {
            m_IsRankStart = value;
        }
        get
        {
            return m_IsRankStart;
        }
    }

    public bool IsSetRank
    {
        get
        {
            return m_isSetRank;
        }
    }

    public float LeagueResetTime
    {
        get
        {
            return m_LeagueResetTime;
        }
        set
        {
            m_LeagueResetTime = value;
        }
    }

    public float GlobalResetTime
    {
        get
        {
            return m_GlobalResetTime;
        }
    }

    public float FriendResetTime
    {
        get
        {
            return m_FriendResetTime;
        }
    }

    public byte PrevDivisionID
    {
        get
        {
            return m_PrevDivisionID;
        }
    }

    public List<CPrevMyLeagueRankHistory> ListPrevMyLeagueRankInfo
    {
        get
        {
            return m_ListPrevMyLeagueRankInfo;
        }
    }

    public List<CRankPlayerInfo> LeagueRankPlayerInfo
    {
        get
        {
            return m_LeagueRankPlayerInfo;
        }
    }

    public List<CRankPlayerInfo> GlobalRankPlayerInfo
    {
        get
        {
            return m_GlobalRankPlayerInfo;
        }
    }

    /// <summary>
    /// Resets all ranking state except the request gate and the season list. The lists are cleared
    /// in place, so the list objects last taken from packets are emptied as well.
    /// </summary>
    public void RankDataClear()
    {
        m_LeagueRankPlayerInfo.Clear();
        m_GlobalRankPlayerInfo.Clear();
        m_MyRankDivision = 0;
        m_ChangeRankInfo = null;
        m_PrevDivisionID = 0;
        if (m_ListPrevMyLeagueRankInfo != null)
            m_ListPrevMyLeagueRankInfo.Clear();
        m_MyRank = 0;
        m_LeagueResetTime = 0;
        m_GlobalResetTime = 0;
        m_FriendResetTime = 0;
        m_IsRankStart = false;
    }

    public void InitRankTime()
    {
        m_LeagueResetTime = 0;
        m_GlobalResetTime = 0;
        m_FriendResetTime = 0;
    }

    /// <summary>
    /// Stores the division and fetches the league list if it is empty; the fetch is skipped while
    /// another search is pending.
    /// </summary>
    public void SetMyLeagueInfo(byte cNotifyPacket)
    {
        m_MyRankDivision = cNotifyPacket;
        if (m_LeagueRankPlayerInfo.Count == 0)
            GetRankInfo(ERankingType.League);
    }

    /// <summary>
    /// Returns true only when a request was actually sent.
    /// </summary>
    public bool GetRankInfo(ERankingType _type)
    {
        if (m_isSetRank)
        {
            MiniGolfNetwork.Instance.SearchLeagueRank(_type);
            m_isSetRank = false;
            return true;
        }
        return false;
    }


    //=================ReceivePacket===============================//
    public void OnRankRecv(CResultSearchRank _rank)
    {
        // The packet's list is stored by reference in place of the old list, and the matching
        // reset time is stamped.
        switch (_rank.eRankingType)
        {
            case ERankingType.League:
                m_LeagueRankPlayerInfo = _rank.listRankPlayerInfo;
                m_LeagueResetTime = Time.time;
                // Stops at the first entry with the player's own PID; if none matches, m_MyRank
                // keeps its old value and the bottom panel is not refreshed.
                for (int i = 0; i < _rank.listRankPlayerInfo.Count; i++)
                {
                    if (MiniGolfAccountManager.Instance.IsMyPidCheck(_rank.listRankPlayerInfo[i].i64PID))
                    {
                        m_MyRank = _rank.listRankPlayerInfo[i].i32Rank;
                        // 나의 랭킹 정보의 변경
                        PrefabManager.Instance.panelMiniGolfMainBottom.SetRankInfo();
                        break;
                    }
                }
                break;
            case ERankingType.Global:
                m_GlobalRankPlayerInfo = _rank.listRankPlayerInfo;
                m_GlobalResetTime = Time.time;
                break;
            case ERankingType.Friend:
                m_GlobalRankPlayerInfo = _rank.listRankPlayerInfo;
                m_FriendResetTime = Time.time;
                break;
        }

        // Reopens the request gate for every ranking type and closes the touch-blocking overlay.
        m_isSetRank = true;
        UIPopupPanelManager.Instance.CloseTouchDefence();
    }

    public byte GetMyDivisionInfo()
    {
        return m_MyRankDivision;
    }

    public ReferenceTable.CRefLeagueDivision GetMyDivisionConfig()
    {
        if (m_MyRankDivision != 0)
        {
            return DataManager.Instance.GetRankDivisionConfig(m_MyRankDivision);
        }

        return null;
    }

    /// <summary>
    /// Updates the own rank from the notice's list. League and global times are zeroed even when
    /// _info is null; the friend time is left as it is.
    /// </summary>
    public void OnChangeMyRankDelegate(CChangeMyRankInfo _info)
    {
        if (_info != null)
        {
            m_ChangeRankInfo = _info;
            for (int i = 0; i < _info.listRankPlayerInfo.Count; i++)
            {
                if (MiniGolfAccountManager.Instance.IsMyPidCheck(_info.listRankPlayerInfo[i].i64PID))
                {
                    m_MyRank = _info.listRankPlayerInfo[i].i32Rank;
                    break;
                }
            }
        }

        m_LeagueResetTime = 0;
        m_GlobalResetTime = 0;
    }

    /// <summary>
    /// Detaches the network callback as well as dropping the stored notice.
    /// </summary>
    public void OnClearChangeRankInfo()
    {
        MiniGolfNetwork.Instance.OnChangeMyRankDelegate = null;
        m_ChangeRankInfo = null;
    }

    public CChangeMyRankInfo GetChangeRankInfo()
    {
        return m_ChangeRankInfo;
    }


    //== rank icon, name 셋팅
    public void SetRankIconAndName(UISprite icon, UILabel name, int rank)
    {
        // The rank argument is used as a division id for the table lookup; a missing entry leaves
        // both widgets unchanged.
        ReferenceTable.CRefLeagueDivision refData = DataManager.Instance.GetRankDivisionConfig(rank);

        if (refData == null)
            return;

        if (icon != null)
        {
            icon.spriteName = refData.AssetID;
        }

        if (name != null)
        {
            name.text = refData.Name;
        }
    }

    /// <summary>
    /// Requires both a previous division and a result list. The queued delegate reads the fields
    /// when it runs, not when it is queued, so a later ClearPrevWeekRank before it runs passes it a
    /// null list.
    /// </summary>
    public bool IsPrevRankCheck()
    {
        if (m_PrevDivisionID == 0 || m_ListPrevMyLeagueRankInfo == null)
            return false;

        PrefabManager.Instance.panelMiniGolfMainStageSelect.PushDelayPopup(delegate()
        {
            UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelRankResultWeek, true);
            PrefabManager.Instance.panelRankResultWeek.SetLeagueScroll(m_ListPrevMyLeagueRankInfo, m_PrevDivisionID);
        });

        return true;
    }

    /// <summary>
    /// Queues the popup at once only while the stage select or rank panel is active; otherwise the
    /// data waits for a later IsPrevRankCheck.
    /// </summary>
    public void SetPrevWeekRankInfo(byte divisionid, List<CPrevMyLeagueRankHistory> _list)
    {
        m_PrevDivisionID = divisionid;
        m_ListPrevMyLeagueRankInfo = _list;

        if (PrefabManager.Instance.panelMiniGolfMainStageSelect._activeSelf || PrefabManager.Instance.panelRank._activeSelf)
        {
            IsPrevRankCheck();
        }
    }

    /// <summary>
    /// Drops the list; while a previous division is still set, the division popup comes next,
    /// otherwise the ranking reward plays.
    /// </summary>
    public void ClearPrevWeekRank()
    {
        m_ListPrevMyLeagueRankInfo = null;
        if (m_PrevDivisionID != 0)
        {
            UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelRankResultWeekDivision, true);
        }
        else
        {
            GiftManager.Instance.PlayRankingReward(false);
        }
    }

    /// <summary>
    /// Final step of the chain: forgets the division and plays the ranking reward.
    /// </summary>
    public void ClearPrevWeekPrevDivisionID()
    {
        m_PrevDivisionID = 0;
        GiftManager.Instance.PlayRankingReward(false);
    }

    /// <summary>
    /// Returns 1 inside the promotion range, -1 inside the demotion range, otherwise 0. With
    /// PromotionRange 10 and DemotionRange 40, rank 7 gives 1, rank 40 gives -1 and rank 20 gives
    /// 0. A range of 0 turns that side off, and promotion is checked first.
    /// </summary>
    public int GetRankChange()
    {
        if (m_MyRank == 0)
            return 0;
        
        if (m_MyRankDivision == 0)
            return 0;

        ReferenceTable.CRefLeagueDivision divisionInfo = DataManager.Instance.GetRankDivisionConfig(m_MyRankDivision);

        if (divisionInfo == null)
            return 0;

        if (divisionInfo.LeaguePromotionRange != 0 && divisionInfo.LeaguePromotionRange >= m_MyRank)
            return 1;

        if (divisionInfo.LeagueDemotionRange != 0 && divisionInfo.LeagueDemotionRange <= m_MyRank)
            return -1;

        return 0;
    }

    /// <summary>
    /// Opens the rival profile popup; during the MiniGolf phase the packet is also kept on
    /// GolfPlayerManager.
    /// </summary>
    public void OnAnotherPlayerProfile(CPlayerProfileInfo packet)
    {
        PrefabManager.Instance.panelProfileRival.SetOpenPopup(packet, false);
        UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelProfileRival, true);

        if (PhaseManager.Instance.CurrentPhase == CommonDefine.Phase.MiniGolf)
        {
            GolfPlayerManager.Instance.RivalProfile = packet;
        }
    }

    public void SetRankSeason(List<CRankingSeasonInfo> listRankingSeasonInfo)
    {
        m_ListRankingSeasonInfo = listRankingSeasonInfo;
    }

    /// <summary>
    /// Returns the end tick of the first season entry of that type, or 0 when there is no list or
    /// no entry matches.
    /// </summary>
    public long GetSeasonTime(ERankingType _type)
    {
        if(m_ListRankingSeasonInfo != null)
        {
            for (int i = 0; i < m_ListRankingSeasonInfo.Count; i++)
            {
                if (m_ListRankingSeasonInfo[i].eRankingType == _type)
                {
                    return m_ListRankingSeasonInfo[i].i64EndSeasonTimeTick;
                }
            }
        }
        return 0;
    }
}
