/*
 * Drives one club card in an equipment list or shop: icon, name, grade art, level, card-count
 * gauge, lock, level-up badge and selection highlight. InitEquipInfo with an owned EquipItemInfo
 * shows progress toward the next level. InitEquipInfo with a table CRefEquip shows either a shop
 * entry or a locked, unowned club, and each overload clears the field holding the other kind. Both
 * call SetIteminfo for the art the two modes share. A click, wired in Awake outside shop mode,
 * sends the owned club's reference ID through GameNetworkManager only in a multiplayer game on the
 * local player's turn.
 */
using UnityEngine;

public class UIClubEquipInfoProperty : MonoBehaviourObject
{
    public UITexture m_ItemTexture;
    public UILabel m_ItemName;
    public UILabel m_ItemLevel;
    public UISprite m_ItemCountGauge;
    public UISprite m_ItemGrade;
    public UISprite m_ItemGradeType;
    public UILabel m_ItemCountLabel;
    public GameObject m_LockObject;
    public UILabel m_LockLabel;
    public GameObject m_LevelUPObject;
    public GameObject m_LevelObject;
    public UILabel m_DefaultLabel;
    public GameObject m_SelectObject;
    public UILabel m_SelectLabel;
    public Animation m_ChageAni;
    public UISprite m_SprUpgradeEffect;
    public UISprite m_SprLevelBack;
    public GameObject m_NewItem;
    /// <summary>
    /// Set in the inspector; shop mode skips click handling and shows table entries with the new
    /// marker instead of the lock.
    /// </summary>
    public bool m_IsShop = false;

    bool m_isEquip;
    /// <summary>
    /// Set by IsMyItem or IsOpponentItem before they re-run InitEquipInfo; when true the select
    /// label shows the club type instead of the equip state.
    /// </summary>
    bool m_isMyItem;
    /// <summary>
    /// Each InitEquipInfo call that gets past its null check sets one of these two fields and
    /// clears the other; OnClick acts only on this one.
    /// </summary>
    EquipItemInfo m_myClubInfo;
    ReferenceTable.CRefEquip m_ClubInfo;
    CommonDefine.ClubTypes m_clubType;

    void Awake()
    {
        // The listener is attached once here, so changing m_IsShop after Awake does not add or
        // remove click handling.
        if (!m_IsShop)
        {
            UIEventListener.Get(_gameObject).onClick = OnClickButton;
        }


        if (m_DefaultLabel != null)
        {
            m_DefaultLabel.gameObject.SetActive(false);
        }
    }	

	public void InitEquipInfo( EquipItemInfo _info , AnimationClip _aniclib = null )
	{
		// A null item leaves the card showing whatever it showed before.
		if( _info == null )
			return;

        // The clip is played by name, so a clip of that name must be on m_ChageAni.
        if (_aniclib != null)
        {
            m_ChageAni.Play(_aniclib.name);
        }

        m_myClubInfo = _info;
        m_ClubInfo = null;

		m_isEquip = _info.EquipInfo.bIsAttached;
        m_clubType = (CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType;

        if (m_LockObject != null)
        {
            m_LockObject.SetActive(false);
        }

		if( m_ItemName != null )
			m_ItemName.gameObject.SetActive( true );

        if (m_NewItem != null)
        {
            m_NewItem.SetActive(false);
        }

        SetIteminfo(_info.EquipTableInfo);


        // At or above MaxLevel the level gauge is hidden and the default label reads MaxLevel;
        // below it the numeric level is shown instead.
        if (_info.EquipInfo.btLevel >= _info.EquipTableInfo.MaxLevel)
        {
            //최고단계는 게이지 표시 안함
            if (m_LevelObject != null)
            {
                m_LevelObject.SetActive(false);
            }

            if (m_DefaultLabel != null)
            {
                m_DefaultLabel.gameObject.SetActive(true);
            }
            if (m_DefaultLabel != null)
            {
                m_DefaultLabel.text = "MaxLevel";
            }
        }
        else
        {
            if (m_LevelObject != null)
            {
                m_LevelObject.SetActive(true);
            }

            if (m_DefaultLabel != null)
            {
                m_DefaultLabel.gameObject.SetActive(false);
            }

            if (m_ItemLevel != null)
                m_ItemLevel.text = _info.EquipInfo.btLevel.ToString();
        }

        // Card progress: 7 of 10 needed cards gives the text 7/10 and a gauge fill of 0.7.
        if( _info.EquipExpInfo != null )
        {
            if( m_ItemCountLabel != null )
                m_ItemCountLabel.text = string.Format( "{0}/{1}" , _info.EquipInfo.i32CardAmount , _info.EquipExpInfo.NeedCardAmount );

            if( m_ItemCountGauge != null )
                m_ItemCountGauge.fillAmount = (float)_info.EquipInfo.i32CardAmount / (float)_info.EquipExpInfo.NeedCardAmount;

            if( m_LevelUPObject != null )
            {
                // The level-up badge needs enough cards and is kept hidden during the MiniGolf
                // phase.
                if( _info.EquipInfo.i32CardAmount >= _info.EquipExpInfo.NeedCardAmount && PhaseManager.Instance.CurrentPhase != CommonDefine.Phase.MiniGolf )
                    m_LevelUPObject.SetActive( true );
                else
                    m_LevelUPObject.SetActive( false );
            }
        }

        // For my or opponent slots the highlight is always on and labeled with the club type;
        // otherwise it is on, labeled Select, only for an attached club.
        if (m_isMyItem)
        {
            OnActiveSelectObj(true, (CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType);
        }
        else
        {
            if (m_isEquip)
            {
                OnActiveSelectObj(true);
                if (m_SelectLabel != null)
                {
                    m_SelectLabel.text = "Select";
                }
            }
            else
            {
                OnActiveSelectObj(false);
            }
        }
    }	

	public void InitEquipInfo( ReferenceTable.CRefEquip _info )
	{
		if( _info == null )
			return;

        m_ClubInfo = _info;
        m_myClubInfo = null;

        // A table entry is never shown as equipped, and in both modes the level and level-up
        // objects are hidden.
        m_clubType = (CommonDefine.ClubTypes)_info.EquipType;

		m_isEquip = false;

        OnActiveSelectObj(false);

        if (m_IsShop)
        {
            if (m_NewItem != null)
            {
                m_NewItem.SetActive(true);
            }

            if (m_LockObject != null)
            {
                m_LockObject.SetActive(false);
            }

            if (m_ItemName != null)
                m_ItemName.gameObject.SetActive(true);
        }
        else
        {
            if (m_DefaultLabel != null)
            {
                m_DefaultLabel.gameObject.SetActive(false);
            }

            if (m_LockObject != null)
            {
                m_LockObject.SetActive(true);
            }

            if (m_ItemName != null)
                m_ItemName.gameObject.SetActive(false);

            if (m_NewItem != null)
            {
                m_NewItem.SetActive(false);
            }
        }

        if (m_LevelUPObject != null)
        {
            m_LevelUPObject.SetActive(false);
        }

        if (m_LevelObject != null)
        {
            m_LevelObject.SetActive(false);
        }

		SetIteminfo( _info );
	}

	/// <summary>
	/// Sets the icon, name and grade art shared by both modes; each widget is optional and skipped
	/// when unassigned.
	/// </summary>
	void SetIteminfo( ReferenceTable.CRefEquip _info  )
	{
		if( m_ItemTexture != null )
			EquipManager.Instance.GetEquipIconTexture( _info.AssetID , _info.EquipType , ref m_ItemTexture );
		
		if( m_ItemName != null )
			m_ItemName.text = _info.Name;

		if( m_ItemGrade != null )
			m_ItemGrade.spriteName = CommonDefine.GradeToGradeBackString( _info.Grade );

		if( m_ItemGradeType != null )
			m_ItemGradeType.spriteName = CommonDefine.TypeToString( (CommonDefine.ClubTypes)_info.EquipType );
		
		// Grade picks three sprite names from one pattern: a grade string G gives LevelGauge_G,
		// LevelBack_G and AddEffectUpgrade_G.
		if( m_ItemCountGauge != null )
			m_ItemCountGauge.spriteName = string.Format( "LevelGauge_{0}" , CommonDefine.GradeToString( _info.Grade ) );

        if (m_SprLevelBack != null)
            m_SprLevelBack.spriteName = string.Format("LevelBack_{0}", CommonDefine.GradeToString(_info.Grade));

        if (m_SprUpgradeEffect != null)
            m_SprUpgradeEffect.spriteName = string.Format("AddEffectUpgrade_{0}", CommonDefine.GradeToString(_info.Grade));
	}

    /// <summary>
    /// Select 표시 (뒤에 스프라이트)
    /// </summary>
	public void OnActiveSelectObj(bool _isActive, CommonDefine.ClubTypes _type = CommonDefine.ClubTypes.None)
	{
		if( m_SelectObject != null )
			m_SelectObject.SetActive( _isActive );

        // With the default None type the label text is left as is, so a caller may set it
        // afterwards, as the Select case does.
        if (_type != CommonDefine.ClubTypes.None)
        {
            if( m_SelectLabel != null )
                m_SelectLabel.text = _type.ToString();
        }
	}

    void OnClickButton(GameObject go)
    {
		// Only clicks on this card's own object are forwarded.
		if(_gameObject == go)
		{
			OnClick();
		}
    }

    /// <summary>
    /// 클릭하면 요청
    /// </summary>
    public void OnClick()
    {
		// Does nothing outside a multiplayer game on the local player's turn, and nothing for a
		// table-only card.
		if( GolfPlayerManager.Instance.IsMultiGameAndMyTurn() == true )
		{
			if( m_myClubInfo != null && m_myClubInfo.EquipInfo != null )
				GameNetworkManager.Instance.SendEquipUIPath( m_myClubInfo.EquipInfo.i32RefEquipID );
		}
    }

    public void IsMyItem(bool _check, CommonDefine.ClubTypes _type)
    {
        m_isMyItem = _check;
        // Redraws with the local player's equipped club of that type; if the lookup returns null,
        // InitEquipInfo leaves the card as it was.
        InitEquipInfo( EquipManager.Instance.GetMyEquipClubItemToType((CommonDefine.ClubTypes)_type) , null);
    }

    public void IsOpponentItem(bool _check, CommonDefine.ClubTypes _type)
    {
        m_isMyItem = _check;
        // Same as IsMyItem, but with the opponent's equipped club of that type.
        InitEquipInfo(EquipManager.Instance.GetOpponentEquipInfo((CommonDefine.ClubTypes)_type), null);
    }
}
