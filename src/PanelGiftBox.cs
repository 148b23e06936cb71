/*
 * Gift box popup with three tabs (inbox, send request and invite friends), each backed by a child
 * view with Play and Out. OnIn resets the tab state and hides all views. It then shows either the
 * tab strip and badges for Facebook users or the guest block with a connect button, and opens the
 * inbox tab. SelectTap is the single path for switching tabs: it hides the previous view, plays
 * the new one, and does nothing for guests. Network events, subscribed while the panel is enabled,
 * refresh the badge counts, reload the inbox when it is showing, and switch the panel to the
 * Facebook layout after an account link.
 */
using UnityEngine;
using System.Collections.Generic;

// 팝업
public class PanelGiftBox : UIPopupPanel
{
	/// <summary>
	/// Inspector-set badge pair: the object shown while its count is above zero, and the label that
	/// shows the count.
	/// </summary>
	[System.Serializable]
	public struct Badge
	{
		public GameObject Obj;
		public UILabel Num;
	}
	
	enum TapType
	{
		None,
		InBox,
		Send_Request,
		InviteFriends,
	}
	
	public GameObject objGuest;
	public GameObject objTabGray;
	public GameObject BtnConnectToFacebook;
	
	public GameObject objTab;
	public GameObject BtnInBox;	
	public GameObject BtnSendRequest;
	public GameObject BtnInviteFriends;
	
	public UIToggle toggleInBox;
	public UIToggle toggleSendRequest;
	public UIToggle toggleInviteFriends;
	
	public Badge badgeInBox;
	public Badge badgeSend_Request;	
	
	public UIInBox uiInBox;
	public UISendRequest uiSendRequest;
	public UIInviteFriends uiInviteFriends;
	
	TapType m_PreTapType = TapType.None;
	TapType m_tapType = TapType.None;
	
	bool IsFacebook = false;

	void Awake()
	{
		UIEventListener.Get(BtnConnectToFacebook).onClick = OnClickFunction;
		UIEventListener.Get(BtnInBox).onClick = OnClickFunction;	
		UIEventListener.Get(BtnSendRequest).onClick = OnClickFunction;
		UIEventListener.Get(BtnInviteFriends).onClick = OnClickFunction;
	}
	
	
	
	void OnEnable()
	{
		MiniGolfNetwork.Instance.OnInterlockFacebookDelegate += InterlockFacebookCallback;
		MiniGolfNetwork.Instance.OnFriendInfoAck += OnFriendInfoCallBack;
		MiniGolfNetwork.Instance.OnNotifyFriendGiftInfo += OnNotifyFriendGiftInfo;
	}
	
	void OnDisable()
	{
		MiniGolfNetwork.Instance.OnInterlockFacebookDelegate -= InterlockFacebookCallback;
		MiniGolfNetwork.Instance.OnFriendInfoAck -= OnFriendInfoCallBack;
		MiniGolfNetwork.Instance.OnNotifyFriendGiftInfo -= OnNotifyFriendGiftInfo;
	}
	
	protected override void OnIn(bool isFirstCall)
	{	
		//SendRequest에 뱃지가 켜져있다면,
		if( !MiniGolfAccountManager.Instance.IsFacebookChestBadge )
		{
			MiniGolfAccountManager.Instance.IsFacebookChestBadge = true;
			//뱃지클릭
			if(uiSendRequest.OnSendGiftAndInviteCallBack != null)
				uiSendRequest.OnSendGiftAndInviteCallBack();
		}
		
		OutInBox();
		OutSend_Request();
		OutInviteFriends();
		
		// Both tab fields return to None, so the same-tab check in SelectTap does not skip the
		// call below when the inbox was the last tab shown.
		m_PreTapType = TapType.None;
		m_tapType = TapType.None;
		
		IsFacebook = FacebookManager.Instance.IsLoggedIn;
		
		// 페이스북 유저이면 Tap 보이도록, 
		// 게스트 유저면 게스트용 Tab만 보이도록 	
		SetFacebookUser();
		
		//선물이 있으면 선물 목록, 없으면 보내기
		SelectTap(TapType.InBox);
		
		//선물을 열었으면 인박스 뱃지숫자를 업데이트
		uiInBox.EnoughGiftInbox.OnOpenGiftAndSendCallBack += ()=>{ SetInboxBadge();};

		//선물을 보냈으면 리퀘스트 뱃지 숫자 업데이트
		uiSendRequest.OnSendGiftAndInviteCallBack += ()=>{ SetSendRequestBadge();};
		
		//빈상태에서 초대하기
		uiInBox.EmptyGiftInBox.InvitesCallBack = ()=>{SelectTap(TapType.InviteFriends);};
		
		//빈상태에서 좋아요
		uiInBox.EmptyGiftInBox.LikeCallBack = ()=>{
			// 페이지 좋아요
			MiniGolfNetwork.Instance.PlayerRewardRequest((int)CommonDefine.eRewardType.FanPageLink);
			// The reward request goes out before the URL is read, so it is sent even when no fan
			// page URL is configured.
			string url = DataManager.Instance.GetCommonConfig<string>("FanPage_URL");
			if(!string.IsNullOrEmpty(url))
			{
				Application.OpenURL(url);
			}
		};
		
		//빈상태에서 보내기
		uiInBox.EmptyGiftInBox.SendRequestCallBack = ()=>{SelectTap(TapType.Send_Request);};	
	}
	
	public override void OnBackButton ()
	{	
		PrefabManager.Instance.panelMiniGolfMainBottom.OnBackButton();
		OutNow();
	}
	
#region Behaviour
	
	void SelectTap(TapType _type)
	{
		// Guests never switch tabs, and choosing the current tab again does nothing. Moving from
		// InBox to Send_Request calls OutInBox, then SetSend_Request; the first call after OnIn
		// has None as the previous tab and hides nothing.
		if(m_tapType == _type || !IsFacebook)
			return;
		
		m_PreTapType = m_tapType;
		m_tapType = _type;
		
		// Exactly one toggle ends up on: the one matching the new tab.
		toggleInBox.Set(m_tapType == TapType.InBox, true);
		toggleSendRequest.Set(m_tapType == TapType.Send_Request, true);
		toggleInviteFriends.Set(m_tapType == TapType.InviteFriends, true);
		
		switch(m_PreTapType)
		{
		case TapType.InBox:
			OutInBox();
			break;
		case TapType.Send_Request:
			OutSend_Request();
			break;
		case TapType.InviteFriends:
			OutInviteFriends();
			break;
		}
		
		switch(m_tapType)
		{
		case TapType.InBox:
			SetInBox();
			break;
		case TapType.Send_Request:
			SetSend_Request();
			break;
		case TapType.InviteFriends:
			SetInviteFriends();
			break;
		}		
	}
	
	void SetFacebookUser()
	{
		if(IsFacebook)
		{
			objTab.SetActive(true);
			objGuest.SetActive(false);		
			objTabGray.SetActive(false);
			
			uiInBox.gameObject.SetActive(true);
			SetInboxBadge();
			SetSendRequestBadge();
		}
		else
		{
			objGuest.SetActive(true);
			objTabGray.SetActive(true);		
			
			// Guests get no badges; the counts are only computed on the Facebook path.
			badgeInBox.Obj.SetActive(false);			
			badgeSend_Request.Obj.SetActive(false);	
			
			uiInBox.gameObject.SetActive(false);
			
			objTab.SetActive(false);
		}
	}
	
	void SetInboxBadge()
	{
		if( GiftBoxManager.Instance.InBoxCount > 0 )
		{
			badgeInBox.Obj.SetActive(true);
		}
		else
		{
			badgeInBox.Obj.SetActive(false);
		}
		// The number is written even at zero, when the badge object is hidden.
		badgeInBox.Num.text = GiftBoxManager.Instance.InBoxCount.ToString();		
	}
	
	void SetSendRequestBadge()
	{
		//데일리 보냄 타이머가 지나지 않은 아이템 리스트에서 제거
		List<CFriendInfo> sendRequests = new List<CFriendInfo>();
		// The manager's list is copied, so the removals below leave it untouched.
		sendRequests.AddRange(GiftBoxManager.Instance.GetSendRequest);
		
		for(int i=0 ;i<sendRequests.Count; ++i )
		{
			System.DateTime sendGiftTime = new System.DateTime( sendRequests[i].i64LastGiftSendTimeTick );
			int sendIntervalTime = DataManager.Instance.GetCommonConfig<int>("GiftSendInterval");
			
			if(sendGiftTime.AddHours( sendIntervalTime ) > MiniGolfNetwork.Instance.ServerTime)
			{
				// Removing at i shifts the rest down one place, so i is stepped back to examine
				// the element that moved into slot i.
				sendRequests.RemoveAt(i);
				--i;
			}
		}
		
		int num = DataManager.Instance.GetCommonConfig<int>("GiftBoxSize");
		int count = sendRequests.Count;
		
		
		// The badge never shows more than GiftBoxSize: with 7 friends ready and a box size of 5,
		// it reads 5.
		if( count > num )
			count = num;	
		
		//보낼대상이 있을때
		if( count > 0 )
		{
			badgeSend_Request.Obj.SetActive(true);
		}
		//보낼대상이 없을 때
		else
		{
			badgeSend_Request.Obj.SetActive(false);	
		}	
		badgeSend_Request.Num.text = count.ToString();
	}
	
	void SetInBox()
	{
		uiInBox.Play();
	}
	void SetSend_Request()
	{
		uiSendRequest.Play();
	}
	void SetInviteFriends()
	{
		uiInviteFriends.Play();
	}
	void OutInBox()
	{
		uiInBox.Out();
	}
	void OutSend_Request()
	{
		uiSendRequest.Out();
	}
	void OutInviteFriends()
	{
		uiInviteFriends.Out();
	}
	
#endregion 
	
#region Callback
	
	void OnClickFunction(GameObject _obj)
	{
		if( BtnConnectToFacebook == _obj )
		{
			FacebookManager.Instance.Login(null, true);			
		}		
		else if( BtnInBox == _obj )
		{
			SelectTap(TapType.InBox);
		}
		else if(BtnSendRequest == _obj)
		{	
			SelectTap(TapType.Send_Request);
		}
		else if(BtnInviteFriends == _obj)
		{
			SelectTap(TapType.InviteFriends);
		}
	

	}
	
	
	void InterlockFacebookCallback( long pid, string accesskey)
	{
		// Only a link for the account currently held by MiniGolfAccountManager is acted on, and
		// the new access key is saved before the panel switches layout.
		if( MiniGolfAccountManager.Instance.PID == pid )
		{
			MiniGolfAccountManager.Instance.Save( pid, accesskey );
			IsFacebook = true;
			SetFacebookUser();
			// While the panel was in guest mode SelectTap returned early, so m_tapType is still
			// None and this call does open the inbox.
			SelectTap(TapType.InBox);			
		}
	}
	
	void OnFriendInfoCallBack()
	{
		SetInboxBadge();
		SetSendRequestBadge();
	}
	
	void OnNotifyFriendGiftInfo()
	{
		SetInboxBadge();
		// 인박스 보고있는 상태일때만 리로드
		if(m_tapType == TapType.InBox)
		{
			SetInBox();
		}
	}
#endregion
}
