/*
 * A rolling bomb with three states: idle, lit (BombOn) and exploded. A moving bomb or a dynamite
 * obstacle striking it lights it, possibly with a physics push, and a lit bomb struck again
 * explodes. On exploding it lights idle bombs within EffectValue2 and hides itself. While lit,
 * LateUpdate pulses the material between white and red, since only the green and blue channels
 * change. A pushed body is settled in FixedUpdate by raising its drag until it sleeps.
 * Alternatively, NextPath makes LateUpdate glide the bomb toward server-given positions and
 * rotations. A copy of the previous state lets callers detect state changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveBomb : ObstacleBase 
{
	public enum BombState
	{
		None					= 0,
		BombOn					,
		Explosion				,
	}
	public BombState m_BombState = BombState.None;
	
	
	/// <summary>
	/// These defaults are overwritten in OnAwake from the rigidbody. StopBomb restores them after
	/// FixedUpdate has raised the drag.
	/// </summary>
	private float m_OriginDrag = 0.5f;
	private float m_OriginAngularDrag = 1f;
	
	private Renderer m_Renderer;
	private SphereCollider m_Collider;
	/// <summary>
	/// Set once the body moves or physics is on, and cleared by StopBomb. It drives the slowing in
	/// FixedUpdate and the results of IsMoving and IsStop.
	/// </summary>
	private bool m_isNeedMoveBombStop = false;
	private Color m_CurrColor = Color.white;
	private Material m_Mat;
	/// <summary>
	/// Green/blue level from 0 to 255. It moves by m_AddColor (±1) times 255 per second, so one
	/// sweep from white to red takes about a second.
	/// </summary>
	private int m_CurrColorValue = 255;
	private int m_AddColor = -1;
	
	private Vector3 m_NextPos = Vector3.zero;
	private Vector3 m_NextRot = Vector3.zero;
	
	/// <summary>
	/// Negative means no path is in progress. NextPath sets positive speeds, and LateUpdate resets
	/// them to -1 on arrival.
	/// </summary>
	private float m_NextSpeed = -1f;
	private float m_NextRotSpeed = -1f;

	private GameObject m_SparkEffect;

	private BombState m_PrevBombState;

	private bool m_isServerMove;

	public bool IsChangeBombState{
		get{
			if(m_PrevBombState != m_BombState){
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Bodies start kinematic, and the drag values are saved before FixedUpdate can raise them.
	/// </summary>
	protected override void OnAwake ()
	{
		base.OnAwake ();
		if(_rigidbody!=null){
			_rigidbody.isKinematic = true;
			m_OriginDrag = _rigidbody.drag;
			m_OriginAngularDrag = _rigidbody.angularDrag;
		}
	}
	public void RefreshPrevBombState(){
		m_PrevBombState = m_BombState;
	}
	public override void Initialize ()
	{
		base.Initialize ();
		
		m_Renderer = GetComponentInChildren<Renderer>();
		
		if(m_Renderer!=null && m_Renderer!=null){
			m_Mat = m_Renderer.material;
			if(m_Mat!=null && !m_Mat.HasProperty("_Color")){
				m_Mat = null;
			}
		}
		
		m_Collider = GetComponentInChildren<SphereCollider>();

	}
	
	void LateUpdate () {
		if(m_isInit == false){
			return;
		}
		if(m_Renderer!=null && m_Mat!=null && m_BombState == BombState.BombOn){
			// The cast truncates each frame's step: at dt 1/60 the step is 4 (255/60 = 4.25). The
			// value bounces between 0 and 255 by flipping m_AddColor.
			m_CurrColorValue += (int)(m_AddColor*255*TimeHelper.updateDeltaTime);
			if(m_CurrColorValue>255){
				m_CurrColorValue = 255;
				m_AddColor*=-1;
			}else if(m_CurrColorValue<0){
				m_CurrColorValue = 0;
				m_AddColor*=-1;
			}
			
			m_CurrColor.g = m_CurrColorValue/255f;
			m_CurrColor.b = m_CurrColor.g;
			
			m_Mat.SetColor("_Color",m_CurrColor);
		}
		
		// 경로
		if(m_NextSpeed>0){
			float dt = TimeHelper.updateDeltaTime;
			// Position and rotation move at speeds chosen by NextPath so both arrive together.
			// Arrival is judged on position alone, and then the rotation is snapped to its target.
			_position = Vector3.MoveTowards(_position,m_NextPos,m_NextSpeed*dt);
			_transform.eulerAngles = Vector3.MoveTowards(_transform.eulerAngles,m_NextRot,m_NextRotSpeed*dt);
			
			if(Utility.V3Equal(_position,m_NextPos)){
				m_NextSpeed = -1f;
				m_NextRotSpeed = -1f;
				_transform.eulerAngles = m_NextRot;
			}
		}
	}
	
	void FixedUpdate(){
		if(m_isInit == false){
			return;
		}
		if(_rigidbody==null){
			return ;
		}
		float vMagnitude = _rigidbody.velocity.magnitude;
		
		// Once speed is 1 or less, drag and angular drag each grow by 0.1 per physics step. When
		// speed reaches the sleep threshold, StopBomb freezes the body and resets it.
		if(m_isNeedMoveBombStop && vMagnitude <=1){
			_rigidbody.drag += 0.1f;
			_rigidbody.angularDrag += 0.1f;
			if(vMagnitude<=_rigidbody.sleepThreshold){
				StopBomb();
			}
		}
		if(!m_isNeedMoveBombStop){
			// Settling starts only after the body moves at least the sleep threshold or physics is
			// on, so a still kinematic bomb never reaches StopBomb.
			if(vMagnitude>=_rigidbody.sleepThreshold || !_rigidbody.isKinematic){
				m_isNeedMoveBombStop = true;
			}
		}
	}
	
	/// <summary>
	/// BGM plays while active and stops when hidden. The spark effect is switched off in both
	/// cases.
	/// </summary>
	public override void SetActive (bool state)
	{
		if(state){
			PlayBGM();
		}else{
			StopBGM();
		}

		if(m_SparkEffect != null)
			m_SparkEffect.SetActive(false);

		base.SetActive (state);
	}
	
	/// <summary>
	/// Counts as moving while settling, and at any time after being lit, including after the
	/// explosion.
	/// </summary>
	public bool IsMoving(){
		return m_isNeedMoveBombStop || m_BombState != BombState.None;
	}
	
	/// <summary>
	/// True when not settling, when hidden, or when exploded.
	/// </summary>
	public bool IsStop(){
		return !m_isNeedMoveBombStop || !_activeSelf || m_BombState == BombState.Explosion;
	}

	/// <summary>
	/// The collider is a trigger during server-driven movement. Otherwise it is a trigger only
	/// while the bomb is lit.
	/// </summary>
	public void SetServerMove(bool isServerMove){
		m_isServerMove = isServerMove;
		if(m_Collider!=null){
			if(m_isServerMove){
				m_Collider.isTrigger = m_isServerMove;
			}else if(m_BombState == BombState.BombOn){
				m_Collider.isTrigger = true;
			}else{
				m_Collider.isTrigger = m_isServerMove;
			}
		}
	}
	
	/// <summary>
	/// Ignored unless the bomb is idle. Unless server-driven, the bomb is tilted 45 degrees, made
	/// dynamic and given an impulse of size power away from pos. It is lit in either case.
	/// </summary>
	public void BombActive(Vector3 pos, float power)
	{
		if(m_BombState != BombState.None){
			return ;
		}
		
		if(_rigidbody!=null && !m_isServerMove){
			_transform.Rotate(Vector3.right,-45);
			
			// Zeroing y keeps the push horizontal. If pos is straight above or below, the vector
			// normalizes to zero and no push results.
			Vector3 dirVec = _position - pos;
			dirVec.y = 0f;
			dirVec.Normalize();
			
			_rigidbody.isKinematic = false;
			_rigidbody.AddForce(power*dirVec, ForceMode.Impulse );
			
			CollisonAudioPlay(2);
		}
		BombActive();
	}

	/// <summary>
	/// Does nothing if already lit. The spark effect is attached only when a model object exists.
	/// </summary>
	public void BombActive(){
		if (m_BombState != BombState.BombOn) {
			m_BombState = BombState.BombOn;
			CollisonAudioPlay(3);

			if(m_ModelObject != null)
				m_SparkEffect = GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.MoveBombSpark, m_ModelObject.transform);
		}
	}
	
	public void StopBomb()
	{
		if(_rigidbody == null){
			return ;
		}
		
		// A lit bomb comes to rest as a trigger, so later contacts arrive through OnTriggerEnter.
		if(m_Collider!=null && m_BombState == BombState.BombOn){
			m_Collider.isTrigger = true;
		}
		
		_rigidbody.isKinematic = true;
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;
		_rigidbody.drag = m_OriginDrag;
		_rigidbody.angularDrag = m_OriginAngularDrag;
		m_isNeedMoveBombStop = false;
	
		InitNextPath();
	}

	/// <summary>
	/// The state is set first, so a repeated call does nothing. Idle bombs in range are only lit,
	/// not exploded, and lit ones are left alone. excludeObj skips the bomb that caused this
	/// explosion.
	/// </summary>
	public void BombExplosion(bool isNearFind = true, GameObject excludeObj = null){
		if(m_BombState != BombState.Explosion){
			m_BombState = BombState.Explosion;
			CollisonAudioPlay(0);
			GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.DynamiteBoom, _position);

			if(isNearFind){
				// 함수 호출 // 주변 폭발물 폭발
				List<MoveBomb> moveBombs = RoundManager.Instance.MoveBombs;
				Vector3 myPos = _position;
				float boomDistance = EffectValue2;

				for(int i=0,loop=moveBombs.Count;i<loop;i++){
					if(moveBombs[i] == null || !moveBombs[i]._activeSelf || moveBombs[i].m_BombState == BombState.Explosion){
						continue;
					}
					if(excludeObj!=null && moveBombs[i]._gameObject == excludeObj){
						continue;
					}
					if(Vector3.Distance(myPos,moveBombs[i]._position)<=boomDistance){
						switch(moveBombs[i].m_BombState){
						case BombState.None:
							moveBombs[i].BombActive();
							break;
						case BombState.BombOn:
							break;
						}
					}
				}
			}
			SetActive(false);
		}
	}

	public void InitNextPath(){
		m_NextPos = Vector3.zero;
		m_NextRot = Vector3.zero;
		m_NextSpeed = -1f;
		m_NextRotSpeed = -1f;
	}

	/// <summary>
	/// Applies a state received from elsewhere. Explosion here skips the neighbour search, and None
	/// does nothing.
	/// </summary>
	public void SetState(BombState state){
		if(state == BombState.Explosion){
			BombExplosion(false);
		}else if(state == BombState.BombOn){
			BombActive();
		}
	}

	public void SetPath(CMoveObstaclePath path){
		_position = Utility.ServerPostoVector3(path.cPos);
		_transform.eulerAngles = Utility.ServerRottoVector3(path.cRot);
	}

	/// <summary>
	/// Both speeds cover their distance in nextTime - currTime seconds. For example, 2 units over
	/// 0.5 s gives a speed of 4.
	/// </summary>
	public void NextPath(CMoveObstaclePath next, float nextTime, float currTime){
		m_NextPos = Utility.ServerPostoVector3(next.cPos);
		m_NextRot = Utility.ClosestRot(_transform.eulerAngles,Utility.ServerRottoVector3(next.cRot));
		float timeDistance = 1f/(nextTime - currTime);
		m_NextSpeed = Vector3.Distance(m_NextPos,_position)*timeDistance;
		m_NextRotSpeed = Vector3.Distance(m_NextRot,_transform.eulerAngles)*timeDistance;
	}
	
	void OnTriggerEnter(Collider other){
		
		if(other.CompareTag("Obstacle")){
			ObstacleBase obstacleBase = other.GetComponent<ObstacleBase>();

			if(obstacleBase == null)
				obstacleBase = other.GetComponentInParent<ObstacleBase>();

			if(obstacleBase != null)
			{
				switch(obstacleBase.m_ObstacleType)
				{
					// The dynamite is consumed with its effect and sound. This bomb is then lit if
					// idle, or exploded if already lit.
					case CommonDefine.ObstacleTypes.Dynamite:
						GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.DynamiteBoom, obstacleBase._position);
						obstacleBase.CollisonAudioPlay(1);	// 일단은 다이너마이트 사운드 재생;
						obstacleBase.SetActive(false);

						if(m_BombState == BombState.None)
						{						
							BombActive();
						}
						else if(m_BombState == BombState.BombOn)
						{
							BombExplosion();
						}
						break;
					case CommonDefine.ObstacleTypes.MoveBomb:
						MoveBomb bomb = obstacleBase as MoveBomb;
						BombAction(bomb);						
						break;
				}
			}
		}
		else if(other.CompareTag("bottom")){
			SetActive(false);
		}
	}
	
	void OnCollisionEnter(Collision collision){
		if(collision==null){
			return ;
		}
		if(collision.collider.CompareTag("Obstacle")){
			MoveBomb moveBombBase = collision.transform.GetComponent<MoveBomb>();
			if(moveBombBase == null){
				moveBombBase = collision.transform.GetComponentInParent<MoveBomb>();
			}
			if(moveBombBase!=null){
				BombAction(moveBombBase);
			}
		}else if(collision.collider.CompareTag("bottom") || collision.collider.CompareTag("Water")){
			SetActive(false);
		}
	}

	/// <summary>
	/// A resting, idle bomb is pushed away from the striker and lit. A lit bomb explodes, leaving
	/// the striker out of the neighbour search. A bomb already in motion reacts only if it is lit.
	/// </summary>
	void BombAction(MoveBomb bomb){
		if(_rigidbody == null){
			return ;
		}
		
		if(_rigidbody.isKinematic){
			switch(m_BombState)
			{
				case BombState.None:
				// 이 상태일때는 움직이는 폭탄임 파워는 부딪힌 폭탄 속도의 70%
					BombActive(bomb._position, bomb._rigidbody.velocity.magnitude * 0.7f);
					break;
				case BombState.BombOn:
					BombExplosion(true, bomb._gameObject);	
					break;
			}
		}else{
			switch(m_BombState)
			{
				case BombState.BombOn:
					BombExplosion(true, bomb._gameObject);	
					break; 
			}
		}
	}

	/// <summary>
	/// Sets the bomb onto the ground below it. The ray starts at the sphere's top and checks the
	/// four listed layers. The bomb is then placed the scaled radius above the hit point, less the
	/// collider centre's y. On a miss the position is unchanged.
	/// </summary>
	public override void MoveHeight()
	{
		if(m_Collider == null)
		{
			m_Collider = GetComponentInChildren<SphereCollider>();	
		}
		
		if(m_Collider == null)	return;
		
		
		// first
		m_Collider.enabled = false;
		float actualRadious = m_Collider.radius; 
		Vector3 position = _position;
		position.y += actualRadious * _transform.localScale.y;
		
		int layer = 1 << LayerMask.NameToLayer("Wall")
			| 1 << LayerMask.NameToLayer("GuideObject")
			| 1 << LayerMask.NameToLayer("GroundObject")
			| 1 << LayerMask.NameToLayer("GroundObjectHide");
		
		RaycastHit hit;
		if(Physics.Raycast(position, -Vector3.up, out hit, float.MaxValue, layer))
		{
			position.y = hit.point.y + actualRadious * _transform.localScale.y;
			position.y -= m_Collider.center.y;
			_position = position;
		}
		m_Collider.enabled = true;
	}
}
