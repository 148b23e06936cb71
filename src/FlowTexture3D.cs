/*
 * Scrolls a renderer's main texture along V, taking the offset from 1 down toward 0 and wrapping
 * back to 1 at a rate of 3 × m_Speed per second. Start begins the loop, and OnEnable restarts it
 * from 1 after the first enable.
 */
using UnityEngine;
using System.Collections;

//FlowTexture3D: 바닥의 텍스쳐가 가로로 흐르는 이펙트
public class FlowTexture3D : MonoBehaviour
{
	Material m_Material;

	[SerializeField]float m_Speed = 0.2f;

	Vector2 m_FlowOffset = new Vector2(0, 1);

	// Use this for initialization
	void Start ()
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

	void OnEnable ()
	{
		// Stops the loop already running so that re-enabling the object never leaves two loops
		// moving the same offset.
		StopAllCoroutines ();

		if(m_Material != null && m_Material.HasProperty("_MainTex"))
		{
			m_FlowOffset.y = 1;
			m_Material.SetTextureOffset("_MainTex", m_FlowOffset);
			StartCoroutine(FlowTextureCoroutine());
		}
	}

	IEnumerator FlowTextureCoroutine()
	{
		while(true)
		{
			m_FlowOffset.y -= Time.smoothDeltaTime * 3f * m_Speed;

			if(m_FlowOffset.y < 0)
				m_FlowOffset.y = 1;

			m_Material.SetTextureOffset("_MainTex", m_FlowOffset);
			
			yield return null;
		}
	}
}
