/*
 * Drives the two golf balls of a round, the local player's and the opponent's, from grabbing and
 * dragging a ball through the shot, the wind, item box effects, hole and hazard events and their
 * sounds. SetBallCatch records the catch time that OnDragEnd measures the hold against, and
 * OnDragEnd turns drag length and direction into a force that it hands to StartBall; AI shots
 * enter through AIStartBall and remote shots through ReceiveStartBall. Item boxes store the
 * affected ball and box in m_CurrentItemBoxBall and m_CurrentItemBox, pause time, and move on
 * through camera and effect callbacks until ItemBoxReset clears both and resumes time. Wind lives
 * in m_WindDir and m_WindPower plus an optional item range, and LoadData fills the power limits
 * that SetBasePower hands out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;

// GolfBall 컨트롤을 위한 클래스
public class GolfBallController : MonoBehaviourObject {
	// [ 2015.03.02 ] 인스턴스
	private static GolfBallController s_instance = null;
	/// <summary>
	/// Lazy singleton accessor: the first call looks for an existing GolfBallController in the
	/// scene and, when there is none, makes one through Utility.EditmodeCreateGameObject; later
	/// calls return the cached reference without searching.
	/// </summary>
	public static GolfBallController Instance 
	{
		get
		{
			if(s_instance == null)
			{
				// [ 2018.11.05 ] FindObjectsOfType 에서 FindObjectOfType 으로 변경
				s_instance = FindObjectOfType(typeof(GolfBallController)) as GolfBallController;
				
				if(s_instance == null)
				{
					s_instance = Utility.EditmodeCreateGameObject<GolfBallController>("GolfBallController");
				}
			}
			return s_instance;
		}
	}
	
	// [ 2015.03.04 ] Ball 클래스
	public GolfBall m_MyBall;
	/// <summary>
	/// Both ball fields are assigned outside this class, and NextPlayRound, GameEnd, IsInStageOB
	/// and EventProcessing use them without null checks, so both must be set before a round starts.
	/// </summary>
	public GolfBall m_OpponentBall;

	private bool		m_isBallThrow = false; // 통신을 통해 공 샷을 하게되면 맞은 반대편 공이 Shot Process 로 동작하지 않도록 처리한 Flag
	
	/// <summary>
	/// Compared against value2 of a StartBall event in EventProcessing: only a value strictly above
	/// it zooms the camera, so with the 0.2 default a value of 0.2 does not zoom but 0.21 does.
	/// </summary>
	public float 		m_NeedThrowZoominCamera = 0.2f;								// [ 2017.08.31 ] 카메라 줌인이 필요한 스트로크
	/// <summary>
	/// Handed out read-only through NeedWindStop and NeedSpinStop below.
	/// </summary>
	public float 		m_NeedWindStop = 5.0f;											// [ 2017.08.31 ] 바람이 멈추는 스트로크
	public float 		m_NeedSpinStop = 5.0f;											// [ 2017.08.31 ] 스핀값이 제거되는 스트로크

	/// <summary>
	/// Drag lengths are measured in the UI camera's world space, between the ball's projected
	/// position and the release point. A release at or below m_MinLength cancels the shot, and
	/// anything beyond m_MaxLength is clamped to it and gives the ball's full power.
	/// </summary>
	public float		m_MinLength			= 0.1f;									// [ 2015.04.25 ] min
	public float		m_MaxLength			= 0.6f;									// [ 2015.04.25 ] max
	
	/// <summary>
	/// Clear stops both roll sources and drops the references.
	/// </summary>
	private UnityEngine.AudioSource 				m_MyRollSound;							// [ 2015.04.04 ] Player Roll sound
	private UnityEngine.AudioSource 				m_OpponentRollSound;						// [ 2015.04.04 ] Opponent Roll sound
	
	/// <summary>
	/// Indexed by the integer value of CommonDefine.MiniGolfSoundTypes, so the list order must
	/// follow that enum; a type at or past the list's count is ignored by PlaySound, PlayDropSound
	/// and StopSound and gives null from GetSound.
	/// </summary>
	public List<AudioClip>			m_AudioClips = new List<AudioClip>();
	public List<AudioClip>			m_SpringWallClips = new List<AudioClip>();
	/// <summary>
	/// 999 works as a past-the-end index, so the first PlaySpringWallSound after start or Clear
	/// reshuffles before it plays; any value at or above the clip count has the same effect.
	/// </summary>
	private int						m_SpringWallAudioIndex	= 999; // 한번 재생한 소리를 다시 재생하지 않도록 Index를 계산해 재생시킨다.

	/// <summary>
	/// Item box target shared between the method that starts an effect and the callbacks that
	/// finish it; during UFO, Nuclear and AirDynamite flows the callbacks swap it for the rival
	/// ball. ItemBoxReset clears it together with m_CurrentItemBox, and every callback bails out
	/// once either is null.
	/// </summary>
	private GolfBall												m_CurrentItemBoxBall = null;//추진탄, UFO,핵미사일 날라가는 중에 공의 스테이지 이탈이 없는채로 날라가면 끝난다.
	private ItemBoxInfo 											m_CurrentItemBox = null;//추진탄, UFO , 핵미사일은 범위 끝나고 마지막 위치에 다시 이동했을때 리스타트
	
	/// <summary>
	/// Set from outside through isCancleCheck. While it is true, a release in OnDragEnd resets the
	/// drag, and WaitCancle holds ReadyBall back until it turns false.
	/// </summary>
	private bool													m_isCancleCheck = false;
	public bool isCancleCheck
	{
		get { return m_isCancleCheck ; }
		set { m_isCancleCheck = value; }
	}
	
	private Vector3 m_MousePos = Vector3.zero;
	
	/// <summary>
	/// Minimum time in seconds between catch and release; a release inside this window cancels the
	/// shot. LoadData replaces the 0.3 default with the ArrowDragCancel config value.
	/// </summary>
	private float m_DragCancelTime = 0.3f;

	/// <summary>
	/// Per-terrain power limits. LoadData fills them, each falling back to a built-in value when
	/// the config returns 0, and SetBasePower chooses among them by the ball's terrain state.
	/// </summary>
	private int 		m_DefaultMaxPower;				// [ 2015.04.15 ] 설정 가능한 최대 힘
	private int 		m_DefaultTopographyMaxForce;	// [ 2017.08.31 ] 지형 별 최대 힘
	private int 		m_DefaultGreenMaxPower;
	private int 		m_DefaultFairwayMaxForce;

	// [ 2015.07.09 ] 공 힘 최대치 배율 (Max Power = DefaultMaxPower x m_PowerMaxRate)
	private float m_PowerMaxRate = 0.0f;
	
	public int DefaultMaxPower { get { return m_DefaultMaxPower; } }
	public int DefaultTopographyMaxForce { get { return m_DefaultTopographyMaxForce; } }
	public int DefaultGreenMaxPower { get { return m_DefaultGreenMaxPower; } }
	public int DefaultFairwayMaxForce { get { return m_DefaultFairwayMaxForce; } }
	
	// [ 2015.07.08 ] Power Max 상승 배율
	public float PowerMaxRate { get { return m_PowerMaxRate; } }

	/// <summary>
	/// Time of the latest catch, taken from TimeHelper.time; zero means no catch is in progress.
	/// OnDragEnd subtracts it from the current time to spot a hold that is too short.
	/// </summary>
	private float m_StartBallCatchTime = 0.0f; // [ 2015.04.13 ] 공을 잡은 시간
	
	// [2016.10.07] 볼 잡기 준비
	private bool m_isBallCatchReady = false;
	public bool IsBallCatchReady { get { return m_isBallCatchReady; } }

	/// <summary>
	/// Set from outside when the turn timer runs out. OnDragEnd then discards the drag and clears
	/// the flag, and ReadyBall also clears it for the next drag.
	/// </summary>
	private bool	m_isTimeOut		= false;	// [ 2016.09.26 ] TimeOut 을 체크하기 위한 변수
	public bool	IsTimeOut	{ get { return m_isTimeOut; } set { m_isTimeOut = value; } }
	
	/// <summary>
	/// Current wind. In this class only SetWindDir turns m_isWind on, and InitWind turns it off and
	/// zeroes direction and power.
	/// </summary>
	private float m_WindPower  = 0.0f;
	private bool m_isWind = false;
	public Vector3 WindDir { get { return m_WindDir; } }
	public float WindPower { get { return m_WindPower; } }
	public bool IsWind { get { return m_isWind; } }
	
	private Vector3 m_WindDir = Vector3.zero;
	
	// [ 2017.08.31 ] 바람이 멈추는 스트로크
	public float NeedWindStop { get { return m_NeedWindStop; } }

	// [ 2017.08.31 ] 스핀값이 제거되는 스트로크
	public float NeedSpinStop { get { return m_NeedSpinStop; } }

	// [ 2015.03.27 ] Ball 이 던져졌는지
	public bool	IsBallThrow		{ get { return m_isBallThrow; } set { m_isBallThrow = value; } }
	
	/// <summary>
	/// Item-box wind range, where -1 means no range is active. SetWindDir tests the minimum for
	/// being above zero and SetRandomWind tests the maximum; InitWind and RemovePlayEffect for
	/// WindMagic set both back to -1.
	/// </summary>
	private float m_WindMagicMin = -1;
	private float m_WindMagicMax = -1;

	/// <summary>
	/// Once GameEnd or the IsGameEnd setter sets it, StartBall ignores every shot until Clear
	/// resets it.
	/// </summary>
	private bool	m_isGameEnd		= false;	// [ 2015.03.28 ]
	public bool IsGameEnd { set { m_isGameEnd = value; } }
	

	/// <summary>
	/// Initializes whichever of the two assigned balls exist when the component wakes, before any
	/// round method uses them.
	/// </summary>
	void Awake()
	{
		if(m_MyBall != null)
			m_MyBall.Initialize();

		if(m_OpponentBall != null)
			m_OpponentBall.Initialize();
	}

	// 라운드 시작
	public void PlayRound()
	{
		// Clears the catch state so a new round starts with no ball held.
		m_isBallCatchReady		= false;
		m_StartBallCatchTime 	= 0f;
	}
	
	// [ 2015.04.04 ]
	public void LoadData()
	{
		// Reads tuning values from DataManager's common config. It has to run before the first
		// drag and before SetBasePower, or the limits stay at zero.
		m_DragCancelTime 	= DataManager.Instance.GetCommonConfig<float>("ArrowDragCancel");

		// A zero from the config, whether the key is missing or set to 0, falls back to the
		// literal beside each check: 30 for the tee, 18 for bunkers, 10 for the green and 30 for
		// the fairway.
		m_DefaultMaxPower		 			= DataManager.Instance.GetCommonConfig<int>("Golf_MaxPower"); // [ 2017.06.29 ] Set power_max value
		if(m_DefaultMaxPower == 0)
		{
			m_DefaultMaxPower = 30;
		}
		m_DefaultTopographyMaxForce			= DataManager.Instance.GetCommonConfig<int>("Golf_MaxBunkerPower");
		if(m_DefaultTopographyMaxForce == 0)
		{
			m_DefaultTopographyMaxForce = 18;
		}
		m_DefaultGreenMaxPower				= DataManager.Instance.GetCommonConfig<int>("Golf_MaxGreenPower");
		if(m_DefaultGreenMaxPower == 0)
		{
			m_DefaultGreenMaxPower = 10;
		}
		m_DefaultFairwayMaxForce			= DataManager.Instance.GetCommonConfig<int>("Golf_MaxFairwayPower");
		if(m_DefaultFairwayMaxForce == 0)
		{
			m_DefaultFairwayMaxForce = 30;
		}

		float rate 				= DataManager.Instance.GetCommonConfig<float>("MaxPowerRate");
		// Turns the config rate into the multiplier exposed as PowerMaxRate. A config rate of 1500
		// gives (1500 - 1) / 1000 = 1.499, and a rate of 1 gives 0.
		m_PowerMaxRate 			= (rate -1.0f) / 1000.0f;
	}
	
	// [ 2015.04.05 ] 두개의 볼이 멈춰 있는지
	public bool IsStopObject()
	{
		// Starts from "stopped", so a missing ball counts as stopped. Each later check runs only
		// while everything checked so far has stopped, and the round manager's moving bombs must
		// have stopped as well.
		bool isStop = true;
 
		if (m_MyBall != null)
			isStop = m_MyBall.IsBallStop;

		if(isStop && m_OpponentBall != null)
			isStop = m_OpponentBall.IsBallStop;

		if(isStop)
			isStop = RoundManager.Instance.IsMoveBombStop(); // [ 2015.04.06 ] 이동하는 폭탄이 모두 중지해 있는지

		return isStop;
	}
	
	// [ 2015.04.05 ] 공이 굴러가다가 홀에 들어가는 액션까지 확인
	public bool IsRollAndFall()
	{
		// Without a throw in progress this always reports false.
		if(m_isBallThrow == false) return false;

		bool result = false;
		// In single play or on the local turn, local physics decide when everything has settled;
		// on the opponent's networked turn the answer comes from the flag that marks the server's
		// turn result as applied.
		if(GolfPlayerManager.Instance.IsSingleGameOrMyTurn() == true)
		{
			// [ 2015.08.26 ] 싱글 게임 || 내 차례
			result = IsStopObject();
		}
		else
		{
			// [ 2015.08.26 ] 멀티 게임 || 상대 차례
			result = GameNetworkManager.Instance.IsPacketResultOpponentPlayerTurnApply;
		}

		// Clearing the throw flag means a true result comes only once per shot, so a caller that
		// polls every frame sees a single completion.
		if(result == true) m_isBallThrow = false;

		return result;
	}

	/// <summary>
	/// Resets the controller for a new game. It stops and releases the roll sounds, resets the
	/// wind, both balls, the item box state, the throw and game-end flags and the spring wall sound
	/// cycle, then zeroes its own rigidbody velocities and puts its transform back to the origin
	/// with identity rotation and unit scale.
	/// </summary>
	public void Clear()
	{
		if(m_MyRollSound != null)
		{
			m_MyRollSound.Stop();
			m_MyRollSound = null;
		}
		if(m_OpponentRollSound != null)
		{
			m_OpponentRollSound.Stop();
			m_OpponentRollSound = null;
		}

		InitWind();
		
		if(m_MyBall != null)
			m_MyBall.Clear();
		if(m_OpponentBall != null)
			m_OpponentBall.Clear();
		
		m_isGameEnd = false;
		m_CurrentItemBoxBall = null;
		m_CurrentItemBox = null;
		m_isBallThrow = false;
		m_SpringWallAudioIndex	= 999;

		if(_rigidbody != null)
		{
			_rigidbody.velocity = Vector3.zero;
			_rigidbody.angularVelocity = Vector3.zero;
		}
		_transform.localPosition = Vector3.zero;
		_transform.localRotation = Quaternion.identity;
		_transform.localScale = Vector3.one;
	}
	
	// [ 2015.04.07 ] 볼 생성
	public GolfBall CreateBall(long pid, int ballID)
	{
		// Any pid that is not the local account's gets the opponent ball, which is then set up
		// with that pid and ball ID.
		GolfBall ball = m_MyBall;
		
		if(MiniGolfAccountManager.Instance.IsMyPidCheck(pid) == false)
			ball = m_OpponentBall;
		
		ball.CreateBall(pid, ballID);
		
		return ball;
	}
	
	/// <summary>
	/// [ 2018.04.19 ] 해당 pid 의 골프공이 활성화 되어있는지 판단
	/// </summary>
	public bool IsActivatedBall(int pid)
	{
		// The int pid widens to long for GetGolfBall, and an unknown pid counts as not active.
		GolfBall ball = GetGolfBall (pid);
		
		if (ball == null) 
			return false;
		
		return ball._activeSelf;
	}
	
	// [ 2015.08.25 ] Active Ball
	public void ActivatedBall(int currpid)
	{
		// Only inactive balls are touched. The ball whose PID equals currpid is always shown
		// again; the other ball is shown only if it has not been holed and its player still has
		// balls left according to GolfPlayerManager.
		if(m_MyBall != null)
		{
			if(m_MyBall._activeSelf == false)
			{
				if(currpid == m_MyBall.PID)
				{
					m_MyBall.SetActive(true);
				}
				else
				{
					if(m_MyBall.IsHoleIn == false && GolfPlayerManager.Instance.GetPlayerBallCount(m_MyBall.PID) > 0)
					{
						m_MyBall.SetActive(true);
					}
				}
			}
		}

		if(m_OpponentBall != null)
		{
			if(m_OpponentBall._activeSelf == false)
			{
				if(currpid == m_OpponentBall.PID)
				{
					m_OpponentBall.SetActive(true);
				}
				else
				{
					if(m_OpponentBall.IsHoleIn == false && GolfPlayerManager.Instance.GetPlayerBallCount(m_OpponentBall.PID) > 0)
					{
						m_OpponentBall.SetActive(true);
					}
				}
			}
		}
	}
	
	// [ 2015.04.07 ] NextPlayer 시작
	public GolfBall NextPlayRound(long pid)
	{
		// [ 2015.06.15 ] C4 통신 적용
		if(GolfPlayerManager.Instance.IsMultiGame() == true)
		{
			// In multiplayer both balls are flagged as server-moved on the opponent's turn and as
			// locally moved on the local turn.
			if(GolfPlayerManager.Instance.IsMyTurn == true)
			{
				m_MyBall.IsServerMove = false;
				m_OpponentBall.IsServerMove = false;
			}
			else
			{
				m_MyBall.IsServerMove = true;
				m_OpponentBall.IsServerMove = true;
			}
		}

		// Returns the local ball for a matching pid and the opponent ball for any other pid, first
		// activating the returned ball if it was hidden.
		if(m_MyBall.PID == pid)
		{
			if(m_MyBall._activeSelf == false)
			{
				m_MyBall.SetActive(true);
			}
			return m_MyBall;
		}
		else
		{
			if(m_OpponentBall._activeSelf == false)
			{
				m_OpponentBall.SetActive(true);
			}
			return m_OpponentBall;
		}
	}
	
	// [ 2016.05.18 ] Event 처리 var
	public GolfBall GetGolfBall(long pid)
	{
		// Returns null when neither ball has this pid.
		if(m_MyBall != null && m_MyBall.PID == pid)
		{
			return m_MyBall;
		}
		else if(m_OpponentBall != null && m_OpponentBall.PID == pid)
		{
			return m_OpponentBall;
		}
		return null;
	}

	public GolfBall GetRivalBall(long pid)
	{
		// Returns the local ball whenever its PID differs from pid and the opponent ball
		// otherwise, which may be null.
		if(m_MyBall != null && m_MyBall.PID != pid)
		{
			return m_MyBall;
		}
		return m_OpponentBall;
	}

	public long GetRivalPID(long pid)
	{
		// Returns the first ball PID that differs from pid, checking the local ball first, and 0
		// when there is none.
		if(m_MyBall != null && m_MyBall.PID != pid)
		{
			return m_MyBall.PID;
		}
		else if(m_OpponentBall != null && m_OpponentBall.PID != pid)
		{
			return m_OpponentBall.PID;
		}
		return 0;
	}
	
	// [ 2015.04.13 ] 드래그 길이 체크
	public float GetDragLength(Vector3 start, Vector3 end)
	{
		// Clamps the distance into 0..m_MaxLength. With the default maximum of 0.6, a distance of
		// 0.9 returns 0.6 and 0.25 stays 0.25.
		float length = Vector3.Distance(start, end);
		if(length < 0)	length = 0;
		else if(length > m_MaxLength)	length = m_MaxLength;
		
		return length;
	}

	public float GetDragLength(float dis)
	{
		// Same clamp for a distance computed elsewhere, so a negative input returns 0.
		float length = dis;
		if(length < 0)	length = 0;
		else if(length > m_MaxLength)	length = m_MaxLength;
		
		return length;
	}
	
	// [ 2015.04.13 ] 공을 잡아서 드래그 한다.
	public void ReadyBall(GolfBall ball)
	{
		// Prepares a new drag by clearing the catch time and the timeout flag and marking the ball
		// as ready to be caught.
		m_StartBallCatchTime = 0f;
		m_isTimeOut = false;
		m_isBallCatchReady = true;
		
		// A ball flagged for recovery is checked only once, because the flag is cleared before the
		// raycast.
		if(ball != null && ball.isBallRecovery)
		{
			ball.isBallRecovery = false;
			
			RaycastHit _hit;
			Vector3 pos = ball._position;
			// Casts 15 units straight down from the ball. A tag that contains "Hole" anywhere
			// counts, not only an exact match.
			if(Physics.Raycast(pos, -Vector3.up, out _hit, 15.0f) == true)
			{
				// [ 2018.01.09 ] Tag 체크 부분을 Contains 로 변경 ( all_box 까지 hole 인식시키기 위함 )
				if(_hit.collider != null && _hit.collider.tag.Contains("Hole"))
				{
					// The ball goes to the cup position raised by its radius, the turn is marked
					// as thrown through FallHole, and a minimal shot starts the ball. The early
					// return then skips the drag state and UI changes below.
					Vector3 hole_pos = RoundManager.Instance.GetHoleCupPosition();
					hole_pos.y += ball.GetRadius();
					ball._rigidbody.MovePosition(hole_pos);
					FallHole();
					ball.StartBall(Vector3.right, 1f);
					
					return;
				}
			}
		}

		// Normal path: input moves to the ball-ready drag state and the top UI switches to its
		// targeting state.
		InputManager.Instance.DragState = CommonDefine.DragStates.BallReady;

		// [ 2015.04.16 ] 공을 잡으면 TopUI 알파
		UIPopupPanelManager.Instance.SetTarget(true);
	}

	// [ 2015.04.13 ] 공을 터치 한 순간
	public void SetBallCatch(bool isMine)
	{
		// OnDragEnd measures the hold against the time recorded here.
		m_StartBallCatchTime = TimeHelper.time;

		// Input catch is turned on for the local player's ball, and in single play for a turn the
		// AI is not playing; the UI catch and touch sound run in every case.
		if(isMine == true || (GolfPlayerManager.Instance.IsSingleGame() && RoundManager.Instance.IsAIPlay == false))
		{
			InputManager.Instance.SetBallCatch();
		}

		UIPopupPanelManager.Instance.SetBallCatch();

		// [ 2015.04.16 ] Check Sound
		PlaySound(CommonDefine.MiniGolfSoundTypes.BallUITouch);	// UI 터치
	}

	// [ 2015.04.13 ] 공을 놓은 후 드래그 원위치
	void OnDragReset(GolfBall g_ball = null, bool isCancleCheck = true)
	{
		// Ends the current drag by clearing the catch time and resetting input and the drag UI. On
		// a networked local turn it also sends an arrow Cancel packet so the opponent's view drops
		// the indicator.
		m_StartBallCatchTime = 0f;
		
		InputManager.Instance.Reset();
		UIPopupPanelManager.Instance.DragReset();

		// Indicator Cancel 패킷
		if(GolfPlayerManager.Instance.IsMultiGameAndMyTurn() == true)
			GameNetworkManager.Instance.SendArrowPath(CAction.EArrowState.Cancel);

		// With a ball, the drag is armed again through WaitCancle; with null, as after a timeout,
		// the drag just ends.
		if(g_ball != null)
		{
			StartCoroutine(WaitCancle(g_ball, isCancleCheck));
		}
	}

	/// <summary>
	/// When isCancleCheck is true, waits frame by frame until m_isCancleCheck turns false, then
	/// calls ReadyBall. When it is false there is no yield, so StartCoroutine runs straight through
	/// to ReadyBall within the same call.
	/// </summary>
	IEnumerator WaitCancle(GolfBall _ball, bool isCancleCheck)
	{
		if(isCancleCheck == true)
		{
			while(m_isCancleCheck == true)
			{
				yield return null;
			}
		}

		ReadyBall(_ball);
	}
	
	// [ 2016.09.21 ] 드레그 캔슬
	public void DragCancel(GolfBall ball = null)
	{
		// With no ball given, the current player's ball is used, which can be null if no ball has
		// that PID.
		if(ball == null)
		{
			ball = GetGolfBall(GolfPlayerManager.Instance.GetCurrentPlayerPID());
		}
		
		UIPopupPanelManager.Instance.DragCancle();
		// Passing false skips the wait on m_isCancleCheck, so the drag is armed again at once.
		OnDragReset(ball, false);
	}

	// [ 2015.04.13 ] 공을 놓은 순간
	public void OnDragEnd(Vector3 pos)
	{
		// Turns a release into a shot. The checks run in order: a timeout discards the drag first,
		// then a pending cancel check, then a drag or hold that is too short, and only after that
		// is the force computed.
		GolfPlayer player = GolfPlayerManager.Instance.GetCurrentPlayer();
		if(player == null) return;
		
		// On timeout the drag is reset without being armed again, the flag is cleared so the next
		// turn starts clean, and the drag UI is ended.
		if(m_isTimeOut == true || UIPopupPanelManager.Instance.IsPlayerTimeOut == true)
		{
			OnDragReset(null, true);
			m_isTimeOut = false;
			UIPopupPanelManager.Instance.EndDrag(player.PID, false);
			return;
		}

		GolfBall ball = GetGolfBall(player.PID);
		if(ball == null) return;
		if(m_isCancleCheck == true)
		{
			OnDragReset(ball, true);
			
			return;
		}

		// The ball's 3D position is projected into the UI camera's world space and the release
		// point is unprojected there with z set to 0, so both ends of the drag lie in the same
		// plane.
		Camera UICam = PrefabManager.Instance.UI2DCamera;
		Vector3 BallPos = UIUtility.Get3DPostoWorldPoint(UICam, ball._position);
		Vector3 endPos = UICam.ScreenToWorldPoint(pos);
		endPos.z = 0f;
		float distance = GetDragLength(BallPos, endPos);
		
		// [ 2015.07.24 ] 스윙 길이가 터치 최소 길이보단 작거나, 스윙 시간이 DragCancel 시간보단 작을 경우 드래그 취소한다.
		if(distance <= m_MinLength || TimeHelper.time - m_StartBallCatchTime <= m_DragCancelTime)
		{
			// Cancels when the drag is 0.1 or shorter with the defaults, or when the release comes
			// within m_DragCancelTime of the catch. A catch at 10.0 s and a release at 10.25 s,
			// against a 0.3 s window, is cancelled.
			DragCancel(ball);
			return;
		}

		// [ 2015.04.02 ] 기존 Force에서 힘 조정만 한 형태로 날아가도록 한다.
		// [ 2015.06.18 ] 센터를 기준으로 Indicator를 적용한다.
		Vector3 force = endPos - BallPos;
		// The screen drag maps onto the ground plane: screen x stays world x, screen y becomes
		// world z, and y is cleared before any lift is added.
		force.z = force.y;
		force.y = 0f;

		// [2016.11.22] 클럽 고도값 적용
		float jumpAngle = 0.0f;
		jumpAngle = player.GetEquipClubJumpAngle(false);
		// A club with a jump angle lifts the shot by setting y to tan(angle) times the flat
		// length. At 45 degrees the rise equals the flat length, so the normalized direction
		// points 45 degrees up.
		if(jumpAngle > 0.0f)
		{
			force.y = Mathf.Tan(jumpAngle*Mathf.Deg2Rad) * force.magnitude;
		}
		
		force.Normalize();
		
		// [ 2016.11.29 ] 힘에 대한 처리 방식 변경
		float dragMax = m_MaxLength;
		float minPower = ball.GetMinPower();
		float maxPower = ball.GetMaxPower();
		// Drag length maps linearly onto the ball's power range. With min 2, max 30, distance 0.3
		// and dragMax 0.6, power is 28 * 0.5 + 2 = 16.
		float power = (maxPower - minPower) * (distance / dragMax) + minPower;

		// MorePower adds a percentage, so MorePower 10 turns 16 into 17.6. The result is then
		// capped at maxPower, and a positive LightningValue multiplies after the cap, so 0.5 turns
		// 17.6 into 8.8.
		power *= (1.0f + (float)ball.MorePower * 0.01f); // [ 2018.08.20 ] 스윙 파워 추가 아이템 적용
		
		if(power > maxPower)
			power = maxPower;
		if(ball.LightningValue > 0.0f) // [ 2018.08.21 ] 볼튀는 속도 적용
			power *= ball.LightningValue;
		
		force *= power;
		
		bool isSpin = false;
		int spinAngle = 0;
		float spinPower = 0f;
		
		// Spin settings come from the UI by reference and are applied only after the ball starts.
		UIPopupPanelManager.Instance.GetBallSpinValue(ref isSpin, ref spinAngle, ref spinPower);

		UIPopupPanelManager.Instance.EndDrag(player.PID, false);

		StartBall(player, ball, force, power, isSpin, spinAngle, spinPower);
	}
	
	// [ 2016.02.28 ] GolfBall의 StartBall 함수 호출
	public void StartBall(GolfPlayer player, GolfBall ball, Vector3 force, float power, bool isSpin, int spinAngle, float spinPower)
	{
		// After GameEnd no shot is thrown.
		if(m_isGameEnd == true)
		{
			return;
		}
		
		// On a networked local turn the swing is announced and path sending starts before the ball
		// moves.
		if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
		{
			// [2016.07.25] : 스윙한 상태를 알려주어 스킬 체크.
			MiniGolfNetwork.Instance.NotifySwingPlayer();
			GameNetworkManager.Instance.SendObjectPathStart();
		}

		player.ThrowBall();
		ball.StartBall(force, power);
		// Sets the throw flag that IsRollAndFall polls and puts input into the thrown state; spin
		// is applied last.
		m_isBallThrow = true;

		InputManager.Instance.Reset();

		InputManager.Instance.DragState = CommonDefine.DragStates.BallThrow;

		if(isSpin == true)
		{
			ball.SetSpin(spinAngle, spinPower);
		}
	}
	
	// [ 2016.04.04 ]
	public void AIStartBall(GolfPlayer player, GolfBall g_ball, Vector3 force, float power)
	{
		// AI shots skip the drag-to-power mapping and the minimum power. The given power only gets
		// MorePower, the maxPower cap and LightningValue, with no spin, and the force is taken as
		// a world vector without OnDragEnd's screen-to-ground remapping.
		if(player == null || g_ball == null) return;
		
		float jumpAngle = 0.0f;
		jumpAngle = player.GetEquipClubJumpAngle(false);
		if(jumpAngle > 0.0f)
		{
			force.y = Mathf.Tan(jumpAngle*Mathf.Deg2Rad) * force.magnitude;
		}
		
		force.Normalize();
		
		float maxPower = g_ball.GetMaxPower();
		
		power *= (1.0f + (float)g_ball.MorePower * 0.01f); // [ 2018.08.20 ] 스윙 파워 추가 아이템 적용
		
		if(power > maxPower)
			power = maxPower;
		if(g_ball.LightningValue > 0.0f) // [ 2018.08.21 ] 볼튀는 속도 적용
			power *= g_ball.LightningValue;
		
		force *= power;

		UIPopupPanelManager.Instance.EndDrag(player.PID, false);

		StartBall(player, g_ball, force, power, false, 0, 0f);
	}
	
	public void ReceiveStartBall()
	{
		// Mirrors a shot made elsewhere: the drag UI ends, the top UI alpha goes back to 1 and
		// input enters the thrown state, but no force is applied here.
		GolfPlayer player = GolfPlayerManager.Instance.GetCurrentPlayer();
		if(player == null) return;
		
		UIPopupPanelManager.Instance.EndDrag(player.PID, false);

		// [2016.10.21] 공을 던진후 TopUI알파를 1로 초기화
		UIPopupPanelManager.Instance.SetTopAlpha(1.0f);
		m_isBallThrow = true;
		
		InputManager.Instance.Reset();

		InputManager.Instance.DragState = CommonDefine.DragStates.BallThrow;
	}
	
	// [ 2016.04.04 ] Ball을 던지는 함수
	public void FallHole()
	{
		// Records a shot that ends in the hole straight away, as on ReadyBall's recovery path, so
		// IsRollAndFall starts watching for the turn to finish.
		GolfPlayer player = GolfPlayerManager.Instance.GetCurrentPlayer();
		if(player == null) return;
		
		player.ThrowBall();
		UIPopupPanelManager.Instance.EndDrag(player.PID, false);
		
		m_isBallThrow = true;
	}
	
	// [ 2016.07.20 ] 바람 초기화
	public void InitWind()
	{
		//바람 초기화
		m_isWind = false;
		// Also clears the item-box wind range, so later SetWindDir calls use the round's normal
		// limits.
		m_WindDir = Vector3.zero;
		m_WindPower	= 0;
		
		m_WindMagicMin = -1;
		m_WindMagicMax = -1;
	}
	
	/// <summary>
	/// Clamps power into the item-box range when its minimum is above zero, so a range of 3 to 6
	/// turns 8 into 6. Otherwise power is clamped between 0.1 and RoundManager's wind maximum.
	/// </summary>
	public void SetWindDir(Vector3 windDir, float power, bool itembox = false)
	{
		// [ 2015.09.11 ] 바람 세기 변경
		if(m_WindMagicMin > 0f)
		{
			if(power < m_WindMagicMin)
				power = m_WindMagicMin;
			else if(power > m_WindMagicMax)
				power = m_WindMagicMax;
		}
		else
		{
			float maxWindMax = RoundManager.Instance.GetWindMax();
			
			if(power < 0.1f)
				power = 0.1f;
			else if(power > maxWindMax)
				power = maxWindMax;
		}

		m_isWind = true;
		// The direction is normalized before the helpers store it. The stored values are what the
		// camera wind effect and, for item boxes, the UI receive; the hole flag gets the raw
		// direction.
		m_WindPower = Utility.FloatToPoint2(power);
		m_WindDir = Utility.VectorToPoint2(windDir.normalized);

		GolfFollowCamera.Instance.SetWindEffet(m_WindDir, m_WindPower);
		RoundManager.Instance.SetWindDirHoleFlag(windDir);
		
		// [ 2015.04.07 ] 아이템 박스 (홀 4개)
		if(itembox == true)
		{
			UIPopupPanelManager.Instance.SetWindItemBox(m_WindDir, m_WindPower);
		}
	}
	
	/// <summary>
	/// Sets the item-box range from the item's two effect values, then draws a random direction on
	/// the ground plane and a strength inside that range. The range stays in force on later turns
	/// until InitWind or RemovePlayEffect clears it.
	/// </summary>
	public void ItemBoxRandomWind(ItemBoxInfo item)
	{
		if (item == null) 
			return;
		
		m_WindMagicMin = item.EffectValue;
		m_WindMagicMax = item.EffectValue2;
		
		Vector3 windDir = Vector3.zero;
		float windValue = 0f;
		
		// Single play draws from UnityEngine.Random and networked play from Utility.RandomRange;
		// SetRandomWind and CalcurateUFOMove split the same way.
		if (GolfPlayerManager.Instance.IsSingleGame())
		{
			windDir.x = UnityEngine.Random.Range(-1.0f, 1.0f);
			windDir.z = UnityEngine.Random.Range(-1.0f, 1.0f);
			windValue = UnityEngine.Random.Range(m_WindMagicMin, m_WindMagicMax);
		}
		else
		{
			windDir.x = Utility.RandomRange(-1f, 1f);
			windDir.z = Utility.RandomRange(-1f, 1f);
			windValue = Utility.RandomRange(m_WindMagicMin, m_WindMagicMax);
		}
		
		SetWindDir(windDir, windValue, true);
	}

	/// <summary>
	/// On the first player's turn a fresh wind is drawn: a random direction on the ground plane,
	/// with strength inside the item range when one is active and otherwise between 0.1 and the
	/// round's maximum.
	/// </summary>
	public void SetRandomWind(bool is1pTurn)
	{
		if (is1pTurn == true)
		{
			// [ 2015.05.02 ] 초성 1~20m 시작
			Vector3 windDir = Vector3.zero;
			float windValue = 0f;
			if (GolfPlayerManager.Instance.IsSingleGame())
			{
				windDir.x = UnityEngine.Random.Range(-1.0f, 1.0f);
				windDir.z = UnityEngine.Random.Range(-1.0f, 1.0f);
				if(m_WindMagicMax > 0f)
				{
					windValue = UnityEngine.Random.Range(m_WindMagicMin, m_WindMagicMax);
				}
				else
				{
					windValue = UnityEngine.Random.Range(0.1f, RoundManager.Instance.GetWindMax());
				}
			}
			else
			{
				windDir.x = Utility.RandomRange(-1f, 1f);
				windDir.z = Utility.RandomRange(-1f, 1f);
				if(m_WindMagicMax > 0f)
				{
					windValue = Utility.RandomRange(m_WindMagicMin, m_WindMagicMax);
				}
				else
				{
					windValue = Utility.RandomRange(0.1f, RoundManager.Instance.GetWindMax());
				}
			}
			
			SetWindDir(windDir, windValue);
		}
		else
		{
			// [ 2015.05.02 ] 초성 이후의 바람
			if (GolfPlayerManager.Instance.IsSingleGame())
			{
				// Later turns drift the current wind. The strength moves by up to 1 either way and
				// the direction turns up to 20 degrees about the vertical, so 3.0 with a drift of
				// -1.2 becomes 1.8 before SetWindDir clamps it.
				m_WindPower += UnityEngine.Random.Range(-1f, 1f);
				m_WindDir = Quaternion.Euler(0f, UnityEngine.Random.Range(-20f, 20f), 0f) * m_WindDir;
			}
			else
			{
				m_WindPower += Utility.RandomRange(-1f, 1f);
				m_WindDir = Quaternion.Euler(0f, Utility.RandomRange(-20f, 20f), 0f) * m_WindDir;
			}
			
			SetWindDir(m_WindDir, m_WindPower);
		}
	}

	//------------------------------------------------------------------------------ [ 2015.04.10 ] 파트 시작
	// [ 2015.04.10 ] 공이 파트를 이탈했는지 체크
	public bool IsInStageOB()
	{
		// Reads the stage check of the ball whose turn it is: the local ball on the local turn and
		// the opponent ball otherwise. GetInStageType picks the ball the same way.
		if(GolfPlayerManager.Instance.IsMyTurn == true)
			return m_MyBall.IsInCurrStageOB;
		else
			return m_OpponentBall.IsInCurrStageOB;
	}
	public EBallState GetInStageType()
	{
		if(GolfPlayerManager.Instance.IsMyTurn == true)
			return m_MyBall.InCheckStageType();
		else
			return m_OpponentBall.InCheckStageType();
	}

	public void GameEnd()
	{
		// Resets the item box state first, which also resumes time if an effect paused it. Then it
		// blocks further shots, hides both balls and stops every coroutine on this component,
		// including WaitCancle and pending effect waits.
		ItemBoxReset();

		m_isGameEnd = true;
		
		m_MyBall.SetActive(false);
		m_OpponentBall.SetActive(false);
		StopAllCoroutines();
	}

	//------------------------------------------------------------------------------ [ 2015.04.10 ] 아이템 박스 시작
	/// [ 2015.04.10 ] 아이템 박스 동작
	public void PlayItemBoxEffect(GolfBall ball, ItemBoxInfo item, bool isSkill = false)
	{
		// Dispatches one item box effect. Effects with a staged sequence store the ball and box,
		// pause time and continue through camera and effect callbacks. ForceField, BlackHole,
		// Hurricane and PullJewel only show an effect, and WindMagic rerolls the wind.
		if(ball == null) return; // [ 2016.05.20 ] ball이 널인경우 Event Return
		if(item == null) return;
		
		switch(item.ItemBoxType)
		{
		case CommonDefine.ItemBoxTypes.SizeUp:
			// [ 2015.06.01 ] 볼 사이즈 업
			SizeUpBall(ball, item);
			
			break;
			
		case CommonDefine.ItemBoxTypes.Lightning:
			// [ 2015.04.10 ] 번개
			LightningBall(ball, item);
			
			break;

		case CommonDefine.ItemBoxTypes.UFO:
			// Any forced movement of the ball is stopped before UFO or Nuclear takes over.
			ball.StopBallForceMove();
			UFOItemBox(ball, item);
			break;

		case CommonDefine.ItemBoxTypes.Nuclear:
			ball.StopBallForceMove();
			NuclearItemBox(ball, item);
			break;
			
		case CommonDefine.ItemBoxTypes.WindMagic:
			// [ 2015.04.10 ] 마법의 바람
			ItemBoxRandomWind(item);
			break;

		case CommonDefine.ItemBoxTypes.ForceField:
			// [ 2015.04.10 ] 포스 필드
			ForceField(ball, item);
			break;
			
		case CommonDefine.ItemBoxTypes.SizeDown:
			// [ 2015.04.10 ] 볼 사이즈 다운
			SizeDownBall(ball, item);
			break;
			
		case CommonDefine.ItemBoxTypes.AirDynamite:
			// [ 2015.04.10 ] 공중폭탄
			AirDynamite(ball, item);
			break;
			
		case CommonDefine.ItemBoxTypes.Hurricane:
			// [ 2015.04.10 ] 허리케인
			Hurricane(ball, item);
			break;
			
		case CommonDefine.ItemBoxTypes.BlackHole:
			// [ 2015.04.10 ] 블랙홀
			BlackHole(ball, item);
			break;
			
		case CommonDefine.ItemBoxTypes.PullJewel:
			// [ 2015.04.10 ] 보석 자석
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Magnet, ball._transform);
			break;
		}
	}
	
	
	/// <summary>
	/// First Nuclear stage: the missile effect rises from the ball toward a point 5 units behind
	/// the camera, scaled by current zoom over the zoom-in maximum, and launch and flight sounds
	/// start. An active rival gets a target marker, time pauses, and OnCompleteNuclearUpMove runs
	/// once the effect deactivates.
	/// </summary>
	public void NuclearItemBox(GolfBall ball, ItemBoxInfo item)
	{
		m_CurrentItemBoxBall = ball;
		m_CurrentItemBox = item;
		
		GameObject effect = GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.NuClear, m_CurrentItemBoxBall._position);
		ScreenEffectMove screenEffect = effect.GetComponent<ScreenEffectMove>();
		if(screenEffect != null)
		{
			Vector3 targetvec = GolfFollowCamera.Instance._position;
			targetvec.z -= 5;
			screenEffect.SetEffectMove(true, GolfFollowCamera.Instance.Zoom / GolfFollowCamera.Instance.ZOOMINMAX, m_CurrentItemBoxBall._position, targetvec);
		}
		
		PlaySound(CommonDefine.MiniGolfSoundTypes.NuclearLaunch);
		PlaySound(CommonDefine.MiniGolfSoundTypes.NuclearFly);
		
		GolfBall rival = GetRivalBall(ball.PID);
		if(rival != null && rival._activeSelf)
		{
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.NuClearTarget, rival._position);
		}
		
		// [ 2016.01.18 ] 추진탄, UFO, 핵미사일 동작 중에는 모든 액션정지[전체 대상 인덱스 체크 중]
		Pause();
		StartCoroutine(EffectVisibleCoroutine(effect, OnCompleteNuclearUpMove));
	}
	
	/// <summary>
	/// UFO sequence: a visible ball that is not invincible pauses time and sends the camera to it,
	/// continuing in OnCompleteCameraMove. Otherwise OnCompleteUFOMoveHide moves the ball beside
	/// the rival at once, without animation.
	/// </summary>
	public void UFOItemBox(GolfBall ball, ItemBoxInfo item)
	{
		m_CurrentItemBoxBall = ball;
		m_CurrentItemBox = item;
		
		// [ 2016.05.11 ] 혼자 남았을 경우 UFO 효과가 동작하지 않도록 수정
		if(m_CurrentItemBoxBall._activeSelf == true && m_CurrentItemBoxBall.IsInvincibility() == false)
		{
			Pause();
			GolfFollowCamera.Instance.SetTarget(ball, OnCompleteCameraMove, CommonDefine.FollowCameraState.UFO);
		}
		else
		{
			OnCompleteUFOMoveHide();
		}
	}
	
	/// <summary>
	/// The lightning state goes onto the ball right away from EffectValue2, and only the
	/// presentation waits. A visible ball first gets a paused camera move; a hidden one gets the
	/// debuff effect and completes at once.
	/// </summary>
	public void LightningBall(GolfBall rival, ItemBoxInfo item)
	{
		m_CurrentItemBoxBall = rival;
		m_CurrentItemBox = item;
		
		rival.LightningBall(item.EffectValue2);

		if(rival._activeSelf == true)
		{
			Pause();
			
			GolfFollowCamera.Instance.SetTarget(rival, OnCompleteCameraMove, CommonDefine.FollowCameraState.LIGHTING);
		}
		else
		{
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Debuff, m_CurrentItemBoxBall._transform, Vector3.zero, Vector3.one, Vector3.one);

			OnCompleteLightningBall();
		}
	}
	
	/// <summary>
	/// Always pauses and moves the camera, leaving the size change to OnCompleteSizeDownBall.
	/// SizeUpBall below skips the camera for a hidden ball and applies its change immediately.
	/// </summary>
	public void SizeDownBall(GolfBall g_ball, ItemBoxInfo item)
	{
		m_CurrentItemBoxBall = g_ball;
		m_CurrentItemBox = item;
		
		Pause();
		GolfFollowCamera.Instance.SetTarget(g_ball, OnCompleteCameraMove, CommonDefine.FollowCameraState.SIZEDOWN);
	}
	
	public void SizeUpBall(GolfBall g_ball, ItemBoxInfo item)
	{
		m_CurrentItemBoxBall = g_ball;
		m_CurrentItemBox = item;
		
		if(g_ball._activeSelf == true)
		{
			Pause();
			GolfFollowCamera.Instance.SetTarget(g_ball, OnCompleteCameraMove, CommonDefine.FollowCameraState.SIZEUP);
		}
		else
		{
			OnCompleteSizeUp();
		}
	}
	
	public void ForceField(GolfBall g_ball, ItemBoxInfo item)
	{
		GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.ForceField, g_ball._transform);
	}
	
	public void TransparencyItemBox(GolfBall g_ball, ItemBoxInfo item)
	{
		if(g_ball != null)
		{
			g_ball.SetTransparentAlpha();
		}
	}
	
	public void CloudItemBox(GolfBall g_ball, ItemBoxInfo item)
	{
		//구름 아이템 
	}
	
	public void BlackHole(GolfBall g_ball, ItemBoxInfo item)
	{
		GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.BlackHole, g_ball._transform);
	}
	
	public void Hurricane(GolfBall g_ball, ItemBoxInfo item)
	{
		GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Hurricane, g_ball._transform);
	}
	
	/// <summary>
	/// Air strike: a seagull effect spawns under the effect manager at the ball's local position,
	/// turned -90 degrees about x, and goes after the rival of the ball that opened the box. Time
	/// pauses only if a rival exists, and FlyUpCallback and CallBackAirDynamite drive the rest.
	/// </summary>
	public void AirDynamite(GolfBall g_ball, ItemBoxInfo item)
	{
		GameObject effect = GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Seagull, GolfEffectManager.Instance.transform ,g_ball._localPosition, Vector3.one, new Vector3(-90.0f, 0.0f, 0.0f));
		SeagullEffect seagullEffect = effect.GetComponent<SeagullEffect>();
		if(seagullEffect != null)
		{
			m_CurrentItemBoxBall = Instance.GetRivalBall(g_ball.PID);
			m_CurrentItemBox = item;
			
			if(m_CurrentItemBoxBall != null)
			{
				Pause();
				
				// [2016.06.29] : 1050 - 오리 소리
				PlaySound(CommonDefine.MiniGolfSoundTypes.AirStrike);
				
				seagullEffect.StartAction(m_CurrentItemBoxBall, FlyUpCallback, CallBackAirDynamite);
			}
		}
	}
	
	public void FlyUpCallback(SeagullEffect effect)
	{
		// If the effect or the target is gone, or the target is hidden, the strike ends at once;
		// otherwise the camera follows the seagull.
		if(effect == null || m_CurrentItemBoxBall == null || m_CurrentItemBoxBall._activeSelf == false)
		{
			CallBackAirDynamite();
			return;
		}
		
		GolfFollowCamera.Instance.SetTarget(effect._transform, 60.0f, null, CommonDefine.FollowCameraState.Seagull);
	}
	
	public void CallBackAirDynamite()
	{
		// Disables every seagull effect, then returns the camera to the current player and resets
		// the item box state.
		GolfEffectManager.Instance.DisableEffcts(CommonDefine.EffectTypes.Seagull, null);
		OnCompleteItemBoxEffect();
	}
	
	//------------------------------------------------------------------------------ [ 2015.04.10 ] 콜백 부분
	public void OnCompleteCameraMove()
	{
		// Runs when the camera reaches the item box target. A null ball or box means the sequence
		// has already been reset, so it only resumes time; the four effect-only types do nothing
		// here.
		if(m_CurrentItemBoxBall == null || m_CurrentItemBox == null)
		{
			ItemBoxReset();
			return;
		}

		switch(m_CurrentItemBox.ItemBoxType)
		{
		case CommonDefine.ItemBoxTypes.ForceField:
			break;
			
		case CommonDefine.ItemBoxTypes.AirDynamite:
			break;
			
		case CommonDefine.ItemBoxTypes.Hurricane:
			break;
			
		case CommonDefine.ItemBoxTypes.BlackHole:
			break;
			
		case CommonDefine.ItemBoxTypes.SizeDown:
			OnCompleteSizeDownBall();
			break;
			
		case CommonDefine.ItemBoxTypes.SizeUp:
			OnCompleteSizeUp();
			break;
			
		case CommonDefine.ItemBoxTypes.Lightning:
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Debuff, m_CurrentItemBoxBall._transform, Vector3.zero, Vector3.one, Vector3.one);
			
			// Lightning shows the debuff and a lightning burst, then finishes through
			// OnCompleteLightningBall once the burst deactivates.
			StartCoroutine(EffectVisibleCoroutine(GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Lightning, m_CurrentItemBoxBall._position), OnCompleteLightningBall));
			break;
			
		case CommonDefine.ItemBoxTypes.UFO:
			// The UFO appears over the ball that opened the box and plays its "ufo" clip, after
			// which OnCompleteUFOMove carries the ball off. Without an Animation it continues
			// immediately.
			GameObject ufo_effect = GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.UFO, m_CurrentItemBoxBall._position);
			if(ufo_effect != null)
			{
				UFOEffect UFOEffect = ufo_effect.GetComponent<UFOEffect>();
				if(UFOEffect != null)
					UFOEffect.SetTarget(m_CurrentItemBoxBall._gameObject, false);

				Animation animation = ufo_effect.GetComponentInChildren<Animation>();
				if(animation != null)
				{
					StartCoroutine(Utility.AnimationPlay(animation, "ufo", OnCompleteUFOMove));
				}
				else
				{
					OnCompleteUFOMove();
				}
			}
			break;
			
		case CommonDefine.ItemBoxTypes.Nuclear:
			// Second Nuclear stage: the missile comes down from 5 units behind the camera onto the
			// target, scaled by zoom over the zoom-out maximum plus 1, and NuclearEffectCoroutine
			// follows once the effect deactivates.
			Vector3 targetvec2 = GolfFollowCamera.Instance._position;
			targetvec2.z -= 5;
			GameObject effect = GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.NuClear, targetvec2);
			ScreenEffectMove screenEffect = effect.GetComponent<ScreenEffectMove>();
			if(screenEffect != null)
			{
				screenEffect.SetEffectMove(false, (GolfFollowCamera.Instance.Zoom / GolfFollowCamera.Instance.ZOOMOUTMAX) + 1.0f, targetvec2, m_CurrentItemBoxBall._position);
			}

			StartCoroutine(EffectVisibleCoroutine(effect, OnCompleteNuclearDownMove));
			break;
		}
	}
	
	public void OnCompleteCameraMove2()
	{
		// Runs when the camera reaches the hidden ball after the UFO pickup. At this point
		// m_CurrentItemBoxBall is the rival, so GetRivalBall on it returns the carried ball, which
		// becomes the target again for the "ufo_out" drop-off before OnCompleteUFO.
		if(m_CurrentItemBoxBall == null || m_CurrentItemBox == null)
		{
			ItemBoxReset();
			return;
		}
		
		switch(m_CurrentItemBox.ItemBoxType)
		{
		case CommonDefine.ItemBoxTypes.UFO:
			GolfBall rival = GetRivalBall(m_CurrentItemBoxBall.PID);
			if(rival == null)
			{
				ItemBoxReset();
				return;
			}
			
			m_CurrentItemBoxBall = rival;

			GameObject ufo_effect = GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.UFO, m_CurrentItemBoxBall._position);
			if(ufo_effect != null)
			{
				UFOEffect UFOEffect = ufo_effect.GetComponent<UFOEffect>();
				if(UFOEffect != null)
					UFOEffect.SetTarget(m_CurrentItemBoxBall._gameObject, true);
				
				Animation animation = ufo_effect.GetComponentInChildren<Animation>();
				if(animation != null)
				{
					StartCoroutine(Utility.AnimationPlay(animation, "ufo_out", OnCompleteUFO));
				}
				else
				{
					OnCompleteUFO();
				}
			}
			break;
			
		case CommonDefine.ItemBoxTypes.Nuclear:
			// Nuclear only needs the reset at this stage.
			ItemBoxReset();
			break;
		}
	}
	//------------------------------------------------------------------------------ [ 2015.04.10 ] 파트 끝
	//------------------------------------------------------------------------------ [ 2015.04.11 ] 세부 로직 시작
	public void Pause()
	{
		// Freezes time through TimeHelper. Resume below acts only when the time scale is zero or
		// less, so any ending sequence can call it.
		TimeHelper.Pause();
	}
	
	public void Resume()
	{
		if(TimeHelper.timeScale <= 0f)
		{
			TimeHelper.Resume();
		}
	}
	
	/// <summary>
	/// Ends an item box sequence by clearing the shared target and box, so late callbacks bail out,
	/// and resuming time.
	/// </summary>
	public void ItemBoxReset()
	{
		m_CurrentItemBoxBall = null;
		m_CurrentItemBox = null;
		
		Resume();
	}
	
	/// <summary>
	/// After the rise, the target becomes the rival of the ball that opened the box. With no active
	/// rival the sounds stop and the sequence resets; otherwise the camera moves to the rival in
	/// NUCLEAR state and OnCompleteCameraMove starts the descent.
	/// </summary>
	private void OnCompleteNuclearUpMove()
	{
		// [ 2016.08.03 ] 발동시킨 유저가 아닌 상대편 탄을 찾는다 
		GolfBall rival = GetRivalBall(m_CurrentItemBoxBall.PID);
		if(rival == null || rival._activeSelf == false)
		{
			StopSound(CommonDefine.MiniGolfSoundTypes.NuclearLaunch);
			StopSound(CommonDefine.MiniGolfSoundTypes.NuclearFly);

				ItemBoxReset();
			return;
		}
		
		m_CurrentItemBoxBall = rival;
		GolfFollowCamera.Instance.SetTarget(rival, OnCompleteCameraMove, CommonDefine.FollowCameraState.NUCLEAR);
	}
	
	private void OnCompleteNuclearDownMove()
	{
		StartCoroutine(NuclearEffectCoroutine());
	}
	
	/// <summary>
	/// Last Nuclear stage: clears the target markers and the flight sounds and shows the explosion
	/// at the top of the ball.
	/// </summary>
	private IEnumerator NuclearEffectCoroutine()
	{
		GolfEffectManager.Instance.DisableEffcts(CommonDefine.EffectTypes.NuClearTarget, null);

		StopSound(CommonDefine.MiniGolfSoundTypes.NuclearLaunch);
		StopSound(CommonDefine.MiniGolfSoundTypes.NuclearFly);
		
		if(m_CurrentItemBoxBall != null)
		{
			Vector3 pos = m_CurrentItemBoxBall._position;
			pos.y += m_CurrentItemBoxBall.GetRadius();
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.NuClearBoom, pos);
			
			// [ 2016.08.18 ] 핵미사일 무적체크가 홀에 빠졌을때 부정확함... 이함수 호출 시점으로 체크하도록 변경요청
			GolfBall selectedBomb = m_CurrentItemBoxBall;
			// Invincibility is checked here, at impact. A ball that is not invincible then gets
			// the nuclear hit from the stored box; in single play or on the local turn, a
			// steal-wealth-bomb event with its defense stat comes first.
			if(selectedBomb.IsInvincibility() == false)
			{
				// [ 2016.07.12 ]싱글이거나 내 차례일때 핵미사일 재발동 체크
				if(GolfPlayerManager.Instance.IsSingleGameOrMyTurn() == true)
				{
					selectedBomb.EventProcessing(CommonDefine.GolfEventTypes.StealWealthBomb, selectedBomb._position, selectedBomb.IsFirst, Utility.GetBallStatValue(selectedBomb.GetBallDefense()), 0f);
				}
				selectedBomb.NuclearBall(m_CurrentItemBox);
			}
			
			// Time resumes before the wait so the explosion can play out; the stored box has
			// already been read above, before this reset clears it.
			ItemBoxReset();
			
			// Waits up to 2 seconds of real time and stops early if the ball is hidden; the outer
			// loop runs once.
			while(true)
			{
				if(selectedBomb == null || selectedBomb._activeSelf == false)
					break;
				
				// [ 2016.03.11 ] 핵의 폭발동작이 자연스러웠다가 부자연스럽게 변하는 이슈 수정
				float time = TimeHelper.realtimeSinceStartup + 2.0f;
				while(TimeHelper.realtimeSinceStartup < time)
				{
					if(selectedBomb._activeSelf == false)
						break;
					yield return null;
				}
				break;
			}
		}
		
		// The camera goes back to the current player only if nothing has moved it out of NUCLEAR
		// state in the meantime.
		if(GolfFollowCamera.Instance.CameraState == CommonDefine.FollowCameraState.NUCLEAR)
			OnCompleteItemBoxEffect();
	}
	
	private void OnCompleteSizeUp()
	{
		if(m_CurrentItemBoxBall != null && m_CurrentItemBox != null)
		{
			// Passes half the effect value to DivisionVelocity before growing the ball by the full
			// value, so an effect value of 2 gives DivisionVelocity 1.
			m_CurrentItemBoxBall.DivisionVelocity(m_CurrentItemBox.EffectValue * 0.5f);
			m_CurrentItemBoxBall.SizeUpBall(m_CurrentItemBox.EffectValue);
		}
	}
	
	private void OnCompleteSizeDownBall()
	{
		if(m_CurrentItemBox == null || m_CurrentItemBoxBall == null)
			return;
		
		if(m_CurrentItemBoxBall != null)
		{
			m_CurrentItemBoxBall.SizeDownBall(m_CurrentItemBox.EffectValue);
		}
	}
	
	private void OnCompleteLightningBall()
	{
		if(m_CurrentItemBox == null || m_CurrentItemBoxBall == null)
			return;		
		
		OnCompleteItemBoxEffect();
	}
	
	/// <summary>
	/// Tries up to 10 random points around the rival, each 10 units above it and offset on x and z
	/// with random signs. A downward ray that hits anything not tagged bottom ends the search, with
	/// the point set one radius above the hit. A bottom hit is kept but the search goes on, and if
	/// no ray hits in any try the result stays Vector3.zero.
	/// </summary>
	private Vector3 CalcurateUFOMove(Vector3 r_pos, float r_radius, float radius)
	{
		RaycastHit _hit;
		Vector3 to_pos = Vector3.zero;
		Vector3 result = Vector3.zero;
		
		// With both radii at 0.1, each offset falls between 0.4 and 0.9 on its axis, beyond the
		// combined radius of 0.2.
		float ufo_min = radius + r_radius + 0.2f;
		float ufo_max = ufo_min + 0.5f;
		
		for(int i = 0; i < 10 ; ++i)
		{
			if(GolfPlayerManager.Instance.IsSingleGame())
			{
				to_pos.x = r_pos.x + UnityEngine.Random.Range(ufo_min, ufo_max) * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);
				to_pos.y = r_pos.y + 10;
				to_pos.z = r_pos.z + UnityEngine.Random.Range(ufo_min, ufo_max) * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);
			}
			else
			{
				to_pos.x = r_pos.x + Utility.RandomRange(ufo_min, ufo_max) * (Utility.RandomRange(0, 2) == 0 ? -1 : 1);
				to_pos.y = r_pos.y + 10;
				to_pos.z = r_pos.z + Utility.RandomRange(ufo_min, ufo_max) * (Utility.RandomRange(0, 2) == 0 ? -1 : 1);
			}
			
			if(Physics.Raycast(to_pos, -Vector3.up, out _hit, 1000.0f) == true)
			{
				if(_hit.collider != null)
				{
					if(_hit.collider.CompareTag("bottom"))
					{
						result = to_pos;
					}
					else
					{
						result = to_pos;
						result.y = _hit.point.y + radius;
						
						break;
					}
				}
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Instant UFO path for a hidden or invincible ball: moves it beside the rival with no
	/// animation or camera move, then ends the sequence.
	/// </summary>
	private void OnCompleteUFOMoveHide()
	{
		if(m_CurrentItemBox == null || m_CurrentItemBoxBall == null)
		{
			ItemBoxReset();
			return;
		}

		GolfBall rival = GetRivalBall(m_CurrentItemBoxBall.PID);
		if(rival == null)
		{
			ItemBoxReset();
			return;
		}

		// [ 2015.05.26 ] UFO 공 전송
		m_CurrentItemBoxBall.UFOMoveBall(CalcurateUFOMove(rival._position, rival.GetRadius(), m_CurrentItemBoxBall.GetRadius()));

		ItemBoxReset();
	}
	
	/// <summary>
	/// After the pickup clip the ball is moved beside the rival and hidden, and the camera follows
	/// it with OnCompleteCameraMove2 as the next step. The stored target then switches to the
	/// rival.
	/// </summary>
	private void OnCompleteUFOMove()
	{
		if(m_CurrentItemBox == null || m_CurrentItemBoxBall == null)
		{
			ItemBoxReset();
			return;
		}
		
		GolfBall rival = GetRivalBall(m_CurrentItemBoxBall.PID);
		if(rival == null)
		{
			ItemBoxReset();
			return;
		}
		
		// [ 2015.05.26 ] UFO 공 전송
		m_CurrentItemBoxBall.UFOMoveBall(CalcurateUFOMove(rival._position, rival.GetRadius(), m_CurrentItemBoxBall.GetRadius()));
		
		// [ 2016.06.07 ] UFO UI 숨기기로 처리
		m_CurrentItemBoxBall.SetActive(false);
		
		// [ 2016.04.25 ] 같은 카메라를 ufo, ufoout 잡고 있기
		GolfFollowCamera.Instance.SetTarget(m_CurrentItemBoxBall, OnCompleteCameraMove2, CommonDefine.FollowCameraState.UFO);
		// [ 2016.04.25 ] ball target 변경
		m_CurrentItemBoxBall = rival;
	}
	
	/// <summary>
	/// Shows the carried ball again and zeroes its velocities so it rests where it was set down,
	/// then ends the sequence.
	/// </summary>
	private void OnCompleteUFO()
	{
		if(m_CurrentItemBoxBall == null)
		{
			ItemBoxReset();
			return;
		}

		// [ 2016.06.07 ] UFO UI 숨기기로 처리
		m_CurrentItemBoxBall.SetActive(true);
		m_CurrentItemBoxBall._rigidbody.velocity = Vector3.zero;
		m_CurrentItemBoxBall._rigidbody.angularVelocity = Vector3.zero;

		OnCompleteItemBoxEffect();
	}
	
	/// <summary>
	/// Polls once per frame until the effect deactivates, then runs the callback; a null effect
	/// runs it at once.
	/// </summary>
	private IEnumerator EffectVisibleCoroutine(GameObject effect, System.Action action)
	{
		if(effect != null)
		{
			while(effect.activeSelf == true)
				yield return null;
		}
		
		if(action != null)
			action();
	}
	
	public void OnCompleteItemBoxEffect()
	{
		// Sends the camera back to the current player's ball and ends the sequence; most item box
		// paths finish here.
		GolfFollowCamera.Instance.SetTarget( GetGolfBall(GolfPlayerManager.Instance.GetCurrentPlayerPID()));
		ItemBoxReset();
	}
	//------------------------------------------------------------------------------ [ 2015.04.10 ] 콜백 부분
	//------------------------------------------------------------------------------ [ 2015.04.10 ] 세부 로직 끝
	//------------------------------------------------------------------------------ [ 2015.04.10 ] 아이템 박스 끝

	// [2017.02.08] 사이즈 Up, Down 리커버리
	public void RecoverySize(GolfBall g_ball)
	{
		// Undoes a ball's SizeUp or SizeDown change; null is ignored.
		if(g_ball == null) return;
		g_ball.RecoverySize();
	}
	
	// [ 2015.06.16 ] SpringWall Sound 재생
	public void PlaySpringWallSound()
	{
		// Plays the spring wall clips so that each one plays once per cycle. When the index passes
		// the end, the list is shuffled in place by swapping slot i with a random slot below count
		// - i, and the index restarts at 0; with three clips a cycle plays positions 0, 1 and 2,
		// then reshuffles.
		int count = m_SpringWallClips.Count;
		if(count == 0) return;

		if(m_SpringWallAudioIndex >= count)
		{
			int randomIndex = 0;
			AudioClip temp = null;
			m_SpringWallAudioIndex = 0;
			for(int i = 0; i < count - 1; i++)
			{
				randomIndex = UnityEngine.Random.Range(0, count - i);
				temp = m_SpringWallClips[i];
				m_SpringWallClips[i] = m_SpringWallClips[randomIndex];
				m_SpringWallClips[randomIndex] = temp;
			}
		}

		AudioManager.Instance.PlayAudioClip(m_SpringWallClips[m_SpringWallAudioIndex], AudioType.Effect);
		m_SpringWallAudioIndex++;
	}

	// [ 2018.06.28 ] 사운드 재생을 위한 AudioClip 을 가지고 온다.
	public AudioClip GetSound(CommonDefine.MiniGolfSoundTypes type)
	{
		// Casts the count to the enum for the comparison, so a type at or past the end gives null.
		if(type >= (CommonDefine.MiniGolfSoundTypes)m_AudioClips.Count)
		{
			return null;
		}

		return m_AudioClips[(int)type];
	}

	// [ 2015.04.16 ] Sound 재생
	public void PlaySound(CommonDefine.MiniGolfSoundTypes type)
	{
		// Out-of-range types are ignored. The four types below do not start again while the same
		// clip is still playing, so rolls, hits and pickups do not stack; every other type can
		// overlap itself.
		if(type < 0 || type >= (CommonDefine.MiniGolfSoundTypes)m_AudioClips.Count)
		{
			return;
		}
		
		switch(type)
		{
		case CommonDefine.MiniGolfSoundTypes.BallHit:			// 공을 히트했을 때 - ItemBox Park sound)
		case CommonDefine.MiniGolfSoundTypes.ChuteRoll:			// 슈터에 의해 굴러갈 때
		case CommonDefine.MiniGolfSoundTypes.BallOut:			// Out 되었을 때 
		case CommonDefine.MiniGolfSoundTypes.BallHitDropJewel:	// 아이템 획득
			if(AudioManager.Instance.IsPlaying(m_AudioClips[(int)type], AudioType.None))
			{
				return;
			}
			break;
		
		default:
			break;
		}
		
		AudioManager.Instance.PlayAudioClip(m_AudioClips[(int)type], AudioType.Effect);
	}
	
	// [ 2015.04.17 ] 높이에 따른 사운드 재생
	public void PlayDropSound(CommonDefine.MiniGolfSoundTypes type, float value)
	{
		// Only the three drop types play here, with value passed to the audio manager together
		// with the clip; other types are ignored.
		if(type < 0 || type >= (CommonDefine.MiniGolfSoundTypes)m_AudioClips.Count)
		{
			return;
		}
		
		switch(type)
		{
		case CommonDefine.MiniGolfSoundTypes.BallDrop:			// 기본 낙하
		case CommonDefine.MiniGolfSoundTypes.BallDropBunker:		// Bunker에 빠질 때
		case CommonDefine.MiniGolfSoundTypes.BallDropRock:		// 장애물에 부딪힐 때
			AudioManager.Instance.PlayAudioClip(m_AudioClips[(int)type], value, AudioType.Effect);
			break;
		}
	}
	
	// [ 2015.04.17 ] 사운드 멈춤
	public void StopSound(CommonDefine.MiniGolfSoundTypes type)
	{
		if(type < 0 || type >= (CommonDefine.MiniGolfSoundTypes)m_AudioClips.Count)
		{
			return;
		}
		
		// Asks the audio manager to stop the clip for this type.
		AudioManager.Instance.StopAudioClip(m_AudioClips[(int)type], AudioType.None);
	}
	
	// [ 2016.09.08 ] 기존 효과 삭제
	public void RemovePlayEffect(PlayEffect effect)
	{
		// Undoes one active effect. Size effects restore the ball's size, pull and push effects
		// lose their visuals and their round manager entries, lightning loses its debuff and
		// state, and WindMagic drops the item-box wind range so later winds use the round's
		// limits.
		if(effect == null) return;
		
		switch(effect.m_ItemBoxType)
		{
		case CommonDefine.ItemBoxTypes.SizeUp:
			RecoverySize(effect.m_GolfBall);
			break;
		case CommonDefine.ItemBoxTypes.SizeDown:
			RecoverySize(effect.m_GolfBall);
			break;
		case CommonDefine.ItemBoxTypes.PullJewel:
			GolfEffectManager.Instance.DisableEffcts(CommonDefine.EffectTypes.Magnet, effect.m_GolfBall._transform);
			RoundManager.Instance.RemovePullObject(effect.m_GolfBall);
			
			break;
		case CommonDefine.ItemBoxTypes.Lightning:
			GolfEffectManager.Instance.DisableEffcts(CommonDefine.EffectTypes.Debuff, effect.m_GolfBall._transform);
			effect.m_GolfBall.UnLightningBall();
			break;
		case CommonDefine.ItemBoxTypes.ForceField:
			GolfEffectManager.Instance.DisableEffcts(CommonDefine.EffectTypes.ForceField, effect.m_GolfBall._transform);
			break;
		case CommonDefine.ItemBoxTypes.WindMagic:
			m_WindMagicMin = -1;
			m_WindMagicMax = -1;
			break;
		case CommonDefine.ItemBoxTypes.BlackHole:
			GolfEffectManager.Instance.DisableEffcts(CommonDefine.EffectTypes.BlackHole, effect.m_GolfBall._transform);
			RoundManager.Instance.RemovePullObject(effect.m_GolfBall);
			break;
		case CommonDefine.ItemBoxTypes.Hurricane:
			GolfEffectManager.Instance.DisableEffcts(CommonDefine.EffectTypes.Hurricane, effect.m_GolfBall._transform);
			RoundManager.Instance.RemovePushObject(effect.m_GolfBall);
			break;
		}
	}
	
	// [ 2016.09.08 ] 기존 효과 처리 
	public void OverlapPlayEffect(PlayEffect prev_effect, CommonDefine.ItemBoxTypes curr_effect)
	{
		// Clears a previous effect when a new one replaces it. The same type twice is left alone,
		// and SizeUp replaced by SizeDown, or the reverse, skips the size recovery; every other
		// previous type goes through RemovePlayEffect.
		if(prev_effect == null) return;
		if(prev_effect.m_ItemBoxType == curr_effect) return;
		
		switch(prev_effect.m_ItemBoxType)
		{
		case CommonDefine.ItemBoxTypes.SizeUp:
			// [ 2017.08.31 ] Add Skill to change size
			if (curr_effect != CommonDefine.ItemBoxTypes.SizeDown)
			{
				RecoverySize(prev_effect.m_GolfBall);
			}
			break;
		case CommonDefine.ItemBoxTypes.SizeDown:
			if (curr_effect != CommonDefine.ItemBoxTypes.SizeUp)
			{
				RecoverySize(prev_effect.m_GolfBall);
			}
			break;
		default:
			RemovePlayEffect(prev_effect);
			break;
		}
	}
	
	// [ 2016.05.18 ] Event 처리
	public int GetBallAttack(long pid)
	{
		// Returns the attack of the ball that does not own pid, checking the local ball first, or
		// 0 when no ball differs. The defense getters below instead return values of the ball that
		// owns pid.
		if(m_MyBall != null && m_MyBall.PID != pid)
		{
			return m_MyBall.GetBallAttack();
		}
		else if(m_OpponentBall != null && m_OpponentBall.PID != pid)
		{
			return m_OpponentBall.GetBallAttack();
		}
		return 0;
	}
	
	public int GetBallDefence(long pid)
	{
		if(m_MyBall != null && m_MyBall.PID == pid)
		{
			return m_MyBall.BallDefense;
		}
		else if(m_OpponentBall != null && m_OpponentBall.PID == pid)
		{
			return m_OpponentBall.BallDefense;
		}
		return 0;
	}
	
	public int GetBombDefence(long pid)
	{
		if(m_MyBall != null && m_MyBall.PID == pid)
		{
			return m_MyBall.BombDefense;
		}
		else if(m_OpponentBall != null && m_OpponentBall.PID == pid)
		{
			return m_OpponentBall.BombDefense;
		}
		return 0;
	}
	
	/// <summary>
	/// Applies one ball event. For events tied to a ball, isEnable is compared with the local
	/// ball's IsFirst: equal picks the local ball and different picks the opponent ball. value1 and
	/// value2 are passed on as each event needs them.
	/// </summary>
	public void EventProcessing(CommonDefine.GolfEventTypes type, Vector3 pos, bool isEnable, float value1 = 0f, float value2 = 0f)
	{
		switch(type)
		{
		case CommonDefine.GolfEventTypes.WallCollision:
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.WallBounce, pos);
			break;
		case CommonDefine.GolfEventTypes.BallDrop:
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Drop, pos);
			PlayDropSound(CommonDefine.MiniGolfSoundTypes.BallDrop, value1);
			break;
		case CommonDefine.GolfEventTypes.BallDropBunker:
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Drop, pos);
			PlayDropSound(CommonDefine.MiniGolfSoundTypes.BallDropBunker, value1);
			break;
		case CommonDefine.GolfEventTypes.BallDropRock:
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Drop, pos);
			PlayDropSound(CommonDefine.MiniGolfSoundTypes.BallDropRock, value1);
			break;
		case CommonDefine.GolfEventTypes.SpringWallCollisiion:
			if(isEnable == true)
			{
				GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.WallBounce, pos);
			}
			
			PlaySpringWallSound();
			break;
		case CommonDefine.GolfEventTypes.HoleIn:
			// A hole-in flags the chosen ball and records the game end for its player; during the
			// tutorial the hole UI is hidden, for the local ball only.
			if(m_MyBall.IsFirst == isEnable)
			{
				m_MyBall.HoleInCamera();
				m_MyBall.IsHoleIn = true;
				m_MyBall.InCurrStageType = EBallState.HoleIn;
				
				// [ 2016.07.07 ] 공의 퍼스트가 트루일때(my 볼)의 스코어 기록  
				GolfPlayerManager.Instance.SetGameEnd(m_MyBall.PID);
				
				// [ 2016.08.14 ] 튜토리얼인 경우 hole 흔들리는 연출 제거
				if(MiniGolfAccountManager.Instance.IsTutorialIngame == true)
				{
					UIPopupPanelManager.Instance.panelInGameUI.SetVisibleHoleUI(false);
				}
			}
			else
			{
				m_OpponentBall.HoleInCamera();
				m_OpponentBall.IsHoleIn = true;
				m_OpponentBall.InCurrStageType = EBallState.HoleIn;
				
				GolfPlayerManager.Instance.SetGameEnd(m_OpponentBall.PID);
			}
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.HoleIn, pos);
			break;
			
		case CommonDefine.GolfEventTypes.SandPassBallDrop:
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Drop, pos);
			PlayDropSound(CommonDefine.MiniGolfSoundTypes.BallDropBunker, value1);
			
			// A sand pass drop plays the bunker drop sound before the sand effect appears on the
			// chosen ball.
			if(m_MyBall.IsFirst == isEnable)
			{
				GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.SandPass, m_MyBall._transform);
			}
			else
			{
				GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.SandPass, m_OpponentBall._transform);
			}
			break;
			
		case CommonDefine.GolfEventTypes.SandPass:
			if(m_MyBall.IsFirst == isEnable)
			{
				GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.SandPass, m_MyBall._transform);
			}
			else
			{
				GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.SandPass, m_OpponentBall._transform);
			}
			break;
			
		case CommonDefine.GolfEventTypes.WaterPass:
			if(m_MyBall.IsFirst == isEnable)
			{
				m_MyBall.StartWaterPassEffect();
			}
			else
			{
				m_OpponentBall.StartWaterPassEffect();
			}
			break;
			
		case CommonDefine.GolfEventTypes.WaterPassStop:
			if(m_MyBall.IsFirst == isEnable)
			{
				m_MyBall.StopWaterPassEffect();
			}
			else
			{
				m_OpponentBall.StopWaterPassEffect();
			}
			break;
			
		case CommonDefine.GolfEventTypes.WaterFallStart:
			// [ 2016.10.13 ]폭포 체크		
			if(m_MyBall.IsFirst == isEnable)
			{
				// IsWaterFall guards against repeats, so a second start for the same ball does
				// nothing while that flag is set.
				if(m_MyBall.IsWaterFall == false)
				{
					m_MyBall.StopWaterPassEffect();
					m_MyBall.IsWaterFall = true;
					
					UIPopupPanelManager.Instance.SetBallWaterFall(m_MyBall.PID);
					
					GameObject waterFallEffect = GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.FallWater, pos);

					//[ 2017-05-10 : Check not only my turn related function ]
					//mirroring to opponent user
					if (GolfPlayerManager.Instance.IsSingleGameOrMyTurn() == true)
					{
						// Only single play or the local turn starts the fall, lasting the effect's
						// lifetime, or 1.5 seconds without an EffectLifeTime; on the opponent's
						// turn only the effect and UI are shown.
						EffectLifeTime effectLifeTime = waterFallEffect.GetComponent<EffectLifeTime>();
						float lifeTimeValue = 1.5f;
						if(effectLifeTime != null)
							lifeTimeValue = effectLifeTime.m_LifeTime;
						m_MyBall.WaterFallStart(lifeTimeValue);
					}
				}
			}
			else
			{
				if(m_OpponentBall.IsWaterFall == false)
				{
					m_OpponentBall.StopWaterPassEffect();
					m_OpponentBall.IsWaterFall = true;
					
					UIPopupPanelManager.Instance.SetBallWaterFall(m_OpponentBall.PID);
					
					GameObject waterFallEffect = GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.FallWater, pos);
					
					//[ 2017-05-10 : Check not only my turn related function ]
					//mirroring to opponent user
					if (GolfPlayerManager.Instance.IsSingleGameOrMyTurn() == true)
					{
						EffectLifeTime effectLifeTime = waterFallEffect.GetComponent<EffectLifeTime>();
						float lifeTimeValue = 1.5f;
						if(effectLifeTime != null)
							lifeTimeValue = effectLifeTime.m_LifeTime;						
						m_OpponentBall.WaterFallStart(lifeTimeValue);
					}
				}
			}
			break;
			
		case CommonDefine.GolfEventTypes.WaterFallEnd:
		case CommonDefine.GolfEventTypes.BottomBall:
			// Reaching the end of a waterfall and falling to the bottom both drop the chosen ball
			// out of bounds at pos.
			if(m_MyBall.IsFirst == isEnable)
			{
				m_MyBall.OBFallBall(pos);
			}
			else
			{
				m_OpponentBall.OBFallBall(pos);
			}
			break;
			
		case CommonDefine.GolfEventTypes.HitBallShield:
			if(m_MyBall.IsFirst == isEnable)
			{
				// Shield hits pass true and only value1; normal hits below pass false with both
				// values.
				m_MyBall.HitBall(true, pos, value1);
			}
			else
			{
				m_OpponentBall.HitBall(true, pos, value1);
			}
			break;
			
		case CommonDefine.GolfEventTypes.HitBall:
			if(m_MyBall.IsFirst == isEnable)
			{
				m_MyBall.HitBall(false, pos, value1, value2);
			}
			else
			{
				m_OpponentBall.HitBall(false, pos, value1, value2);
			}
			break;
			
		case CommonDefine.GolfEventTypes.StealWealthBomb:
			if(m_MyBall.IsFirst == isEnable)
			{
				m_MyBall.StealWealthsBomb(pos, value1);
			}
			else
			{
				m_OpponentBall.StealWealthsBomb(pos, value1);
			}
			break;
			
		case CommonDefine.GolfEventTypes.StartBall:
			if(m_MyBall.IsFirst == isEnable)
			{
				m_MyBall.InitStartBall(value1);
			}
			else
			{
				m_OpponentBall.InitStartBall(value1);
			}
			
			// Zooms in when value2 is above m_NeedThrowZoominCamera, as 0.5 is above the 0.2
			// default; the in-game popups close on every start.
			if(value2 > m_NeedThrowZoominCamera) // [ 2017.08.31 ] Need Camera zoom in when ball impact force is higher than value 2
				GolfFollowCamera.Instance.ThrowBallZoomInCamera();
			
			// [ 2016.07.06 ]볼이 날라가고 샷 강도에 따른 이펙트
			UIPopupPanelManager.Instance.CloseIngameUIPopup();
			break;
		}
	}

	// [ 2018.07.11 ] 지형물에 따른 최대 치기 값 설정
	public int SetBasePower(EBallState _type)
	{
		// Maps a terrain state to the shot power limit loaded by LoadData; any other state gives
		// 0.
		int base_power = 0;

		switch(_type)
		{
		case EBallState.Tee:
			base_power = m_DefaultMaxPower;
			break;
			
		case EBallState.FairWay:
			base_power = m_DefaultFairwayMaxForce;
			break;

		case EBallState.Bunker:
			base_power = m_DefaultTopographyMaxForce;
			break;

		case EBallState.Green:
			base_power = m_DefaultGreenMaxPower;
			break;
		}

		return base_power;
	}
}
