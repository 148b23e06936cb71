/*
 * Shows a time-limited unlock offer whose widgets and product are filled in by
 * ShopManager.SetUnlockOffer, which also returns the offer's end time. SetOfferUI runs on every
 * OnIn and starts a per-frame countdown against the server clock. It also downloads the offer
 * image by URL and sets the title from the product's shop section. The buy button either starts an
 * in-app purchase check or opens a buy popup, then closes the panel.
 */
using System;
using UnityEngine;
using System.Collections;
using ReferenceTable;

public class PanelPopupOfferUnlock : UIPopupPanel
{
	public GameObject m_CloseBtn;
	public UnlockOfferUI m_OfferUI;
	public UILabel m_OfferTitleText;

	private CRefShopProduct m_Productinfon;
	private bool m_isBuy = true;

	private void Awake()
	{
		if (m_CloseBtn != null)
			UIEventListener.Get (m_CloseBtn).onClick = OnClickFunction;
		
		if (m_OfferUI.m_BuyBtn != null)
			UIEventListener.Get (m_OfferUI.m_BuyBtn).onClick = OnClickFunction;
	}

	#region Override Methods
	
	protected override void OnIn(bool isFirstCall)
	{
		base.OnIn (isFirstCall);

		SetOfferUI ();
	}

	public void SetOfferUI()
	{
		m_isBuy = true;
		// SetUnlockOffer writes the product into m_Productinfon through ref before the null check
		// below, and its returned end time drives EndTime.
		StartCoroutine (EndTime (ShopManager.Instance.SetUnlockOffer (m_OfferUI, ref m_Productinfon)));
		
		if (m_Productinfon != null) 
		{
			WWWManager.Instance.LoadWWWAsync (m_Productinfon.ImageURL, OnCallbackDownload);
			
			ReferenceTable.CRefShopSection section = DataManager.Instance.GetSectionInfo (m_Productinfon.SectionID);
			if (section != null) 
			{
				if(m_OfferTitleText != null)
					m_OfferTitleText.text = section.SectionName;
				
				if(!ShopManager.Instance.IsClientVersen(m_Productinfon) || !ShopManager.Instance.IsDuplicationBuy(m_Productinfon.ID))
				{
					OutNow();
				}
			}
		}
	}

	private void OnCallbackDownload(WWWManager.WWWObject data)
	{
		if (WWWManager.IsSuccessWWWObject (data)) {
			m_OfferUI.m_Image.mainTexture = data.www.texture;
		}
	}

	/// <summary>
	/// Each frame shows the remaining time in its two largest units: 1d 5h 3m shows "1d 5h", and 0d
	/// 0h 4m 20s shows "4m 20s". Once the span's seconds part turns negative, it shows "0h 0m",
	/// clears m_isBuy and stops. Nothing runs if the time label is unassigned.
	/// </summary>
	private IEnumerator EndTime(DateTime _datetime)
	{
		if (m_OfferUI.m_OfferTime != null) {
			while (true) {
				TimeSpan _span = _datetime - MiniGolfNetwork.Instance.ServerTime;
				if (_span.Days > 0)
					m_OfferUI.m_OfferTime.text = string.Format ("{0}d {1}h", _span.Days, _span.Hours);
				else if (_span.Hours > 0)
					m_OfferUI.m_OfferTime.text = string.Format ("{0}h {1}m", _span.Hours, _span.Minutes);
				else
					m_OfferUI.m_OfferTime.text = string.Format ("{0}m {1}s", _span.Minutes, _span.Seconds);

				if (_span.Seconds < 0) {
					m_OfferUI.m_OfferTime.text = string.Format ("{0}h {1}m", 0, 0);
					m_isBuy = false;
					yield break;
				}
				
				yield return null;
			}
		}	
	}

	protected override void OnOut()
	{

	}
	
	#endregion

	#region Button Callback
	
	private void OnClickFunction(GameObject go)
	{
		if (m_OfferUI.m_BuyBtn == go)
		{
			if(m_Productinfon != null)
			{
				// A positive IAP value sends the product through BuyProductCheck; otherwise it
				// goes to OnBuyPopup.
				if(m_Productinfon.IAP > 0)
				{
					ShopManager.Instance.BuyProductCheck(m_Productinfon);
				}
				else
				{
					ShopManager.Instance.OnBuyPopup(m_Productinfon);
				}

				OutNow();
			}
		}
		else if (m_CloseBtn == go)
		{
			OutNow ();
		}
	}
	
	#endregion
	
	#region Event Handler	
	
	public override void OnBackButton ()
	{
		OutNow ();
	}
	
	#endregion
}
