/*
 * Simulates one physics-driven golf ball and records its path into a LineRenderer as an aiming
 * guide. StartBall launches the ball with an impulse and, for positive power, runs SetLine, which
 * samples the ball's position for a fixed number of physics steps and then stops the ball and puts
 * it back at the start point. FixedUpdate handles the stop itself: it applies wind, raises drag
 * while the ball is slow, and hands off to StopBallCoroutine. StopBall is the shared reset that
 * makes the body kinematic and restores its original drag. SetStartPos should be called before
 * StartBall, because the start point is where each trial returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class GolfBallGuideLine : MonoBehaviourObject
{

    public LineRenderer m_Line;

	/// <summary>
	/// Speed threshold: at or below this the ball starts gaining drag, and above it the drag is
	/// reset.
	/// </summary>
	float m_NeedBallStop = 1.0f;
    float m_OriginDrag = 0.5f;
    float m_OriginAngularDrag = 1.0f;
    float m_MaxForce = 30.0f;

    float m_OriMass = 1.0f;
	Vector3 m_OriScale = Vector3.one;
	Vector3 m_StartPos = Vector3.one;
    bool m_isRoll = false;
    bool m_isFall = false;
	bool m_isNeedBallStop = false;
    bool m_isNoAddDrag = false;
	IEnumerator m_StartStopBall = null;
	bool m_isMoveBall = false;
	Dictionary<Vector3,Vector3[]> m_GuidLineData = new Dictionary<Vector3, Vector3[]> ();
	int m_posIndex = 0;
	GameObject m_BallAsset = null;
    bool m_isStopCheck = false;
    private Vector3 endForce = Vector3.zero;

	public bool IsMoveBall {
		get{return m_isMoveBall;}
	}
    public bool IsFall
    {
        get { return m_isFall; }
    }
    public bool IsSizeUP
    {
        get { return _transform.localScale.x > m_OriScale.x; }
    }
    public bool IsStopCheck
    {
        get { return m_isStopCheck; }
        set { m_isStopCheck = value; }
    }
    public bool IsBallStop
    {
        get
        {
            // A ball that hit a "bottom" collider counts as stopped whatever its motion.
            if (m_isFall) return true;
            if (m_isRoll == false && m_isNeedBallStop == false) return true;
            return false;
        }
    }
    public float MaxForce
    {
        get { return m_MaxForce; }
        set { m_MaxForce = value; }
    }
		


	/// <summary>
	/// Saves the rigidbody's drag and mass and the transform's scale, so that each StopBall can
	/// restore the drag and IsSizeUP can compare against the scale.
	/// </summary>
	void Awake () 
	{
        if (_rigidbody != null)
        {
            m_OriMass = _rigidbody.mass;
            m_OriginDrag = _rigidbody.drag;
            m_OriginAngularDrag = _rigidbody.angularDrag;
        }

		m_BallAsset = m_Line.gameObject;
		m_OriScale = _transform.localScale;

	}

	void FixedUpdate () 
	{
        if (_rigidbody == null)
            return;
										
        float dif = _rigidbody.velocity.magnitude;

		// m_isNeedBallStop turns on only after the speed first reaches sleepThreshold (see below),
		// so a ball just launched from rest is not slowed at once.
		if(m_isNeedBallStop)
		{
            if (GolfBallController.Instance.IsWind && dif > GolfBallController.Instance.NeedWindStop)
                AddForceFromForceDirection(GolfBallController.Instance.WindPower * TimeHelper.updateDeltaTime, GolfBallController.Instance.WindDir);
            
            if (dif > m_NeedBallStop)
            {
                _rigidbody.drag = m_OriginDrag;
                _rigidbody.angularDrag = m_OriginAngularDrag;
                if (m_StartStopBall != null)                               
                {
                    StopCoroutine(m_StartStopBall);
                    m_StartStopBall = null;
                }
            }
            else if (dif <= m_NeedBallStop && m_StartStopBall == null)
            {
                // The drag grows by 0.1 on every slow physics step, so after 10 such steps it is
                // 1.0 above the original value.
                if (!m_isNoAddDrag)
                {
                    _rigidbody.drag += 0.1f;
                    _rigidbody.angularDrag += 0.1f;                 
                }
                // The stop is only a candidate. StopBallCoroutine checks the speed again after 0.2
                // seconds.
                if (dif <= _rigidbody.sleepThreshold)
                    StartStopBall();
            }
		}		
		if(m_isNeedBallStop == false && dif >= _rigidbody.sleepThreshold)
		{
			m_isNeedBallStop = true;
		}
		
	}
    
    void AddForceFromForceDirection(float force, Vector3 forceDirection)
    {
        if (_rigidbody != null)
        {
            Vector3 addForce = Vector3.zero;
            // Changes the velocity directly instead of calling AddForce, so the mass does not
            // scale the wind push.
            addForce = forceDirection.normalized * force;
            _rigidbody.velocity += addForce;
        }
    }

	public void SetStartPos(Vector3 _pos)
	{
		// Also makes the body kinematic, so the ball waits at the new start point until StartBall.
		StopBall (false);
		m_isMoveBall = false;
        IsStopCheck = false;
		m_Line.SetVertexCount (0);
		m_StartPos = _pos;
		_position = m_StartPos;

	}	
    public void Clear()
    {
        StopAllCoroutines();
        StopBall(false);
		SetActive (false);		
    }

    public void StartBall(Vector3 force, float power)
    {

        if (_rigidbody == null)
            return;
		
		// A second launch while a trial is running first rewinds the ball to the start point and
		// cancels the running SetLine.
		if(m_isMoveBall == false)
		{
            m_isMoveBall = true;
		}else{
			StopBall (false);
			m_isMoveBall = false;
			_position = m_StartPos;
			StopCoroutine ("SetLine");
		}		
        
		// The cast binds to power first: for power 9.7, (int)9.7 is 9 and 9 / 2 gives 4 line
		// vertices.
		m_posIndex = (int)power / 2;
		if ((int)power > 0)
		{
            StartCoroutine("SetLine");
		}
        


        m_isFall = false;
        m_isNeedBallStop = false;
        m_isRoll = true;
        _rigidbody.isKinematic = false;
        
        _rigidbody.drag = m_OriginDrag;
		_rigidbody.angularDrag = m_OriginAngularDrag;
        _rigidbody.constraints = RigidbodyConstraints.None;
		_rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;

        endForce = force;
        // The impulse is twice the given force vector.
        AddForce(force * 2.0f, ForceMode.Impulse);
    }

	IEnumerator SetLine()
	{
        m_Line.SetVertexCount(m_posIndex);
		Vector3[] posVector = new Vector3[m_posIndex];
		int power = 4;
		// One vertex is taken every 4 physics steps. For example, m_posIndex 5 runs 20 steps and
		// samples at i = 0, 4, 8, 12 and 16.
		for (int i=0; i<m_posIndex*power; ++i) 
		{
			if(i%power == 0)
			{
				
				m_Line.SetPosition(i/power,_position);
				posVector[i/power] = _position;
				// Moves every vertex that has not been sampled yet onto the current point, so the
				// line never reaches back to stale positions.
				for(int a=i/power; a<m_posIndex; ++a)
				{
					m_Line.SetPosition(a,_position);	
				}
			}
		
			yield return new WaitForFixedUpdate();
		}
		StopBall(false);
		m_isMoveBall = false;
		// IsStopCheck keeps the ball where it ended instead of returning it to the start.
		if(!IsStopCheck)
		{
			_position = m_StartPos;
		}
	}

    public void StartStopBall()
    {
        // Only one stop check runs at a time. FixedUpdate also cancels it if the ball speeds up
        // again.
        if (m_StartStopBall != null)
            return;
        m_isMoveBall = false;
        m_StartStopBall = StopBallCoroutine();
        StartCoroutine(m_StartStopBall);
    }
    public void StopBall(bool isFall)
    {
        if (_rigidbody == null)
            return;
        m_isFall = isFall;
        m_isNeedBallStop = false;
        m_isRoll = false;
        m_StartStopBall = null;
        m_isMoveBall = false;

        _rigidbody.isKinematic = true;
        _rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;
		_rigidbody.drag = m_OriginDrag;
		_rigidbody.angularDrag = m_OriginAngularDrag;
    }
    IEnumerator StopBallCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        m_StartStopBall = null;
        if (_rigidbody != null)
        {
            if (_rigidbody.velocity.magnitude <= _rigidbody.sleepThreshold)
            {
				RaycastHit hit;
                // A grown ball skips this ground test. Otherwise a slow ball more than radius +
                // 0.5 above the ground is not stopped.
                if (!IsSizeUP && Physics.Raycast(_position, -Vector3.up, out hit, 50f))
                {
                    if (hit.distance > GetRadius() + 0.5f)
                        yield break;
                }
                StopBall(false);
                yield break;
            }
        }
		// Reached only when the ball is moving again after the wait, so the drag added in
		// FixedUpdate is undone.
		_rigidbody.drag = m_OriginDrag;
		_rigidbody.angularDrag = m_OriginAngularDrag;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision != null && collision.collider != null)
        {
            if (collision.collider.CompareTag("ball"))
            {

                // Balls on layer 18 are ignored in collisions.
                if (collision.gameObject.layer == 18)
                    return;

                if (_rigidbody != null && collision.rigidbody != null)
                {
                    // Only a resting ball gets knocked. It is pushed away from the hitter with 0.7
                    // times the hitter's speed, and the hitter loses half its velocity.
                    if (_rigidbody.isKinematic && m_isRoll == false)
                    {
                        _rigidbody.isKinematic = false;
                        Vector3 pos = _position - collision.transform.position;
                        pos.Normalize();
						AddForce(collision.rigidbody.velocity.magnitude * pos * 0.7f, ForceMode.Impulse);						

						// When the hitter has a larger scale, its vertical motion is removed as
						// well.
						if(collision.transform.localScale.x > transform.localScale.x)
						{
							
							Vector3 velocity = collision.rigidbody.velocity * 0.5f;
							velocity.y = 0.0f;
							SetVelocity(collision.rigidbody , velocity);
							
						}else{
							Vector3 velocity = collision.rigidbody.velocity * 0.5f;							
							SetVelocity(collision.rigidbody , velocity);
						}
					   
                    }
                }            
            }
            else if(collision.collider.CompareTag("bottom"))
            {
                StopBall(true);
            }
        }
    }
    public void SetVelocity(Rigidbody rigid, Vector3 velocity)
    {
        if (rigid != null)
        {
            rigid.velocity = velocity;
        }
    }

    private void AddForce(Vector3 force, ForceMode mode)
    {
        if (_rigidbody == null) return;
        _rigidbody.AddForce(force, mode);
    }

    public float GetRadius(bool isScalIgnore = false)
    {
        // 0.22 is used as the radius when there is no ball asset or no SphereCollider on it.
        if (m_BallAsset == null)
            return 0.22f;

        SphereCollider sp = m_BallAsset.GetComponent<SphereCollider>();

        if (sp == null)
            return 0.22f;

        if (isScalIgnore == false)
            return sp.radius * _transform.localScale.x;
        else
            return sp.radius;
    }
    public void GuideDataClear()
    {
        m_GuidLineData.Clear();
        SetActive(false);
    }
    
}
