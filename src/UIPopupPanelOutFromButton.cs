/*
 * Closes a popup and its sub panels with OutNow, delayTime seconds after this object is clicked.
 * When bIsDelayAutoOut is set, it also closes delayAutoTime seconds after each enable.
 */
using UnityEngine;

[AddComponentMenu("GALNEVEX/UI/PopupPanel Out From Button")]
public class UIPopupPanelOutFromButton : MonoBehaviour
{
	public bool bIsDelayAutoOut;

	public UIPopupPanel outPopupPanel;

	public UIPopupPanel[] outSubPopupPanel;

	public float delayAutoTime;

	public float delayTime;

	public bool isFirstOut;

	private float m_fOutTime;

	private void Start()
	{
		// Parent search only runs when no panel was assigned.
		if (this.outPopupPanel == null)
		{
			this.outPopupPanel = NGUITools.FindInParents<UIPopupPanel>(base.gameObject);
			if (!this.bIsDelayAutoOut)
			{
				this.m_fOutTime = 0f;
			}
		}
	}

	private void Update()
	{
		if (this.m_fOutTime > 0f && TimeHelper.time >= this.m_fOutTime)
		{
			this.DoOut();
		}
	}

	private void OnEnable()
	{
		if (this.bIsDelayAutoOut)
		{
			this.m_fOutTime = TimeHelper.time + this.delayAutoTime;
		}
	}

	/// <summary>
	/// Each click restarts the wait from now.
	/// </summary>
	private void OnClick()
	{
		this.m_fOutTime = TimeHelper.time + this.delayTime;
	}

	private void DoOut()
	{
		if (this.outPopupPanel != null)
		{
			this.outPopupPanel.OutNow();
		}
		UIPopupPanel[] array = this.outSubPopupPanel;
		for (int i = 0; i < array.Length; i++)
		{
			UIPopupPanel uIPopupPanel = array[i];
			if (uIPopupPanel != null)
			{
				uIPopupPanel.OutNow();
			}
		}
		// Reset to 0 so the close runs once for each click or enable.
		this.m_fOutTime = 0f;
	}
}
