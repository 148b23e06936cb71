/*
 * Shows a popup that sets one owned equipment item beside a second item taken from the reference
 * table. InitPopup does the setup: it shows the club, ball or glove section to match the compared
 * item's type and fills both compare widgets. It shows the select button only when the player owns
 * the compared item. Close, back and select all pass through one click handler, upgrade requests
 * from either widget go to OnUpgradeClick, and RefreshItems rebuilds the popup after one of the
 * two items changes.
 */
using UnityEngine;
using I2.Loc;

public class PanelPopupClubCompare : UIPopupPanel
{
	public UICompareEquipInfoProperty	m_equip;
	public UICompareEquipInfoProperty	m_compairEquip;

	public GameObject	m_btnClose;
	public GameObject	m_btnSelect;

	public GameObject	m_objClub;
	public GameObject	m_objBall;
	public GameObject	m_objGlove;
	
	public PanelPopupCommon panelPopupCommon
	{
		get { return PrefabManager.Instance.panelPopupCommon; }
	}

	/// <summary>
	/// Both buttons share one handler, which tells them apart by the clicked GameObject.
	/// </summary>
	void Awake()
	{
		if(m_btnClose != null)
		{
			UIEventListener.Get(m_btnClose).onClick = OnClickCloseFunction;
		}

		if(m_btnSelect != null)
		{
			UIEventListener.Get(m_btnSelect).onClick = OnClickCloseFunction;
		}

		m_equip.actionUpgradeClick = OnUpgradeClick;
		m_compairEquip.actionUpgradeClick = OnUpgradeClick;
	}

	public void InitPopup( EquipItemInfo _currentinfo, ReferenceTable.CRefEquip _compareClubtinfo )
	{
		if(_currentinfo == null)
		{
			OutNow();
			return;
		}

		// There is no default case, so an EquipType outside these six values leaves the three
		// sections as they were.
		switch(_compareClubtinfo.EquipType)
		{
		case (int)CommonDefine.ClubTypes.Driver:
		case (int)CommonDefine.ClubTypes.Iron:
		case (int)CommonDefine.ClubTypes.Wedge:
		case (int)CommonDefine.ClubTypes.Putter:
			m_objClub.gameObject.SetActive(true);
			m_objBall.gameObject.SetActive(false);
			m_objGlove.gameObject.SetActive(false);
			break;
		case (int)CommonDefine.ClubTypes.Ball:
			m_objClub.gameObject.SetActive(false);
			m_objBall.gameObject.SetActive(true);
			m_objGlove.gameObject.SetActive(false);
			break;
		case (int)CommonDefine.ClubTypes.Glove:
			m_objClub.gameObject.SetActive(false);
			m_objBall.gameObject.SetActive(false);
			m_objGlove.gameObject.SetActive(true);
			break;
		}

		m_equip.SetItemInfo( _currentinfo, _currentinfo.EquipTableInfo );

		// The compared item is looked up among the player's own items. A null result means it is
		// not owned, and the widget then gets only the table data.
		EquipItemInfo	equipitem = EquipManager.Instance.GetMyEquipItem( _compareClubtinfo.ID );
		m_compairEquip.SetItemInfo( equipitem, _compareClubtinfo );

		m_btnSelect.SetActive( (equipitem!=null) );
	}
	
	void OnClickCloseFunction(GameObject go)
	{
		if(go == m_btnClose)
		{
			ClickClose();
		}
		else if(go == m_btnSelect)
		{
			ChangeEquipItem();
		}
	}

	public override void OnBackButton()
	{
		ClickClose();
	}

	void ClickClose()
	{
		OutNow();

		if( GolfPlayerManager.Instance.IsMultiGameAndMyTurn() ) 
		{
			GameNetworkManager.Instance.SendEquipUIPath( -1 );
		}
	}

	void ChangeEquipItem()
	{
		// Reads the owned item from the compare widget. InitPopup shows the select button only
		// when that item was found.
		MiniGolfNetwork.Instance.AttachEquipItem(m_compairEquip.equipItemInfo.EquipInfo.i32RefEquipID);
	}

	public void OnUpgradeClick( int equipId, bool needGoldbar )
	{
		if( needGoldbar )
		{
			ShopManager.Instance.OnShopMovePopup( EItemType.Coin, () =>
			{
				ShopManager.Instance.ShopMove();
				ClickClose();
			} );
		}
		else
		{
			MiniGolfNetwork.Instance.LevelUpEquipItem(equipId);
		}
	}

	/// <summary>
	/// If the refreshed item is the one on the left, the popup is rebuilt with it and keeps the
	/// same compared table entry. Otherwise it becomes the new compared entry, and InitPopup looks
	/// up its owned state again.
	/// </summary>
	public void RefreshItems( EquipItemInfo _currentinfo )
	{
		if( _currentinfo.EquipTableInfo.ID == m_equip.equipItemInfo.EquipTableInfo.ID )
		{
			InitPopup( _currentinfo, m_compairEquip.equipTableInfo );
		}
		else
		{
			InitPopup( m_equip.equipItemInfo, _currentinfo.EquipTableInfo );
		}
	}
}
