/*
 * Toggles a touch-blocking collider and a black backdrop, and animates a "Loading" label whose
 * dots cycle every half second while the backdrop is shown.
 */
using UnityEngine;

public class UserTouchDefence : MonoBehaviour
{
	public GameObject m_goCollider;

	public GameObject m_goBlackBack;

	public UISprite Back;

	public UILabel Label;

	private bool m_isVisible;

	private float m_StartTime;

	private string m_Loading = "Loading";

	private string m_CurrLabel = string.Empty;

	private int m_CommaCount = 3;

	private Color m_ColorDefault = new Color(0f, 0f, 0f, 1f);

	private Color m_ColorRewardCenterVideo = new Color(0f, 0f, 0f, 120f / 170f);

	/// <summary>
	/// Every 0.5 s a dot is added; after the third dot the label resets to the bare word, giving
	/// Loading..., Loading, Loading., Loading.., Loading... A zero m_StartTime stops the cycle.
	/// </summary>
	private void Update()
	{
		if (m_StartTime > 0f && TimeHelper.time - m_StartTime > 0.5f)
		{
			m_CommaCount++;
			if (m_CommaCount > 3)
			{
				m_CommaCount = 0;
				m_CurrLabel = m_Loading;
			}
			else
			{
				m_CurrLabel += ".";
			}
			Label.text = m_CurrLabel;
			m_StartTime = TimeHelper.time;
		}
	}

	public void Init()
	{
		m_CommaCount = 3;
		m_StartTime = 0f;
		SetCollider(false);
		SetBlackBack(false);
	}

	public void SetRewardCenterVideo()
	{
		Back.color = m_ColorRewardCenterVideo;
	}

	public void SetDefaultColor()
	{
		Back.color = m_ColorDefault;
	}

	public void SetCollider(bool bSW)
	{
		m_goCollider.SetActive(bSW);
	}

	public void SetBlackBack(bool bSW)
	{
		m_goBlackBack.SetActive(bSW);
		m_isVisible = bSW;
		if (m_isVisible && Label != null)
		{
			// Starting at three dots with a count of 3 makes the next tick wrap to the bare word.
			m_CommaCount = 3;
			m_StartTime = TimeHelper.time;
			m_CurrLabel = m_Loading + "...";
			Label.text = m_CurrLabel;
		}
		else
		{
			m_StartTime = 0f;
		}
	}
}
