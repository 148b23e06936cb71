/*
 * Exposes five methods, each of which starts every ParticleSystem in one of five inspector arrays,
 * so separate groups of effects can be triggered independently.
 */
using UnityEngine;

[AddComponentMenu("GALNEVEX/UTIL/Animation Event Particle")]
public class AnimationEventParticle : MonoBehaviour
{
	public ParticleSystem[] particle1;
	public ParticleSystem[] particle2;
	public ParticleSystem[] particle3;
	public ParticleSystem[] particle4;
	public ParticleSystem[] particle5;

	public void Play1()
	{
		// A null array does nothing, but elements are played without a null check, so every slot
		// of a non-null array has to be filled.
		if (particle1 == null)
			return;

		for(int i=0; i<particle1.Length; ++i)
		{
			particle1[i].Play();
		}
	}
	
	public void Play2()
	{
		if (particle2 == null)
			return;
		
		for(int i=0; i<particle2.Length; ++i)
		{
			particle2[i].Play();
		}
	}
	
	public void Play3()
	{
		if (particle3 == null)
			return;
		
		for(int i=0; i<particle3.Length; ++i)
		{
			particle3[i].Play();
		}
	}
	
	public void Play4()
	{
		if (particle4 == null)
			return;
		
		for(int i=0; i<particle4.Length; ++i)
		{
			particle4[i].Play();
		}
	}
	
	public void Play5()
	{
		if (particle5 == null)
			return;
		
		for(int i=0; i<particle5.Length; ++i)
		{
			particle5[i].Play();
		}
	}
}
