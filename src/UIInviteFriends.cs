using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 친구 초대 UI 입니다.
/// </summary>
public class UIInviteFriends : MonoBehaviour
{
    // 버튼들 입니다. / The buttons.
    public GameObject BtnSendFriendInvites;
    public GameObject BtnSelectAll;
    // 슬롯 프리팹 오브젝트 입니다. / The slot prefab object.
    public GameObject objSlot;
    // UIWrapContent 입니다. / UIWrapContent
    public UIWrapContent uiGrid;
    // 스크롤바 입니다. / scrollbar
    public UIScrollBar scrollBar;
    // 검색 입력기 입니다. / The input search.
    public UIGiftBoxInupt inputSearch;
    // 전체 선택 입니다. / Select all
    public UIToggle toggleSelectAll;
    public UILabel labelReward;
    /// <summary>
    /// 버튼 사운드 입니다. / Button Sound
    /// </summary>
    public AudioClip m_BtnSound = null;

	/// <summary>
	/// 아이템 슬롯프리팹 세로 사이즈입니다.
	/// Height size of item slot prefab.
	/// </summary>
	public int sizeItem = 135;
    // 초대 슬롯 리스트 입니다. / The invite list slots.
    private Dictionary<int, SendFriendInviteSlot> m_listSlots = new Dictionary<int, SendFriendInviteSlot>();
    // 최대 기프박스 슬롯 사이즈 입니다. / The max giftbox slot size.
    private int m_maxGiftBoxSize = 50;
    // 현재 친구 목록에 사용 중인 슬롯 수 입니다. / The number of slots in use for the current friend list.
    private int m_usedSlotCount = 0;

    void Awake()
    {
        UIEventListener.Get(BtnSendFriendInvites).onClick = OnClickFunction;
        UIEventListener.Get(BtnSelectAll).onClick = OnClickFunction;
        inputSearch.label.maxLineCount = 1;

    }

    public void Play()
    {
        gameObject.SetActive(true);
        objSlot.SetActive(false);

        scrollBar.value = 0f;

        m_maxGiftBoxSize = DataManager.Instance.GetCommonConfig<int>("GiftBoxSize");
        labelReward.text = DataManager.Instance.GetCommonConfig<int>("InviteRewardCoinAmount").ToString();
        
        MakeSlots();
    }

    public void Out()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 슬롯을 제작합니다. / Make the slots.
    /// </summary>
    private void MakeSlots()
    {
        // 슬롯을 초기화해줍니다. / Initialize the slot
        ClearSlots();

        // 서버에서 요청 받아온 초대 정보가 있는 친구들 입니다. / Get a request from the server invite the friends.
        List<FacebookInvitableFriend> inviteFriends = GiftBoxManager.Instance.GetInviteFriends;
        m_usedSlotCount = Mathf.Min(inviteFriends.Count, m_maxGiftBoxSize);

        // 초대 친구들 숫자가 1보다 작다면 기본 1개는 등록합니다. / If the number of friends is less than 1, register.
        if(inviteFriends.Count <= 1)
        {
            // With zero or one friend the wrap content still gets a maxIndex of 1, so an empty
            // list never sets it to 0 or -1.
            uiGrid.maxIndex = 1;
        }
        else
        {
            uiGrid.maxIndex = inviteFriends.Count - 1;
        }
        

        // When there are already at least as many slots as friends, existing slots are reused and
        // none are created.
        if (IsRefreshSlot())
        {
            int cnt = inviteFriends.Count;

            for (int i = 0; i < cnt; ++i)
            {
                // Slots stop at the configured GiftBoxSize, so friends past that count get no
                // slot.
                if (i >= m_maxGiftBoxSize)
                    break;

                RefreshSlot(i, inviteFriends[i]);
            }
        }
        else
        {
            int cnt = inviteFriends.Count;

            for (int i = 0; i < cnt; ++i)
            {
                if (i >= m_maxGiftBoxSize)
                    break;

                // Slot keys run 0..n-1 in creation order, so an index below the count is always an
                // existing key.
                if (i < m_listSlots.Count)
                {
                    RefreshSlot(i, inviteFriends[i]);
                }
                else
                {
                    GameObject slotObj = MakeSlot(i, inviteFriends[i]);
                    m_listSlots.Add(i, slotObj.GetComponent<SendFriendInviteSlot>());

                    // Parenting after the Add keeps the dictionary and the grid children in the
                    // same order.
                    Utility.SetParentSaveChildLocalTranform(uiGrid.transform, slotObj.transform);
                }
            }
        }

        // Called after every rebuild so the grid lays out only the active slots, each sizeItem
        // pixels tall.
        uiGrid.SortSymmetryAlphabetically(sizeItem); 
    }

    private GameObject MakeSlot(int _slotIndex, FacebookInvitableFriend _info)
    {
        GameObject slotObj = Instantiate(objSlot) as GameObject;
        SendFriendInviteSlot slot = slotObj.GetComponent<SendFriendInviteSlot>();
        
        slot.Play(_slotIndex, _info);
        // The zero-padded name, for example "007", makes an alphabetical sort match the slot index
        // up to 999.
        slotObj.name = string.Format("{0:000}", _slotIndex);

        slotObj.SetActive(true);

        return slotObj;
    }

    private void RefreshSlot(int _slotIndex, FacebookInvitableFriend _info)
    {
        if (m_listSlots.ContainsKey(_slotIndex))
        {
            m_listSlots[_slotIndex].GetComponent<SendFriendInviteSlot>().Play(_slotIndex, _info);
            m_listSlots[_slotIndex].SetActive(true);
        }
    }

    /// <summary>
    /// Slots are hidden, not destroyed, so MakeSlots can reuse them.
    /// </summary>
    private void ClearSlots()
    {
        foreach (var item in m_listSlots)
        {
            item.Value.SetActive(false);
        }
    }

    #region Search Text

    /// <summary>
    /// 검색 텍스트 변경시 이벤트 입니다. / Search inputfield value changed delegate event.
    /// </summary>
    public void OnSearchChange()
    {
        if (inputSearch != null)
        {
            // The input is matched without symbols and without case, so "Ann" matches "annie".
            string text = NGUIText.StripSymbols(inputSearch.value);

            if (string.IsNullOrEmpty(text) == false)
            {
                for (int i = 0; i < m_listSlots.Count; i++)
                {
                    // Indexing by i assumes slot keys are contiguous from 0.
                    string friendName = m_listSlots[i].GetName;
                    friendName = friendName.ToLower();

                    if (friendName.Contains(text.ToLower()) == false)
                    {
                        m_listSlots[i].SetActive(false);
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
    /// 검색 텍스트 입력 끝났을때 이벤트 입니다. / Search inputfield submit textdelegate event.
    /// </summary>
    public void OnSearchSubmit()
    {
        if (inputSearch != null)
        {
            string value = NGUIText.StripSymbols(inputSearch.value);

            // The box is cleared only when it held text, so an empty submit keeps focus.
            if (string.IsNullOrEmpty(value) == false)
            {
                inputSearch.value = string.Empty;
                inputSearch.isSelected = false;
            }
        }
    }

    /// <summary>
    /// 모든 슬롯을 켜줍니다. / All Slot On
    /// </summary>
    private void AllListOn()
    {
        for (int i = 0; i < m_listSlots.Count; i++)
        {
            m_listSlots[i].SetActive(true);
        }
    }
    #endregion

    #region CallBack

    bool IsRefreshSlot()
    {
        // Compares with the manager's friend count, not the GiftBoxSize cap.
        if (m_listSlots.Count >= GiftBoxManager.Instance.InviteFriendsCount)
            return true;

        return false;
    }
   
    #endregion

    #region Send Request
    /// <summary>
    /// 선물보내기 선택여부 입니다. / Gift Send check.
    /// </summary>
    void SetCheck()
    {
        for(int i = 0; i < m_listSlots.Count; i++)
        {
            // Every slot takes the select-all toggle state, hidden slots included.
            m_listSlots[i].SetCheck(toggleSelectAll.value);
        }

        
    }
    #endregion

    #region CallBackFunction

    // 클릭 이벤트 함수 입니다. / Click event function.
    void OnClickFunction(GameObject _obj)
    {
        if (BtnSelectAll == _obj)
        {
            SetCheck();
        }
        else if (BtnSendFriendInvites == _obj)
        {
            
            // Checked slots that a search has hidden are still invited.
            int slotCount = m_usedSlotCount;
            
            List<string> inviteFriendIds = new List<string>();
            
            for (int i = 0; i < slotCount; ++i)
            {
                if (m_listSlots[i].IsChecked())
                {
                    inviteFriendIds.Add(m_listSlots[i].GetID);
                }
            }
            
            FacebookManager.Instance.InviteFriend("MinigolfKing Invites", inviteFriendIds.ToArray(), (success, inviteIds) =>
                {

                    // The list is rebuilt and the checks reset whatever the success flag says.
                    MakeSlots();
                    SetCheck();
                    scrollBar.value = 0f;
                });
        }

        AudioManager.Instance.PlayAudioClip(m_BtnSound, AudioType.Effect);
    }
	#endregion
}
