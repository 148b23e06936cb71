/*
 * Loops a bridge through four timed phases: wait down with a green light, play the up clip with
 * yellow, wait up with red, play the down clip with yellow, then repeat. Initialize computes
 * cumulative phase boundaries and sets each clip's playback speed so the clip lasts its configured
 * time. LateUpdate advances the state machine each frame, counting wait time and polling the
 * clips, while SetAnimationPlayTime jumps straight to any point of the cycle. EndGame stops the
 * sound and parks the state where LateUpdate does nothing.
 */
using UnityEngine;

// 라운드 업다운 다리 제어
public class RoundBridge : MonoBehaviourObject 
{
	private bool				m_isInit = false;
	/// <summary>
	/// Driven by LateUpdate; each *Start state lasts one frame and hands over to its waiting state.
	/// </summary>
	private CommonDefine.BridgeAnimationState	m_AniState = CommonDefine.BridgeAnimationState.EndGame;		// 다리 애니메이션 상태
	public Animation			m_Animation;
	public AudioClip			m_UpAudioClip = null;
	public AudioClip			m_DownAudioClip = null;
	private AudioSource			m_3dSound = null;

	private AnimationClip		m_UpAniClip = null;
	private AnimationClip		m_DownAniClip = null;

	public float				m_DownWaitingAniTime = 2f;
	private float				m_MoveObjectSpeed = 0;
	private AnimationState		m_MoveObjectState = null;

	public Transform			m_Rigth;
	public Transform			m_RightPoint;
	public Transform			m_Left;
	public Transform			m_LeftPoint;
	public float				m_ThrowForce = 10f;

	public float				m_UpAniTime = 2f;
	public float				m_UpWaitingAniTime = 2f;
	public float				m_DownAniTime = 2f;
	private float				m_DownWaitingTotalTime = 2f;		// 내려가기 대기시간(sec)
	private float				m_UpTotalTime = 2f;					// 내려갔다 올라오는 시간(sec)
	private float				m_UpWaitingTotalTime = 2f;			// 대기시간(sec)
	private float				m_DownTotalTime = 2f;					// 올라갔다 내려가는 시간(sec)

	private float				m_TotalTime = 2f;					// 전체 시간(sec)
	/// <summary>
	/// Seconds spent in the current wait phase; WaitingStart can preset it so a wait resumes
	/// partway through.
	/// </summary>
	private float				m_AniTime = 0;						// 애니메이션 출력 시간

	private float				m_UpAniSpeed = 1f;					// 30프레임 기준 증가량
	private float				m_DownAniSpeed = 1f;				// 30프레임 기준 증가량
	
	private AnimationState		m_UpAniState = null;
	private AnimationState		m_DownAniState = null;

	public  System.Collections.Generic.List<GameObject>  m_TrafficOn = new System.Collections.Generic.List<GameObject>(); // 불들어와있는 신호등
	public System.Collections.Generic.List<GameObject> m_TrafficOff = new System.Collections.Generic.List<GameObject>(); // 불꺼진 신호등

	// 먼가가 끝나는 연출
	public void EndGame()
	{
		if (m_3dSound != null)
			m_3dSound.Stop();

		m_AniState = CommonDefine.BridgeAnimationState.EndGame;
	}

	public void Initialize()
	{
		StopAllCoroutines();

		// 시작 애니메이션 설정
		m_UpAniClip = m_Animation.GetClip("Bridge_UP");
		m_DownAniClip = m_Animation.GetClip("Bridge_DOWN");
		m_AniState = CommonDefine.BridgeAnimationState.DownWaitingStart;

		// 다리 전체시간 설정
		m_DownWaitingTotalTime = m_DownWaitingAniTime; 
		// Each boundary is cumulative: with every duration at 2, the phases end at 2, 4, 6 and 8
		// s, and the full cycle is 8 s.
		m_UpTotalTime = m_DownWaitingTotalTime + m_UpAniTime; 
		m_UpWaitingTotalTime = m_UpTotalTime + m_UpWaitingAniTime;
		m_DownTotalTime = m_UpWaitingTotalTime + m_DownAniTime;
		m_TotalTime = m_DownTotalTime;

		// 애니메이션 스피드 설정
		if (m_Animation != null)
		{
			if(m_UpAniClip != null)
			{
				// Scales playback so the clip finishes in m_UpAniTime seconds; a 1 s clip with
				// m_UpAniTime 2 plays at 0.5. Assigned, so repeated calls give the same
				// speed.
				m_UpAniSpeed = m_UpAniClip.length / m_UpAniTime;
				m_UpAniState = m_Animation[m_UpAniClip.name];
				m_UpAniState.speed = m_UpAniSpeed;
			}

			if(m_DownAniClip != null)
			{
				m_DownAniSpeed = m_DownAniClip.length / m_DownAniTime;
				m_DownAniState = m_Animation[m_DownAniClip.name];
				m_DownAniState.speed = m_DownAniSpeed;
			}
		}
		
		m_3dSound = GetComponent<AudioSource>();

		SetTrafficLight(CommonDefine.TrafficTypes.Green);
		m_isInit = true;
		
	}
	
	/// <summary>
	/// Returns the unit vector from the matching side's point to that side's transform; any other
	/// transform, or a missing point, gives Vector3.zero.
	/// </summary>
	public Vector3 GetThrowDir(Transform trans)
	{
		if(trans == null)
			return Vector3.zero;

		if(trans == m_Rigth)
		{
			if(m_Rigth != null && m_RightPoint != null)
				return ( m_Rigth.position - m_RightPoint.position ).normalized;
		}
		else if (trans == m_Left)
		{
			if(m_Left != null && m_LeftPoint != null)
				return ( m_Left.position - m_LeftPoint.position ).normalized;
		}

		return Vector3.zero;
	}

	// 시뮬레이션 강제 설정
	public void SetAnimationPlayTime(float time)
	{
		// Wraps the time into one cycle: with an 8 s cycle, 13 gives 5, which lands in the up-wait
		// phase with 1 s already elapsed. A time below -m_TotalTime leaves a negative remainder,
		// which falls into the first branch.
		float tTime = (m_TotalTime + time) % m_TotalTime;
		if (tTime < m_DownWaitingTotalTime) // 내려가기 대기
		{
			UIUtility.InitAnimation(m_Animation, m_DownAniState.name, -1f);
			WaitingStart(true, tTime);
			return;
		}
		
		if (tTime < m_UpTotalTime)
		{
			tTime -= (m_DownWaitingTotalTime);
			// Offsets are relative to the phase start, so AnimationStart can seek the clip in
			// proportion.
			AnimationStart(true, tTime);
			return;
		}
		
		if (tTime < m_UpWaitingTotalTime)
		{
			tTime -= (m_UpTotalTime);
			UIUtility.InitAnimation(m_Animation, m_UpAniState.name, -1f);
			WaitingStart(false, tTime);
			return;
		}
		
		if (tTime < m_DownTotalTime)
		{
			tTime -= (m_UpWaitingTotalTime);
			AnimationStart(false, tTime);
			return;
		}
	}
	
	private void LateUpdate() 
	{
		if (m_Animation == null || m_isInit == false)
			return;
			
		switch(m_AniState)
		{
			case CommonDefine.BridgeAnimationState.DownWaitingStart:
				WaitingStart(true);
				break;

			case CommonDefine.BridgeAnimationState.DownWaiting:
				// Wait phases count TimeHelper.updateDeltaTime, while animation phases poll the
				// clip, so their length follows the clip speed set in Initialize.
				m_AniTime += TimeHelper.updateDeltaTime;
				if (m_AniTime < m_DownWaitingAniTime)
					return;

				AnimationStart(true);
				break;
				
			case CommonDefine.BridgeAnimationState.UpAnimation:
				if (m_Animation.IsPlaying(m_UpAniClip.name) == true)
					return;

				m_AniState = CommonDefine.BridgeAnimationState.UpWaitingStart;
				break;

			case CommonDefine.BridgeAnimationState.UpWaitingStart:
				WaitingStart(false);
				break;

			case CommonDefine.BridgeAnimationState.UpWaiting:
				m_AniTime += TimeHelper.updateDeltaTime;
				if (m_AniTime < m_UpWaitingAniTime)
					return;

				AnimationStart(false);
				break;
				
			case CommonDefine.BridgeAnimationState.DownAnimation:
				if (m_Animation.IsPlaying(m_DownAniClip.name) == true)
					return;

				m_AniState = CommonDefine.BridgeAnimationState.DownWaitingStart;
				break;

			// The EndGame state lands here, and the bridge stays frozen until Initialize runs
			// again.
			default:
				break;
		}
	}

	// 신호등 변경
	private void SetTrafficLight(CommonDefine.TrafficTypes type)
	{
		// Both lists are indexed by TrafficTypes value: only the entry whose index equals the type
		// is lit, and in the off list that entry is hidden while every other non-null entry shows.
		for (int i = 0; i < m_TrafficOn.Count; i++)
		{
			if (m_TrafficOn[i] == null)
				continue;

			if (i == (int)type)
				m_TrafficOn[i].SetActive (true);
			else
				m_TrafficOn[i].SetActive (false);
		}
		
		for (int i = 0; i < m_TrafficOff.Count; i++)
		{

			if (m_TrafficOff[i] == null)
				continue;

			if(i == (int)type)
				m_TrafficOff[i].SetActive(false);
			else
				m_TrafficOff[i].SetActive(true);
		}
	}

	private void PlayAnimation(AnimationClip clip)
	{
		if(m_Animation == null || clip == null)
			return;

		// Stopping first makes the clip restart from its beginning even if it is already playing.
		m_Animation.Stop();
		m_Animation.Play(clip.name);
	}

	private void WaitingStart(bool isDown, float aniTime = 0)
	{
		if (isDown)
		{
			// A nonzero aniTime starts the wait partway through, as SetAnimationPlayTime requests.
			m_AniTime = aniTime;
			m_AniState = CommonDefine.BridgeAnimationState.DownWaiting;
			SetTrafficLight (CommonDefine.TrafficTypes.Green);
		}
		else
		{
			m_AniTime = aniTime;
			m_AniState = CommonDefine.BridgeAnimationState.UpWaiting;
			SetTrafficLight (CommonDefine.TrafficTypes.Red);
		}
	}
	
	private void AnimationStart(bool isUp, float aniTime = 0)
	{
		if (isUp)
		{				
			// Reset because animation phases are timed by the clip, not by this counter.
			m_AniTime = 0;
			m_AniState = CommonDefine.BridgeAnimationState.UpAnimation;	
			SetTrafficLight (CommonDefine.TrafficTypes.Yellow);
			PlayAnimation(m_UpAniClip);

			if (m_3dSound != null)
			{
				m_3dSound.Stop();
				m_3dSound.clip = m_UpAudioClip;
				m_3dSound.Play();
			}
			// A zero seek time skips the jump and starts from zero.
			if(aniTime > 0f)
			{
				// Maps phase seconds to clip time: with m_UpAniTime 2 and a 1 s clip, an aniTime
				// of 1 seeks to 0.5.
				m_UpAniState.time = (aniTime / m_UpAniTime) * m_UpAniState.length;
			}
		}
		else
		{
			m_AniTime = 0;
			m_AniState = CommonDefine.BridgeAnimationState.DownAnimation;	
			SetTrafficLight (CommonDefine.TrafficTypes.Yellow);
			PlayAnimation(m_DownAniClip);

			if (m_3dSound != null)
			{
				m_3dSound.Stop();
				m_3dSound.clip = m_DownAudioClip;
				m_3dSound.Play();
			}

			if(aniTime > 0f)
			{
				m_DownAniState.time = (aniTime / m_DownAniTime) * m_DownAniState.length;
			}
		}
	}
}
