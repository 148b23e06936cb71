/*
 * Drives the ranking popup, which has league, global and friend tabs and a division overview that
 * can replace the league list. Opening the popup or switching tabs either reuses rows fetched
 * within the last m_RankRefreshTime seconds or asks RankManager for fresh data. In the second case
 * a coroutine polls until RankManager reports ready, then fills pooled row components sorted by
 * rank and scrolls the list so the local player sits near the middle. Scroll positions are set
 * from the panel positions and clip offsets captured in Awake. Another coroutine rewrites the
 * season countdown label every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelRank : UIPopupPanel
{
    /// <summary>
    /// Row height, taken from the league grid's cell height in Awake and reused for the global list
    /// and every scroll calculation; it stays 0 if the league grid is unassigned.
    /// </summary>
    private int m_itemSize;

    public GameObject m_LeagueRankObject;
    public GameObject m_GlobalRankObject;
    public GameObject m_RankListObj;
    public GameObject m_DivisionListObj;

    public UIToggle m_LeagueBtn;
    public UIToggle m_GlobalBtn;
    public UIToggle m_FriendBtn;
    public GameObject m_DivisionBtn;
    public GameObject m_DivisionBackBtn;

    public UISprite m_MyRankEmblem;
    public UILabel m_MyRankEmblemName;

    public UILabel m_LeagueRankTime;

    public UILabel[] m_DivisionProperty;

    #region division bar item
    public GameObject[] objDivisionBarMe;
    public GameObject[] objDivisionContents;
    public GameObject objDivisionProfile;
    public UITexture textureDivisionProfile;
    public UIScrollBar scrollbarDivision;
    #endregion

    #region league bar item
    public UIScrollView m_LeagueScroll;
    public UIPanel m_LeaguePanel;
    public SpringPanel m_LeagueSpring;
    public Transform m_LeagueBaseItem;
    public UIGrid m_LeagueParentGrid;
    /// <summary>
    /// Promotion and demotion separator rows inside the league grid; their object names are set so
    /// they order among the rank rows.
    /// </summary>
    public GameObject m_RankUpObject;
    public GameObject m_RankDownObject;
    #endregion

    #region global bar item
    public UIScrollView m_GlobalScroll;
    public UIPanel m_GlobalPanel;
    public SpringPanel m_GlobalSpring;
    public UIGrid m_GlobalParentGrid;
    public Transform m_GlobalBaseItem;
    #endregion

    public UILabel m_LeagueTime;

    // request loading
    public GameObject m_RankLoading;
    public UILabel m_LoadingText;

    /// <summary>
    /// Row components reused across refreshes; these pools only grow, and rows beyond the current
    /// data are hidden rather than destroyed.
    /// </summary>
    private List<UIRankProperty> m_ListLeagueInfo = new List<UIRankProperty>();
    private List<UIRankProperty> m_ListGlobalInfo = new List<UIRankProperty>();
    /// <summary>
    /// Last player lists handed over by RankManager, sorted in place by rank; initLeagueScroll and
    /// initGlobalScroll search them for the local player.
    /// </summary>
    private List<CRankPlayerInfo> m_LeagueRankPlayerInfo = new List<CRankPlayerInfo>();
    private List<CRankPlayerInfo> m_GlobalRankPlayerInfo = new List<CRankPlayerInfo>();
    /// <summary>
    /// Panel positions and clip offsets as they were in Awake; StartScroll always starts from
    /// these, so repeated scrolls do not add up.
    /// </summary>
    private Vector3 m_OriginPos = Vector3.zero;
    private Vector2 m_Originoffset = Vector2.zero;
    private Vector3 m_OriginGlobalPos = Vector3.zero;
    private Vector2 m_OriginGlobaloffset = Vector2.zero;
    /// <summary>
    /// Seconds during which fetched data is reused instead of requested again, compared against
    /// Time.time.
    /// </summary>
    private int m_RankRefreshTime = 60;

    void Awake()
    {
        if (m_LeagueParentGrid != null)
        {
            m_itemSize = (int)m_LeagueParentGrid.cellHeight;
        }
        if (m_LeaguePanel != null)
        {
            m_OriginPos = m_LeaguePanel.transform.localPosition;
            m_Originoffset = m_LeaguePanel.clipOffset;
        }
        if (m_GlobalPanel != null)
        {
            m_OriginGlobalPos = m_GlobalPanel.transform.localPosition;
            m_OriginGlobaloffset = m_GlobalPanel.clipOffset;
        }

        if (m_DivisionBtn != null)
        {
            UIEventListener.Get(m_DivisionBtn).onClick = OnClickFunction;
        }
        if (m_DivisionBackBtn != null)
        {
            UIEventListener.Get(m_DivisionBackBtn).onClick = OnClickFunction;
        }

        // Each label shows the benefit percentage of the division one above its index, so label 0
        // reads division 1 and label 3 reads division 4; a missing label or config leaves that
        // entry unchanged.
        for (int Cnt = 0; Cnt < m_DivisionProperty.Length; ++Cnt)
        {
            if (m_DivisionProperty[Cnt] != null)
            {
                ReferenceTable.CRefLeagueDivision _pData = DataManager.Instance.GetRankDivisionConfig(Cnt + 1);
                if (_pData != null)
                {
                    m_DivisionProperty[Cnt].text = string.Format("{0}%", _pData.LeagueBenefitValue);
                }
            }
        }
    }

    protected override void OnIn(bool isFirstCall)
    {
        if (m_LeagueBtn != null)
        {
            m_LeagueBtn.value = true;
        }
        if (m_GlobalBtn != null)
        {
            m_GlobalBtn.Set(false);
        }
        if (m_FriendBtn != null)
        {
            m_FriendBtn.Set(false);
        }

        if (m_GlobalRankObject != null)
        {
            m_GlobalRankObject.SetActive(false);
        }
        if (m_LeagueRankObject != null)
        {
            m_LeagueRankObject.SetActive(true);
        }

        if (m_RankListObj != null)
        {
            m_RankListObj.SetActive(false);
        }
        
        if (m_RankLoading != null)
        {
            m_RankLoading.SetActive(false);
        }

        OnActiveDivision(false);

        // Once the league season end, in ticks, has passed on the server clock, clearing the reset
        // time forces a fresh request below.
        if (RankManager.Instance.GetSeasonTime(ERankingType.League) <= MiniGolfNetwork.Instance.ServerTime.Ticks)
        {
            RankManager.Instance.LeagueResetTime = 0;
        }

        // On the first opening a coroutine starts waiting for league data without sending a
        // request here; the branch below may then start a second one through GetRank.
        if (RankManager.Instance.IsRankStart == false)
        {
            StartCoroutine(GetRankInfo(ERankingType.League));
            RankManager.Instance.IsRankStart = true;
        }

        // Example: with a reset at Time.time 100, opening at 130 gives 30 < 60, so the previous
        // league rows are shown; opening at 170, or with a reset time of 0, sends a request.
        if ((Time.time - RankManager.Instance.LeagueResetTime) < m_RankRefreshTime && RankManager.Instance.LeagueResetTime != 0)
        {
            if (m_RankListObj != null)
            {
                m_RankListObj.SetActive(true);
            }

            GiftManager.Instance.PlayRankingReward(false);
        }
        else
        {
            GetRank(ERankingType.League);
        }

        // A division of 0 means none is known, and the emblem is left as it was.
        byte Level = RankManager.Instance.GetMyDivisionInfo();
        if (Level != 0)
        {
            RankManager.Instance.SetRankIconAndName(m_MyRankEmblem, m_MyRankEmblemName, Level);
        }

        StartCoroutine(StartLeagueTime());
    }

    /// <summary>
    /// Refreshes the emblem by the same rule as OnIn, for callers outside this panel.
    /// </summary>
    public void GetMyDivisionIconSet()
    {
        byte Level = RankManager.Instance.GetMyDivisionInfo();
        if (Level != 0)
        {
            RankManager.Instance.SetRankIconAndName(m_MyRankEmblem, m_MyRankEmblemName, Level);
        }
    }

    public void OnToggleChange()
    {
        // UIToggle.current is the toggle whose change is being reported; events for a toggle
        // turning off return here, so only the newly selected tab is handled.
        UIToggle _pToggle = UIToggle.current;

        if (_pToggle.value == false)
            return;

        ERankingType eRank = ERankingType.None;
        float ResetTime = 0;
        if (_pToggle == m_LeagueBtn)
        {
            eRank = ERankingType.League;
            ResetTime = RankManager.Instance.LeagueResetTime;
        }
        else if (_pToggle == m_GlobalBtn)
        {
            eRank = ERankingType.Global;
            ResetTime = RankManager.Instance.GlobalResetTime;
        }
        else if (_pToggle == m_FriendBtn)
        {
            eRank = ERankingType.Friend;
            ResetTime = RankManager.Instance.FriendResetTime;
        }

        // A ResetTime of 0 means never fetched. Example: a reset at 200 is reused at 230 and
        // requested again at 270.
        if (ResetTime > 0 && (Time.time - ResetTime) < m_RankRefreshTime)
        {
            switch (eRank)
            {
                case ERankingType.League:
                {
                    OnActiveRankObject(true);
                    // Only the scroll position is recomputed; the league rows still hold the data
                    // from their last fill.
                    initLeagueScroll();

                    // Passing the back button closes the division view and shows the rank list
                    // again.
                    OnClickFunction(m_DivisionBackBtn);
                    break;
                }
                case ERankingType.Global:
                case ERankingType.Friend:
                {
                    // The global and friend tabs share one grid, so their rows are requested again.
                    GetRank(eRank);
                    break;
                }
            }

            return;
        }

        GetRank(eRank);
    }

    private void GetRank(ERankingType _pType)
    {
        // Blocks input behind a backdrop and shows the loading object while the request runs.
        UIPopupPanelManager.Instance.SetInputDefenceBlackBack(true);

        if (m_RankLoading != null)
        {
            m_RankLoading.SetActive(true);
        }

        // The request goes out before the coroutine starts, and the coroutine polls
        // RankManager.IsSetRank to learn when the lists are ready.
        RankManager.Instance.GetRankInfo(_pType);
        StartCoroutine(GetRankInfo(_pType));
    }

    private void OnActiveRankObject(bool _isActive)
    {
        if (m_LeagueRankObject != null)
        {
            m_LeagueRankObject.SetActive(_isActive);
        }
        if (m_GlobalRankObject != null)
        {
            m_GlobalRankObject.SetActive(!_isActive);
        }
    }

    /// <summary>
    /// Waits one frame at a time until RankManager reports the ranking set, then fills the list for
    /// the requested type and shows the matching rank object.
    /// </summary>
    private IEnumerator GetRankInfo(ERankingType _pType)
    {
        if (m_RankLoading != null)
        {
            m_RankLoading.SetActive(false);
        }

        while (RankManager.Instance.IsSetRank == false)
        {
            yield return null;
        }

        switch (_pType)
        {

            case ERankingType.League:
            {
                SetLeagueScroll(RankManager.Instance.LeagueRankPlayerInfo);

                OnActiveRankObject(true);
                OnClickFunction(m_DivisionBackBtn);
                break;
            }

            case ERankingType.Global:
                {
                    SetGlobalScroll(RankManager.Instance.GlobalRankPlayerInfo);

                    OnActiveRankObject(false);
                    break;
                }

            case ERankingType.Friend:
                {
                    SetGlobalScroll(RankManager.Instance.GlobalRankPlayerInfo);
                    OnActiveRankObject(false);
                    break;
                }
        }

        if (RankManager.Instance.PrevDivisionID == 0)
        {
            GiftManager.Instance.PlayRankingReward(false);
        }

        // The bottom bar's rank info is refreshed after every fill.
        PrefabManager.Instance.panelMiniGolfMainBottom.SetRankInfo();
    }

    /// <summary>
    /// Keeps the list reference, sorts it by ascending i32Rank, resizes the row pool to fit and
    /// binds row i to player i; a null list leaves the current rows untouched.
    /// </summary>
    private void SetGlobalScroll(List<CRankPlayerInfo> listRankPlayerInfo)
    {
        if (listRankPlayerInfo == null)
        {
            return;
        }

        m_GlobalRankPlayerInfo = listRankPlayerInfo;

        m_GlobalRankPlayerInfo.Sort(delegate (CRankPlayerInfo p1, CRankPlayerInfo p2)
        {
            if (p1.i32Rank < p2.i32Rank)
                return -1;
            else
                return 1;
        });

        // Result is pool size minus player count: 12 rows and 20 players give -8, so 8 rows are
        // cloned; 20 rows and 12 players hide rows 12 to 19.
        int Result = m_ListGlobalInfo.Count - m_GlobalRankPlayerInfo.Count;

        if (Result < 0)
        {
            // The template is enabled while cloning so copies start active, then hidden again so
            // it never shows as a row.
            m_GlobalBaseItem.gameObject.SetActive(true);
            for (int Cnt = 0; Cnt < (Result * -1); ++Cnt)
            {
                Transform _pObj = Instantiate(m_GlobalBaseItem, m_GlobalParentGrid.transform);
                UIRankProperty item = null;
                if (_pObj != null)
                {
                    item = _pObj.GetComponent<UIRankProperty>();
                    if (item != null)
                    {
                        m_ListGlobalInfo.Add(item);
                    }
                }
            }
            m_GlobalBaseItem.gameObject.SetActive(false);
        }
        else
        {
            for (int Cnt = m_GlobalRankPlayerInfo.Count; Cnt < m_ListGlobalInfo.Count; ++Cnt)
            {
                if (m_ListGlobalInfo[Cnt].gameObject.activeSelf)
                {
                    m_ListGlobalInfo[Cnt].gameObject.SetActive(false);
                }
            }
        }

        // Indexing assumes the pool holds at least as many rows as players, which the block above
        // provides when every clone has a UIRankProperty.
        for (int Cnt = 0; Cnt < m_GlobalRankPlayerInfo.Count; ++Cnt)
        {
            if (m_ListGlobalInfo[Cnt] != null)
            {
                if (m_ListGlobalInfo[Cnt].gameObject.activeSelf == false)
                {
                    m_ListGlobalInfo[Cnt].gameObject.SetActive(true);
                }
                m_ListGlobalInfo[Cnt].InitPlayerRank(m_GlobalRankPlayerInfo[Cnt]);
            }
        }

        m_GlobalParentGrid.enabled = true;

        initGlobalScroll();
    }

    /// <summary>
    /// Unlike the global list, the current league rows are kept when the list is empty, the
    /// player's division is 0 or that division has no config.
    /// </summary>
    private void SetLeagueScroll(List<CRankPlayerInfo> listRankPlayerInfo)
    {
        if (listRankPlayerInfo == null)
        {
            return;
        }

        if (listRankPlayerInfo.Count == 0)
        {
            return;
        }

        m_LeagueRankPlayerInfo = listRankPlayerInfo;

        byte Level = RankManager.Instance.GetMyDivisionInfo();
        if (Level == 0)
        {
            return;
        }

        ReferenceTable.CRefLeagueDivision _pData = DataManager.Instance.GetRankDivisionConfig(Level);
        if (_pData == null)
        {
            return;
        }

        m_LeagueRankPlayerInfo.Sort(delegate (CRankPlayerInfo p1, CRankPlayerInfo p2)
        {
            if (p1.i32Rank < p2.i32Rank)
                return -1;
            else
                return 1;
        });

        if (m_RankUpObject != null)
        {
            m_RankUpObject.SetActive(false);
        }
        if (m_RankDownObject != null)
        {
            m_RankDownObject.SetActive(false);
        }

        // Markers are hidden first and shown only when the division defines a range; the demotion
        // marker also needs its range to fall within the player count.
        if (_pData.LeaguePromotionRange > 0)
        {
            if (m_RankUpObject != null)
            {
                m_RankUpObject.SetActive(true);
            }
            // The name orders the marker between rank rows: a promotion range of 5 gives "0051",
            // after row "005" and before "006".
            m_RankUpObject.name = string.Format("{0:000}1", _pData.LeaguePromotionRange);
        }
        if (_pData.LeagueDemotionRange > 0 && _pData.LeagueDemotionRange <= m_LeagueRankPlayerInfo.Count)
        {
            if (m_RankDownObject != null)
            {
                m_RankDownObject.SetActive(true);
            }
            // The demotion marker sits one row earlier: a range of 20 gives "0191", between "019"
            // and "020".
            m_RankDownObject.name = string.Format("{0:000}1", _pData.LeagueDemotionRange - 1);
        }

        int Result = m_ListLeagueInfo.Count - m_LeagueRankPlayerInfo.Count;
        if (Result < 0)
        {
            for (int Cnt = 0; Cnt < (Result * -1); ++Cnt)
            {
                Transform _pObj = Instantiate(m_LeagueBaseItem, m_LeagueParentGrid.transform);
                UIRankProperty item = null;
                if (_pObj != null)
                {
                    item = _pObj.GetComponent<UIRankProperty>();
                    if (item != null)
                    {
                        m_ListLeagueInfo.Add(item);
                    }
                }
            }
        }
        else
        {
            for (int Cnt = m_LeagueRankPlayerInfo.Count; Cnt < m_ListLeagueInfo.Count; ++Cnt)
            {
                if (m_ListLeagueInfo[Cnt].gameObject.activeSelf)
                {
                    m_ListLeagueInfo[Cnt].gameObject.SetActive(false);
                }
            }
        }

        for (int Cnt = 0; Cnt < m_ListLeagueInfo.Count; ++Cnt)
        {
            if (m_ListLeagueInfo[Cnt] != null)
            {
                if (m_LeagueRankPlayerInfo.Count > Cnt)
                {
                    if (m_ListLeagueInfo[Cnt].gameObject.activeSelf == false)
                    {
                        m_ListLeagueInfo[Cnt].gameObject.SetActive(true);
                    }
                    m_ListLeagueInfo[Cnt].InitPlayerRank(m_LeagueRankPlayerInfo[Cnt]);
                    // Row names are the zero-padded rank, so rank 7 becomes "007".
                    m_ListLeagueInfo[Cnt].gameObject.name = string.Format("{0:000}", m_LeagueRankPlayerInfo[Cnt].i32Rank);
                }
                else
                {
                    // Spare rows get names starting with 1, such as "1031" for the 31st row, which
                    // order after every rank name below 1000.
                    m_ListLeagueInfo[Cnt].gameObject.name = string.Format("1{0:000}", Cnt + 1);
                }
            }
        }

        m_LeagueParentGrid.enabled = true;

        initLeagueScroll();
    }

    /// <summary>
    /// Works out how many rows down the league list should scroll so the local player appears near
    /// the centre, counting each visible marker as one row, and hands that to StartScroll.
    /// </summary>
    private void initLeagueScroll()
    {
        // ViewCount is how many rows fit: a 500-high view with 100-high rows gives 5.
        float ViewCount = m_LeaguePanel.GetViewSize().y / m_itemSize;

        int PlayIndex = 0;

        // PlayIndex becomes the player's 1-based position, or stays 0 if the player is not in the
        // list.
        for (int Cnt = 0; Cnt < m_LeagueRankPlayerInfo.Count; ++Cnt)
        {
            if (MiniGolfAccountManager.Instance.IsMyPidCheck(m_LeagueRankPlayerInfo[Cnt].i64PID))
            {
                PlayIndex = Cnt + 1;
                break;
            }
        }

        byte Level = RankManager.Instance.GetMyDivisionInfo();
        if (Level == 0)
        {
            return;
        }

        ReferenceTable.CRefLeagueDivision _pData = DataManager.Instance.GetRankDivisionConfig(Level);
        if (_pData == null)
        {
            return;
        }

        // Half the visible rows, rounded up: 5 rows give 3.
        int PromotionIndex = (int)(System.Math.Ceiling(ViewCount * 0.5f));

        ViewCount = (float)System.Math.Round(ViewCount);

        int PreList = 0;
        int OverList = 0;

        // PreList counts markers above the player and OverList subtracts one per marker at or
        // below them, since markers add height to the list.
        if (m_RankUpObject.activeSelf)
        {
            if (_pData.LeaguePromotionRange < PlayIndex)
            {
                PreList++;
            }
            else
            {
                OverList--;
            }
        }
        if (m_RankDownObject.activeSelf)
        {
            if (_pData.LeagueDemotionRange - 1 < PlayIndex)
            {
                PreList++;
            }
            else
            {
                OverList--;
            }
        }
        // Worked case: 30 players, 5 visible rows, player at 12, promotion range 5 and demotion
        // range 25 give PreList 1 and OverList -1; 12 is neither below 3 nor above 27, so the
        // scroll is 12 + 1 - 3 = 10 rows. A player in the top two rows scrolls to 0, and one near
        // the end scrolls to show the last rows.
        if (PlayIndex < PromotionIndex)
        {
            PlayIndex = 0;
        }
        else if ((m_LeagueRankPlayerInfo.Count - PromotionIndex) < PlayIndex)
        {
            PlayIndex = m_LeagueRankPlayerInfo.Count - (int)ViewCount + OverList + PreList;
        }
        else
        {
            PlayIndex = PlayIndex + PreList - PromotionIndex;
        }

        // When the view holds more rows than the players plus the markers above the player,
        // scrolling is turned off and the list goes to the top.
        if (System.Math.Truncate(ViewCount) > (m_LeagueRankPlayerInfo.Count + PreList))
        {
            m_LeagueScroll.enabled = false;
            PlayIndex = 0;
        }
        else
        {
            m_LeagueScroll.enabled = true;
        }

        StartCoroutine(StartScroll(PlayIndex, m_LeagueScroll, m_LeaguePanel, m_OriginPos, m_Originoffset, m_LeagueSpring));
    }

    /// <summary>
    /// Same centring as the league list without markers, but when every row fits it returns before
    /// moving the panel, so the panel keeps its previous position.
    /// </summary>
    private void initGlobalScroll()
    {
        float ViewCount = m_GlobalPanel.GetViewSize().y / m_itemSize;
        if (System.Math.Truncate(ViewCount) > m_GlobalRankPlayerInfo.Count)
        {
            m_GlobalScroll.enabled = false;
            return;
        }
        else
        {
            m_GlobalScroll.enabled = true;
        }

        int PlayIndex = 0;

        for (int Cnt = 0; Cnt < m_GlobalRankPlayerInfo.Count; ++Cnt)
        {
            if (MiniGolfAccountManager.Instance.IsMyPidCheck(m_GlobalRankPlayerInfo[Cnt].i64PID))
            {
                PlayIndex = Cnt;
                break;
            }
        }

        int PromotionIndex = (int)(System.Math.Ceiling(ViewCount * 0.5f));

        // The player was found 0-based, so this makes the position 1-based; a missing player
        // counts as position 1.
        PlayIndex++;
        if (PlayIndex < PromotionIndex)
        {
            PlayIndex = 0;
        }
        else if ((m_GlobalRankPlayerInfo.Count - PromotionIndex) < PlayIndex)
        {
            // Near the end the list shows its last full page: 40 players and 5 visible rows give
            // 35.
            PlayIndex = m_GlobalRankPlayerInfo.Count - (int)ViewCount;
        }
        else
        {
            PlayIndex = PlayIndex - PromotionIndex;
        }

        StartCoroutine(StartScroll(PlayIndex, m_GlobalScroll, m_GlobalPanel, m_OriginGlobalPos, m_OriginGlobaloffset, m_GlobalSpring));
    }

    /// <summary>
    /// Waits a tenth of a second, stops any running spring motion, then sets the panel from the
    /// stored origin: index 10 with 100-high rows raises the panel by 1000 and lowers the clip
    /// offset by 1000, which keeps the clip window in place while the content moves up.
    /// </summary>
    private IEnumerator StartScroll(int index, UIScrollView _scroll, UIPanel _panel, Vector3 _oripos, Vector2 oriOffset, SpringPanel _spring)
    {
        yield return new WaitForSeconds(0.1f);

        _spring.enabled = false;

        Vector3 _pos = _oripos;
        Vector2 offset = oriOffset;
        _pos = _oripos;
        offset = oriOffset;
        _pos.y += (index * m_itemSize);
        offset.y -= (index * m_itemSize);
        _panel.transform.localPosition = _pos;
        _panel.clipOffset = offset;
    }

    /// <summary>
    /// Handles both division buttons and is also called directly with m_DivisionBackBtn to close
    /// the division view; any other object is ignored.
    /// </summary>
    public void OnClickFunction(GameObject go)
    {
        if (m_DivisionBtn == go)
        {
            if (m_RankListObj != null)
            {
                m_RankListObj.SetActive(false);
            }
            OnActiveDivision(true);
        }
        else if (m_DivisionBackBtn == go)
        {
            if (m_RankListObj != null)
            {
                m_RankListObj.SetActive(true);
            }
            OnActiveDivision(false);
        }
    }

    /// <summary>
    /// Exactly one of the division and back buttons is visible; opening the view also positions it
    /// on the player's division.
    /// </summary>
    private void OnActiveDivision(bool _isActive)
    {
        if (m_DivisionListObj != null)
        {
            m_DivisionListObj.SetActive(_isActive);
        }

        if (m_DivisionBackBtn != null)
        {
            m_DivisionBackBtn.SetActive(_isActive);
        }
        if (m_DivisionBtn != null)
        {
            m_DivisionBtn.SetActive(!_isActive);
        }
        if (_isActive == true)
        {
            PlayDivision();
        }
    }

    /// <summary>
    /// Hides every player marker, then marks the bar for the player's division, moves the profile
    /// picture onto it and scrolls the division list there.
    /// </summary>
    private void PlayDivision()
    {
        int iLength = objDivisionBarMe.Length;
        for (int i = 0; i < iLength; i++)
            objDivisionBarMe[i].SetActive(false);

        int DivisionCount = (int)DataManager.Instance.GetRankDivisionCount();

        int MaxDivisionBar = RankManager.Instance.GetMyDivisionInfo();

        // Bars run from the top division down; with 8 divisions and the player in division 8 the
        // index is 0. A division of 0 means no known division, so no bar is marked.
        if (MaxDivisionBar == 0)
        {
            return;
        }
        // Worked case: with 8 divisions and the player in division 3, the index is 5.
        int GameObjDivisionBarMeIdx = DivisionCount - MaxDivisionBar;

        objDivisionBarMe[GameObjDivisionBarMeIdx].SetActive(true);

        objDivisionProfile.transform.parent = objDivisionContents[GameObjDivisionBarMeIdx].transform;
        objDivisionProfile.transform.localPosition = new Vector3(-246, 60, 0);

        int Cnt = GameObjDivisionBarMeIdx;
        // Index 5 gives 0.1 + 3 * 0.16 = 0.58; indices 0 and 1 give negative values, which are
        // clamped to 0, and index 2 gives 0.1.
        float wantedScrollValue = 0.1f + ((Cnt - 2) * 0.16f);
        scrollbarDivision.value = Mathf.Max(wantedScrollValue, 0f);

        // With a Facebook login the picture arrives through a callback; otherwise the default
        // texture is set at once.
        if (MiniGolfAccountManager.Instance.IsFacebookLogin)
            FacebookManager.Instance.GetUserProfileTexture(MiniGolfAccountManager.Instance.FacebookID, GetUserProfileTexture);
        else
        {
            if (textureDivisionProfile != null)
            {
                textureDivisionProfile.mainTexture = FacebookManager.Instance.DefaultTexture;
            }
        }
    }

    /// <summary>
    /// Sets the received texture whether or not success is true.
    /// </summary>
    private void GetUserProfileTexture(bool success, Texture2D texture)
    {
        if (textureDivisionProfile != null)
        {
            textureDivisionProfile.mainTexture = texture;
        }
    }

    public void OnRankTime()
    {
        StartCoroutine(StartLeagueTime());
    }

    /// <summary>
    /// Rewrites the countdown every frame while the panel's object stays active, reading the season
    /// end again on each pass.
    /// </summary>
    private IEnumerator StartLeagueTime()
    {
        if (m_LeagueTime == null)
        {
            yield break;
        }

        while (true)
        {
            System.DateTime _datetime = new System.DateTime(RankManager.Instance.GetSeasonTime(ERankingType.League));

            System.TimeSpan _span = _datetime - MiniGolfNetwork.Instance.ServerTime;

            // Shows the two largest units: 1 day 3 hours reads "1d 3h", 2 hours 5 minutes "2h 5m",
            // 45 minutes 10 seconds "45m 10s".
            if (_span.Days > 0)
            {
                m_LeagueTime.text = string.Format("{0}d {1}h", _span.Days, _span.Hours);
            }
            else if (_span.Hours > 0)
            {
                m_LeagueTime.text = string.Format("{0}h {1}m", _span.Hours, _span.Minutes);
            }
            else
            {
                m_LeagueTime.text = string.Format("{0}m {1}s", _span.Minutes, _span.Seconds);
            }

            // After the season end the negative span is replaced by "0h 0m", but the loop keeps
            // running.
            if (_span.Ticks < 0)
            {
                m_LeagueTime.text = string.Format("0h 0m");
            }

            yield return null;
        }
    }

    /// <summary>
    /// Lets the bottom bar handle the back action first, then closes this popup.
    /// </summary>
    public override void OnBackButton()
    {
        PrefabManager.Instance.panelMiniGolfMainBottom.OnBackButton();
        OutNow();
    }
}
