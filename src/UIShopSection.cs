/*
 * Builds one shop section and keeps it current. SetSection branches on section type. Special and
 * unlock-offer sections fill one offer panel and buy button from a single product, and curation
 * sections fill a row of equipment slots. Any other type keeps one instantiated item cell per
 * product ID, adding, refreshing or destroying cells as products become available or not. Each
 * branch can restart one shared countdown coroutine, which shows the time left and, once it runs
 * out, resyncs the shop and reopens the shop panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static CommonDefine;
using UnityEngine;

public class UIShopSection : MonoBehaviourObject {
	public UnlockOfferUI m_OfferUI;
	public UILabel m_SectionName;
	public Transform m_TrParent;
	public Transform m_TrBaseItem;
	public UIGrid m_Grid;
	public UILabel m_SectionTime;
	/// <summary>
	/// Product cells keyed by product ID, so repeated SetSection calls update cells in place rather
	/// than creating duplicates.
	/// </summary>
	public Dictionary<int,UISectionItemProperty> m_dicItem;
	public UISprite m_SectionFrame;
	public UISprite m_SectionBack;
	public UISprite m_Badge;
	public Transform m_TrTopBlack;
	public GameObject m_buyBtn;

	private bool m_isBuy = true;
	/// <summary>
	/// Set once curation slots exist; later SetCuration calls reuse m_listCuration by index instead
	/// of instantiating new cells.
	/// </summary>
	private bool m_isCuration;

	private List<UISectionItemProperty> m_listCuration;

	/// <summary>
	/// The product bought by the section's own buy buttons; SetSpecial sets it to the first
	/// product, and SetUnlockOffer sets it through ref.
	/// </summary>
	private ReferenceTable.CRefShopProduct m_Productinfon;

	private int m_FrameHeight;
	private int m_BackHeight;
	
	private IEnumerator m_SectionTimeCoroutine;

	void Awake()
	{
		if(m_OfferUI.m_BuyBtn != null)
		{
			UIEventListener.Get(m_OfferUI.m_BuyBtn).onClick = OnClickFunction;
		}

		if(m_buyBtn != null)
		{
			UIEventListener.Get(m_buyBtn).onClick = OnClickFunction;
		}

		// The prefab heights are kept as a base, so SetSection adds rows to the original size
		// instead of growing the frame on each call.
		if(m_SectionFrame != null)
		{
			m_FrameHeight = m_SectionFrame.height;
		}
		if(m_SectionBack != null)
		{
			m_BackHeight = m_SectionBack.height;
		}
	}

	public void SetSection(ReferenceTable.CRefShopSection _SectionInfo, List<ReferenceTable.CRefShopProduct> productinfo)
	{
		if(_SectionInfo == null)
		{
			return;
		}
		
		if(m_SectionName != null)
		{
			m_SectionName.text = _SectionInfo.SectionName;
		}

		EShopSectionType nSectionType = (EShopSectionType)_SectionInfo.SectionType;
		if(nSectionType == EShopSectionType.Special)
		{
			SetSpecial(_SectionInfo);
		}
		else if(nSectionType == EShopSectionType.UnlockOffer)
		{
			SetOffer(_SectionInfo);
		}
		else if(nSectionType == EShopSectionType.Curation)
		{
			SetCuration(_SectionInfo);
		}
		else
		{
			if(m_TrParent == null || m_TrBaseItem == null)
			{
				return;
			}
			
			if(m_dicItem == null)
			{
				m_dicItem = new Dictionary<int, UISectionItemProperty>();
			}

			if(productinfo == null)
			{
				return;
			}

			// A nonzero SalesType starts a countdown to SalesEnd and replaces any countdown
			// already running; otherwise the timer label is hidden.
			if(_SectionInfo.SalesType != 0)
			{
				if(m_SectionTimeCoroutine != null)
				{
					StopCoroutine(m_SectionTimeCoroutine);
					m_SectionTimeCoroutine = null;
				}
				
				m_SectionTimeCoroutine = SectionEndTime(_SectionInfo.SalesEnd);
				StartCoroutine(m_SectionTimeCoroutine);
			}
			else
			{
				if(m_SectionTime != null)
				{
					m_SectionTime.gameObject.SetActive(false);
				}
			}

			for(int i = 0 ; i < productinfo.Count ; i++)
			{
				bool isActive = true;
				// A product is shown only if it passes, in order, the sales-window check, the
				// duplicate-purchase check and the client-version check; each later check runs
				// only while the earlier ones pass.
				isActive = ShopManager.Instance.ShopTimeCheck(productinfo[i].SalesType, productinfo[i].SalesStart, productinfo[i].SalesEnd);

				if(isActive)
				{
					isActive = ShopManager.Instance.IsDuplicationBuy(productinfo[i].ID);
				}
				if(isActive)
				{
					isActive = ShopManager.Instance.IsClientVersen(productinfo[i]);
				}

				// A new, available product gets a cell; a present product that is no longer
				// available has its cell destroyed and its key dropped; otherwise the existing
				// cell is initialised again.
				if(!m_dicItem.ContainsKey(productinfo[i].ID))
				{
					if(!isActive)
					{
						continue;
					}

					Transform tr = Instantiate(m_TrBaseItem, m_TrParent) as Transform;

					UISectionItemProperty item = tr.GetComponent<UISectionItemProperty>();

					if(item != null)
					{
						// UISectionItemProperty parses this two-digit ViewOrder name to pick its
						// chest effect.
						tr.gameObject.name = string.Format("{0:00}",productinfo[i].ViewOrder);
						tr.gameObject.SetActive(true);
						item.InitItem(productinfo[i]);
						m_dicItem.Add(productinfo[i].ID, item);
					}
				}
				else
				{
					if(!isActive)
					{
						Destroy(m_dicItem[productinfo[i].ID].gameObject);
						m_dicItem.Remove(productinfo[i].ID);
						continue;
					}
					m_dicItem[productinfo[i].ID].InitItem(productinfo[i]);	
				}
			}

			if(m_Grid != null)
			{
				// Rows beyond the first stretch the frame and background; for example, 7 products
				// with maxPerLine 3 give ceil(7/3) = 3 rows, so 2 cell heights are added.
				int nCount = (int)Math.Ceiling(((float)productinfo.Count / (float)m_Grid.maxPerLine));
				nCount--;

				if(m_SectionFrame != null)
				{
					m_SectionFrame.height = m_FrameHeight + (int)m_Grid.cellHeight * nCount;
				}
				if(m_SectionBack != null)
				{
					m_SectionBack.height = m_BackHeight + (int)m_Grid.cellHeight * nCount;
				}
			}
		}

		if(m_Grid != null)
		{
			m_Grid.enabled = true;
		}
	}
	
	void OnCallbackDownload(WWWManager.WWWObject data)
	{
		if(WWWManager.IsSuccessWWWObject(data))
		{
			m_OfferUI.m_Image.mainTexture = data.www.texture;
		}
	}

	IEnumerator SectionEndTime(DateTime _datetime)
	{
		// A null label, or a DateTime with zero ticks such as the default value, runs no
		// countdown.
		if(m_SectionTime == null || _datetime.Ticks == 0)
		{
			yield break;
		}
		
		m_SectionTime.gameObject.SetActive(true);

		while(true)
		{
			TimeSpan _span = (_datetime - MiniGolfNetwork.Instance.ServerTime);
			
			// The label shows the two largest units: 1 day 3 hours as "1d 3h", 2 hours 5 minutes
			// as "2h 5m", and otherwise minutes and seconds.
			if(_span.Days > 0)
			{
				m_SectionTime.text = string.Format("{0}d {1}h",_span.Days,_span.Hours);
			}
			else if(_span.Hours > 0)
			{
				m_SectionTime.text = string.Format("{0}h {1}m",_span.Hours,_span.Minutes);
			}
			else
			{
				m_SectionTime.text = string.Format("{0}m {1}s",_span.Minutes,_span.Seconds);
			}
			
			// Once the end time passes, the shop is resynced, the shop panel is reopened and the
			// coroutine ends; until then the label refreshes every frame.
			if(_span.Ticks <= 0)
			{
				m_SectionTime.text = string.Format("0h 0m");
				ShopManager.Instance.OnShopSync();
				PrefabManager.Instance.panelShop.OnShopOpen();
				yield break;
			}
			
			yield return null;
		}
	}

	void OnClickFunction(GameObject go)
	{
		// Both the offer button and the plain buy button buy m_Productinfon, with real money when
		// IAP is positive and with in-game currency otherwise.
		if(m_OfferUI.m_BuyBtn == go || m_buyBtn == go)
		{
			if(m_Productinfon != null)
			{
				if(m_Productinfon.IAP > 0)
				{
					// 돈으로 사고 팔기
					ShopManager.Instance.BuyProductCheck(m_Productinfon);
				}
				else
				{
					// 재화가지고 사고팔기
					ShopManager.Instance.OnBuyPopup(m_Productinfon);
				}
			}
		}
	}

	void SetSpecial(ReferenceTable.CRefShopSection _SectionInfo)
	{
		var aryProductinfo = DataManager.Instance.GetProductList(_SectionInfo.SectionID);

		// Only the first product of the section drives the special panel; a null or empty list
		// leaves the panel and the timer unchanged.
		if(aryProductinfo != null && aryProductinfo.Count > 0)
		{
			m_Productinfon = aryProductinfo[0];

			ShopManager.Instance.ShopitemTag(m_Badge, (ShopTagType)aryProductinfo[0].TagType);

			if(m_SectionTimeCoroutine != null)
			{
				StopCoroutine(m_SectionTimeCoroutine);
				m_SectionTimeCoroutine = null;
			}

			m_SectionTimeCoroutine = SectionEndTime(_SectionInfo.SalesEnd);
			StartCoroutine(m_SectionTimeCoroutine);

			if(m_OfferUI.m_ChestName != null)
			{
				m_OfferUI.m_ChestName.text = aryProductinfo[0].ItemName;
			}

			if(m_OfferUI.m_BonuValue != null)
			{
				if(string.Compare("-1", aryProductinfo[0].DiscountRate) == 0)
				{
					m_OfferUI.m_BonuValue.gameObject.SetActive(false);
				}
				else
				{
					m_OfferUI.m_BonuValue.gameObject.SetActive(true);
					m_OfferUI.m_BonuValue.text = aryProductinfo[0].DiscountRate;
				}
			}

			if(m_OfferUI.m_Price != null)
			{
				m_OfferUI.m_Price.text = ShopManager.Instance.GetPriceString(aryProductinfo[0].IAP, aryProductinfo[0].PriceCash, aryProductinfo[0].ProductID);
			}

			WWWManager.Instance.LoadWWWAsync(aryProductinfo[0].ImageURL, OnCallbackDownload );
		}
	}

	void SetOffer(ReferenceTable.CRefShopSection _SectionInfo)
	{
		m_isBuy = true;

		if(m_SectionTimeCoroutine != null)
		{
			StopCoroutine(m_SectionTimeCoroutine);
			m_SectionTimeCoroutine = null;
		}

		// SetUnlockOffer fills the offer panel, sets m_Productinfon through ref, and returns the
		// end time used for the countdown.
		m_SectionTimeCoroutine = SectionEndTime(ShopManager.Instance.SetUnlockOffer(m_OfferUI, ref m_Productinfon));
		StartCoroutine(m_SectionTimeCoroutine);

		if(m_Productinfon != null)
		{
			WWWManager.Instance.LoadWWWAsync(m_Productinfon.ImageURL, OnCallbackDownload );
		}
	}

	void SetCuration(ReferenceTable.CRefShopSection _SectionInfo)
	{
		if(m_TrParent == null || m_TrBaseItem == null)
		{
			return;
		}

		ShopManager.Instance.SetCurationSectionID(_SectionInfo.SectionID);

		List<CShopCurationInfo> CurationInfo = ShopManager.Instance.GetCurationInfo();

		if(m_SectionTimeCoroutine != null)
		{
			StopCoroutine(m_SectionTimeCoroutine);
			m_SectionTimeCoroutine = null;
		}

		// The countdown runs to the curation refresh time, which ShopManager gives in ticks.
		m_SectionTimeCoroutine = SectionEndTime(new DateTime(ShopManager.Instance.GetCurationRefreshTick()));
		StartCoroutine(m_SectionTimeCoroutine);
	
		if(CurationInfo.Count > 0)
		{
			if(m_listCuration == null)
			{
				m_listCuration = new List<UISectionItemProperty>();
			}

			Transform tr = null;
			UISectionItemProperty item = null;

			for(int i = 0 ; i < CurationInfo.Count ; i++)
			{
				if(!m_isCuration)
				{
					tr = Instantiate(m_TrBaseItem, m_TrParent) as Transform;
					
					item = tr.GetComponent<UISectionItemProperty>();
					
					if(item != null)
					{
						tr.gameObject.name = string.Format("{0:00}",i);

						// An i32RefEquipID of -1 marks an empty entry, shown as an empty slot.
						if(CurationInfo[i].i32RefEquipID != -1)
						{
							item.InitEquipItem(CurationInfo[i]);
						}
						else
						{
							item.InitEquipItem(null,true);
						}

						tr.gameObject.SetActive(true);
						m_listCuration.Add(item);
					}
				}
				else
				{
					if(CurationInfo[i].i32RefEquipID != -1)
					{
						// Reuse by index needs m_listCuration to hold at least as many cells as
						// CurationInfo has entries.
						m_listCuration[i].InitEquipItem(CurationInfo[i]);
					}
					else
					{
						m_listCuration[i].InitEquipItem(null,true);
					}
				}
			}
			// Pads the row with empty slots up to maxPerLine; for example, 2 entries with
			// maxPerLine 4 add slots named "02" and "03".
			if(m_Grid != null && m_listCuration.Count < m_Grid.maxPerLine)
			{
				// 빈 슬롯 추가
				for(int i = m_listCuration.Count ; i < m_Grid.maxPerLine ; i++)
				{
					tr = Instantiate(m_TrBaseItem, m_TrParent) as Transform;
					tr.gameObject.SetActive(true);
					item = tr.GetComponent<UISectionItemProperty>();
					if(item != null)
					{
						item.InitEquipItem(null,true);
						m_listCuration.Add(item);
						tr.gameObject.name = string.Format("{0:00}",i);
					}
				}
			}
			// This is set only when CurationInfo had entries, so after an empty list the next call
			// still creates the cells.
			m_isCuration = true;
		}
	}
}
