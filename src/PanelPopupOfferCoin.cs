/*
 * Shows a coin offer popup for the current Stake3Offer shop offer, tied to a stage by the offer's
 * ID. Each time the panel comes in, SetCoinOffer looks up the offer, its stage data and its
 * product in DataManager and fills the labels. It also starts asynchronous loads whose callbacks
 * set the stage emblem and the item icon. The close and buy buttons share one click handler.
 * Buying looks the offer up again at click time, sends the purchase and closes the panel.
 */
using UnityEngine;
using ReferenceTable;
using System;

public class PanelPopupOfferCoin : UIPopupPanel
{
	public GameObject m_CloseBtn;
	public GameObject m_BuyBtn;

	public UILabel m_OfferTime;
	public UILabel m_OfferInfo;
	public UILabel m_CoinCount;
	public UILabel m_DicountPrice;
	public UILabel m_Price;
	public UILabel m_StageNum;
	public UILabel m_BonusValue;

	public UITexture m_Image;
	public UITexture m_StageEmblem;

	/// <summary>
	/// Both buttons route to OnClickFunction, which tells them apart by comparing the clicked
	/// object.
	/// </summary>
	private void Awake()
	{
		if (m_CloseBtn != null)
			UIEventListener.Get (m_CloseBtn).onClick = OnClickFunction;

		if (m_BuyBtn != null)
			UIEventListener.Get (m_BuyBtn).onClick = OnClickFunction;
	}

	#region Override Methods

	protected override void OnIn(bool isFirstCall)
	{
		base.OnIn (isFirstCall);

		SetCoinOffer ();
	}

	protected override void OnOut()
	{
		base.OnOut ();
	}

	#endregion

	private void SetCoinOffer()
	{
		// With no Stake3Offer the popup closes at once. Otherwise each lookup that returns null
		// just skips the widgets that depend on it.
		CShopOfferInfo offer = ShopManager.Instance.GetOffer (EShopSectionType.Stake3Offer);

		if (offer != null) 
		{
			if (m_OfferInfo != null)
				m_OfferInfo.text = string.Format ("Get 3X Entry Fees for [ecde03]Stage {0}[-]", offer.i32ID);

			if (m_StageNum != null)
				m_StageNum.text = string.Format ("Stage {0}", offer.i32ID);

			ReferenceTable.CRefStage stageInfo = DataManager.Instance.GetGolfStageData (offer.i32ID, true);
			if (stageInfo != null)
			{
				ResourceManager.AssetBundleLoad (ResourceManager.GetStageEmblemFullName (stageInfo.EmblemAssetID, false), CommonDefine.AssetBundleObjectTypes.StageEmblemSmall, OnCompleteTexture);
			}
			
			CRefShopStake3Offer refStake3Offer = DataManager.Instance.GetCoinOfferInfo (offer.i32ID);
			if (refStake3Offer != null)
			{
				if (m_DicountPrice != null)
					m_DicountPrice.text = refStake3Offer.PriceBeforeSale.ToString("n0");

				ReferenceTable.CRefShopProduct product = DataManager.Instance.GetProduct (refStake3Offer.ProductID);
				if(product != null)
				{
					// Closes the popup when the product fails the client version check or the
					// duplicate-buy check; the widgets below are still filled in afterwards.
					if(!ShopManager.Instance.IsClientVersen(product) || !ShopManager.Instance.IsDuplicationBuy(product.ID))
					{
						OutNow();
					}
					
					if (m_Price != null)
						m_Price.text = ShopManager.Instance.GetPriceString(product.IAP, product.PriceCash, product.ProductID);
					
					if(m_BonusValue != null)
					{
						// A DiscountRate of exactly "-1" hides the bonus label; any other string,
						// such as "30%", is shown as is.
						if(string.Compare("-1",product.DiscountRate) == 0)
							m_BonusValue.gameObject.SetActive(false);
						else
						{
							m_BonusValue.gameObject.SetActive(true);
							m_BonusValue.text = product.DiscountRate;
						}
					}
					
					if (m_CoinCount != null)
						m_CoinCount.text = product.ItemAmount.ToString("n0");
					
					GetTexture((EItemType)product.ItemType, product.AssetID);
				}					
			}
		}
		else
		{
			OutNow();
		}
	}

	/// <summary>
	/// Only the Coin and Cash item types start an icon load; for any other type m_Image keeps its
	/// current texture.
	/// </summary>
	private void GetTexture(EItemType _type, string name)
	{
		switch (_type)
		{
		case EItemType.Coin:
			ResourceManager.AssetBundleLoad (name, CommonDefine.AssetBundleObjectTypes.Coin, OnCompleteIconTexture);
			break;
		case EItemType.Cash:
			ResourceManager.AssetBundleLoad (name, CommonDefine.AssetBundleObjectTypes.Cash, OnCompleteIconTexture);
			break;
		}
	}
	
	private void OnCompleteIconTexture(bool is_default, string name, UnityEngine.Object obj)
	{
		if (obj != null && m_Image != null)
			m_Image.mainTexture = obj as Texture;
	}
	
	private void OnCompleteTexture(bool is_default, string name, UnityEngine.Object obj)
	{
		if (obj != null && m_StageEmblem != null)
			m_StageEmblem.mainTexture = obj as Texture;
	}

	#region Button Callback
	
	private void OnClickFunction(GameObject go)
	{
		if (m_BuyBtn == go)
		{
			// The offer chain is resolved again here instead of being cached. The panel closes
			// only when the product is found, so a failed lookup leaves the popup open.
			CShopOfferInfo offer = ShopManager.Instance.GetOffer (EShopSectionType.Stake3Offer);
			
			if (offer != null) 
			{
				CRefShopStake3Offer refStake3Offer = DataManager.Instance.GetCoinOfferInfo (offer.i32ID);	
				if(refStake3Offer != null)
				{
					ReferenceTable.CRefShopProduct product = DataManager.Instance.GetProduct (refStake3Offer.ProductID);
					if(product != null)
					{
						ShopManager.Instance.SendBuyProdudct(product);
						OutNow();
					}
				}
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
