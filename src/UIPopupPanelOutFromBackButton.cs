/*
 * Closes the panel on this object, or else the nearest parent UIPopupPanel, plus its sub panels,
 * delayTime seconds after the back button is pressed. This happens only while that panel has focus
 * and no input blocker is active.
 */
using UnityEngine;

public class UIPopupPanelOutFromBackButton : MonoBehaviour
{
	public UIPopupPanel outPopupPanel;

	public UIPopupPanel[] outSubPopupPanel;

	public float delayTime;

	public bool isFirstOut;

	private float m_fOutTime;

	/// <summary>
	/// Any panel assigned in the inspector is replaced with the one on this object, or with a
	/// parent's if this object has none.
	/// </summary>
	private void Start()
	{
		this.outPopupPanel = base.GetComponent<UIPopupPanel>();
		if (this.outPopupPanel == null)
		{
			this.outPopupPanel = NGUITools.FindInParents<UIPopupPanel>(base.gameObject);
		}
	}

	private void Update()
	{
		if (this.outPopupPanel != null && !UIPopupPanelManager.IsActiveInputDefence && InputHelper.IsPressedBackButton && this.outPopupPanel.IsFocus)
		{
			// Each press restarts the wait; a value of 0 means no close is pending.
			this.m_fOutTime = TimeHelper.time + this.delayTime;
		}
		if (this.m_fOutTime > 0f && TimeHelper.time >= this.m_fOutTime)
		{
			this.DoOut();
		}
	}

	private void DoOut()
	{
		if (this.outPopupPanel != null)
		{
			this.outPopupPanel.Out(this.isFirstOut);
		}
		UIPopupPanel[] array = this.outSubPopupPanel;
		for (int i = 0; i < array.Length; i++)
		{
			UIPopupPanel uIPopupPanel = array[i];
			if (uIPopupPanel != null)
			{
				uIPopupPanel.Out();
			}
		}
		this.m_fOutTime = 0f;
	}
}
