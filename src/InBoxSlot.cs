/*
 * Shows one received gift in the inbox list. Play reads the friend record behind the gift,
 * compares the last send and open times with the configured intervals against server time, and
 * picks which of three buttons to show. In the cooldown case SetAcceptType starts a per-frame
 * countdown in Update. When that countdown runs out, Update calls Play again with the stored slot
 * index and gift so the buttons are worked out afresh. Clicks on either accept button go to the
 * network layer with the stored gift.
 */
using UnityEngine;


public class InBoxSlot : MonoBehaviour
{	
	private int m_slotIndex = 0;
	
	public UILabel labelTop;
	public UILabel labelBottom;
	public UILabel labelCoolDown;
	public UITexture textureProfile;
	
	public GameObject BtnAcceptSend;
	public GameObject BtnAccept;
	public GameObject BtnCoolDown;
	
	// 받은선물인지 보내진 보낸선물인지
	InBoxAcceptType m_Accepttype = InBoxAcceptType.Accept;
	bool m_isOpenCoolTime = false;
	/// <summary>
	/// Moment the open cooldown ends. Only Play sets it, and only in the cooldown case; Update
	/// reads it while m_isOpenCoolTime is true.
	/// </summary>
	System.DateTime m_OpenExpireDate;
	CFriendGiftInfo m_inBoxInfo;
	CFriendInfo m_friendInfo;
	string m_facebookName = string.Empty;
	
	
	
	void Awake()
	{
		UIEventListener.Get(BtnAcceptSend).onClick = OnClickFunction;
		UIEventListener.Get(BtnAccept).onClick = OnClickFunction;
		UIEventListener.Get(BtnCoolDown).onClick = OnClickFunction;
	}
	
	void Update ()
	{
		if(m_isOpenCoolTime)
		{
			System.TimeSpan updateRemainTime = GetUpdateRemainTime(m_OpenExpireDate);
			// Time below an hour is shown as minutes and seconds, otherwise as hours and minutes:
			// 45 min 10 s gives "45M 10S", and 2 h 5 min gives "2H 5M".
			if(updateRemainTime.Hours < 1)
			{
				// Once the expiry has passed the span is negative, so a negative minute or second
				// component marks the end of the cooldown.
				if(updateRemainTime.Minutes >= 0 && updateRemainTime.Seconds >= 0)
				{
					labelCoolDown.text = string.Format("{0}M {1}S",updateRemainTime.Minutes,updateRemainTime.Seconds);
				}
				else
				{	
					// 쿨타임이 끝났으면
					m_isOpenCoolTime = false;
					labelCoolDown.text = string.Format("{0}M {1}S",0,0);
					// Replaying the slot recomputes the buttons from the friend's times. Play
					// first clears m_isOpenCoolTime, so the countdown stops unless the result is
					// still a cooldown.
					Play(m_slotIndex,m_inBoxInfo);
				}
			}
			else
			{
				labelCoolDown.text = string.Format("{0}H {1}M",updateRemainTime.Hours,updateRemainTime.Minutes);
			}
		}
	}
	
	public void Play(int _slotIndex, CFriendGiftInfo _info)
	{
		m_slotIndex = _slotIndex;
		m_inBoxInfo = _info;
		m_friendInfo = GiftBoxManager.Instance.GetAppFriendInfo( _info.i64FriendPID );
		m_facebookName = FacebookManager.Instance.GetAppFriendInfo( m_friendInfo.strFacebookUserID ).name;
		// Stored times are tick counts and the intervals are hours from config. With a 24 hour
		// open interval and a last open at 10:00, opening becomes possible at 10:00 the next day
		// by server time.
		System.DateTime sendGiftTime = new System.DateTime( m_friendInfo.i64LastGiftSendTimeTick );
		System.DateTime openGiftTime = new System.DateTime( m_friendInfo.i64LastGiftOpenTimeTick );
		int sendIntervalTime = DataManager.Instance.GetCommonConfig<int>("GiftSendInterval");
		int openIntervalTime = DataManager.Instance.GetCommonConfig<int>("GiftOpenInterval");
		bool isSendEnable = false;
		bool isOpenEnable = false;
		m_isOpenCoolTime = false;
		
		// SendGift 초대선물은 보내기 버튼이 필요없음
		if( sendGiftTime.AddHours(sendIntervalTime) <= MiniGolfNetwork.Instance.ServerTime)
		{
			isSendEnable = true;
		}
		if( openGiftTime.AddHours(openIntervalTime) <= MiniGolfNetwork.Instance.ServerTime)
		{
			isOpenEnable = true;
		}
		
		// Sending alone unlocks no button: if opening is still on cooldown, the slot shows the
		// countdown whatever the send state.
		if(isSendEnable && isOpenEnable)
		{
			// closeTimer
			m_Accepttype = InBoxAcceptType.Accept_Send;
		}
		else if(isOpenEnable)
		{
			// openTimer
			m_Accepttype = InBoxAcceptType.Accept;
		}
		else
		{
			// cool타임
			m_Accepttype = InBoxAcceptType.OpenCooldown;
			m_OpenExpireDate = openGiftTime.AddHours(openIntervalTime);
		}
		
		SetAcceptType();
		SetInBoxType();
		FacebookManager.Instance.GetUserProfileTexture( m_friendInfo.strFacebookUserID, GetUserProfileTexture, FacebookManager.FBTextureType.None );
	}
	
	void SetInBoxType()
	{
		switch(m_inBoxInfo.eGiftType)
		{
		case EFriendGiftType.Gift:
			labelTop.text = m_facebookName;
			labelBottom.text = string.Format("{0}",DataManager.Instance.GetCommonConfig<int>("GiftCoinAmount"));
			break;
		case EFriendGiftType.InviteReward:
			labelTop.text = "Friend install bonus!";
			labelBottom.text = string.Format( "{0} - {1}",m_facebookName, DataManager.Instance.GetCommonConfig<int>("InviteRewardCoinAmount"));
			break;
		}	
	}
	
	void SetAcceptType()
	{
		switch(m_Accepttype)
		{
		case InBoxAcceptType.Accept:
			BtnAccept.SetActive(true);
			BtnAcceptSend.SetActive(false);
			BtnCoolDown.SetActive(false);
			break;
		case InBoxAcceptType.Accept_Send:
			BtnAccept.SetActive(false);
			BtnAcceptSend.SetActive(true);
			BtnCoolDown.SetActive(false);
			break;
		case InBoxAcceptType.OpenCooldown:
			BtnAccept.SetActive(false);
			BtnAcceptSend.SetActive(false);
			BtnCoolDown.SetActive(true);
			m_isOpenCoolTime = true;
			break;
		}	
	}
	
	void GetUserProfileTexture(bool success, Texture2D texture)
	{
		textureProfile.mainTexture = texture;		
	}

	System.TimeSpan GetUpdateRemainTime( System.DateTime _expireDate )
	{
		System.TimeSpan timespan = _expireDate - MiniGolfNetwork.Instance.ServerTime; 
		return timespan;
	}
	
	/// <summary>
	/// The cooldown button has no branch here, so its clicks do nothing; both accept buttons send
	/// the same request for the stored gift.
	/// </summary>
	private void OnClickFunction(GameObject _obj)
	{
		if(BtnAcceptSend == _obj)  // Accept_Send
		{
			MiniGolfNetwork.Instance.OpenGiftAndSendRequest(false, m_inBoxInfo);
		}
		else if(BtnAccept == _obj) // Accept
		{
			MiniGolfNetwork.Instance.OpenGiftAndSendRequest(false, m_inBoxInfo);
		}
	}
}
