/*
 * Shows a popup listing every golf club of the current player's club type and lets the player
 * preview and equip one. OnIn rebuilds the club list and its slot objects through SetEquipItem,
 * then SetScroll centres the list on the club already equipped. Each centring or click sets
 * m_CurrentIndex, and SetEquipItemStat then refreshes the stats panel, the in-game guide line and
 * the apply button. Applying an owned club sends a network request, and the reply arrives through
 * the delegate registered in OnIn at SetEquipItemChange, which swaps the club and closes the
 * popup. When the viewer is the opponent in a multiplayer game, data comes from the opponent's
 * equipment and scrolling does not change the selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelEquipmentPopup : UIPopupPanel
{
    /// <summary>
    /// Apply button sprite, set blue when the selected club can be equipped and gray otherwise.
    /// </summary>
    public UISprite m_SprbtnApply;

    //ApplyButton//OK button 버튼
    public GameObject m_OkBnt;

	public UIAbilityListInfo m_UICurrentAbillity;

    public UIPanel m_ScrollPanel;
    public UIScrollView m_ScrollView;
    public UITable m_Table;
    public Transform m_ClubObject;
    public Transform m_EmptyObject;
    public Transform m_trTable;
    public UIScrollBar m_ScrollBar;

    public AudioClip m_SelectAudio;
    public AudioClip m_OpenAudio;

    public UILabel m_ClubTypeName;
    public GameObject m_RivalInput;

    CommonDefine.ClubTypes m_ClubType;
    EBallState m_eBallStat;

    public UICenterOnChild m_centerOnChild;                                              //클럽들 swipe해서 시작과 끝 센드 하기위해 필요

	/// <summary>
	/// Club reference IDs; index 0 is always the equipped club, and each index matches the slot at
	/// the same index in m_ListIngameItem.
	/// </summary>
	List<int> m_ClubList = new List<int>();

    List<UIEquipInfoProperty> m_ListIngameItem = new List<UIEquipInfoProperty>();      //현재 인게임 아이템 리스트 슬롯 사용한 아이템 정보로 저장함
    List<UICenterOnChild> m_ListIngameCenter = new List<UICenterOnChild>();

    Transform[] m_TrEmptyArray = new Transform[2];
    /// <summary>
    /// -1 means no club has been centred yet; m_PrevInddex lets the centre callback skip repeats of
    /// the same index.
    /// </summary>
    int m_CurrentIndex = -1;
    int m_PrevInddex = -1;

    /// <summary>
    /// Number used to name the next slot. It starts at 1, so the first slot is named "01" and maps
    /// back to index 0 in the centre callback.
    /// </summary>
    int m_itemCount = 1;

    int m_EmptyItemSize;
    int m_itemSize = 0;

    Vector3 m_OriginPos = Vector3.zero;
    Vector2 m_Originoffset = Vector3.zero;

    /// <summary>
    /// -1 means no scroll path target is pending; SetNextPath sets a deadline here.
    /// </summary>
    float m_NextTime = -1;
    bool m_IsScrollSet = false;

    float m_NextPosY;
    float m_NextYMoveSpeed;
    bool m_IsMyItem = true;

    public PanelInGameUI panelInGameUI
    {
        get
        {
            return PrefabManager.Instance.panelInGameUI;
        }
    }

    /// <summary>
    /// Reads the slot width from the template sprite and installs the centre callback once, before
    /// the popup is first shown.
    /// </summary>
    void Awake()
    {
        if( m_OkBnt != null)
            UIEventListener.Get(m_OkBnt).onClick = OnClickFunction;

        if (m_ClubObject != null)
        {
            UISprite itemSprite = m_ClubObject.transform.GetComponent<UISprite>();
            if (itemSprite != null)
            {
                m_itemSize = itemSprite.width;
            }
        }

        SetScrollCenterObject();
    }

    /// <summary>
    /// The slots must exist before SetScroll runs, because it searches them for the equipped club.
    /// </summary>
    protected override void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);

        // Routes the server's equip reply to SetEquipItemChange while the popup is open; OnOut
        // clears it.
        MiniGolfNetwork.Instance.OnAttachEquipItemDelegate = SetEquipItemChange;
        PrefabManager.Instance.panelMiniGolfTop.OnCameraHome();

        // Resetting both indices to -1 makes the first centring after opening always count as a
        // change.
        m_IsScrollSet = false;
        m_CurrentIndex = -1;
        m_PrevInddex = -1;
        SetEquipItem();

        StartCoroutine(SetScroll());

        panelInGameUI.OnEquipOnOff(false);

        if(m_RivalInput != null)
        {
            if( GolfPlayerManager.Instance.IsMultiGameAndOpponent() )
            {
                m_RivalInput.SetActive(true);
            }
            else
            {
                m_RivalInput.SetActive(false);
            }
        }        

        AudioManager.Instance.PlayAudioClip(m_OpenAudio, AudioType.Effect);
    }

    /// <summary>
    /// Tells the other side the inventory closed only when it is this player's turn in a
    /// multiplayer game, then restores the in-game equip UI and guide line.
    /// </summary>
    protected override void OnOut()
    {
        if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn() )
        {
            GameNetworkManager.Instance.SendEquipUIPath(CAction.EInventoryState.Close);
        }

        panelInGameUI.SetGuideLineClear();
        panelInGameUI.OnEquipOnOff(true);

        MiniGolfNetwork.Instance.OnAttachEquipItemDelegate = null;
    }

    void LateUpdate()
    {
    }

    /// <summary>
    /// Chooses the owned item (the opponent's in an opponent view) for the current index and falls
    /// back to reference table data at stat level 1 for clubs not owned. If neither exists, it
    /// returns before touching the stats or button.
    /// </summary>
    void SetEquipItemStat()
    {
        EquipItemInfo currClubItemInfo = null;
        if (GolfPlayerManager.Instance.IsMultiGameAndOpponent() )
            currClubItemInfo = EquipManager.Instance.GetOpponentEquipItem(m_ClubList[m_CurrentIndex]);
        else
            currClubItemInfo = EquipManager.Instance.GetMyEquipItem(m_ClubType, m_ClubList[m_CurrentIndex]);

        ReferenceTable.CRefEquip tableInfo = null;
        // A club with no owned item cannot be applied, so the button turns gray.
        if (currClubItemInfo == null)
        {
            tableInfo = DataManager.Instance.GetGolfClubData(m_ClubList[m_CurrentIndex]);
            m_IsMyItem = false;

            if (tableInfo == null)
            {
                return;
            }
        }


        int _power = 0;
        int _guide = 0;
        int _jump = 0;

		if ( currClubItemInfo != null )
		{
            // Even an owned item is not applicable in an opponent view.
            if (GolfPlayerManager.Instance.IsMultiGameAndOpponent())
                m_IsMyItem = false;
            else
                m_IsMyItem = true;

			// 능력치 표기 정보
			UIUtility.SetAbillity( m_UICurrentAbillity, (CommonDefine.ClubTypes)(currClubItemInfo.EquipTableInfo.EquipType), currClubItemInfo.EquipStatInfo, currClubItemInfo.EquipTableInfo.MaxLevel, false );

			_power = currClubItemInfo.EquipStatInfo.Power;
            _guide = currClubItemInfo.EquipStatInfo.GuideLineValue;
            _jump = currClubItemInfo.EquipStatInfo.Jump;
        }
		else
		{
			// 능력치 표기 정보
			ReferenceTable.CRefEquipStatLevelGroup statLevelInfo = DataManager.Instance.GetGolfClubStatData( tableInfo.StatLevelGroupID , 1 );
			if ( statLevelInfo != null )
			{
				UIUtility.SetAbillity( m_UICurrentAbillity, (CommonDefine.ClubTypes)(tableInfo.EquipType), statLevelInfo, tableInfo.MaxLevel, false );

			    _power = statLevelInfo.Power;
			    _guide = statLevelInfo.GuideLineValue;
			    _jump = statLevelInfo.Jump;
			}
		}

		// 가이드 라인
        panelInGameUI.SetEquipGuideLine(m_eBallStat, _power, _guide, _jump);
        // Called last so the button reflects the m_IsMyItem value set by the branch above.
        SetBtnSprite(m_IsMyItem);
    }

    void SetBtnSprite(bool isActive)
    {
        if( m_SprbtnApply != null)
        {
            if (isActive)
                m_SprbtnApply.spriteName = "BtnPopupSmallBlue";
            else
                m_SprbtnApply.spriteName = "BtnPopupSmallGray";
        }
    }

    /// <summary>
    /// Fills m_ClubList with the equipped club first, then every other reference club of the same
    /// type. It then adds or destroys slots so there is one per club and refreshes each one.
    /// Returns early with an emptied list when there is no current player, or with no equipment.
    /// </summary>
    void SetEquipItem()
    {
        GolfPlayer currentPlayer = GolfPlayerManager.Instance.GetCurrentPlayer();
        if (currentPlayer == null)
            return;

        m_ClubList.Clear();

        EquipItemInfo currentClubItemInfo = currentPlayer.GetEquipInfo();
        if (currentClubItemInfo == null)
            return;

        // The ball's current stage type is kept so the guide line can be drawn for where the ball
        // lies.
        m_eBallStat = GolfBallController.Instance.GetGolfBall(currentPlayer.PID).InCurrStageType;

        m_ClubType = (CommonDefine.ClubTypes)currentClubItemInfo.EquipTableInfo.EquipType;

        m_ClubTypeName.text = "Choose "  + m_ClubType.ToString();

        // my club add
        m_ClubList.Add(currentClubItemInfo.EquipInfo.i32RefEquipID);

        // temp club add
        foreach (var temp in DataManager.Instance.DicGolfClubInfos.Values)
        {
            // Skips the equipped club's ID so it is not listed twice.
            if (currentClubItemInfo.EquipInfo.i32RefEquipID != temp.ID && currentClubItemInfo.EquipTableInfo.EquipType == temp.EquipType)
            {
                m_ClubList.Add(temp.ID);
            }
        }


        // initialize
        if (m_ListIngameItem.Count != m_ClubList.Count)
        {
            // First opening: one slot per club is created, and each is filled as soon as it
            // exists.
            if (m_ListIngameItem.Count == 0)
            {
                Transform trItem = null;
                if (m_ClubObject != null)
                {
                    for (int i = 0; i < m_ClubList.Count; i++)
                    {
                        trItem = Instantiate(m_ClubObject, m_trTable) as Transform;
                        trItem.gameObject.SetActive(true);
                        // Two-digit name from m_itemCount, for example "03" for the third slot,
                        // parsed back into an index when centred.
                        trItem.gameObject.name = string.Format("{0:00}", m_itemCount);
                        UIEquipInfoProperty uiitemInfo = trItem.GetComponent<UIEquipInfoProperty>();
                        uiitemInfo.actionClick = OnClickEquipItem;
                        m_ListIngameItem.Add(uiitemInfo);

                        SetItem(i);
                        m_itemCount++;
                    }
                }
            }
            else if (m_ListIngameItem.Count > 0)
            {
                Transform trItem = null;
                // Positive means surplus slots: 5 slots for 3 clubs gives 2, and the last two are
                // destroyed. Negative means missing slots: 3 slots for 5 clubs gives -2, and two
                // are created.
                int iCount = m_ListIngameItem.Count - m_ClubList.Count;
                if (m_ClubObject != null)
                {
                    if (iCount < 0)
                    {
                        for (int index = 0; index < iCount * -1; index++)
                        {
                            trItem = Instantiate(m_ClubObject, m_trTable) as Transform;
                            trItem.gameObject.SetActive(true);
                            trItem.gameObject.name = string.Format("{0:00}", m_itemCount);
                            m_itemCount++;

                            UIEquipInfoProperty uiitemInfo = trItem.GetComponent<UIEquipInfoProperty>();
                            uiitemInfo.actionClick = OnClickEquipItem;

                            m_ListIngameItem.Add(uiitemInfo);
                            
                        }
                    }
                    else
                    {
                        int nCount = m_ListIngameItem.Count - 1;

                        for (int index = 0; index < iCount; index++)
                        {
                            // Removing from the end keeps the names of the remaining slots
                            // consecutive from "01", and m_itemCount is lowered to match.
                            Destroy(m_ListIngameItem[nCount - index].gameObject);
                            m_itemCount--;

                            m_ListIngameItem.RemoveAt(nCount - index);
                            
                        }
                    }

                    // Slots are refilled only after the count matches, because SetItem indexes
                    // m_ListIngameItem by club index.
                    for (int i = 0; i < m_ClubList.Count; i++)
                    {
                        SetItem(i);
                    }
                }
            }
            
        }
        else
        {
            for (int i = 0; i < m_ClubList.Count; i++)
            {
                SetItem(i);
            }
        }
    }

    /// <summary>
    /// Maps a clicked club to its list index. An ID not found in the list falls back to index 0,
    /// the equipped club.
    /// </summary>
    public void OnClickEquipItem(ReferenceTable.CRefEquip _info)
    {
        int nID = 0;
        for (int i = 0; i < m_ClubList.Count; i++)
        {
            if (_info.ID == m_ClubList[i])
            {
                nID = i;
                break;
            }
        }
       
        SetClickOpponent(nID);
    }

    /// <summary>
    /// Repositions the table and waits briefly so the layout settles, then centres on the child
    /// whose table ID matches the equipped club. If no child matches, nothing is centred.
    /// </summary>
    IEnumerator SetScroll()
    {
        m_Table.repositionNow = true;
        m_ScrollView.ResetPosition();
        yield return new WaitForSeconds(0.01f);

        int childCount = m_centerOnChild.transform.childCount;
        Transform childTrans = m_centerOnChild.transform;

        int equipTableId = 0;
        EquipItemInfo currentClubItemInfo = GolfPlayerManager.Instance.GetCurrentPlayer().GetEquipInfo();
        if (currentClubItemInfo != null)
        {
            equipTableId = currentClubItemInfo.EquipInfo.i32RefEquipID;
        }

        for (int i = 0; i < childCount; i++)
        {
            UIEquipInfoProperty info = childTrans.GetChild(i).GetComponent<UIEquipInfoProperty>();
            if (info != null)
            {
                if (equipTableId == info.EquipTableId)
                {
                    m_centerOnChild.CenterOn(childTrans.GetChild(i));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Fills one slot with the owned item's table data or, failing that, reference data. If neither
    /// exists, the slot keeps whatever it showed before.
    /// </summary>
    public void SetItem(int index)
    {
        EquipItemInfo curClubTypeItemInfo = null;
        if (GolfPlayerManager.Instance.IsMultiGameAndOpponent() )
            curClubTypeItemInfo = EquipManager.Instance.GetOpponentEquipItem(m_ClubList[index]);
        else
            curClubTypeItemInfo = EquipManager.Instance.GetMyEquipItem(m_ClubType, m_ClubList[index]);

        ReferenceTable.CRefEquip tempItem = null;
        if (curClubTypeItemInfo == null)
        {
            tempItem = DataManager.Instance.GetGolfClubData(m_ClubList[index]);

            if (tempItem == null)
            {
                return;
            }
        }

        if (curClubTypeItemInfo != null)
        {
            m_ListIngameItem[index].SetIteminfo(curClubTypeItemInfo.EquipTableInfo);
        }
        else
        {
            m_ListIngameItem[index].SetIteminfo(tempItem);
        }
    }

    /// <summary>
    /// Index 0 is the club already equipped, so applying it just closes. An owned club is sent to
    /// the server, and the popup stays open until the reply reaches SetEquipItemChange.
    /// </summary>
    void SetEquipClubChange()
    {
        if (m_CurrentIndex == 0)
        {
            OnClose();
            return;
        }

        EquipItemInfo temp = EquipManager.Instance.GetMyEquipItem(m_ClubList[m_CurrentIndex]);
        if (temp != null)
        {
            MiniGolfNetwork.Instance.AttachEquipItem(m_ClubList[m_CurrentIndex]);
        }
        else
        {
            OnClose();
        }

    }

	// 적용 버튼 이벤트
	public void OnClickFunction( GameObject go )
	{
		// 장착 하기
		if ( m_OkBnt == go && m_IsMyItem == true )
		{
            SetEquipClubChange();
		}
	}

    /// <summary>
    /// The back button does nothing in an opponent view; otherwise it behaves like apply, which
    /// closes when the club is not owned.
    /// </summary>
    public override void OnBackButton()
    {
        if (GolfPlayerManager.Instance.IsMultiGameAndOpponent())
            return;

        SetEquipClubChange();
    }

    public void OnClose()
	{
        OutNow();
    }

    /// <summary>
    /// Maps a club type to its icon; a type not listed leaves the sprite unchanged.
    /// </summary>
    void SetClubBottom(CommonDefine.ClubTypes _Type, UISprite _bottom)
    {
        switch (_Type)
        {
            case CommonDefine.ClubTypes.None:
                _bottom.spriteName = "IconChangeCover";
                break;
            case CommonDefine.ClubTypes.Driver:
                _bottom.spriteName = "IconChangeDriver";
                break;
            case CommonDefine.ClubTypes.Iron:
                _bottom.spriteName = "IconChangeIron";
                break;
            case CommonDefine.ClubTypes.Wedge:
                _bottom.spriteName = "IconChangeWedge";
                break;
            case CommonDefine.ClubTypes.Putter:
                _bottom.spriteName = "IconChangePutter";
                break;
        }
    }

    /// <summary>
    /// Runs on the server's reply. The previous club of the same type is read before the swap so
    /// both can be passed to the in-game UI. With no previous club it returns without closing.
    /// </summary>
    public void SetEquipItemChange(int _id)
    {
        EquipItemInfo temp = EquipManager.Instance.GetMyEquipItem(_id);
        if (temp == null)
            return;

        CommonDefine.ClubTypes clubType = (CommonDefine.ClubTypes)temp.EquipTableInfo.EquipType;
        EquipItemInfo prevClubInfo = EquipManager.Instance.GetMyEquipClubItemToType(clubType);
        EquipManager.Instance.SetClubChangeMyItem(clubType, _id);

        if (prevClubInfo == null)
            return;

        // The player and in-game club UI are updated only during the mini golf phase.
        if (PhaseManager.Instance.CurrentPhase == CommonDefine.Phase.MiniGolf)
        {
            GolfPlayer golfPlayer = GolfPlayerManager.Instance.GetPlayer(MiniGolfAccountManager.Instance.PID);
            golfPlayer.SetChanegeClub(clubType);

            PrefabManager.Instance.panelInGameUI.OnClubUIChange(prevClubInfo, temp, golfPlayer, true , clubType);
        }

        OnClose();
    }

    /// <summary>
    /// The callback ignores centring in an opponent view, where SetClickOpponent sets the index
    /// instead.
    /// </summary>
    void SetScrollCenterObject()
    {
        m_centerOnChild.onCenter = (centeredObject) =>
        {
            if( centeredObject != null && !GolfPlayerManager.Instance.IsMultiGameAndOpponent() )
            {
                // A slot named "02" gives index 1.
                m_CurrentIndex = System.Convert.ToInt32(centeredObject.name) - 1;

                if(m_PrevInddex != m_CurrentIndex)
                {
                    m_PrevInddex = m_CurrentIndex;
                    GameNetworkManager.Instance.SendEquipUIPath(m_CurrentIndex);
                    SetEquipItemStat();

                    // The select sound is skipped while the opening sound still plays, so the
                    // first automatic centring stays quiet.
                    if (!AudioManager.Instance.IsPlaying(m_OpenAudio, AudioType.Effect))
                    {
                        AudioManager.Instance.StopAudioClip(m_SelectAudio, AudioType.Effect);
                        AudioManager.Instance.PlayAudioClip(m_SelectAudio, AudioType.Effect);
                    }
                }
            }
        };
    }

    /// <summary>
    /// Reports 0 when there is no scroll bar.
    /// </summary>
    public void GetScrollBarPos(ref float scroll_pos)
    {
        if (m_ScrollBar != null)
        {
            scroll_pos = m_ScrollBar.value;
        }
        else
            scroll_pos = 0;
    }

    /// <summary>
    /// Speed is the distance divided by the update time: moving from 0.2 to 0.8 with a
    /// PathUpdateTime of 0.5 gives 1.2 per second. The deadline allows 0.2 seconds of slack.
    /// </summary>
    public void SetNextPath(float next_pos)
    {
        if (m_ScrollBar == null)
            return;

        m_NextPosY = next_pos;
        m_NextYMoveSpeed = Mathf.Abs(m_NextPosY - m_ScrollBar.value) / CommonDefine.PathUpdateTime;
        m_NextTime = TimeHelper.time + CommonDefine.PathUpdateTime + 0.2f;
    }

    /// <summary>
    /// Clears the pending target; -1 marks no deadline.
    /// </summary>
    public void InitNextEquipUIPath()
    {
        m_NextPosY = 0;
        m_NextYMoveSpeed = 0;
        m_NextTime = -1;
    }

    /// <summary>
    /// Centres and selects a slot by index. The child index must be in range, because GetChild is
    /// given no check.
    /// </summary>
    public void SetClickOpponent(int id)
    {
        Transform trParent = m_centerOnChild.transform;
        m_centerOnChild.CenterOn( trParent.GetChild(id) );

        m_CurrentIndex = id;
        SetEquipItemStat();

        // Only the opponent view plays the sound here, since its centre callback plays nothing.
        if (GolfPlayerManager.Instance.IsMultiGameAndOpponent())
        {
            if (!AudioManager.Instance.IsPlaying(m_OpenAudio, AudioType.Effect))
            {
                AudioManager.Instance.StopAudioClip(m_SelectAudio, AudioType.Effect);
                AudioManager.Instance.PlayAudioClip(m_SelectAudio, AudioType.Effect);
            }
        }
    }

    void UpdateEquipUIPath()
    {
    }

}
