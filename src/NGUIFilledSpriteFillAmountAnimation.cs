/*
 * Copies fillAmount every frame onto a UISprite of type Filled. The sprite is found on this
 * object, or else among its children.
 */
using UnityEngine;

[AddComponentMenu("GALNEVEX/UTIL/NGUI FilledSprite Fill Amount Animation")]
public class NGUIFilledSpriteFillAmountAnimation : MonoBehaviour
{
	public float fillAmount = 1.0f;
	
	private UISprite m_filledSprite;
	
	void Awake()
	{
		m_filledSprite = gameObject.GetComponent<UISprite>();
		if (m_filledSprite == null) {
			m_filledSprite = gameObject.GetComponentInChildren<UISprite>();
		}
		
		// A sprite of any other type is dropped, so Update does nothing.
		if (m_filledSprite != null && m_filledSprite.type != UIBasicSprite.Type.Filled)
		{
			m_filledSprite = null;
		}
	}
	
	void Update()
	{
		if (m_filledSprite != null)
		{
			m_filledSprite.fillAmount = fillAmount;
		}
	}
}
