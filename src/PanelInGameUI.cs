/*
 * Runs the in-round golf HUD for two balls. Each LateUpdate it projects both balls and the hole
 * into UI space and moves the markers, click area, arrow and hole pointer to match. A press on the
 * click area starts aiming: the arrow's size and color follow the drag length, and a sphere-cast
 * guide line previews the shot bouncing off walls. Round managers call SetGolfBall, then PlayRound
 * and SetTarget each turn, ClubChange when the ball's zone changes, and EndDrag after the shot.
 * m_TargetPID is the shared key, with zero meaning no ball. Opponent arrows come from AICoroutine
 * or from received samples interpolated by UpdateArrowPath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelInGameUI : UIPopupPanel
{
    /// <summary>
    /// Kinds of floating ball-event markers; CheckShowUIMove uses them to decide whether a marker
    /// may appear while another is already showing.
    /// </summary>
    public enum UIMoveTypes
    {
        MyBallFall,
        OppenentBallFall,
        SizeUp,
        Water,
    }

    /// <summary>
    /// Inspector-filled widgets for one club slot in the club-change strip. For the four zone
    /// slots, Awake sets m_Type, not the inspector, and GetStageEquipInfo uses it as the key passed
    /// to GetEquipInfo.
    /// </summary>
    [System.Serializable]
    public class ClubChangeInfo
    {
        public UITexture m_TextureClubIcon;
        public UISprite m_BottomIcon;
        public UILabel m_LbClubName;
        public Animation m_ClubChangeAni;
        /// <summary>
        /// For m_EffectClubInfo this is overwritten at runtime by ClubChangeStartCoroutine and
        /// OnChageClub with the type of the club being shown.
        /// </summary>
        public CommonDefine.ClubTypes m_Type;
    }

    /// <summary>
    /// Awake copies the local positions of these four anchors into m_ScreenRect, and
    /// UpdateHolePoint treats that rectangle as the visible area.
    /// </summary>
    public Transform m_tfAnchorTop;             // rod
    public Transform m_tfAnchorTopGap;          // rod 높이에서 floating text가 보여질 Y좌표를 보정.
    public Transform m_tfAnchorLeft;            // floating text가 보여질 X좌표.
    public Transform m_tfAnchorRight;           // floating text가 보여질 X좌표.
    public Transform m_tfAnchorBottom;          // ground
    public GameObject m_ClickArea;
    public UISprite m_sprClickArea;
    public GameObject m_ArrowObj;
    public UISprite m_sprArraw;
    public UISprite m_sprArrowColor;
    public UISprite m_sprArrowBack;
    public UISprite m_sprArrowHead;
    public GameObject m_PlayerPoint1;
    public GameObject m_PlayerPoint2;

    /// <summary>
    /// Floating markers for ball events; CheckShowUIMove gives the local player's fall marker
    /// priority over the others.
    /// </summary>
    public UIFollowMove m_UIWaterBall;
    public UIFollowMove m_UIMoveOppenentBallFall;
    public UIFollowMove m_UIMoveMyBallFall;
    public GameObject m_UIHoleUI;
    public GameObject m_HolePoint;          // 홀 위치를 알려 주는 UI 오브젝트.
    public Transform m_HolePointFlag;
    public UILabel m_P1Name;
    public UILabel m_P2Name;
    public UITexture m_P1Picture;
    public UITexture m_P2Picture;
    public GameObject m_OppenentTurn;
    public GameObject m_WarningObject;
    public GameObject m_TimeOutObject;
    public AnimationClip m_TimeOutAniClip;
    public AudioClip m_WarningAuido;
    public AudioClip m_TimeOutAuido;
    public GameObject m_DragCancleBtnObject;
    public Animation m_CancleAni;
    public AnimationClip m_CancleHoverAniClip;
    public AnimationClip m_CancleAniClip;
    public Transform m_CancleEffect;
    public Animation m_RivalsTouch;
    public AudioClip m_RivalsTouchSound;

    // Intro
    public GameObject m_IntroObject;
    public UITexture m_IntroTexture;
    public UILabel m_IntroStage;
    public UILabel m_LaberIntroPar;
    public Animation m_IntroAni;
    public AnimationClip m_IntroinAniClip;
    public AnimationClip m_IntroOutAniClip;

    public AnimationClip m_ClubChangeOff;
    public AnimationClip m_ClubChangeOn;
    public GameObject m_ClubChange;
    public Transform m_MoveClub;
    public AnimationClip m_ClubChangeEffect;
    public AnimationClip m_ClubChangeRivalEffect;
    public AudioClip m_IntroSoundClip;

    public Transform m_trFlyingClub;

    /// <summary>
    /// One slot per zone, as mapped in GetStageEquipInfo and ClubChangeStartCoroutine: Tee uses the
    /// driver slot, FairWay the iron, Bunker the wedge and Green the putter. m_EffectClubInfo is
    /// the icon that flies to m_ClubChangeAni after a change.
    /// </summary>
    public ClubChangeInfo m_FairwayDriverInfo = new ClubChangeInfo();
    public ClubChangeInfo m_SandWedgeInfo = new ClubChangeInfo();
    public ClubChangeInfo m_GreenPutterInfo = new ClubChangeInfo();
    public ClubChangeInfo m_IronInfo = new ClubChangeInfo();
    public ClubChangeInfo m_EffectClubInfo = new ClubChangeInfo();
    public Animation m_ClubChangeAni;

    public UITexture m_AreaClub;
    public UITexture m_AreaClubNext;
    public UISprite m_AreaClubBottom;
    public UISprite m_AreaClubBottomNext;
    public UITexture m_ArrowClub;
    public UISprite m_ArrowBottom;
    public UISprite m_AreaPower;
    public Transform m_TrArrowClub;
    public GuideLineControll m_GuideLine;

    /// <summary>
    /// Bounds for the random lerp speed in AICoroutine; both are ints, so Random.Range uses its
    /// integer overload and the max is exclusive, giving 5 to 19 with these defaults.
    /// </summary>
    public int m_AIArrowMinSpeed = 5;
    public int m_AIArrowMaxSpeed = 20;


    public AudioClip m_EquipChangeAppear;       // 장비 바뀜(1단계)
    public AudioClip m_EquipChangeChoice;       // 장비 바뀜(2단계)
    public AudioClip m_EquipChangeSuccess;      // 장비 바뀜(3단계)

    public GameObject m_Tutorial;

    public UITutorialMessage m_tutorialMessage;

    //  A/S 가이드
    public Animation m_ResultGuideAni;
    public UILabel m_ResultGuideFirst;
    public UILabel m_ResultGuideSecond;

    /// <summary>
    /// Cached in Awake so that InitClickArea and SetClickAreaRot can change the marker alpha.
    /// </summary>
    private UIPanel m_Player1PointPanel;
    private UIPanel m_Player2PointPanel;

    private Vector3 m_HolePos = Vector3.zero;           // 홀 좌표.
    private GolfBall m_Player1;                         // 안드로이드1.
    private GolfBall m_Player2;                         // 안드로이드2.
    private Color m_CurrColor = new Color(1.0f, 1.0f, 1.0f);      // 지금 화살표 Color
    private Camera m_UICamera;
    /// <summary>
    /// Holds three times the arrow sprite's starting height; SetActiveArrow divides by 3 to restore
    /// the sprite, and drag lengths are turned into pixels by multiplying by this value.
    /// </summary>
    private int m_OriArrowHeight;
    private int m_OriArrowWidth;
    private int m_OriArrowHeadWidth;
    /// <summary>
    /// Zero means no ball is targeted: EndDrag sets it, and UpdateArrow and UpdateCilckAreaPos
    /// return early while it is zero or less.
    /// </summary>
    private long m_TargetPID;                           // 선택된 공 
    private Vector3 m_TargetPos = Vector3.zero;         // 선택된 공 좌표
    private bool m_isMine = false;                      // 현재 내 턴인가?
    private bool m_isHolePoint = false;                 // 홀 좌표를 보여주는 곳에 홀의 좌표를 보여주고 있는가?

    /// <summary>
    /// World distance between the target ball and the hole at or under which UpdateHolePoint leaves
    /// the edge pointer unchanged.
    /// </summary>
    private float m_CheckDistanceHole = 3.0f;
    private Rect m_ScreenRect = new Rect();
    /// <summary>
    /// Non-null while a club-change sequence runs; StopClubChange checks it to decide whether there
    /// is anything to cut short.
    /// </summary>
    private IEnumerator m_ClubChangeCoroutine = null;
    /// <summary>
    /// Overwritten in Awake from the putter slot's position, so this initializer only lasts until
    /// then.
    /// </summary>
    private float m_ClubChangeSpeed = 960;

    private IEnumerator m_ResultGuideCoroutine = null;      // A/S 가이드 코루틴
    /// <summary>
    /// Set by QuitStage, after which ClubChange returns at once; InitInGameUI clears it.
    /// </summary>
    private bool m_isQuit = false;                          // 나간 상태인지 체크

    /// <summary>
    /// Replaced in Awake by a config value read as an int.
    /// </summary>
    private float m_GuideLineMax = 15.0f;

    private Color m_ColorDriverArea = new Color(0, 100f / 255f, 1, 1);
    private Color m_ColorIronArea = new Color(19f / 255f, 129f / 255f, 0, 1);
    private Color m_ColorWedgeArea = new Color(200 / 255f, 130 / 255f, 0, 1);
    private Color m_ColorDriverClickArea = new Color(4f / 255f, 96f / 255f, 1, 1);
    private Color m_ColorIronClickArea = new Color(0f / 255f, 115f / 255f, 0, 1);
    private Color m_ColorWedgeClickArea = new Color(144 / 255f, 66 / 255f, 2 / 255f, 1);
    private Color m_ColorPutterClickArea = new Color(1, 1, 1, 1);
    private float m_ArrowClubScale = 0.8f;
    /// <summary>
    /// Last arrow length in pixels written by SetArrow(float, int); GetArrowLength sends it, and
    /// SetNextArrowPath uses it as the first Bezier point.
    /// </summary>
    private float m_EndArrowLength = 0.8f;
    public PanelPopupBallSpin panelPopupBallSpin { get { return PrefabManager.Instance.panelPopupBallSpin; } }

    /// <summary>
    /// Guide-line inputs captured by SetBallCatch or SetEquipGuideLine and read by SetGuideLine on
    /// every arrow update.
    /// </summary>
    private Vector3 m_StartBallPos;
    private float m_ballRadius = 0f;
    private float m_GuideMaxPower;
    private float m_BallMaxPower;
    private float m_JumpValuePower;
    private int m_LayerMask;
    /// <summary>
    /// Seconds since the ball was caught, clamped at zero; while m_BallCatchStartTime is 0 it
    /// equals the time since startup.
    /// </summary>
    private float CurrentUpdateTime { get { return Mathf.Max(0f, TimeHelper.realtimeSinceStartup - m_BallCatchStartTime); } }
    private float m_BallCatchStartTime = 0f;

    // turn timeout widget.
    private bool m_isPlayerTimeOut = false;
    public bool IsPlayerTimeOut
    {
        get { return m_isPlayerTimeOut; }
        set { m_isPlayerTimeOut = value; }
    }

    /// <summary>
    /// Zone from the last ClubChange call after its OB/Water/None fallback; StopClubChange uses it
    /// to pick the final club state.
    /// </summary>
    private EBallState m_CurrStageType = EBallState.None;

    //ArrowCalculateSpeed
    private float m_BezierStartTime = -1.0f;
    private float m_NextTotalTime = -1.0f;
    private Bezier2 m_BezierValue = new Bezier2();
    private Bezier3 m_BezierGuideLineDir = new Bezier3();

    /// <summary>
    /// World XZ aim direction for the guide line: UI x stays x and UI y becomes world z, with y
    /// zeroed.
    /// </summary>
    private Vector3 m_GuideLineDir = Vector3.zero;

    /// <summary>
    /// Hooks up UIEventListener callbacks, caches base arrow sizes, builds the screen rect and the
    /// sphere-cast mask, and assigns the four slot club types. The anchor transforms and
    /// m_GreenPutterInfo.m_ClubChangeAni are read without null checks, so they must be assigned.
    /// </summary>
    void Awake()
    {
        if (m_DragCancleBtnObject != null)
        {
            UIEventListener.Get(m_DragCancleBtnObject).onDrop = OnDragCancle;
            UIEventListener.Get(m_DragCancleBtnObject).onDragOver = OnCancleDragOver;
            UIEventListener.Get(m_DragCancleBtnObject).onDragOut = OnCancleDragOut;
        }

        if (m_ClickArea != null)
        {
            UIEventListener.Get(m_ClickArea).onPress = OnPressFunction;
        }

        if (m_sprArraw != null)
        {
            // Stored tripled: a 40 px sprite gives 120. SetArrow then maps a drag length of 0.5 to
            // 60 px, and SetActiveArrow returns the sprite to 120 / 3 = 40.
            m_OriArrowHeight = m_sprArraw.height * 3;
            m_OriArrowWidth = m_sprArraw.width;
        }

        if (m_sprArrowHead != null)
        {
            m_OriArrowHeadWidth = m_sprArrowHead.width;
        }
        m_UICamera = PrefabManager.Instance.UI2DCamera;

        if (m_Tutorial != null)
        {
            m_Tutorial.SetActive(false);
        }
        // UpdateHolePoint compares the pointer's local position against this rect, with the top
        // edge raised by the gap anchor's y.
        m_ScreenRect.xMin = m_tfAnchorLeft.localPosition.x;
        m_ScreenRect.xMax = m_tfAnchorRight.localPosition.x;
        m_ScreenRect.yMin = m_tfAnchorBottom.localPosition.y;
        m_ScreenRect.yMax = m_tfAnchorTop.localPosition.y;
        m_ScreenRect.yMax += m_tfAnchorTopGap.localPosition.y;

        // Read as an int, so the field holds a whole number; SetEquipGuideLine and
        // GetGuidLineValue scale it by a percentage.
        m_GuideLineMax = DataManager.Instance.GetCommonConfig<int>("Golf_GuideLineMax");

        m_FairwayDriverInfo.m_Type = CommonDefine.ClubTypes.Driver;
        m_SandWedgeInfo.m_Type = CommonDefine.ClubTypes.Wedge;
        m_GreenPutterInfo.m_Type = CommonDefine.ClubTypes.Putter;
        m_IronInfo.m_Type = CommonDefine.ClubTypes.Iron;
        // MoveTowards speed in units per second: the selector covers a distance equal to the
        // putter slot's x offset in a quarter second, so an offset of 240 gives 960.
        m_ClubChangeSpeed = m_GreenPutterInfo.m_ClubChangeAni.transform.localPosition.x * 4;

        // Only colliders on these four layers can stop or bend the guide line in SetGuideLine.
        m_LayerMask = (1 << LayerMask.NameToLayer("Wall")) |
                (1 << LayerMask.NameToLayer("GuideObject")) |
                (1 << LayerMask.NameToLayer("GroundObject")) |
                (1 << LayerMask.NameToLayer("GroundObjectHide"));

        if (m_PlayerPoint1 != null)
        {
            m_Player1PointPanel = m_PlayerPoint1.GetComponent<UIPanel>();
        }
        if (m_PlayerPoint2 != null)
        {
            m_Player2PointPanel = m_PlayerPoint2.GetComponent<UIPanel>();
        }
    }

    /// <summary>
    /// Each time the panel opens it hides every widget and cancels any pending arrow interpolation;
    /// passing false keeps the ball references and target.
    /// </summary>
    protected override void OnIn(bool isFirstCall)
    {
        InitInGameUI(false);
        InitNextArrowPath();
    }

    protected override void OnOut()
    {

    }

    /// <summary>
    /// UpdateArrowPath runs first, before the camera and ball checks, so received arrow paths keep
    /// interpolating even when nothing else can be placed.
    /// </summary>
    void LateUpdate()
    {
        UpdateArrowPath();

        if (m_UICamera == null)
        {
            return;
        }

        if (m_Player1 == null || m_Player2 == null)
        {            
            return;
        }

        Vector3 p0 = UIUtility.Get3DPostoWorldPoint(m_UICamera, m_Player1._position);
        Vector3 p1 = UIUtility.Get3DPostoWorldPoint(m_UICamera, m_Player2._position);
        Vector3 holePos = UIUtility.Get3DPostoWorldPoint(m_UICamera, m_HolePos);
        if (m_PlayerPoint1 != null)
        {
            
            // A marker is hidden here once its ball is inactive; only SetPlayerPoint turns it back
            // on, because SetVisiblePlayerPoint skips inactive balls.
            if (m_Player1._activeSelf == false)
            {
                m_PlayerPoint1.SetActive(false);
            }
            else
            {
                m_PlayerPoint1.transform.position = p0;
            }
        }
        if (m_PlayerPoint2 != null)
        {
            if (m_Player2._activeSelf == false)
            {
                m_PlayerPoint2.SetActive(false);
            }
            else
            {
                m_PlayerPoint2.transform.position = p1;
            }
        }
        



        // If m_TargetPID matches neither ball, the position falls back to zero, and the two
        // updaters below then return early for a PID of zero or less.
        if (m_TargetPID == m_Player1.PID)
        {
            m_TargetPos = p0;
        }
        else if (m_TargetPID == m_Player2.PID)
        {
            m_TargetPos = p1;
        }
        else
        {
            m_TargetPos = Vector3.zero;
        }
        UpdateCilckAreaPos(m_TargetPos);
        UpdateArrow(m_TargetPos);
        UpdateHoleUI(holePos);
        // The edge pointer is recomputed every frame only while SetActiveHolePoint(true) has
        // enabled it.
        if (m_isHolePoint == true)
        {
            UpdateHolePoint();
        }
    }
    #region Public

    /// <summary>
    /// Resets the per-turn UI before targetPID's turn: it hides the tutorial and rival touch, shows
    /// both point markers, cancels arrow interpolation, un-rotates the click area, and stops the
    /// warning and timeout coroutines.
    /// </summary>
    public void PlayRound(long targetPID)
    {
        if (m_Tutorial != null)
        {
            m_Tutorial.SetActive(false);
        }
        if (m_RivalsTurnCoroutine != null)
        {
            StopCoroutine(m_RivalsTurnCoroutine);
            m_RivalsTurnCoroutine = null;
        }
        HideRivalTouch();
        SetVisibleOppentTurn(false);
        SetVisiblePlayerPoint(true);
        InitNextArrowPath();
        InitClickArea();
        m_TargetPID = targetPID;

        if (m_TurnPlayTimeCoroutine != null)
        {
            StopCoroutine(m_TurnPlayTimeCoroutine);
            m_TurnPlayTimeCoroutine = null;
        }
        // Also clears m_isPlayerTimeOut, so a timeout from the previous turn does not carry over.
        StopTimeOutCoroutine();

        // Tutorial steps before CompleteMsg have a balloon that must close when a new turn starts.
        if (MiniGolfAccountManager.Instance.TutorialStep < CommonDefine.TutorialStepTypes.CompleteMsg)
        {
            m_tutorialMessage.DeactiveBalloon();
        }
    }

    /// <summary>
    /// Clears the timeout flag even when no coroutine is running. If the coroutine is stopped
    /// during its wait, the widget-hiding lines after the yield in StartTimeOutUi do not run.
    /// </summary>
    public void StopTimeOutCoroutine()
    {
        m_isPlayerTimeOut = false;
        if (m_TurnTimeOutCoroutine != null)
        {
            StopCoroutine(m_TurnTimeOutCoroutine);
            m_TurnTimeOutCoroutine = null;
        }
    }

    /// <summary>
    /// Binds both balls, their names, avatars and the hole position for a round; LateUpdate places
    /// nothing until both balls are set. If the player lookup returns null, that picture is left as
    /// it was.
    /// </summary>
    public void SetGolfBall(string p1Name, string p2Name, GolfBall player1, GolfBall player2, Vector3 hole_pos)
    {
        m_Player1 = player1;
        m_Player2 = player2;

        if (m_P1Name != null)
        {
            m_P1Name.text = p1Name;
        }
        if (m_P2Name != null)
        {
            m_P2Name.text = p2Name;
        }
        if (m_P1Picture != null)
        {
            GolfPlayer pUser = GolfPlayerManager.Instance.GetPlayer(m_Player1.PID);
            if (pUser != null)
            {
                if (string.IsNullOrEmpty(pUser.FacebookID) == false)
                {
                    // The texture arrives later through GetUserProfileTextureP1, and the type
                    // argument depends on the player's IsURLTexture flag.
                    FacebookManager.Instance.GetUserProfileTexture(pUser.FacebookID, GetUserProfileTextureP1, pUser.IsURLTexture == true ? FacebookManager.FBTextureType.IngameURL : FacebookManager.FBTextureType.IngameUser);
                }
                else
                {
                    if (m_P1Picture != null)
                    {
                        m_P1Picture.mainTexture = FacebookManager.Instance.DefaultTexture;
                    }
                }
            }
        }

        if (m_P2Picture != null)
        {
            GolfPlayer pOpp = GolfPlayerManager.Instance.GetPlayer(m_Player2.PID);
            if (pOpp != null)
            {
                if (string.IsNullOrEmpty(pOpp.FacebookID) == false)
                {
                    FacebookManager.Instance.GetUserProfileTexture(pOpp.FacebookID, GetUserProfileTextureP2, pOpp.IsURLTexture == true ? FacebookManager.FBTextureType.IngameURL : FacebookManager.FBTextureType.IngameUser);
                }
                else
                {
                    if (m_P2Picture != null)
                    {
                        m_P2Picture.mainTexture = FacebookManager.Instance.DefaultTexture;
                    }
                }
            }
        }
        
        // The hole marker stays hidden until a caller shows it with SetVisibleHoleUI(true).
        m_HolePos = hole_pos;
        SetVisibleHoleUI(false);
    }

    /// <summary>
    /// Assigns the fetched texture without checking the success flag.
    /// </summary>
    void GetUserProfileTextureP1(bool success, Texture2D texture)
    {
        if (m_P1Picture != null)
        {
            m_P1Picture.mainTexture = texture;
        }
    }

    void GetUserProfileTextureP2(bool success, Texture2D texture)
    {
        if (m_P2Picture != null)
        {
            m_P2Picture.mainTexture = texture;
        }
    }

    /// <summary>
    /// Player 1 is checked first, so if both balls shared a PID only marker 1 would change.
    /// </summary>
    public void SetPlayerPoint(long pid, bool active)
    {
        if (m_Player1 != null && m_PlayerPoint1 != null && m_Player1.PID == pid)
        {
            m_PlayerPoint1.SetActive(active);
        }
        else if (m_Player2 != null && m_PlayerPoint2 != null && m_Player2.PID == pid)
        {
            m_PlayerPoint2.SetActive(active);
        }
    }

    /// <summary>
    /// Markers of inactive balls are left untouched, so hidden balls never get their marker back
    /// through this method.
    /// </summary>
    public void SetVisiblePlayerPoint(bool isVisible)
    {
        if (m_Player1 != null && m_Player1._activeSelf == true && m_PlayerPoint1 != null)
        {
            m_PlayerPoint1.SetActive(isVisible);
        }
        if (m_Player2 != null && m_Player2._activeSelf == true && m_PlayerPoint2 != null)
        {
            m_PlayerPoint2.SetActive(isVisible);
        }
    }

    /// <summary>
    /// The tutorial message is anchored to player 1's marker.
    /// </summary>
    public void StartTutorial()
    {
        if (MiniGolfAccountManager.Instance.IsTutorialIngame)
        {
            if (m_tutorialMessage != null)
            {
                m_tutorialMessage.SetActive(true);
                m_tutorialMessage.StartTutorial(m_PlayerPoint1.transform);
            }
        }
        else
        {
            if (m_tutorialMessage != null)
            {
                m_tutorialMessage.SetActive(false);
            }
        }
    }

    public void CompleteTutorial()
    {
        if (!MiniGolfAccountManager.Instance.IsTutorialIngame)
        {
            return;
        }
        if (m_tutorialMessage != null)
        {
            m_tutorialMessage.CompleteTutorial();
        }
    }

    /// <summary>
    /// Waits until the camera is being dragged, then moves the first-time hint from state 1 to 2.
    /// The PlayerPrefs "Tutorial" key is 0 before the hint is shown, 1 while it is showing and 2
    /// after it is done.
    /// </summary>
    IEnumerator TutorialCheck()
    {
        while (GolfFollowCamera.Instance.IsDragCamera == false)
        {
            yield return null;
        }
        // Reaching this line with any state other than 1 leaves the hint unchanged.
        int _tutorial = PlayerPrefs.GetInt("Tutorial");
        if (_tutorial == 1)
        {
            if (m_Tutorial != null)
            {
                m_Tutorial.SetActive(false);
            }
            PlayerPrefs.SetInt("Tutorial", 2);
        }
    }

    /// <summary>
    /// Started by name so that SetBallCatch can stop it by the same string; it shows the hint only
    /// on the local player's turn.
    /// </summary>
    IEnumerator TouchTutorialCheck()
    {
        if (GolfPlayerManager.Instance.IsMyTurn && m_Tutorial != null)
        {
            m_Tutorial.SetActive(true);
        }
        yield return null;
    }

    /// <summary>
    /// Every exit of ClubChangeStartCoroutine calls this, so the in-game tutorial advances only
    /// after the club-change sequence ends or is skipped.
    /// </summary>
    void CheckIngameTouchTutorial(EBallState checkType)
    {
        if (MiniGolfAccountManager.Instance.IsTutorialIngame)
        {
            StartCoroutine("TouchTutorialCheck");

            if (GolfPlayerManager.Instance.IsMyTurn)
            {
                m_tutorialMessage.ReadyBall(checkType, m_ClickArea.transform);
            }
        }
    }
    /// <summary>
    /// Prepares a turn for control. It records whether the turn is local, shows the click area when
    /// active or the cancel button otherwise, clears the fall markers, picks the guide texture by
    /// the target ball's zone, and launches AICoroutine for an AI opponent.
    /// </summary>
    public void SetTarget(bool active)
    {
        // Resetting to 0 makes CurrentUpdateTime count from startup until SetBallCatch stores the
        // real catch time.
        m_BallCatchStartTime = 0.0f;

        m_isMine = GolfPlayerManager.Instance.IsMyTurn;
        if (m_isMine)
        {
            if (!MiniGolfAccountManager.Instance.IsTutorialIngame)
            {
                // The first local turn outside the in-game tutorial shows the drag hint once,
                // moves the state to 1, and waits in TutorialCheck for a camera drag.
                int _tutorial = PlayerPrefs.GetInt("Tutorial");
                if (_tutorial == 0)
                {
                    if (m_Tutorial != null)
                    {
                        m_Tutorial.SetActive(true);
                    }
                    PlayerPrefs.SetInt("Tutorial", 1);
                    StartCoroutine("TutorialCheck");
                }
            }
            SetActiveHolePoint(true);
        }

        SetActiveClickArea(active);
        // The cancel button is shown exactly when the click area is hidden.
        SetActiveCancleBtn(active == true ? false : true);

        InitUIMove();

        GolfBall pTargetBall = GolfBallController.Instance.GetGolfBall(m_TargetPID);
        SetGuideLineTexture(null == pTargetBall ? EBallState.None : pTargetBall.InCurrStageType);

        // In multiplayer the opponent-turn banner follows m_isMine; with an AI opponent it is set
        // again just before AICoroutine starts.
        if (GolfPlayerManager.Instance.IsMultiGame() == true)
        {
            SetVisibleOppentTurn(!m_isMine);
        }

        if (m_isMine == false)
        {
            if (RoundManager.Instance.IsAIPlay == true)
            {
                SetVisibleOppentTurn(!m_isMine);
                StartCoroutine(AICoroutine());
            }
        }
    }

    /// <summary>
    /// Simulates an opponent aiming. After 1 to 5 s it catches the ball and gets the real force and
    /// power from AIManager. It then wobbles the arrow around the true direction with random power,
    /// settles on the exact values and launches the ball. It ends early if there is no current
    /// player or ball.
    /// </summary>
    IEnumerator AICoroutine()
    {
        float waitTime = 0;

        waitTime = UnityEngine.Random.Range(1f, 5f);
        yield return new WaitForSeconds(waitTime);

        StopClubChange();        
        SetBallCatch(m_isMine);
        
        GolfPlayer player = GolfPlayerManager.Instance.GetCurrentPlayer();
        if (player == null)
        {      
            yield break;
        }
        GolfBall g_ball = GolfBallController.Instance.GetGolfBall(player.PID);
        if (g_ball == null)
        {            
            yield break;
        }
        Vector3 force = Vector3.zero;
        float power = 0.0f;
        float maxforce = g_ball.GetMaxPower();
        float minforce = g_ball.GetMinPower();

        // Sets the random power window. If the AI power is below half the max, the window is [min,
        // max]; otherwise it is [half max, power]. With max 10: a power of 7 gives 5 to 7, and a
        // power of 3 with min 1 gives 1 to 10.
        float startforce = maxforce * 0.5f;
        float endforce = maxforce;
        AIManager.Instance.CalculateAI(out force, out power);
        if (power < startforce)
        {
            startforce = minforce;
        }
        else
        {
            endforce = power;
        }
        Vector3 pos = g_ball._position;
        // Projects the ball and a point one world unit along the force, so ui_dir gives the true
        // aim direction in UI space.
        Vector3 ball_pos = UIUtility.Get3DPostoWorldPoint(m_UICamera, pos);
        Vector3 ui_dir = UIUtility.Get3DPostoWorldPoint(m_UICamera, pos + force.normalized);
        Vector3 destpos = Vector3.zero;
        Vector3 randompos = Vector3.zero;
        // Only x is jittered, by up to 0.02 UI world units, both for the starting arrow tip and
        // for the first wobble target.
        randompos.x = ui_dir.x + UnityEngine.Random.Range(-0.02f, 0.02f);
        randompos.y = ui_dir.y;
        destpos.x = ui_dir.x + UnityEngine.Random.Range(-0.02f, 0.02f);
        destpos.y = ui_dir.y;
        // Sets the starting and first target power for the wobble, both drawn from the window
        // above.
        float randomPower = UnityEngine.Random.Range(startforce, endforce);
        float destPower = UnityEngine.Random.Range(startforce, endforce);

        float dis = 0.0f;
        float maxLength = GolfBallController.Instance.m_MaxLength;
        float minLength = GolfBallController.Instance.m_MinLength;
        // The lerp below moves a fraction of updateDeltaTime * speed per step: at speed 10 and
        // 0.02 s that is 20% of the remaining gap each time.
        float speed = UnityEngine.Random.Range(m_AIArrowMinSpeed, m_AIArrowMaxSpeed);
        // The wobble phase ends at the first convergence that comes 0.1 to 0.5 s or more after
        // this point.
        float endTime = TimeHelper.time + UnityEngine.Random.Range(0.1f, 0.5f);
        while (true)
        {
            // Maps power linearly to drag length: a power of 5 against a max of 10 with
            // m_MaxLength 0.6 gives 0.3, clamped to [m_MinLength, m_MaxLength].
            dis = randomPower / maxforce * maxLength;
            if (dis < minLength)
            {
                dis = minLength;
            }
            else if (dis > maxLength)
            {
                dis = maxLength;
            }
            SetArrow(ball_pos, randompos, dis);
            // Each step moves the power and arrow tip a fraction of the way toward their targets,
            // so they approach the targets and may never exactly reach them.
            randomPower = Mathf.Lerp(randomPower, destPower, TimeHelper.updateDeltaTime * speed);
            randompos = Vector3.Lerp(randompos, destpos, TimeHelper.updateDeltaTime * speed);
            
            yield return new WaitForSeconds(CommonDefine.PathUpdateTime);
           
            // A target counts as reached once the tip is within 0.05 and the power within 0.05 of
            // it.
            if (Vector3.Distance(randompos, destpos) <= 0.05f && Mathf.Abs(randomPower - destPower) <= 0.05f)
            {
                // There are three phases. Before endTime, each convergence picks a new random
                // target with a wider ±0.05 x jitter. The first convergence after endTime switches
                // to the true direction and power and sets endTime to -1. The next convergence
                // then breaks out of the loop.
                if (endTime > 0)
                {
                    if (TimeHelper.time >= endTime)
                    {
                        destpos = ui_dir;
                        destPower = power;
                        speed = UnityEngine.Random.Range(m_AIArrowMinSpeed, m_AIArrowMaxSpeed);
                        endTime = -1;
                    }
                    else
                    {
                        destpos.x = ui_dir.x + UnityEngine.Random.Range(-0.05f, 0.05f);
                        destPower = UnityEngine.Random.Range(startforce, endforce);
                        speed = UnityEngine.Random.Range(m_AIArrowMinSpeed, m_AIArrowMaxSpeed);
                    }
                }
                else
                {
                    break;
                }
            }
        }
        
        // The final arrow uses the exact AI power, then the shot is sent with the same force and
        // power.
        dis = power / maxforce * maxLength;
        SetArrow(ball_pos, ui_dir, dis);
        yield return new WaitForSeconds(0.1f);
        // The 0.1 s pause leaves the final arrow on screen before AIStartBall.
        GolfBallController.Instance.AIStartBall(player, g_ball, force, power);        
    }

    public void SetVisibleOppentTurn(bool visible)
    {
        if (m_OppenentTurn != null)
        {
            m_OppenentTurn.SetActive(visible);
        }
    }

    /// <summary>
    /// Takes down the aiming UI after a shot or cancel; clearing m_TargetPID stops LateUpdate
    /// moving the arrow and click area. With init false and the panel active, SetArrowEnd shrinks
    /// the arrow; otherwise it is hidden at once. pid is not read.
    /// </summary>
    public void EndDrag(long pid, bool init = false)
    {
        m_TargetPID = 0;
        if (m_GuideLine != null)
        {
            m_GuideLine.gameObject.SetActive(false);
        }
        SetActiveClickArea(false);
        SetActiveCancleBtn(false);
        // SetArrowEnd runs as a coroutine on this component, so it is used only when init is false
        // and the panel reports itself active.
        if (init == false && _activeSelf == true)
        {
            StartCoroutine(SetArrowEnd());
        }
        else
        {
            SetActiveArrow(false);
        }
        SetActiveResultGuide(false);
        SetActiveHolePoint(false);
    }

    public void GameEnd()
    {
        InitInGameUI(true);
    }

    /// <summary>
    /// The local ball in water uses its own marker; an opponent's water event reuses the opponent
    /// fall marker.
    /// </summary>
    public void ShowWaterFallUI(Transform target, bool isMine)
    {
        if (CheckShowUIMove(UIMoveTypes.Water) == false)
        {
            return;
        }
        if (isMine == true)
        {
            if (m_UIWaterBall != null)
            {
                m_UIWaterBall.ShowSprite(target);
            }
        }
        else
        {
            if (m_UIMoveOppenentBallFall != null)
            {
                m_UIMoveOppenentBallFall.ShowSprite(target);
            }
        }
    }

    /// <summary>
    /// Both branches first pass CheckShowUIMove, which for the local player's fall also hides the
    /// opponent marker.
    /// </summary>
    public void ShowFallUI(Transform target, bool isMine)
    {
        if (CheckShowUIMove(isMine == true ? UIMoveTypes.MyBallFall : UIMoveTypes.OppenentBallFall) == false)
        {
            return;
        }
        if (isMine == true)
        {
            if (m_UIMoveMyBallFall != null)
            {
                m_UIMoveMyBallFall.ShowSprite(target);
            }
        }
        else
        {
            if (m_UIMoveOppenentBallFall != null)
            {
                m_UIMoveOppenentBallFall.ShowSprite(target);
            }
        }
    }

    /// <summary>
    /// Calling this only has the side effect of CheckShowUIMove for SizeUp, which hides the
    /// opponent marker when the local fall marker is not showing.
    /// </summary>
    public void ShowSizeUpUI(Transform target)
    {
        if (CheckShowUIMove(UIMoveTypes.SizeUp) == false)
        {
            return;
        }
    }

    /// <summary>
    /// Top view on hides the click area and hole pointer; top view off brings them back. The cancel
    /// button is hidden in both cases.
    /// </summary>
    public void ClickTopViewCamear(bool isClick)
    {
        if (isClick == true)
        {
            SetActiveClickArea(false);
            SetActiveCancleBtn(false);
            SetActiveHolePoint(false);
        }
        else
        {
            SetActiveClickArea(true);
            SetActiveCancleBtn(false);
            SetActiveHolePoint(true);
        }
    }

    public void SetVisibleHoleUI(bool isVisible)
    {
        if (m_UIHoleUI == null)
        {
            return;
        }

        // Calls SetActive only when the state actually changes.
        if (m_UIHoleUI.activeSelf != isVisible)
        {
            m_UIHoleUI.SetActive(isVisible);
        }
    }

    /// <summary>
    /// Restarts the warning loop, which plays one beep per second until it is stopped.
    /// </summary>
    public void OnPlayTimeAni()
    {
        if (m_TurnPlayTimeCoroutine != null)
        {
            StopCoroutine(m_TurnPlayTimeCoroutine);
        }
        m_TurnPlayTimeCoroutine = PlayTimeAni();
        StartCoroutine(m_TurnPlayTimeCoroutine);
    }

    IEnumerator m_TurnPlayTimeCoroutine = null;
    /// <summary>
    /// Never ends by itself: PlayRound, OnTimeOutUI, EndPlayeTimeAni, a repeat OnPlayTimeAni or
    /// InitInGameUI's StopAllCoroutines stops it.
    /// </summary>
    IEnumerator PlayTimeAni()
    {
        m_WarningObject.SetActive(true);

        while (true)
        {
            AudioManager.Instance.PlayAudioClip(m_WarningAuido, AudioType.Effect);
            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator m_TurnTimeOutCoroutine = null;
    /// <summary>
    /// Stops the warning beeps, then starts the timeout sequence only if none is already running,
    /// so repeated calls do not replay it.
    /// </summary>
    public void OnTimeOutUI()
    {
        if (m_TurnPlayTimeCoroutine != null)
        {
            StopCoroutine(m_TurnPlayTimeCoroutine);
            m_TurnPlayTimeCoroutine = null;
        }
        // The null check makes the timeout sequence play once per turn until StopTimeOutCoroutine
        // or the coroutine's own last line clears the field.
        if (m_TurnTimeOutCoroutine == null)
        {
            m_TurnTimeOutCoroutine = StartTimeOutUi();
            StartCoroutine(m_TurnTimeOutCoroutine);
        }
    }

    /// <summary>
    /// The ball controller learns of the timeout at once, but IsPlayerTimeOut turns true only after
    /// the timeout clip has played in full.
    /// </summary>
    IEnumerator StartTimeOutUi()
    {
        m_TimeOutObject.SetActive(true);
        AudioManager.Instance.PlayAudioClip(m_TimeOutAuido, AudioType.Effect);
        GolfBallController.Instance.IsTimeOut = true;

        yield return new WaitForSeconds(m_TimeOutAniClip.length);

        m_WarningObject.SetActive(false);
        m_TimeOutObject.SetActive(false);
        // Both widgets are hidden before the flag is raised, so readers of IsPlayerTimeOut see the
        // timeout UI already cleared.
        m_isPlayerTimeOut = true;
        m_TurnTimeOutCoroutine = null;
    }

    /// <summary>
    /// Stops the warning loop and both sounds and hides both widgets, but leaves
    /// m_TurnTimeOutCoroutine running, so a running timeout still sets m_isPlayerTimeOut when its
    /// clip ends.
    /// </summary>
    public void EndPlayeTimeAni()
    {
        if (m_TurnPlayTimeCoroutine != null)
        {
            StopCoroutine(m_TurnPlayTimeCoroutine);
            m_TurnPlayTimeCoroutine = null;
        }
        AudioManager.Instance.StopAudioClip(m_WarningAuido, AudioType.Effect);
        AudioManager.Instance.StopAudioClip(m_TimeOutAuido, AudioType.Effect);
        m_WarningObject.SetActive(false);
        m_TimeOutObject.SetActive(false);
    }

    IEnumerator m_RivalsTurnCoroutine = null;
    /// <summary>
    /// Shows the opponent's touch at a screen position: it turns the point into UI world space with
    /// z set to 0, then restarts the animation and sound so quick repeated touches each play from
    /// the start.
    /// </summary>
    public void RivalTouch(Vector3 touch)
    {
        if (m_RivalsTouch != null && m_RivalsTouch.clip != null)
        {
            if (m_RivalsTouch.gameObject.activeSelf == false)
            {
                m_RivalsTouch.gameObject.SetActive(true);
            }
            // touch must be in screen pixels, because ScreenToWorldPoint of the UI camera is
            // applied directly.
            Vector3 ConvertWorldPos = m_UICamera.ScreenToWorldPoint(touch);
            ConvertWorldPos.z = 0f;

            m_RivalsTouch.transform.position = ConvertWorldPos;
            m_RivalsTouch.Stop();
            AudioManager.Instance.StopAudioClip(m_RivalsTouchSound);
            m_RivalsTouch.Play();
            AudioManager.Instance.PlayAudioClip(m_RivalsTouchSound, AudioType.Effect);
        }
    }
    /// <summary>
    /// Waits for the touch animation to finish, then clears the coroutine field and shows the
    /// opponent-turn banner again.
    /// </summary>
    IEnumerator RivalsTouchCheck()
    {
        if(m_RivalsTouch == null)
        {
            yield break;
        }
        while (m_RivalsTouch.isPlaying == true)
        {
            yield return null;
        }
        m_RivalsTurnCoroutine = null;
        SetVisibleOppentTurn(true);
    }
    void HideRivalTouch()
    {
        if (m_RivalsTouch != null)
        {
            m_RivalsTouch.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Private
    /// <summary>
    /// 활성화 할 Move UI를 체크한다.
    /// </summary>
    bool CheckShowUIMove(UIMoveTypes type)
    {
        // The local player's fall marker always shows and hides the opponent marker. Every other
        // type is refused while the local fall marker is active, and SizeUp also hides the
        // opponent marker when it passes. Any other value returns false.
        if (type == UIMoveTypes.MyBallFall)
        {
            if (m_UIMoveOppenentBallFall != null)
            {
                m_UIMoveOppenentBallFall.SetActive(false);
            }
            return true;
        }
        else if (type == UIMoveTypes.SizeUp)
        {
            if (m_UIMoveMyBallFall != null && m_UIMoveMyBallFall._activeSelf == true)
            {
                return false;
            }

            if (m_UIMoveOppenentBallFall != null)
            {
                m_UIMoveOppenentBallFall.SetActive(false);
            }

            return true;
        }
        else if (type == UIMoveTypes.OppenentBallFall)
        {
            if (m_UIMoveMyBallFall != null && m_UIMoveMyBallFall._activeSelf == true)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else if (type == UIMoveTypes.Water)
        {
            if (m_UIMoveMyBallFall != null && m_UIMoveMyBallFall._activeSelf == true)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Move UI를 초기화 한다.
    /// </summary>
    void InitUIMove()
    {
        if (m_UIMoveOppenentBallFall != null)
        {
            m_UIMoveOppenentBallFall.SetActive(false);
        }
        if (m_UIMoveMyBallFall != null)
        {
            m_UIMoveMyBallFall.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the panel to a blank state. It hides every widget, clears the guide line, poses the
    /// club strip for no zone, stops every coroutine on this component and clears m_isQuit. It
    /// reads m_GuideLine and the club-strip objects without null checks.
    /// </summary>
    void InitInGameUI(bool initvalue)
    {
        InitUIMove();

        if (m_ClickArea != null)
        {
            m_ClickArea.SetActive(false);
        }

        if (m_ArrowObj != null)
        {
            m_ArrowObj.SetActive(false);
        }
        if (m_sprClickArea != null)
        {
            m_sprClickArea.gameObject.SetActive(false);
        }

        if (m_AreaPower != null)
        {
            m_AreaPower.gameObject.SetActive(false);
        }

        if (m_PlayerPoint1 != null)
        {
            m_PlayerPoint1.SetActive(false);
        }

        if (m_PlayerPoint2 != null)
        {
            m_PlayerPoint2.SetActive(false);
        }

        if (m_HolePoint != null)
        {
            m_HolePoint.SetActive(false);
        }

        if (m_WarningObject != null)
        {
            m_WarningObject.SetActive(false);
        }

        if (m_TimeOutObject != null)
        {
            m_TimeOutObject.SetActive(false);
        }

        if (m_GuideLine != null)
        {
            m_GuideLine.gameObject.SetActive(false);
        }

        if (m_DragCancleBtnObject != null)
        {
            m_DragCancleBtnObject.SetActive(false);
        }
        if (m_IntroObject != null)
        {
            m_IntroObject.SetActive(false);
        }

        // With true, the ball references and target are dropped, so LateUpdate returns early until
        // SetGolfBall binds new balls.
        if (initvalue == true)
        {
            m_Player1 = null;
            m_Player2 = null;
            m_TargetPID = 0;
            m_TargetPos = Vector3.zero;
        }
        m_GuideLine.Clear();
        InitClubChange();

        SetVisibleOppentTurn(false);
        SetActiveResultGuide(false);

        // Stops the timers, AI, club-change, result-guide and tutorial coroutines at once; only
        // m_RivalsTurnCoroutine is set back to null here.
        StopAllCoroutines();
        m_RivalsTurnCoroutine = null;
        HideRivalTouch();
        m_isQuit = false;
        SetActiveHolePoint(false);     
        // Reset so that the next SetNextArrowPath starts its curve from a zero-length arrow.
        m_EndArrowLength = 0.0f;

        if (m_ArrowObj != null)
        {
            m_ArrowObj.transform.eulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// Any running guide sequence is stopped first, so a true call always restarts it from the
    /// beginning.
    /// </summary>
    public void SetActiveResultGuide(bool active)
    {
        if (m_ResultGuideAni != null)
        {
            if (m_ResultGuideCoroutine != null)
            {
                StopCoroutine(m_ResultGuideCoroutine);
                m_ResultGuideCoroutine = null;
            }

            if (active == true)
            {
                m_ResultGuideCoroutine = ResultGuideCoroutine();
                StartCoroutine(m_ResultGuideCoroutine);
            }
            else
            {
                if (m_ResultGuideAni.gameObject.activeSelf == true)
                {
                    m_ResultGuideAni.gameObject.SetActive(active);
                }
            }
        }
    }

    /// <summary>
    /// Shows a one-time hint only when it is not 1P's turn and the local player is not 1P. If 1P
    /// has not holed and the other ball is on the green, the first label shows. If 1P has holed,
    /// the second label shows. Otherwise nothing is shown.
    /// </summary>
    IEnumerator ResultGuideCoroutine()
    {
        if (m_Player1 == null || m_Player2 == null)
        {
            yield break;
        }

        // 1P 차례면 알려주지 않는다.
        if (GolfPlayerManager.Instance.Is1PTurn() == true)
        {
            yield break;
        }

        // 내가 1P 라면 알려주지 않는다.
        if (GolfPlayerManager.Instance.Is1PPlayer(MiniGolfAccountManager.Instance.PID) == true)
        {
            yield break;
        }

        GolfPlayer p1 = GolfPlayerManager.Instance.GetPlayer(m_Player1.PID);
        GolfPlayer p2 = GolfPlayerManager.Instance.GetPlayer(m_Player2.PID);
        if (p1 == null || p2 == null)
        {
            yield break;
        }
        // isFirstGuide stays false when 1P has already holed, which selects the second label.
        bool isFirstGuide = false;
        if (GolfPlayerManager.Instance.Is1PPlayer(p1.PID))
        {
            if (p1.IsHoleIn == false)
            {
                if (m_Player2.InCurrStageType != EBallState.Green)
                {
                    yield break;
                }
                isFirstGuide = true;
            }
        }
        else
        {
            if (p2.IsHoleIn == false)
            {
                if (m_Player1.InCurrStageType != EBallState.Green)
                {
                    yield break;
                }
                isFirstGuide = true;
            }
        }
        m_ResultGuideAni.gameObject.SetActive(true);
        if (m_ResultGuideFirst != null)
        {
            m_ResultGuideFirst.gameObject.SetActive(isFirstGuide);
        }
        if (m_ResultGuideSecond != null)
        {
            m_ResultGuideSecond.gameObject.SetActive(!isFirstGuide);
        }

        // Checked right after activation, so the guide stays up only while its Animation reports
        // playing and is hidden as soon as it stops.
        while (m_ResultGuideAni.isPlaying)
        {
            yield return null;
        }

        m_ResultGuideAni.gameObject.SetActive(false);

        m_ResultGuideCoroutine = null;
    }

    void SetActiveClickArea(bool active)
    {
        if (m_ClickArea == null)
        {
            return;
        }

        m_ClickArea.SetActive(active);
    }

    void SetActiveCancleBtn(bool active)
    {
        if (m_DragCancleBtnObject != null)
        {
            m_DragCancleBtnObject.SetActive(active);
        }
    }

    /// <summary>
    /// Undoes SetClickAreaRot: the click area loses its rotation and both markers return to full
    /// alpha.
    /// </summary>
    void InitClickArea()
    {
        if (m_ClickArea != null)
        {
            m_ClickArea.transform.localRotation = Quaternion.identity;
        }
        if (m_Player1PointPanel != null)
        {
            m_Player1PointPanel.alpha = 1.0f;
        }
        if (m_Player2PointPanel != null)
        {
            m_Player2PointPanel.alpha = 1.0f;
        }
    }

    /// <summary>
    /// On the green the click area is turned to point from the ball toward the hole on screen; off
    /// the green it is reset. A z angle of 110 to 250 degrees, with the hole roughly below the ball
    /// on screen, halves the target ball's marker alpha.
    /// </summary>
    void SetClickAreaRot()
    {
        if (m_Player1 == null || m_Player2 == null || m_ClickArea == null)
        {
            return;
        }

        GolfBall g_Ball = null;
        UIPanel pilkingUIPanel = null;
        if (m_Player1.PID == m_TargetPID)
        {
            g_Ball = m_Player1;
            pilkingUIPanel = m_Player1PointPanel;
        }
        else if (m_Player2.PID == m_TargetPID)
        {
            g_Ball = m_Player2;
            pilkingUIPanel = m_Player2PointPanel;
        }
        else
        {
            return;
        }

        if (g_Ball.InCurrStageType != EBallState.Green)
        {
            InitClickArea();
        }
        else
        {
            Vector3 ball_pos = UIUtility.Get3DPostoWorldPoint(m_UICamera, g_Ball._position);
            Vector3 hole_pos = UIUtility.Get3DPostoWorldPoint(m_UICamera, m_HolePos);
            m_ClickArea.transform.localRotation = Quaternion.LookRotation(Vector3.forward, hole_pos - ball_pos);

            float rot = m_ClickArea.transform.localEulerAngles.z;
            // Only lowers the alpha; the next InitClickArea call brings it back to 1.
            if (rot >= 110.0f && rot <= 250.0f)
            {
                pilkingUIPanel.alpha = 0.5f;
            }
        }
    }

    /// <summary>
    /// Restores the arrow's base height, width, head width, club scale and rotation before showing
    /// or hiding it, so each aim starts from the base size.
    /// </summary>
    void SetActiveArrow(bool active)
    {
        if (m_ArrowObj == null)
        {
            return;
        }

        if (m_sprArraw != null)
        {
            m_sprArraw.height = m_OriArrowHeight / 3;
            m_sprArraw.width = m_OriArrowWidth;
        }

        if (m_TrArrowClub != null)
        {
            m_TrArrowClub.localScale = Vector2.one;
        }

        if (m_sprArrowHead != null)
        {
            m_sprArrowHead.width = m_OriArrowHeadWidth;
        }

        m_ArrowObj.transform.localRotation = Quaternion.identity;

        m_ArrowObj.SetActive(active);
        if (m_AreaPower != null)
        {
            m_AreaPower.gameObject.SetActive(active);
        }
        // The click-area sprite is always hidden here; SetArrow shows it again once the drag goes
        // past m_MinLength.
        if (m_sprClickArea != null)
        {
            m_sprClickArea.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Enabling does not activate the pointer directly: UpdateHolePoint decides from the hole's
    /// screen position whether it shows. The flag set at the end makes LateUpdate keep refreshing
    /// it.
    /// </summary>
    void SetActiveHolePoint(bool active)
    {
        if (m_HolePoint == null)
        {
            return;
        }

        if (active == true)
        {
            // m_UIHoleUI is read without a null check on this path and is drawn at 1.5 scale
            // during the in-game tutorial.
            UpdateHolePoint();
            if (MiniGolfAccountManager.Instance.IsTutorialIngame)
            {
                m_UIHoleUI.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            }
            else
            {
                m_UIHoleUI.transform.localScale = Vector3.one;
            }
        }
        else
        {
            m_HolePoint.SetActive(active);
        }
        m_isHolePoint = active;
    }

    /// <summary>
    /// Drives the edge pointer toward the hole. When the target ball is more than 3 units from the
    /// hole and the hole falls outside m_ScreenRect, the pointer is turned and walked out from the
    /// panel centre until it leaves the rect. When the hole is on screen, the pointer is hidden.
    /// </summary>
    void UpdateHolePoint()
    {
        if (m_HolePoint != null)
        {
            Vector3 hole_pos = m_HolePos;
            Vector3 target_pos = Vector3.zero;
            // Any PID other than player 1's uses player 2's position.
            if (m_TargetPID == m_Player1.PID)
            {
                target_pos = m_Player1._position;
            }
            else
            {
                target_pos = m_Player2._position;
            }
            // Within m_CheckDistanceHole the pointer keeps whatever position and visibility it had
            // before.
            if (Vector3.Distance(target_pos, m_HolePos) > m_CheckDistanceHole)
            {
                Vector3 ui_pos = UIUtility.Get3DPostoWorldPoint(m_UICamera, hole_pos);
                m_HolePoint.transform.position = ui_pos;

                ui_pos = m_HolePoint.transform.localPosition;

                if (m_ScreenRect.xMin > ui_pos.x || m_ScreenRect.xMax < ui_pos.x ||
                    m_ScreenRect.yMin > ui_pos.y || m_ScreenRect.yMax < ui_pos.y)
                {
                    // The world XZ offset from the hole to the camera becomes a 2D direction: x
                    // stays x and world z becomes y.
                    Vector3 dir = GolfFollowCamera.Instance._position - hole_pos;
                    dir.y = dir.z;
                    dir.z = 0;
                    dir.Normalize();
                    m_HolePoint.transform.localRotation = Quaternion.LookRotation(Vector3.forward, dir);

                    // The walk starts at the panel's local origin, in steps of 10 local units
                    // along that direction.
                    hole_pos = Vector3.zero;
                    dir = dir * 10f;
                    int index = 0;
                    // Runs while the point is strictly inside the rect, at most 101 steps. With
                    // xMax 640 and direction (1,0), it stops after 64 steps at x = 640. If the
                    // origin is not inside the rect, it does not run and the pointer stays at the
                    // origin.
                    while (index <= 100 &&
                           m_ScreenRect.xMin < hole_pos.x && m_ScreenRect.xMax > hole_pos.x &&
                           m_ScreenRect.yMin < hole_pos.y && m_ScreenRect.yMax > hole_pos.y)
                    {
                        index++;
                        hole_pos += dir;
                    }

                    // Reaching 100 steps means the walk never left the rect, as when the direction
                    // normalizes to zero, so the pointer is hidden instead.
                    if (index >= 100)
                    {
                        m_HolePoint.SetActive(false);
                        return;
                    }

                    m_HolePoint.transform.localPosition = hole_pos;

                    if (m_HolePoint.activeSelf == false)
                    {
                        m_HolePoint.SetActive(true);
                    }
                    if (m_HolePointFlag != null)
                    {
                        // Resets the flag's world rotation so it stays upright while its parent
                        // pointer turns.
                        m_HolePointFlag.rotation = Quaternion.identity;
                    }
                }
                else
                {
                    if (m_HolePoint.activeSelf == true)
                    {
                        m_HolePoint.SetActive(false);
                    }
                }
            }
        }
    }

    void UpdateHoleUI(Vector3 hole_pos)
    {
        if (m_UIHoleUI != null && m_UIHoleUI.activeSelf == true)
        {
            m_UIHoleUI.transform.position = hole_pos;
        }
    }

    /// <summary>
    /// Follows the ball each frame while the arrow is visible. Under local control it points the
    /// arrow from the drag position through the ball and sizes it from the drag distance. The
    /// stored guide direction points from the ball toward the drag, with UI y turned into world z.
    /// </summary>
    void UpdateArrow(Vector3 pos)
    {
        if (m_ArrowObj == null || m_ArrowObj.activeSelf == false)
        {
            return;
        }

        if (m_TargetPID <= 0)
        {
            return;
        }
        
        m_ArrowObj.transform.position = pos;

        // Under remote or AI control, only the arrow's position is set here; its rotation and
        // length come from SetArrowPath or AICoroutine.
        if (m_isMine == true || (GolfPlayerManager.Instance.IsSingleGame() == true && RoundManager.Instance.IsAIPlay == false))
        {
            Vector3 drag_pos = m_UICamera.ScreenToWorldPoint(InputManager.Instance.DragLastPos);
            drag_pos.z = 0.0f;
            m_ArrowObj.transform.localRotation = Quaternion.LookRotation(Vector3.forward, pos - drag_pos);
            SetArrow(pos, drag_pos);
            //카메라 방향에 따른 화살표 방향을 지정한다.
            m_GuideLineDir = drag_pos - pos;
            // SetArrow above has already drawn the guide line, so the direction written here is
            // used on the next update.
            m_GuideLineDir.z = m_GuideLineDir.y;
            m_GuideLineDir.y = 0.0f;
            m_GuideLineDir.Normalize();
        }
    }

    

    /// <summary>
    /// Draws a preview guide line from equipment stat values instead of a live drag, always
    /// pointing toward world -z from the current player's ball. It reads m_GuideLine without a null
    /// check before activating it.
    /// </summary>
    public void SetEquipGuideLine(EBallState _type, int power, int guideline, int jump)
    {
        SetGuideLineTexture(_type);
        m_GuideLine.Clear();
        if (m_GuideLine != null && m_GuideLine.gameObject.activeSelf == false)
        {
            m_GuideLine.gameObject.SetActive(true);
        }
        GolfBall pGBall = GolfBallController.Instance.GetGolfBall(GolfPlayerManager.Instance.GetCurrentPlayerPID());
        if (pGBall != null)
        {
            m_StartBallPos = pGBall._position;
            m_StartBallPos.y += 0.2f;
            m_ballRadius = pGBall.GetRadius(false);
            // The return value of SetBasePower is used as the zone's base power.
            m_BallMaxPower = GolfBallController.Instance.SetBasePower(_type);
            // power is a percentage bonus: a base of 10 with power 20 gives 12.
            m_BallMaxPower = m_BallMaxPower * (1f + ((float)power * 0.01f));
            // guideline is a percentage of m_GuideLineMax: 15 at 50 gives 7.5.
            m_GuideMaxPower = m_GuideLineMax * (float)guideline * 0.01f;
            m_JumpValuePower = jump;

            // On fairway or tee with no jump, the max power is scaled by the guide value times
            // 0.05, so 12 with a guide of 7.5 becomes 12 × 7.5 × 0.05 = 4.5.
            if (pGBall.InCurrStageType == EBallState.FairWay || pGBall.InCurrStageType == EBallState.Tee)
            {
                if (m_JumpValuePower == 0f)
                {
                    m_BallMaxPower =  m_BallMaxPower * m_GuideMaxPower * 0.05f;
                }
            }
        }

        m_GuideLineDir = Vector3.zero;
        m_GuideLineDir.z = -1.0f;
        m_GuideLineDir.Normalize();

        // A jumping club draws an arc whose control points lie at 55% and 65% of power ×
        // (m_MaxLength / 0.6) along the direction; otherwise a straight line of length power ×
        // m_MaxLength is drawn.
        if(jump > 0)
        {
            Vector3 AddXZStartPos = m_GuideLineDir * m_BallMaxPower * (GolfBallController.Instance.m_MaxLength / 0.6f);
            m_GuideLine.SetBunkerGuildeLine(m_StartBallPos, m_StartBallPos + (AddXZStartPos * 0.55f), m_StartBallPos + (AddXZStartPos * 0.65f), m_JumpValuePower);
        }
        else
        {
            // 0.6 cancels out: with a power of 4.5 and m_MaxLength 0.6 the line is 2.7 units long.
            float guideDis = m_BallMaxPower * 0.6f * (GolfBallController.Instance.m_MaxLength / 0.6f);
            m_GuideLine.SetGuildeLine(m_StartBallPos, m_StartBallPos + m_GuideLineDir * guideDis, m_ballRadius, true);
        }
    }

    public void SetGuideLineClear()
    {
        if (m_GuideLine != null && m_GuideLine.gameObject.activeSelf == true)
        {
            m_GuideLine.gameObject.SetActive(false);
        }
        m_GuideLine.Clear();
        
    }

    /// <summary>
    /// Predicts the shot from m_StartBallPos along m_GuideLineDir with a travel budget of
    /// m_BallMaxPower × length. Jumping clubs draw one arc. Otherwise it sphere-casts the ball's
    /// radius: each hit within budget draws a segment, subtracts its distance and bounces, and the
    /// first hit past the remaining budget draws the last segment and stops.
    /// </summary>
    void SetGuideLine(float length = 0.0f)
    {
        m_GuideLine.Clear();

        RaycastHit WallHit;
        Ray SphereRay = new Ray(m_StartBallPos, m_GuideLineDir);
        bool first = true;

        Vector3 RayDir = Vector3.zero;
        RayDir = m_GuideLineDir;
        Vector3 PrevRayDir = m_GuideLineDir;
        Vector3 AddXZStartPos = m_StartBallPos;
        
        // Spin settings are read here but do not feed the trace below.
        bool isSpin = panelPopupBallSpin.IsSpin;
        Vector3 spinDir = panelPopupBallSpin.SpinDir;
        
        float spinPower = panelPopupBallSpin.SpinPower;
        bool isSpinValue = false;
        // A jump value above zero means a single arc; the wall trace is skipped.
        if (m_JumpValuePower > 0)
        {
            Vector3 AddXZDir = RayDir * m_BallMaxPower * (length / 0.6f);

            m_GuideLine.SetBunkerGuildeLine(m_StartBallPos, m_StartBallPos + (AddXZDir * 0.55f), m_StartBallPos + (AddXZDir * 0.65f), m_JumpValuePower);
        }
        else
        {
            // 0.6 cancels, so a power of 5 with a drag length of 0.4 gives a budget of 2 world
            // units.
            float guideDis = m_BallMaxPower * 0.6f * (length / 0.6f);

            while (true)
            {
               
                // Infinite range with the wall and ground mask; a miss goes to the else branch.
                if (Physics.SphereCast(SphereRay, m_ballRadius, out WallHit, Mathf.Infinity, m_LayerMask))
                {
                    // The hit lies beyond the remaining budget, so the last segment is drawn. The
                    // first segment starts at the ball; later ones start at AddXZStartPos, the end
                    // point returned by the previous SetGuildeLine.
                    if (guideDis - WallHit.distance < 0)
                    {
                        if(first == true)
                        {
                            m_GuideLine.SetGuildeLine(m_StartBallPos, m_StartBallPos + RayDir * guideDis, m_ballRadius, true);
                            first = false;
                        }
                        else
                        {
                            m_GuideLine.SetGuildeLine(AddXZStartPos, AddXZStartPos + RayDir * guideDis, m_ballRadius, true);
                        }
                        break;
                    }
                    // Subtracting before the bounce makes the budget shrink with each wall; under
                    // 0.1 left, the next segment is marked with isSpinValue.
                    guideDis -= WallHit.distance;
                    isSpinValue = false;
                    if (guideDis < 0.1f)
                    {
                        isSpinValue = true;
                    }
                    Vector3 rayInDir = RayDir.normalized;
                    Vector3 inNomal = WallHit.normal;
                    // GetReflection damps the bounce; the next cast starts at the hit point.
                    RayDir = GetReflection(inNomal, rayInDir);
                    SphereRay = new Ray(WallHit.point, RayDir);
                    
                    // Ground objects are climbed rather than bounced off: up to 50 rays from the
                    // last start, tilted upward in y steps of 0.02, are tried. The first one whose
                    // hit is not tagged Ground and fits the budget becomes the next segment.
                    if (WallHit.transform.gameObject.layer == LayerMask.NameToLayer("GroundObject") || WallHit.transform.gameObject.layer == LayerMask.NameToLayer("GroundObjectHide"))
                    {
                        bool groundHit = false;

                        // The tilt is added as a raw y component to the previous direction, so 1.0
                        // is about 45 degrees for a unit horizontal direction.
                        for(float yValue = 0.02f; yValue <= 1.0f; yValue +=0.02f)
                        {
                            SphereRay = new Ray(AddXZStartPos, new Vector3(PrevRayDir.x, yValue, PrevRayDir.z));
                            if (Physics.SphereCast(SphereRay, m_ballRadius, out WallHit, Mathf.Infinity, m_LayerMask) && 
                                WallHit.collider.tag != "Ground")
                            {
                                if (guideDis - WallHit.distance < 0)
                                {
                                    continue;
                                }
                                guideDis -= WallHit.distance;
                                rayInDir = SphereRay.direction.normalized;
                                inNomal = WallHit.normal;
                                RayDir = GetReflection(inNomal, rayInDir);
                                SphereRay = new Ray(WallHit.point, RayDir);

                                AddXZStartPos = m_GuideLine.SetGuildeLine(AddXZStartPos, WallHit.point, m_ballRadius, isSpinValue);
                                PrevRayDir = RayDir;
                                groundHit = true;
                                first = false;
                                break;
                            }
                        }

                        // When no tilt fits, what remains of the budget is drawn straight along
                        // RayDir and the trace ends.
                        if (groundHit == false)
                        {
                            if (first == true)
                            {
                                m_GuideLine.SetGuildeLine(m_StartBallPos, m_StartBallPos + RayDir * guideDis, m_ballRadius, isSpinValue);
                                first = false;
                            }
                            else
                            {
                                m_GuideLine.SetGuildeLine(WallHit.point, WallHit.point + RayDir * guideDis, m_ballRadius, isSpinValue);
                                first = false;
                            }
                            break;
                        }
                    }
                    else
                    {
                        // A plain wall: draws up to the hit and continues from the returned end
                        // point with the reflected direction.
                        AddXZStartPos = m_GuideLine.SetGuildeLine(AddXZStartPos, WallHit.point, m_ballRadius, isSpinValue);
                        first = false;
                        PrevRayDir = RayDir;
                    }
                }
                else
                {
                    bool groundHit = false;

                    isSpinValue = false;
                    for (float yValue = 0.0f; yValue <= -0.5f; yValue -= 0.02f)
                    {
                        SphereRay = new Ray(AddXZStartPos, new Vector3(PrevRayDir.x, yValue, PrevRayDir.z));

                        if (Physics.SphereCast(SphereRay, m_ballRadius, out WallHit, Mathf.Infinity, m_LayerMask) &&
                            WallHit.transform.gameObject.layer != LayerMask.NameToLayer("GroundObject") &&
                            WallHit.transform.gameObject.layer != LayerMask.NameToLayer("GroundObjectHide"))
                        {
                            if (guideDis - WallHit.distance < 0)
                            {
                                continue;
                            }
                            guideDis -= WallHit.distance;
                            if (guideDis < 0.1f)
                            {
                                isSpinValue = true;
                            }
                            Vector3 rayInDir = SphereRay.direction.normalized;
                            Vector3 inNomal = WallHit.normal;
                            RayDir = GetReflection(inNomal, rayInDir);
                            SphereRay = new Ray(WallHit.point, RayDir);
                            
                            AddXZStartPos = m_GuideLine.SetGuildeLine(AddXZStartPos, WallHit.point, m_ballRadius, isSpinValue);
                            first = false;
                            PrevRayDir = RayDir;
                            groundHit = true;
                            break;
                        }
                    }

                    // When no ground hit was found, the remaining budget is drawn as a straight
                    // segment and tracing ends.
                    if (groundHit == false)
                    {
                        if (first == true)
                        {
                            m_GuideLine.SetGuildeLine(m_StartBallPos, m_StartBallPos + RayDir * guideDis, m_ballRadius, true);
                            first = false;
                        }
                        else
                        {
                            m_GuideLine.SetGuildeLine(WallHit.point, WallHit.point + RayDir * guideDis, m_ballRadius, true);
                        }
                        
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reflects a direction off a surface with the part along the normal damped: out = in + 2 ×
    /// 0.735 × (−n·in) × n. With in (1,0,−1) and n (0,0,1) the result is (1,0,0.47). The result is
    /// not normalized; Ray normalizes its direction.
    /// </summary>
    private Vector3 GetReflection(Vector3 _inNomal, Vector3 _inDir)
    {
        float dotVelocityNormal = -Vector3.Dot(_inNomal, _inDir);
        // Keeps 73.5% of the normal component before doubling, so the outgoing normal part is 47%
        // of the incoming one rather than 100%.
        dotVelocityNormal = dotVelocityNormal - (dotVelocityNormal * 0.265f);
        Vector3 addVelff = dotVelocityNormal * _inNomal * 2.0f;
        Vector3 outDir = addVelff + _inDir;
        return outDir;
    }

    /// <summary>
    /// Moves the click area, its sprite and the power bar onto the target ball, skipping hidden
    /// widgets and a PID of zero or less.
    /// </summary>
    void UpdateCilckAreaPos(Vector3 pos)
    {
        if (m_TargetPID <= 0)
        {
            return;
        }

        if (m_ClickArea != null && m_ClickArea.activeSelf == true)
        {
            m_ClickArea.transform.position = pos;
        }
        if (m_sprClickArea != null && m_sprClickArea.gameObject.activeSelf == true)
        {
            m_sprClickArea.transform.position = pos;
        }
        if (m_AreaPower != null && m_AreaPower.gameObject.activeSelf == true)
        {
            m_AreaPower.transform.position = pos;
        }
    }

    /// <summary>
    /// Handles only the press-down on the click area. In the tutorial it is ignored until the hint
    /// is visible; multi-touch is ignored; aiming starts only under local control.
    /// </summary>
    void OnPressFunction(GameObject go, bool state)
    {
        if (go == m_ClickArea && state == true)
        {
            // Reads m_Tutorial without a null check while the in-game tutorial is on.
            if (MiniGolfAccountManager.Instance.IsTutorialIngame && !m_Tutorial.activeInHierarchy)
            {
                return;
            }
            StopClubChange();

            // Two or more fingers are skipped, so a pinch on the click area does not start a shot.
            if (Input.touchCount >= 2)
            {
                return;
            }
            if (m_isMine == true || (GolfPlayerManager.Instance.IsSingleGame() == true && RoundManager.Instance.IsAIPlay == false))
            {              
                SetBallCatch(m_isMine);
            }
        }
    }

    /// <summary>
    /// Starts aiming. It records the catch time, swaps the click area for the cancel button, hides
    /// the markers and tutorial hints, shows the arrow, tells the ball controller, and captures the
    /// guide-line inputs. On the local turn in multiplayer it also sends the first arrow state.
    /// </summary>
    void SetBallCatch(bool isMine)
    {
        m_BallCatchStartTime = TimeHelper.realtimeSinceStartup;

        SetActiveClickArea(false);
        SetActiveCancleBtn(true);

        SetVisiblePlayerPoint(false);
        // Before CompleteMsg the tutorial balloon and hint close; afterwards the first-time drag
        // hint moves from state 1 to 2.
        if (MiniGolfAccountManager.Instance.TutorialStep < CommonDefine.TutorialStepTypes.CompleteMsg)
        {
            if (m_Tutorial != null)
            {
                m_Tutorial.SetActive(false);
            }
            StopCoroutine("TouchTutorialCheck");
            m_tutorialMessage.DeactiveBalloon();
        }
        else
        {
            int _tutorial = PlayerPrefs.GetInt("Tutorial");
            if (_tutorial == 1)
            {
                if (m_Tutorial != null)
                {
                    m_Tutorial.SetActive(false);
                }
                PlayerPrefs.SetInt("Tutorial", 2);
                StopCoroutine("TutorialCheck");
            }
        }

        // m_sprClickArea and m_AreaPower are read without null checks here.
        m_sprClickArea.transform.position = m_ClickArea.transform.position;
        m_AreaPower.transform.position = m_ClickArea.transform.position;
        SetActiveArrow(true);

        GolfBallController.Instance.SetBallCatch(isMine);

        GolfBall pGBall = GolfBallController.Instance.GetGolfBall(GolfPlayerManager.Instance.GetCurrentPlayerPID());
        if (pGBall != null)
        {
            m_StartBallPos = pGBall._position;
            m_StartBallPos.y += 0.2f;
            m_ballRadius = pGBall.GetRadius(false);
            // The same fairway/tee scaling as SetEquipGuideLine, but taken from the live ball and
            // the current player's stats.
            m_BallMaxPower = pGBall.GetMaxPower();
            m_GuideMaxPower = GolfPlayerManager.Instance.GetCurrentPlayer().GetGuidLineValue(m_GuideLineMax);
            m_JumpValuePower = GolfPlayerManager.Instance.GetCurrentPlayer().GetEquipClubJumpAngle(false);

            if (pGBall.InCurrStageType == EBallState.FairWay || pGBall.InCurrStageType == EBallState.Tee)
            {
                if (m_JumpValuePower == 0f)
                {
                    m_BallMaxPower = m_BallMaxPower * m_GuideMaxPower * 0.05f;
                }
            }
        }

        // In multiplayer on the local turn, the arrow is positioned now so the sent state matches
        // what is shown.
        if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn() == true)
        {
            if (m_TargetPID == m_Player1.PID)
            {
                m_TargetPos = UIUtility.Get3DPostoWorldPoint(m_UICamera, m_Player1._position);
            }
            else if (m_TargetPID == m_Player2.PID)
            {
                m_TargetPos = UIUtility.Get3DPostoWorldPoint(m_UICamera, m_Player2._position);
            }
            else
            {
                m_TargetPos = Vector3.zero;
            }
            UpdateArrow(m_TargetPos);
            GameNetworkManager.Instance.SendArrowPath(CAction.EArrowState.None);
        }
    }

    /// <summary>
    /// Used by AICoroutine: the arrow points from start toward dir, the guide direction is set
    /// opposite to that on screen, and dis passes through GetDragLength before it sets the size and
    /// guide line.
    /// </summary>
    void SetArrow(Vector3 start, Vector3 dir, float dis)
    {
        if (m_sprArraw == null)
        {
            return;
        }
        m_ArrowObj.transform.localRotation = Quaternion.LookRotation(Vector3.forward, dir - start);

        m_GuideLineDir = start - dir;
        m_GuideLineDir.z = m_GuideLineDir.y;
        m_GuideLineDir.y = 0.0f;
        m_GuideLineDir.Normalize();
        dis = GolfBallController.Instance.GetDragLength(dis);
        // Pixel length is the drag length times the tripled base height: 0.3 × 120 = 36.
        int length = (int)(dis * m_OriArrowHeight);

        SetArrow(dis, length);
        SetGuideLine(dis);
    }

    /// <summary>
    /// The drag length comes from the two UI points through the controller; the caller sets the
    /// rotation and guide direction.
    /// </summary>
    void SetArrow(Vector3 start, Vector3 end)
    {
        if (m_sprArraw == null)
        {
            return;
        }

        float dis = GolfBallController.Instance.GetDragLength(start, end);
        int length = (int)(dis * m_OriArrowHeight);
        
        SetArrow(dis, length);
        SetGuideLine(dis);
    }

    /// <summary>
    /// Shrinks the club icon, shaft and head back to their base sizes over 0.1 s, removing dt / 0.1
    /// of the excess each frame, then hides the arrow. Integer rounding can leave a few pixels,
    /// which SetActiveArrow(false) resets exactly.
    /// </summary>
    IEnumerator SetArrowEnd()
    {
        float _scaleTime = 0.1f;
        float TotalTime = 0.1f;
        float _length = m_EndArrowLength;
        m_EndArrowLength /= TotalTime;

        // The excess over base size is taken once at the start, so each frame removes a fixed part
        // of it.
        float _clubScale = m_TrArrowClub.localScale.x - 1.0f;
        float _arrowY = m_sprArraw.height - (m_OriArrowHeight / 3);
        float _arrowx = m_sprArraw.width - m_OriArrowWidth;
        float _arrowhead = m_sprArrowHead.width - m_OriArrowHeadWidth;
        float time = 0.0f;

        while (_scaleTime > 0)
        {
            time = TimeHelper.CheckDeltaTime;
            if (m_TrArrowClub != null)
            {
                Vector2 _size = m_TrArrowClub.localScale;
                _size.x -= _clubScale / TotalTime * time;
                _size.y -= _clubScale / TotalTime * time;
                m_TrArrowClub.localScale = _size;
            }

            if (m_sprArraw != null)
            {
                m_sprArraw.height -= (int)(_arrowY / TotalTime* time);
                m_sprArraw.width -= (int)(_arrowx / TotalTime * time);
            }
             if(m_sprArrowHead != null)
            {
                m_sprArrowHead.width -= (int)(_arrowhead / TotalTime * time);
            }


            _scaleTime -= time;
            yield return null;
        }

        // SetActiveArrow restores the exact base sizes after the frame-by-frame shrink.
        SetActiveArrow(false);
    }

    /// <summary>
    /// Sizes and colors the arrow from a drag length. value = length / base / m_MaxLength, clamped
    /// to 0..1. With base 120, m_MaxLength 0.6 and dis 0.3: length 36, value 0.5, shaft height (36
    /// + 60) × 1.25 = 120, width 1.5 × base, power bar half as wide as the click sprite.
    /// </summary>
    void SetArrow(float dis, int length)
    {
        // The click-area sprite and guide line show only once the drag is past m_MinLength and
        // hide again below it.
        if (dis > GolfBallController.Instance.m_MinLength)
        {
            if (m_sprClickArea != null && m_sprClickArea.gameObject.activeSelf == false)
            {
                m_sprClickArea.gameObject.SetActive(true);
            }
            if (m_GuideLine != null && m_GuideLine.gameObject.activeSelf == false)
            {
                m_GuideLine.gameObject.SetActive(true);
            }
        }
        else if (dis <= GolfBallController.Instance.m_MinLength)
        {
            if (m_sprClickArea != null && m_sprClickArea.gameObject.activeSelf == true)
            {
                m_sprClickArea.gameObject.SetActive(false);
            }
            if (m_GuideLine != null && m_GuideLine.gameObject.activeSelf == true)
            {
                m_GuideLine.gameObject.SetActive(false);
            }
        }
        
        // Clamped so the icon and shaft stop growing past a full drag.
        float value = length / (float)m_OriArrowHeight / GolfBallController.Instance.m_MaxLength;
        float clubScale = 1.0f;
        if (value < 0)
        {
            value = 0;
        }
        else if (value > 1)
        {
            value = 1;
        }

        // The club icon grows only past 20%: at value 1 its scale is 1 + 0.8 × 0.8 = 1.64.
        if (value > 0.2f)
        {
            clubScale += m_ArrowClubScale * (value - 0.2f);
        }
        m_EndArrowLength = length;
        if (m_TrArrowClub != null)
        {
            m_TrArrowClub.localScale = new Vector2(clubScale, clubScale);
        }

        // Height grows faster than length: value 1 adds one base height and then multiplies by
        // 1.5.
        m_sprArraw.height = (int)((length + (m_OriArrowHeight * value)) * (1.0f + (0.5f * value)));
        m_sprArraw.width = m_OriArrowWidth + (int)(m_OriArrowWidth * value);

        // Reads m_sprClickArea without a null check.
        if (m_AreaPower != null)
        {
            m_AreaPower.width = (int)(m_sprClickArea.width* value);
        }

        if (m_sprArrowHead != null)
        {
            m_sprArrowHead.width = m_OriArrowHeadWidth + (int)(m_OriArrowHeadWidth * value);
        }

        // Colors in bands of 0.15: dis 0 to 0.15 is (1,1,1), 0.3 reaches (0.67,1,0.35), 0.45
        // reaches (1,0.82,0.35), and 0.6 reaches (1,0.27,0.27). Past 0.6 the last band keeps the
        // same slope.
        if (dis >= 0 && dis < 0.15f)
        {
            m_CurrColor.r = 1f;
            m_CurrColor.g = 1f;
            m_CurrColor.b = 1f;
        }
        else if (dis >= 0.15f && dis < 0.3f)
        {
            float subValue = (dis - 0.15f) / 0.15f;
            m_CurrColor.r = (1 - (0.33f * subValue));
            m_CurrColor.g = 1f;
            m_CurrColor.b = (1 - (0.65f * subValue));
        }
        else if (dis >= 0.3f && dis < 0.45f)
        {
            float subValue = (dis - 0.3f) / 0.15f;
            m_CurrColor.r = 0.67f + (0.33f * subValue);
            m_CurrColor.g = 1f - (0.18f * subValue);
            m_CurrColor.b = 0.35f;
        }
        else
        {
            float subValue = (dis - 0.45f) / 0.15f;
            m_CurrColor.r = 1f;
            m_CurrColor.g = 0.82f - (0.55f * subValue);
            m_CurrColor.b = 0.35f - (0.08f * subValue);
        }

        if (m_sprArrowColor != null)
        {
            m_sprArrowColor.color = m_CurrColor;
        }
        if (m_sprArrowBack != null)
        {
            m_sprArrowBack.color = m_CurrColor;
        }
    }

    /// <summary>
    /// Plays the hover clip once while a drag hovers over the cancel button; repeated drag-over
    /// events do not restart it.
    /// </summary>
    void OnCancleDragOver(GameObject go)
    {
        if (m_CancleAni.IsPlaying(m_CancleHoverAniClip.name) == false)
        {
            m_CancleAni.Play(m_CancleHoverAniClip.name);
        }
    }

    void OnCancleDragOut(GameObject go)
    {
        if (m_CancleAni.IsPlaying(m_CancleHoverAniClip.name) == true)
        {
            m_CancleAni.Stop(m_CancleHoverAniClip.name);
            m_CancleEffect.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// go is the cancel button and target is the dragged object; only the click area dropped onto
    /// the button cancels the shot.
    /// </summary>
    void OnDragCancle(GameObject go, GameObject target)
    {
        // Stopping the hover clip and zeroing the effect scale first keeps the hover state from
        // showing under the cancel clip.
        if (m_DragCancleBtnObject == go && m_ClickArea == target)
        {
            if (m_CancleAni.IsPlaying(m_CancleHoverAniClip.name) == true)
            {
                m_CancleAni.Stop(m_CancleHoverAniClip.name);
            }

            m_CancleEffect.localScale = Vector3.zero;

            StartCoroutine(StartCancleAni());

            // In the tutorial the hint comes back after a cancel so the player is guided to try
            // again.
            if (MiniGolfAccountManager.Instance.IsTutorialIngame && !m_Tutorial.activeInHierarchy)
            {
                if (m_Tutorial != null)
                {
                    m_Tutorial.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Raises isCancleCheck for the length of the cancel clip. The flag is cleared only if a
    /// current ball still exists afterward; otherwise it stays true.
    /// </summary>
    IEnumerator StartCancleAni()
    {
        m_CancleAni.Play(m_CancleAniClip.name);
        GolfBallController.Instance.isCancleCheck = true;
        m_GuideLine.gameObject.SetActive(false);
        SetActiveArrow(false);

        SetPlayerPoint(m_TargetPID, true);
        // The wait uses the clip's length, so the flag covers the whole cancel animation.
        yield return new WaitForSeconds(m_CancleAniClip.length);
        GolfBall g_ball = GolfBallController.Instance.GetGolfBall(GolfPlayerManager.Instance.GetCurrentPlayerPID());
        if (g_ball == null)
        {
            yield break;
        }
        GolfBallController.Instance.isCancleCheck = false;
    }

    public void OppenentTurnEndHideUI()
    {
        m_GuideLine.gameObject.SetActive(false);
        SetActiveArrow(false);
    }

    /// <summary>
    /// Immediate cancel without the animation: it clears isCancleCheck at once and brings back the
    /// target's marker.
    /// </summary>
    public void DragCancle()
    {
        m_GuideLine.gameObject.SetActive(false);
        SetActiveArrow(false);

        SetPlayerPoint(m_TargetPID, true);
        GolfBallController.Instance.isCancleCheck = false;

        if (MiniGolfAccountManager.Instance.IsTutorialIngame && !m_Tutorial.activeInHierarchy)
        {
            if (m_Tutorial != null)
            {
                m_Tutorial.SetActive(true);
            }
        }
    }

    #region

    /// <summary>
    /// Shows the hole intro card. Tutorial steps load their picture from local resources; other
    /// rounds load it asynchronously from an asset bundle through OnCompleteResourceLoad. It also
    /// fills the par label and plays the in-clip.
    /// </summary>
    public void OnIntroAni()
    {
        m_IntroObject.SetActive(true);

        ReferenceTable.CRefStageMap mapInfo = RoundManager.Instance.GetCurrMapInfo();
        if (mapInfo != null && m_IntroTexture != null)
        {
            if (MiniGolfAccountManager.Instance.TutorialStep == CommonDefine.TutorialStepTypes.Step1)
            {
                m_IntroTexture.mainTexture = ResourceManager.Load("UI/Stage/Tex_Tutorial1/" + mapInfo.IntroIconID) as Texture;
            }
            else if (MiniGolfAccountManager.Instance.TutorialStep == CommonDefine.TutorialStepTypes.Step2)
            {
                m_IntroTexture.mainTexture = ResourceManager.Load("UI/Stage/Tex_Tutorial2/" + mapInfo.IntroIconID) as Texture;
            }
            else if (MiniGolfAccountManager.Instance.TutorialStep == CommonDefine.TutorialStepTypes.Step3)
            {
                // Step3 reuses the Tutorial2 folder with every "2" in the icon ID replaced by "3",
                // so "a2_12" would become "a3_13".
                string iconID = mapInfo.IntroIconID;
                iconID = iconID.Replace("2", "3");
                m_IntroTexture.mainTexture = ResourceManager.Load("UI/Stage/Tex_Tutorial2/" + iconID) as Texture;
            }
            else
            {
                // Asynchronous: the texture appears when OnCompleteResourceLoad runs, possibly
                // after the in-clip has started.
                ResourceManager.AssetBundleLoad(mapInfo.IntroIconID, CommonDefine.AssetBundleObjectTypes.StageTextureIntro, OnCompleteResourceLoad);
            }
        }

        if (m_LaberIntroPar != null)
        {
            m_LaberIntroPar.text = string.Format("Par {0}", RoundManager.Instance.GetCurrRoundPar());
        }

        if (m_IntroAni != null && m_IntroinAniClip != null)
        {
            m_IntroAni.Play(m_IntroinAniClip.name);
        }
    }
   
    /// <summary>
    /// Ignores is_default and name; a null object leaves the current texture in place.
    /// </summary>
    void OnCompleteResourceLoad(bool is_default, string name, UnityEngine.Object obj)
    {
        if(obj != null && m_IntroTexture != null)
        {
            m_IntroTexture.mainTexture = obj as Texture;
        }
    }

    /// <summary>
    /// The caller runs this as a coroutine. The out-clip is started so that it ends exactly _delay
    /// seconds after the start: a delay of 3 with a 0.5 s clip waits 2.5 s first. After that, the
    /// round music begins.
    /// </summary>
    public IEnumerator DisableIntro(float _delay)
    {
        AudioManager.Instance.PlayAudioClip(m_IntroSoundClip, AudioType.Effect);
        // A delay shorter than the clip makes this wait zero or negative.
        yield return new WaitForSeconds(_delay - m_IntroOutAniClip.length);
        m_IntroAni.Play(m_IntroOutAniClip.name);
        yield return new WaitForSeconds(m_IntroOutAniClip.length);
        m_IntroObject.SetActive(false);
        RoundManager.Instance.PlayRoundBGM();
    }

    #endregion

    #region EquipChange

    /// <summary>
    /// Animates the club strip for a zone change. Null player or same zone skips the animation.
    /// Otherwise the strip resets to the previous zone, plays that slot's off clip, slides the
    /// selector to the new slot, and ends early if no club is equipped. With a club, it plays the
    /// on clip, flies the icon to m_ClubChangeAni and plays the change animation. Every exit calls
    /// CheckIngameTouchTutorial.
    /// </summary>
    IEnumerator ClubChangeStartCoroutine(EBallState prevType, EBallState checkType, GolfPlayer player)
    {
        if (player == null)
        {
            CheckIngameTouchTutorial(checkType);
            yield break;
        }

        // Same zone: the click area is only re-aimed toward the hole and the tutorial check runs.
        if (prevType == checkType)
        {
            SetClickAreaRot();
            CheckIngameTouchTutorial(checkType);
            yield break;
        }

        // Posing the strip for the previous zone first makes the selector start from that slot.
        InitClubChange(prevType);
        m_ClubChange.SetActive(true);
        AudioManager.Instance.PlayAudioClip(m_EquipChangeAppear, AudioType.Effect);
        // With no previous zone there is no off clip, so the slide begins at once.
        if (prevType != EBallState.None)
        {
            yield return new WaitForSeconds(AnimationPlayClubChange(prevType, false));
        }

        EquipItemInfo _info = GetStageEquipInfo(player, checkType);

        Vector3 curr_pos = m_MoveClub.localPosition;
        Vector3 dest_pos = Vector3.zero;
        Texture _clubIcon = null;
        string _bottomName = string.Empty;
        // Tee slides to the driver slot's x as it is; the other zones slide to the negated x of
        // their slot. OB, Water and None end the sequence here.
        switch (checkType)
        {
            case EBallState.Tee:
                dest_pos = m_FairwayDriverInfo.m_ClubChangeAni.transform.localPosition;
                _clubIcon = m_FairwayDriverInfo.m_TextureClubIcon.mainTexture;
                _bottomName = m_FairwayDriverInfo.m_BottomIcon.spriteName;
                break;
            case EBallState.FairWay:
                dest_pos = m_IronInfo.m_ClubChangeAni.transform.localPosition;
                dest_pos.x *= -1;
                _clubIcon = m_IronInfo.m_TextureClubIcon.mainTexture;
                _bottomName = m_IronInfo.m_BottomIcon.spriteName;
                break;
            case EBallState.Bunker:
                dest_pos = m_SandWedgeInfo.m_ClubChangeAni.transform.localPosition;
                dest_pos.x *= -1;
                _clubIcon = m_SandWedgeInfo.m_TextureClubIcon.mainTexture;
                _bottomName = m_SandWedgeInfo.m_BottomIcon.spriteName;
                break;
            case EBallState.Green:
                dest_pos = m_GreenPutterInfo.m_ClubChangeAni.transform.localPosition;
                dest_pos.x *= -1;
                _clubIcon = m_GreenPutterInfo.m_TextureClubIcon.mainTexture;
                _bottomName = m_GreenPutterInfo.m_BottomIcon.spriteName;
                break;
            default:
                m_ClubChangeCoroutine = null;
                CheckIngameTouchTutorial(checkType);
                yield break;
        }

        float start = UnityEngine.Time.time;

        // Moves at m_ClubChangeSpeed per second until it is within 0.05; the snap after the loop
        // removes the last gap.
        while (Vector3.Distance(curr_pos, dest_pos) >= 0.05f)
        {

            curr_pos = Vector3.MoveTowards(curr_pos, dest_pos, TimeHelper.updateDeltaTime * m_ClubChangeSpeed);
            m_MoveClub.localPosition = curr_pos;
            yield return null;
        }

        AnimationClip _effectAni = null;
        if (MiniGolfAccountManager.Instance.IsMyPidCheck(player.PID))
        {
            _effectAni = m_ClubChangeEffect;
        }
        else
        {
            _effectAni = m_ClubChangeRivalEffect;
        }
       
        m_MoveClub.localPosition = dest_pos;
        // A player with no club equipped for this zone ends the sequence here with the overlay
        // hidden.
        if (_info == null)
        {
            m_ClubChange.SetActive(false);
            SetClickAreaRot();
            m_ClubChangeCoroutine = null;
            CheckIngameTouchTutorial(checkType);
            yield break;
        }
        // The equipped club's type replaces whatever the effect slot held before.
        m_EffectClubInfo.m_Type = (CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType;
        yield return new WaitForSeconds(AnimationPlayClubChange(checkType, true) + 0.2f);

        m_ClubChange.SetActive(false);
        
        // The icon texture is written into m_EffectClubInfo.m_TextureClubIcon through ref.
        EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_EffectClubInfo.m_TextureClubIcon);
        m_trFlyingClub.localPosition = Vector3.zero;
        m_trFlyingClub.localScale = Vector3.one;

        m_EffectClubInfo.m_LbClubName.text = _info.EquipTableInfo.Name.ToString();
        m_EffectClubInfo.m_ClubChangeAni.gameObject.SetActive(true);
        m_EffectClubInfo.m_BottomIcon.spriteName = _bottomName;

        dest_pos = m_ClubChangeAni.transform.position;
        float destdis = Vector3.Distance(m_trFlyingClub.position, dest_pos);
        // The flight runs only when the icon is more than 0.5 world units away. For 0.2 s it moves
        // 10 × dt of the remaining gap per frame.
        if (destdis > 0.5f)
        {
            float waitTime = 0.2f;
            while (waitTime > 0)
            {
                m_trFlyingClub.position = Vector3.Lerp(m_trFlyingClub.position, dest_pos, TimeHelper.CheckDeltaTime * 10f);
                float Distance = Vector3.Distance(m_trFlyingClub.position, dest_pos);
                // The scale tracks the remaining distance as a fraction of the start: halfway
                // there the icon is at 0.5.
                m_trFlyingClub.localScale = Vector3.one * (Distance / destdis);

                waitTime -= TimeHelper.CheckDeltaTime;
                yield return null;
            }
        }

        if (prevType != checkType)
        {
            m_ClubChangeAni.Play(m_ClubChangeAni.clip.name);
        }

        m_EffectClubInfo.m_ClubChangeAni.gameObject.SetActive(false);

        SetClickAreaRot();
        m_ClubChangeCoroutine = null;

        CheckIngameTouchTutorial(checkType);
    }

    void OnEventClubChange()
    {
        if (m_EquipChangeSuccess != null)
        {
            AudioManager.Instance.PlayAudioClip(m_EquipChangeSuccess, AudioType.Effect);
        }
    }

    void OnEventClubChoice()
    {
        if (m_EquipChangeChoice != null)
        {
            AudioManager.Instance.PlayAudioClip(m_EquipChangeChoice, AudioType.Effect);
        }
    }

    void StopEffectClubAnimation()
    {
        m_EffectClubInfo.m_ClubChangeAni.Stop();
        m_EffectClubInfo.m_ClubChangeAni.gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps a zone to the equipped club through the slots' m_Type: Tee is the driver, FairWay the
    /// iron, Bunker the wedge and Green the putter. Other zones and a null player give null.
    /// </summary>
    EquipItemInfo GetStageEquipInfo(GolfPlayer player, EBallState type)
    {
        if (player == null)
        {
            return null;
        }
        EquipItemInfo _info = null;
        switch (type)
        {
            case EBallState.Tee:
                _info = player.GetEquipInfo(m_FairwayDriverInfo.m_Type);
                break;
            case EBallState.FairWay:
                _info = player.GetEquipInfo(m_IronInfo.m_Type);
                break;
            case EBallState.Bunker:
                _info = player.GetEquipInfo(m_SandWedgeInfo.m_Type);
                break;
            case EBallState.Green:
                _info = player.GetEquipInfo(m_GreenPutterInfo.m_Type);
                break;
        }
        return _info;
    }

    /// <summary>
    /// Restarts the on or off clip on the zone's slot and returns its length for the caller to wait
    /// on; zones without a slot play nothing and return 0.
    /// </summary>
    float AnimationPlayClubChange(EBallState type, bool isOn)
    {
        AnimationClip clip = null;
        if (isOn == true)
        {
            clip = m_ClubChangeOn;
        }
        else
        {
            clip = m_ClubChangeOff;
        }
        switch (type)
        {
            case EBallState.Tee:              
                m_FairwayDriverInfo.m_ClubChangeAni.Stop();
                m_FairwayDriverInfo.m_ClubChangeAni.Play(clip.name);
                break;
            case EBallState.FairWay:              
                m_IronInfo.m_ClubChangeAni.Stop();
                m_IronInfo.m_ClubChangeAni.Play(clip.name);
                break;
            case EBallState.Bunker:                
                m_SandWedgeInfo.m_ClubChangeAni.Stop();
                m_SandWedgeInfo.m_ClubChangeAni.Play(clip.name);
                break;
            case EBallState.Green:                
                m_GreenPutterInfo.m_ClubChangeAni.Stop();
                m_GreenPutterInfo.m_ClubChangeAni.Play(clip.name);
                break;
            default:
                return 0.0f;
        }
        return clip.length;
    }

    /// <summary>
    /// Poses every slot at the end of the off clip. The given zone's slot instead gets the off clip
    /// with m_ClubChangeOn.length as the third argument. Zones other than the five listed leave the
    /// slots as they are.
    /// </summary>
    void InitAnimationClubChange(EBallState type)
    {
        switch (type)
        {
            case EBallState.None:
                UIUtility.InitAnimation(m_FairwayDriverInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_SandWedgeInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_GreenPutterInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_IronInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                break;
            case EBallState.Tee:
                UIUtility.InitAnimation(m_FairwayDriverInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOn.length);
                UIUtility.InitAnimation(m_SandWedgeInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_GreenPutterInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_IronInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                break;
            case EBallState.FairWay:
                UIUtility.InitAnimation(m_FairwayDriverInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_SandWedgeInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_GreenPutterInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_IronInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOn.length);
                break;
            case EBallState.Bunker:
                UIUtility.InitAnimation(m_FairwayDriverInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_SandWedgeInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOn.length);
                UIUtility.InitAnimation(m_GreenPutterInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_IronInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                break;
            case EBallState.Green:
                UIUtility.InitAnimation(m_FairwayDriverInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_SandWedgeInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                UIUtility.InitAnimation(m_GreenPutterInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOn.length);
                UIUtility.InitAnimation(m_IronInfo.m_ClubChangeAni.gameObject, m_ClubChangeOff, m_ClubChangeOff.length);
                break;
        }
    }

    /// <summary>
    /// Puts the selector at the negated x of the zone's slot, or at zero for None; other zones
    /// leave it where it is.
    /// </summary>
    void InitMoveClubPos(EBallState type)
    {
        switch (type)
        {
            case EBallState.None:
                m_MoveClub.localPosition = Vector3.zero;
                break;
            case EBallState.Tee:
                m_MoveClub.localPosition = new Vector3(-m_FairwayDriverInfo.m_ClubChangeAni.transform.localPosition.x, 0, 0);
                break;
            case EBallState.FairWay:
                m_MoveClub.localPosition = new Vector3(-m_IronInfo.m_ClubChangeAni.transform.localPosition.x, 0, 0);
                break;
            case EBallState.Bunker:
                m_MoveClub.localPosition = new Vector3(-m_SandWedgeInfo.m_ClubChangeAni.transform.localPosition.x, 0, 0);
                break;
            case EBallState.Green:
                m_MoveClub.localPosition = new Vector3(-m_GreenPutterInfo.m_ClubChangeAni.transform.localPosition.x, 0, 0);
                break;
        }
    }

    /// <summary>
    /// Copies the current zone's slot icon and type into the effect slot. It reads the current
    /// player and ball without null checks; for an unlisted zone the texture becomes null and the
    /// type is unchanged.
    /// </summary>
    void OnChageClub()
    {
        GolfPlayer pCurPlayer = GolfPlayerManager.Instance.GetCurrentPlayer();

        Texture _iconTexture = null;

        GolfBall ball = GolfBallController.Instance.GetGolfBall(pCurPlayer.PID);
        switch (ball.InCurrStageType)
        {
            case EBallState.Tee:
                _iconTexture = m_FairwayDriverInfo.m_TextureClubIcon.mainTexture;
                m_EffectClubInfo.m_Type = m_FairwayDriverInfo.m_Type;
                break;
            case EBallState.FairWay:
                _iconTexture = m_IronInfo.m_TextureClubIcon.mainTexture;
                m_EffectClubInfo.m_Type = m_IronInfo.m_Type;
                break;
            case EBallState.Bunker:
                _iconTexture = m_SandWedgeInfo.m_TextureClubIcon.mainTexture;
                m_EffectClubInfo.m_Type = m_SandWedgeInfo.m_Type;
                break;
            case EBallState.Green:
                _iconTexture = m_GreenPutterInfo.m_TextureClubIcon.mainTexture;
                m_EffectClubInfo.m_Type = m_GreenPutterInfo.m_Type;
                break;
            default:
                break;
        }
        m_EffectClubInfo.m_TextureClubIcon.mainTexture = _iconTexture;
    }

    /// <summary>
    /// Hides the strip, then poses its clips and selector for the given zone; with no argument it
    /// poses for None.
    /// </summary>
    void InitClubChange(EBallState type = EBallState.None)
    {
        m_ClubChange.SetActive(false);

        InitAnimationClubChange(type);
        InitMoveClubPos(type);
    }
    #endregion


    /// <summary>
    /// Loads icons for each club type from Driver up to Max into the four slots. Unequipped types
    /// keep their old icon, and types without a slot are skipped.
    /// </summary>
    void SetClubUIChange(GolfPlayer player)
    {
        for (CommonDefine.ClubTypes i = CommonDefine.ClubTypes.Driver; i < CommonDefine.ClubTypes.Max; i++)
        {
            EquipItemInfo _Info = player.GetEquipInfo(i);
            if (_Info == null)
            {
                continue;
            }
            switch (i)
            {
                case CommonDefine.ClubTypes.Driver:
                    EquipManager.Instance.GetEquipIconTexture(_Info.EquipTableInfo.AssetID, (byte)i, ref m_FairwayDriverInfo.m_TextureClubIcon);
                    break;
                case CommonDefine.ClubTypes.Wedge:
                    EquipManager.Instance.GetEquipIconTexture(_Info.EquipTableInfo.AssetID, (byte)i, ref m_SandWedgeInfo.m_TextureClubIcon);
                    break;
                case CommonDefine.ClubTypes.Putter:
                    EquipManager.Instance.GetEquipIconTexture(_Info.EquipTableInfo.AssetID, (byte)i, ref m_GreenPutterInfo.m_TextureClubIcon);
                    break;
                case CommonDefine.ClubTypes.Iron:
                    EquipManager.Instance.GetEquipIconTexture(_Info.EquipTableInfo.AssetID, (byte)i, ref m_IronInfo.m_TextureClubIcon);
                    break;
            }
        }
    }

    void SetClubBottom(EBallState _Type, UISprite _bottom)
    {
        switch (_Type)
        {
            case EBallState.Tee:
                _bottom.spriteName = "IconChangeDriver";
                break;
            case EBallState.FairWay:
                _bottom.spriteName = "IconChangeIron";
                break;
            case EBallState.Bunker:
                _bottom.spriteName = "IconChangeWedge";
                break;
            case EBallState.Green:
                _bottom.spriteName = "IconChangePutter";
                break;
        }
    }
    /// <summary>
    /// Sets the bottom sprite by club type; None shows the cover sprite, and any other value leaves
    /// the sprite unchanged.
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
    /// Refreshes the club icons around the click area and points the ball's EquipClubInfo at the
    /// new club. It resets the change animation to time 0 and plays it only when isAniCheck is
    /// true. The ball lookup is not null-checked.
    /// </summary>
    public void OnClubUIChange(EquipItemInfo _previnfo, EquipItemInfo _info, GolfPlayer player, bool isAniCheck, CommonDefine.ClubTypes _type)
    {
        if (_info == null || player == null)
        {
            return;
        }
        SetClubUIChange(player);
       
        GolfBallController.Instance.GetGolfBall(player.PID).EquipClubInfo = player.GetEquipInfo((CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType);

        UIUtility.InitAnimation(m_ClubChangeAni.gameObject, m_ClubChangeAni.clip, 0);

        // There are three layouts. With a previous club, the area shows the old club and "next"
        // shows the new one. Without one but with a type, the area shows the new club. With type
        // None, the area is cleared and shows the cover sprite while "next" shows the new club.
        // The arrow icon always shows the new club.
        if(_previnfo != null)
        {            
             EquipManager.Instance.GetEquipIconTexture(_previnfo.EquipTableInfo.AssetID, _previnfo.EquipTableInfo.EquipType, ref m_AreaClub);
            SetClubBottom((CommonDefine.ClubTypes)_previnfo.EquipTableInfo.EquipType, m_AreaClubBottom);

             EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_ArrowClub);
             EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_AreaClubNext);
            SetClubBottom((CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType, m_AreaClubBottomNext);
            m_ArrowBottom.spriteName = m_AreaClubBottomNext.spriteName;
        }
        else if(_type != CommonDefine.ClubTypes.None)
        {
             EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_ArrowClub);
             EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_AreaClub);
            SetClubBottom((CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType, m_AreaClubBottom);
            m_ArrowBottom.spriteName = m_AreaClubBottom.spriteName;
        }
        else
        {            
            // Clearing the texture leaves only the cover sprite in the area slot.
            m_AreaClub.mainTexture = null;
            SetClubBottom(_type, m_AreaClubBottom);
             EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_ArrowClub);
             EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_AreaClubNext);
            SetClubBottom((CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType, m_AreaClubBottomNext);
            m_ArrowBottom.spriteName = m_AreaClubBottomNext.spriteName;
        }
        
        // ClubChange passes false here; the change animation is played later by
        // ClubChangeStartCoroutine.
        if (isAniCheck)
        {
            m_ClubChangeAni.Play(m_ClubChangeAni.clip.name);
        }

    }
    
    /// <summary>
    /// Locks out further ClubChange calls until InitInGameUI and hides every aiming widget; a
    /// running club-change sequence is cut short first.
    /// </summary>
    public void QuitStage()
    {
        m_isQuit = true;
        StopClubChange();
        SetActiveArrow(false);
        SetActiveCancleBtn(false);
        SetActiveClickArea(false);
        SetActiveResultGuide(false);
    }

    /// <summary>
    /// Acts only while a club-change sequence runs. It jumps the strip to its final pose for
    /// m_CurrStageType, stops the effect and change animations, stops the coroutine, and asks the
    /// top panel to select that zone's club so the top panel matches the skipped result.
    /// </summary>
    public void StopClubChange()
    {

        if (m_ClubChangeCoroutine != null)
        {
            SetClickAreaRot();
            this.InitClubChange(m_CurrStageType);

            StopEffectClubAnimation();

            if (m_ClubChangeAni != null)
            {
                UIUtility.InitAnimation(m_ClubChangeAni, m_ClubChangeAni.clip.name, -1);
            }

            StopCoroutine(m_ClubChangeCoroutine);
            m_ClubChangeCoroutine = null;

            // A null result, from no equipped club or no current player, leaves the top panel
            // unchanged.
            EquipItemInfo _info = GetStageEquipInfo(GolfPlayerManager.Instance.GetCurrentPlayer(), m_CurrStageType);
            if (_info != null)
            {
                PrefabManager.Instance.panelMiniGolfTop.SelectClub(_info);
            }
        }

    }

    /// <summary>
    /// Handles the ball's move from one zone to another. It recolors the click area for the zone,
    /// updates the club icons without animation, restarts the change sequence and shows the result
    /// guide. It does nothing after QuitStage and returns after the recolor when there is no
    /// current player.
    /// </summary>
    public void ClubChange(EBallState prevType, EBallState checkType)
    {
        if (m_isQuit == true)
        {
            return;
        }

        // None, OB and Water count as staying in the previous zone: FairWay to Water becomes
        // FairWay to FairWay, so the sequence only re-aims the click area.
        if (prevType != EBallState.None && (checkType == EBallState.None || checkType == EBallState.OB || checkType == EBallState.Water) )
        {
            checkType = prevType;
        }

        m_CurrStageType = checkType;

        // Only the four playable zones change the colors and sprite; any other zone keeps the
        // previous look.
        if (m_sprClickArea != null && m_sprArraw != null)
        {
            switch (checkType)
            {
                case EBallState.Tee:
                    m_sprClickArea.spriteName = "ClickAreaClub";
                    m_sprClickArea.color = m_ColorDriverClickArea;
                    m_AreaPower.color = m_ColorDriverArea;
                    break;
                case EBallState.Bunker:
                    m_sprClickArea.spriteName = "ClickAreaClub";
                    m_sprClickArea.color = m_ColorWedgeClickArea;
                    m_AreaPower.color = m_ColorWedgeArea;
                    break;
                case EBallState.FairWay:
                    m_sprClickArea.spriteName = "ClickAreaClub";
                    m_sprClickArea.color = m_ColorIronClickArea;
                    m_AreaPower.color = m_ColorIronArea;
                    break;
                case EBallState.Green:
                    m_AreaPower.color = m_ColorIronArea;
                    m_sprClickArea.spriteName = "ClickAreaPutter";
                    m_sprClickArea.color = m_ColorPutterClickArea;
                    break;
            }
        }


        GolfPlayer pCurPlayer = GolfPlayerManager.Instance.GetCurrentPlayer();

        if (pCurPlayer == null)
        {
            return;
        }

        EquipItemInfo _Info = GetStageEquipInfo(pCurPlayer, checkType);       
        EquipItemInfo _previnfo = null;
        // The previous club is looked up only for a real change, which selects the two-icon layout
        // in OnClubUIChange.
        if (prevType != EBallState.None && prevType != checkType)
        {
            _previnfo = GetStageEquipInfo(pCurPlayer, prevType);
        }

        // The last argument comes from the raw previous zone, so a first zone with no prior zone
        // can reach the cleared-area layout.
        OnClubUIChange(_previnfo, _Info, pCurPlayer, false, UIUtility.StageTypeToClubType(prevType));

        if (m_ClubChangeCoroutine != null)
        {
            StopCoroutine(m_ClubChangeCoroutine);
        }

        m_ClubChangeCoroutine = ClubChangeStartCoroutine(prevType, checkType, pCurPlayer);
        StartCoroutine(m_ClubChangeCoroutine);
        SetActiveResultGuide(true);
    }

    public void SetGuideLineTexture(EBallState _type)
    {
        m_GuideLine.SetGuideLineTexture(_type);
    }
    /// <summary>
    /// Starts aiming from code using m_isMine from the last SetTarget, after cutting short any club
    /// change and hiding the old arrow.
    /// </summary>
    public void StartBallCatch()
    {
        StopClubChange();
        SetActiveArrow(false);
        SetActiveResultGuide(false);
        SetBallCatch(m_isMine);
    }
    public short GetArrowAngleZ()
    {
        return Utility.FloatToShortPoint1(m_ArrowObj.transform.eulerAngles.z);
    }
    /// <summary>
    /// The stored value comes from an int pixel length, so the cast only narrows its range.
    /// </summary>
    public short GetArrowLength()
    {
        return (short)m_EndArrowLength;
    }
    public Vector3 GetGuideLineDir()
    {
        return m_GuideLineDir;
    }
    /// <summary>
    /// 서버에서 받은 정보로 드래그가 끝난후 화살표 길이,방향 및 각도를 셋팅함
    /// </summary>
    public void SetArrowPath(float length, float posZ, Vector3 dir)
    {
        // Reverses the length-to-pixel mapping: 60 px over a base of 120 gives 0.5. The rotation
        // is set absolutely, and the received direction is stored before SetGuideLine so the line
        // uses it.
        float fLength = length / (float)m_OriArrowHeight;
        Vector3 eulerAngles = Vector3.zero;
        eulerAngles.z = posZ;
        m_ArrowObj.transform.eulerAngles = eulerAngles;
        SetArrow(fLength, Mathf.RoundToInt(length));
        m_GuideLineDir = dir;
        SetGuideLine(fLength);
    }
    /// <summary>
    /// A negative total time makes UpdateArrowPath return at once.
    /// </summary>
    public void InitNextArrowPath()
    {
        m_BezierStartTime = -1.0f;
        m_NextTotalTime = -1.0f;
    }
    /// <summary>
    /// 드래그중 다음 경로 받아왔을시 진행할 베지어곡선을 위한 보간 셋팅
    /// </summary>
    public void SetNextArrowPath(float nextLength, float nextLength2, float nextPosZ, float nextPosZ2, Vector3 nextDir, Vector3 nextDir2, float nextTime2, float currTime)
    {
        // The curve runs from what is on screen now, through two received samples, over nextTime2
        // − currTime seconds; if that is zero or less, UpdateArrowPath never moves it.
        m_BezierStartTime = TimeHelper.time;
        m_NextTotalTime = nextTime2 - currTime;
        // Each angle goes through Utility.ClosestRot relative to the angle before it before it
        // becomes a control point.
        nextPosZ = Utility.ClosestRot(m_ArrowObj.transform.eulerAngles.z, nextPosZ);
        nextPosZ2 = Utility.ClosestRot(nextPosZ, nextPosZ2);
        Vector2 endPosition = new Vector2(m_EndArrowLength, m_ArrowObj.transform.eulerAngles.z);
        Vector2 nextPosition = new Vector2(nextLength, nextPosZ);
        Vector2 nextPosition2 = new Vector2(nextLength2, nextPosZ2);
        m_BezierValue.Set(endPosition, nextPosition, nextPosition2);
        m_BezierGuideLineDir.Set(m_GuideLineDir, nextDir, nextDir2);
    }

    /// <summary>
    /// 드래그중 다음 경로 받아왔을시 베지어곡선으로 다음 경로까지 보간하며 셋팅
    /// </summary>
    public void UpdateArrowPath()
    {
        if (m_NextTotalTime <= 0.0f)
        {
            return;
        }
        // Progress along the curve: with a 0.2 s total and 0.05 s elapsed, rate is 0.25.
        float rate = (TimeHelper.time - m_BezierStartTime) / m_NextTotalTime;
        if (rate <= 1.0f)
        {
            Vector2 path = (Vector2)m_BezierValue.GetVec2(rate);
            SetArrowPath(path.x, path.y, m_BezierGuideLineDir.GetVec3(rate));
        }
        else
        {
            // Past the end, the arrow snaps to the last received sample and interpolation stops
            // until the next SetNextArrowPath.
            Vector2 path = (Vector2)m_BezierValue.GetVec2(1.0f);
            SetArrowPath(path.x, path.y, m_BezierGuideLineDir.GetVec3(1.0f));
            InitNextArrowPath();
        }
    }
    /// <summary>
    /// 기존에 보이는 화살표 있으면 true, 아니면 false
    /// </summary>
    public bool IsArrowVisible()
    {
        if (m_ArrowObj != null)
        {
            return m_ArrowObj.gameObject.activeSelf;
        }
        return false;
    }

    /// <summary>
    /// Shows or hides the point markers and the hole pointer together; inactive balls keep their
    /// markers hidden.
    /// </summary>
    public void OnEquipOnOff(bool isActive)
    {
        SetVisiblePlayerPoint(isActive);
        SetActiveHolePoint(isActive);
    }

    public void DeactiveTutorialBalloon()
    {
        if (MiniGolfAccountManager.Instance.TutorialStep < CommonDefine.TutorialStepTypes.CompleteMsg)
        {
            m_tutorialMessage.DeactiveBalloon();
        }
    }
    #endregion
}
