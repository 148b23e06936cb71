using UnityEngine;
using System.Collections.Generic;
using MiniGolfKing.Protocol;

public class UISendRequest : MonoBehaviour
{
    /// <summary>
    /// None is the starting value, so the first SelectTap call always applies.
    /// </summary>
    enum FriendTapType
    {
        None,
        GolfFriends,
        AllFriends,
    }
    // 버튼들 입니다. / The buttons.
    public GameObject BtnGolfFriends;
    public GameObject BtnAllFriends;
    public GameObject BtnSendRequest;
    public GameObject BtnSelectAll;

    // 슬롯 프리팹 오브젝트 입니다. / The slot prefab object.
    public GameObject objSlot;

    // UIWrapContent 입니다. / UIWrapContent
    public UIWrapContent uiGrid;

    // 스크롤바 입니다. / scrollbar
    public UIScrollBar scrollBar;

    // 토글 GolfFriends / Toggle GolfFriends
    public UIToggle toggleGolfFriends;

    // 토글 AllFriends / Toggle AllFriends
    public UIToggle toggleAllFriends;

    // 토글 SelectAll / Toggle SelectAll
    public UIToggle toggleSelectAll;

    // 검색 입력기 입니다. / The input search.
    public UIGiftBoxInupt inputSearch;

	/// <summary>
    /// 버튼 사운드 입니다. / Button Sound
    /// </summary>
    public AudioClip m_BtnSound = null;

    // 기프트 보내기 및 초대하기 함수 포인터 입니다. / Gift Request, Invite Friend Callback delegate.
    public System.Action OnSendGiftAndInviteCallBack;

    // 현재 친구리스트 탭 입니다. / The current tap.
    FriendTapType m_FriendTapType;

    /// <summary>
    /// 큰 크기의 용량을 가진 아이템프리팹 크기를 측정하기위한 세로 사이즈입니다.
    /// Height size to measure the size of big volume item prefab.
    /// </summary>
    public int sizeItem = 135;

    /// <summary>
    /// 골프친구의 전체선택 유무를 체크합니다. Check a whole selection of golf friends.
    /// 친구탭이 바뀌었을때 슬롯들의 선택을 초기화 하기 위해 사용합니다.
    /// You can use to initialize the choice of slot when the tap of friend list changes.
    /// </summary>
    bool isGolfFriendAllCheck = true;

    /// <summary>
    /// 페이스북친구의 전체선택 유무를 체크합니다. Check a whole selection of facebook friends.
    /// 친구탭이 바뀌었을때 슬롯들의 선택을 초기화 하기 위해 사용합니다.
    /// You can use to initialize the choice of slot when the tap of friend list changes.
    /// </summary>
    bool isFacebookFriendAllCheck = true;

    // 요청보내기 슬롯 리스트 입니다. / The send request slots.
    private Dictionary<int, SendRequestSlot> m_listSlots = new Dictionary<int, SendRequestSlot>();

    // 최대 기프박스 슬롯 사이즈 입니다. / The max giftbox slot size.
    private int m_maxGiftBoxSize = 50;

    void Awake()
    {
        UIEventListener.Get(BtnGolfFriends).onClick = OnClickFunction;
        UIEventListener.Get(BtnAllFriends).onClick = OnClickFunction;
        UIEventListener.Get(BtnSendRequest).onClick = OnClickFunction;
        UIEventListener.Get(BtnSelectAll).onClick = OnClickFunction;

        // Network results also rebuild this list while the panel is closed.
        MiniGolfNetwork.Instance.OnSendGiftAndInviteDelegate += OnSendGiftAndInvite;

        inputSearch.label.maxLineCount = 1;
    }

    void OnDestroy()
    {
        MiniGolfNetwork.Instance.OnSendGiftAndInviteDelegate -= OnSendGiftAndInvite;
    }

    public void Play()
    {
        gameObject.SetActive(true);

        objSlot.SetActive(false);

        m_maxGiftBoxSize = DataManager.Instance.GetCommonConfig<int>("GiftBoxSize");

        // SelectTap runs before MakeSlots, so on a reopen the old slots are filtered and unchecked
        // first.
        SelectTap(FriendTapType.AllFriends);

        MakeSlots();

        // The select-all state is applied again to the slots just filled.
        SetCheck(false);

        scrollBar.value = 0f;
    }

    public void Out()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 친구 탭을 선택합니다. / Select tap
    /// </summary>
    /// <param name="_type">현재 선택한 Tap 타입 입니다. / The current tap type</param>
    private void SelectTap(FriendTapType _type)
    {
        // Picking the tab that is already shown does nothing, so checks are not reset.
        if (m_FriendTapType == _type)
            return;

        m_FriendTapType = _type;

        toggleGolfFriends.Set(m_FriendTapType == FriendTapType.GolfFriends);
        toggleAllFriends.Set(m_FriendTapType == FriendTapType.AllFriends);

        switch (m_FriendTapType)
        {
            case FriendTapType.AllFriends:
                for (int i = 0; i < m_listSlots.Count; i++)
                {
                    m_listSlots[i].SetActive(true);
                }
                break;
            case FriendTapType.GolfFriends:
                for (int i = 0; i < m_listSlots.Count; i++)
                {
                    // The golf tab only hides Facebook slots and never shows golf slots hidden by
                    // a search.
                    if (m_listSlots[i].GetFriendType == FriendsType.FacebokFriends)
                        m_listSlots[i].SetActive(false);
                }
                break;
        }

        uiGrid.SortSymmetryAlphabetically(sizeItem);
        // Each tab keeps its own select-all flag, which is put back into the toggle here.
        SetCheck(false);
        scrollBar.value = 0f;
    }

    /// <summary>
    /// 슬롯을 제작합니다. / Make the slots.
    /// </summary>
    private void MakeSlots()
    {
        // 슬롯을 초기화해줍니다. / Initialize the slot
        ClearSlots();

        // 골프친구 정보 입니다. / GolfFriends Info
        List<CFriendInfo> golfFriendInfo = new List<CFriendInfo>();

        // 페이스북 친구 정보입니다. / FacebookFriends Info
        List<FacebookInvitableFriend> facebookFriendInfo = GiftBoxManager.Instance.GetInviteFriends;

        // 서버에서 요청 받아온 선물보내기 가능한 친구들 입니다. / Send request from the server can be given to the friends.
        golfFriendInfo.AddRange(GiftBoxManager.Instance.GetSendRequest);

        // Golf friends whose last gift plus GiftSendInterval hours is still after server time are
        // removed. For example, a gift sent 10 hours ago with an interval of 24 drops the friend.
        for (int i = 0; i < golfFriendInfo.Count; ++i)
        {
            System.DateTime sendTime = new System.DateTime(golfFriendInfo[i].i64LastGiftSendTimeTick);

            int sendInterver = DataManager.Instance.GetCommonConfig<int>("GiftSendInterval");

            if (sendTime.AddHours(sendInterver) > MiniGolfNetwork.Instance.ServerTime)
            {
                golfFriendInfo.RemoveAt(i);
                // Stepping back after RemoveAt keeps the next entry from being skipped.
                --i;
            }
        }

        // Golf friends get the first slot indices and Facebook friends the following ones.
        int totalCount = golfFriendInfo.Count + facebookFriendInfo.Count;

        if (totalCount <= 1)
        {
            uiGrid.maxIndex = 1;
        }
        else
        {
            uiGrid.maxIndex = totalCount - 1;
        }

        int listIndex = 0;

        // Extra slots are taken out of the dictionary starting from the highest key, so the keys
        // stay contiguous from 0. Their GameObjects are left in the grid.
        if (m_listSlots.Count > totalCount)
        {
            int minSlot = m_listSlots.Count - totalCount;
            for (int i = 0; i < minSlot; ++i)
            {
                m_listSlots.Remove(m_listSlots.Count - 1);
            }
        }


        // Fill order is the same in both branches, so a slot's index always matches the same
        // friend position.
        if (IsRefreshSlot(totalCount))
        {
            for (int i = 0; i < golfFriendInfo.Count; ++i)
            {
                // The cap counts both lists together, so Facebook friends are cut off first.
                if (listIndex >= m_maxGiftBoxSize)
                    break;

                RefreshSlot(listIndex, golfFriendInfo[i]);
                ++listIndex;
            }

            for (int i = 0; i < facebookFriendInfo.Count; i++)
            {
                if (listIndex >= m_maxGiftBoxSize)
                    break;

                RefreshSlot(listIndex, facebookFriendInfo[i]);
                ++listIndex;

            }
        }
        else
        {
            for (int i = 0; i < golfFriendInfo.Count; ++i)
            {
                if (listIndex >= m_maxGiftBoxSize)
                    break;

                if (listIndex < m_listSlots.Count)
                {
                    RefreshSlot(listIndex, golfFriendInfo[i]);
                }
                else
                {
                    GameObject slotObj = MakeSlot(listIndex, golfFriendInfo[i]);
                    m_listSlots.Add(listIndex, slotObj.GetComponent<SendRequestSlot>());

                    Utility.SetParentSaveChildLocalTranform(uiGrid.transform, slotObj.transform);
                }

                ++listIndex;
            }

            for (int i = 0; i < facebookFriendInfo.Count; i++)
            {
                if (listIndex >= m_maxGiftBoxSize)
                    break;

                if (listIndex < m_listSlots.Count)
                {
                    RefreshSlot(listIndex, facebookFriendInfo[i]);
                }
                else
                {
                    GameObject slotObj = MakeSlot(listIndex, facebookFriendInfo[i]);
                    m_listSlots.Add(listIndex, slotObj.GetComponent<SendRequestSlot>());

                    Utility.SetParentSaveChildLocalTranform(uiGrid.transform, slotObj.transform);
                }

                ++listIndex;
            }
        }

        uiGrid.SortSymmetryAlphabetically(sizeItem);
    }

    private GameObject MakeSlot(int _slotIndex, CFriendInfo _info)
    {
        GameObject slotObj = Instantiate(objSlot) as GameObject;

        SendRequestSlot slot = slotObj.GetComponent<SendRequestSlot>();

        slot.Play(_slotIndex, _info);
        slotObj.name = string.Format("{0:000}", _slotIndex);

        slotObj.SetActive(true);

        return slotObj;
    }

    private GameObject MakeSlot(int _slotIndex, FacebookInvitableFriend _info)
    {
        GameObject slotObj = Instantiate(objSlot) as GameObject;

        SendRequestSlot slot = slotObj.GetComponent<SendRequestSlot>();

        slot.Play(_slotIndex, _info);
        slotObj.name = string.Format("{0:000}", _slotIndex);

        slotObj.SetActive(true);

        return slotObj;
    }

    private void RefreshSlot(int _slotIndex, CFriendInfo _info)
    {
        if (m_listSlots.ContainsKey(_slotIndex))
        {
            m_listSlots[_slotIndex].GetComponent<SendRequestSlot>().Play(_slotIndex, _info);
            m_listSlots[_slotIndex].SetActive(true);
        }
    }

    private void RefreshSlot(int _slotIndex, FacebookInvitableFriend _info)
    {
        if (m_listSlots.ContainsKey(_slotIndex))
        {
            m_listSlots[_slotIndex].GetComponent<SendRequestSlot>().Play(_slotIndex, _info);
            m_listSlots[_slotIndex].SetActive(true);
        }
    }



    void ClearSlots()
    {
        foreach (var item in m_listSlots)
        {
            item.Value.SetActive(false);
        }
    }

    #region Search Text 

    /// <summary>
    /// 검색 배열에 문자열을 비교해서 슬롯활성화, 비 활성화 합니다.
    /// Compare the string to the search array, the slot enable and disable.
    /// </summary>
    public void OnSearchChange()
    {
        if (inputSearch != null)
        {
            string text = NGUIText.StripSymbols(inputSearch.value);
            if (string.IsNullOrEmpty(text) == false)
            {
                for (int i = 0; i < m_listSlots.Count; i++)
                {
                    string friendName = m_listSlots[i].GetName;
                    friendName = friendName.ToLower();

                    // On the golf tab a matching Facebook slot stays in whatever state it had
                    // before.
                    if (friendName.Contains(text.ToLower()) == false)
                    {
                        m_listSlots[i].SetActive(false);
                    }
                    else if (m_FriendTapType == FriendTapType.GolfFriends)
                    {
                        if (m_listSlots[i].GetFriendType == FriendsType.GolfFriends)
                            m_listSlots[i].SetActive(true);
                    }
                    else
                    {
                        m_listSlots[i].SetActive(true);
                    }
                }
            }
            else
            {
                AllListOn();
            }

            uiGrid.SortSymmetryAlphabetically(sizeItem);
        }
    }

    /// <summary>
    /// 텍스트 입력을 끝냈을때 이벤트가 발생하며, 텍스트 값을 초기화 합니다.
    /// When you are finished entering the text event occurs, it initializes the text value.
    /// </summary>
    public void OnSearchSubmit()
    {
        if (inputSearch != null)
        {
            string value = NGUIText.StripSymbols(inputSearch.value);

            if (string.IsNullOrEmpty(value) == false)
            {
                inputSearch.value = string.Empty;
                inputSearch.isSelected = false;
            }
        }
    }

    /// <summary>
    /// 전체 슬롯을 활성화하여 리스트를 재정렬 합니다.
    /// Re-sort the list by activating all slots.
    /// </summary>
    void AllListOn()
    {
        for (int i = 0; i < m_listSlots.Count; i++)
        {
            // With an empty search on the golf tab only golf slots are turned back on, and
            // Facebook slots keep their hidden state.
            if (m_FriendTapType == FriendTapType.GolfFriends)
            {
                if (m_listSlots[i].GetFriendType == FriendsType.GolfFriends)
                    m_listSlots[i].SetActive(true);
            }
            else
            {
                m_listSlots[i].gameObject.SetActive(true);
            }
        }
    }
    #endregion

    #region CallBack

    /// <summary>
    /// 슬롯을 새로 생성할지에 대한 검토합니다.
    /// Whether a slot is created anew.
    /// </summary>
    /// <param name="_totalCount"></param>
    /// <returns></returns>
    bool IsRefreshSlot(int _totalCount)
    {
        if (m_listSlots.Count >= _totalCount)
            return true;

        return false;
    }

    #endregion

    #region Send Request

    /// <summary>
    /// 친구리스트 탭에 따라 체크를 진행합니다.
    /// Check progress with Friend list tab.
    /// </summary>
    /// <param name="_isAllButton">현재 선택한 슬롯입니다. / Slot you are currently selecting</param>
    void SetCheck(bool _isAllButton = false)
    {

        bool isCheck = false;

        // The flag named for golf friends is used by the AllFriends tab and the Facebook flag by
        // the GolfFriends tab. The names are kept as they are.
        if (m_FriendTapType == FriendTapType.AllFriends)
        {
            if (_isAllButton)
                isGolfFriendAllCheck = toggleSelectAll.value;

            isCheck = isGolfFriendAllCheck;
        }
        else
        {
            if (_isAllButton)
                isFacebookFriendAllCheck = toggleSelectAll.value;

            isCheck = isFacebookFriendAllCheck;

        }

        // With _isAllButton false the stored flag overwrites the toggle, which resets selection
        // after a tab change or a reload.
        toggleSelectAll.value = isCheck;

        for (int i = 0; i < m_listSlots.Count; i++)
        {
            m_listSlots[i].SetCheck(isCheck);
        }
    }

    #endregion

    #region NetworkCallback
    /// <summary>
    /// 선물보내기 과 초대하기 통신 콜백 입니다. / Giftrequest, InviteFriends Network callback
    /// </summary>
    /// <param name="cAckPacket">콜백된 패킷정보 입니다. / The callback packet </param>
    void OnSendGiftAndInvite(Pack_ResultSendGiftAndInvite cAckPacket)
    {
        // The manager is refreshed before MakeSlots, because MakeSlots reads GetSendRequest from
        // it.
        GiftBoxManager.Instance.RefreshSendRequest(cAckPacket.listSendFriendInfo);

        // 메뉴에 몇개의 요청함이 도착했는지 표시해줍니다.
        Utility.SafeInvoke(OnSendGiftAndInviteCallBack);

        MakeSlots();

        // MakeSlots turns every filled slot on, so the current tab filter is applied again here.
        switch (m_FriendTapType)
        {
            case FriendTapType.AllFriends:
                for (int i = 0; i < m_listSlots.Count; i++)
                {
                    m_listSlots[i].SetActive(true);
                }
                break;
            case FriendTapType.GolfFriends:
                for (int i = 0; i < m_listSlots.Count; i++)
                {
                    if (m_listSlots[i].GetFriendType == FriendsType.FacebokFriends)
                        m_listSlots[i].SetActive(false);
                }
                break;
        }

        SetCheck(false);

        scrollBar.value = 0f;
    }

    #endregion

    #region CallBackFunction

    // 클릭 이벤트 함수 입니다. / Click event function.
    void OnClickFunction(GameObject _obj)
    {
        if (BtnGolfFriends == _obj)
        {
            SelectTap(FriendTapType.GolfFriends);
        }
        else if (BtnAllFriends == _obj)
        {
            SelectTap(FriendTapType.AllFriends);
        }
        else if (BtnSelectAll == _obj)
        {
            SetCheck(true);
        }
        else if (BtnSendRequest == _obj)
        {
            List<string> inviteFriendIds = new List<string>();
            List<long> friendPID = new List<long>();
            for (int i = 0; i < m_listSlots.Count; i++)
            {
                // Only visible slots are sent, unlike in the invite screen.
                if (m_listSlots[i]._activeSelf == false)
                    continue;

                if (m_listSlots[i].IsChecked())
                {
                    if (m_listSlots[i].GetFriendType == FriendsType.GolfFriends)
                    {
                        friendPID.Add(m_listSlots[i].GetPID);
                    }
                    else if (m_listSlots[i].GetFriendType == FriendsType.FacebokFriends)
                    {
                        inviteFriendIds.Add(m_listSlots[i].GetInviteToken);
                    }
                }
            }

            if (friendPID.Count > 0)
            {
                // Golf gifts and Facebook invites go out separately. The golf result comes back
                // through OnSendGiftAndInvite.
                MiniGolfNetwork.Instance.SendGiftAndInviteRequest(null, friendPID);
            }

            if (inviteFriendIds.Count > 0)
            {
                FacebookManager.Instance.InviteFriend("MinigolfKing Invite", inviteFriendIds.ToArray(), (success, inviteIds) =>
                    {
                        MakeSlots();
                        if (m_FriendTapType == FriendTapType.GolfFriends)
                        {
                            for (int i = 0; i < m_listSlots.Count; i++)
                            {
                                if (m_listSlots[i].GetFriendType == FriendsType.FacebokFriends)
                                    m_listSlots[i].SetActive(false);
                            }
                            uiGrid.SortSymmetryAlphabetically(sizeItem);
                        }
                        SetCheck(false);
                        scrollBar.value = 0f;
                    });
            }
        }

        AudioManager.Instance.PlayAudioClip(m_BtnSound, AudioType.Effect);
    }
    #endregion
}
