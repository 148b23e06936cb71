/*
 * Drives the main stage-select screen of the mini golf game: a wrapped, horizontally scrolling
 * list of stage emblems, the chest slots, the free and gem chests, rotating shop offers, the
 * player header and the popups shown on entry. Awake wires button listeners, starts one emblem
 * asset-bundle load per stage and hooks the scroll view's centering callback. Loaded emblems are
 * stored in m_stageEmblemInfo and parented into wrap cells by SetScrollView, which records them in
 * m_StageUidictionary by zero-based stage index. m_iCurrentStage is one-based and is updated by
 * centering and by Update while dragging; StageMinMaxCheck reads it to toggle arrows and to play
 * slot or unlock animations. OnIn runs on each show, refreshes header and chest UI, and either
 * scrolls to a newly unlocked stage or queues reward popups, setting the flags that IsOrderPopup
 * reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using ReferenceTable;
using static CommonDefine;

/// <summary>
/// Popup panel whose lifecycle is Awake once, then OnIn on each show and OnOut on hide; chest
/// countdowns are coroutines that poll MiniGolfNetwork server time once per second.
/// </summary>
public class PanelMiniGolfMainStageSelect : UIPopupPanel
{
	/// <summary>
	/// Only OnShopOpen reads this; none is the starting value of m_ShopType, so the first call with
	/// a real type always passes its equality check.
	/// </summary>
	public enum ShopType
	{
		heart,
		cash,
		coin,
		none
	}

	public enum MainStep
	{
		select,
		searching,
		matching,
		gamestart,
		shop,
		equip,
		friend,
		setup,
		spin,
		_1on1
	}
	
	/// <summary>
	/// Scene references for one chest slot, indexed in m_ChestUIinfo by the same slot index passed
	/// to ChestManager.GetBaseChestID; SetVictoryChestUI hides the empty, waiting, lock and unlock
	/// groups and then shows the one matching the chest state.
	/// </summary>
	[Serializable]
	public class ChestUIInfo
	{
		public GameObject m_SlotObject;
		public GameObject m_EmptyObject;
		public GameObject m_WaitingObject;
		public GameObject m_WaitingBtnObject;
		public GameObject m_LockObject;
		public GameObject m_LockBtnObject;
		public GameObject m_LockTapMsgObject;
		public GameObject m_LockMsgObject;
		public GameObject m_UnLockObject;
		public GameObject m_UnLockBtnObject;

		public UISprite m_WaitSprite;
		public UISprite m_LockSprite;
		public UISprite m_UnLockSprite;

		/// <summary>
		/// Rewritten once per second by ChestOpenCheck for the slot whose chest is currently
		/// opening.
		/// </summary>
		public UILabel m_TimeLabel;
		public UILabel m_OpenCostLabel;

		public Animation m_GetAni;
		public GameObject m_PaticleObject;

		public GameObject m_TutorialObject;
	}

	public GameObject m_LeftArrow;
	public GameObject m_RightArrow;
    public GameObject m_StageGirdObject;
	public GameObject m_ScrollViewObject;
	public GameObject m_ProfileBtn;
	public GameObject m_FacebookLoginBtn;

	public GameObject m_Contents;
	public UISprite m_SpriteUserExpbar;
	public UILabel m_LabelUserName;
	public UILabel m_LabelUserLV;
	public UITexture m_TextureMyPicture;
	public UITexture m_ProfileFlag;
	public Texture[] m_TextureProfile;

    public AudioClip m_SearchAudioClip;
    public AudioClip m_MatchAudioClip;
	public AudioClip m_UnLockAudioClip;
    public AnimationClip m_SearchAniClip;

	/// <summary>
	/// Each entry gets drag-end and click listeners in Awake; OnClickStage and OnMainDragEnd act
	/// only when the sender is one of these objects.
	/// </summary>
	public GameObject[] m_StageScrollObject;
	/// <summary>
	/// maxIndex is set to stage count minus one in LoadStageInfo; itemSize is the cell spacing used
	/// to turn the panel's clip offset into a stage number.
	/// </summary>
	public UIWrapContent m_WrapStage;

	public Animation m_KeyGetAni;

	public AnimationClip[] m_GetChestAniClip;
	public ChestUIInfo[] m_ChestUIinfo;

	public UILabel m_FreeChestOpenTimeLabel;
	public GameObject m_FreeChestOpenBtn;
	public GameObject m_FreeChestOpen;
	/// <summary>
	/// The first FreeChestCount sprites (at most two) get the full chest sprite and the rest the
	/// empty one.
	/// </summary>
	public UISprite[] m_FreeChestSprite;
	public Animation m_FreeChestAni;
	/// <summary>
	/// Entries 0 and 1 are played for one and two free chests; entry 2 is also used by
	/// SetSpecialChestUI for the gem chest.
	/// </summary>
	public AnimationClip[] m_FreeChestAniClip;
	public GameObject m_SpecialChestCount;
	public UILabel m_SpecialChestResetTime;
	public GameObject m_SpecialChestEffect;
	public GameObject m_SpecialChestOpenBtn;
	public UILabel m_SpecialChestCountLabel;
	public UISprite m_SpecialChestGause;
	public UISprite m_SpecialChestOpen;
	public GameObject m_SpecialChestOpenEffect;
	public Animation m_SpecialChestAni;

	public AudioClip m_KeyAppearAudio;
	public AudioClip m_KeyChestUnlockAudio;
	public AnimationClip m_ChestlockLoopClip;
	private string m_ChestOnSpriteName = "ChestFree";
	private string m_ChestOffSpriteName = "ChestFreeEmpty";

	public UILabel m_TrophyPointLabel;

	public AudioClip m_MainDragAudio;

    public UILabel m_PrizeCount;
	public UILabel m_EntryCount;
    public UILabel m_StageTrophyCount;
	public UILabel m_StageWinTrophyCount;
	public UILabel m_StageLoseTrophyCount;

	public GameObject m_RankUp;
	public GameObject m_RankDown;
	public Animation m_RankBtnAni;
    public AnimationClip m_RankUpAniClip;
    public AnimationClip m_RankDownAniClip;

	public GameObject m_OfferBack;
	public GameObject m_SpecialOfferBtn;
	public GameObject m_UnLockOfferBtn;
	public GameObject m_CoinOfferBtn;
	public UISprite m_UnLockOfferChest;
	public UILabel m_UnLockOfferValue;
	public UILabel m_UnLockOfferPrice;
	public UILabel m_CoinOfferPrice;
	public UILabel m_CoinOfferAmount;
	public UILabel m_CoinOfferFree;
	/// <summary>
	/// Seconds left before OfferBtnRolling switches to the next offer; counted down with unscaled
	/// time and reset to 10 in OnIn and after every switch.
	/// </summary>
	private float m_offerLollingTime = 10f;

	public GameObject m_OptionBtn;
	public GameObject m_VideoAd;
	public UISprite m_VideoReward;
	public UILabel m_VideoRewardLabel;

	public GameObject m_tutorialStageSelect;

	public UnityEngine.Animation m_MainAni;
	public AnimationClip m_MainAniIntroClip;
	public AnimationClip m_MainAniOutClip;

	public GameObject m_btnUpdateApp;

	private MainStep m_mainStep;

    private const string strConnecting = "......";
    
	/// <summary>
	/// Zero-based key into m_StageUidictionary of the stage last joined; GetStageInfoTexture reads
	/// it.
	/// </summary>
	private int m_SelectStage;
	private UIPanel m_ScrollViewPanel;
	private UIScrollView m_ScrollView;
	private GameObject m_SelectStageObj;
	/// <summary>
	/// Width of one stage cell, copied from the wrap content's itemSize.
	/// </summary>
	private float m_StageObjectDistance;
	/// <summary>
	/// Number of stages from DataManager; the upper bound for m_iCurrentStage.
	/// </summary>
	private int MaxStageCount;
	/// <summary>
	/// One-based number of the centered stage; m_preCurrentStage holds the value before the latest
	/// drag or centering so a change can be detected.
	/// </summary>
	private int m_iCurrentStage = 1;
	private int m_preCurrentStage = 1;
	/// <summary>
	/// Keyed by zero-based stage index (realIndex), filled lazily by SetScrollView as wrap cells
	/// are first shown.
	/// </summary>
	private Dictionary<int,StageUIInfo> m_StageUidictionary = new Dictionary<int,StageUIInfo>();

	/// <summary>
	/// Links a wrap cell and its slot component to the emblem object parented into it and that
	/// emblem's info component.
	/// </summary>
	public class StageUIInfo
	{
		public GameObject m_GameObject;
		public GameObject m_objStage;
		public UIMainSelectStageInfo  m_stageInfo;
		public UIMainSelectStageSlot  m_stageSlot;
	}

    /// <summary>
    /// These resolve through PrefabManager on every access, so they always return the instance
    /// PrefabManager currently holds.
    /// </summary>
    public PanelMiniGolfMainTop panelMiniGolfMainTop { get { return PrefabManager.Instance.panelMiniGolfMainTop; } }
    public PanelMiniGolfMainBottom panelMiniGolfMainBottom { get { return PrefabManager.Instance.panelMiniGolfMainBottom; } }
    public PanelPopupRate panelPopupRate { get { return PrefabManager.Instance.panelPopupRate; } }

	public int CurrentStage { get { return m_iCurrentStage; } }

	/// <summary>
	/// Set on the first dragging frame and cleared only after release once the clip offset stops
	/// moving; arrow clicks are ignored while it is set.
	/// </summary>
	private bool m_isScrollDraggCheck;
	/// <summary>
	/// Last sampled clip offset x; Update treats two equal samples in a row after release as the
	/// scroll having settled.
	/// </summary>
	private float m_ScroolxPoint;
	/// <summary>
	/// Stored coroutine handles; null means none is running, and the start sites check for null so
	/// only one of each runs.
	/// </summary>
	private IEnumerator m_StartSpecialChestTimeCoroutine;
	private IEnumerator m_SpecilaChestLabelShowCoroutine;
	/// <summary>
	/// TimeHelper.time until which the gem chest count label stays visible;
	/// SpecilaChestLabelShowCoroutine fades it during the last second.
	/// </summary>
	private float m_SpecialChestShowTime;
	private ShopType m_ShopType = ShopType.none;
	/// <summary>
	/// Kept between runs of OfferBtnRolling so a restarted rotation resumes at the same offer.
	/// </summary>
	private int m_OfferIndex;
	private int m_realIndex;

	void Awake()
	{
        // The wrap content calls SetScrollView for each cell it positions, which is how emblems
        // get attached to visible cells.
        m_WrapStage.onInitializeItem = SetScrollView;

		if(m_WrapStage != null)
			m_StageObjectDistance = m_WrapStage.itemSize;
		
		if(m_ScrollViewObject != null)
			m_ScrollViewPanel = m_ScrollViewObject.GetComponent<UIPanel>();

        if (m_ScrollViewObject != null)
			m_ScrollView = m_ScrollViewObject.GetComponent<UIScrollView>();

		if(m_ProfileBtn != null)
			UIEventListener.Get(m_ProfileBtn).onClick = OnClickFunction;

		if(m_FacebookLoginBtn != null)
			UIEventListener.Get(m_FacebookLoginBtn).onClick = OnClickFunction;

		if(m_SpecialOfferBtn != null)
			UIEventListener.Get(m_SpecialOfferBtn).onClick = OnOfferBtnClick;

		if(m_UnLockOfferBtn != null)
			UIEventListener.Get(m_UnLockOfferBtn).onClick = OnOfferBtnClick;

		if(m_CoinOfferBtn != null)
			UIEventListener.Get(m_CoinOfferBtn).onClick = OnOfferBtnClick;

		if(m_OptionBtn != null)
			UIEventListener.Get(m_OptionBtn).onClick = OnClickFunction;

		if(m_VideoAd != null)
			UIEventListener.Get(m_VideoAd).onClick = OnClickFunction;

        if(m_btnUpdateApp != null)
         UIEventListener.Get(m_btnUpdateApp).onClick = OnClickFunction;

		// Stage cells report both drag end and click; clicks join the centered stage and drag ends
		// finish stage-change detection.
		for(int i = 0; i < m_StageScrollObject.Length; i++)
		{
			if(m_StageScrollObject[i] != null)
			{
				UIEventListener.Get(m_StageScrollObject[i]).onDragEnd = OnMainDragEnd;
				UIEventListener.Get(m_StageScrollObject[i]).onClick = OnClickStage;
			}
		}

		if(m_FreeChestOpenBtn != null)
         UIEventListener.Get(m_FreeChestOpenBtn).onClick = OnClickChestFunction;
		
		if(m_SpecialChestOpenBtn != null)
         UIEventListener.Get(m_SpecialChestOpenBtn).onClick = OnClickChestFunction;

		// Lock, waiting and unlock buttons of every slot share one handler, which finds the slot
		// by comparing the sender to each button.
		for(int i = 0; i < m_ChestUIinfo.Length; i++)
		{
			if(m_ChestUIinfo[i].m_LockBtnObject != null)
			{
				UIEventListener.Get(m_ChestUIinfo[i].m_LockBtnObject).onClick = OnClickChestFunction;
			}

			if(m_ChestUIinfo[i].m_WaitingBtnObject != null)
			{
				UIEventListener.Get(m_ChestUIinfo[i].m_WaitingBtnObject).onClick = OnClickChestFunction;
			}

			if(m_ChestUIinfo[i].m_UnLockBtnObject != null)
			{
				UIEventListener.Get(m_ChestUIinfo[i].m_UnLockBtnObject).onClick = OnClickChestFunction;
			}
		}

		// Paired with the removal in OnDestroy so the network singleton does not keep calling into
		// a destroyed panel.
		MiniGolfNetwork.Instance.OnInterlockFacebookDelegate += InterlockFacebookCallback;

        if (m_SpecialChestOpen != null)
			m_SpecialChestOpen.gameObject.SetActive(true);

		// LoadStageInfo allocates m_stageEmblemInfo, which SetScrollView and RefreshStageUIInfo
		// index, and starts the asynchronous emblem loads.
		LoadStageInfo();

		UIScrollViewSmooth scrollViewSmooth = m_ScrollView.gameObject.GetComponent<UIScrollViewSmooth>();
		if(scrollViewSmooth != null)
			scrollViewSmooth.CenterOnChild.onCenter = (GameObject go) =>
			{
				StageUIInfo info = new StageUIInfo();
				UIMainSelectStageInfo[] statuslist = go.transform.GetComponentsInChildren<UIMainSelectStageInfo>();

				if(statuslist != null && statuslist.Length > 0)
				{
					m_preCurrentStage = m_iCurrentStage;

					m_iCurrentStage = statuslist[0].Index +1;

					if(m_preCurrentStage != m_iCurrentStage && !m_isArrowBtnClick)
						AudioManager.Instance.PlayAudioClip(m_MainDragAudio, AudioType.Effect);

					m_isArrowBtnClick = false;
				}

				// Runs even when the centered cell holds no stage info, so arrows and slot
				// animation follow whatever m_iCurrentStage now is.
				StageMinMaxCheck();
			};
	}

	public override void OnBackButton()
	{
		// Asks for confirmation; MiniGolfNetwork.OnAppQuit runs only if the player presses OK.
		UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.GameQuit, NoticeButtonType.CancelOk, MiniGolfNetwork.Instance.OnAppQuit, null);
	}

	void OnEnable()
	{
		// The video ad button is registered with AdManager only while the panel is enabled, and
		// removed again in OnDisable.
		if(m_VideoAd != null)
			AdManager.Instance.AddVideoAdBtn(m_VideoAd);
	}

    void OnDisable()
	{
		if(m_VideoAd != null)
			AdManager.Instance.RemoveVideoAdBtn(m_VideoAd);

		// If the panel is disabled while StartGemChestAni is running, the lines that hide these
		// objects at its end may not run, so they are hidden here.
		if(m_SpecialChestEffect != null && m_SpecialChestEffect.activeSelf)
		{
			m_SpecialChestEffect.SetActive(false); 
		}

		if(m_KeyGetAni != null && m_KeyGetAni.gameObject.activeSelf)
		{
			m_KeyGetAni.gameObject.SetActive(false);
		}

		// Clearing the handle lets the next request start a fresh label coroutine, since the start
		// sites only start one when the handle is null.
		if(m_SpecilaChestLabelShowCoroutine != null)
		{
			m_SpecilaChestLabelShowCoroutine = null;
		}
	}

	void OnDestroy()
	{
		MiniGolfNetwork.Instance.OnInterlockFacebookDelegate -= InterlockFacebookCallback;
	}

	/// <summary>
	/// Builds one emblem slot per stage and starts one asset-bundle load per stage row; the file
	/// name is mapped to the row index first so OnCompleteEmblemLoad can find the slot when the
	/// load finishes.
	/// </summary>
	void LoadStageInfo()
	{
		int count = DataManager.Instance.GetGolfStageCount();

		m_UnlockLastStageID = MiniGolfAccountManager.Instance.UnlockLastStageID;

		// maxIndex is inclusive, so with 10 stages the wrap content serves real indices 0 to 9.
		m_WrapStage.maxIndex = count-1;
		
        MaxStageCount = count;

		m_stageEmblemInfo = new GameObject[count];

		string strFileName = string.Empty;
		List<CRefStage> list = DataManager.Instance.ListGolfStageInfos;

		for(int i = 0; i < list.Count; i++)
		{
			// A null row is skipped, leaving its m_stageEmblemInfo entry null.
			if(list[i] == null)
				continue;

			strFileName = ResourceManager.GetStageEmblemFullName(list[i].EmblemAssetID, true);

			// Dictionary.Add throws on a duplicate key, so every stage needs its own emblem file
			// name.
			m_dicEmblem.Add(strFileName, i);
			ResourceManager.AssetBundleLoad(strFileName, AssetBundleObjectTypes.StageEmblemObject, OnCompleteEmblemLoad);
		}

        RefreshStageUIInfo();
	}

	bool m_isRunningOrderPopup = false;
	bool m_isLoginOrderPopup = false;
    bool m_isOnin = false;
	
    Dictionary<string, int> m_dicEmblem = new Dictionary<string, int>();
    private List<Action> m_listDelayPopup = new List<Action>();

	/// <summary>
	/// Starts the scroll to a newly unlocked stage. m_isRunningOrderPopup holds back the rate and
	/// update popups and chest tutorials. After one frame, m_isStageMoveProcess freezes Update's
	/// drag tracking and makes StageMinMaxCheck treat the next centering as part of the unlock;
	/// input is blocked and m_UnlockProcessStage, the distance to the unlocked stage, is passed to
	/// OnMoveScroll. CoPlayUnlockWait and StartUnLockAniWait finish the sequence, clear the flag
	/// and lift the block.
	/// </summary>
	IEnumerator PlayUnlock()
	{
		m_isRunningOrderPopup = true;
		yield return new WaitForEndOfFrame();
		m_isStageMoveProcess = true;
		UIPopupPanelManager.Instance.SetInputDefenceBlackBack(false,0,1);
		m_ScrollView.OnMoveScroll(m_UnlockProcessStage);
		yield return null;
	}

    /// <summary>
    /// Called once per emblem load; if the name is not in m_dicEmblem or the object is null,
    /// nothing happens.
    /// </summary>
    void OnCompleteEmblemLoad(bool is_default, string name, UnityEngine.Object obj)
    {
        if (m_dicEmblem.ContainsKey(name))
		{
			// The object already in the slot, if any, is replaced below: the new instance takes
			// its place in the hierarchy and takes over any download progress.
			GameObject tempObj = m_stageEmblemInfo[ m_dicEmblem[name] ];
			
			GameObject load = null;
			
			if(obj != null)
			{
				List<CRefStage> list = DataManager.Instance.ListGolfStageInfos;
				int totaltroppy = MiniGolfAccountManager.Instance.AccureTrophy;
				int index = m_dicEmblem[name];
				
				load = ResourceManager.Instantiate(obj);
				load.name = list[index].EmblemAssetID;
				m_stageEmblemInfo[index] = load;
				load.transform.parent = m_Contents.transform;
				load.transform.localScale = Vector3.one;

				// The stage-select tutorial marker is attached only to the first stage, and only
				// for a player with no games played who has not yet dismissed it.
				if(index == 0 && m_tutorialStageSelect != null && MiniGolfAccountManager.Instance.PlayerProfileInfo.i32TotalPlayCnt == 0 &&
				   PlayerPrefs.GetInt(MiniGolfAccountManager.playerpref_tutorialStageSelect, 0) == 0)
				{
					m_tutorialStageSelect.SetActive(true);
					m_tutorialStageSelect.transform.parent = load.transform;
					m_tutorialStageSelect.transform.localPosition = Vector3.zero;
				}
				
				UIMainSelectStageInfo stageinfo = load.GetComponent<UIMainSelectStageInfo>();

				if(stageinfo != null)
				{
					stageinfo.StageID = list[index].ID;
					stageinfo.Index = index;
					
					// The cover shows while accrued trophies are below the stage's requirement:
					// 150 trophies against a requirement of 200 keeps it covered, 200 or more
					// removes it.
					if(totaltroppy >= list[index].ReqTrophy)
					{
						stageinfo.SetActiveCover(false);
					}
					else
					{
						stageinfo.SetActiveCover(true);
					}
				}
				
				// Replacing an existing object: the new emblem copies its parent, local position,
				// rotation and active state so a cell showing it keeps showing the stage.
				if(tempObj != null)
				{
					load.transform.parent = tempObj.transform.parent;
					load.transform.localPosition = tempObj.transform.localPosition;
					load.transform.localRotation = tempObj.transform.localRotation;

					load.SetActive(tempObj.activeSelf);
					
					RefreshStageUIInfo();
					
					UIMainSelectStageInfo lastinfo = tempObj.GetComponent<UIMainSelectStageInfo>();
					
					if(lastinfo != null && stageinfo != null)
					{
						// An in-progress download on the old object is carried over to the new one
						// before the old object is destroyed.
						if(lastinfo.IsProgress)
						{
							stageinfo.ValidDownloadData(index+1);
							stageinfo.ProgressValue = lastinfo.ProgressValue;
							lastinfo.ClearProgress();
						}
					}
					
					Destroy(tempObj);
				}
				else
				{
					// With no previous object the emblem stays hidden under m_Contents until
					// SetScrollView parents it into a cell.
					RefreshStageUIInfo();
					load.SetActive(false);
				}

				// A default asset leaves its name in the dictionary, so a later callback for the
				// same name still finds its slot and replaces the default.
				if(!is_default)
					m_dicEmblem.Remove(name);
			}
		}
    }
    /// <summary>
    /// Dispatches header, option, video-ad and update-app buttons by comparing the sender with each
    /// field.
    /// </summary>
    private void OnClickFunction(GameObject go)
	{
		if(go == m_ProfileBtn)
		{
			UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelProfile, true);
			PrefabManager.Instance.panelProfile.SetOpenPopup(MiniGolfAccountManager.Instance.PlayerProfileInfo, true);
		}
		else if(go == m_FacebookLoginBtn)
		{
			FacebookManager.Instance.Login(null, true);
		}
		else if(go == m_OptionBtn)
		{
			UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupOption, true);
		}
		else if(go == m_VideoAd)
		{
            // Both failure handlers lift the touch block and show a notice; a completed video goes
            // to AdManager's own handler.
            AdManager.Instance.PlayRewardVideoMain(EAdsPlacementType.RewardCenter);
            AdManager.Instance.actionVideoCompleted = AdManager.Instance.OnVideoAdCompleted;
            AdManager.Instance.actionVideoNotCompleted = () =>
            {
                UIPopupPanelManager.Instance.CloseTouchDefence();
                UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.VideoAdInterrupt, NoticeButtonType.Ok, null, null);
            };
            AdManager.Instance.actionVideoNotAvailable = () =>
            {
                UIPopupPanelManager.Instance.CloseTouchDefence();
                UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.VideoAdEnough, NoticeButtonType.Ok, null, null);
            };
		}
        else if(go == m_btnUpdateApp)
        {
            OkClickUpdateApp();
        }
	}

    /// <summary>
    /// Whichever cell was clicked, the stage joined is m_iCurrentStage, the centered one. Checks
    /// run in order: the entry fee in coins (else the coin shop opens), then downloaded stage data
    /// (else the slot shows its download UI); only then are the intro animation and bar animations
    /// played and a multiplayer round joined.
    /// </summary>
    void OnClickStage(GameObject go)
	{
		for(int i = 0; i < m_StageScrollObject.Length; i++)
		{
			if(go == m_StageScrollObject[i])
			{
                CRefStage data = DataManager.Instance.GetGolfStageData(m_iCurrentStage, true);
                if (null != data)
                {
                    //비용 체크
                    if(!MiniGolfAccountManager.Instance.IsCoinCheck(data.EntryFee))
                    {
                        ShopManager.Instance.OnShopMovePopup(EItemType.Coin, null);
                        return;
                    }

                    if(!m_StageUidictionary[ m_iCurrentStage-1 ].m_stageInfo.ValidDownloadData(m_iCurrentStage))
                    {
                        m_StageUidictionary[ m_iCurrentStage-1 ].m_stageSlot.DownLoadActive(true);
                        return;
                    }
					if(m_MainAni != null && m_MainAniIntroClip != null)
						m_MainAni.Play(m_MainAniIntroClip.name);

					// Stored zero-based so GetStageInfoTexture can look up this stage's cell.
					m_SelectStage = m_iCurrentStage - 1;
					panelMiniGolfMainBottom.OnMatchingAnimation(false);
					panelMiniGolfMainTop.OnMatchingAnimation(false);
					JoinRound(m_iCurrentStage, false);
					m_SelectStageObj = go;

					// Clicking a stage counts as finishing the stage-select tutorial, and the
					// PlayerPrefs flag keeps it from being attached again.
					if(m_tutorialStageSelect != null && m_tutorialStageSelect.activeInHierarchy)
					{
						m_tutorialStageSelect.SetActive(false);
						PlayerPrefs.SetInt(MiniGolfAccountManager.playerpref_tutorialStageSelect, 1);
					}
                }

				break;
			}
		}		
	}

	/// <summary>
	/// Reverses the stage click: plays the out animation, restores the top and bottom bars,
	/// re-centers on the clicked cell and clears m_isMatchingStart so IsOrderPopup can report true
	/// again.
	/// </summary>
	public void OnMatchingOutAni()
	{
		if(m_MainAni != null && m_MainAniOutClip != null)
			m_MainAni.Play(m_MainAniOutClip.name);

		panelMiniGolfMainBottom.OnMatchingAnimation(true);
		panelMiniGolfMainTop.OnMatchingAnimation(true);
		
		if(m_SelectStageObj != null && m_ScrollView.centerOnChild != null)
			m_ScrollView.centerOnChild.CenterOn(m_SelectStageObj.transform);

		m_isMatchingStart = false;
	}

	/// <summary>
	/// Tracks drags in phases: on the first dragging frame it records the stage before the drag; on
	/// later frames, while dragging or settling, it recomputes m_iCurrentStage from the clip
	/// offset; after release, once the clip offset x is the same on two successive frames, it
	/// recomputes a last time and ends tracking. Nothing is tracked during the unlock scroll.
	/// </summary>
	void Update()
	{
		if(m_isStageMoveProcess)
			return;

		if(m_ScrollView.isDragging && !m_isScrollDraggCheck)
		{
			m_isScrollDraggCheck = true;
			m_preCurrentStage = m_iCurrentStage;
		}
		else if(m_ScrollView.isDragging || m_isScrollDraggCheck)
		{
			SetScrollMove();
		}


		if(!m_ScrollView.isDragging && m_isScrollDraggCheck)
		{
			if(m_ScroolxPoint != m_ScrollViewPanel.clipOffset.x)
				m_ScroolxPoint = m_ScrollViewPanel.clipOffset.x;
			else
			{
				SetScrollMove();
				m_isScrollDraggCheck = false;
			}
		}
	}

	void SetScrollMove()
	{
		// With an itemSize of 400 and a clip offset of 820, round(2.05) + 1 gives stage 3; the
		// clamp keeps overscroll at either end on a real stage.
		m_iCurrentStage = (int)Mathf.Round(m_ScrollViewPanel.clipOffset.x/m_StageObjectDistance) + 1;

		if(m_iCurrentStage < 1)
		{
			m_iCurrentStage = 1;
		}
		else if(m_iCurrentStage > MaxStageCount)
		{
			m_iCurrentStage = MaxStageCount;
		}
	}

	/// <summary>
	/// Shows the default picture and the account name first; for a Facebook-linked account it then
	/// requests the profile picture asynchronously and shows the Facebook last name instead.
	/// </summary>
	public void SetUserBaseInfo()
    {
		
		if(m_TextureMyPicture != null)
			m_TextureMyPicture.mainTexture = FacebookManager.Instance.DefaultTexture;
		
        if(m_LabelUserName != null)
            m_LabelUserName.text = MiniGolfAccountManager.Instance.Name;
		
        if (MiniGolfAccountManager.Instance.IsFacebookLogin)
        {
			// Uses the ID of the live SDK session when logged in, otherwise the Facebook ID stored
			// in the player profile.
			string fbid = FacebookManager.Instance.IsLoggedIn ? FacebookManager.Instance.FacebookID : MiniGolfAccountManager.Instance.PlayerProfileInfo.strFacebookUserID;
			
			FacebookManager.Instance.GetUserProfileTexture(fbid, GetUserProfileTexture, FacebookManager.FBTextureType.None);


            if(m_LabelUserName != null)
                m_LabelUserName.text = MiniGolfAccountManager.Instance.FacebookLastName;

		}

		// An empty country code falls back to the default flag texture.
		if(string.IsNullOrEmpty(MiniGolfAccountManager.Instance.CountryCode))
		{
			m_ProfileFlag.mainTexture = (Texture2D)ResourceManager.Load("Flag/DefaultFlag", true);
		}
		else
		{
			m_ProfileFlag.mainTexture = (Texture2D)ResourceManager.Load(CommonDefine.FlagPath( MiniGolfAccountManager.Instance.CountryCode), true);
		}

		m_LabelUserLV.text = MiniGolfAccountManager.Instance.Level.ToString();

		// The experience bar is always reset to empty here.
		m_SpriteUserExpbar.fillAmount = 0f;
	}

	/// <summary>
	/// Callback for the profile picture request; it replaces the default picture set in
	/// SetUserBaseInfo.
	/// </summary>
	private void GetUserProfileTexture(bool success, Texture2D texture)
	{
		if (m_TextureMyPicture != null)
		{
			m_TextureMyPicture.mainTexture = texture;
		}
	}

    public Texture GetUserTexture(long num)
    {
        return m_TextureProfile[num];
    }

	/// <summary>
	/// Ignored while a drag is still being tracked; the flag set here stops the centering callback
	/// from playing the drag sound for the arrow move.
	/// </summary>
	public void OnClickArrowFunction(GameObject go)
    {
		if(m_isScrollDraggCheck)
			return;

		m_isArrowBtnClick = true;

        if (go == m_LeftArrow)
        {
            MoveStageList(false);
        }
        else if (go == m_RightArrow)
        {
            MoveStageList(true);
        }
    }

	/// <summary>
	/// If the drag already changed the stage, arrows and slot are refreshed at once; otherwise
	/// StartDragEndCheck waits for the scroll to settle.
	/// </summary>
	public void OnMainDragEnd(GameObject go)
	{
		for(int i = 0; i <m_StageScrollObject.Length; i++)
		{
			if(m_StageScrollObject[i] == go)
			{
				if(m_preCurrentStage != m_iCurrentStage)
				{
					SetStageChange();
				}else{
					StopCoroutine(StartDragEndCheck());
					StartCoroutine(StartDragEndCheck());
				}
				
				break;
			}
		}
	}

	/// <summary>
	/// Checks each frame while drag tracking lasts and refreshes on the first frame the stage
	/// differs from the one before the drag; if the scroll settles on the same stage, it ends
	/// without a refresh.
	/// </summary>
	IEnumerator StartDragEndCheck()
	{

	    while(m_isScrollDraggCheck)
		{
			yield return null;
			
			if(m_preCurrentStage != m_iCurrentStage)
			{
				SetStageChange();
				yield break;
			}
		}
	}

	void SetStageChange()
	{

		StageMinMaxCheck();
	}

	/// <summary>
	/// Slides the scroll view by minusCheck cell widths at five cells per second with input
	/// blocked; for a 400-unit cell and minusCheck 1 that is 2000 units per second, about 0.2
	/// seconds. The wrap content is reset each frame so cells follow, and the loop ends when the
	/// position did not change across a frame.
	/// </summary>
	IEnumerator StartMoveStage(int minusCheck)
	{
		UIPopupPanelManager.Instance.SetInputDefenceBlackBack(false,0,1);
		Vector3 scrollPos = m_ScrollViewObject.transform.localPosition;
		
		Vector3 tempPos = Vector3.zero;
		
		while(true)
		{
			m_ScrollViewObject.transform.localPosition = Vector3.MoveTowards(m_ScrollViewObject.transform.localPosition, scrollPos + new Vector3(m_StageObjectDistance*minusCheck,0,0), m_StageObjectDistance*5f*Time.deltaTime);
			yield return null;

			if(tempPos == m_ScrollViewObject.transform.localPosition)
				break;
		
			tempPos = m_ScrollViewObject.transform.localPosition;

			m_WrapStage.ResetItem();
		}

       UIPopupPanelManager.Instance.CloseTouchDefence();
	}

	/// <summary>
	/// Does nothing at either end of the list; otherwise asks the scroll view to step right or
	/// left.
	/// </summary>
	private void MoveStageList(bool isRightCheck)
	{
		if(isRightCheck)
		{
			if(MaxStageCount == m_iCurrentStage)
				return;

			m_ScrollView.OnMoveScroll(true);
		}
		else
		{
			if(m_iCurrentStage == 1)
				return;

			m_ScrollView.OnMoveScroll(false);
		}
	}

	/// <summary>
	/// True from PlayUnlock until StartUnLockAniWait finishes; Update stops tracking drags and
	/// StageMinMaxCheck runs the unlock path while it is set.
	/// </summary>
	bool m_isStageMoveProcess;
	/// <summary>
	/// Stage count from the centered stage to the unlocked one, passed to OnMoveScroll by
	/// PlayUnlock.
	/// </summary>
	int m_UnlockProcessStage;
	/// <summary>
	/// Unlock ID last seen by this panel; OnIn compares it with the account's value to detect a new
	/// unlock.
	/// </summary>
	int m_UnlockLastStageID;
	bool m_isArrowBtnClick = false;
    /// <summary>
    /// Shows or hides the arrows by position: with 10 stages, stage 1 hides the left arrow and
    /// stage 10 the right. During an unlock, a centered stage short of m_UnlockLastStageID
    /// (compared directly as a stage number) scrolls again by the remaining distance, so unlock ID
    /// 5 seen from stage 3 scrolls 2 more; reaching it starts CoPlayUnlockWait. Otherwise the
    /// centered slot plays its normal animation.
    /// </summary>
    void StageMinMaxCheck()
    {
        if(MaxStageCount <= m_iCurrentStage)//last
        {
            m_RightArrow.SetActive(false);
		}
        else if(!m_RightArrow.activeSelf)
			m_RightArrow.SetActive(true);
		
        if(1 >= m_iCurrentStage)//first
        {
            m_LeftArrow.SetActive(false);
		}
        else if(!m_LeftArrow.activeSelf)
			m_LeftArrow.SetActive(true);

        if (m_StageUidictionary.ContainsKey(m_iCurrentStage-1) && m_isStageMoveProcess)
        {
                if (m_iCurrentStage != m_UnlockLastStageID)
                {
                    m_UnlockProcessStage = m_UnlockLastStageID - m_iCurrentStage;
                    StartCoroutine(PlayUnlock());
                }
                else
                {
                    StartCoroutine(CoPlayUnlockWait());
                }
		}
        else if(m_StageUidictionary.ContainsKey(m_iCurrentStage-1))
        {
            m_StageUidictionary[m_iCurrentStage - 1].m_stageSlot.Play(m_iCurrentStage, m_preCurrentStage, m_StageUidictionary[m_iCurrentStage - 1].m_stageInfo, false);
        }
	}

    /// <summary>
    /// Waits until the centered slot reports itself active, then plays its unlock version (last
    /// argument true) with the unlock sound; when the slot calls back, it switches to the normal
    /// state and waits for the lock animation to finish.
    /// </summary>
    IEnumerator CoPlayUnlockWait()
    {
        while (!m_StageUidictionary[m_iCurrentStage - 1].m_stageSlot._activeSelf)
        {
            yield return null;
        }
        m_StageUidictionary[m_iCurrentStage - 1].m_stageSlot.Play(m_iCurrentStage, m_preCurrentStage, m_StageUidictionary[m_iCurrentStage - 1].m_stageInfo, true);
		AudioManager.Instance.PlayAudioClip(m_UnLockAudioClip, AudioType.Effect);

		m_StageUidictionary[m_iCurrentStage - 1].m_stageSlot.onCallback = 
			() =>
			{
       		     m_StageUidictionary[m_iCurrentStage - 1].m_stageSlot.Play(m_iCurrentStage, m_preCurrentStage, m_StageUidictionary[m_iCurrentStage - 1].m_stageInfo, false);
				StartCoroutine(StartUnLockAniWait());
			};
    }

	/// <summary>
	/// Ends the unlock sequence after the slot's lock animation: clears unlock mode, shows the
	/// stage offer popup, lifts the input block and runs PlayPopup with the unlock flag so the
	/// chest refresh skips the chest add animation.
	/// </summary>
	IEnumerator StartUnLockAniWait()
	{
		while(m_StageUidictionary[m_iCurrentStage-1].m_stageSlot.aniLock.isPlaying)
		{
			yield return null;
		}
		
		m_isStageMoveProcess = false;
		ShopManager.Instance.OnStageOfferPopup();
		UIPopupPanelManager.Instance.CloseTouchDefence();
		PlayPopup(true);
	}

	/// <summary>
	/// Returns null when the stage joined last has no registered cell.
	/// </summary>
	public UITexture[] GetStageInfoTexture()
	{
		if(m_StageUidictionary.ContainsKey(m_SelectStage))
		{
			return m_StageUidictionary[m_SelectStage].m_stageInfo.GetStageinfoTexture();
		}

		return null;
	}

	protected override void OnIn(bool isFirstCall)
	{
		// Reassigned on every show, replacing whatever delegates the network singleton held
		// before.
		MiniGolfNetwork.Instance.OnAttachEquipItemDelegate = PrefabManager.Instance.panelMiniGolfMainEquip.SetEquipItemChange;
		MiniGolfNetwork.Instance.OnLevelUpEquipItemDelegate = PrefabManager.Instance.panelMiniGolfMainEquip.OnEquipItemUpgrade;

		// On later shows the intro animation and the top and bottom bars go back to their
		// pre-matching state after returning from a game.
		if(!isFirstCall)
		{
			if(m_MainAni != null && m_MainAniIntroClip != null)
				UIUtility.InitAnimation(m_MainAni.gameObject, m_MainAniIntroClip, 0f);

			panelMiniGolfMainBottom.OnInitMatchingAnimation();
			panelMiniGolfMainTop.OnInitMatchingAnimation();
		}

		// The gem chest reset timer is stopped here; SetSpecialChestUI, reached through PlayPopup,
		// starts it again if a reset time is still pending.
		if(m_StartSpecialChestTimeCoroutine != null)
		{
			StopCoroutine(m_StartSpecialChestTimeCoroutine);
			m_StartSpecialChestTimeCoroutine = null;
		}

		// Popup-order flags are cleared on each show; PlayUnlock, PlayPopup, PlayPopupRate and
		// PlayPopupUpdateApp set them again if they show something.
		m_isRunningOrderPopup = false;
		m_isLoginOrderPopup = false;

		SetVisibleBtnUpdate();

		if(m_SpecilaChestLabelShowCoroutine != null)
		{
			StopCoroutine(m_SpecilaChestLabelShowCoroutine);
			m_SpecilaChestLabelShowCoroutine = null;
		}

		m_SpecialChestShowTime = 0f;
		EquipManager.Instance.ClearOpponentEquipInfo();

		if(m_TrophyPointLabel != null)
			m_TrophyPointLabel.text = string.Format("{0}", MiniGolfAccountManager.Instance.PlayerProfileInfo.i32Trophy);
		
		StageMinMaxCheck();
		SetUserBaseInfo();

		if(MiniGolfAccountManager.Instance.IsFacebookLogin)
		{
            m_FacebookLoginBtn.SetActive(false);			
		}
		
        // 각 상점 데이타 요청
        ShopManager.Instance.OnShopSync();

		m_offerLollingTime = 10f;

        // 스테이지 해금 연출
		if(m_UnlockLastStageID != MiniGolfAccountManager.Instance.UnlockLastStageID)
		{
			m_UnlockLastStageID = MiniGolfAccountManager.Instance.UnlockLastStageID;

			int UnlockProcesStage = m_UnlockLastStageID - m_iCurrentStage;
			m_UnlockProcessStage = UnlockProcesStage;

			if(UnlockProcesStage <= 0)
			{
				PlayPopup();
            }
			else if(0 < UnlockProcesStage)
			{
				StartCoroutine(PlayUnlock());
			}
		}
		else
		{
			// With no new unlock, the bool returned by OnCoinOfferPopup is passed as PlayPopup's
			// unlock flag, which then controls the chest refresh.
			PlayPopup(ShopManager.Instance.OnCoinOfferPopup());
		}

		// The rate and update popups appear only on later shows and only if nothing above claimed
		// the popup order; the rate popup sets the flag itself, so at most one of the two appears.
		if(!isFirstCall)
		{
			if(!m_isRunningOrderPopup)
			{
				PlayPopupRate();
			}

			if(!m_isRunningOrderPopup)
			{
				PlayPopupUpdateApp();
			}
		}

        // Arrow listeners are reassigned on each show rather than once in Awake.
        if (m_LeftArrow != null)
            UIEventListener.Get(m_LeftArrow).onClick = OnClickArrowFunction;

        if (m_RightArrow != null)
            UIEventListener.Get(m_RightArrow).onClick = OnClickArrowFunction;

		UIUtility.InitAnimation(_gameObject, m_MainAniIntroClip, 0f);

		m_SelectStageObj = null;

        SetVideoRewardInfo();
        // IsOrderPopup returns false until the first OnIn has completed.
        m_isOnin = true;
	}

	protected override void OnOut()
	{
		// Clears the matching callbacks when the panel is hidden.
		MiniGolfNetwork.Instance.NotifyReadyToStartDelegate = null;
		MiniGolfNetwork.Instance.NotifyGameStartDelegate = null;
	}

	/// <summary>
	/// round is the one-based stage number; a stage without data does nothing. m_isMatchingStart
	/// stays set until OnMatchingOutAni.
	/// </summary>
	void JoinRound(int round, bool isSingle)
	{
        CRefStage data = DataManager.Instance.GetGolfStageData(round,true);

        if (null == data)
        {
            return;
        }

		RoundManager.Instance.SelectRoundID = data.ID;

        if (isSingle)
        {
            GolfPlayerManager.Instance.SetStageType(StageTypes.Single);
        }
        else// selecet round
        {
            GolfPlayerManager.Instance.SetStageType(StageTypes.Multi);
        }

		UIPopupPanelManager.Instance.CloseTutorialPopup();
		UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelVsMatching, false);
		m_isMatchingStart = true;
	}

	bool m_isMatchingStart = false;

    #region ChestUI
	/// <summary>
	/// One entry per stage, indexed from zero and filled as emblem loads finish.
	/// </summary>
	private GameObject[] m_stageEmblemInfo;


    /// <summary>
    /// Asking for the type already recorded returns early; both switches have only empty cases, so
    /// the effect is to record the new type.
    /// </summary>
    void OnShopOpen( ShopType s_type )
    {
        if (m_ShopType == s_type)
            return;
        switch( m_ShopType )
        {
            case ShopType.heart:break;
            case ShopType.cash:break;
            case ShopType.coin:break;
        }
        switch( s_type )
        {
            case ShopType.heart:break;
            case ShopType.cash:break;
            case ShopType.coin:break;
        }
        m_ShopType = s_type;
    }

    /// <summary>
    /// Re-points each registered cell at the current emblem object and its info when the index is
    /// within the emblem array and the cell already has a stage object, so a cell keeps up after a
    /// load replaces its emblem; arrows are refreshed afterwards.
    /// </summary>
    public void RefreshStageUIInfo()
    {
		int count = m_stageEmblemInfo.Length;

		foreach(var key in m_StageUidictionary.Keys)
        {
			if(key < count)
			{
				if(m_StageUidictionary[key].m_objStage != null)
				{
					m_StageUidictionary[key].m_objStage = m_stageEmblemInfo[key];
					m_StageUidictionary[key].m_stageInfo = m_stageEmblemInfo[key].GetComponent<UIMainSelectStageInfo>();
				}
			}
		}
        StageMinMaxCheck();
    }

	/// <summary>
	/// Called by the wrap content for each cell it positions; a realIndex outside 0 to
	/// MaxStageCount-1 hides the cell. A reused cell may still hold another stage's emblem, so
	/// every stage info under it is hidden before the emblem for realIndex is parented in.
	/// </summary>
	public void SetScrollView(GameObject go, int wrapIndex, int realIndex)
	{
		if(realIndex >= 0)
		{
			if(realIndex < MaxStageCount)
			{
				if(!go.gameObject.activeSelf)
				{
					go.gameObject.SetActive(true);
				}

				if(m_StageUidictionary.ContainsKey(realIndex))
				{
					UIMainSelectStageInfo[] statuslist = go.transform.GetComponentsInChildren<UIMainSelectStageInfo>();
					for(int i = 0; i < statuslist.Length; i++)
					{
						statuslist[i].SetActive(false);
					}

					// For a known index the emblem is parented under the cell first recorded for
					// that index, while the slot component is taken from go.
					m_StageUidictionary[realIndex].m_objStage = m_stageEmblemInfo[realIndex];
					m_StageUidictionary[realIndex].m_objStage.transform.parent = m_StageUidictionary[realIndex].m_GameObject.transform;
					m_StageUidictionary[realIndex].m_stageInfo = m_stageEmblemInfo[realIndex].GetComponent<UIMainSelectStageInfo>();
                    m_StageUidictionary[realIndex].m_stageSlot = go.GetComponent<UIMainSelectStageSlot>();

					m_StageUidictionary[realIndex].m_objStage.SetActive(true);
				}
				else
				{
					UIMainSelectStageInfo[] statuslist = go.transform.GetComponentsInChildren<UIMainSelectStageInfo>();
					for(int i = 0; i < statuslist.Length; i++)
					{
						statuslist[i].SetActive(false);
					}

					// The first time an index appears, its cell is registered and the emblem is
					// reset to the cell's origin with identity rotation and unit scale.
					StageUIInfo info = new StageUIInfo();
					info.m_GameObject = go;
                    info.m_stageSlot = go.GetComponent<UIMainSelectStageSlot>();
					info.m_stageInfo = m_stageEmblemInfo[realIndex].GetComponent<UIMainSelectStageInfo>();
					info.m_objStage = m_stageEmblemInfo[realIndex];
					m_StageUidictionary.Add(realIndex,info);
					
					m_StageUidictionary[realIndex].m_objStage.transform.parent = m_StageUidictionary[realIndex].m_GameObject.transform;
					m_StageUidictionary[realIndex].m_objStage.SetActive(true);
					m_StageUidictionary[realIndex].m_objStage.transform.localPosition = Vector3.zero;
					m_StageUidictionary[realIndex].m_objStage.transform.localRotation = Quaternion.identity;
					m_StageUidictionary[realIndex].m_objStage.transform.localScale = Vector3.one;

					StageMinMaxCheck();
				}
			}
			else
			{
				go.gameObject.SetActive(false);
			}
		}
		else
		{
			go.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Refreshes the chest slots, the free chest and the offer rotation together; the unlock flag
	/// is passed to the chest slots.
	/// </summary>
	public void OnResetUI(bool _isUnlock = false)
	{
		SetVictoryChestUI(_isUnlock);
		SetFreeChestUI();
        InitOfferBtn();
	}

	/// <summary>
	/// Animates the gem chest gauge from the stored gem count to the next amount over the key
	/// animation's length; with a start of 20, an end of 50 and a cost of 100, halfway through the
	/// label reads 35/100 and the gauge is at 0.35. The label then stays visible for 3 seconds.
	/// With the unlock flag, any pending animation is dropped and the count jumps to the next
	/// amount.
	/// </summary>
	IEnumerator StartGemChestAni(bool _isUnlock)
	{
		if(_isUnlock)
		{
			ChestManager.Instance.IsGemChestAction = false;
			MiniGolfAccountManager.Instance.GemChestCount = ChestManager.Instance.GemChestNextGemAmout;
		}
		
		if(ChestManager.Instance.IsGemChestAction)
		{
			ChestManager.Instance.IsGemChestAction = false;
			
			
			if(m_SpecialChestEffect != null && m_KeyGetAni.clip != null)
			{
				m_SpecialChestEffect.SetActive(true);
				m_KeyGetAni.gameObject.SetActive(true);

				AudioManager.Instance.PlayAudioClip(m_KeyAppearAudio, AudioType.Effect);
				SetVisibleSpecialChestLabel(true);
				
				float playTime = TimeHelper.time;
				float durTime = m_KeyGetAni.clip.length;

				int startnum = MiniGolfAccountManager.Instance.GemChestCount;
				int endnum = ChestManager.Instance.GemChestNextGemAmout;
				int cost = ChestManager.Instance.GemChestCost;
				
				m_SpecialChestGause.fillAmount = (float)startnum/(float)cost;
				m_SpecialChestCountLabel.text = string.Format("{0:###,0}/{1:###,0}", startnum, cost);
				
				float dur01 = 0f;
				int curnum = 0;
				while(TimeHelper.time < playTime + durTime)
				{
					dur01 = Mathf.Clamp01((TimeHelper.time - playTime)/durTime);
					curnum = (int)((endnum- startnum) * dur01) + startnum;
					
					m_SpecialChestGause.fillAmount = (float)curnum/(float)cost;
					m_SpecialChestCountLabel.text = string.Format("{0:###,0}/{1:###,0}", curnum, cost);
					yield return null;
				}
	
				m_KeyGetAni.gameObject.SetActive(false);
				m_SpecialChestEffect.SetActive(false);

				m_SpecialChestShowTime = TimeHelper.time + 3f;

				if(m_SpecilaChestLabelShowCoroutine == null)
				{
					m_SpecilaChestLabelShowCoroutine = SpecilaChestLabelShowCoroutine();
					StartCoroutine(m_SpecilaChestLabelShowCoroutine);
				}
			}
			
			// The stored count is advanced to the next amount whether or not the animation objects
			// exist, and the UI is redrawn with the appear sound enabled.
			MiniGolfAccountManager.Instance.GemChestCount = ChestManager.Instance.GemChestNextGemAmout;
			
			SetSpecialChestUI(true);
		}
		else
		{
			SetVisibleSpecialChestLabel(false);
			SetSpecialChestUI(false);
		}		
	}

    /// <summary>
    /// Showing the label restores full alpha, since the fade coroutine may have left it partly
    /// transparent.
    /// </summary>
    private void SetVisibleSpecialChestLabel(bool visible)
	{
		if(m_SpecialChestCountLabel == null)
			return;
		
		if(visible)
		{
            var c = m_SpecialChestCountLabel.color;
		    c.a = 1f;
            m_SpecialChestCountLabel.color = c;
		}
		m_SpecialChestCountLabel.gameObject.SetActive(visible);
	}
	
	/// <summary>
	/// Keeps the label visible until m_SpecialChestShowTime; in the last second alpha equals the
	/// time left, so 0.4 seconds left gives alpha 0.4. A click that pushes the show time 3 seconds
	/// ahead raises alpha back to 1. Alpha is restored and the label hidden at the end, and the
	/// cleared handle lets the next request start a new run.
	/// </summary>
	IEnumerator SpecilaChestLabelShowCoroutine()
	{
		SetVisibleSpecialChestLabel(true);
		
		Color color = m_SpecialChestCountLabel.color;
		float remainTime = 0f;
		do
		{
			remainTime = m_SpecialChestShowTime - TimeHelper.time;
			if(remainTime < 1f)
			{
				color.a = remainTime;
				m_SpecialChestCountLabel.color = color;
			}
			else if(m_SpecialChestCountLabel.color.a < 1f)
			{
				color.a = 1f;
				m_SpecialChestCountLabel.color = color;
			}
			
			yield return null;
		}
		while(remainTime >= 0f);

		color.a = 1f;
		m_SpecialChestCountLabel.color = color;
		
		SetVisibleSpecialChestLabel(false);
		
		m_SpecilaChestLabelShowCoroutine = null;
	}

	/// <summary>
	/// The free chest button opens a free chest. The gem chest button acts only while the count is
	/// shown rather than the reset countdown; it shows the label for 3 seconds and asks
	/// ChestManager to open the chest. A slot's unlock button completes the opening; its lock or
	/// waiting button opens the guaranteed-chest popup when the chest promises rare or epic cards,
	/// otherwise the common chest popup.
	/// </summary>
	private void OnClickChestFunction(GameObject go)
	{
		if(m_FreeChestOpenBtn == go)
		{
            ChestManager.Instance.OpenFreeChest();
		}
		else if(m_SpecialChestOpenBtn == go)
		{
			if(m_SpecialChestCount.activeSelf)
			{
				m_SpecialChestShowTime = TimeHelper.time + 3f;
				
				if(m_SpecilaChestLabelShowCoroutine == null)
				{
					m_SpecilaChestLabelShowCoroutine = SpecilaChestLabelShowCoroutine();
					StartCoroutine(m_SpecilaChestLabelShowCoroutine);
				}
				
				ChestManager.Instance.OpenSpecialChest();
			}
		}
		else
		{
			int index = -1;
			for(int i = 0; i < m_ChestUIinfo.Length; i++)
			{
                if (m_ChestUIinfo[i].m_LockBtnObject == go)
				{
					index = i;
				}
				else if(m_ChestUIinfo[i].m_WaitingBtnObject == go)
				{
					index = i;
				}
				else if(m_ChestUIinfo[i].m_UnLockBtnObject == go)
				{
                    index = i;
                    ChestManager.Instance.OnOpenComplete(index, false);
					return;
				}
								
				if(index != -1)
				{
					Chestinfo info = ChestManager.Instance.GetBaseChestID(index);

					if(info.m_Configinfo.MinRareCardAmount > 0 || info.m_Configinfo.MinEpicCardAmount > 0)
					{
						UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonGuaranteeChest, true);
						PrefabManager.Instance.panelPopupCommonGuaranteeChest.Play(index, true);
					}
					else
					{
						UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonChest, true);
						PrefabManager.Instance.panelPopupCommonChest.Play(index, false);
					}
					return;
				}
			}
		}
	}

    public void SetVictoryChestUI(bool _isUnlock)
    {
		// The countdown was started by name, so it can be stopped by name before the slots are
		// rebuilt.
		StopCoroutine("ChestOpenCheck");
		
        int index = ChestManager.Instance.GetChestAddIndex();

        bool _isChestAdd = false;
        
        Chestinfo openChest = ChestManager.Instance.GetOpenChestinfo();
        
        for(int i = 0; i < m_ChestUIinfo.Length; i++)
        {
            if(m_ChestUIinfo[i].m_EmptyObject != null )
                m_ChestUIinfo[i].m_EmptyObject.SetActive(false);

            if(m_ChestUIinfo[i].m_WaitingObject != null)
                m_ChestUIinfo[i].m_WaitingObject.SetActive(false);

            if(m_ChestUIinfo[i].m_LockObject != null)
                m_ChestUIinfo[i].m_LockObject.SetActive(false);

            if(m_ChestUIinfo[i].m_UnLockObject != null)
                m_ChestUIinfo[i].m_UnLockObject.SetActive(false);

			if(m_ChestUIinfo[i].m_PaticleObject != null)
				m_ChestUIinfo[i].m_PaticleObject.SetActive(false);

			if(m_ChestUIinfo[i].m_TutorialObject != null)
				m_ChestUIinfo[i].m_TutorialObject.SetActive(false);

            Chestinfo info = ChestManager.Instance.GetBaseChestID(i);
            if (info == null)
                continue;

            // A slot counts as empty when it has no stage ID, no chest ID or no state.
            if (info.m_ChestStageID == 0 || info.m_State == BaseChestState.None || info.m_ChestID == 0)
            {
                if (m_ChestUIinfo[i].m_EmptyObject != null)
                    m_ChestUIinfo[i].m_EmptyObject.SetActive(true);
            }
            else
            {
                if (info.m_State == BaseChestState.Lock)
                {
                	if(info.m_Configinfo != null && m_ChestUIinfo[i].m_LockSprite != null)
					{
						m_ChestUIinfo[i].m_LockSprite.spriteName = info.m_Configinfo.ChestIconID + "Small";
					}

					// While another chest is opening, the lock slot shows its message object in
					// place of the tap hint.
					if(openChest == null)
					{
						ActiveLockObject(true, i);
					}
					else
					{
						ActiveLockObject(false, i);
					}

					// The chest just added from a win gets the add animation, unless this refresh
					// follows an unlock; other locked chests show their lock group at once.
					if(index == info.m_ChestIndex && !_isUnlock)
					{
						StartCoroutine(StartAddAni(i, info.m_ChestID));
						_isChestAdd = true;
					}
                    else if(m_ChestUIinfo[i].m_LockObject != null)
                    {
                        if(m_ChestUIinfo[i].m_GetAni != null)
                        {
                            UIUtility.InitAnimation(m_ChestUIinfo[i].m_GetAni, m_GetChestAniClip[i].name, -1F);
						}
                        
                        m_ChestUIinfo[i].m_LockObject.SetActive(true);

						ChestOpenTutorial(i,info.m_ChestID,true);
					}
						
                }

                if (info.m_State == BaseChestState.Waiting)
                {
                    if(m_ChestUIinfo[i].m_WaitingObject != null)
					{
						m_ChestUIinfo[i].m_WaitingObject.SetActive(true);

						// The open-chest tutorial for a waiting chest runs only until the
						// PlayerPrefs flag is set.
						if(PlayerPrefs.GetInt("tutoopenchest", 0) == 0)
						{
						 	ChestOpenTutorial(i,info.m_ChestID,false);
						}
					}
						
					if(info.m_Configinfo != null && m_ChestUIinfo[i].m_WaitSprite != null)
					{
						m_ChestUIinfo[i].m_WaitSprite.spriteName = info.m_Configinfo.ChestIconID + "Small";
					}

                    StartCoroutine("ChestOpenCheck");
                }

                if (info.m_State == BaseChestState.Open)
                {
                    if(m_ChestUIinfo[i].m_UnLockObject != null)
                        m_ChestUIinfo[i].m_UnLockObject.SetActive(true);

					if(info.m_Configinfo != null && m_ChestUIinfo[i].m_UnLockSprite != null)
					{
						m_ChestUIinfo[i].m_UnLockSprite.spriteName = info.m_Configinfo.ChestIconID + "Small";
					}
                }
            }
        }

        // StartAddAni runs the gem chest animation itself, so it is started here only when no add
        // animation was started.
        if (!_isChestAdd)
		{
			StartCoroutine(StartGemChestAni(_isUnlock));
		}
    }

	/// <summary>
	/// Shows exactly one of the tap hint and the lock message for slot i.
	/// </summary>
	void ActiveLockObject(bool _isActive, int i)
	{
		if(m_ChestUIinfo[i] != null)
		{
			if(m_ChestUIinfo[i].m_LockTapMsgObject != null)
				m_ChestUIinfo[i].m_LockTapMsgObject.SetActive(_isActive);
			
			if(m_ChestUIinfo[i].m_LockMsgObject != null)
				m_ChestUIinfo[i].m_LockMsgObject.SetActive(!_isActive);
		}
	}
	
	/// <summary>
	/// Shows the slot as empty while the gem chest animation runs, then reveals the lock with
	/// particles, plays the get clip to its end and switches to the looping lock clip. Input is
	/// blocked throughout when the first-step chest tutorial will show, and unblocked at the end.
	/// </summary>
	IEnumerator StartAddAni(int index, int chestGrade)
    {
		bool isInputBlock = false;

		if(IsChestOpenTutorial(index, chestGrade, true))
		{
			isInputBlock = true;
			UIPopupPanelManager.Instance.SetInputDefenceBlackBack(false, 0, 1);
		}
		
		if(m_ChestUIinfo[index].m_EmptyObject != null)
            m_ChestUIinfo[index].m_EmptyObject.SetActive(true);
		
		yield return StartCoroutine(StartGemChestAni(false));
		
		if(m_ChestUIinfo[index].m_EmptyObject != null)
			m_ChestUIinfo[index].m_EmptyObject.SetActive(false);
		
		if(m_ChestUIinfo[index].m_LockObject != null)
            m_ChestUIinfo[index].m_LockObject.SetActive(true);
			
        if (m_ChestUIinfo[index].m_PaticleObject != null)
            m_ChestUIinfo[index].m_PaticleObject.SetActive(true);
		
        if(m_ChestUIinfo[index].m_GetAni != null)
        {
            m_ChestUIinfo[index].m_GetAni.Play(m_GetChestAniClip[index].name);
            
            while(m_ChestUIinfo[index].m_GetAni.isPlaying)
            {
            	yield return null;
            }
            m_ChestUIinfo[index].m_GetAni.Play(m_ChestlockLoopClip.name);
		}

		if(ChestOpenTutorial(index, chestGrade, true))
		{
			UIPopupPanelManager.Instance.CloseTouchDefence();
		}
		else if(isInputBlock)
		{
			UIPopupPanelManager.Instance.CloseTouchDefence();
		}
    }

	/// <summary>
	/// Side-effect-free check of ChestOpenTutorial's first-step condition, used to decide on the
	/// input block before the animation starts.
	/// </summary>
	bool IsChestOpenTutorial(int slotIndex, int chestGrade, bool isFirstStep)
	{
		if(isFirstStep)
		{
			if(m_isLoginOrderPopup || m_isRunningOrderPopup)
				return false;
		}
		
		// Convert.ToInt32 throws on text that is not a number, so the config value must hold a
		// chest ID.
		string strTIndex = DataManager.Instance.GetCommonConfig<string>("Tutorial_Chest");
		
		if(chestGrade != System.Convert.ToInt32(strTIndex))
			return false;
		
		if(slotIndex == 0 && isFirstStep)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Shows the chest tutorial on slot 0 when its chest ID equals the configured tutorial chest
	/// and returns true if it was shown. A first step is skipped while login or order popups are
	/// pending; a later step returns true only if the slot has a tutorial object.
	/// </summary>
	bool ChestOpenTutorial(int slotIndex, int chestGrade, bool isFirstStep)
	{
		if(isFirstStep)
		{
			if(m_isLoginOrderPopup || m_isRunningOrderPopup)
				return false;
		}

		string strTIndex = DataManager.Instance.GetCommonConfig<string>("Tutorial_Chest");

		if(chestGrade != System.Convert.ToInt32(strTIndex))
			return false;
		
		if(slotIndex == 0)
		{
			if(isFirstStep)
			{
				UIPopupPanelManager.Instance.PlayTutorialPopup(m_ChestUIinfo[0].m_SlotObject, m_ChestUIinfo[0].m_SlotObject.transform.parent);

				if(m_ChestUIinfo[0].m_TutorialObject != null)
					m_ChestUIinfo[0].m_TutorialObject.SetActive(true);

				return true;
			}
			else
			{
				UIPopupPanelManager.Instance.PlayTutorialPopup(m_ChestUIinfo[0].m_SlotObject, m_ChestUIinfo[0].m_SlotObject.transform.parent);

				if(m_ChestUIinfo[0].m_TutorialObject != null)
				{
					m_ChestUIinfo[0].m_TutorialObject.SetActive(true);
					return true;
				}
					
			}
		}

		return false;
	}

	/// <summary>
	/// Counts down the opening chest once per second against server time and prices an instant
	/// open. The price per unit of TotalOpenTime is applied to the minutes left, with any leftover
	/// seconds counting as one more minute: a cost of 60 over 240 gives 0.25, and 13m 20s left
	/// gives 14 × 0.25 = 3.5, rounded up to 4. The price is capped at TotalOpenCost, and the slot
	/// is unlocked when the time runs out.
	/// </summary>
	IEnumerator ChestOpenCheck()
    {
        Chestinfo info = ChestManager.Instance.GetOpenChestinfo();
        if(info == null)
        {
            yield break;
        }
        // m_OpenTime holds DateTime ticks of the moment the chest finishes opening.
        DateTime dt = new DateTime(info.m_OpenTime);

        CRefTreasureChest chestinfo = DataManager.Instance.GetChestConfig(info.m_ChestID);
		
		if(chestinfo == null)
			yield break;

        float price = (float)chestinfo.TotalOpenCost / (float)chestinfo.TotalOpenTime;
        int i = info.m_ChestIndex;

        int addPrice = 0;

        while (true)
        {
            // 남은 시간 날짜 를 구한다지인 시간에서 현재 델타 타임을 뺌
            TimeSpan ts = dt - MiniGolfNetwork.Instance.ServerTime;
            addPrice = (int)ts.TotalMinutes;

            if (ts.Hours >= 1)
            {
                m_ChestUIinfo[i].m_TimeLabel.text = string.Format("{0}h {1}m", ts.Hours, ts.Minutes);
            }
            else
            {
                //미니초까지 같이 표현할 경우 소수점 발생 , OPENCOST에 소수점 경우 서버응답 불가
                m_ChestUIinfo[i].m_TimeLabel.text = string.Format("{0}m {1}s", ts.Minutes, ts.Seconds);

            }

			if(ts.Seconds > 0)
				addPrice ++;

			int totalprice = (int)Math.Ceiling(addPrice * price);
			
			if(totalprice > chestinfo.TotalOpenCost)
				totalprice = chestinfo.TotalOpenCost;

			m_ChestUIinfo[i].m_OpenCostLabel.text = totalprice.ToString("n0");
           
			// 시간체크 이벤트 및 바인드 
			
			if(ts.Ticks <= 0)
			{
				ChestManager.Instance.OnUnLockChest(i);
				yield break;
			}

            yield return new WaitForSeconds(1);
        }
    }

	public void SetFreeChestUI()
	{
		// More than two stored free chests are shown as two.
		int freecount = MiniGolfAccountManager.Instance.FreeChestCount;

        if(2 < freecount)
            freecount = 2;
		
		if(1 <= freecount)
		{
            if(m_FreeChestOpen != null)
                m_FreeChestOpen.SetActive(true);

            if(m_FreeChestOpenTimeLabel != null)
                m_FreeChestOpenTimeLabel.gameObject.SetActive(false);
		}
		else
		{
            if(m_FreeChestOpen != null)
                m_FreeChestOpen.SetActive(false);
            
            if(m_FreeChestOpenTimeLabel != null)
                m_FreeChestOpenTimeLabel.gameObject.SetActive(true);
		}

		if(m_FreeChestSprite != null)
        {
            for (int i = 0; i < m_FreeChestSprite.Length; i++)
			{
				if(i < freecount)
				{
					m_FreeChestSprite[i].spriteName = m_ChestOnSpriteName;
				}
				else
				{
					m_FreeChestSprite[i].spriteName = m_ChestOffSpriteName;
				}
			}
		}

		// The clip for two chests is reset first, then clip count minus one plays: 1 chest plays
		// clip 0 and 2 chests play clip 1.
		if(m_FreeChestAni != null && m_FreeChestAniClip[1] != null)
		{
			UIUtility.InitAnimation(m_FreeChestAni, m_FreeChestAniClip[1].name, 0);
		}
		
		if(freecount > 0 && m_FreeChestAni != null && m_FreeChestAniClip.Length >= (freecount -1))
		{
			m_FreeChestAni.Play(m_FreeChestAniClip[freecount-1].name);
		}

		// The recharge timer runs only while a slot is free, and StartCoroutine needs the panel
		// object active in the hierarchy.
		if(freecount < 2 && _gameObject.activeInHierarchy)
		{
			StopCoroutine("StartFreeChestTime");
			StartCoroutine("StartFreeChestTime");
		}
	}

	/// <summary>
	/// The next free chest is due at the last charge tick plus the configured minutes: a charge at
	/// 10:00 with 30 minutes gives 10:30, shown at 10:12:05 as 17m 55s. When it is due,
	/// ChestManager adds the chest and the loop ends.
	/// </summary>
	IEnumerator StartFreeChestTime()
    {
		long _time = MiniGolfAccountManager.Instance.FreeChestChargeTick;
		DateTime dt = new DateTime(_time);
		int info = DataManager.Instance.GetCommonConfig<int>("Free_Chest_Recharge_Time");
		dt = dt.AddMinutes(info);
        while (true)
        {
            // 남은 시간 날짜 를 구한다지인 시간에서 현재 델타 타임을 뺌
            TimeSpan ts = dt - MiniGolfNetwork.Instance.ServerTime;
            if (ts.Hours >= 1)
            {
                m_FreeChestOpenTimeLabel.text = string.Format("{0}h {1}m", ts.Hours, ts.Minutes);
            }
            else
            {
                m_FreeChestOpenTimeLabel.text = string.Format("{0}m {1}s", ts.Minutes, ts.Seconds);
            }

			// 시간체크 이벤트 및 바인드
			
			if(ts.Ticks <= 0)
			{

				ChestManager.Instance.OnFreeChestAdd();
				yield break;
			}

            yield return new WaitForSeconds(1);
        }
    }

	public void SetSpecialChestUI(bool appearCheck = false)
	{
		int count = MiniGolfAccountManager.Instance.GemChestCount;
		int maxcount = ChestManager.Instance.GemChestCost;
		
		// Shows the count with thousands grouping, so 1234 of 2000 reads 1,234/2,000, and fills
		// the gauge to the same fraction.
		m_SpecialChestCountLabel.text = string.Format("{0:###,0}/{1:###,0}", count, maxcount);
		m_SpecialChestGause.fillAmount = (float)count/(float)maxcount;

		bool OpenCheck = true;
		
		// While a reset time is pending, the countdown replaces the count and the timer starts
		// only if no timer is running.
		if(ChestManager.Instance.GemChestResetTime > 0)
		{
			m_SpecialChestCount.SetActive(false);
            m_SpecialChestResetTime.gameObject.SetActive(true);

			if(m_StartSpecialChestTimeCoroutine == null)
			{
				m_StartSpecialChestTimeCoroutine = StartSpecialChestTime();
				StartCoroutine(m_StartSpecialChestTimeCoroutine);
			}
		}
		else
		{
			m_SpecialChestCount.SetActive(true);
			m_SpecialChestResetTime.gameObject.SetActive(false);

			if(m_StartSpecialChestTimeCoroutine != null)
			{
				StopCoroutine(m_StartSpecialChestTimeCoroutine);
				m_StartSpecialChestTimeCoroutine = null;
			}
			
			// A full count shows the key sprite, the open animation and the effect; the unlock
			// sound plays only when the caller asks for it.
			if(count >= maxcount)
			{
				if(appearCheck)
				{
					AudioManager.Instance.PlayAudioClip(m_KeyChestUnlockAudio, AudioType.Effect);
				}
				
				if(m_SpecialChestOpen != null)
				{
					m_SpecialChestOpen.spriteName = "ChestKey";
				}
				
				m_SpecialChestAni.Play(m_FreeChestAniClip[2].name);
				m_SpecialChestOpenEffect.SetActive(true);

				OpenCheck = false;
			}
		}

		if(OpenCheck)
		{
			if(m_SpecialChestOpen != null)
			{
				m_SpecialChestOpen.spriteName = "ChestKeyEmpty";
			}
			UIUtility.InitAnimation(m_SpecialChestAni, m_FreeChestAniClip[2].name, 0);
			m_SpecialChestOpenEffect.SetActive(false);
		}
	}

	/// <summary>
	/// Ends at once if the reset label is hidden or no reset time is set; otherwise counts down to
	/// the reset tick against server time.
	/// </summary>
	IEnumerator StartSpecialChestTime()
    {
		if(m_SpecialChestResetTime == null ||
		   !m_SpecialChestResetTime.gameObject.activeSelf)
		{
			yield break;
		}
		
		if(ChestManager.Instance.GemChestResetTime <= 0)
		{
			yield break;
		}
		
		long _time = ChestManager.Instance.GemChestResetTime;
		DateTime dt = new DateTime(_time);
        while (true)
        {
            // 남은 시간 날짜 를 구한다지인 시간에서 현재 델타 타임을 뺌
            TimeSpan ts = dt - MiniGolfNetwork.Instance.ServerTime;
            if (ts.Hours >= 1)
            {
                m_SpecialChestResetTime.text = string.Format("{0}h {1}m", ts.Hours, ts.Minutes);
            }
            else
            {
                m_SpecialChestResetTime.text = string.Format("{0}m {1}s", ts.Minutes, ts.Seconds);
            }

			// 시간체크 이벤트 및 바인드
			
			if(ts.Ticks <= 0)
			{
				break;
			}

            yield return new WaitForSeconds(1);
        }

		
		// The handle is cleared before SetSpecialChestUI runs, so that call can start a new timer
		// if another reset time is pending.
		m_StartSpecialChestTimeCoroutine = null;
		ChestManager.Instance.InitGemChestStageInfo();
		SetSpecialChestUI();
    }
    #endregion ChestUI

    /// <summary>
    /// Refreshes the chest UI, then shows at most one pending item in this order: restore rewards,
    /// system gifts, then the previous rank result; any of them sets m_isLoginOrderPopup, which
    /// suppresses first-step chest tutorials and makes IsOrderPopup false.
    /// </summary>
    private void PlayPopup(bool _isUnlock = false)
    {
        OnResetUI(_isUnlock);

        if(0 < GiftManager.Instance.GetRetoreList.Count)
        {
            GiftManager.Instance.PlayRestoreReward(false);
            m_isLoginOrderPopup = true;
        }
        else if (0 < GiftManager.Instance.GetSystemGiftList.Count)
        {
            GiftManager.Instance.PlaySystemReward(false);
            m_isLoginOrderPopup = true;
        }else if(RankManager.Instance.IsPrevRankCheck())
        {
            m_isLoginOrderPopup = true;
        }
    }

    private void InterlockFacebookCallback(long pid, string accesskey)
    {
        // Only a callback for this account's PID hides the Facebook button and refreshes the
        // header.
        if (MiniGolfAccountManager.Instance.PID == pid)
        {
            m_FacebookLoginBtn.SetActive(false);
            SetUserBaseInfo();
        }
    }
	
	/// <summary>
	/// Restarts the rotation by name so only one instance runs at a time.
	/// </summary>
	public void InitOfferBtn()
	{
		StopCoroutine("OfferBtnRolling");
		StartCoroutine("OfferBtnRolling");
	}
	
	/// <summary>
	/// Collects eligible offers in a fixed order (coin, unlock, special) and hides all three
	/// buttons. An offer is eligible when its product exists, suits this client version and passes
	/// the duplicate-purchase check. With none, the background is hidden; with one, it stays shown;
	/// with several, each shows for m_offerLollingTime seconds in turn, resuming at m_OfferIndex.
	/// </summary>
	IEnumerator OfferBtnRolling()
	{
		bool isOfferCheck = false;
		
		List<GameObject> _list = new List<GameObject>();
		
		for(int i = 0; i < 3; i++)
		{
			switch(i)
			{
			case 0:
				if(m_CoinOfferBtn != null)
				{
					CShopOfferInfo offer = ShopManager.Instance.GetOffer(EShopSectionType.Stake3Offer);
					
					if(offer != null)
					{
						CRefShopStake3Offer refOfferInfo = DataManager.Instance.GetCoinOfferInfo(offer.i32ID);
						if(refOfferInfo != null)
						{
							CRefShopProduct refProductInfo = DataManager.Instance.GetProduct(refOfferInfo.ProductID);
							
							if(refProductInfo != null && ShopManager.Instance.IsClientVersen(refProductInfo) && ShopManager.Instance.IsDuplicationBuy(refProductInfo.ID))
							{
								if(m_CoinOfferAmount != null)
									m_CoinOfferAmount.text = refProductInfo.ItemAmount.ToString("n0");
								
								if(m_CoinOfferPrice != null)
									m_CoinOfferPrice.text = ShopManager.Instance.GetPriceString(refProductInfo.IAP, refProductInfo.PriceCash, refProductInfo.ProductID);
								
								if(m_CoinOfferFree != null)
									m_CoinOfferFree.text = refProductInfo.DiscountRate;
								
								isOfferCheck = true;
								_list.Add(m_CoinOfferBtn);
							}
						}
					}
					
					m_CoinOfferBtn.SetActive(false);
				}
				break;
				
			case 1:
				if(m_UnLockOfferBtn != null)
				{
					CShopOfferInfo offer = ShopManager.Instance.GetOffer(EShopSectionType.UnlockOffer);
						
					if(offer != null)
					{
						CRefShopUnlockOffer refOfferInfo = DataManager.Instance.GetStageOfferInfo(offer.i32ID);															
						if(refOfferInfo != null)
						{
							CRefShopProduct refProductInfo = DataManager.Instance.GetProduct(refOfferInfo.ProductID);
								
							if(refProductInfo != null && ShopManager.Instance.IsClientVersen(refProductInfo) && ShopManager.Instance.IsDuplicationBuy(refProductInfo.ID))
							{
								if(m_UnLockOfferChest != null)
										m_UnLockOfferChest.spriteName = UIUtility.GetRankRewarIcon(refProductInfo.ItemType, refProductInfo.ItemKey, false);
											
								if(m_UnLockOfferValue != null)
									m_UnLockOfferValue.text = string.Format("X{0}",refOfferInfo.XValue);
											
								if(m_UnLockOfferPrice != null)
									m_UnLockOfferPrice.text = ShopManager.Instance.GetPriceString(refProductInfo.IAP, refProductInfo.PriceCash, refProductInfo.ProductID);
								
								isOfferCheck = true;
								_list.Add(m_UnLockOfferBtn);
							}
						}										
						
					}
					m_UnLockOfferBtn.SetActive(false);
				}
					
				break;

			case 2:
				if(m_SpecialOfferBtn != null)
				{
					// Only the first special section inside its sales window is checked, and it
					// needs more than one product to qualify.
					foreach(CRefShopSection info in DataManager.Instance.DicSectionInfos.Values)
					{
						if(info.SectionType == (int)EShopSectionType.Special)
						{
							if(ShopManager.Instance.ShopTimeCheck(info.SalesType, info.SalesStart, info.SalesEnd))
							{
								List<CRefShopProduct> infolist = DataManager.Instance.GetProductList(info.SectionID);
								
								if(infolist != null && infolist.Count > 1 && ShopManager.Instance.IsClientVersen(infolist[0]) 
								   && ShopManager.Instance.IsDuplicationBuy(infolist[0].ID))
								{
									isOfferCheck = true;
									_list.Add(m_SpecialOfferBtn);
								}
								break;
							}
						}
					}
					
					m_SpecialOfferBtn.SetActive(false);
				}
			
				break;
			}
		}


		if(!isOfferCheck)
		{
			if(m_OfferBack != null)
				m_OfferBack.SetActive(false);

			m_OfferIndex = 0;
			yield break;
		}else{
			if(m_OfferBack != null)
				m_OfferBack.SetActive(true);
		}
		
		while(true)
		{
			// Wraps an index left over from a longer list, so three offers last time and two now
			// restarts at the first.
			if(m_OfferIndex >= _list.Count)
				m_OfferIndex = 0;

			_list[m_OfferIndex].SetActive(true);
			
			if(_list.Count == 1)
				yield break;
			
			
			while(m_offerLollingTime > 0f)
			{
				m_offerLollingTime -= Time.unscaledDeltaTime;
				yield return null;
			}

			_list[m_OfferIndex].SetActive(false);
			
			m_OfferIndex ++;
			
			if(m_OfferIndex == _list.Count)
				m_OfferIndex = 0;
			
			m_offerLollingTime = 10f;

			yield return null;
		}
	}

	/// <summary>
	/// The special and unlock offers open their shop sections; the coin offer opens its popup only
	/// if the offer's product data resolves.
	/// </summary>
	private void OnOfferBtnClick(GameObject go)
	{
		if(m_SpecialOfferBtn == go)
		{
			ShopManager.Instance.OnShopOpen(EShopSectionType.Special, EItemType.None);
		}
		else if(m_UnLockOfferBtn == go)
		{
			ShopManager.Instance.OnShopOpen(EShopSectionType.UnlockOffer, EItemType.None);
		}
		else if(m_CoinOfferBtn == go)
		{	
			CShopOfferInfo offer = ShopManager.Instance.GetOffer(EShopSectionType.Stake3Offer);
			
			if(offer != null)
			{
				CRefShopStake3Offer refOfferInfo = DataManager.Instance.GetCoinOfferInfo(offer.i32ID);
				if(refOfferInfo != null)
				{
					CRefShopProduct refProductInfo = DataManager.Instance.GetProduct(refOfferInfo.ProductID);
					if(refProductInfo != null)
					{
						UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupOfferCoin, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows the rate popup when its own check allows it, and claims the popup order so the update
	/// popup waits.
	/// </summary>
	void PlayPopupRate()
	{
		if(!panelPopupRate.ValidPopupRate())
			return;

		m_isRunningOrderPopup = true;
		UIPopupPanelManager.PlayPopup(panelPopupRate, true);
    }

	/// <summary>
	/// Picks the video reward icon and text by reward type; a chest reward uses the chest's small
	/// icon and is skipped if its config is missing.
	/// </summary>
	private void SetVideoRewardInfo()
	{
		if(m_VideoReward != null)
		{
			CRefReward refReward = DataManager.Instance.GetRewardInfoByRewardType(eRewardType.VideoADInMainMenu);
			if(refReward != null)
			{
				switch(refReward.ItemType)
				{
				case (int)EItemType.Coin:
					m_VideoReward.spriteName = "IconCoinReward";
					m_VideoRewardLabel.text = LocalizationManager.GetTermTranslation("VideoRewardMainButtonCoin");
					break;
					
				case (int)EItemType.Cash:
					m_VideoReward.spriteName = "IconCashReward";
					m_VideoRewardLabel.text = LocalizationManager.GetTermTranslation("VideoRewardMainButtonGoldBar");
					break;
				case (int)EItemType.Chest:
				{
					CRefTreasureChest refChestInfo = DataManager.Instance.GetChestConfig(refReward.ItemKey);
					if(refChestInfo != null)
					{							
						m_VideoReward.spriteName = string.Format("{0}Small", refChestInfo.ChestIconID);
						m_VideoRewardLabel.text = LocalizationManager.GetTermTranslation("VideoRewardMainButtonChest");
					}
				}
					break;
				}
			}

		}
	}

    /// <summary>
    /// Runs the given action at once through Utility.SafeInvoke.
    /// </summary>
    public void PushDelayPopup(Action popup)
    {
		Utility.SafeInvoke(popup);
    }
    
    /// <summary>
    /// The head of m_listDelayPopup is the popup currently shown; it is removed and the new head,
    /// if any, is invoked.
    /// </summary>
    public void PopDelayPopup()
    {
        // RemoveAt throws when the list is empty, so an empty list returns early.
        if (m_listDelayPopup.Count == 0)
            return;

        m_listDelayPopup.RemoveAt(0);

        if (0 < m_listDelayPopup.Count)
        {
            Utility.SafeInvoke(m_listDelayPopup[0]);
        }
    }

	void SetVisibleBtnUpdate()
	{
		// The update button is visible exactly while the account reports that an app update is
		// available.
		if(m_btnUpdateApp != null)
			m_btnUpdateApp.SetActive(MiniGolfAccountManager.Instance.IsUpdateApp);
	}

	/// <summary>
	/// Shows the update notice only when an update exists, the player has played this session and
	/// is not in the window just after a first win. It shows at most once per 24 hours per build
	/// version, tracked by a PlayerPrefs key containing that version.
	/// </summary>
	void PlayPopupUpdateApp()
	{
		if(!MiniGolfAccountManager.Instance.IsUpdateApp)
			return;

		// 미러게임 승리 이후 두번째 게임 재접속 현시점까지 혹은 로그아웃.
		if(1 <= MiniGolfAccountManager.Instance.TotalWinCnt && MiniGolfAccountManager.Instance.TotalPlayCnt <= 1)
			return;
		
		if(MiniGolfAccountManager.Instance.ConnectPlayCnt <= 0)
			return;

		string strLastPopupUpdateApp = PlayerPrefs.GetString(string.Format("{0}{1}", "popupupdateapp", Version.AOS.BuildVersionDetailString), string.Empty);
		if(!string.IsNullOrEmpty(strLastPopupUpdateApp))
		{
			DateTime oldPopupUpdateAppTime;
			// A stored value that does not parse leaves the time at DateTime.MinValue, so the
			// 24-hour check passes and the notice is shown.
			DateTime.TryParse(strLastPopupUpdateApp, out oldPopupUpdateAppTime);
			
			if((DateTime.Now - oldPopupUpdateAppTime).TotalHours < 24f)
			{
				return;
			}
		}

		PlayerPrefs.SetString(string.Format("{0}{1}", "popupupdateapp", Version.AOS.BuildVersionDetailString), DateTime.Now.ToString());

		UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.UpdateApp, NoticeButtonType.OkClose, OkClickUpdateApp, null);
		m_isRunningOrderPopup = true;
	}

	/// <summary>
	/// Opens the store address from common config; an empty value does nothing.
	/// </summary>
	void OkClickUpdateApp()
	{
		string strMarketUrl = DataManager.Instance.GetCommonConfig<string>("GooglePlay_URL");
		if(string.IsNullOrEmpty(strMarketUrl))
		{
			return;
		}

		Application.OpenURL(strMarketUrl);
	}

	/// <summary>
	/// True only after the first OnIn, and only while no login popup, order popup or matching is in
	/// progress.
	/// </summary>
	public bool IsOrderPopup()
	{
		if(m_isLoginOrderPopup || m_isRunningOrderPopup || m_isMatchingStart || !m_isOnin)
			return false;

		return true;
	}

}
