using UnityEngine;

/// <summary>
/// 대포
/// 
///T|___________________________________________| T 
///|   |                                       |  |
///|   | *                                     |  |
///|   |                                       |  |
///|   |                                       V  |
///|   |____________________________________________|
///</summary>
public class Cannon : ObstacleBase {

	private enum CannonMoveStates{
		WaitStart			,		// 최초 대기 시작
		Waiting				,		// 발사 전 대기
		Up					,		// 일어서기 시작
		UpAnimation			,		// 일어서기 재생중
		Rotate				,		// 회전
		Fire				,		// 발사시작
		FireBall			,		// 공 발사
		FireEnd				,		// 발사 끝
		RotateBack			,		// 원위치 회전
		Down				,		// 들어가기 시작
		DownAnimation		,		// 들어가기 재생중
		BallWait			,		// 공 올라가기 기다림
	}

	private enum CannonAniState
	{
		Up					=	0,
		Fire				,
		Down				,
		Max					,
	}

	/// <summary>
	/// FirePoint
	/// </summary>
	public Transform m_FirePoint;

	/// <summary>
	/// Golf ball
	/// </summary>
	public GolfBall m_Target;


	/// <summary>
	/// 회전 각도
	/// </summary>
	public int m_Rotation = 95;

	/// <summary>
	/// 발사힘
	/// </summary>
	public float m_Power = 30f;

	/// <summary>
	/// Wait Time
	/// </summary>
	public float m_WaitTime = 2f;

	/// <summary>
	/// 충돌체
	/// </summary>
	private BoxCollider m_Collider;

	/// <summary>
	/// 현제 대포 상태
	/// </summary>
	private Vector3 m_OriEuler = Vector3.zero;

	/// <summary>
	/// 대포 목표
	/// </summary>
	private Vector3 m_DestEuler = Vector3.zero;


	/// <summary>
	/// 회전 한계치
	/// </summary>
	private float m_RotateTime = 1.0f;

	/// <summary>
	/// Animation Total Time
	/// </summary>
	private float m_AnimationTotalTime;
	
	/// <summary>
	/// 공격 애니메이션 시작 시간
	/// </summary>
	private float m_FireAniTime;

	/// <summary>
	/// 애니메이션 구분 Time
	/// </summary>
	private float m_UpTime;
	private float m_DestRotateTime;
	private float m_FireTime;
	private float m_OriRotateTime;
	private float m_DownTime;
	
	/// <summary>
	/// 현재 상태
	/// </summary>
	private CannonMoveStates m_State;
	private float m_AniTime;
	private AnimationState m_UpAniState ;
	private AnimationState m_FireAniState;
	private AnimationState m_DownAniState;


	public override void Initialize ()
	{
		base.Initialize ();

		m_Collider = GetComponent<BoxCollider>();

		// Angles are passed through Utility.VectorToNoPoint so that later exact assignments
		// compare and reset to the same rounded rest and target poses.
		m_OriEuler = Utility.VectorToNoPoint(_transform.eulerAngles);
		m_DestEuler = Utility.VectorToNoPoint(new Vector3(m_OriEuler.x, m_OriEuler.y + m_Rotation, m_OriEuler.z));

		// Timings are only built when at least Up, Fire and Down clips exist; otherwise
		// m_AnimationTotalTime stays 0 and the time sync in SetAnimationPlayTime divides by zero.
		if(m_Animation!=null && m_AnimationClipActions.Count>=(int)CannonAniState.Max){
			m_UpAniState = m_Animation[m_AnimationClipActions[(int)CannonAniState.Up].name];
			m_FireAniState = m_Animation[m_AnimationClipActions[(int)CannonAniState.Fire].name];
			m_DownAniState = m_Animation[m_AnimationClipActions[(int)CannonAniState.Down].name];
			// 애니메이션 시간 계산
			m_UpTime = m_WaitTime + m_UpAniState.length;
			m_DestRotateTime = m_UpTime + m_RotateTime;
			m_FireTime = m_DestRotateTime + m_FireAniState.length;
			m_OriRotateTime = m_FireTime + m_RotateTime;
			m_DownTime = m_OriRotateTime + m_DownAniState.length;
			
			m_AnimationTotalTime = m_DownTime;
			// The ball leaves 20% into the fire clip, so a 0.5 s clip releases it at 0.1 s.
			m_FireAniTime = m_FireAniState.length*0.2f;
		}
		
		m_State = CannonMoveStates.WaitStart;
	}

	protected override bool SetResourceInfo(ObstacleInfo info)
	{
		if(base.SetResourceInfo(info)){
			if(info.m_Trasnforms.Count>0){
				m_FirePoint = info.m_Trasnforms[0];
			}
			return true;
		}
		return false;
	}

	// Update is called once per frame
	void LateUpdate () {
		if(m_isInit == false){
			return;
		}
		// 공이 있으면 공의 위치를 발사 위치로 설정해준다.
		if(m_Target!=null && m_State!=CannonMoveStates.BallWait ){
			m_Target._position = m_FirePoint.position;
		}

		switch(m_State){

		case CannonMoveStates.WaitStart:
			WaitStart();
			break;
		case CannonMoveStates.Waiting:
			m_AniTime += TimeHelper.updateDeltaTime;
			if(m_AniTime<m_WaitTime){
				return;
			}
			// The collider is turned off before the cannon rises, so a ball can only be caught
			// while it is waiting down.
			SetCollider(false);
			m_State = CannonMoveStates.Up;
			break;
		/** 대포를 일으킨다. */
		case CannonMoveStates.Up:
			UpStart ();
			break;
		case CannonMoveStates.UpAnimation:
			if(m_Animation.IsPlaying(m_UpAniState.name)){
				return;
			}
			m_State = CannonMoveStates.Rotate;
			m_AniTime = 0;
			break;
		/** 대포를 돌린다. */
		case CannonMoveStates.Rotate:
			RotateCannon(TimeHelper.updateDeltaTime);
			break;
		/** 대포를 발사한다. */
		case CannonMoveStates.Fire:
			FireStart ();
			break;
		/** 대포를 발사한다. */	
		case CannonMoveStates.FireBall:
			m_AniTime += TimeHelper.updateDeltaTime;
			if(m_AniTime<m_FireAniTime){
				return;
			}
			FireBall();
			m_State = CannonMoveStates.FireEnd;
			break;
		/** 대포를 발사한다. */
		case CannonMoveStates.FireEnd:
			if(m_Animation.IsPlaying(m_FireAniState.name)){
				return;
			}
			// 각도 설정
			_transform.eulerAngles = m_DestEuler;
			m_State = CannonMoveStates.RotateBack;
			m_AniTime = 0;
			break;
		/** 대포를 원위치 시킨다. */
		case CannonMoveStates.RotateBack:
			RotateBackCannon(TimeHelper.updateDeltaTime);
			break;
		
		/** 대포를 내린다. */
		case CannonMoveStates.Down:
			DownStart();
			break;
		case CannonMoveStates.DownAnimation:
			if(m_Animation.IsPlaying(m_DownAniState.name)){
				return;
			}
			m_State = CannonMoveStates.WaitStart;
			break;
		}
	}


	/// <summary>
	/// 공발사
	/// </summary>
	private void FireBall(){
		if(m_Target==null){
			return;
		}
		m_Target.CannonBall(m_Power,m_FirePoint.forward,this);
		
		// Clearing the target lets SetTarget accept the next ball and lets time sync run again.
		m_Target = null;
	}

	/// <summary>
	/// 충돌체 설정
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	private void SetCollider(bool enable){
		if(m_Collider!=null){
			m_Collider.enabled = enable;
		}
	}

	/// <summary>
	/// Called when a caught ball has reached the cannon, which ends BallWait and starts the rise
	/// straight away, skipping the wait.
	/// </summary>
	public void BallMoveComplete(){
		m_State = CannonMoveStates.Up;
	}


	/// <summary>
	/// 공이 있으면 거부 없으면 승인
	/// </summary>
	/// <returns><c>true</c>, if t arget was set, <c>false</c> otherwise.</returns>
	/// <param name="ball">Ball.</param>
	public bool SetTarget(GolfBall ball){
		
		// Only one ball is held at a time; a second ball or a null ball is refused.
		if(m_Target!=null || ball == null){
			return false;
		}
		m_Target = ball;
		SetCollider(false);
		m_State = CannonMoveStates.BallWait;
		
		return true;
	}
	
	/// <summary>
	/// 지원 / Animation play 시간 설정
	/// </summary>
	public override void SetAnimationPlayTime(float time)
	{
		// 대기상태면 아무일도 하지 않는다.
		if(m_Target!=null){
			return;
		}

		float nowTime = 0f;
		// The shared clock is shifted by this obstacle's delay and wrapped into one cycle. A time
		// earlier than the delay wraps backward, for example total 6.5, delay 2, time 1 gives 5.5.
		if(time>=m_DelayAnimation){
			nowTime = (time-m_DelayAnimation)%m_AnimationTotalTime;
		}else{
			nowTime = (m_AnimationTotalTime+time-m_DelayAnimation)%m_AnimationTotalTime;
		}
		
		bool bIsCollider = false;
		if(nowTime<m_WaitTime){
			UIUtility.InitAnimation(m_Animation,m_DownAniState.name);
			WaitStart();
			m_AniTime = nowTime;
			bIsCollider = true;
		}
		else if(nowTime<m_UpTime){
			nowTime -= m_WaitTime;
			UpStart();
			m_UpAniState.time = nowTime;
		}
		else if(nowTime<m_DestRotateTime){
			nowTime-=m_UpTime;
			_transform.eulerAngles = Utility.VectorToNoPoint(m_OriEuler);
			m_State = CannonMoveStates.Rotate;
			m_AniTime = 0;
			RotateCannon(nowTime);
		}
		else if(nowTime<=m_FireTime){
			nowTime-=m_DestRotateTime;
			FireStart();
			m_FireAniState.time = nowTime;
			// If the sync time is already past the release point, the ball is fired at once rather
			// than waiting a frame.
			if(nowTime>=m_FireAniTime){
				FireBall();
				m_State = CannonMoveStates.FireEnd;
			}
		}
		else if(nowTime<m_OriRotateTime){
			nowTime-=m_FireTime;
			_transform.eulerAngles = Utility.VectorToNoPoint(m_DestEuler);
			m_State = CannonMoveStates.RotateBack;
			m_AniTime = 0;
			RotateBackCannon(nowTime);
		}
		else if(nowTime<m_DownTime){
			nowTime-=m_OriRotateTime;
			DownStart();
			m_DownAniState.time = nowTime;
		}

		// Only the wait phase leaves the collider on; every other phase turns it off.
		if(bIsCollider == false){
			SetCollider(bIsCollider);
		}
	}

	private void WaitStart(){
		_transform.eulerAngles = Utility.VectorToNoPoint(m_OriEuler);
		SetCollider(true);
		m_State = CannonMoveStates.Waiting;
		m_AniTime = 0f;
	}

	private void UpStart(){

		_transform.eulerAngles = Utility.VectorToNoPoint(m_OriEuler);

		PlayAnimation(false,(int)CannonAniState.Up);

		m_State = CannonMoveStates.UpAnimation;
	}

	private void FireStart(){
		
		_transform.eulerAngles = Utility.VectorToNoPoint(m_DestEuler);
		
		PlayAnimation(false,(int)CannonAniState.Fire);
		
		m_State = CannonMoveStates.FireBall;

		m_AniTime = 0;
	}
	
	private void DownStart(){
		_transform.eulerAngles = Utility.VectorToNoPoint(m_OriEuler);

		PlayAnimation(false,(int)CannonAniState.Down);

		m_State = CannonMoveStates.DownAnimation;
	}
	/// <summary>
	/// 회전
	/// </summary>
	/// <param name="time">Time.</param>
	private void RotateCannon(float time){
		m_AniTime += time;

		// The step size is m_Rotation degrees per second, so a full turn of m_Rotation takes
		// m_RotateTime (1 s). The pose is snapped at the end in case MoveTowards has not reached
		// it.
		_transform.eulerAngles = Vector3.MoveTowards(_transform.eulerAngles ,m_DestEuler,m_Rotation*time);
		
		if(m_AniTime>=m_RotateTime){
			_transform.eulerAngles = Utility.VectorToNoPoint(m_DestEuler);
			m_State = CannonMoveStates.Fire;
		}
	}
	

	private void RotateBackCannon(float time){
		m_AniTime += time;

		_transform.eulerAngles = Vector3.MoveTowards(_transform.eulerAngles ,m_OriEuler,m_Rotation*time);
		
		if(m_AniTime>=m_RotateTime){
			_transform.eulerAngles = Utility.VectorToNoPoint(m_OriEuler);
			m_State = CannonMoveStates.Down;
		}
	}
}
