/*
 * Drives the in-game top strip for the equipped golf ball: a spin button whose marker shows the
 * chosen spin, an equipment button, and three ball-skill slots. SetPlayer binds a GolfPlayer. It
 * then calls SetBallIconChange, which loads the ball's icon and skill widgets, and SelectClub,
 * which records the current club; both read m_Player, so SetPlayer must come first. SetSkillCount
 * later refreshes the defence skill counters and, for a triggered skill, plays its active clip and
 * flies a copy of its icon toward the ball through the SkillIconStart coroutine. Clicks are
 * accepted only while it is the local player's turn with the ball ready, and tutorial hints are
 * toggled along the way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelMinGolfTopEquip : MonoBehaviourObject
{
	/// <summary>
	/// One skill slot: the widget that shows the skill and the Animation that plays passive and
	/// active clips on it; slots 1 to 3 pair with the ball's Skill01ID to Skill03ID.
	/// </summary>
	[System.Serializable]
	public class SkillUI
	{
		public UISkillInfo	SKillUi;
		public Animation	SkillAni;
	}

    public GameObject m_btnBallSpin = null;
    public UITexture m_texBallSpin = null;
    public UISprite m_sprSpinPoint = null;
	
	public EquipItemInfo m_EquipBallinfo;
	
	public SkillUI		m_SKillUi1;
	public SkillUI		m_SKillUi2;
	public SkillUI		m_SKillUi3;

	public AnimationClip m_SkillMaxClip;
	public AnimationClip m_SkillPointUpClip;
	public AnimationClip m_SkillChangeClip;
	public AnimationClip m_NoticeAnimationClip;
	public AudioClip m_SkillUseAudioClip;
	public AudioClip m_SkillOnAudioClip;

    public GameObject m_EquipBtnObject;
	public UISprite m_PlayerEquipTop;


	public Transform	m_TrSkillFlying;
	public UISprite	m_SkillFlyingIcon;
	public AnimationClip m_SkillPassiveClip;
	public AnimationClip m_SkillActiveClip;
	
	/// <summary>
	/// Animation of the last passive-type skill set up by SetSkillUI; cleared when a new player is
	/// bound.
	/// </summary>
	private Animation	m_PassiveAni;
	/// <summary>
	/// Slot (1 to 3) whose passive clip OnEnable replays; 0 or any other value plays nothing.
	/// </summary>
	private int			m_PassiveIndex = 0;
	
    private string[] m_IconBackName =
    { 
        "BallSkillCoverActive",
        "BallSkillCoverPassive",
    };

    /// <summary>
    /// Pixel distance the spin marker may move from the ball centre in SetSpinPoint; Awake
    /// overwrites it.
    /// </summary>
    private int m_SpinBallRadius = 33;
    private int m_SpinBallPointWidth = 8;

    private Camera m_UICamera;
    private GolfPlayer m_Player;
    private EquipItemInfo m_CurrEquipInfo;
    private bool m_isOnSkill;
    private IEnumerator m_SkillPointUpCoroutine;
    private bool m_isTurnUseSkill = true;
	private ReferenceTable.CRefEquip	preEquipinfo = null;

	public GameObject m_tutorialBall;
	public GameObject m_tutorialEquip;

	private void Awake()
    {
        // Both buttons share OnClickFunction, which tells them apart by the clicked GameObject.
        if (m_btnBallSpin != null)
        {
            UIEventListener.Get(m_btnBallSpin).onClick = OnClickFunction;
        }

        if (m_EquipBtnObject != null)
        {
            UIEventListener.Get(m_EquipBtnObject).onClick = OnClickFunction;
            SetActiveEquipBtn(true);
        }

        if (m_UICamera == null)
        {
            m_UICamera = PrefabManager.Instance.UI2DCamera;
        }

        if (m_sprSpinPoint != null)
        {
            m_SpinBallPointWidth = m_sprSpinPoint.width;
        }

        if (m_texBallSpin != null)
        {
            m_SpinBallRadius = m_texBallSpin.width / 2;
        }

        // Keeps the marker inside the ball picture: a 100-wide texture and an 8-wide marker give
        // 50 - 8 = 42, and with neither widget assigned the defaults give 33 - 8 = 25.
        m_SpinBallRadius -= m_SpinBallPointWidth;
    }

    public void SetPlayer(GolfPlayer player)
    {
        m_Player = player;
		// Clears the previous player's ball and skill state first, so a null player leaves the
		// panel with no ball info.
		preEquipinfo = null;
        m_EquipBallinfo = null;
		m_PassiveAni = null;
		
		if(m_TrSkillFlying != null)
			m_TrSkillFlying.gameObject.SetActive(false);
        if (m_Player != null)
        {
            // Loads the icon and skills of the ball that this player's GolfBall carries, then
            // selects the current club as the first selection.
            SetBallIconChange(GolfBallController.Instance.GetGolfBall(m_Player.PID).EquipBallInfo);
            SelectClub(m_Player.GetEquipInfo(m_Player.CurrClubType), true);
        }

        // The equip hint is only considered when SetPlayer was given a player.
        if (m_Player != null && MiniGolfAccountManager.Instance.IsMyPidCheck(m_Player.PID) && MiniGolfAccountManager.Instance.IsTutorialEquipIngame)
        {
	        // Shows the equip hint when the local player owns at least two items of the current
	        // club type or at least two gloves; each count is read right after its own
	        // GetEquipMyItems call on the same list.
	        List<CEquipItemInfo> EquipItems = new List<CEquipItemInfo>();
			EquipManager.Instance.GetEquipMyItems(ref EquipItems, m_Player.CurrClubType);
	        int CntDriver = EquipItems.Count;
	        EquipManager.Instance.GetEquipMyItems(ref EquipItems, CommonDefine.ClubTypes.Glove);
	        int CntGlove = EquipItems.Count;

	        if (2 <= CntDriver || 2 <= CntGlove)
	        {
	            if (m_tutorialEquip != null)
	            {
	                m_tutorialEquip.SetActive(true);
	            }
	        }
		}
    }
	
	private void OnEnable()
	{		
		// Re-enabling restarts the passive clip on the remembered slot and hides any flying icon
		// left by an interrupted SkillIconStart, since disabling the object stops its coroutines.
		SetPassive();
		if(m_TrSkillFlying != null && m_TrSkillFlying.gameObject.activeSelf)
		{
			m_TrSkillFlying.gameObject.SetActive(false);
		}
	}
	
	private void SetPassive()
	{
		switch(m_PassiveIndex)
		{
		case 1:
			m_SKillUi1.SkillAni.Play(m_SkillPassiveClip.name);
			break;
		case 2:			
			m_SKillUi2.SkillAni.Play(m_SkillPassiveClip.name);
			break;
		case 3:			
			m_SKillUi3.SkillAni.Play(m_SkillPassiveClip.name);
			break;
		}
	}
	
	/// <summary>
	/// Sets up or triggers one skill slot. With type None it is the initial pass from
	/// SetBallIconChange: passive-type skills start their passive clip, and that slot's Animation
	/// is remembered in m_PassiveAni, while other skills are reset to the clip's start. Only
	/// BombDefence and BallDefence go further. They are not activated below SkillUnlockLevel1, and
	/// they show the remaining count from GolfBallController. When type names the skill, they play
	/// the active clip and launch the flying icon unless _isResult is set.
	/// </summary>
	private void SetSkillUI(int _lv, ReferenceTable.CRefEquipSkill _skillinfo, SkillUI m_SKillUi, int index
		, CommonDefine.eSkillType type = CommonDefine.eSkillType.None, bool _isResult = false)
	{
		CommonDefine.eSkillType	skillType = (CommonDefine.eSkillType)_skillinfo.SkillEffectType;
		
		if(type == CommonDefine.eSkillType.None)
		{
			switch(skillType)
			{
			case CommonDefine.eSkillType.HorizontalSpin:
			case CommonDefine.eSkillType.VerticalSpin:
			case CommonDefine.eSkillType.MorePower:
			case CommonDefine.eSkillType.WindResistan:
				m_SKillUi.SkillAni.Play(m_SkillPassiveClip.name);
				m_PassiveAni	= m_SKillUi.SkillAni;
				break;
			default:
				UIUtility.InitAnimation(m_SKillUi.SkillAni, m_SkillPassiveClip.name, 0.0f);
				break;
			}
		}
		
		if(skillType == CommonDefine.eSkillType.BombDefence)
		{
			if (_lv < _skillinfo.SkillUnlockLevel1)
            {
				return;
            }

			// The counter label is optional; the count is read fresh for this player on every
			// call.
			if(m_SKillUi.SKillUi.m_Value2 != null)
				m_SKillUi.SKillUi.m_Value2.text = GolfBallController.Instance.GetBombDefence(m_Player.PID).ToString();
			
			if(type == CommonDefine.eSkillType.None)
			{
				m_SKillUi.SKillUi.m_Object.SetActive(true);
			}
			else if(type == skillType)
			{
				// Copies the slot's icon onto the flying sprite so the icon that flies matches the
				// triggered skill.
				m_SkillFlyingIcon.spriteName = m_SKillUi.SKillUi.m_Icon.spriteName;
				m_SKillUi.SkillAni.Play(m_SkillActiveClip.name);
				m_TrSkillFlying.position = m_SKillUi.SkillAni.transform.position;
				// With _isResult true the active clip plays without the flight.
				if(_isResult == false)
				{
					StartCoroutine(SkillIconStart());
				}
			}
		}
		else if(skillType == CommonDefine.eSkillType.BallDefence)
		{
			if(_lv < _skillinfo.SkillUnlockLevel1)
				return;

			if(m_SKillUi.SKillUi.m_Value2 != null)
				m_SKillUi.SKillUi.m_Value2.text = GolfBallController.Instance.GetBallDefence(m_Player.PID).ToString();
			
			if(type == CommonDefine.eSkillType.None)
			{
				m_SKillUi.SKillUi.m_Object.SetActive(true);
			}
			else if(type == skillType)
			{
				m_SkillFlyingIcon.spriteName = m_SKillUi.SKillUi.m_Icon.spriteName;
				m_SKillUi.SkillAni.Play(m_SkillActiveClip.name);
				m_TrSkillFlying.position = m_SKillUi.SkillAni.transform.position;
				if(_isResult == false)
				{
					StartCoroutine(SkillIconStart());
				}
			}
		}
	}
	
	/// <summary>
	/// Flies the skill icon toward the ball on screen for one second, then hides it. The target is
	/// the ball's 3D position converted once into UI world space, so a ball that moves afterwards
	/// is not followed.
	/// </summary>
	private IEnumerator SkillIconStart()
	{
		if(m_TrSkillFlying != null)
		{
			m_TrSkillFlying.gameObject.SetActive(true);
			m_TrSkillFlying.localPosition = Vector3.zero;
			m_TrSkillFlying.localScale = Vector3.one;
		}
		
		Vector3 _ballPos = UIUtility.Get3DPostoWorldPoint(m_UICamera, GolfBallController.Instance.GetGolfBall(m_Player.PID)._position);

		float	m_DestDistance = Vector3.Distance(m_TrSkillFlying.position, _ballPos);
		float	waitTime = 1.0f;
		while(waitTime > 0.0f)
		{
			// Each step closes five times the frame delta of the remaining gap: a delta of 0.02
			// moves it 10% closer, so the icon eases in, and the one-second budget ends the flight
			// whether or not it arrived.
			m_TrSkillFlying.position = Vector3.Lerp(m_TrSkillFlying.position, _ballPos, TimeHelper.CheckDeltaTime * 5f);
			
			float _Distance = Vector3.Distance(m_TrSkillFlying.position, _ballPos);

			waitTime -= TimeHelper.CheckDeltaTime;
			yield return null;
		}

		if(m_TrSkillFlying != null)
			m_TrSkillFlying.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Refreshes all three slots for a skill event of the given type. It needs m_EquipBallinfo from
	/// SetBallIconChange, and a skill ID of -1 marks an empty slot.
	/// </summary>
	public void SetSkillCount(CommonDefine.eSkillType type, bool _isResult)
	{
		ReferenceTable.CRefEquipSkill _skillinfo = null;
		if(m_EquipBallinfo.EquipTableInfo.Skill01ID != -1)
		{
			_skillinfo = DataManager.Instance.GetGolfBallSkillData(m_EquipBallinfo.EquipTableInfo.Skill01ID);
			if (_skillinfo != null)
			{
				SetSkillUI(m_EquipBallinfo.EquipInfo.btLevel, _skillinfo, m_SKillUi1, 1, type, _isResult);
			}
		}

		if(m_EquipBallinfo.EquipTableInfo.Skill02ID != -1)
		{
			_skillinfo = DataManager.Instance.GetGolfBallSkillData(m_EquipBallinfo.EquipTableInfo.Skill02ID);
			if (_skillinfo != null)
			{
				SetSkillUI(m_EquipBallinfo.EquipInfo.btLevel, _skillinfo, m_SKillUi2, 2, type, _isResult);
			}
		}

		if(m_EquipBallinfo.EquipTableInfo.Skill03ID != -1)
		{
			_skillinfo = DataManager.Instance.GetGolfBallSkillData(m_EquipBallinfo.EquipTableInfo.Skill03ID);
			if (_skillinfo != null)
			{
				SetSkillUI(m_EquipBallinfo.EquipInfo.btLevel, _skillinfo, m_SKillUi3, 3, type, _isResult);
			}
		}
	}
	
    /// <summary>
    /// Binds a ball: loads its icon into the spin button texture and fills the three skill widgets
    /// for the ball's level. It then runs the initial SetSkillUI pass (type None) for each slot
    /// whose ID is not -1 and whose skill data is found.
    /// </summary>
    public void SetBallIconChange(EquipItemInfo _info)
    {
        m_EquipBallinfo = _info;
		EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_texBallSpin);
		
		UIUtility.SetBallSkillUI(m_SKillUi1.SKillUi, _info.EquipTableInfo.Skill01ID, _info.EquipInfo.btLevel);
		UIUtility.SetBallSkillUI(m_SKillUi2.SKillUi, _info.EquipTableInfo.Skill02ID, _info.EquipInfo.btLevel);
		UIUtility.SetBallSkillUI(m_SKillUi3.SKillUi, _info.EquipTableInfo.Skill03ID, _info.EquipInfo.btLevel);
		
        ReferenceTable.CRefEquipSkill _skillinfo = null;
		if(m_EquipBallinfo.EquipTableInfo.Skill01ID != -1)
		{
	        _skillinfo = DataManager.Instance.GetGolfBallSkillData(m_EquipBallinfo.EquipTableInfo.Skill01ID);
	        if (_skillinfo != null)
	        {
	            SetSkillUI(m_EquipBallinfo.EquipInfo.btLevel, _skillinfo, m_SKillUi1, 1);
	        }
		}

		if(m_EquipBallinfo.EquipTableInfo.Skill02ID != -1)
		{
	        _skillinfo = DataManager.Instance.GetGolfBallSkillData(m_EquipBallinfo.EquipTableInfo.Skill02ID);
	        if (_skillinfo != null)
	        {
	            SetSkillUI(m_EquipBallinfo.EquipInfo.btLevel, _skillinfo, m_SKillUi2, 2);
	        }
		}

		if(m_EquipBallinfo.EquipTableInfo.Skill03ID != -1)
		{
	        _skillinfo = DataManager.Instance.GetGolfBallSkillData(m_EquipBallinfo.EquipTableInfo.Skill03ID);
	        if (_skillinfo != null)
	        {
	            SetSkillUI(m_EquipBallinfo.EquipInfo.btLevel, _skillinfo, m_SKillUi3, 3);
	        }
		}
    }

    /// <summary>
    /// Places the spin marker at rate times the radius, rounded to whole pixels: with radius 25,
    /// rate (0.4, -1) gives (10, -25). z is always 0.
    /// </summary>
    public void SetSpinPoint(Vector3 rate)
    {
        if (m_sprSpinPoint == null)
        {
            return;
        }

        Vector3 spin = Vector3.zero;
        spin.x = Mathf.RoundToInt(rate.x * m_SpinBallRadius);
        spin.y = Mathf.RoundToInt(rate.y * m_SpinBallRadius);
        m_sprSpinPoint.transform.localPosition = spin;
    }

    private void OnClickFunction(GameObject go)
    {
        // Ignores clicks unless a player is bound, the ball is in the BallReady drag state and it
        // is the local turn.
        if (m_Player == null || InputManager.Instance.DragState != CommonDefine.DragStates.BallReady
            || GolfPlayerManager.Instance.IsMyTurn == false)
        {
            return;
        }

        if (go == m_btnBallSpin)
        {
            // The opening of the spin popup is sent to the network only in a multiplayer game on
            // the local turn.
            if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
            {
                GameNetworkManager.Instance.SendBallSpinPath(CAction.EBallSpinState.Open, 0);
            }

            UIPopupPanelManager.Instance.ShowBallSpinPopup(m_Player);
            if (MiniGolfAccountManager.Instance.IsMyPidCheck(m_Player.PID) && m_tutorialBall != null)
            {
                m_tutorialBall.SetActive(false);
            }
        }

        if (go == m_EquipBtnObject)
        {
            UIPopupPanelManager.Instance.ShowIngameEquipUI();
            // Opening the equip UI as the local player sets IsTutorialEquipIngame, the same flag
            // SetPlayer checks before showing the equip hint.
            if (MiniGolfAccountManager.Instance.IsMyPidCheck(m_Player.PID))
            {
	            MiniGolfAccountManager.Instance.IsTutorialEquipIngame = true;
	            if (m_tutorialEquip != null)
	            {
	                m_tutorialEquip.SetActive(false);
	            }
            }
	    }
    }

    /// <summary>
    /// Records the club; null is ignored and keeps the previous club. m_Player must already be set.
    /// While the spin tutorial is on for the local player, the ball hint shows only if this club's
    /// item allows spin.
    /// </summary>
    public void SelectClub(EquipItemInfo info, bool isFirst = false)
    {
        if (info == null)
        {
            return;
        }
        m_CurrEquipInfo = info;

        if (MiniGolfAccountManager.Instance.IsMyPidCheck(m_Player.PID) && MiniGolfAccountManager.Instance.IsTutorialSpinIngame)
        {
            if (m_tutorialBall != null)
            {
                m_tutorialBall.SetActive(EquipManager.Instance.PossibleSpinInMyEquipItem(info));
            }
        }
    }
	
	
	private void ClubChange(ReferenceTable.CRefEquip info, bool isFirst)
	{
	}
	/// <summary>
	/// Loads the club icon into _icon and picks the bottom sprite by club type; any other type
	/// keeps the old sprite, though the icon has already been replaced.
	/// </summary>
	private void SetChangeClub(ReferenceTable.CRefEquip _info, UITexture _icon, UISprite _bottom)
	{
		EquipManager.Instance.GetEquipIconTexture(_info.AssetID, _info.EquipType, ref _icon);
		switch ((CommonDefine.ClubTypes)_info.EquipType)
        {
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
		default:
			return ;
		}
	}	

	public void SetTopAlpha(float alpha)
	{
		m_PlayerEquipTop.alpha = alpha;
	}

    public void SetActiveEquipBtn(bool isActive)
	{
		if(m_EquipBtnObject != null)
		{
			m_EquipBtnObject.SetActive(isActive);
		}
	}
}
