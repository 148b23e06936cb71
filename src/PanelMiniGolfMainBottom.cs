/*
 * Runs the main screen's bottom tab bar. m_bottomType records which tab is open, and each tab
 * switch first calls ClosePopup, which closes the panel of the tab being left, and only then
 * records the new tab. OnIn refreshes the rank arrows, returns to the Main tab, shows the equip
 * tutorial hint if it is due and recomputes the gift badge. It also starts a coroutine that lights
 * the curation notice once the shop refresh tick has passed server time. Network and gift-box
 * callbacks registered in Awake keep the gift badge current afterwards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PanelMiniGolfMainBottom : UIPopupPanel {

	/// <summary>
	/// The order of these values matters: m_GameSelectUIToggle is indexed by the value minus one,
	/// so Main uses index 0 and Shop uses index 3. None has no toggle.
	/// </summary>
	public enum BottomType
	{
		None = 0,
		Main,
		Equip,
		GiftBox,
		Shop,
		Rank,
	}

	// MainBottom
	public GameObject m_GameSelectBtn;
	public GameObject m_EquipBtn;
	public GameObject m_GiftBoxBtn;
	public GameObject m_ShopBtn;
	public GameObject m_RankBtn;
	public Animation m_HomeBtnAni;
	public Animation m_EquipBtnAni;
	public Animation m_GiftBoxBtnAni;
	public Animation m_ShopBtnAni;
	public Animation m_RankBtnAni;
	public AnimationClip m_BtnAniClip;
	public UILabel m_CountLabel;
	public GameObject	m_CountObject;
	public GameObject m_Tutorial;

	public UIToggle[] m_GameSelectUIToggle;

	public GameObject m_RankUp;
	public GameObject m_RankDown;
	public Animation m_RankArrowAni;
	public AnimationClip m_RankUpAniClip;
	public AnimationClip m_RankDownAniClip;

	public Animation m_MatchingAni;
	public AnimationClip	m_MatchingInAniClip;
	public AnimationClip	m_MatchingOutAniClip;

	public GameObject m_ChestReward;
	public GameObject m_GiftSendRequest;
	public UILabel m_labelGiftSendRequest;

	public GameObject	UICurationNoti;
	BottomType 		m_bottomType = BottomType.Main;
	/// <summary>
	/// Last value taken from GetRankChange. Starting at -100 lets the first SetRankInfo call apply
	/// its result unless that call also returns -100.
	/// </summary>
	int				m_RankState = -100;

	/// <summary>
	/// Routes every button that is present to OnClickBtn, which tells them apart by comparing the
	/// sender.
	/// </summary>
	void Awake()
	{
		if( m_GameSelectBtn != null )
		{
			UIEventListener.Get(m_GameSelectBtn).onClick = OnClickBtn;
		}

		if( m_EquipBtn != null )
		{
			UIEventListener.Get(m_EquipBtn).onClick = OnClickBtn;
		}

		if( m_GiftBoxBtn != null )
		{
			UIEventListener.Get(m_GiftBoxBtn).onClick = OnClickBtn;
		}

		if( m_ShopBtn != null)
		{
			UIEventListener.Get(m_ShopBtn).onClick = OnClickBtn;
		}
			
		if( m_RankBtn != null)
		{
			UIEventListener.Get(m_RankBtn).onClick = OnClickBtn;
		}

		OnEquipNewCount(true);

		if( m_Tutorial != null )
		{
			m_Tutorial.SetActive( false );
		}

		
		MiniGolfNetwork.Instance.OnFriendInfoAck += OnFriendInfoCallBack;
		MiniGolfNetwork.Instance.OnNotifyFriendGiftInfo += OnNotifyFriendGiftInfo;
		// These anonymous handlers recompute the badge after gifts or invites are sent and after
		// gifts are opened.
		PrefabManager.Instance.panelGiftBox.uiSendRequest.OnSendGiftAndInviteCallBack += delegate {
			SetGiftBoxBadge();
		};
		PrefabManager.Instance.panelGiftBox.uiInBox.EnoughGiftInbox.OnOpenGiftAndSendCallBack += delegate {
			SetGiftBoxBadge();
		};
	}

	protected override void OnIn( bool isFirstCall) {
		if(isFirstCall)	{
			// The curation notice starts hidden only on the first call; later calls leave it for
			// the coroutine to set.
			OnCurationNewNoti( false );
		}

		SetRankInfo();

		// Switches back to the Main tab when another tab is open; it does nothing if Main is
		// already current.
		OnBackButton();

		TutorialCheck();


		SetGiftBoxBadge();

		// A new coroutine is started on each OnIn call.
		StartCoroutine( StatCurationTime() );
	}

	IEnumerator StatCurationTime()
	{
		// Waits until the shop reports a nonzero refresh tick before checking any times.
		while(ShopManager.Instance.GetCurationRefreshTick() == 0)
		{
			yield return null;
		}

		long savetick = 0;
		while( true )
		{
			// Fires once for each distinct tick. For example, tick T fires when server time
			// reaches T and savetick becomes T, so nothing fires again until the shop reports a
			// different tick that has also passed.
			if( ShopManager.Instance.GetCurationRefreshTick() <= MiniGolfNetwork.Instance.ServerTime.Ticks && savetick != ShopManager.Instance.GetCurationRefreshTick() ) {
				savetick = ShopManager.Instance.GetCurationRefreshTick();

				// 現在商店がOpenされているかどうか？
				if( !PrefabManager.Instance.panelShop._activeSelf )
				{
					OnCurationNewNoti( true );
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// When logged in, the count is the friends whose send cooldown has ended, capped at
	/// GiftBoxSize, plus the inbox count. For example, 5 requests with 2 still cooling down leave
	/// 3, a cap of 2 gives 2, and one inbox gift makes the badge read 3.
	/// </summary>
	void SetGiftBoxBadge()
	{
		if( FacebookManager.Instance.IsLoggedIn )
		{
			// Copying into a new list lets entries be removed without changing the manager's list.
			List<CFriendInfo> templist = new List<CFriendInfo>();
			templist.AddRange( GiftBoxManager.Instance.GetSendRequest );
			for( int i = 0; i < templist.Count; i++ ) {
				DateTime time = new DateTime(templist[i].i64LastGiftSendTimeTick);
				int successtime = DataManager.Instance.GetCommonConfig<int>("GiftSendInterval");
				// A friend is still cooling down while the last send time plus GiftSendInterval
				// hours is later than server time; such friends are dropped.
				if( time.AddHours(successtime) > MiniGolfNetwork.Instance.ServerTime )
				{
					templist.RemoveAt(i);
					// Stepping back keeps the loop from skipping the element that moved into the
					// removed slot.
					i--;
				}
			}

			int giftboxsize = DataManager.Instance.GetCommonConfig<int>("GiftBoxSize");
			int requestCount = templist.Count;
			if( requestCount > giftboxsize ) {
				requestCount = giftboxsize;
			}

			requestCount += GiftBoxManager.Instance.InBoxCount;


			if( requestCount > 0)
			{
				m_GiftSendRequest.SetActive(true);
			}
			else
			{
				m_GiftSendRequest.SetActive(false);
			}
			m_ChestReward.SetActive(false);

			m_labelGiftSendRequest.text = requestCount.ToString();
		}
		else
		{
			// When not logged in, the chest badge shows until IsFacebookChestBadge reads true.
			if( !MiniGolfAccountManager.Instance.IsFacebookChestBadge )
			{
				m_ChestReward.SetActive(true);
			}
			else
			{
				m_ChestReward.SetActive(false);
			}
			m_GiftSendRequest.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the hint only while IsTutorialEquip reads true and Main is the current tab. This
	/// method never hides the hint; the callers do that.
	/// </summary>
	public void TutorialCheck()
	{
		if(MiniGolfAccountManager.Instance.IsTutorialEquip)
		{
			if( m_bottomType == BottomType.Main )
			{
				if(m_Tutorial != null)
				{
					m_Tutorial.SetActive( true);
				}
			}
		}
	}

	/// <summary>
	/// Passes the out clip's name and a time of 0 to UIUtility.InitAnimation, and does nothing if
	/// either reference is missing.
	/// </summary>
	public void OnInitMatchingAnimation()
	{
		if( m_MatchingAni != null && m_MatchingOutAniClip != null ) {
			UIUtility.InitAnimation(m_MatchingAni, m_MatchingOutAniClip.name, 0.0f);
		}
	}
	
	/// <summary>
	/// A value of 1 shows the up arrow and plays its clip, and -1 does the same for the down arrow.
	/// Any other value stops the animation and hides both arrows.
	/// </summary>
	public void SetRankInfo()
	{
		int ranking = RankManager.Instance.GetRankChange();
		// Skipping an unchanged value keeps each OnIn from restarting the arrow animation.
		if( ranking == m_RankState )
			return;
		
		m_RankState = ranking;
		
		if( ranking == 1 )
		{
			if( m_RankUp != null )
			{
				m_RankUp.SetActive( true );
			}
			
			if( m_RankDown != null )
			{
				m_RankDown.SetActive( false );
			}
			
			if( m_RankArrowAni != null && m_RankUpAniClip != null )
			{
				m_RankArrowAni.Play( m_RankUpAniClip.name );
			}
		}
		else if( ranking == -1 )
		{
			if( m_RankUp != null )
			{
				m_RankUp.SetActive( false );
			}
			
			if( m_RankDown != null )
			{
				m_RankDown.SetActive( true );
			}
			
			if( m_RankArrowAni != null && m_RankDownAniClip != null )
			{
				m_RankArrowAni.Play( m_RankDownAniClip.name );
			}
		}
		else
		{
			if( m_RankArrowAni != null )
			{
				m_RankArrowAni.Stop();
			}
			
			if( m_RankUp != null )
			{
				m_RankUp.SetActive( false );
			}
			
			if( m_RankDown != null )
			{
				m_RankDown.SetActive( false );
			}
		}
	}

	public override void OnBackButton()
	{
		if( m_bottomType != BottomType.Main )
		{
			// The stage select is reactivated before ClosePopup runs; because the current tab
			// isn't Main here, ClosePopup won't deactivate it again.
			PrefabManager.Instance.panelMiniGolfMainStageSelect.SetActive( true );
			ClosePopup( BottomType.None );

			m_GameSelectUIToggle[0].Set(true,true );

			m_bottomType = BottomType.Main;

			m_HomeBtnAni.Play(m_BtnAniClip.name);

			

		}
	}

	public void OnShopPopupOpen()
	{
		// If the shop is already open, the shop is only told to reopen its content. Unlike the
		// shop button, this path neither clears the curation notice nor sets the shop open type.
		if( !PrefabManager.Instance.panelShop._activeSelf ) {
			UIPopupPanelManager.Play(PrefabManager.Instance.panelShop );
			ClosePopup( BottomType.None );
			m_bottomType = BottomType.Shop;
			m_GameSelectUIToggle[3].Set(true, true);
			m_ShopBtnAni.Play(m_BtnAniClip.name);
		}
		else {
			PrefabManager.Instance.panelShop.OnShopOpen();
		}
	}
	
	/// <summary>
	/// Each branch ignores a click on the tab that is already current.
	/// </summary>
	void OnClickBtn( GameObject go )
	{
		if( go == m_GameSelectBtn)
		{
			if( m_bottomType != BottomType.Main )
			{
				PrefabManager.Instance.panelMiniGolfMainStageSelect.SetActive( true );
				// Passing Main makes ClosePopup also call OnResetUI(false) on the stage select.
				ClosePopup( BottomType.Main );
				m_bottomType = BottomType.Main;
				
				m_HomeBtnAni.Play(m_BtnAniClip.name);

				TutorialCheck();
			}
		}
		else if( go == m_EquipBtn ) {
			if( m_bottomType != BottomType.Equip ) {

				if(m_Tutorial != null )
				{
					m_Tutorial.SetActive(false);
				}
				// Opening equipment once marks the tutorial done (true stores the done flag), so
				// TutorialCheck no longer shows the hint when returning to Main.
				MiniGolfAccountManager.Instance.IsTutorialEquip = true;
				
				UIPopupPanelManager.Play( PrefabManager.Instance.panelMiniGolfMainEquip );
				ClosePopup( BottomType.None );
				
				m_EquipBtnAni.Play(m_BtnAniClip.name);

				m_bottomType = BottomType.Equip;
				
				// Clears the stored unlock count and hides the equip count badge.
				OnEquipNewCount( false );
			}
		}
		else if( go == m_GiftBoxBtn ) {
			if( m_bottomType != BottomType.GiftBox ) {
				if(m_Tutorial != null )
				{
					m_Tutorial.SetActive(false);
				}

				UIPopupPanelManager.Play( PrefabManager.Instance.panelGiftBox );
				ClosePopup( BottomType.None );
				
				m_bottomType = BottomType.GiftBox;
				
				m_GiftBoxBtnAni.Play(m_BtnAniClip.name);
			}
		}
		else if( go == m_ShopBtn ) {
			if( m_bottomType != BottomType.Shop ) {
				if(m_Tutorial != null )
				{
					m_Tutorial.SetActive(false);
				}		

				OnCurationNewNoti( false );
				// The curation notice is cleared and the open type is reset before the shop panel
				// plays.
				ShopManager.Instance.SetShopOpenType( EShopSectionType.None );
				UIPopupPanelManager.Play( PrefabManager.Instance.panelShop );
				ClosePopup( BottomType.None );
				
				m_bottomType = BottomType.Shop;
				
				m_ShopBtnAni.Play(m_BtnAniClip.name);
			}
		}
		else if( go == m_RankBtn ) {
			if( m_bottomType != BottomType.Rank ) {
				if(m_Tutorial != null )
				{
					m_Tutorial.SetActive(false);
				}
				byte divisionlevel = RankManager.Instance.GetMyDivisionInfo();

				// The current arrow is hidden even when ranking turns out to be unavailable.
				// m_RankState is left unchanged, so SetRankInfo won't show the arrow again until
				// the rank change value differs.
				if(m_RankState == 1)
				{
					if( m_RankUp != null )
					{
						m_RankUp.SetActive( false );
					}
				}
				else if(m_RankState == -1)
				{
					if( m_RankDown != null )
					{
						m_RankDown.SetActive( false );
					}
				}

				// A division level of 0 blocks the rank panel.
				if( divisionlevel != 0 )
				{
					UIPopupPanelManager.Play( PrefabManager.Instance.panelRank );
					ClosePopup( BottomType.None );
					
					m_bottomType = BottomType.Rank;
					
					m_RankBtnAni.Play(m_BtnAniClip.name);
				}
				else
				{
					UIPopupPanelManager.Instance.SetNoticePopup("RankingNotAvailable", NoticeType.ErrorCode, NoticeButtonType.Ok, null, null);
					// Moves the toggle back to the current tab. For example, Equip (2) selects
					// index 1.
					m_GameSelectUIToggle[(int)m_bottomType-1].Set(true, true);
				}
			}
		}
	}

	/// <summary>
	/// With true, the badge shows the unlock count stored under the player's ID plus the upgrade
	/// count; 2 unlocks and 1 upgrade show "3", and a total of 0 hides the badge. With false, only
	/// the stored unlock count is reset to 0.
	/// </summary>
	public void OnEquipNewCount( bool isOn )
	{
		if( isOn )
		{
			int ballupgradecount = EquipManager.Instance.GetUpgradeCheck();
			int newunlockcount = PlayerPrefs.GetInt( string.Format("{0}NewUnlock", MiniGolfAccountManager.Instance.PID) );
			int totalcount = newunlockcount + ballupgradecount;
			if( totalcount > 0 ) {
				m_CountLabel.text = totalcount.ToString();
				m_CountObject.SetActive( true );
			}
			else {
				m_CountObject.SetActive( false );
			}

		}
		else
		{
			PlayerPrefs.SetInt(string.Format("{0}NewUnlock", MiniGolfAccountManager.Instance.PID), 0);
			m_CountObject.SetActive( false );
		}

	}

	public void OnCurationNewNoti( bool isActive )
	{
		// Calls SetActive only when the state would actually change.
		if( UICurationNoti != null && UICurationNoti.activeSelf != isActive)
		{
			UICurationNoti.SetActive( isActive );
		}
	}

	/// <summary>
	/// Closes the panel that belongs to m_bottomType, so callers must run it before they assign the
	/// new tab. The type argument only matters when it is Main, in which case the stage select UI
	/// is also reset.
	/// </summary>
	void ClosePopup( BottomType type = BottomType.None )
	{
		switch( m_bottomType ) {
		case BottomType.Main:	PrefabManager.Instance.panelMiniGolfMainStageSelect.SetActive( false );	break;
		case BottomType.Equip: 	PrefabManager.Instance.panelMiniGolfMainEquip.OutNow();						break;
		case BottomType.GiftBox:PrefabManager.Instance.panelGiftBox.OutNow();								break;
		case BottomType.Shop:	PrefabManager.Instance.panelShop.OutNow();									break;
		case BottomType.Rank:	PrefabManager.Instance.panelRank.OutNow();									break;
		}

		if( type == BottomType.Main ) {
			PrefabManager.Instance.panelMiniGolfMainStageSelect.OnResetUI( false );
		}

	}

	/// <summary>
	/// Plays the in clip or the out clip according to the flag, skipping any reference that is
	/// missing.
	/// </summary>
	public void OnMatchingAnimation(bool _isIn)
	{
		if( m_MatchingAni != null)
		{
			if( _isIn)
			{
				if( m_MatchingInAniClip != null )
				{
					m_MatchingAni.Play( m_MatchingInAniClip.name );
				}
			}
			else
			{
				if( m_MatchingOutAniClip != null )
				{
					m_MatchingAni.Play( m_MatchingOutAniClip.name );
				}
			}
		}
	}

	/// <summary>
	/// Both network callbacks do nothing but recompute the gift badge.
	/// </summary>
	void OnFriendInfoCallBack()
	{
		SetGiftBoxBadge();
	}

	void OnNotifyFriendGiftInfo()
	{
		SetGiftBoxBadge();
	}
}
