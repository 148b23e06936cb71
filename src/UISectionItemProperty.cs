/*
 * Shows one shop product or one curation equipment slot, and starts its purchase when clicked.
 * InitItem fills the cell from a shop product row and picks the icon, name, amount and price
 * display by item type. InitEquipItem fills the cell from a curation entry and works out the next
 * purchase price or a sold-out state. Each path sets m_isCuration, which later tells Onclick and
 * BuyEquipItem which of the two stored records to buy from. Clicks on the cell or on either buy
 * button end in Onclick, which either opens the equipment popup with BuyEquipItem as its callback
 * or sends the purchase directly.
 */
using UnityEngine;
using static CommonDefine;
using ReferenceTable;
using System;

public class UISectionItemProperty : MonoBehaviourObject {
	public UITexture m_IconTexture;
	public UISprite m_IconSprite;
	public UILabel m_ItemName;
	public UILabel m_ItemCount;
	public UILabel m_BonusLabel;
	public GameObject m_BonusObject;
	public UISprite m_TagIcon;
	public UILabel m_PriceCount;
	public UISprite m_PriceIcon;
	public GameObject m_BuyObject;
	public UIClubEquipInfoProperty m_EquipInfo;
	public GameObject m_BuyMoneyBtn;
	public UILabel m_PriceMoneyCount;
	public GameObject m_SoldOut;
	public GameObject m_EmptySlot;
	public GameObject m_Slot;
	/// <summary>
	/// Chest highlight effects; entry i is switched on only when the cell's object name parses to
	/// i+1.
	/// </summary>
	public GameObject[] m_Effet;

	private CRefShopProduct m_Myinfo;

	/// <summary>
	/// Set by InitEquipItem and read on click; it is null for an empty curation slot.
	/// </summary>
	private CShopCurationInfo m_Curationinfo;
	private bool m_isCuration;
	private bool m_isSoldOut;

	void Awake()
	{
		// The cell itself and both buy buttons share one handler, which tells them apart by the
		// clicked object.
		UIEventListener.Get(_gameObject).onClick = OnClickFunction;
		if(m_BuyObject != null)
		{
			UIEventListener.Get(m_BuyObject).onClick = OnClickFunction;
		}

		if(m_BuyMoneyBtn != null)
		{
			UIEventListener.Get(m_BuyMoneyBtn).onClick = OnClickFunction;
		}
	}

	public void InitItem(CRefShopProduct info)
	{
		if(info == null)
		{
			return;
		}

		m_Myinfo = info;

		// InitPrice reads m_Myinfo, so it must run after the assignment above.
		InitPrice();

		if(m_BonusLabel != null)
		{
			// A discount rate of exactly "-1" hides the bonus object; any other string is shown as
			// the bonus text.
			if(string.Compare("-1", info.DiscountRate) == 0)
			{
				BonusActive(false);
			}
			else
			{
				BonusActive(true);
				m_BonusLabel.text = info.DiscountRate;
			}
		}
		else
		{
			BonusActive(false);
		}

		ShopManager.Instance.ShopitemTag(m_TagIcon, (ShopTagType)info.TagType);

		string strItemName = string.Empty;
		string strItemAmount = string.Empty;

		EItemType nItemType = (EItemType)info.ItemType;

		switch(nItemType)
		{
		case EItemType.Chest:
			if(info.ItemKey > 0)
			{
				CRefTreasureChest chestinfo = DataManager.Instance.GetChestConfig(info.ItemKey);
				if(chestinfo != null)
				{
					GetTexture(nItemType, chestinfo.ChestIconID);

					strItemName = chestinfo.ChestName;
					CRefShopSection nSectioninfo = DataManager.Instance.GetSectionInfo(info.SectionID);

					// A missing section or an ActiveStageID of 0 leaves the amount label blank;
					// for example, ActiveStageID 3 shows "Stage 3".
					if(nSectioninfo == null || nSectioninfo.ActiveStageID == 0)
					{
						strItemAmount = string.Empty;
					}
					else
					{
						strItemAmount = string.Format("Stage {0}",nSectioninfo.ActiveStageID);
					}
				}
				if(m_Effet != null)
				{
					for(int i = 0 ; i < m_Effet.Length ; i++)
					{
						if(m_Effet[i] != null)
						{
							// UIShopSection names each cell after its two-digit ViewOrder, so a
							// cell named "02" parses to 2 and lights m_Effet[1]; the name must
							// parse as an integer or int.Parse throws.
							if(int.Parse(_gameObject.name) == i+1)
							{
								m_Effet[i].SetActive(true);
							}
							else
							{
								m_Effet[i].SetActive(false);
							}
						}
					}
				}
			}
			break;
		case EItemType.Equip:
			if(info.ItemKey > 0)
			{
				ReferenceTable.CRefEquip eqInfo = DataManager.Instance.GetGolfClubData(info.ItemKey);

				if(eqInfo == null)
				{
					return;
				}

				// The player's owned copy of the club is shown when one exists; otherwise the
				// table row is used.
				EquipItemInfo item = EquipManager.Instance.GetMyEquipItem((ClubTypes)(int)eqInfo.EquipType, info.ItemKey);

				if (item != null)
				{
					m_EquipInfo.InitEquipInfo(item);
					m_EquipInfo.OnActiveSelectObj(true, (ClubTypes)item.EquipTableInfo.EquipType);
				}
				else 
				{
					m_EquipInfo.InitEquipInfo(eqInfo);
					m_EquipInfo.OnActiveSelectObj(true, (ClubTypes)eqInfo.EquipType);
				}
			}
			break;
		default:
			// For every other item type, AssetID is both the texture to load and the sprite name,
			// and the amount is shown with digit grouping through "n0".
			GetTexture(nItemType, info.AssetID);

			if(m_IconSprite != null)
			{
				m_IconSprite.spriteName = info.AssetID;
			}

			strItemName = info.ItemName;
			strItemAmount = info.ItemAmount.ToString("n0");
			break;
		}

		if(m_ItemName != null)
		{
			m_ItemName.text = strItemName;
		}

		if(m_ItemCount != null)
		{
			m_ItemCount.text = strItemAmount;
		}

		// Marks the cell as a normal product, so clicks read m_Myinfo.
		m_isCuration = false;
	}

	void InitPrice()
	{
		// A positive IAP value means a real-money product: the money button is shown with its
		// price and the currency buy object is hidden; otherwise the reverse happens.
		if(m_BuyMoneyBtn != null && m_Myinfo.IAP > 0)
		{
			m_BuyMoneyBtn.SetActive(true);

			if(m_PriceMoneyCount != null)
			{
				m_PriceMoneyCount.text = ShopManager.Instance.GetPriceString(m_Myinfo.IAP, m_Myinfo.PriceCash, m_Myinfo.ProductID);
			}

			if(m_BuyObject != null)
			{
				m_BuyObject.SetActive(false);
			}
		}
		else
		{
			if(m_BuyObject != null)
			{
				m_BuyObject.SetActive(true);
			}
			if(m_PriceCount != null)
			{
				m_PriceCount.text = ShopManager.Instance.GetPriceString(m_Myinfo.IAP, m_Myinfo.PriceCash, m_Myinfo.ProductID);
			}

			if(m_BuyMoneyBtn != null)
			{
				m_BuyMoneyBtn.SetActive(false);
			}
		}
	}

	public void InitEquipItem(CShopCurationInfo info, bool isEmpty = false)
	{
		// For an empty slot, the entry is cleared and only the empty-slot object is shown, and
		// that object also makes clicks on the cell itself do nothing.
		if(isEmpty)
		{
			m_Curationinfo = null;

			if(m_Slot != null)
			{
				m_Slot.SetActive(false);
			}
			if(m_EmptySlot != null)
			{
				m_EmptySlot.SetActive(true);
			}

			return;
		}

		m_Curationinfo = info;

		if(info == null || m_EquipInfo == null)
		{
			return;
		}

		if(m_Slot != null)
		{
			m_Slot.SetActive(true);
		}
		if(m_EmptySlot != null)
		{
			m_EmptySlot.SetActive(false);
		}

		ReferenceTable.CRefEquip eqInfo = DataManager.Instance.GetGolfClubData(info.i32RefEquipID);
		if(eqInfo == null)
		{
			return;
		}
		EquipItemInfo item = EquipManager.Instance.GetMyEquipItem((ClubTypes)(int)eqInfo.EquipType, info.i32RefEquipID);

		if(item != null)
		{
			m_EquipInfo.InitEquipInfo(item);
			m_EquipInfo.OnActiveSelectObj(true, (ClubTypes)item.EquipTableInfo.EquipType);
		}
		else
		{
			m_EquipInfo.InitEquipInfo(eqInfo);
			m_EquipInfo.OnActiveSelectObj(true, (ClubTypes)eqInfo.EquipType);
		}

		// The price is looked up for the next purchase (count + 1) at the item's grade; a result
		// of 0 means no further purchase, so the slot is shown as sold out.
		int nPrice = DataManager.Instance.GetCurationPrice(info.i32PurchaseCount+1, info.eEquipGrade);

		if(nPrice == 0)
		{
			if(m_BuyObject != null)
			{
				m_BuyObject.gameObject.SetActive(false);
			}
			if(m_SoldOut != null)
			{
				m_SoldOut.SetActive(true);
			}
			m_isSoldOut = true;
		}
		else
		{
			// The table price passes through SetCurationPrice before display; Onclick repeats the
			// same two steps, so the popup shows the same figure.
			nPrice = ShopManager.Instance.SetCurationPrice(info.i32RefEquipID, nPrice, info.eEquipGrade);

			if(m_BuyObject != null)
			{
				m_BuyObject.gameObject.SetActive(true);
			}
			if(m_PriceCount != null)
			{
				m_PriceCount.gameObject.SetActive(true);
				m_PriceCount.text = nPrice.ToString("n0");
			}
			if(m_SoldOut != null)
			{
				m_SoldOut.SetActive(false);
			}
			m_isSoldOut = false;
		}
		m_isCuration = true;
	}

	void BonusActive(bool isActive)
	{
		if(m_BonusObject != null)
		{
			m_BonusObject.SetActive(isActive);
		}
	}

	/// <summary>
	/// Coin and Cash icons load asynchronously from asset bundles and arrive in
	/// OnCompleteIconTexture; chest icons load at once from Chest/Icon_&lt;name&gt;; equipment is
	/// handed to EquipManager; other types load nothing.
	/// </summary>
	void GetTexture(EItemType _type, string name, byte _itemtype = 0)
	{
		switch(_type)
		{
		case EItemType.Coin:
			ResourceManager.AssetBundleLoad(name, AssetBundleObjectTypes.Coin, OnCompleteIconTexture);
			break;
		case EItemType.Cash:
			ResourceManager.AssetBundleLoad(name, AssetBundleObjectTypes.Cash, OnCompleteIconTexture);
			break;
		case EItemType.Chest:
			m_IconTexture.mainTexture = ResourceManager.Load(string.Format("Chest/Icon_{0}", name), true) as Texture;
			break;
		case EItemType.Equip:
			EquipManager.Instance.GetEquipIconTexture(name,_itemtype, ref m_IconTexture);
			break;
		}
	}

	void OnCompleteIconTexture(bool is_default, string name, UnityEngine.Object obj)
	{
		if(obj != null && m_IconTexture != null)
		{
			m_IconTexture.mainTexture = obj as Texture;
		}
	}

	/// <summary>
	/// Given to the equipment popup as its confirm callback; it routes the purchase first by
	/// m_isCuration, then by IAP.
	/// </summary>
	void BuyEquipItem()
	{
		bool isBuy = true;

		if(m_isCuration)
		{
			isBuy = ShopManager.Instance.SendBuyCuration(m_Curationinfo);
		}
		else
		{
			if(m_Myinfo.IAP > 0)
			{
				// 돈으로 사고 팔기
				isBuy = ShopManager.Instance.BuyProductCheck(m_Myinfo);
			}
			else
			{
				// 재화가지고 사고팔기
				isBuy = ShopManager.Instance.OnBuyPopup(m_Myinfo);
			}
		}
	}

	void OnClickFunction(GameObject go)
	{
		if(go == _gameObject)
		{
			// A click on the cell itself does nothing while the empty-slot object is visible; the
			// buy buttons skip this check.
			if(m_EmptySlot != null && m_EmptySlot.activeSelf)
			{
				return;
			}
			Onclick();
		}
		else if(go == m_BuyObject)
		{
			Onclick();
		}
		else if(go == m_BuyMoneyBtn)
		{
			Onclick();
		}
	}

	void Onclick()
	{
		if(m_isCuration)
		{
			if(m_Curationinfo != null && !m_isSoldOut)
			{
				UIPopupPanelManager.PlayPopup( PrefabManager.Instance.panelPopupEquip , true );
				// The remaining count passed to the popup is the grade's buy count minus purchases
				// already made; for example, 5 - 2 = 3.
				int nPrice = DataManager.Instance.GetCurationPrice(m_Curationinfo.i32PurchaseCount+1, m_Curationinfo.eEquipGrade);

				nPrice = ShopManager.Instance.SetCurationPrice(m_Curationinfo.i32RefEquipID, nPrice, m_Curationinfo.eEquipGrade);

				PrefabManager.Instance.panelPopupEquip.SetItemInfoShop(m_Curationinfo.i32RefEquipID, nPrice
					, (DataManager.Instance.GetCurationBuyCount(m_Curationinfo.eEquipGrade) - m_Curationinfo.i32PurchaseCount), BuyEquipItem);
			}
		}
		else
		{
			if(m_Myinfo != null)
			{
				if(m_Myinfo.ItemType == (int)EItemType.Equip)
				{
					UIPopupPanelManager.PlayPopup( PrefabManager.Instance.panelPopupEquip , true );
					// Normal equipment products open the popup with PriceCash as the price and -1
					// as the remaining count; other products go straight to the real-money or
					// currency purchase.
					PrefabManager.Instance.panelPopupEquip.SetItemInfoShop(m_Myinfo.ItemKey, m_Myinfo.PriceCash, -1, BuyEquipItem);
				}
				else
				{
					if(m_Myinfo.IAP > 0)
					{
						// 돈으로 사고 팔기
						ShopManager.Instance.BuyProductCheck(m_Myinfo);
					}
					else
					{
						// 재화가지고 사고팔기
						ShopManager.Instance.OnBuyPopup(m_Myinfo);
					}
				}
			}
		}
	}
}
