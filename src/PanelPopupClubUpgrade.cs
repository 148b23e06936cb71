/*
 * Shows an upgrade popup for one owned equipment item. SetUpgradeInfo fills the item widget and
 * picks the ball or the club stat list. It shows the upgrade button and its price only when enough
 * cards are held and the current phase is not MiniGolf. The item stays in m_clubInfo until the
 * popup closes, and pressing upgrade hands it to the main equip panel before closing.
 */
using UnityEngine;
using I2.Loc;

public class PanelPopupClubUpgrade : UIPopupPanel
{
	public UIAbilityListInfo			m_UIAbillity;
	public UIBallAbilityListInfo		m_BallUIAblillity;
	public GameObject					m_CloseBtnObject;
	public GameObject					m_UpgradeBtnObject;
	public GameObject					m_BallStatObject;
	public GameObject					m_ClubStatObject;
	public UILabel						m_UpgradePriceLabel;
	public UILabel						m_InfoLabel;
    public UIClubEquipInfoProperty      m_EquipItem;
    private EquipItemInfo               m_clubInfo;

	public PanelPopupCommon panelPopupCommon
	{
		get{ return PrefabManager.Instance.panelPopupCommon;}
	}
	
	
	void Awake()
	{
		if(m_CloseBtnObject != null)
		{
			UIEventListener.Get(m_CloseBtnObject).onClick = OnClickCloseFunction;
		}
		if(m_UpgradeBtnObject != null)
		{
			UIEventListener.Get(m_UpgradeBtnObject).onClick = OnClickNoticeFunction;
		}
	}

    public void SetUpgradeInfo( EquipItemInfo _clubinfo )
    {
        m_EquipItem.InitEquipInfo( _clubinfo, null );
        m_clubInfo = _clubinfo;

		// EquipType 1 uses the ball stat list, and every other type is cast to a club type for the
		// club list. The last argument tells either list whether the held cards meet the amount
		// needed to upgrade.
		if( _clubinfo.EquipTableInfo.EquipType == 1 )
		{
			m_BallStatObject.SetActive(true);
			m_ClubStatObject.SetActive(false);

			UIUtility.SetBallAbillity(
				m_BallUIAblillity,
				_clubinfo.EquipStatInfo,
				_clubinfo.EquipTableInfo,
				( _clubinfo.EquipInfo.i32CardAmount >= _clubinfo.EquipExpInfo.NeedCardAmount) );
		}
		else
		{
			m_BallStatObject.SetActive(false);
			m_ClubStatObject.SetActive(true);

			UIUtility.SetAbillity( m_UIAbillity,
				(CommonDefine.ClubTypes)_clubinfo.EquipTableInfo.EquipType,
				_clubinfo.EquipStatInfo,
				_clubinfo.EquipTableInfo.MaxLevel,
				( _clubinfo.EquipInfo.i32CardAmount >= _clubinfo.EquipExpInfo.NeedCardAmount) );
		}

        if( _clubinfo.EquipInfo.i32CardAmount >= _clubinfo.EquipExpInfo.NeedCardAmount &&
            PhaseManager.Instance.CurrentPhase != CommonDefine.Phase.MiniGolf )
        {
            m_UpgradeBtnObject.gameObject.SetActive(true);
            // The price is formatted with group separators and no decimals in the current culture,
            // so 12500 becomes "12,500" under en-US.
            m_UpgradePriceLabel.text = _clubinfo.EquipExpInfo.CostAmount.ToString("n0");
        }
        else
        {
            m_UpgradeBtnObject.gameObject.SetActive(false);
        }
    }

	void OnClickCloseFunction(GameObject go)
	{
		if(go == m_CloseBtnObject)
		{
			ClickClose();
		}
	}

	public override void OnBackButton()
	{
		ClickClose();
	}
	
	void ClickClose()
	{
        m_clubInfo = null;
		OutNow();

		if( GolfPlayerManager.Instance.IsMultiGameAndMyTurn() ) 
		{
			GameNetworkManager.Instance.SendEquipUIPath( -1 );
		}
	}

    void OnClickNoticeFunction(GameObject go)
    {
        // This call must run before ClickClose, because ClickClose clears m_clubInfo.
        PrefabManager.Instance.panelMiniGolfMainEquip.OnEquipmentUpgrade(m_clubInfo);
        ClickClose();
    }
}
