/*
 * Shows a shared notice dialog whose buttons, title and text depend on a notice type and a button
 * layout. SetNoticePopup stores the layout and the two callbacks, shows the matching buttons and
 * fills the labels. The labels come either from localized terms for the type or from a passed
 * message. A button click or the back key runs at most one stored callback, clears it and closes
 * the popup. A new SetNoticePopup call replaces both callbacks.
 */
using UnityEngine;
using System;
using I2.Loc;

public class PanelPopupCommon : UIPopupPanel
{
	public GameObject		m_btnClose;
	public GameObject		m_CenterOkBtn;
	public GameObject		m_RightOkBtn;
	public GameObject		m_LeftCancel;
	public UILabel			m_NoticeLabel;
	public UILabel			m_TitleLabel;
	public UILabel			m_ButtonText;
	private NoticeType		m_NoticeType;
	private NoticeButtonType	m_NoticeBtnType;
	/// <summary>
	/// Runs and is cleared on an ok click, or on back when the layout is Ok.
	/// </summary>
	private Action			m_OkCallbakc;
	/// <summary>
	/// Runs and is cleared on a cancel or close click, or on back when the layout is CancelOk.
	/// </summary>
	private Action			m_CancelCallback;

	void Awake()
	{
		if(m_CenterOkBtn != null)
		{
			UIEventListener.Get(m_CenterOkBtn).onClick = OnClickFunction;
		}
		if(m_RightOkBtn != null)
		{
			UIEventListener.Get(m_RightOkBtn).onClick = OnClickFunction;
		}
		if(m_LeftCancel != null)
		{
			UIEventListener.Get(m_LeftCancel).onClick = OnClickFunction;
		}
		
		if(m_btnClose != null)
		{
			UIEventListener.Get(m_btnClose).onClick = OnClickFunction;
		}
	}

	/// <summary>
	/// Back acts like the button the layout offers: Ok runs the ok callback, CancelOk runs the
	/// cancel callback, and OkClose runs neither. Both callbacks are cleared here, so a later click
	/// cannot run either one again.
	/// </summary>
	public override void OnBackButton()
	{
		switch(m_NoticeBtnType)
		{
		case NoticeButtonType.Ok:
            if (m_OkCallbakc != null) m_OkCallbakc();
			break;
		case NoticeButtonType.CancelOk:
			if( m_CancelCallback != null ) m_CancelCallback();
			break;
		}
		m_OkCallbakc = null;
		m_CancelCallback = null;
		OutNow();
	}

	/// <summary>
	/// Either callback may be null, and a click then only closes the popup. msg defaults to empty,
	/// which selects the localized text for the type.
	/// </summary>
	public void SetNoticePopup( NoticeType type, NoticeButtonType btnType,
			Action okCallback, Action cancelCallback, string msg="")
	{
		m_NoticeType = type;
		m_NoticeBtnType = btnType;
		m_OkCallbakc = okCallback;
		m_CancelCallback = cancelCallback;

		SetNoticeButton();
		
		if(String.IsNullOrEmpty(msg) )
		{
			SetNoticeLabel();
		}
		else
		{
			// A non-empty message ignores the type for the labels and always uses the fixed title
			// "Sorry".
			SetNoticeLabel("Sorry",msg );
		}
	}

	/// <summary>
	/// Each layout sets all four buttons and skips any button that is unassigned. Only OkClose
	/// shows the close button, and an unlisted layout leaves the buttons as they were.
	/// </summary>
	void SetNoticeButton()
	{
		switch( m_NoticeBtnType )
		{
		case NoticeButtonType.Ok:

			if(m_CenterOkBtn != null)
			{
				m_CenterOkBtn.SetActive(true);
			}
			if(m_RightOkBtn != null)
			{
				m_RightOkBtn.SetActive(false);
			}
			if(m_LeftCancel != null)
			{
				m_LeftCancel.SetActive(false);
			}

			if(m_btnClose != null)
			{
				m_btnClose.SetActive(false);
			}

			break;
			
		case NoticeButtonType.CancelOk:

			if(m_CenterOkBtn != null)
			{
				m_CenterOkBtn.SetActive(false);
			}
			if(m_RightOkBtn != null)
			{
				m_RightOkBtn.SetActive(true);
			}
			if(m_LeftCancel != null)
			{
				m_LeftCancel.SetActive(true);
			}

			if(m_btnClose != null)
			{
				m_btnClose.SetActive(false);
			}

			break;

		case NoticeButtonType.OkClose:

			if(m_CenterOkBtn != null)
			{
				m_CenterOkBtn.SetActive(true);
			}
			if(m_RightOkBtn != null)
			{
				m_RightOkBtn.SetActive(false);
			}
			if(m_LeftCancel != null)
			{
				m_LeftCancel.SetActive(false);
			}
			
			if(m_btnClose != null)
			{
				m_btnClose.SetActive(true);
			}

			break;
		}
	}

	void SetNoticeLabel()
	{
		if(m_ButtonText != null)
		{
			m_ButtonText.text = "Ok";
		}

		// These defaults apply to every type. The cases below override the title or button text
		// only where they set them, so ComingSoon keeps "Notice" and "OK".
		m_TitleLabel.text = "Notice";
		m_ButtonText.text = "OK";

		switch(m_NoticeType)
		{
		case NoticeType.ComingSoon:
			m_NoticeLabel.text = LocalizationManager.GetTermTranslation("ComingSoon_Label");
			break;
			
		case NoticeType.JewelEnough:
			m_NoticeLabel.text = LocalizationManager.GetTermTranslation("JewelEnough_Label");
			m_ButtonText.text = LocalizationManager.GetTermTranslation("JewelEnough_Button");
			break;
			
		case NoticeType.CoinEnough:
			m_NoticeLabel.text = LocalizationManager.GetTermTranslation("CoinEnough_Label");
			m_ButtonText.text =  LocalizationManager.GetTermTranslation("CoinEnough_Button");
			break;
			
		case NoticeType.VideoAdEnough:
			m_NoticeLabel.text = LocalizationManager.GetTermTranslation("VideoEnough_Label");
			break;
			
		case NoticeType.VideoAdInterrupt:
			m_NoticeLabel.text = LocalizationManager.GetTermTranslation("VideoAdInterrupt_Label");
			break;
		case NoticeType.ErrorCode:
			m_TitleLabel.text = LocalizationManager.GetTermTranslation("ErrorCode_Title");
			m_NoticeLabel.text = LocalizationManager.GetTermTranslation("ErrorCode_Label");
			break;
		case NoticeType.NetworkUnStable:
			m_TitleLabel.text = LocalizationManager.GetTermTranslation("NetworkUnStable_Title");
            m_NoticeLabel.text = LocalizationManager.GetTermTranslation("NetworkUnStable_Label");
			break;
		case NoticeType.UpdateApp:
			m_TitleLabel.text = LocalizationManager.GetTermTranslation("UpdateApp_Title");
			m_NoticeLabel.text = LocalizationManager.GetTermTranslation("UpdateApp_Label");
			m_ButtonText.text = LocalizationManager.GetTermTranslation("UpdateApp_Button");
			break;
		case NoticeType.ForceUpdateApp:
			m_TitleLabel.text = LocalizationManager.GetTermTranslation("ForceUpdateApp_Title");
			m_NoticeLabel.text = LocalizationManager.GetTermTranslation("ForceUpdateApp_Label");
			m_ButtonText.text = LocalizationManager.GetTermTranslation("ForceUpdateApp_Button");
			break;

		case NoticeType.GameQuit:
			m_TitleLabel.text = LocalizationManager.GetTermTranslation("GameQuit_Title");
			m_NoticeLabel.text = LocalizationManager.GetTermTranslation("GameQuit_Label");
			m_ButtonText.text = LocalizationManager.GetTermTranslation("GameQuit_Button");
			break;

		case NoticeType.PatchFail:
			m_TitleLabel.text = LocalizationManager.GetTermTranslation("PatchFail_Title");
			m_NoticeLabel.text = LocalizationManager.GetTermTranslation("PatchFail_Label");
			m_ButtonText.text = LocalizationManager.GetTermTranslation("PatchFail_Button");
			break;

        case NoticeType.PurchaseFail:
            m_TitleLabel.text = LocalizationManager.GetTermTranslation("Please_reconnect_for_restore_purchase_title");
            m_NoticeLabel.text = LocalizationManager.GetTermTranslation("Please_reconnect_for_restore_purchase_label");
            break;
		}
	}

	/// <summary>
	/// This overload is used when a message is passed. The button text is set back to "OK" because
	/// an earlier type-based setup on this shared popup may have replaced it with localized text.
	/// </summary>
	void SetNoticeLabel(string title,string msg)
	{
		m_TitleLabel.text = title;
		m_NoticeLabel.text = msg;
		m_ButtonText.text = "OK";
	}

	/// <summary>
	/// The center and right buttons both act as ok, and the left and close buttons both act as
	/// cancel. Only the callback that ran is cleared here; the other stays stored until the next
	/// SetNoticePopup or back press.
	/// </summary>
	void OnClickFunction(GameObject go)
	{
		if(go == m_CenterOkBtn)
		{
            if (m_OkCallbakc != null)
            {
                m_OkCallbakc();
                m_OkCallbakc = null;
            }
            OutNow();
		}
		else if(go == m_RightOkBtn)
		{
            if (m_OkCallbakc != null)
            {
                m_OkCallbakc();
                m_OkCallbakc = null;
            }
            OutNow();
		}
		else if(go == m_LeftCancel)
		{
			if( m_CancelCallback != null )
			{
				m_CancelCallback();
				m_CancelCallback = null;
			}
			OutNow();
		}
		else if( go == m_btnClose)
		{
			if( m_CancelCallback != null )
			{
				m_CancelCallback();
				m_CancelCallback = null;
			}
			OutNow();
		}
	}
}
