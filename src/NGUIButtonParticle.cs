/*
 * Plays a set of particle systems after a configurable delay once the NGUI button on this object
 * is clicked. The click stores a due time, and Update fires the particles when that time is
 * reached.
 */
using UnityEngine;

[AddComponentMenu("GALNEVEX/UTIL/NGUI Button Particle")]
public class NGUIButtonParticle : MonoBehaviour
{
	public		ParticleSystem[]	particles;
	
	public		float				delayTime;
	
	
	/// <summary>
	/// Time at which the particles are due, or 0 when nothing is pending.
	/// </summary>
	private		float				m_fPlayTime;
	
	
	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(gameObject).onClick += Play;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_fPlayTime > 0.0f && TimeHelper.time >= m_fPlayTime)
		{
			// 파티클 플레이
			PlayParticles();
			m_fPlayTime = 0f;
		}
	}
	
	void Play(GameObject go)
	{
		// A second click before the particles fire replaces the due time, which pushes playback
		// later.
		m_fPlayTime = TimeHelper.time + delayTime;
	}
	
	private void PlayParticles()
	{
		if (particles != null)
		{
			foreach (ParticleSystem particle in particles)
			{
				particle.Play();
			}
		}
	}
}
