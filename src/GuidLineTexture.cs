/*
 * Scrolls a guide line's main texture along U from 1 toward 0, wrapping to 1, at 3 × m_Speed per
 * second. Awake starts the loop. OnEnable, which runs right after Awake, stops it and starts it
 * again, so only one loop ever runs.
 */
using UnityEngine;
using System.Collections;

//GuidLineTexture: 가이드 라인 텍스쳐가 흐르는 이펙트
public class GuidLineTexture : MonoBehaviour
{
	Material m_Material;
	
	[SerializeField]float m_Speed = 0.2f;
	
	Vector2 m_FlowOffset = new Vector2(1, 1);
	
	// Use this for initialization
	void Awake()
	{
		Renderer renderer = GetComponent<Renderer>();
		
		if(renderer != null && renderer.material != null)
		{
			m_Material = renderer.material;
			
			if(m_Material.HasProperty("_MainTex"))
			{
				m_Material.SetTextureOffset("_MainTex", m_FlowOffset);
				StartCoroutine(FlowTextureCoroutine());
			}
		}
	}
	
	void OnEnable()
	{
		StopAllCoroutines ();
		
		if(m_Material != null && m_Material.HasProperty("_MainTex"))
		{
			m_FlowOffset.x = 1;
			m_Material.SetTextureOffset("_MainTex", m_FlowOffset);
			StartCoroutine(FlowTextureCoroutine());
		}
	}

	IEnumerator FlowTextureCoroutine()
	{
		while(true)
		{
			m_FlowOffset.x -= Time.smoothDeltaTime * 3f * m_Speed;
			
			if(m_FlowOffset.x < 0)
				m_FlowOffset.x = 1;
			
			m_Material.SetTextureOffset("_MainTex", m_FlowOffset);
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Swaps in the texture and speed. The running loop picks up the new speed on its next frame,
	/// and the call does nothing if Awake found no usable material.
	/// </summary>
	public void SetGuideLineTexture(EBallState _type , Texture _texture , float _speed )
	{
		if(m_Material == null)
			return;
			
        m_Material.mainTexture = _texture;
		m_Speed = _speed;
	}
	
}
