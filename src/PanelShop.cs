using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ReferenceTable;

public class PanelShop : UIPopupPanel
{
	//상점 섹션 타입 (섹션 리스트 노출)
	public Transform[] m_TrSectionType;
	//상점 섹션 리스트 담당할 부모 트렌스폼
	public Transform m_TrParent;
	//스크롤 뷰 : 자동으로 오프셋 크기 변경 기능이 존재하므로 외부에서 조작 불가
	public UIScrollView m_Scroll;
	//스크롤 뷰 패널
	public UIPanel m_ScrollPanel;	
	//스크롤 뷰에서 section을 정렬시켜주는 UITable
	public UITable m_Table;
	//스크롤의 기준이 되는 최상단 물체
	public Transform m_TrTopObject;
	//스크롤 오프셋의 기준이 되는 물체 (월드 기준)
	public Transform m_TrComparObject;
	//재설정을 해주어야 하는지
	private bool m_IsPosResetCheck = false;
	//재설정 2번째단계에서 스크롤뷰 기준 배치가되는 물체
	private Transform m_BlankTop;
	//섹션 리스트
	private Dictionary<int, UIShopSection> m_DicSection = new Dictionary<int, UIShopSection>();

	void Awake()
	{		
	}

	protected override void OnIn(bool isFirstCall)
	{	
		// Both delegates are replaced, not added to, on every open, so only the main equip panel's
		// handlers stay attached.
		MiniGolfNetwork.Instance.OnAttachEquipItemDelegate = new MiniGolfNetwork.OnAttachEquipItem(PrefabManager.Instance.panelMiniGolfMainEquip.SetEquipItemChange);
		MiniGolfNetwork.Instance.OnLevelUpEquipItemDelegate = new MiniGolfNetwork.OnLevelUpEquipItem(PrefabManager.Instance.panelMiniGolfMainEquip.OnEquipItemUpgrade);
		base.OnIn(isFirstCall);
		//매 패널을 열때마다 서버에 샵정보를 다시 받아온다.
		ShopManager.Instance.OnShopSync();
		//받아온 이후부터 셋팅한다.
		StartCoroutine(OnShopSync());
	}

	/// <summary>
	/// Waits until the shop manager reports the sync finished, then builds the sections and
	/// scrolls. If IsShopSync never becomes true, this coroutine keeps polling every frame.
	/// </summary>
	private IEnumerator OnShopSync()
	{
		// Skips at least one frame before the first check of IsShopSync.
		yield return null;
		while (!ShopManager.Instance.IsShopSync)
		{
			yield return null;
		}
		//샵 셋팅
		SetShopInfo();
		//필요시 자동 재배치
		StartCoroutine(ResetPosition());	
	}

	protected override void OnOut()
	{		
	}

	private void ClearSection()
	{
		foreach (UIShopSection value in m_DicSection.Values)
		{
			Destroy(value._gameObject);
		}
		m_DicSection.Clear();
	}

	/// <summary>
	/// Unlike OnIn, this does not ask the server for shop data again. It builds from whatever state
	/// IsShopSync reports now.
	/// </summary>
	public void OnShopOpen()
	{
		StartCoroutine(OnShopSync());
	}

	public void SetShopInfo()
	{	
		// isClearCheck starts true and is cleared at the end of every pass. The scroll-target
		// check therefore never picks the first section in DicSectionInfos.
		bool isCreateCheck = true;
		bool isClearCheck = true;
		//기준으로 보여질 스크롤 목록
		EShopSectionType clearShopType = ShopManager.Instance.GetSelectShopType();
		//상점이 구성되면 클리어 스킬을 디폴트로 보여준다.
		EItemType selectType = ShopManager.Instance.GetSelectShopItemType();
		EShopSectionType sectionType = EShopSectionType.None;

		foreach (CRefShopSection info in DataManager.Instance.DicSectionInfos.Values)
		{			
			isCreateCheck = true;
			sectionType = (EShopSectionType)info.SectionType;

			//해당 섹션이 가지고 있는 상품 목록
			List<CRefShopProduct> list = DataManager.Instance.GetProductList(info.SectionID);
			if (sectionType != EShopSectionType.UnlockOffer && sectionType != EShopSectionType.Stake3Offer)
			{		
				// 적용 스테이지를 넘지 못했거나, 판매가 제한되었으면 리스트를 생성하지 않는다.
				if (info.OnOff == 0 || ((info.ActiveStageID > MiniGolfAccountManager.Instance.UnlockLastStageID) && (info.ActiveStageID != 0)))
				{
					isCreateCheck = false;
				}
				else
				{
					isCreateCheck = ShopManager.Instance.ShopTimeCheck(info.SalesType, info.SalesStart, info.SalesEnd);
				}

				//해당 섹션에 해당되는 상품이 있는지.. 
				if (list != null && isCreateCheck)
				{
					// An empty product list leaves the count at 0, equal to list.Count, so the
					// section is hidden.
					int tempDuplicationCheck = 0;
					for (int i = 0; i < list.Count; i++)
					{
						//중복구매 제품은 건너뛴다..
						if (!ShopManager.Instance.IsDuplicationBuy(list[i].ID))
						{
							tempDuplicationCheck++;
						}
					}
					//모든 상품이 중복 구매 일경우 보여줄 필요가 없다.
					isCreateCheck = !(tempDuplicationCheck == list.Count);

					if (isCreateCheck)
					{
						for (int i = 0; i < list.Count; i++)
						{
							//클라이언트에서 샵이벤트를 대체 해주는경우 구매할수없도록 막음...
							if (!ShopManager.Instance.IsClientVersen(list[i]))
							{
								tempDuplicationCheck++;
							}
						}
						isCreateCheck = !(tempDuplicationCheck == list.Count);
					}
				}
			}
			else
			{
				if (sectionType == EShopSectionType.UnlockOffer)
				{
					CShopOfferInfo offer = ShopManager.Instance.GetOffer(EShopSectionType.UnlockOffer);
					if (offer != null)
					{
                        CRefShopUnlockOffer sheetData = DataManager.Instance.GetStageOfferInfo(offer.i32ID);

                        if (sheetData != null)
						{
							// The offer expires ActivePeriodHour after its activation tick. For
							// example, activated at T with 24 hours, it expires at T + 24h of
							// server time.
							System.DateTime time = new System.DateTime(offer.i64ActivationTimeTick).AddHours(sheetData.ActivePeriodHour);
							if (time.Ticks < MiniGolfNetwork.Instance.ServerTime.Ticks)
							{
								// An expired offer is deleted here during layout, so it is gone
								// from ShopManager for later opens too.
								ShopManager.Instance.OnDeleteOffer(offer);
								isCreateCheck = false;
							}
						}
					}
					else
					{
						// With no active unlock offer the section is hidden, and any existing one
						// is destroyed below.
						isCreateCheck = false;
					}

					if (list != null && isCreateCheck)
					{
						int tempDuplicationCheck = 0;
						for (int i = 0; i < list.Count; i++)
						{
							//중복구매 제품은 건너뛴다..
							if (!ShopManager.Instance.IsDuplicationBuy(list[i].ID))
							{
								tempDuplicationCheck++;
							}
						}

						//모든 상품이 중복 구매 일경우 보여줄 필요가 없다.
						isCreateCheck = !(tempDuplicationCheck == list.Count); 

						if (isCreateCheck)
						{
							for (int i = 0; i < list.Count; i++)
							{
								//클라이언트에서 샵이벤트를 대체 해주는경우 구매할수없도록 막음...
								if (!ShopManager.Instance.IsClientVersen(list[i]))
								{
									tempDuplicationCheck++;
								}
							}
							isCreateCheck = !(tempDuplicationCheck == list.Count);
						}
					}
				}
				else
				{					
					// Stake3Offer sections are skipped entirely. They are never created here, nor
					// removed if they already exist.
					continue;
				}
			}

			if (!m_DicSection.ContainsKey(info.SectionID))
			{
				if (!isCreateCheck)
				{
					continue;
				}

				// Prefabs are indexed by SectionType - 1. SectionType 1 uses element 0, so every
				// type must be between 1 and the array length.
				Transform tempTr = Instantiate<Transform>(m_TrSectionType[info.SectionType - 1], m_TrParent);
				UIShopSection section = tempTr.GetComponent<UIShopSection>();
				if (section != null)
				{
					m_DicSection.Add(info.SectionID, section);
					tempTr.gameObject.SetActive(true);
					//게임오브젝트 네임을 변경해줌으로써 uiTable재배치시 재배치 기준으로 활용할 수 있다.
					tempTr.gameObject.name = string.Format("{0:00}", info.ViewOrder);
					//상점 섹션 설정
					section.SetSection(info, list);
					//스크롤 변경이 필요한 클리어 섹션인지 확인한다.
					if (!m_IsPosResetCheck && clearShopType == sectionType && !isClearCheck)
					{
						// For a Property section, only the first product's item type is compared
						// with the selected item type.
						bool isClearItemNot = false;
						//스킬 일때는 아이템을 슬롯을 찾아 보여준다.
						if (clearShopType == EShopSectionType.Property && list != null && list.Count > 0)
						{
							if (list[0].ItemType != (int)selectType)
							{
								isClearItemNot = true;
							}
						}

						if (!isClearItemNot)
						{
							m_BlankTop = section.m_TrTopBlack;
							m_IsPosResetCheck = true;
						}
					}
				}
			}
			else
			{
				if (!isCreateCheck)
				{
					// Sections that no longer qualify are destroyed and dropped so they leave the
					// table.
					Destroy(m_DicSection[info.SectionID].gameObject);
					m_DicSection.Remove(info.SectionID);
				}
				else
				{
					//상점 섹션 설정
					m_DicSection[info.SectionID].SetSection(info, list);

					//스크롤 변경이 필요한 클리어 섹션인지 확인한다.
					if (!m_IsPosResetCheck && clearShopType == sectionType && !isClearCheck)
					{
						bool isClearItemNot = false;
						//스킬 일때는 아이템을 슬롯을 찾아 보여준다.
						if (clearShopType == EShopSectionType.Property && list != null && list.Count > 0)
						{
							if (list[0].ItemType != (int)selectType)
							{
								isClearItemNot = true;
							}
						}

						if (!isClearItemNot)
						{
							m_BlankTop = m_DicSection[info.SectionID].m_TrTopBlack;
							m_IsPosResetCheck = true;
						}
					}
				}
			}
			//스테이지 클리어 섹션은 스크롤 재배치시 한번만 조건을 수행한다.
			isClearCheck = false;
		}

		//컴포넌트 변경 UITable을 재설정해준다.
		m_Table.repositionNow = true;
	}


	IEnumerator ResetPosition()
	{
		// Layout runs again after a short delay, after SetShopInfo has already requested it.
		yield return new WaitForSeconds(0.01f);

		m_Table.repositionNow = true;

		if (m_IsPosResetCheck)
		{
			if(m_BlankTop != null)
			{
				m_TrComparObject.position = m_BlankTop.position;
			}

			//상점을 처음 열었을때 스테이지 시작을 누른 스테이지에 해당되는 클리어 스킬 구매 목록에 맞게 스크롤 해준다.
			float resetRange = Vector3.Distance(m_TrComparObject.localPosition, m_TrTopObject.localPosition);
			// Distance is always positive. The sign is flipped when the top object sits below the
			// compare object, so the scroll can move either way.
			if(m_TrTopObject.localPosition.y < m_TrComparObject.localPosition.y)
			{
				resetRange *= -1;
			}
			
			Vector3 tempScrollPos = m_ScrollPanel.transform.localPosition;
			Vector2 tempClipOffset = m_ScrollPanel.clipOffset;
			// In NGUI, moving the panel by d while shifting clipOffset by -d scrolls the content
			// and keeps the visible clip area in place.
			tempScrollPos.y += resetRange;
			tempClipOffset.y -= resetRange;
			
			m_ScrollPanel.transform.localPosition = tempScrollPos;
			m_ScrollPanel.clipOffset = tempClipOffset;
			m_IsPosResetCheck = false;
		}
		else
		{
			//최상단으로 이동 시킨다.
			m_Scroll.ResetPosition();
		}
	}

	public override void OnBackButton()
	{
		PrefabManager.Instance.panelMiniGolfMainBottom.OnBackButton();
		OutNow();
	}
}
