/*
 * Copies the public color onto the object's UIWidget every frame, so animating that field drives
 * the widget.
 */
using UnityEngine;

[AddComponentMenu("GALNEVEX/UTIL/NGUI Color Animation")]
public class NGUIColorAnimation : MonoBehaviour {
	public Color color=new Color(1, 1, 1, 1);
	
	private UIWidget m_widget;
	
	void Awake()
	{
		m_widget = gameObject.GetComponent<UIWidget>();
	}
	
	void Update()
	{
		if (m_widget != null)
		{
			m_widget.color = color;
		}
	}
}
