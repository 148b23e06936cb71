/*
 * Builds and runs a popup for browsing and equipping golf gear: it shows the six equipped slots
 * (ball, driver, iron, wedge, putter, glove) and, below them, one grid of every reference item per
 * type. On its first opening it creates the grid items and sizes each group's background; on later
 * openings it refreshes the existing items from the same tables. Equipping and level-up requests
 * go out through MiniGolfNetwork, and its replies come back through the delegates set in OnIn. A
 * club swap during play is held in m_prevClubID, m_ChangeClubID and m_ChangeClubType until the
 * close button applies it. Selecting a slot slides its group to the top of the list, and
 * LateUpdate eases the scroll bar toward positions given from outside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelMiniGolfMainEquip : UIPopupPanel
{
	[System.Serializable]
	public class UIClubGroup
	{
		public GameObject m_activeOvject;
		public UIGrid m_ParnetGrid;
		public UISprite m_GridBackSprite;
	}
	//클럽별 그룹.
	public UITable m_GroupTable;
	
	//현재장착 중인 클럽에 대한 이미지.
	public UISprite m_EquipGolfBagTextur;
	
	//인벤토리에 있는 클럽 정보.
	public Transform m_BaseClubItem;
    public Transform m_MyEquipItemParent;

	//장착물에 대한 정보.
	public UIClubGroup m_MyBagGroup;
	public UIClubGroup m_BallGroup;
	public UIClubGroup m_DriverGroup;
	public UIClubGroup m_IronGroup;
	public UIClubGroup m_WedgeGroup;
	public UIClubGroup m_PutterGroup;
	public UIClubGroup m_GloveGroup;

	//장착물에 대한 그룹.
	public GameObject[] m_EquipGroups;
	
	//스크롤뷰.
	public UIScrollView m_ScrollView;
	public UIPanel m_ScrollViewPanel;
	public UIScrollBar m_ScrollBar;

	//Top 버튼들.
	public GameObject m_ChangeBtnObject;
	public AnimationClip m_ClubChagneClip;
	public GameObject m_CloseBtnObject;
	public AudioClip m_SelectAudio;

	//Close시에 입력을 막는 블럭 오브젝트.
	public GameObject m_InputBlock;

	private float m_MyBagBackUISize;
	/// <summary>
	/// Background heights indexed by the order ids from GetOrderId (0 Driver, 1 Iron, 2 Wedge, 3
	/// Putter, 4 Ball, 5 Glove), filled in SetClubInfo.
	/// </summary>
	private float[] m_BackUISize = new float[6];
	/// <summary>
	/// Padding added to every background height; half of it separates one group from the next.
	/// </summary>
	private int m_BackHight = 76;

	#region private

	private bool m_isInitCheck = false;
	
	private Vector2 m_paenelBaseOffset = new Vector2();
	private Vector3 m_paenelBasePosition = new Vector3();
	
	private Dictionary<int, UIEquipInfoProperty> m_DriverListProperty = new Dictionary<int, UIEquipInfoProperty>();
	private Dictionary<int, UIEquipInfoProperty> m_WedgeListProperty = new Dictionary<int, UIEquipInfoProperty>();
	private Dictionary<int, UIEquipInfoProperty> m_PutterListProperty = new Dictionary<int, UIEquipInfoProperty>();
	private Dictionary<int, UIEquipInfoProperty> m_IronListProperty = new Dictionary<int, UIEquipInfoProperty>();
	private Dictionary<int, UIEquipInfoProperty> m_BallListProperty = new Dictionary<int, UIEquipInfoProperty>();
	private Dictionary<int, UIEquipInfoProperty> m_GloveListProperty = new Dictionary<int, UIEquipInfoProperty>();
	private CommonDefine.ClubTypes m_ChangeClubType = CommonDefine.ClubTypes.None;

	/// <summary>
	/// -1 means no swap is pending; it holds the reference id of the club equipped before the first
	/// swap since the panel opened.
	/// </summary>
	private int m_prevClubID = -1;
	private int m_ChangeClubID = -1;

	#endregion

	#region event & delegate
	//우측 무기 장착물.
	public UIEquippedInfoProperty m_equippedDriver;
	public UIEquippedInfoProperty m_equippedIron;
	public UIEquippedInfoProperty m_equippedBall;
	public UIEquippedInfoProperty m_equippedWedge;
	public UIEquippedInfoProperty m_equippedPutter;
	public UIEquippedInfoProperty m_equippedGlove;
	private UIEquippedInfoProperty m_lastSelectEquippedProperty;

	//UI 스크롤 위치.
	private float m_NextPosY = 0f;
	private float m_NextYMoveSpeed = 0f;
	private float m_NextTime = -1f;
	#endregion

	#region OverrideFunction.
	protected override void OnIn(bool isFirstCall)
	{
        // These delegates are set again on every opening, so network replies reach this panel
        // whenever it is shown.
        MiniGolfNetwork.Instance.OnAttachEquipItemDelegate = SetEquipItemChange;
        MiniGolfNetwork.Instance.OnLevelUpEquipItemDelegate = OnEquipItemUpgrade;
        
		if(isFirstCall)
		{
			if(m_ScrollViewPanel != null)
			{
				// The scroll panel's starting clip offset and position are captured once, before
				// any scrolling.
				m_paenelBaseOffset = m_ScrollViewPanel.clipOffset;
				m_paenelBasePosition = m_ScrollViewPanel.transform.localPosition;
			}

			if(m_InputBlock != null)
			{
				m_InputBlock.SetActive(false);
			}

			// Creates the grid items; it runs only on the first call because SetClubInfo adds to
			// the dictionaries with Add.
			initMyitem();
			
			if(m_ChangeBtnObject != null)
			{
				UIEventListener.Get(m_ChangeBtnObject).onClick = OnClickFunction;
			}
			
			if(m_CloseBtnObject != null)
			{
				UIEventListener.Get(m_CloseBtnObject).onClick = OnClickFunction;
			}
		}
		else
		{
			// Any swap left over from an earlier opening is cleared.
			m_prevClubID = -1;
			m_ChangeClubID = -1;
			m_ChangeClubType = CommonDefine.ClubTypes.None;

            if (GolfPlayerManager.Instance.IsSingleGame())
            {
                ResetItem();
            }
            else
            {
                ResetItem();
            }

			// StartCoroutine below runs SetScroll at once up to its first yield, so
			// InitEquipGroupsPosition then restores the default order and stops the slide started
			// here; Driver's order id is 0, so it ends up first either way.
			ChangeGroupPosition(CommonDefine.ClubTypes.Driver);
		}

		StartCoroutine(SetScroll());
	}


	IEnumerator SetScroll()
	{
		// Groups go back to their default order on every opening, before the scroll view is reset.
		InitEquipGroupsPosition();
		if(null == m_ScrollView)
			yield break;
		yield return new WaitForSeconds(0.01f); //이게 있어야 업데이트 전에 들어감.
		m_ScrollView.ResetPosition();
	}

	void LateUpdate()
	{
		UpdateEquipUIPath();
	}
	
	void initMyitem()
	{
		SetMyBagInfo();
		SetClubInfo();
		m_isInitCheck = true;
	}

	/// <summary>
	/// Updates only items already made by SetClubInfo; table entries with no matching dictionary
	/// key are skipped, and no items are created or removed.
	/// </summary>
	public void ResetItem()
	{
		if(m_InputBlock != null)
		{
			m_InputBlock.SetActive(false);
		}
		
		// Drops the single selection so no slot stays highlighted after a refresh.
		if(m_lastSelectEquippedProperty != null)
		{
			m_lastSelectEquippedProperty.UnSelectItem();
			m_lastSelectEquippedProperty = null;
		}
		
		SetMyBagInfo();

		foreach(ReferenceTable.CRefEquip info in DataManager.Instance.DicGolfClubInfos.Values)
		{
			switch ((CommonDefine.ClubTypes)info.EquipType)
			{
				case CommonDefine.ClubTypes.Ball :
				{
					if(m_BallListProperty.ContainsKey(info.ID))
					{
						m_BallListProperty[info.ID].SetIteminfo(info);
					}
				}
					break;
				case CommonDefine.ClubTypes.Driver :
				{
					if(m_DriverListProperty.ContainsKey(info.ID))
					{
						m_DriverListProperty[info.ID].SetIteminfo(info);
					}
				}
					break;
				case CommonDefine.ClubTypes.Wedge :
				{
					if(m_WedgeListProperty.ContainsKey(info.ID))
					{
						m_WedgeListProperty[info.ID].SetIteminfo(info);
					}
				}
					break;
				case CommonDefine.ClubTypes.Putter :
				{
					if(m_PutterListProperty.ContainsKey(info.ID))
					{
						m_PutterListProperty[info.ID].SetIteminfo(info);
					}
				}
					break;
				case CommonDefine.ClubTypes.Iron :
				{
					if(m_IronListProperty.ContainsKey(info.ID))
					{
						m_IronListProperty[info.ID].SetIteminfo(info);
					}
				}
					break;
				case CommonDefine.ClubTypes.Glove :
				{
					if(m_GloveListProperty.ContainsKey(info.ID))
					{
						m_GloveListProperty[info.ID].SetIteminfo(info);
					}
				}
					break;
			}
		}
	}
	#endregion
	
	#region SetItem
	void SetMyBagInfo()
	{
		// Walks the enum from None while its integer value is below 7; values that match no case,
		// None included, fall to the default branch and do nothing.
		for (CommonDefine.ClubTypes i = CommonDefine.ClubTypes.None; (int)i < 7; i++)
		{
			SetMyBagInfo(i);
		}
	}
	
	void SetMyBagInfo(CommonDefine.ClubTypes _type)
	{
		switch (_type)
		{
			case CommonDefine.ClubTypes.Ball:
			{
				SetMyEquip(m_equippedBall, _type);
			}
				break;
			case CommonDefine.ClubTypes.Driver :
			{
				SetMyEquip(m_equippedDriver, _type);
			}
				break;
			case CommonDefine.ClubTypes.Wedge :
			{
				SetMyEquip(m_equippedWedge, _type);
			}
				break;
			case CommonDefine.ClubTypes.Putter :
			{
				SetMyEquip(m_equippedPutter, _type);
			}
				break;
			case CommonDefine.ClubTypes.Iron :
			{
				SetMyEquip(m_equippedIron, _type);
			}
				break;
			case CommonDefine.ClubTypes.Glove :
			{
				SetMyEquip(m_equippedGlove, _type);
			}
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// If nothing of this type is equipped, the slot keeps whatever info it had; the callbacks are
	/// still attached on every call.
	/// </summary>
	public void SetMyEquip(UIEquippedInfoProperty _property, CommonDefine.ClubTypes _type)
	{
		EquipItemInfo _info = EquipManager.Instance.GetMyEquipClubItemToType(_type);
		if(_info!= null)
		{
			_property.SetIteminfo(_info);
		}
		
		_property.actionInfo = OnEquipInfo;
		_property.actionUpgrade = OnEquipUpgrade;
		_property.actionSelect = OnEquipSelect;
	}
	
	void OnEquipInfo()
	{
		if(m_lastSelectEquippedProperty != null)
		{
			UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupEquip, true);
			PrefabManager.Instance.panelPopupEquip.SetItemInfo(m_lastSelectEquippedProperty.equipItemInfo);
		}
	}
	
	void OnEquipUpgrade()
	{
		if(m_lastSelectEquippedProperty != null)
		{
			UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupEquip, true);
			PrefabManager.Instance.panelPopupEquip.SetItemInfo(m_lastSelectEquippedProperty.equipItemInfo);
		}
	}
	
	/// <summary>
	/// Keeps at most one equipped slot selected: selecting a new one unselects the last and moves
	/// its group to the top.
	/// </summary>
	void OnEquipSelect(UIEquippedInfoProperty _propery, bool _isSelect)
	{
		if(_isSelect)
		{
			if(m_lastSelectEquippedProperty != null && 
			   m_lastSelectEquippedProperty != _propery)
			{
				m_lastSelectEquippedProperty.UnSelectItem();
			}
			
			m_lastSelectEquippedProperty = _propery;
			ChangeGroupPosition(_propery.equipType);
		}
		else
		{
			_propery.UnSelectItem();
		}
	}
	
	/// <summary>
	/// Makes one grid item for each reference entry and puts it in the dictionary and grid for its
	/// type. A duplicate id within a type makes Add throw. An entry of a type that matches no case
	/// is still scaled and activated, but it is kept in no dictionary and gets no new parent.
	/// </summary>
	void SetClubInfo()
	{
        Transform mybagitem;
        UIEquipInfoProperty property;
        CommonDefine.ClubTypes equiptype;

		foreach(ReferenceTable.CRefEquip info in DataManager.Instance.DicGolfClubInfos.Values)
		{
			mybagitem = (Transform)Instantiate(m_BaseClubItem);
			property = mybagitem.GetComponent<UIEquipInfoProperty>();
            equiptype = (CommonDefine.ClubTypes)info.EquipType;

			property.SetIteminfo(info);
			property.actionClick = OnEquipProperyClick;
			
			switch (equiptype)
			{
				case CommonDefine.ClubTypes.Ball :
				{
					m_BallListProperty.Add(info.ID, property);
					mybagitem.parent = m_BallGroup.m_ParnetGrid.transform;
				}
					break;
				case CommonDefine.ClubTypes.Driver :
				{
					m_DriverListProperty.Add(info.ID, property);
					mybagitem.parent = m_DriverGroup.m_ParnetGrid.transform;
				}
					break;
				case CommonDefine.ClubTypes.Iron :
				{
					m_IronListProperty.Add(info.ID, property);
					mybagitem.parent = m_IronGroup.m_ParnetGrid.transform;
				}
					break;
				case CommonDefine.ClubTypes.Wedge :
				{
					m_WedgeListProperty.Add(info.ID, property);
					mybagitem.parent = m_WedgeGroup.m_ParnetGrid.transform;
				}
					break;
				case CommonDefine.ClubTypes.Putter :
				{
					m_PutterListProperty.Add(info.ID, property);
					mybagitem.parent = m_PutterGroup.m_ParnetGrid.transform;
				}
					break;
				case CommonDefine.ClubTypes.Glove :
				{
					m_GloveListProperty.Add(info.ID, property);
					mybagitem.parent = m_GloveGroup.m_ParnetGrid.transform;
				}
					break;
			}
			
			mybagitem.localScale = Vector3.one;
			if(!mybagitem.gameObject.activeSelf)
				mybagitem.gameObject.SetActive(true );
		}

		// The bag area is always two cells high plus padding; with cellHeight 100 that is 100*2+76
		// = 276.
		m_MyBagBackUISize = ((int)m_MyBagGroup.m_ParnetGrid.cellHeight * 2) + m_BackHight;
		// Rows are count/4+1 with integer division, so with cellHeight 100, 5 balls give 2 rows
		// and 276, 3 balls give 1 row and 176, and 4 balls also give 2 rows.
		m_BackUISize[4] = ((int)m_BallGroup.m_ParnetGrid.cellHeight * (m_BallListProperty.Count / 4 + 1)) + m_BackHight;
		m_BackUISize[0] = ((int)m_DriverGroup.m_ParnetGrid.cellHeight * (m_DriverListProperty.Count / 4 + 1)) + m_BackHight;
		m_BackUISize[1] = ((int)m_IronGroup.m_ParnetGrid.cellHeight * (m_IronListProperty.Count / 4 + 1)) + m_BackHight;
		m_BackUISize[2] = ((int)m_WedgeGroup.m_ParnetGrid.cellHeight * (m_WedgeListProperty.Count / 4 + 1)) + m_BackHight;
		m_BackUISize[3] = ((int)m_PutterGroup.m_ParnetGrid.cellHeight * (m_PutterListProperty.Count / 4 + 1)) + m_BackHight;
		m_BackUISize[5] = ((int)m_GloveGroup.m_ParnetGrid.cellHeight * (m_GloveListProperty.Count / 4 + 1)) + m_BackHight;

		m_DriverGroup.m_GridBackSprite.height = (int)m_BackUISize[0];
		m_WedgeGroup.m_GridBackSprite.height = (int)m_BackUISize[2];
		m_PutterGroup.m_GridBackSprite.height = (int)m_BackUISize[3];
		m_BallGroup.m_GridBackSprite.height = (int)m_BackUISize[4];
		m_IronGroup.m_GridBackSprite.height = (int)m_BackUISize[1];
		m_GloveGroup.m_GridBackSprite.height = (int)m_BackUISize[5];

		// With the collider no longer resized automatically, the height set above changes only the
		// sprite.
		m_DriverGroup.m_GridBackSprite.autoResizeBoxCollider = false;
		m_WedgeGroup.m_GridBackSprite.autoResizeBoxCollider = false;
		m_PutterGroup.m_GridBackSprite.autoResizeBoxCollider = false;
		m_BallGroup.m_GridBackSprite.autoResizeBoxCollider = false;
		m_IronGroup.m_GridBackSprite.autoResizeBoxCollider = false;
		m_GloveGroup.m_GridBackSprite.autoResizeBoxCollider = false;

		m_DriverGroup.m_activeOvject.SetActive(true);
		m_WedgeGroup.m_activeOvject.SetActive(true);
		m_PutterGroup.m_activeOvject.SetActive(true);
		m_BallGroup.m_activeOvject.SetActive(true);
		m_IronGroup.m_activeOvject.SetActive(true);
		m_GloveGroup.m_activeOvject.SetActive(true);

		if(GolfPlayerManager.Instance.IsMyTurn)
		{

		}
	}

	/// <summary>
	/// Compares the clicked item with the equipped item of the same type: the same id opens the
	/// detail popup, a different id opens the compare popup, and with nothing equipped of that type
	/// no popup opens.
	/// </summary>
	public void OnEquipProperyClick(ReferenceTable.CRefEquip _info)
	{
		if(_info != null)
		{
			// The item's new-item mark is removed on any click, even when no popup opens.
			PrefabManager.Instance.RemoveNewEquipItem(_info.ID);
			EquipItemInfo myeuipItem = EquipManager.Instance.GetMyEquipClubItemToType((CommonDefine.ClubTypes)_info.EquipType);
			
			if(myeuipItem != null)
			{
				if(myeuipItem.EquipTableInfo.ID == _info.ID)
				{
					PrefabManager.Instance.panelPopupEquip.SetItemInfo(myeuipItem);
					UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupEquip, true);
				}
				else 
				{
					PrefabManager.Instance.panelPopupClubCompare.InitPopup(myeuipItem, _info);
					UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupClubCompare, true);
				}
				
				// Refreshes the right-hand slot of that type.
				SetMyBagInfo((CommonDefine.ClubTypes)myeuipItem.EquipTableInfo.EquipType);
			}
		}
	}
	#endregion
	
	#region ChangeEquip
	public void SetEquipClubChange(int _id)
	{
		// Only sends the request; the local change happens in SetEquipItemChange when the network
		// delegate calls it.
		MiniGolfNetwork.Instance.AttachEquipItem(_id);
	}
	
	/// <summary>
	/// Handles the network reply to an equip request, so the item must already be in the player's
	/// inventory.
	/// </summary>
	public void SetEquipItemChange(int _id)
	{
		EquipItemInfo _df = EquipManager.Instance.GetMyEquipItem(_id);
		
		if(_df == null)
		{
			return;
		}
		
		CommonDefine.ClubTypes _type = (CommonDefine.ClubTypes)_df.EquipTableInfo.EquipType;
		// Read before SetClubChangeMyItem, so it still returns the item being replaced.
		EquipItemInfo _prevInfo = EquipManager.Instance.GetMyEquipClubItemToType(_type);
		EquipManager.Instance.SetClubChangeMyItem(_type, _id);
		
		// If nothing of this type was equipped before, the change is recorded but no UI refresh,
		// sound or in-game swap follows.
		if(_prevInfo == null)
		{
			return;
		}
		
		if(PrefabManager.Instance.panelPopupClubCompare._activeInHierarchy)
		{
			PrefabManager.Instance.panelPopupClubCompare.OutNow();
		}
		
		ResetItem();
		
		switch (_type)
		{
			case CommonDefine.ClubTypes.Ball:
				m_equippedBall.EquippedChange();
				break;
			case CommonDefine.ClubTypes.Driver :
				m_equippedDriver.EquippedChange();
				break;
			case CommonDefine.ClubTypes.Iron :
				m_equippedIron.EquippedChange();
				break;
			case CommonDefine.ClubTypes.Wedge :
				m_equippedWedge.EquippedChange();
				break;
			case CommonDefine.ClubTypes.Putter :
				m_equippedPutter.EquippedChange();
				break;
			case CommonDefine.ClubTypes.Glove :
				m_equippedGlove.EquippedChange();
				break;
		}
		
		AudioManager.Instance.PlayAudioClip(m_SelectAudio, AudioType.Effect);
		
		if(PhaseManager.Instance.CurrentPhase == CommonDefine.Phase.MiniGolf)
		{
			m_ChangeClubType = _type;
			GolfPlayer temp = GolfPlayerManager.Instance.GetPlayer(MiniGolfAccountManager.Instance.PID); 
			
			//현재 선택된 클럽이랑 다르면.
			if(temp.CurrClubType != m_ChangeClubType)
			{
				temp.SetChanegeClub(_type);
			}
			else
			{
				// Only the first swap since opening sets this, so swapping A to B and back to A
				// leaves both ids equal and close does nothing.
				if(m_prevClubID == -1)
				{
					m_prevClubID = _prevInfo.EquipInfo.i32RefEquipID;
				}
				
				m_ChangeClubID = _id;
			}	
		}
		
		
		
		//장비 레벨업 때문에 골드가 없는 상태에서 장착했을 때 장착 화면으로 돌아기게 만들어졌다.
		if(!_activeSelf && PrefabManager.Instance.panelShop._activeSelf)
		{
			ShopManager.Instance.ShopRefresh();
		}
	}
	#endregion
	
	#region LevelUpEquipment
	
	/// <summary>
	/// Does nothing when the item has no level-up cost info; without enough coins the shop is
	/// offered instead of sending the request.
	/// </summary>
	public void OnEquipmentUpgrade(EquipItemInfo _info)
	{
		if(_info.EquipExpInfo != null)
		{
			if(MiniGolfAccountManager.Instance.IsCoinCheck(_info.EquipExpInfo.CostAmount))
			{
				MiniGolfNetwork.Instance.LevelUpEquipItem(_info.EquipInfo.i32RefEquipID);
			}
			else
			{
				ShopManager.Instance.OnShopMovePopup(EItemType.Coin, null);
			}
		}
	}
	
	/// <summary>
	/// Network reply to a level-up; the top panel is told to refresh its user info, and any open
	/// detail or compare popup is refreshed with the new item.
	/// </summary>
	public void OnEquipItemUpgrade(int _equipid)
	{
		EquipItemInfo _info = EquipManager.Instance.GetMyEquipItem(_equipid);
		if(_info != null)
		{
			PrefabManager.Instance.panelMiniGolfMainTop.SetUserInfo(true);
			
			PrefabManager.Instance.panelEquipLevelup.OnLevelUp(_info);
			ResetItem();
			UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelEquipLevelup, false);
			
			if(!_activeSelf && PrefabManager.Instance.panelShop._activeSelf)
			{
				ShopManager.Instance.ShopRefresh();
			}
			
			//장비창에서 
			if(PrefabManager.Instance.panelPopupEquip._activeInHierarchy)
			{
				PrefabManager.Instance.panelPopupEquip.SetItemInfo(_info);
			}
			
			if(PrefabManager.Instance.panelPopupClubCompare._activeInHierarchy)
			{
				PrefabManager.Instance.panelPopupClubCompare.RefreshItems(_info);
			}
		}
	}
	#endregion
	
	#region Closefunction
	
	private void OnClickFunction(GameObject go)
	{
		if(go == m_ChangeBtnObject)
		{
			UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.ComingSoon, NoticeButtonType.Ok, null, null);
		}
		else if(go == m_CloseBtnObject)
		{
			// Applies a deferred swap only when one was recorded and the final club differs from
			// the original one.
			if(m_prevClubID != -1 && m_ChangeClubID != m_prevClubID)
			{
				if( m_ChangeClubType != CommonDefine.ClubTypes.None)
				{
					GolfPlayer playerTemp = GolfPlayerManager.Instance.GetPlayer(MiniGolfAccountManager.Instance.PID);
					playerTemp.SetChanegeClub(m_ChangeClubType);

                    // The in-game UI is told only if the player's active club type really became
                    // the swapped type.
                    if(playerTemp.CurrClubType == m_ChangeClubType)
                    {
                        EquipItemInfo _info = EquipManager.Instance.GetMyEquipClubItemToType(m_ChangeClubType);
                        EquipItemInfo _prevInfo = EquipManager.Instance.GetMyEquipItem(m_ChangeClubType, m_prevClubID);
												
                        PrefabManager.Instance.panelInGameUI.OnClubUIChange(_prevInfo, _info, playerTemp, true, m_ChangeClubType);
                    }
				}
			}

			ClickClose();
		}
	}
	
	private void ClickClose()
	{
        //멀티이고 내턴이면.
        if(GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
        {
            // In a multiplayer game on the player's own turn, the Close inventory state is sent
            // over the game network.
            GameNetworkManager.Instance.SendEquipUIPath(CAction.EInventoryState.Close);
        }
        
		OutNow();
	}
	
	/// <summary>
	/// Unlike the close button, this path neither applies a deferred swap nor sends the Close
	/// state.
	/// </summary>
	public override void OnBackButton()
	{
		PrefabManager.Instance.panelMiniGolfMainBottom.OnBackButton();
		OutNow();
	}
	#endregion

	#region private function

	#region EquipGroup 위치
	/// <summary>
	/// The order id indexes both m_EquipGroups and m_BackUISize, so the inspector array must follow
	/// this order; other types give -1.
	/// </summary>
	int GetOrderId(CommonDefine.ClubTypes equipType)
	{
		switch (equipType)
		{
			case CommonDefine.ClubTypes.Driver : return 0;
			case CommonDefine.ClubTypes.Iron : return 1;
			case CommonDefine.ClubTypes.Wedge : return 2;
			case CommonDefine.ClubTypes.Putter : return 3;
			case CommonDefine.ClubTypes.Ball : return 4;
			case CommonDefine.ClubTypes.Glove : return 5;
			default : return -1;
		}
	}

    /// <summary>
    /// Order ids of the groups from top to bottom.
    /// </summary>
    private List<int> m_ListSortedIndex = new List<int>();
	void InitEquipGroupsPosition()
	{
		StopCoroutine("UpdateChangeEquipType");
        m_ListSortedIndex.Clear();

		Vector3 MyBagItem = m_MyBagGroup.m_activeOvject.transform.localPosition;
		Vector3 tempPos = Vector3.zero;
		// Stacking starts one bag area plus padding below the bag group: with a bag size of 276
		// the first group is 352 below it, and each later group moves down by the previous
		// background height plus 38.
		float lastUISiz = (int)m_MyBagBackUISize + m_BackHight;

        // m_EquipGroups must have no more than six entries, since m_BackUISize has six.
        for(int i = 0; i < m_EquipGroups.Length; ++i)
        {
			tempPos = MyBagItem;
            tempPos.y -= lastUISiz;
            m_EquipGroups[i].transform.localPosition = tempPos;
			
			lastUISiz += (int)m_BackUISize[i] + (m_BackHight / 2);
            m_ListSortedIndex.Add(i);
        }
    }
    /// <summary>
    /// Moves one order id to the front and keeps the rest in their order, then stacks the groups
    /// again.
    /// </summary>
    private void ChangeGroupPosition(CommonDefine.ClubTypes equipType)
    {
		int topId = GetOrderId(equipType);
        m_ListSortedIndex.Remove(topId);
        m_ListSortedIndex.Insert(0, topId);
        ChangeEquipType();
    }

    /// <summary>
    /// Groups are placed at their final spots at once; the coroutine then animates only the first
    /// two.
    /// </summary>
    private void ChangeEquipType()
	{
		Vector3 MyBagItem = m_MyBagGroup.m_activeOvject.transform.localPosition;
		Vector3 tempPos = Vector3.zero;
		float lastUISiz = (int)m_MyBagBackUISize + m_BackHight;
		int id = 0;
		for(int i = 0; i < m_EquipGroups.Length; ++i)
		{
			id = m_ListSortedIndex[i];
			tempPos = MyBagItem;
			tempPos.y -= lastUISiz;
			m_EquipGroups[id].transform.localPosition = tempPos;
			
			lastUISiz += (int)m_BackUISize[id] + (m_BackHight / 2);
		}
		
		StopCoroutine("UpdateChangeEquipType");
		StartCoroutine("UpdateChangeEquipType");
	}

	/// <summary>
	/// Over 0.3 seconds the new top group eases from the second slot's spot to the first slot, and
	/// the group now second eases from the first slot's spot to its own; both are snapped to their
	/// spots at the end.
	/// </summary>
	private IEnumerator UpdateChangeEquipType()
	{
		float time = 0.0f;
		float aniPlayTime = 0.3f;

		int newTopIndex = m_ListSortedIndex[0];
		int newBottomIndex = m_ListSortedIndex[1];
		
		Vector3 topOldPos = m_EquipGroups[newBottomIndex].transform.localPosition;
		Vector3 bottomOldPos = m_EquipGroups[newTopIndex].transform.localPosition;
		Vector3 topNewPos = m_EquipGroups[newTopIndex].transform.localPosition;
		Vector3 bottomNewPos = m_EquipGroups[newBottomIndex].transform.localPosition;
		
		Vector3 topVelocity = new Vector3(0f, 1.0f, 0f);
		Vector3 bottomVelocity = new Vector3(0f, 1.0f, 0f);
		Vector3 newPos = Vector3.zero;
		

		while(true)
		{
			time += Time.deltaTime;
			if(time > aniPlayTime)
				break;
			
			newPos = m_EquipGroups[newTopIndex].transform.localPosition;
			newPos.y = EasingCurves.easeInOutQuad(topOldPos.y, topNewPos.y, time / aniPlayTime);
			m_EquipGroups[newTopIndex].transform.localPosition = newPos;
			
			newPos = m_EquipGroups[newBottomIndex].transform.localPosition;
			newPos.y = EasingCurves.easeInOutQuad(bottomOldPos.y, bottomNewPos.y, time / aniPlayTime);
			m_EquipGroups[newBottomIndex].transform.localPosition = newPos;
			
			yield return null;
		}

		m_EquipGroups[newTopIndex].transform.localPosition = topNewPos;
		m_EquipGroups[newBottomIndex].transform.localPosition = bottomNewPos;
	}
	#endregion
	#endregion

	#region ScrollBar.
    /// <summary>
    /// Reports 0 when no scroll bar is assigned.
    /// </summary>
    public void GetScrollBarPos(ref float scroll_pos)
    {
        if(m_ScrollBar != null)
        {
            scroll_pos = m_ScrollBar.value;
        }
        else
        {
            scroll_pos = 0f;
        }
    }

    /// <summary>
    /// The speed is set so the bar reaches the target in PathUpdateTime: from 0.2 to 0.8 with a
    /// PathUpdateTime of 0.5 it moves 1.2 per second, and the extra 0.2 seconds give it room to
    /// arrive before updates stop.
    /// </summary>
    public void SetNextPath(float next_pos)
    {
        if(m_ScrollBar == null)
        {
            return;
        }

        m_NextPosY = next_pos;
        m_NextYMoveSpeed = Mathf.Abs(m_NextPosY - m_ScrollBar.value) / CommonDefine.PathUpdateTime;
        m_NextTime = TimeHelper.time + CommonDefine.PathUpdateTime + 0.2f;
    }

    public void InitNextEquipUIPath()
    {
        m_NextPosY = 0f;
        m_NextYMoveSpeed = 0f;
        // A non-positive m_NextTime turns off the per-frame update.
        m_NextTime = -1f;
    }

    private void UpdateEquipUIPath()
    {
        if(m_NextTime <= 0f || m_ScrollBar == null)
        {
            return;
        }

        // MoveTowards never goes past the target, so the bar stops at m_NextPosY even if frames
        // run long.
        m_ScrollBar.value = Mathf.MoveTowards(m_ScrollBar.value, m_NextPosY, TimeHelper.updateDeltaTime * m_NextYMoveSpeed);
        if(TimeHelper.time > m_NextTime)
        {
            InitNextEquipUIPath();
        }
    }

	#endregion
	
}
