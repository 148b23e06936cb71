/*
 * Runs the in-round HUD for a two-player mini golf match. It covers the player and equipment
 * panels, wind indicators, turn and terrain banners, stroke result banners, score popups and the
 * steal-score transfer. OnIn resets the whole display on each showing and picks what is visible
 * from the tutorial step. SetGolfPlayer must run before the turn, score and steal methods, because
 * many of them read m_Player1 and m_Player2 directly. During a turn, m_CurrPlayerPID decides which
 * panel gets club, ball and spin changes. The timer methods share the bar, label and animation
 * that the current player's panel hands over in OnPlayerTurnChange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ReferenceTable;

/// <summary>
/// OnIn is the override through which the UIPopupPanel base resets this HUD. Awake only builds
/// pools, wires buttons and records layout positions.
/// </summary>
public class PanelMiniGolfTop : UIPopupPanel
{
    /// <summary>
    /// P1 and P2 equipment panels. They get club, ball and spin updates routed by m_CurrPlayerPID,
    /// and from tutorial Step4 only the current player's panel is shown.
    /// </summary>
    [SerializeField] public PanelMinGolfTopEquip m_P1EquipPlayer	= null;
    [SerializeField] public PanelMinGolfTopEquip m_P2EquipPlayer 	= null;
	/// <summary>
	/// P1 and P2 info panels. Awake reads their score marker and position, so both must be
	/// assigned.
	/// </summary>
	[SerializeField] public PanelMinGolfTopPlayer 	m_P1PlayerInfo  = null;
	[SerializeField] public PanelMinGolfTopPlayer 	m_P2PlayerInfo  = null;

	[SerializeField] public GameObject m_TopMain 			= null;
	[SerializeField] public GameObject m_TutorialNext		= null;
	/// <summary>
	/// Objects hidden at one tutorial step and shown again at the next; see the switch in OnIn. For
	/// example, Step2 shows the step 1 objects and hides the step 2 objects.
	/// </summary>
	[SerializeField] public GameObject[] m_hideTutoStep1	= null;
	[SerializeField] public GameObject[] m_hideTutoStep2	= null;
	[SerializeField] public GameObject[] m_hideTutoStep3	= null;

	[SerializeField] public UILabel 		m_LastTurnName 	= null;
	[SerializeField] public Animation		m_GameTurn		= null;
	[SerializeField] public GameObject 		m_GameLastTurn 	= null;
	[SerializeField] public GameObject		m_GameScore		= null;

	/// <summary>
	/// m_TurnAniIntro's length sets when the intro ends, and PlayTurnOuttro waits for that moment
	/// before it plays m_TurnAniOuttro.
	/// </summary>
	[SerializeField] public AnimationClip	m_TurnAniIntro   = null;
	[SerializeField] public AnimationClip	m_TurnAniOuttro  = null;
	[SerializeField] public AnimationClip	m_LastTurnAniClip= null;
	[SerializeField] public AnimationClip 	m_TurnAniClip    = null;
	[SerializeField] public AnimationClip 	m_ScoreAniClip   = null;
	[SerializeField] public AnimationClip 	m_GameStartAniClip = null;	

	[SerializeField] public AudioClip 		m_LastTurnAudioClip 	= null;
	[SerializeField] public AudioClip 		m_TurnAudioClip 		= null;
	[SerializeField] public AudioClip 		m_HoleInOneAudioClip 	= null;
	[SerializeField] public AudioClip 		m_EagleAudioClip 		= null;
	[SerializeField] public AudioClip 		m_BirdieAudioClip 		= null;
	[SerializeField] public AudioClip 		m_ParAudioClip 			= null;
	[SerializeField] public AudioClip 		m_BoggieAudioClip 		= null;

	/// <summary>
	/// Score popup prefabs. Awake pools 20 small and 5 big copies; steal popups are created on
	/// demand by CreateStealScore. Every copy is parented under m_WealthScoreParent.
	/// </summary>
	[SerializeField] public GameObject		m_WealthScoreSmall		= null;
	[SerializeField] public GameObject		m_WealthScoreBig		= null;
	[SerializeField] public GameObject		m_WealthStealScore		= null;
	[SerializeField] public Transform		m_WealthScoreParent		= null;

	[SerializeField] public UISprite		m_sprScore				= null; 
	[SerializeField] public UISprite		m_sprScoreLine			= null; 
	[SerializeField] public UISprite		m_sprScoreSpark			= null; 

	[SerializeField] public GameObject		m_FinishObject			= null;
	[SerializeField] public AudioClip      m_FinishAudioClip = null;
    
    /// <summary>
    /// Centre wind widget. Its local position is recorded in Awake and moved by StartTopMove when
    /// the top UI slides away.
    /// </summary>
    [SerializeField] public UISprite m_CenterWind = null;
    [SerializeField] public UISprite m_CenterPrize = null;
    [SerializeField] public UISprite m_P1ScoreUI = null;
    [SerializeField] public UISprite m_P2ScoreUI = null;

    [SerializeField] public UILabel m_P1CenterStroke = null;
    [SerializeField] public UILabel m_P2CenterStroke = null;

    [SerializeField] public GameObject m_btnHome = null;
    [SerializeField] public GameObject m_btnZoomOut = null;

    /// <summary>
    /// Parent of the terrain banners that ShowStageType plays one at a time.
    /// </summary>
    [SerializeField] public GameObject m_TerrainParent = null;
    [SerializeField] public Animation m_TeeAni = null;
    [SerializeField] public Animation m_FairwayAni = null;
    [SerializeField] public Animation m_NiceOnAni = null;
    [SerializeField] public Animation m_BunkerAni = null;
    [SerializeField] public Animation m_OBAni = null;
    [SerializeField] public Animation m_WaterAni = null;

    /// <summary>
    /// Top wind indicator. TopWindAniPlay shows it after the per-turn wind banner is dismissed.
    /// </summary>
    [SerializeField] public GameObject m_WindObj = null;
    [SerializeField] public AnimationClip m_WindAniClip = null;
    [SerializeField] public UILabel m_labelWindPower = null;
    [SerializeField] public Transform m_tfWindArrow = null;
    [SerializeField] public Animation m_WindAni = null;

    /// <summary>
    /// Per-turn wind banner played in the intro, outro and item box sequences. Its arrow rotation
    /// is later copied to m_tfWindArrow.
    /// </summary>
    [SerializeField] public Animation m_TurnWindAni = null;
    [SerializeField] public AnimationClip m_TurnWindItemBoxAniClip = null;
    [SerializeField] public AnimationClip m_TurnWindIIntroAniClip = null;
    [SerializeField] public AnimationClip m_TurnWindIOutTroAniClip = null;
    [SerializeField] public UILabel m_labelTurnWindPower = null;
    [SerializeField] public Transform m_tfTurnWindArrow = null;

    [SerializeField] public GameObject m_P1Wind = null;
    [SerializeField] public GameObject m_P2Wind = null;

    [SerializeField] public AudioClip m_TerrainAudio = null;
    [SerializeField] public AudioClip m_OnGreenAudio = null;    
    [SerializeField] public AudioClip m_WindSoundClip = null;

    [SerializeField] public GameObject m_WindEffectObject = null;
    [SerializeField] public UILabel m_WindAddValue = null;

    [SerializeField] public UILabel m_RoundPreset = null;

    [SerializeField] public GameObject m_PauseBtn = null;

    [SerializeField] public PanelMiniGolfTopEmoticon m_Emoticon = null;

    [SerializeField] public UILabel m_PrizeCount = null;

    /// <summary>
    /// PlayerTurn sets this to true on an intro call; this class never sets it back to false.
    /// </summary>
    private bool	m_isTurnChangeUISet = false;
	public bool 	IsTurnChangeUISet { 
						get {return m_isTurnChangeUISet;} 
						set {m_isTurnChangeUISet = value;}
					}
	/// <summary>
	/// These start out null and are filled by reference from the current player's panel in
	/// OnPlayerTurnChange. SetTimeBarSprite and OnPlayerTurnTimeCheck then drive them, and skip
	/// each one while it is still null.
	/// </summary>
	private UISprite m_TurnTimeBar = null;
	private UILabel m_TurnTimeLabel = null;
	private Animation m_TurnTimeAni = null;

	/// <summary>
	/// Both colours use alpha 181/255, about 0.71. The base colour is black and the warning colour
	/// is red.
	/// </summary>
	private Color m_BarBaseColor = new Color(0.0f, 0.0f, 0.0f, 181f/255f);
	private Color m_BarWarningColor = new Color(255f/255f, 23f/255f, 23f/255f, 181f/255f);

	private GolfPlayer	m_Player1	= null;
	private GolfPlayer	m_Player2	= null;

	/// <summary>
	/// PID whose turn it is. PlayerTurn sets it and OnIn resets it to 0. It routes equipment
	/// changes and decides in ShowWealthScore whether a popup appears.
	/// </summary>
	private long	m_CurrPlayerPID = 0;

	/// <summary>
	/// Handle of the running StartTopMove. SetTopUIActive uses it to avoid starting a second slide
	/// and to stop one in progress.
	/// </summary>
	private IEnumerator m_TopUIMoveCorutine = null;

    private List<UIFollowMove> m_listWealthScoreSmall = new List<UIFollowMove>();
    private List<UIFollowMove> m_listWealthScoreBig = new List<UIFollowMove>();
    private List<UIFollowMove> m_listStealScore = new List<UIFollowMove>();

    /// <summary>
    /// Resting layout positions recorded once in Awake. SetTopUIActive(true) puts the widgets back
    /// to them after a slide.
    /// </summary>
    private Vector3 m_WindPos = Vector3.zero;

    private Vector3 m_P1ScorePos = Vector3.zero;
    private Vector3 m_P2ScorePos = Vector3.zero;

    private Vector3 m_P1InfoPos = Vector3.zero;
    private Vector3 m_P2InfoPos = Vector3.zero;

    /// <summary>
    /// Absolute TimeHelper.time at which the current turn intro finishes.
    /// </summary>
    private float   m_TurnIntroEndTime = 0.0f;
    /// <summary>
    /// Last whole-second value shown on the turn timer. A change in it restarts the pulse
    /// animation.
    /// </summary>
    private int     m_TimeCheck = 0;

    /// <summary>
    /// Home and TopView name an exclusive pair: showing one hides the other. All switches both
    /// buttons together; see SetVisibleBottomButton.
    /// </summary>
    public enum BottomButton
    {
        Home = 0,
        TopView,
        All,
    }

    /// <summary>
    /// Popups are pre-instantiated inactive with an identity local transform, so each sits at the
    /// parent's origin until ShowScore moves it. The pool sizes are fixed; when every entry is
    /// busy, ShowWealthScore reuses the faintest one.
    /// </summary>
    void Awake()
    {
        GameObject wealthObj = null;
        if (m_WealthScoreSmall != null)
        {
            for (int i = 0; i < 20; ++i)
            {
                wealthObj = GameObject.Instantiate(m_WealthScoreSmall) as GameObject;
                wealthObj.transform.parent = m_WealthScoreParent;
                wealthObj.transform.localPosition = Vector3.zero;
                wealthObj.transform.localRotation = Quaternion.identity;
                wealthObj.transform.localScale = Vector3.one;
                wealthObj.SetActive(false);
                // A prefab without UIFollowMove adds a null entry, and each loop over these lists
                // skips null entries.
                m_listWealthScoreSmall.Add(wealthObj.GetComponent<UIFollowMove>());
            }
        }

        if (m_WealthScoreBig != null)
        {
            for (int i = 0; i < 5; ++i)
            {
                wealthObj = GameObject.Instantiate(m_WealthScoreBig) as GameObject;
                wealthObj.transform.parent = m_WealthScoreParent;
                wealthObj.transform.localPosition = Vector3.zero;
                wealthObj.transform.localRotation = Quaternion.identity;
                wealthObj.transform.localScale = Vector3.one;
                wealthObj.SetActive(false);
                m_listWealthScoreBig.Add(wealthObj.GetComponent<UIFollowMove>());
            }
        }

        if (m_btnHome != null)
        {
            // All four buttons share OnClickFunction, which tells them apart by comparing the
            // clicked GameObject.
            UIEventListener.Get(m_btnHome).onClick = OnClickFunction;
        }

        if (m_btnZoomOut != null)
        {
            UIEventListener.Get(m_btnZoomOut).onClick = OnClickFunction;
        }

        if(null != m_PauseBtn) {
            UIEventListener.Get(m_PauseBtn).onClick = OnClickFunction;
        }

		if(m_TutorialNext != null) {
			UIEventListener.Get(m_TutorialNext).onClick = OnClickFunction;
		}

        // m_CenterWind, both player info panels and their m_ScoreMode are read without checks
        // here, so the prefab must assign them.
        m_WindPos = m_CenterWind.transform.localPosition;       
        m_P1ScorePos = m_P1PlayerInfo.m_ScoreMode.transform.localPosition;
        m_P2ScorePos = m_P2PlayerInfo.m_ScoreMode.transform.localPosition;
        m_P1InfoPos = m_P1PlayerInfo._localPosition;
        m_P2InfoPos = m_P2PlayerInfo._localPosition;
    }

    protected override void OnIn(bool isFirstCall)
    {
        // StopAllCoroutines ends any steal, slide, wind or banner-delay coroutine left from
        // before. The steal fields are cleared with it, so a later StealAllScore has no stale
        // score to hand back.
        StopAllCoroutines();
        m_StealAllScoreCoroutine = null;
        m_StealAllScorePid  = 0;
        m_StealAllScore = 0;

		// The next button is hidden first; only the Step1 and Step2 cases below turn it on again.
		if(m_TutorialNext != null) {
			m_TutorialNext.SetActive(false);
		}

        if (m_FinishObject != null)
        {
            m_FinishObject.SetActive(false);
        }
		
        if (m_WindObj != null)
        {
            m_WindObj.SetActive(false);
        }

		// Runs only when m_TopMain is assigned. Step1 hides the step 1 objects. Step2 shows them
		// and hides the step 2 set. Step3 shows step 2 and hides step 3. Any later step shows step
		// 3. Only Step3 and later activate m_TopMain here.
		if(m_TopMain != null) {
			switch(MiniGolfAccountManager.Instance.TutorialStep)
			{
			case CommonDefine.TutorialStepTypes.Step1:
				if(null != m_TutorialNext) {
					m_TutorialNext.SetActive(true);
				}
                for(int i=0;i<m_hideTutoStep1.Length;++i) {
                    m_hideTutoStep1[i].SetActive(false);
                }
                break;
            case CommonDefine.TutorialStepTypes.Step2:
                if(null != m_TutorialNext) {
                    m_TutorialNext.SetActive(true);
                }
                for(int i=0;i<m_hideTutoStep1.Length;++i) {
                    m_hideTutoStep1[i].SetActive(true);
                }
                for(int i=0;i<m_hideTutoStep2.Length;++i) {
                    m_hideTutoStep2[i].SetActive(false);
                }
				break;
			case CommonDefine.TutorialStepTypes.Step3:
				for(int i=0;i<m_hideTutoStep2.Length;++i) {
					m_hideTutoStep2[i].SetActive(true);
				}
				for(int i=0;i<m_hideTutoStep3.Length;++i) {
					m_hideTutoStep3[i].SetActive(false);
				}
				m_TopMain.SetActive(true);
				break;
			default:
                for(int i=0;i<m_hideTutoStep3.Length;++i) {
                    m_hideTutoStep3[i].SetActive(true);
                }
				m_TopMain.SetActive(true);
				break;
			}
		}

        if (m_GameScore != null)
        {
            m_GameScore.SetActive(false);
        }

		if(m_GameTurn != null) {
			m_GameTurn.gameObject.SetActive(false);
		}

        if (m_GameLastTurn != null)
        {
            m_GameLastTurn.SetActive(false);
        }

        if (m_P1PlayerInfo != null)
        {
            m_P1PlayerInfo.InitPanel();
        }

        if (m_P2PlayerInfo != null)
        {
            m_P2PlayerInfo.InitPanel();
        }

        // No player is current until PlayerTurn supplies a PID.
        m_CurrPlayerPID = 0;

        SetVisibleBottomButton(PanelMiniGolfTop.BottomButton.All, false);

        if (m_P1CenterStroke != null)
            m_P1CenterStroke.text = "0";

        if (m_P2CenterStroke != null)
            m_P2CenterStroke.text = "0";

        // InitPalyerTurn hides both equipment panels. SetTopAlpha() with its default 1 restores
        // the layout and also clears the m_TopUIMoveCorutine handle, which StopAllCoroutines above
        // left set.
        InitPalyerTurn();
        InitScore();
        InitWind();
        SetTopAlpha();
        HideStageType();

        if (m_PrizeCount != null)
        {
            // The prize label comes from the stage data of the selected round and keeps its old
            // text when no data is found.
            int roundID = RoundManager.Instance.SelectRoundID;
            ReferenceTable.CRefStage data = DataManager.Instance.GetGolfStageData(roundID);
            if(data != null)
            {
                m_PrizeCount.text = UIUtility.NumToString(data.Prize);
            }
        }

        if (m_WealthScoreParent != null)
        {
            m_WealthScoreParent.gameObject.SetActive(true);
        }
        // Every pooled popup, including steal popups added later by CreateStealScore, is hidden
        // for the new showing.
        for (int i = 0; i < m_listWealthScoreSmall.Count; ++i)
        {
            if (m_listWealthScoreSmall[i] != null)
            {
                m_listWealthScoreSmall[i].SetActive(false);
            }
        }

        for (int i = 0; i < m_listWealthScoreBig.Count; ++i)
        {
            if (m_listWealthScoreBig[i] != null)
            {
                m_listWealthScoreBig[i].SetActive(false);
            }
        }

        for (int i = 0; i < m_listStealScore.Count; ++i)
        {
            if (m_listStealScore[i] != null)
            {
                m_listStealScore[i].SetActive(false);
            }
        }

        if (m_CenterPrize != null)
            m_CenterPrize.gameObject.SetActive(true);

        if (m_P1ScoreUI != null)
            m_P1ScoreUI.gameObject.SetActive(true);

        if (m_P2ScoreUI != null)
            m_P2ScoreUI.gameObject.SetActive(true);

        if (m_Emoticon != null)
        {
            m_Emoticon.gameObject.SetActive(true);
            m_Emoticon.InitEmoticon(true);
        }
    }

	/// <summary>
	/// Single-use callback for the tutorial next button. OnClickFunction calls it once and then
	/// clears it.
	/// </summary>
	private System.Action m_NextButtonCallBack = null;
	public void ShowNextButton(){
		if(null != m_TutorialNext) {
			m_TutorialNext.SetActive(true);
		}
	}

	public void SetNextButtonCallback(System.Action clickCallBack){
		m_NextButtonCallBack = clickCallBack;
	}

    /// <summary>
    /// Routing rule: when MiniGolfAccountManager reports m_CurrPlayerPID as the local account's,
    /// m_Player1 and the P1 panel get the club. Otherwise m_Player2 and the P2 panel get it. If
    /// m_P1EquipPlayer is unassigned, the P2 branch is taken even on the local turn. The club type
    /// is a cast of the equip table's EquipType.
    /// </summary>
    public void SelectClub(EquipItemInfo info)
    {
        if (info == null)
            return;

        if (m_P1EquipPlayer != null 
            && MiniGolfAccountManager.Instance.IsMyPidCheck(m_CurrPlayerPID))
        {
            m_Player1.CurrClubType = (CommonDefine.ClubTypes)info.EquipTableInfo.EquipType;
            m_P1EquipPlayer.SelectClub(info);
        }
        else if (m_P2EquipPlayer != null)
        {
            m_Player2.CurrClubType = (CommonDefine.ClubTypes)info.EquipTableInfo.EquipType;
            m_P2EquipPlayer.SelectClub(info);
        }
    }

    /// <summary>
    /// Uses the same local-PID routing as SelectClub to update the ball icon on one equipment
    /// panel.
    /// </summary>
    public void SetChangeBall(EquipItemInfo _info)
    {
        if (m_P1EquipPlayer != null && MiniGolfAccountManager.Instance.IsMyPidCheck(m_CurrPlayerPID))
        {
            m_P1EquipPlayer.SetBallIconChange(_info);
        }
        else if (m_P2EquipPlayer != null)
        {
            m_P2EquipPlayer.SetBallIconChange(_info);
        }
    }

    /// <summary>
    /// With init set, both panels get the same spin point regardless of whose turn it is. Otherwise
    /// only the routed panel does.
    /// </summary>
    public void SetSpinPoint(Vector3 rate, bool init = false)
    {
        if (!init)
        {
            if (m_P1EquipPlayer != null && MiniGolfAccountManager.Instance.IsMyPidCheck(m_CurrPlayerPID))
            {
                m_P1EquipPlayer.SetSpinPoint(rate);
            }
            else if (m_P2EquipPlayer != null)
            {
                m_P2EquipPlayer.SetSpinPoint(rate);
            }
        }
        else
        {
            if (m_P1EquipPlayer != null)
            {
                m_P1EquipPlayer.SetSpinPoint(rate);
            }

            if (m_P2EquipPlayer != null)
            {
                m_P2EquipPlayer.SetSpinPoint(rate);
            }
        }
    }

    public void SetVisibleHomeButton(bool isVisible)
    {
        if (m_btnHome != null)
        {
            m_btnHome.SetActive(isVisible);
        }
    }

    public void SetVisibleZoomOutButton(bool isVisible)
    {
        if (m_btnZoomOut != null)
        {
            m_btnZoomOut.SetActive(isVisible);
        }
    }

    /// <summary>
    /// Returns how long the caller can wait for the banner: the length of the chosen animation's
    /// default clip. It returns 0 when the parent is missing, the state has no banner, or the clip
    /// is missing. The animation field for the chosen state must be assigned, because its clip is
    /// read directly.
    /// </summary>
    public float ShowStageType(EBallState type)
    {
        if (m_TerrainParent != null)
        {
            // HideStageType first switches every banner off, so only the one picked below is
            // visible.
            HideStageType();
            m_TerrainParent.SetActive(true);

            Animation ani = null;
            float aniTime = 0f;
            switch (type)
            {
                case EBallState.Tee:
                    ani = m_TeeAni;
                    aniTime = (m_TeeAni.clip != null) ? m_TeeAni.clip.length : 0f;
                    break;
                case EBallState.Bunker:
                    ani = m_BunkerAni;
                    aniTime = (m_BunkerAni.clip != null) ? m_BunkerAni.clip.length : 0f;
                    break;
                case EBallState.OB:
                    ani = m_OBAni;
                    aniTime = (m_OBAni.clip != null) ? m_OBAni.clip.length : 0f;
                    break;
                case EBallState.Water:
                    ani = m_WaterAni;
                    aniTime = (m_WaterAni.clip != null) ? m_WaterAni.clip.length : 0f;
                    break;
                case EBallState.FairWay:
                    ani = m_FairwayAni;
                    aniTime = (m_FairwayAni.clip != null) ? m_FairwayAni.clip.length : 0f;
                    break;
                case EBallState.Green:
                    ani = m_NiceOnAni;
                    aniTime = (m_NiceOnAni.clip != null) ? m_NiceOnAni.clip.length : 0f;
                    // Green plays the on-green sound here and, further down, the shared terrain
                    // sound as well.
                    AudioManager.Instance.PlayAudioClip(m_OnGreenAudio, AudioType.Effect);
                        break;
                default:
                    return 0f;
            }

            if (ani == null || aniTime <= 0f)
                return 0f;

            ani.gameObject.SetActive(true);
           
            // Stop before Play makes a banner that is still running restart from its first frame.
            ani.Stop();
            ani.Play();

            AudioManager.Instance.PlayAudioClip(m_TerrainAudio, AudioType.Effect);

            return aniTime;
        }

        return 0f;
    }

    /// <summary>
    /// Deactivates the terrain parent and every individual terrain banner.
    /// </summary>
    public void HideStageType()
    {
        if (m_TerrainParent != null)
        {
            m_TerrainParent.SetActive(false);
        }

        if (m_FairwayAni != null)
        {
            m_FairwayAni.gameObject.SetActive(false);
        }

        if (m_NiceOnAni != null)
        {
            m_NiceOnAni.gameObject.SetActive(false);
        }

        if (m_BunkerAni != null)
        {
            m_BunkerAni.gameObject.SetActive(false);
        }

        if (m_OBAni != null)
        {
            m_OBAni.gameObject.SetActive(false);
        }

        if (m_WaterAni != null)
        {
            m_WaterAni.gameObject.SetActive(false);
        }

        if (m_TeeAni != null)
        {
            m_TeeAni.gameObject.SetActive(false);
        }
    }

    public void SetVisibleTurnWind(bool isVisible)
    {
        if (m_TurnWindAni != null)
        {
            m_TurnWindAni.gameObject.SetActive(isVisible);
        }
    }

    /// <summary>
    /// The banner is made visible first, because SetWindItemBoxCoroutine waits until the turn wind
    /// object is active.
    /// </summary>
    public void SetWind(float power, Vector3 dir, bool isItemBox = false)
    {
        SetVisibleTurnWind(true);
        SetTurnWind(power, dir);
        StartCoroutine(SetWindItemBoxCoroutine(power, dir));
    }

    /// <summary>
    /// add is a percentage cut to the shown wind. For example, WindPower 5.0 with add 20 gives 5 -
    /// 5 * 0.2 = 4.0, shown as "4.0" in yellow. With add 0 or less, the label goes back to white
    /// raw power only when m_WindEffectObject is active, and that object is read without a check.
    /// </summary>
    public void SetWindSkillAddValue(int add)
    {
        if (add > 0)
        {
            if (m_labelWindPower != null)
            {
                m_labelWindPower.text = (GolfBallController.Instance.WindPower - (GolfBallController.Instance.WindPower * (add * 0.01f))).ToString("F1");
                m_labelWindPower.color = new Color(1f,1f,0f);
            }
        }
        else
        {
            if (m_WindEffectObject.activeSelf)
            {
                m_WindEffectObject.SetActive(false);
                if (m_labelWindPower != null)
                {
                    m_labelWindPower.color = new Color(1f, 1f, 1f);
                    m_labelWindPower.text = GolfBallController.Instance.WindPower.ToString("F1");
                }
                    
            }
        }
    }

    /// <summary>
    /// Checks each frame until the turn wind banner is active. It then plays the wind sound and
    /// pauses the ball controller. Next it plays the item box clip to the end, hands the wind to
    /// the top indicator and plays its clip. ItemBoxReset is called last. OnIn's StopAllCoroutines
    /// cuts the sequence short at whichever step it has reached.
    /// </summary>
    private IEnumerator SetWindItemBoxCoroutine(float power, Vector3 dir)
    {        
        while (!m_TurnWindAni.gameObject.activeSelf)
        {
            yield return null;
        }

        if (m_WindSoundClip != null)
        {
            AudioManager.Instance.PlayAudioClip(m_WindSoundClip, AudioType.Effect);
        }

        GolfBallController.Instance.Pause();

        if (m_TurnWindAni != null)
        {
            // The item box clip field is read without a check and must be assigned.
            yield return StartCoroutine(Utility.AnimationPlay(m_TurnWindAni, m_TurnWindItemBoxAniClip.name, null));
        }

        TopWindAniPlay();
        if (m_WindAni != null && m_WindAniClip != null)
        {
            yield return StartCoroutine(Utility.AnimationPlay(m_WindAni, m_WindAniClip.name, null));
        }

        GolfBallController.Instance.ItemBoxReset();
    }

    /// <summary>
    /// Compares the camera's forward direction and the wind direction, each with y zeroed, so the
    /// angle is measured in the horizontal plane. The negated angle goes on the z axis of the UI
    /// arrow; for example, an angle of 90 gives a z rotation of -90.
    /// </summary>
    private void SetTurnWind(float power, Vector3 dir)
    {
        if (m_tfTurnWindArrow != null)
        {
            // The vector named eulerAngle holds a direction here; it is reused below as a rotation
            // only after its components are overwritten.
            Vector3 eulerAngle = Camera.main.transform.forward;
            eulerAngle.y = 0f;
            dir.y = 0f;
            float angle = Utility.CalculateAngle(eulerAngle,dir);

            eulerAngle.x = 0f;
            eulerAngle.y = 0f;
            eulerAngle.z = -angle;

            m_tfTurnWindArrow.eulerAngles = eulerAngle;
        }

        if (m_labelTurnWindPower != null)
        {
            // The power is shown with one decimal, so 3.456 becomes "3.5".
            m_labelTurnWindPower.text = power.ToString("F1");
        }
        
    }

    /// <summary>
    /// Moves the wind display from the turn banner to the top indicator. It shows m_WindObj, hides
    /// the banner, and copies the power and the arrow rotation. Because the rotation is copied from
    /// m_tfTurnWindArrow, SetTurnWind must already have set that arrow. Last, the current player's
    /// ball wind skill reduces the shown value.
    /// </summary>
    private void TopWindAniPlay()
    {
        if (m_WindObj != null)
        {
            if (m_WindObj.activeSelf == false)
            {
                m_WindObj.SetActive(true);
            }
        }
        SetVisibleTurnWind(false);
        if (m_labelWindPower != null)
        {
            m_labelWindPower.text = GolfBallController.Instance.WindPower.ToString("F1");
        }

        if (m_tfWindArrow != null)
        {
            m_tfWindArrow.eulerAngles = m_tfTurnWindArrow.eulerAngles;
        }
        
        GolfBall ball = GolfBallController.Instance.GetGolfBall(GolfPlayerManager.Instance.GetCurrentPlayerPID());

        if (ball != null)
        {
            SetWindSkillAddValue(ball.BallSkillWindValue);
        }
            
    }

    /// <summary>
    /// Shows the round preset index as "Hole N".
    /// </summary>
    public void SetRoundPreset()
    {
        if (m_RoundPreset != null)
        {            
            m_RoundPreset.text = string.Format("Hole {0}", RoundManager.Instance.RoundPresetIndex);
        }
    }

    /// <summary>
    /// Must run before the turn, score and steal methods, which read both players and panels
    /// directly. The emoticon needs both players to be non-null.
    /// </summary>
    public void SetGolfPlayer(GolfPlayer p1, GolfPlayer p2)
    {
        m_Player1 = p1;
        m_Player2 = p2;

        if (m_P1PlayerInfo != null)
        {
            m_P1PlayerInfo.SetGolfPlayer(m_Player1);
        }

        if (m_P2PlayerInfo != null)
        {
            m_P2PlayerInfo.SetGolfPlayer(m_Player2);
        }

        if (m_P1EquipPlayer != null)
        {
            m_P1EquipPlayer.SetPlayer(p1);
        }

        if (m_P2EquipPlayer != null)
        {
            m_P2EquipPlayer.SetPlayer(p2);
        }
        
	if(m_Emoticon != null) {
	    m_Emoticon.SetPlayerID(m_Player1.PID, m_Player2.PID);
	}
    }

	/// <summary>
	/// Does nothing until both players are set. A PID that matches neither player is ignored.
	/// </summary>
	public void SetUISkillCount(long pid, CommonDefine.eSkillType _type,bool _isResult ){
		if(m_Player1 == null  || m_Player2 == null){
			return;
		}
		if(m_Player1.PID == pid){
			m_P1EquipPlayer.SetSkillCount(_type,_isResult);
		}else if(m_Player2.PID == pid){
			m_P2EquipPlayer.SetSkillCount(_type,_isResult);
		}
	}

    /// <summary>
    /// The PID is stored and the HUD restored to full opacity even when the PID matches neither
    /// player. In that case the method returns before any panel is updated.
    /// </summary>
    public void PlayerTurn(long curr_pid, bool isIntro)
	{
        m_CurrPlayerPID = curr_pid;

        PanelMinGolfTopPlayer player = null;
        SetTopAlpha();
        if (isIntro)
        {
            // On an intro for the local turn, only one bottom button appears. It is the zoom-out
            // (TopView) button when the camera is not in drag mode, and Home when it is.
            if (GolfPlayerManager.Instance.IsMyTurn)
            {
                if (GolfFollowCamera.Instance.IsDragCamera == false)
                {
                    SetVisibleBottomButton(PanelMiniGolfTop.BottomButton.TopView, true);
                }
                else
                {
                    SetVisibleBottomButton(PanelMiniGolfTop.BottomButton.Home, true);
                }
            }
            IsTurnChangeUISet = true;
        }

        if (m_Player1 != null && m_Player1.PID == curr_pid && m_P1PlayerInfo != null)
        {
            player = m_P1PlayerInfo;
        }
        else if (m_Player2 != null && m_Player2.PID == curr_pid && m_P2PlayerInfo != null)
        {
            player = m_P2PlayerInfo;
        }
        else
        {
            return;
        }

        player.PlayerTurn(curr_pid, isIntro);
	}

    /// <summary>
    /// true puts the layout back: saved score, wind and info positions, any slide stopped, and the
    /// P1 equip button enabled. false hides the prize, starts one slide, disables the P1 equip
    /// button and lifts both info panels 500 units up. Both info panels and m_P1EquipPlayer are
    /// required.
    /// </summary>
    public void SetTopUIActive(bool _isActive)
    {
        if (_isActive)
        {
            if (m_CenterPrize != null)
                m_CenterPrize.gameObject.SetActive(true);

            m_P1PlayerInfo.SetScoreMove(m_P1ScorePos);
            m_P2PlayerInfo.SetScoreMove(m_P2ScorePos);

            if (m_CenterWind != null)
                m_CenterWind.transform.localPosition = m_WindPos;

            if (m_TopUIMoveCorutine != null)
            {
                StopCoroutine(m_TopUIMoveCorutine);
                m_TopUIMoveCorutine = null;
            }
            m_P1EquipPlayer.SetActiveEquipBtn(true);
            m_P1PlayerInfo._localPosition = m_P1InfoPos;
            m_P2PlayerInfo._localPosition = m_P2InfoPos;
        }
        else
        {
            if (m_CenterPrize != null)
                m_CenterPrize.gameObject.SetActive(false);

            // A slide already running is left alone rather than restarted.
            if (m_TopUIMoveCorutine == null)
            {
                m_TopUIMoveCorutine = StartTopMove();
                StartCoroutine(m_TopUIMoveCorutine);
            }
            m_P1EquipPlayer.SetActiveEquipBtn(false);
            m_P1PlayerInfo._localPosition = m_P1InfoPos + new Vector3(0f,500f,0f);
            m_P2PlayerInfo._localPosition = m_P2InfoPos + new Vector3(0f,500f,0f);
        }
    }

    /// <summary>
    /// Slides the score markers and the wind widget upward for about 0.1 s of unscaled time, so it
    /// still runs when timeScale is 0. The speed is distance over duration: 95 / 0.1 = 950 units/s
    /// for the scores and 35 / 0.1 = 350 for the wind. At 60 fps each frame moves a score marker
    /// about 15.8 units, over roughly six frames.
    /// </summary>
    IEnumerator StartTopMove()
    {
        float Anitime = 0.1f;

        float p1posY = 95f / Anitime;
        float p2posY = 95f / Anitime;
        float windPosY = 35f / Anitime;

        Vector3 p1pos = m_P1ScorePos;
        Vector3 p2pos = m_P2ScorePos;
        Vector3 windPos = m_WindPos;

        while (Anitime > 0f)
        {
            p1pos.y += p1posY * Time.unscaledDeltaTime;
            p2pos.y += p2posY * Time.unscaledDeltaTime;
            windPos.y += windPosY * Time.unscaledDeltaTime;

            m_P1PlayerInfo.SetScoreMove(p1pos);
            m_P2PlayerInfo.SetScoreMove(p2pos);

            if (m_CenterWind != null)
                m_CenterWind.transform.localPosition = windPos;

            Anitime -= Time.unscaledDeltaTime;
            yield return null;
        }

        // After the glide, y snaps to fixed values: -34 for both score markers and -85 for the
        // wind. The x and z values come from the saved positions, so the end layout does not
        // depend on frame timing.
        p1pos.y = -34f;
        p2pos.y = -34f;
        windPos.y = -85f;
        m_P1PlayerInfo.SetScoreMove(p1pos);
        m_P2PlayerInfo.SetScoreMove(p2pos);

        if (m_CenterWind != null)
            m_CenterWind.transform.localPosition = windPos;

        // Clears the handle so SetTopUIActive(false) can start a new slide later.
        m_TopUIMoveCorutine = null;
    }

    /// <summary>
    /// Only exact values do anything. 1 restores the layout, and 0.3 (matched only by the literal
    /// 0.3f) starts the slide without touching widget alpha. 0 and 1 are applied as widget alpha; 0
    /// hides the widgets without sliding them. Any other value changes nothing.
    /// </summary>
    public void SetTopAlpha(float alpha = 1f)
    {
        if (alpha == 1f)
            SetTopUIActive(true);

        if(alpha == 0.3f)
            SetTopUIActive(false);

        if (alpha == 0f || alpha == 1f)
        {
            if (m_CenterWind != null)
                m_CenterWind.alpha = alpha;

            if (m_P1PlayerInfo != null)
                m_P1PlayerInfo.SetTopAlpha(alpha);

            if (m_P2PlayerInfo != null)
                m_P2PlayerInfo.SetTopAlpha(alpha);

            if (m_P1EquipPlayer != null)
                m_P1EquipPlayer.SetTopAlpha(alpha);

            if (m_P2EquipPlayer != null)
                m_P2EquipPlayer.SetTopAlpha(alpha);

            if (m_CenterPrize != null)
                m_CenterPrize.alpha = alpha;

            if (m_P1ScoreUI != null)
                m_P1ScoreUI.alpha = alpha;

            if (m_P2ScoreUI != null)
                m_P2ScoreUI.alpha = alpha;
        }
	}

	/// <summary>
	/// Hides the time limit display on both panels, whoever's turn it was.
	/// </summary>
	public void OnPlayerTurnEnd(){
        if (m_P1PlayerInfo != null)
        {
            m_P1PlayerInfo.DisableTimeLimitObject();
        }

        if (m_P2PlayerInfo != null)
        {
            m_P2PlayerInfo.DisableTimeLimitObject();
        }
	}

	/// <summary>
	/// The current player's panel hands its timer bar, label and animation to the shared fields by
	/// reference, and the other panel's timer is hidden. If m_CurrPlayerPID matches neither player,
	/// the fields keep the previous panel's references.
	/// </summary>
	public void OnPlayerTurnChange(){
        if (m_Player1 != null && m_Player1.PID == m_CurrPlayerPID)
        {
            if (m_P1PlayerInfo != null)
            {
                m_P1PlayerInfo.OnPlayerTurnChange(ref m_TurnTimeBar, ref m_TurnTimeLabel,ref m_TurnTimeAni);
            }

            if (m_P2PlayerInfo != null)
            {
                m_P2PlayerInfo.DisableTimeLimitObject();
            }
        }
        else if (m_Player2 != null && m_Player2.PID == m_CurrPlayerPID)
        {
            if (m_P2PlayerInfo != null)
            {
                m_P2PlayerInfo.OnPlayerTurnChange(ref m_TurnTimeBar, ref m_TurnTimeLabel,ref m_TurnTimeAni);
            }

            if (m_P1PlayerInfo != null)
            {
                m_P1PlayerInfo.DisableTimeLimitObject();
            }
        }

        // A new turn always starts with the bar in the base colour; SetTimeBarSprite switches it
        // to warning red.
        if (m_TurnTimeBar != null)
        {
            m_TurnTimeBar.color = m_BarBaseColor;
        }
	}

	/// <summary>
	/// Enters warning mode: red bar, visible seconds label and one pulse. m_TimeCheck is seeded
	/// from the same value OnPlayerTurnTimeCheck uses as the fill amount, truncated to an int.
	/// </summary>
	public void SetTimeBarSprite(){
		if(m_TurnTimeBar != null) {
			m_TurnTimeBar.color = m_BarWarningColor;
		}
		m_TimeCheck = (int)GolfPlayerManager.Instance.PlayerTurnTimeCheck;

		if(m_TurnTimeLabel != null) {
			m_TurnTimeLabel.gameObject.SetActive(true);
			m_TurnTimeLabel.text = m_TimeCheck.ToString();
		}
		if(m_TurnTimeAni != null) {
			m_TurnTimeAni.Stop();
			m_TurnTimeAni.Play();
		}
	}

	/// <summary>
	/// Updates the bar fill on every call. The seconds label is updated only after SetTimeBarSprite
	/// has shown it. The remaining time is truncated, so 4.7 shows "4", and the pulse restarts only
	/// when that whole number changes, about once per second.
	/// </summary>
	public void OnPlayerTurnTimeCheck(){
        if (m_TurnTimeBar != null)
        {
            m_TurnTimeBar.fillAmount = GolfPlayerManager.Instance.PlayerTurnTimeCheck;
        }
        if (m_TurnTimeLabel != null && m_TurnTimeLabel.gameObject.activeSelf)
        {
            int time = (int)GolfPlayerManager.Instance.PlayerRemainTime;
            m_TurnTimeLabel.text = time.ToString();
            if (time != m_TimeCheck)
            {
                m_TimeCheck = time;
                if (m_TurnTimeAni != null)
                {
                    m_TurnTimeAni.Stop();
                    m_TurnTimeAni.Play();
                }
            }
        }

	}

    /// <summary>
    /// Hides the timer on the panel of the given player; _player must not be null.
    /// </summary>
    public void SetDragTimeEnd(GolfPlayer _player)
    {
        if (m_Player1 != null && m_Player1.PID == _player.PID)
        {
            if (m_P1PlayerInfo != null)
            {
                m_P1PlayerInfo.DisableTimeLimitObject();
            }
        }
        else if (m_Player2 != null && m_Player2.PID == _player.PID)
        {
            if (m_P2PlayerInfo != null)
            {
                m_P2PlayerInfo.DisableTimeLimitObject();
            }
        }
    }    


    /// <summary>
    /// currTurn counts strokes by both players in turn. Its parity, cast to PlayerTurn, picks the
    /// player, and currTurn / 2 + 1 is that player's stroke number. For example, currTurn 5 gives
    /// parity 1 and stroke 3. From Step2, a random wind is rolled and shown on the turn banner.
    /// </summary>
    public void PlayTunrIntro(int currTurn)
    {
        CommonDefine.PlayerTurn CurrTurn = (CommonDefine.PlayerTurn)(currTurn % 2);

		CommonDefine.TutorialStepTypes tempType = MiniGolfAccountManager.Instance.TutorialStep;
        
        if (tempType >= CommonDefine.TutorialStepTypes.Step2)
        {
            GolfBallController.Instance.SetRandomWind(CurrTurn == CommonDefine.PlayerTurn.Player1);
            SetTurnWind(GolfBallController.Instance.WindPower, GolfBallController.Instance.WindDir);
            SetVisibleTurnWind(true);
        }        

        GolfPlayer player = GolfPlayerManager.Instance.GetPlayer(CurrTurn);
        int CurrentScore = currTurn / 2 + 1;
        bool isMyTurn = MiniGolfAccountManager.Instance.IsMyPidCheck(player.PID);

        SetVisibleBottomButton(BottomButton.All, false);

        if (m_Player1.PID == player.PID)
        {
			// Equipment panels switch with the turn only from tutorial Step4; earlier steps keep
			// them as OnIn left them.
			if(MiniGolfAccountManager.Instance.TutorialStep >= CommonDefine.TutorialStepTypes.Step4) {
				m_P1EquipPlayer.SetActive(true);
				m_P2EquipPlayer.SetActive(false);
			}

            if (m_P1CenterStroke != null)
                m_P1CenterStroke.text = string.Format("{0}", CurrentScore);

            if (m_P1Wind != null)
            {
                m_P1Wind.gameObject.SetActive(true);
            }

            if (m_P2Wind != null)
            {
                m_P2Wind.gameObject.SetActive(false);
            }
        }
        else
        {
            if (m_P1Wind != null)
            {
                m_P1Wind.gameObject.SetActive(false);
            }

            if (m_P2Wind != null)
            {
                m_P2Wind.gameObject.SetActive(true);
            }

			if(MiniGolfAccountManager.Instance.TutorialStep >= CommonDefine.TutorialStepTypes.Step4) {
				m_P1EquipPlayer.SetActive(false);
				m_P2EquipPlayer.SetActive(true);
			}

            if (m_P2CenterStroke != null)
                m_P2CenterStroke.text = string.Format("{0}", CurrentScore);
        }

        // On the last round the last-turn banner replaces both turn markers. Its text is "Your"
        // for the local player in a multiplayer game and "Name's" otherwise, in that player's name
        // colour. The BGM pitch is raised to 1.1.
        if (GolfPlayerManager.Instance.IsLastRound)
        {
            if (m_GameLastTurn != null)
                m_GameLastTurn.SetActive(true);

            m_GameTurn.gameObject.SetActive(true);

            m_P1PlayerInfo.TurnObjectActive(false);
            m_P2PlayerInfo.TurnObjectActive(false);

            if (m_LastTurnName != null)
            {
                if (GolfPlayerManager.Instance.IsMultiGame())
                {
                    if (isMyTurn)
                        m_LastTurnName.text = "Your";
                    else
                        m_LastTurnName.text = string.Format("{0}'s", player.Name);
                }
                else
                {
                    m_LastTurnName.text = string.Format("{0}'s", player.Name);
                }

                if (CurrTurn == CommonDefine.PlayerTurn.Player1)
                {
                    if (m_P1PlayerInfo != null)
                        m_LastTurnName.color = m_P1PlayerInfo.GetNameColor();
                }
                else
                {
                    if (m_P2PlayerInfo != null)
                        m_LastTurnName.color = m_P2PlayerInfo.GetNameColor();
                }
            }
            AudioManager.Instance.PlayAudioClip(m_LastTurnAudioClip, AudioType.Effect);
            AudioManager.Instance.BGMPitch(1.1f);
        }
        else
        {
            if (m_GameLastTurn != null)
                m_GameLastTurn.SetActive(false);

            m_GameTurn.gameObject.SetActive(true);

            // The first-turn marker is set from IsFirst on a player's first stroke and cleared on
            // the second stroke if it was set.
            if (CurrentScore == 1)
            {
                if (m_Player1.PID == player.PID)
                    m_P1PlayerInfo.SetActiveFirstTure(m_Player1.IsFirst);
                else if (m_Player2.PID == player.PID)
                    m_P2PlayerInfo.SetActiveFirstTure(m_Player2.IsFirst);
            }
            else if (CurrentScore == 2)
            {
                if (m_Player1.PID == player.PID && m_Player1.IsFirst == true)
                    m_P1PlayerInfo.SetActiveFirstTure(false);
                else if (m_Player2.PID == player.PID && m_Player2.IsFirst == true)
                    m_P2PlayerInfo.SetActiveFirstTure(false);
            }

            if (m_Player1.PID == player.PID)
            {
                m_P1PlayerInfo.TurnObjectActive(true);
                m_P2PlayerInfo.TurnObjectActive(false);
            }
            else
            {
                m_P1PlayerInfo.TurnObjectActive(false);
                m_P2PlayerInfo.TurnObjectActive(true);
            }

            AudioManager.Instance.PlayAudioClip(m_TurnAudioClip, AudioType.Effect);
        }

        // m_GameTurn, m_TurnAniIntro, m_TurnWindAni and its intro clip are used without checks and
        // must be assigned.
        m_GameTurn.Stop();
        m_GameTurn.Play(m_TurnAniIntro.name);
        // Records when the intro ends; PlayTurnOuttro waits for that time.
        m_TurnIntroEndTime = TimeHelper.time + m_TurnAniIntro.length;

        m_TurnWindAni.Stop();
        m_TurnWindAni.Play(m_TurnWindIIntroAniClip.name);
        // The top wind is hidden during the intro; the outro coroutine or the item box sequence
        // brings it back through TopWindAniPlay.
        if (m_WindObj != null)
        {
            m_WindObj.SetActive(false);
        }
    }
    /// <summary>
    /// Returns the remaining intro time plus the outro clip length. For example, intro end 10.0,
    /// now 9.4 and outro 0.8 give a 0.6 s wait and a return of 1.4. When the intro is already over,
    /// it returns just the outro length. The wind outro in the coroutine is not part of this value.
    /// </summary>
    public float PlayTurnOuttro() 
	{
        float ret = 0f;

        if (TimeHelper.time < m_TurnIntroEndTime)
        {
            ret = m_TurnIntroEndTime - TimeHelper.time;
        }

        StartCoroutine(PlayTurnOuttroCoroutine(ret));
        ret += m_TurnAniOuttro.length;

        return ret;
	}

    /// <summary>
    /// From Step2 the wind banner outro also plays, and once its length has passed, the wind moves
    /// to the top indicator.
    /// </summary>
    private IEnumerator PlayTurnOuttroCoroutine(float remainTime)
    {
        if (remainTime > 0f)
            yield return new WaitForSeconds(remainTime);
        
        m_GameTurn.Stop();
        m_GameTurn.Play(m_TurnAniOuttro.name);

        if (MiniGolfAccountManager.Instance.TutorialStep >= CommonDefine.TutorialStepTypes.Step2)
        {
            
            m_TurnWindAni.Stop();
            m_TurnWindAni.Play(m_TurnWindIOutTroAniClip.name);
            yield return new WaitForSeconds(m_TurnWindIOutTroAniClip.length);

            TopWindAniPlay();
        }
    }

    /// <summary>
    /// Returns how long the result banner stays: the score clip length, or 1 s without a clip. It
    /// also returns 1 when m_GameScore is missing, and the sound is still played then. The banner
    /// is hidden again after that delay. All three score sprites must be assigned once m_sprScore
    /// is.
    /// </summary>
    public float PlayResult(GolfPlayer curr)
    {
        if (curr == null)
            return 0f;

        AudioClip clip = null;
        float waitTime = 1f;

        if (m_GameScore != null)
        {
            if (m_sprScore != null)
            {
                switch (curr.GetPointTable())
                {                    
                    // Higher sprite numbers mean better results. The rare results share sprite set
                    // 8 and the eagle sound. Double and triple bogey have their own text but reuse
                    // the bogey line, decoration and sound. Unlisted results fall to set 1.
                    case CommonDefine.PointTable.HoleInOne:
                        m_sprScore.spriteName = "ResultText9";
                        m_sprScoreLine.spriteName = "ResultTextLine9";
                        m_sprScoreSpark.spriteName = "ResultTextDeco9";
                        clip = m_HoleInOneAudioClip;
                        break;
                    case CommonDefine.PointTable.Albatros:
                    case CommonDefine.PointTable.Condor:
                    case CommonDefine.PointTable.Ostrich:
                    case CommonDefine.PointTable.Pnenix:
                        m_sprScore.spriteName = "ResultText8";
                        m_sprScoreLine.spriteName = "ResultTextLine8";
                        m_sprScoreSpark.spriteName = "ResultTextDeco8";
                        clip = m_EagleAudioClip;
                        break;
                    case CommonDefine.PointTable.Eagle:
                        m_sprScore.spriteName = "ResultText7";
                        m_sprScoreLine.spriteName = "ResultTextLine7";
                        m_sprScoreSpark.spriteName = "ResultTextDeco7";
                        clip = m_EagleAudioClip;
                        break;
                    case CommonDefine.PointTable.Birdie:
                        m_sprScore.spriteName = "ResultText6";
                        m_sprScoreLine.spriteName = "ResultTextLine6";
                        m_sprScoreSpark.spriteName = "ResultTextDeco6";
                        clip = m_BirdieAudioClip;
                        break;
                    case CommonDefine.PointTable.Par:
                        m_sprScore.spriteName = "ResultText5";
                        m_sprScoreLine.spriteName = "ResultTextLine5";
                        m_sprScoreSpark.spriteName = "ResultTextDeco5";
                        clip = m_ParAudioClip;
                        break;
                    case CommonDefine.PointTable.Bogey:
                        m_sprScore.spriteName = "ResultText4";
                        m_sprScoreLine.spriteName = "ResultTextLine4";
                        m_sprScoreSpark.spriteName = "ResultTextDeco4";
                        clip = m_BoggieAudioClip;
                        break;
                    case CommonDefine.PointTable.DoubleBogey:
                        m_sprScore.spriteName = "ResultText3";
                        m_sprScoreLine.spriteName = "ResultTextLine4";
                        m_sprScoreSpark.spriteName = "ResultTextDeco4";
                        clip = m_BoggieAudioClip;
                        break;
                    case CommonDefine.PointTable.TripleBogey:
                        m_sprScore.spriteName = "ResultText2";
                        m_sprScoreLine.spriteName = "ResultTextLine4";
                        m_sprScoreSpark.spriteName = "ResultTextDeco4";
                        clip = m_BoggieAudioClip;
                        break;
                    default:
                        m_sprScore.spriteName = "ResultText1";
                        m_sprScoreLine.spriteName = "ResultTextLine1";
                        m_sprScoreSpark.spriteName = "ResultTextDeco1";
                        clip = m_BoggieAudioClip;
                        break;
                }
                // MakePixelPerfect resizes the text sprite to the native size of the newly
                // assigned sprite.
                m_sprScore.MakePixelPerfect();
            }

            m_GameScore.SetActive(true);
            waitTime = (m_ScoreAniClip == null) ? 1f : m_ScoreAniClip.length;

            StartCoroutine(DelayCoroutine(m_GameScore, waitTime));
        }

        AudioManager.Instance.PlayAudioClip(clip, AudioType.Effect);
        

        return waitTime;
    }

    /// <summary>
    /// Nothing happens without m_FinishObject, and then CloseGameFinish is not scheduled either.
    /// Invoke finds CloseGameFinish by its name string, so renaming that method stops the scheduled
    /// close.
    /// </summary>
    public void OnGameFinish(float closeTime, bool isLeftStage)
    {       
        if (m_FinishObject != null)
        {            
            m_FinishObject.SetActive(true);

			// Tutorial steps up to Step3 report completion as soon as the finish banner shows.
			if(MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step3) {
				PrefabManager.Instance.panelInGameUI.CompleteTutorial();
			}

			AudioManager.Instance.PlayAudioClip(m_FinishAudioClip, AudioType.Effect);
            Invoke("CloseGameFinish", closeTime);
        }
    }

    public void HideFinshObject()
    {
        if (m_FinishObject != null)
        {
            m_FinishObject.SetActive(false);
        }
    }

    /// <summary>
    /// In tutorial steps up to Step3 the finish banner stays and the next button appears; the
    /// callback is set elsewhere through SetNextButtonCallback. Otherwise it ends the ball game and
    /// switches to the result phase.
    /// </summary>
    public void CloseGameFinish()
    {
		if(MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step3) {
			ShowNextButton();
		}else{
			m_FinishObject.SetActive(false);
			GolfBallController.Instance.GameEnd();

			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolfResult);
		}
    }

    /// <summary>
    /// Only jewel and pin pickups are handled. A pickup for a player other than the current one
    /// only animates that player's score, with no popup.
    /// </summary>
    public void ShowWealthScore(WealthBase wealth, Transform target, long pid)
    {
        if (wealth == null)
            return;

        if (wealth.m_WealthType == CommonDefine.WealthTypes.Jewel
            || wealth.m_WealthType == CommonDefine.WealthTypes.Pin)
        {
            if (m_CurrPlayerPID != pid)
            {
                ShowScoreAni(pid);
                return;
            }

            UIFollowMove wealthScore = null;
            if (wealth.m_WealthSizeType == CommonDefine.WealthSizeTypes.Big)
            {
                // The sentinel 9999 is above any alpha. The first inactive popup wins; if none is
                // free, the active one with the lowest Alpha is reused. For example, big popups at
                // 0.9, 0.4, 0.7, 1 and 0.2 reuse the 0.2 one.
                float alpha = 9999f;
                for (int i = 0; i < m_listWealthScoreBig.Count; ++i)
                {
                    if (m_listWealthScoreBig[i] == null)
                        continue;

                    if (m_listWealthScoreBig[i].gameObject.activeSelf == false)
                    {
                        wealthScore = m_listWealthScoreBig[i];
                        break;
                    }
                    else
                    {
                        if (alpha > m_listWealthScoreBig[i].Alpha)
                        {
                            alpha = m_listWealthScoreBig[i].Alpha;
                            wealthScore = m_listWealthScoreBig[i];
                        }
                    }
                }
            }
            else
            {
                float alpha = 9999f;
                for (int i = 0; i < m_listWealthScoreSmall.Count; ++i)
                {
                    if (m_listWealthScoreSmall[i] == null)
                        continue;

                    if (m_listWealthScoreSmall[i].gameObject.activeSelf == false)
                    {
                        wealthScore = m_listWealthScoreSmall[i];
                        break;
                    }
                    else
                    {
                        if (alpha > m_listWealthScoreSmall[i].Alpha)
                        {
                            alpha = m_listWealthScoreSmall[i].Alpha;
                            wealthScore = m_listWealthScoreSmall[i];
                        }
                    }
                }
            }

            // If the pool holds only null entries, neither the popup nor the score animation is
            // shown.
            if (wealthScore != null)
            {
                ShowScoreAni(pid);
                wealthScore.ShowScore(wealth.m_Point.ToString(), target, wealth.m_TopColor, wealth.m_BottomColor);
            }
        }
    }

    /// <summary>
    /// Steal-all state: the running coroutine, the points not yet handed to the opponent, and the
    /// PID of the player being drained.
    /// </summary>
    private IEnumerator m_StealAllScoreCoroutine = null;
    private int m_StealAllScore = 0;
    private long m_StealAllScorePid = 0;

    /// <summary>
    /// A new steal cancels one still running. The points not yet moved by the old run are added
    /// back to the victim of the old run.
    /// </summary>
    public void StealAllScore(long pid)
    {
        // The refund always goes into SmallJewelScore, whatever the old small/big split was. Any
        // PID other than m_Player1's counts as m_Player2.
        if (m_StealAllScoreCoroutine != null)
        {
            StopCoroutine(m_StealAllScoreCoroutine);
            m_StealAllScoreCoroutine = null;

            if (m_StealAllScorePid > 0 && m_StealAllScore > 0)
            {
                
                if (m_Player1.PID == m_StealAllScorePid)
                {
                    m_Player1.SmallJewelScore += m_StealAllScore;
                    m_P1PlayerInfo.SetVisibleStealAllScoreEffect(false);
                }
                else
                {
                    m_Player2.SmallJewelScore += m_StealAllScore;
                    m_P2PlayerInfo.SetVisibleStealAllScoreEffect(false);
                }
            }
        }

        // pid is the player who loses the score; the coroutine gives it to the other player.
        m_StealAllScorePid = pid;
        m_StealAllScore = 0;
        m_StealAllScoreCoroutine = StealAllScoreCoroutine();
        StartCoroutine(m_StealAllScoreCoroutine);
    }

    /// <summary>
    /// Drains the victim's total jewel score at once. It waits 40% of the effect time, then pays
    /// the opponent in 0.2 s ticks over the remaining 60%. Example: effect 2.0 s and score 103 give
    /// a 0.8 s wait, count round(1.2 / 0.2) = 6 and tick 103 / 6 = 17, which is 102 over six ticks
    /// plus 1 left over. Realtime waits keep it independent of timeScale.
    /// </summary>
    private IEnumerator StealAllScoreCoroutine()
    {
        GolfPlayer player = null;
        GolfPlayer taget_player = null;

        PanelMinGolfTopPlayer tPlayer = null;
        PanelMinGolfTopPlayer target_tPlayer = null;

        m_StealAllScore = 0;

        if (m_Player1.PID == m_StealAllScorePid)
        {
            player = m_Player1;
            tPlayer = m_P1PlayerInfo;

            taget_player = m_Player2;
            target_tPlayer = m_P2PlayerInfo;
        }
        else
        {
            player = m_Player2;
            tPlayer = m_P2PlayerInfo;

            taget_player = m_Player1;
            target_tPlayer = m_P1PlayerInfo;
        }

        m_StealAllScore = player.TotalJewelScore;
        player.SmallJewelScore = 0;
        player.BigJewelScore = 0;

        float effectTime = tPlayer.GetStealAllScoreTime();

        tPlayer.SetVisibleStealAllScoreEffect(true);
        tPlayer.ShowScoreAni();

        float waitTime = effectTime * 0.4f;
        effectTime -= waitTime;

        yield return new WaitForSecondsRealtime(waitTime);
        int tickScore = m_StealAllScore;
        int count = Mathf.RoundToInt(effectTime / 0.2f);
        // When the remaining time rounds to zero ticks, one tick carries the whole score.
        if (count > 0)
        {
            tickScore/=count;
        }
        else
        {
            count = 1;
        }
        float totaltime = TimeHelper.realtimeSinceStartup + effectTime;
        while (TimeHelper.realtimeSinceStartup < totaltime)
        {
            // Every tick lowers m_StealAllScore, so a StealAllScore that interrupts this coroutine
            // refunds only the points still undelivered.
            if (count > 0)
            {
                count--;
                m_StealAllScore -= tickScore;
                taget_player.SmallJewelScore += tickScore;

                target_tPlayer.ShowScoreAni();
            }
            yield return new WaitForSecondsRealtime(0.2f);
        }

        // Integer division and loop timing can leave points undelivered; they are added in one go
        // here.
        if (m_StealAllScore > 0)
        {
            taget_player.SmallJewelScore += m_StealAllScore;
            target_tPlayer.ShowScoreAni();
        }
        tPlayer.SetVisibleStealAllScoreEffect(false);
        yield return null;
    }

    /// <summary>
    /// Any PID other than m_Player1's animates the P2 panel.
    /// </summary>
    public void StealScore(long pid, ref List<WealthBase> list)
    {
        if (m_Player1.PID == pid)
        {
            m_P1PlayerInfo.ShowScoreAni();
        }
        else
        {
            m_P2PlayerInfo.ShowScoreAni();
        }

        ShowStealScore(ref list);
    }

    /// <summary>
    /// Takes one free steal popup, creating a new one if none is inactive. It shows the negative
    /// sum of all listed points at the last item's position, in its colours. For example, points
    /// 10, 5 and 20 show "-35" at the third item. An empty or null list shows nothing.
    /// </summary>
    public void ShowStealScore(ref List<WealthBase> list)
    {
        if (m_WealthStealScore == null)
            return;

        if (list == null || list.Count <= 0)
            return;

        int i = 0;
        int count = 1;

        List<UIFollowMove> wealthScore = new List<UIFollowMove>();

        for (i = 0; i < m_listStealScore.Count; ++i)
        {
            if (m_listStealScore[i] == null)
                continue;

            if (m_listStealScore[i].gameObject.activeSelf == false)
            {
                wealthScore.Add(m_listStealScore[i]);

                --count;
                if (count <= 0)
                {
                    break;
                }
            }
        }

        // count is still 1 only when no inactive popup was found, so at most one popup is created
        // per call.
        for (i = 0; i < count; ++i)
        {
            wealthScore.Add(CreateStealScore());
        }

        count = list.Count;

        Transform target = list[count - 1]._transform;
        Color topColor = list[count - 1].m_TopColor;
        Color bottomColor = list[count - 1].m_BottomColor;

        int totalScore = 0;

        for (i = 0; i < count; ++i)
        {
            totalScore += list[i].m_Point;
        }

        if (wealthScore.Count >= 1 && wealthScore[0] != null)
        {
            wealthScore[0].ShowLabel(string.Format("-{0}", totalScore), target, topColor, bottomColor);
        }
    }

    /// <summary>
    /// Any PID other than m_Player1's is treated as player 2.
    /// </summary>
    public void ShowScoreAni(long pid)
    {
        if (m_Player1.PID == pid)
        {
            m_P1PlayerInfo.ShowScoreAni();
        }
        else
        {
            m_P2PlayerInfo.ShowScoreAni();
        }
    }

    public void RefreshScore()
    {
        if (m_P1PlayerInfo != null)
        {
            m_P1PlayerInfo.SetScore();
        }

        if (m_P2PlayerInfo != null)
        {
            m_P2PlayerInfo.SetScore();
        }
    }

    /// <summary>
    /// The wait uses scaled time. The object is checked for null because it can be destroyed before
    /// the wait ends.
    /// </summary>
    private IEnumerator DelayCoroutine(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (go != null)
            go.SetActive(false);
    }

    /// <summary>
    /// Behaves exactly like tapping the home button.
    /// </summary>
    public void OnCameraHome()
    {
        OnClickFunction(m_btnHome);
    }

    /// <summary>
    /// Home restores the full HUD, leaves the top view, resets camera touch input and shows the
    /// zoom-out button. Zoom-out sets alpha 0, which hides the widgets without sliding them, and
    /// switches to the top view with Home shown.
    /// </summary>
    private void OnClickFunction(GameObject go)
    {
        if (m_btnHome == go)
        {
            SetTopAlpha();
            PrefabManager.Instance.panelInGameUI.ClickTopViewCamear(false);
            GolfFollowCamera.Instance.InitTouchInfo(true);
            SetVisibleBottomButton(BottomButton.TopView, true);
        }
        else if (m_btnZoomOut == go)
        {
            SetTopAlpha(0f);
            PrefabManager.Instance.panelInGameUI.ClickTopViewCamear(true);
            GolfFollowCamera.Instance.SetCameraTopView(true);
            SetVisibleBottomButton(BottomButton.Home, true);
        }

        else if (m_PauseBtn == go)
        {
            ClickClose();
        }

		else if(m_TutorialNext == go) {
			// The callback runs at most once per SetNextButtonCallback; a second tap does nothing
			// until a new one is set.
			if(null != m_NextButtonCallBack) {
				m_NextButtonCallBack();
				m_NextButtonCallBack = null;
			}
		}
    }

    private void ClickClose()
    {
        // Opens the pause popup only if it is not already active, so repeated taps don't stack it.
        if(!PrefabManager.Instance.panelPopupMiniGolfPause._activeSelf)
        {
            UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupMiniGolfPause);
        }
    }

    private void InitScore()
    {
        if (m_P1PlayerInfo != null)
        {
            m_P1PlayerInfo.InitScore();
        }

        if(m_P2PlayerInfo != null)
        {
            m_P2PlayerInfo.InitScore();
        }
    }

    /// <summary>
    /// Both equipment panels start hidden; from Step4, PlayTunrIntro and OnDragCancle show the
    /// current player's panel.
    /// </summary>
    private void InitPalyerTurn()
    {
        if(m_P1EquipPlayer != null)
            m_P1EquipPlayer.SetActive(false);

        if(m_P2EquipPlayer != null)
            m_P2EquipPlayer.SetActive(false);
    }

    /// <summary>
    /// The top wind stays hidden through Step2 and is shown from Step3. This can turn back on the
    /// m_WindObj that OnIn hid just before. The labels are reset to "0", the arrows to zero
    /// rotation, and the wind animation to its start.
    /// </summary>
    private void InitWind()
    {
        if (MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step2)
        {
            if (m_WindObj != null)
            {
                m_WindObj.SetActive(false);
            }
        }
        else
        {
            if (m_WindObj != null)
            {
                m_WindObj.SetActive(true);
            }
        }
        

        SetVisibleTurnWind(false);

        if (m_WindEffectObject != null)
        {
            m_WindEffectObject.SetActive(false);
        }

        if (m_labelWindPower != null)
        {
            m_labelWindPower.text = "0";
        }

        if (m_labelTurnWindPower != null)
        {
            m_labelTurnWindPower.text = "0";
        }

        if (m_tfWindArrow != null)
        {
            m_tfWindArrow.eulerAngles = Vector3.zero;
        }

        if (m_tfTurnWindArrow != null)
        {
            m_tfTurnWindArrow.eulerAngles = Vector3.zero;
        }

        if (m_WindAni != null && m_WindAni.clip != null)
        {
            UIUtility.InitAnimation(m_WindAni, m_WindAni.clip.name);
        }
    }

    /// <summary>
    /// Grows the steal pool by one inactive popup. It is added to m_listStealScore so later calls
    /// can reuse it, and OnIn hides it with the rest. Returns null when there is no prefab.
    /// </summary>
    private UIFollowMove CreateStealScore()
    {
        if (m_WealthStealScore != null)
        {
            GameObject go = GameObject.Instantiate(m_WealthStealScore) as GameObject;
            go.transform.parent = m_WealthScoreParent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.SetActive(false);

            UIFollowMove ret = go.GetComponent<UIFollowMove>();
            m_listStealScore.Add(ret);

            return ret;
        }
        return null;
    }

    /// <summary>
    /// Restores the state from before a drag. From Step4 the current player's equipment panel is
    /// shown again. The bottom button follows the same rule as PlayerTurn, and on the other
    /// player's turn both buttons are hidden.
    /// </summary>
    public void OnDragCancle()
    {
        if (MiniGolfAccountManager.Instance.TutorialStep >= CommonDefine.TutorialStepTypes.Step4)
        {
            if (m_P1EquipPlayer != null && m_Player1 != null && m_CurrPlayerPID == m_Player1.PID)
            {
                m_P1EquipPlayer.SetActive(true);
            }
            else if (m_P2EquipPlayer != null && m_Player2 != null && m_CurrPlayerPID == m_Player2.PID )
            {
                m_P2EquipPlayer.SetActive(true);
            }
        }

        if (GolfPlayerManager.Instance.IsMyTurn)
        {
            if (GolfFollowCamera.Instance.IsDragCamera)
            {
                SetVisibleBottomButton(PanelMiniGolfTop.BottomButton.Home, true);
            }
            else
            {
                SetVisibleBottomButton(PanelMiniGolfTop.BottomButton.TopView, true);
            }

        }
        else
        {
            SetVisibleBottomButton(BottomButton.All, false);
        }
    }

    /// <summary>
    /// The enum names the button that isVisible applies to, and its partner gets the opposite. For
    /// example, (TopView, true) shows zoom-out and hides Home. All sets both the same way, and
    /// other values do nothing.
    /// </summary>
    public void SetVisibleBottomButton(BottomButton btnType, bool isVisible)
    {
        switch (btnType)
        {
            case BottomButton.All:
                SetVisibleHomeButton(isVisible);
                SetVisibleZoomOutButton(isVisible);
                break;
            case BottomButton.Home:
                SetVisibleHomeButton(isVisible);
                SetVisibleZoomOutButton(!isVisible);
                break;
            case BottomButton.TopView:
                SetVisibleHomeButton(!isVisible);
                SetVisibleZoomOutButton(isVisible);
                break;
        }
    }

    /// <summary>
    /// Chat events are dropped when no emoticon panel is assigned.
    /// </summary>
    public void ReciveChatEvent(byte index, long pid)
    {
        if (m_Emoticon == null)
            return;

        m_Emoticon.ReciveChatEvent(index,pid);
    }
}
