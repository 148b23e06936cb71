/*
 * Pools effect instances by effect type, built from the prefabs in m_Effects, and keeps one
 * separate wind effect built from m_WindEffects. The public ShowEffect overloads ask the private
 * ShowEffect for an inactive pooled instance, or have EffectCreate instantiate and register a new
 * one in m_EffectUse, then place and activate it. DisableEffcts and SetJewelShineEffect park
 * instances inactive under this manager's transform instead of destroying them, so later calls can
 * reuse them. Only Clear and DestroyWindEffect destroy objects, and PreLoadEffect fills the pool
 * ahead of use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GolfEffectManager : MonoBehaviourObject
{
	/// <summary>
	/// Assigned by Awake, or lazily by Instance when no Awake has run yet.
	/// </summary>
	static GolfEffectManager s_instance = null;
	
	/// <summary>
	/// The single live wind instance; it is kept outside m_EffectUse, so the pooling methods never
	/// touch it.
	/// </summary>
	public GameObject m_WindEffect;
	public List<GameObject> m_WindEffects = new List<GameObject>();
	
	/// <summary>
	/// Indexed by (int)EffectTypes; a missing or null slot means that type cannot be built and
	/// every ShowEffect overload returns null for it.
	/// </summary>
	public List<GameObject> m_Effects = new List<GameObject>();
	/// <summary>
	/// Holds every instance EffectCreate has made, active or not; an instance counts as free for
	/// reuse only while its activeSelf is false.
	/// </summary>
	public Dictionary<CommonDefine.EffectTypes, List<GameObject>> m_EffectUse = new Dictionary<CommonDefine.EffectTypes, List<GameObject>>();
	
	public static GolfEffectManager Instance
	{
		get
		{
			// Looks for an existing component in the scene before creating a new object, so a
			// scene-placed manager and its prefab lists are preferred.
			if( null == s_instance )
			{
				s_instance = FindObjectOfType( typeof(GolfEffectManager) ) as GolfEffectManager;
				
				if( null == s_instance )
				{
					s_instance = Utility.EditmodeCreateGameObject<GolfEffectManager>( "GolfEffectManager" );
				}
			}
			
			return s_instance;
		}	
	}
	
	void Awake()
	{
		s_instance = this;
	}
	
	/// <summary>
	/// Parents the effect, then applies local position, local scale and a rotation from Euler
	/// angles in degrees before activating it.
	/// </summary>
	public GameObject ShowEffect( CommonDefine.EffectTypes type, Transform parent, Vector3 pos, Vector3 scale, Vector3 Rotate)
	{
		GameObject effect = ShowEffect( type );
		if( null == effect )
			return null;
        effect.transform.parent = parent;
		effect.transform.localPosition = pos;
		effect.transform.localScale = scale;
		effect.transform.localRotation = Quaternion.Euler(Rotate);
		effect.SetActive( true );
		
		return effect;
	}
	
	/// <summary>
	/// Sets only the world position; parent, rotation and scale stay as the pooled instance already
	/// has them, which EffectCreate and DisableEffcts leave at identity under this manager.
	/// </summary>
	public GameObject ShowEffect( CommonDefine.EffectTypes type, Vector3 pos )
	{
		GameObject effect = ShowEffect( type );
		if( null == effect )
			return null;
		
		effect.transform.position = pos;
		effect.SetActive( true );
		
		return effect;
	}
	
	/// <summary>
	/// Attaches the effect to parent with an identity local transform, so it sits at the parent's
	/// origin.
	/// </summary>
	public GameObject ShowEffect( CommonDefine.EffectTypes type, Transform parent )
	{
		GameObject effect = ShowEffect( type );
		if( null == effect )
			return null;
		effect.transform.parent = parent;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localRotation = Quaternion.identity;
		effect.transform.localScale = Vector3.one;
		effect.SetActive( true );
		
		return effect;
	}
	/// <summary>
	/// For each listed type with no pool entry yet, makes one instance and parks it inactive, so
	/// the first real ShowEffect for that type only reuses it.
	/// </summary>
	public void PreLoadEffect()
	{
		if( !m_EffectUse.ContainsKey( CommonDefine.EffectTypes.HoleIn ) )
		{
			// The private ShowEffect returns the instance still inactive, so DisableEffcts here
			// only resets its parent and transform.
			ShowEffect( CommonDefine.EffectTypes.HoleIn );
			DisableEffcts( CommonDefine.EffectTypes.HoleIn );
		}
		if( !m_EffectUse.ContainsKey( CommonDefine.EffectTypes.Hit ) )
		{
			ShowEffect( CommonDefine.EffectTypes.Hit );
			DisableEffcts( CommonDefine.EffectTypes.Hit );
		}
		if( !m_EffectUse.ContainsKey( CommonDefine.EffectTypes.HitBunker ) )
		{
			ShowEffect( CommonDefine.EffectTypes.HitBunker );
			DisableEffcts( CommonDefine.EffectTypes.HitBunker );
		}
		if( !m_EffectUse.ContainsKey( CommonDefine.EffectTypes.HitGreen ) )
		{
			ShowEffect( CommonDefine.EffectTypes.HitGreen );
			DisableEffcts( CommonDefine.EffectTypes.HitGreen );
		}
		if( !m_EffectUse.ContainsKey( CommonDefine.EffectTypes.HitTee ) )
		{
			ShowEffect( CommonDefine.EffectTypes.HitTee );
			DisableEffcts( CommonDefine.EffectTypes.HitTee );
		}
		if( !m_EffectUse.ContainsKey( CommonDefine.EffectTypes.WallBounce ) )
		{
			ShowEffect( CommonDefine.EffectTypes.WallBounce );
			DisableEffcts( CommonDefine.EffectTypes.WallBounce );
		}
		if( !m_EffectUse.ContainsKey( CommonDefine.EffectTypes.Drop ) )
		{
			ShowEffect( CommonDefine.EffectTypes.Drop );
			DisableEffcts( CommonDefine.EffectTypes.Drop );
		}
		if( !m_EffectUse.ContainsKey( CommonDefine.EffectTypes.BallHit ) )
		{
			ShowEffect( CommonDefine.EffectTypes.BallHit );
			DisableEffcts( CommonDefine.EffectTypes.BallHit );
		}
		if( !m_EffectUse.ContainsKey( CommonDefine.EffectTypes.DynamiteBoom ) )
		{
			ShowEffect( CommonDefine.EffectTypes.DynamiteBoom );
			DisableEffcts( CommonDefine.EffectTypes.DynamiteBoom );
		}
		if( !m_EffectUse.ContainsKey( CommonDefine.EffectTypes.SandPass ) )
		{
			ShowEffect( CommonDefine.EffectTypes.SandPass );
			DisableEffcts( CommonDefine.EffectTypes.SandPass );
		}
		if( !m_EffectUse.ContainsKey( CommonDefine.EffectTypes.JewelShine) )
		{
			// EffectCreate is called directly because ShowEffect would keep returning the one
			// inactive instance, so this is what yields ten separate JewelShine instances.
			for( int i = 0; i < 10; ++i  )
			    EffectCreate( CommonDefine.EffectTypes.JewelShine );
			
			DisableEffcts( CommonDefine.EffectTypes.JewelShine );
		}
	}
	
	/// <summary>
	/// Walks the enum values 0 through 26, destroys every pooled instance of each, then drops all
	/// keys and the wind effect; after this, PreLoadEffect or ShowEffect rebuild from prefabs.
	/// </summary>
	public void Clear()
	{
		CommonDefine.EffectTypes type = CommonDefine.EffectTypes.HoleIn;
		for( int i = 0; i < 27; ++i)
		{
			type = (CommonDefine.EffectTypes)i;
			if( m_EffectUse.ContainsKey( type ) )
			{
				for(int j=0; j < m_EffectUse[type].Count; ++j)
				{
					if( null != m_EffectUse[type][j] )
					{
						m_EffectUse[type][j].transform.parent = _transform;
						m_EffectUse[type][j].transform.localPosition = Vector3.zero;
						m_EffectUse[type][j].transform.localRotation = Quaternion.identity;
						m_EffectUse[type][j].transform.localScale = Vector3.one;
						m_EffectUse[type][j].SetActive( false );
						
						Destroy( m_EffectUse[type][j] );
						
						m_EffectUse[type][j]  = null;
					}
				}
				
				m_EffectUse[type].Clear();
			}
		}
		
		m_EffectUse.Clear();
		DestroyWindEffect();
	}
	
	/// <summary>
	/// With parent null, every instance of type is parked; with a parent given, only instances
	/// currently attached to that transform are, so effects on other objects keep playing.
	/// </summary>
	public void DisableEffcts(CommonDefine.EffectTypes type, Transform parent = null)
	{	
		if( m_EffectUse.ContainsKey( type ) )
		{
			for(int j=0; j < m_EffectUse[type].Count; ++j)
			{		
				if( null != m_EffectUse[type][j])
				{	
					if(null != parent && parent != m_EffectUse[type][j].transform.parent)
						continue;
					
					m_EffectUse[type][j].transform.parent = _transform;
					m_EffectUse[type][j].transform.localPosition = Vector3.zero;
					m_EffectUse[type][j].transform.localRotation = Quaternion.identity;
					m_EffectUse[type][j].transform.localScale = Vector3.one;
					m_EffectUse[type][j].SetActive( false );
				}
			}
		}
	}
	
	/// <summary>
	/// Hands the non-null pooled JewelShine instances out in order, one per list entry, and parks
	/// the rest. Example: ten instances and three entries attach the first three to list[0],
	/// list[1] and list[2] and disable the other seven. With more entries than instances the extra
	/// entries get none, since nothing is created here, and without a JewelShine key nothing
	/// happens.
	/// </summary>
	public void SetJewelShineEffect(ref List<ObjectBase> list)
	{
		if( m_EffectUse.ContainsKey( CommonDefine.EffectTypes.JewelShine ) )
		{
			int effectCount = m_EffectUse[CommonDefine.EffectTypes.JewelShine].Count;
			int jewelCount = list.Count;
			int index = 0;
			
			for(int j = 0; j < effectCount; ++j)
			{	
				if( null == m_EffectUse[CommonDefine.EffectTypes.JewelShine][j])
					continue;
				
				if( index < jewelCount)
				{
					m_EffectUse[CommonDefine.EffectTypes.JewelShine][j].transform.parent = list[index]._transform;
					m_EffectUse[CommonDefine.EffectTypes.JewelShine][j].transform.localPosition = Vector3.zero;
					m_EffectUse[CommonDefine.EffectTypes.JewelShine][j].transform.localRotation = Quaternion.identity;
					m_EffectUse[CommonDefine.EffectTypes.JewelShine][j].transform.localScale = Vector3.one;
					m_EffectUse[CommonDefine.EffectTypes.JewelShine][j].SetActive( true );
					index++;
				}
				else
				{
					m_EffectUse[CommonDefine.EffectTypes.JewelShine][j].transform.parent = _transform;
					m_EffectUse[CommonDefine.EffectTypes.JewelShine][j].transform.localPosition = Vector3.zero;
					m_EffectUse[CommonDefine.EffectTypes.JewelShine][j].transform.localRotation = Quaternion.identity;
					m_EffectUse[CommonDefine.EffectTypes.JewelShine][j].transform.localScale = Vector3.one;
					m_EffectUse[CommonDefine.EffectTypes.JewelShine][j].SetActive( false );
				}
			}
		}
	}
	
	/// <summary>
	/// The loop does not break, so the last inactive instance found wins; only when none is free
	/// does EffectCreate run, which can still return null.
	/// </summary>
	GameObject ShowEffect( CommonDefine.EffectTypes type )
	{
		GameObject obj = null;
		bool bCreate = true;
		if( m_EffectUse.ContainsKey( type ) )
		{
			int count = m_EffectUse[type].Count;
			for(int i=0; i < count; ++i)
			{			
				if( null == m_EffectUse[type][i] || m_EffectUse[type][i].activeSelf)
					continue;
				
				bCreate = false;
				obj = m_EffectUse[type][i];
			}
		}
		if( bCreate )	
		{		
			obj = EffectCreate( type );
		}
		
		return obj;
	}

	GameObject EffectCreate( CommonDefine.EffectTypes type )
	{
		// The type's integer value must be below the prefab count; with five prefabs, value 5 or
		// higher returns null.
		if( m_Effects.Count <= 0 || type >= (CommonDefine.EffectTypes)m_Effects.Count )
			return null;
		
		if( m_Effects[(int)type] == null )
			return null;
		
		GameObject effect = (GameObject)GameObject.Instantiate( m_Effects[(int)type]);
        effect.transform.parent = _transform;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localRotation = Quaternion.identity;
		effect.transform.localScale = Vector3.one;
		// Created inactive so the pool treats it as free until a caller activates it.
		effect.SetActive( false );
		EffectLifeTime life = effect.GetComponent<EffectLifeTime>();
		// Hands this manager's transform to the effect's EffectLifeTime component when the prefab
		// has one.
		if( null != life)
			life.SetPrevParent(_transform);
		
		if( m_EffectUse.ContainsKey( type ) )
		{
			m_EffectUse[type].Add( effect );
		}
		else
		{
			List<GameObject> effects = new List<GameObject>();
			effects.Add( effect );
			m_EffectUse.Add(type,effects);
		}
		
		return effect;
	}
	
	/// <summary>
	/// Same bounds and null checks against m_WindEffects, but the instance is not registered in
	/// m_EffectUse; the caller keeps it in m_WindEffect.
	/// </summary>
	GameObject EffectCreate( CommonDefine.WindTypes type )
	{
		if( m_WindEffects.Count <= 0 || type >= (CommonDefine.WindTypes)m_WindEffects.Count )
			return null;
		
		if( m_WindEffects[(int)type] == null )
			return null;
		
		GameObject effect = (GameObject)GameObject.Instantiate( m_WindEffects[(int)type]);
        effect.transform.parent = _transform;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localRotation = Quaternion.identity;
		effect.transform.localScale = Vector3.one;
		effect.SetActive( false );
		
		return effect;
	}
	
	/// <summary>
	/// Destroys the previous wind effect first, so this path keeps at most one alive; with no
	/// prefab for type, m_WindEffect ends up null.
	/// </summary>
	public GameObject CreateWindEffect(CommonDefine.WindTypes type)
	{

		DestroyWindEffect();
		
		m_WindEffect = EffectCreate( type );
		
		return m_WindEffect;
	}
	
	public void DestroyWindEffect()
	{
		if(null != m_WindEffect)
			GameObject.Destroy(m_WindEffect);
		
		m_WindEffect = null;
	}
}
