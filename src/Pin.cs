/*
 * Drives a pin that waits as a kinematic trigger until OnCollisionBall launches it with a clamped
 * velocity kick and matching torque. FixedUpdate then tracks its speed: once it is moving, each
 * step below 1 unit/s adds drag, and StopPin runs at the sleep threshold. StopPin restores the
 * saved drag, freezes the body and starts a fade that deactivates the pin. Touching a
 * "bottom"-tagged collider deactivates it at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pin: WealthBase
{
	public MeshCollider	m_Collider = null;
	public float		m_MinPower = 10f;
	public float		m_MaxPower = 20f;
	public float m_PowerDecrease = 0.1f;
	/// <summary>
	/// Set by the first OnCollisionBall so later hits are ignored; Initialize clears it.
	/// </summary>
	private bool m_isCollisionBall = false;

	private bool m_isNeedPinStop = false;
	private float m_OriginDrag = 0.5f;
	private float m_OriginAngularDrag = 0.5f;

	public bool IsCollisionBall { get { return m_isCollisionBall; } }

	public override void Initialize()
	{
		base.Initialize();

		m_isCollisionBall = false;

		if(m_Collider != null)
		{
			m_Collider.gameObject.layer = LayerMask.NameToLayer("Default");
			m_Collider.isTrigger = true;
		}

		if (_rigidbody != null) 
		{
			_rigidbody.isKinematic = true;
			// Saved here because FixedUpdate raises drag while braking and StopPin writes these
			// values back.
			m_OriginDrag = _rigidbody.drag;
			m_OriginAngularDrag = _rigidbody.angularDrag;
		}
	}

	void FixedUpdate()
	{
		if (m_isInit == false)
			return;

		if (_rigidbody == null)
			return;

		var velocity = _rigidbody.velocity.magnitude;
		if (m_isNeedPinStop && velocity <= 1f) 
		{
			_rigidbody.drag += 0.1f;
			_rigidbody.angularDrag += 0.1f;
			if(velocity <= _rigidbody.sleepThreshold) 
				StopPin();
		}

		// Evaluated as (not pending and fast enough) or non-kinematic, so a launched body keeps
		// the flag set; the braking branch above reads the flag from the previous step.
		if (!m_isNeedPinStop && velocity >= _rigidbody.sleepThreshold || !_rigidbody.isKinematic)
			m_isNeedPinStop = true;
	}

	public bool IsStop()
	{
		// Counts as stopped when no stop is pending, meaning never launched or already stopped, or
		// when the object is inactive.
		return !m_isNeedPinStop || !_activeSelf;
	}

	public void OnCollisionBall(Vector3 pos, float power)
	{
		if (m_isCollisionBall)
			return;

		m_isCollisionBall = true;
		AcquireAudioPlay ();

		if(_rigidbody == null)
			return;

		if(m_Collider != null)
		{
			m_Collider.gameObject.layer = LayerMask.NameToLayer("IgnoreBall");
			m_Collider.isTrigger = false;
		}

		_transform.Rotate (Vector3.right, -45f);
		_rigidbody.isKinematic = false;

		// power가 음수거나 요청파워가 너무 낮으면 자체 파워 부여
		if(power <= 0)
			power = UnityEngine.Random.Range(m_MinPower, m_MaxPower);
		else if(power < m_MinPower)
			power = m_MinPower;
		else if(power > m_MaxPower)
			power = m_MaxPower;

		Vector3 tVector = _position - pos;
		// Tan of π/4 is 1, so y becomes the offset's length; a level offset of (3,0,4) becomes
		// (3,5,4), a 45° rise once normalized.
		tVector.y = Mathf.Tan(0.7853982f) * tVector.magnitude;
		tVector.Normalize();
		Vector3 tPower = power * tVector;
		_rigidbody.AddForce(tPower, ForceMode.VelocityChange);
		_rigidbody.AddTorque(tPower, ForceMode.VelocityChange);
	}

	public void StopPin()
	{
		if(_rigidbody == null)
			return;

		if(m_Collider != null)
			m_Collider.isTrigger = true;

		_rigidbody.isKinematic = true;
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;
		_rigidbody.drag = m_OriginDrag;
		_rigidbody.angularDrag = m_OriginAngularDrag;
		m_isNeedPinStop = false;

		StartCoroutine( ActiveCoroutine() );
	}

	private IEnumerator ActiveCoroutine()
	{
		Material tMat = null;
		Renderer tRender = null;
		Color tColor = Color.white;
		bool isShader = false;
		if(m_Collider != null)
		{
			tRender = m_Collider.GetComponent<Renderer>();
			if(tRender != null && tRender.material != null)
			{
				tMat = tRender.material;
				if(tMat.HasProperty("_Color"))
				{
					isShader = true;
					tColor = Color.white;
					tMat.SetColor("_Color", tColor);

					while(true)
					{
						// Alpha starts at 1 and drops by the frame delta, so the fade lasts about
						// one second before the loop exits.
						tColor.a -= TimeHelper.CheckDeltaTime;
						if(tColor.a > 0)
							tMat.SetColor("_Color", tColor);
						else
							break;

						yield return null;
					}
				}
			}
		}

		if(!isShader)
			yield return new WaitForSeconds(1f);

		SetActive(false);
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("bottom"))
		{
			SetActive(false);
		}
	}
}
