/*
 * Keeps one scene-wide PrefabManager that lazily creates UI panels and tracks which equipment
 * items are still marked new. Each panel property instantiates its prefab under m_tfParent the
 * first time it is read, caches the panel component from the new object, and hands back that
 * cached component on later reads. The new-item marks are a list of equipment IDs that Awake loads
 * from PlayerPrefs. They are saved on pause or quit and reloaded on resume. Other code adds,
 * removes and queries them in between.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabManager : MonoBehaviour
{
	/// <summary>
	/// Set either by Awake or by the Instance getter's fallback creation; Awake overwrites it with
	/// the component whose Awake runs.
	/// </summary>
	private static PrefabManager		s_instance = null;
	public static PrefabManager Instance
	{
		get
		{
			// With no instance yet, a new GameObject carrying this component is created through
			// Utility.EditmodeCreateGameObject, so callers get an object back even before any
			// scene copy has run Awake.
			if (null == s_instance)
			{
				s_instance = Utility.EditmodeCreateGameObject<PrefabManager>("PrefabManager");
            }

			return s_instance;
		}
	}

	/// <summary>
	/// Parent transform for every panel these properties create; it must be assigned before any
	/// panel is first read.
	/// </summary>
	public Transform		m_tfParent;
	public Transform		m_tfGame;
	public Camera			UI2DCamera;
	
	/// <summary>
	/// Each panel below pairs a private cache field with a getter. The getter fills the cache on
	/// first use, and Unity's overloaded == makes a destroyed panel compare equal to null, so
	/// reading it again creates a new copy.
	/// </summary>
	private	PanelMiniGolfMainStageSelect	m_panelMiniGolfMainStageSelect = null;
	public PanelMiniGolfMainStageSelect panelMiniGolfMainStageSelect
	{
		get
		{
			if( m_panelMiniGolfMainStageSelect == null )
			{
				// This main panel is placed at z = 300 rather than at the origin used by every
				// other panel here.
				GameObject go = Utility.InstantiatePanel( "UI/PanelMain", m_tfParent, new Vector3( 0, 0, 300 ) );
				// If instantiation yields nothing, the cache stays null and this read returns
				// null. The next read tries again.
				if (go != null)
				{
					// If the prefab lacks this component, GetComponent returns null and the cache
					// stays empty. Each later read then instantiates another copy of the prefab.
					m_panelMiniGolfMainStageSelect = go.GetComponent<PanelMiniGolfMainStageSelect>();
					
				}
			}
			
			return m_panelMiniGolfMainStageSelect;
		}
	}

	
	private PanelMiniGolfMainTop	m_panelMiniGolfMainTop = null;
	public PanelMiniGolfMainTop panelMiniGolfMainTop
	{
		get
		{
			if( m_panelMiniGolfMainTop == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelMainTop", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelMiniGolfMainTop = go.GetComponent<PanelMiniGolfMainTop>();
					
				}
			}
			
			return m_panelMiniGolfMainTop;
		}
	}

	
	private PanelMiniGolfMainBottom	m_panelMiniGolfMainBottom = null;
	public PanelMiniGolfMainBottom panelMiniGolfMainBottom
	{
		get
		{
			if( m_panelMiniGolfMainBottom == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelMainBottom", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelMiniGolfMainBottom = go.GetComponent<PanelMiniGolfMainBottom>();
					
				}
			}
			
			return m_panelMiniGolfMainBottom;
		}
	}
	
	
	private PanelInGameUI			m_panelInGameUI = null;
	public PanelInGameUI panelInGameUI
	{
		get
		{
			if( m_panelInGameUI == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelInGameUI", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelInGameUI = go.GetComponent<PanelInGameUI>();
					
				}
			}
			
			return m_panelInGameUI;
		}
	}
	
	
	
	private PanelMiniGolfTop		m_panelMiniGolfTop = null;
	public PanelMiniGolfTop panelMiniGolfTop
	{
		get
		{
			if( m_panelMiniGolfTop == null )
			{
				// The instantiated object is deactivated right away, so the first read returns a
				// hidden panel that the caller must activate to show.
				GameObject go = Utility.InstantiatePanel( "UI/PanelMiniGolfTop", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelMiniGolfTop = go.GetComponent<PanelMiniGolfTop>();
					go.SetActive( false );
				}
			}
			
			return m_panelMiniGolfTop;
		}
	}

	
	private PanelMiniGolfResult		m_panelMiniGolfResult = null;
	public PanelMiniGolfResult panelMiniGolfResult
	{
		get
		{
			if( m_panelMiniGolfResult == null )
			{
				// The result panel is created on first access like the others; nothing here
				// destroys it, so later reads reuse the same instance while it exists.
				GameObject go = Utility.InstantiatePanel( "UI/PanelResult", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelMiniGolfResult = go.GetComponent<PanelMiniGolfResult>();
					
				}
			}
			
			return m_panelMiniGolfResult;
		}
	}

	
	private PanelPopupBallSpin		m_panelPopupBallSpin = null;
	public PanelPopupBallSpin panelPopupBallSpin
	{
		get
		{
			if( m_panelPopupBallSpin == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupBallSpin", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupBallSpin = go.GetComponent<PanelPopupBallSpin>();
					
				}
			}
			
			return m_panelPopupBallSpin;
		}
	}
	
	private PanelMiniGolfMainEquip		m_panelMiniGolfMainEquip = null;
	public PanelMiniGolfMainEquip panelMiniGolfMainEquip
	{
		get
		{
			if( m_panelMiniGolfMainEquip == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelEquipment", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelMiniGolfMainEquip = go.GetComponent<PanelMiniGolfMainEquip>();
					
				}
			}
			
			return m_panelMiniGolfMainEquip;
		}
	}
	
	private PanelPopupClubCompare		m_panelPopupClubCompare = null;
	public PanelPopupClubCompare panelPopupClubCompare
	{
		get
		{
			if( m_panelPopupClubCompare == null )
			{
				// The compare popup has its own cache, so it can exist alongside the equip popups
				// below.
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupEquipCompare", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupClubCompare = go.GetComponent<PanelPopupClubCompare>();
					
				}
			}
			
			return m_panelPopupClubCompare;
		}
	}
	
	private PanelPopupClubUpgrade		m_panelPopupClubUpgrade = null;
	public PanelPopupClubUpgrade panelPopupClubUpgrade
	{
		get
		{
			if( m_panelPopupClubUpgrade == null )
			{
				// This prefab path is also loaded by panelPopupEquip. Each property keeps its own
				// cache, so reading both creates two separate instances of the same prefab, each
				// searched for a different component type.
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupEquip", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupClubUpgrade = go.GetComponent<PanelPopupClubUpgrade>();
					
				}
			}
			
			return m_panelPopupClubUpgrade;
		}
	}
	
	private PanelPopupCommon 		m_panelPopupCommon = null;
	public PanelPopupCommon panelPopupCommon
	{
		get
		{
			if( m_panelPopupCommon == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupCommon", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupCommon = go.GetComponent<PanelPopupCommon>();
					
				}
			}
			
			return m_panelPopupCommon;
		}
	}
	
	private PanelEquipmentPopup 	m_panelEquipmentPopup = null;
	public PanelEquipmentPopup panelEquipmentPopup
	{
		get
		{
			if( m_panelEquipmentPopup == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelEquipmentPopup", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelEquipmentPopup = go.GetComponent<PanelEquipmentPopup>();
				}
			}
			
			return m_panelEquipmentPopup;
		}
	}
	
	
	
	private PanelEquipLevelup m_panelEquipLevelup = null;
	
	
	
	
	
	public PanelEquipLevelup panelEquipLevelup
	{
		get
		{
			if( m_panelEquipLevelup == null )
			{
				// The level-up panel follows the same create-once pattern; its cache field is
				// declared a few lines above this getter.
				GameObject go = Utility.InstantiatePanel( "UI/PanelEquipLevelup", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelEquipLevelup = go.GetComponent<PanelEquipLevelup>();
				}
			}
			
			return m_panelEquipLevelup;
		}
	}
	
	// 상자 획득 - normal
	private PanelPopupCommonChest	 m_panelPopupCommonChest = null;
	public PanelPopupCommonChest panelPopupCommonChest
	{
		get
		{
			if( m_panelPopupCommonChest == null )
			{
				// The normal and guarantee chest popups share the PanelPopupCommonChest type but
				// come from different prefabs ("Chest1" and "Chest2"). Each has its own cache
				// field, so both can be alive at once.
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupCommonChest1", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupCommonChest = go.GetComponent<PanelPopupCommonChest>();
					
				}
			}
			
			return m_panelPopupCommonChest;
		}
	}
	
	// 상자 획득 - guarantee
	private PanelPopupCommonChest	m_panelPopupCommonGuaranteeChest = null;
	public PanelPopupCommonChest panelPopupCommonGuaranteeChest
	{
		get
		{
			if( m_panelPopupCommonGuaranteeChest == null )
			{
				// Same component type as panelPopupCommonChest but a separate prefab and cache, so
				// showing one does not reuse or replace the other.
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupCommonChest2", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupCommonGuaranteeChest = go.GetComponent<PanelPopupCommonChest>();
					
				}
			}
			
			return m_panelPopupCommonGuaranteeChest;
		}
	}
	
	private PanelPopupCommonMoney	m_panelPopupCommonMoney = null;
	public PanelPopupCommonMoney panelPopupCommonMoney
	{
		get
		{
			if( m_panelPopupCommonMoney == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupCommonMoney", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupCommonMoney = go.GetComponent<PanelPopupCommonMoney>();
					
				}
			}
			
			return m_panelPopupCommonMoney;
		}
	}
	
	private PanelOpenChest	m_panelOpenChest = null;
	public PanelOpenChest panelOpenChest
	{
		get
		{
			if( m_panelOpenChest == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelOpenChest", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelOpenChest = go.GetComponent<PanelOpenChest>();
					
				}
			}
			
			return m_panelOpenChest;
		}
	}

	private PanelVsMatching	m_panelVsMatching = null;
	public PanelVsMatching panelVsMatching
	{
		get
		{
			if( m_panelVsMatching == null )
			{
				// The matching panel is created lazily and parented under m_tfParent like the
				// rest, so its position in the hierarchy matches the other panels.
				GameObject go = Utility.InstantiatePanel( "UI/PanelVsMatching", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelVsMatching = go.GetComponent<PanelVsMatching>();
					
				}
			}
			
			return m_panelVsMatching;
		}
	}
	
	private PanelPopupMiniGolfPause	m_panelPopupMiniGolfPause = null;
	public PanelPopupMiniGolfPause panelPopupMiniGolfPause
	{
		get
		{
			if( m_panelPopupMiniGolfPause == null )
			{
				// The pause popup's prefab name differs from the property name; the path string,
				// not the type, decides which asset is loaded.
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupPause", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupMiniGolfPause = go.GetComponent<PanelPopupMiniGolfPause>();
					
				}
			}
			
			return m_panelPopupMiniGolfPause;
		}
	}


    // 랭킹
    private PanelRank m_panelRank = null;
    public PanelRank panelRank
    {
        get
        {
            if (m_panelRank == null)
            {
                // The rank-related panels below all use the same lazy pattern. Each keeps a
                // separate cache, so promotion, weekly and division result panels are independent
                // objects.
                GameObject go = Utility.InstantiatePanel("UI/PanelRank", m_tfParent, Vector3.zero);
                if (go != null)
                {
                    m_panelRank = go.GetComponent<PanelRank>();
                }
            }

            return m_panelRank;
        }
    }

    private PanelFloatingNetwork m_panelFloatingNetwork = null;
    public PanelFloatingNetwork panelFloatingNetwork
    {
        get
        {
            if (m_panelFloatingNetwork == null)
            {
                // This network indicator is deactivated right after creation, as with
                // panelMiniGolfTop, so a first read never shows it by itself.
                GameObject go = Utility.InstantiatePanel("UI/PanelFloatingNetwork", m_tfParent, Vector3.zero);
                if (go != null)
                {
                    m_panelFloatingNetwork = go.GetComponent<PanelFloatingNetwork>();
                    go.SetActive(false);
                }
            }

            return m_panelFloatingNetwork;
        }
    }

    // 랭킹 승급 강등
    private PanelRankChange m_panelRankChange = null;
    public PanelRankChange panelRankChange
    {
        get
        {
            if (m_panelRankChange == null)
            {
                GameObject go = Utility.InstantiatePanel("UI/PanelRankChange", m_tfParent, Vector3.zero);
                if (go != null)
                {
                    m_panelRankChange = go.GetComponent<PanelRankChange>();
                }
            }

            return m_panelRankChange;
        }
    }

    // 랭킹 주간 보상
    private PanelRankResultWeek m_panelRankResultWeek = null;
    public PanelRankResultWeek panelRankResultWeek
    {
        get
        {
            if (m_panelRankResultWeek == null)
            {
                GameObject go = Utility.InstantiatePanel("UI/PanelRankResultWeek", m_tfParent, Vector3.zero);
                if (go != null)
                {
                    m_panelRankResultWeek = go.GetComponent<PanelRankResultWeek>();
                }
            }

            return m_panelRankResultWeek;
        }
    }
    private PanelRankResultWeekDivision m_panelRankResultWeekDivision = null;
    public PanelRankResultWeekDivision panelRankResultWeekDivision
    {
        get
        {
            if (m_panelRankResultWeekDivision == null)
            {
                // The division result panel is independent of panelRankResultWeek; reading one
                // never creates the other.
                GameObject go = Utility.InstantiatePanel("UI/PanelRankResultWeekDivision", m_tfParent, Vector3.zero);
                if (go != null)
                {
                    m_panelRankResultWeekDivision = go.GetComponent<PanelRankResultWeekDivision>();
                }
            }

            return m_panelRankResultWeekDivision;
        }
    }

    // 프로필
    private PanelPopupProfile m_panelProfile = null;
    public PanelPopupProfile panelProfile
    {
        get
        {
            if (m_panelProfile == null)
            {
                // The player profile and the rival profile use the same PanelPopupProfile type
                // from two different prefabs, held in two caches so both can be shown
                // independently.
                GameObject go = Utility.InstantiatePanel("UI/PanelPopupProfile", m_tfParent, Vector3.zero);
                if (go != null)
                {
                    m_panelProfile = go.GetComponent<PanelPopupProfile>();
                }
            }

            return m_panelProfile;
        }
    }

    // 프로필
    private PanelPopupProfile m_panelProfileRival = null;
    public PanelPopupProfile panelProfileRival
    {
        get
        {
            if (m_panelProfileRival == null)
            {
                // Loads the rival variant of the profile prefab; the component looked up is the
                // same type as panelProfile's.
                GameObject go = Utility.InstantiatePanel("UI/PanelPopupProfileRival", m_tfParent, Vector3.zero);
                if (go != null)
                {
                    m_panelProfileRival = go.GetComponent<PanelPopupProfile>();
                }
            }

            return m_panelProfileRival;
        }
    }

    // Gift box
    private PanelGiftBox m_panelGiftBox = null;
    public PanelGiftBox panelGiftBox
    {
        get
        {
            if (m_panelGiftBox == null)
            {
                GameObject go = Utility.InstantiatePanel("UI/PanelGiftBox", m_tfParent, Vector3.zero);
                if (go != null)
                {
                    m_panelGiftBox = go.GetComponent<PanelGiftBox>();
                }
            }

            return m_panelGiftBox;
        }
    }

    // SHOP
    private PanelShop m_panelShop = null;
    public PanelShop panelShop
    {
        get
        {
            if (m_panelShop == null)
            {
                // The shop panel is created under m_tfParent on first access, and the same
                // instance is returned until it is destroyed.
                GameObject go = Utility.InstantiatePanel("UI/PanelShop", m_tfParent, Vector3.zero);
                if (go != null)
                {
                    m_panelShop = go.GetComponent<PanelShop>();
                }
            }

            return m_panelShop;
        }
    }

    // 할인오퍼 unlock
    private PanelPopupOfferUnlock		m_panelPopupOfferUnlock = null;
	public PanelPopupOfferUnlock panelPopupOfferUnlock
	{
		get
		{
			if( m_panelPopupOfferUnlock == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupOfferUnlock", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupOfferUnlock = go.GetComponent<PanelPopupOfferUnlock>();
					
				}
			}
			
			return m_panelPopupOfferUnlock;
		}
	}

	private PanelPopupOfferCoin 	 m_panelPopupOfferCoin = null;
	public PanelPopupOfferCoin panelPopupOfferCoin
	{
		get
		{
			if( m_panelPopupOfferCoin == null )
			{
				// The coin offer property loads the "OfferCoinX3" prefab, so the asset name, not
				// the property name, fixes which variant appears.
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupOfferCoinX3", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupOfferCoin = go.GetComponent<PanelPopupOfferCoin>();
					
				}
			}
			
			return m_panelPopupOfferCoin;
		}
	}
	
	
	private PanelPopupEquip 		m_panelPopupEquip = null;
	public PanelPopupEquip panelPopupEquip
	{
		get
		{
			if( m_panelPopupEquip == null )
			{
				// Shares its prefab path with panelPopupClubUpgrade but looks up PanelPopupEquip
				// and caches the result separately.
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupEquip", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupEquip = go.GetComponent<PanelPopupEquip>();
					
				}
			}
			
			return m_panelPopupEquip;
		}
	}
	
	
	
	private PanelBuyEquipment 		m_panelBuyEquipment = null;
	public PanelBuyEquipment panelBuyEquipment
	{
		get
		{
			if( m_panelBuyEquipment == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelBuyEquipment", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelBuyEquipment = go.GetComponent<PanelBuyEquipment>();
					
				}
			}
			
			return m_panelBuyEquipment;
		}
	}
	
	
	private PanelPopupOption m_panelPopupOption = null;
	public PanelPopupOption panelPopupOption
	{
		get
		{
			if( m_panelPopupOption == null )
			{
				// The settings popup and its credits, language and terms sub-popups are each
				// created from their own "PanelPopupSettings..." prefab and cached separately.
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupSettings", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupOption = go.GetComponent<PanelPopupOption>();
				}
			}
			
			return m_panelPopupOption;
		}
	}
	
	
	private PanelPopupCredits		m_panelPopupCredits = null;
	public PanelPopupCredits panelPopupCredits
	{
		get
		{
			if( m_panelPopupCredits == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupSettingsCredits", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupCredits = go.GetComponent<PanelPopupCredits>();
					
				}
			}
			
			return m_panelPopupCredits;
		}
	}
	
	private PanelPopupLanguage			m_panelPopupLanguage = null;
	public PanelPopupLanguage panelPopupLanguage
	{
		get
		{
			if( m_panelPopupLanguage == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupSettingsLanguage", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupLanguage = go.GetComponent<PanelPopupLanguage>();
					
				}
			}
			
			return m_panelPopupLanguage;
		}
	}
	
	private PanelPopupTerms		m_panelPopupTerms = null;
	public PanelPopupTerms panelPopupTerms
	{
		get
		{
			if( m_panelPopupTerms == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupSettingsTerms", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupTerms = go.GetComponent<PanelPopupTerms>();
					
				}
			}
			
			return m_panelPopupTerms;
		}
	}
	
	private PanelPopupVideoAd		m_panelPopupVideoAd = null;
	public PanelPopupVideoAd panelPopupVideoAd
	{
		get
		{
			if( m_panelPopupVideoAd == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupVideoAd", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupVideoAd = go.GetComponent<PanelPopupVideoAd>();
					
				}
			}
			
			return m_panelPopupVideoAd;
		}
	}
	
	private PanelLoadingTip				m_panelLoadingTip = null;
	public PanelLoadingTip panelLoadingTip
	{
		get
		{
			if( m_panelLoadingTip == null )
			{
				// The loading tip panel is created on demand like the others, so its first read
				// instantiates the prefab and later reads return the same object.
				GameObject go = Utility.InstantiatePanel( "UI/PanelLoadingTip", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelLoadingTip = go.GetComponent<PanelLoadingTip>();
					
				}
			}
			
			return m_panelLoadingTip;
		}
	}

	
	private PanelPopupRate				m_panelPopupRate = null;
	public PanelPopupRate panelPopupRate
	{
		get
		{
			if( m_panelPopupRate == null )
			{
				GameObject go = Utility.InstantiatePanel( "UI/PanelPopupRate", m_tfParent, Vector3.zero );
				if (go != null)
				{
					m_panelPopupRate = go.GetComponent<PanelPopupRate>();
					
				}
			}
			
			return m_panelPopupRate;
		}
	}

    //////////////////////////////////////////////////////////////////////////
	void Awake()
	{
        // Registers this scene copy as the singleton before loading marks, so calls reaching
        // Instance during loading resolve to this object.
        s_instance = this;
        // Restores the new-item marks saved earlier so they are available before any panel queries
        // them.
        LoadNewEquipItem();
	}

    void OnApplicationPause(bool isPause)
    {
        // Pausing writes the marks to PlayerPrefs. Resuming reloads them, which replaces the
        // in-memory list with whatever was last saved.
        if (isPause)
        {
            SaveNewEquipItem();
        }
        else
        {
            LoadNewEquipItem();
        }
    }

    void OnApplicationQuit()
    {
        // Saves on quit as well, since a quit can arrive without a preceding pause.
        SaveNewEquipItem();
    }

    public bool IsExistNewEquipName()
    {
        // True when at least one equipment ID is still marked new; an empty list gives false.
        return 0 < m_GetNewEquipItems.Count;
    }
    //////////////////////////////////////////////////////////////////////////


    const string prefsNewEquipName = "getnewitems";
    /// <summary>
    /// Holds no duplicates, because every insertion goes through AddNewEquipItem.
    /// </summary>
    private List<int> m_GetNewEquipItems = new List<int>();

    public void LoadNewEquipItem()
    {
        // Clearing first makes a reload replace the list instead of appending to it.
        m_GetNewEquipItems.Clear();
        string strEquipNames = PlayerPrefs.GetString(prefsNewEquipName, string.Empty);
        // The saved form always ends with a comma, so "12,7," splits into "12", "7" and "". The
        // empty last entry fails TryParse and is skipped. A missing key gives one empty entry and
        // an empty list.
        string[] strEquipName = strEquipNames.Split(',');
        for (int count = 0; count < strEquipName.Length; ++count)
        {
            int equipID;
            if (int.TryParse(strEquipName[count], out equipID))
            {
                // Goes through AddNewEquipItem so repeated IDs in the stored string collapse to
                // one entry.
                AddNewEquipItem(equipID);
            }
        }
    }

    public void SaveNewEquipItem()
    {
        // Builds the string by appending "ID," for each entry: the list [12, 7] becomes "12,7,",
        // and an empty list stores an empty string.
        string equipNames = string.Empty;
        foreach (int equipID in m_GetNewEquipItems)
        {
            equipNames += equipID.ToString() + ",";
        }

        PlayerPrefs.SetString(prefsNewEquipName, equipNames);
    }

    public void AddNewEquipItem(int equipID)
    {
        // Adding an ID that is already marked does nothing, which keeps the list free of
        // duplicates.
        if (m_GetNewEquipItems.Contains(equipID) == false)
        {
            m_GetNewEquipItems.Add(equipID);
        }
    }

    public void RemoveNewEquipItem(int equipID)
    {
        // Removing an ID that is not marked does nothing. Because the list has no duplicates,
        // List.Remove clears the only occurrence.
        if (false == m_GetNewEquipItems.Contains(equipID)) return;

        m_GetNewEquipItems.Remove(equipID);
    }

    public bool IsNewItem(int equipID)
    {
        return m_GetNewEquipItems.Contains(equipID);
    }

    /// <summary>
    /// Returns true if any marked ID belongs to an owned item whose table EquipType equals the enum
    /// value cast to int. It stops at the first match.
    /// </summary>
    public bool IsNewItemByType(CommonDefine.ClubTypes equipType)
    {
        foreach (int newEquipID in m_GetNewEquipItems)
        {
            // IDs that EquipManager does not resolve to an owned item give null and are skipped
            // rather than counted.
            EquipItemInfo myitem = EquipManager.Instance.GetMyEquipItem(newEquipID);
            if (myitem != null && myitem.EquipTableInfo.EquipType == (int)equipType)
            {
                return true;
            }
        }

        return false;
    }

}
