/*
 * Dialog that shows a video ad reward and offers to watch another ad. When it opens, OnIn hides
 * the main top panel's buy buttons and raises that panel's depth to one above this popup, keeping
 * the old depth so OnOut can put it back. OnEnable and OnDisable register the watch button with
 * AdManager while the object is active. SetRewardInfo fills the sprites and labels from a reward
 * entry and reports whether the reward type can be shown.
 */
using UnityEngine;

/// <summary>
/// 인터넷이 되던 안되던 보상형 비디오가 적용된 다이얼로그에서 사용되는 UI 클래스
/// </summary>
public class PanelPopupVideoAd : UIPopupPanel
{
    private const float SCALE_BIG = 1.4f;
    private const float SCALE_SMALL = 0.7f;

    // 각 UI 멤버
    public GameObject   m_btnClose                      = null;
    public GameObject   m_btnWatch                      = null;
                
    public UILabel      m_labelRewardCountDescription   = null;
    public UILabel      m_labelRewardCountCenter        = null;
    public UILabel      m_labelRewardWatchAnother       = null;
    
    public UISprite     m_spriteRewardCenter            = null;
    public UISprite     m_spriteRewardWatchAnother      = null;

    /// <summary>
    /// Depth the main top panel had before OnIn raised it; OnOut writes it back.
    /// </summary>
    private int m_backupMainTopPanelDepth = 0;

    void Awake()
    {
        if(m_btnClose != null)
            UIEventListener.Get(m_btnClose).onClick = OnCloseButton;
        
        if(m_btnWatch != null)
            UIEventListener.Get(m_btnWatch).onClick = OnWatchAnother;
    }

    protected override void OnIn(bool isFirstCall)
    {
        // The depth change needs this popup's own UIPanel; without one, neither the buy buttons
        // nor the depth are changed.
        UIPanel selfPanel = _gameObject.GetComponent<UIPanel>();
        if (null != selfPanel)
        {
            PrefabManager.Instance.panelMiniGolfMainTop.ShowBuyBtns(false);
            UIPanel mainTopPanel = PrefabManager.Instance.panelMiniGolfMainTop.GetComponent<UIPanel>();
            if (null != mainTopPanel)
            {
                m_backupMainTopPanelDepth = mainTopPanel.depth;
                // One above this popup, so in NGUI the main top panel draws over it.
                mainTopPanel.depth = selfPanel.depth + 1;
            }
        }
    }

    protected override void OnOut()
    {
        PrefabManager.Instance.panelMiniGolfMainTop.ShowBuyBtns(true);
        UIPanel mainTopPanel = PrefabManager.Instance.panelMiniGolfMainTop.GetComponent<UIPanel>();
        if (null != mainTopPanel)
        {
            mainTopPanel.depth = m_backupMainTopPanelDepth;
        }
    }

    void OnEnable()
    {
        // Added on enable and removed on disable, so AdManager holds the button only while the
        // popup is active.
        if (m_btnWatch != null)
            MonoSingleton<AdManager>.Instance.AddVideoAdBtn(m_btnWatch);
    }

    void OnDisable()
    {
        if(m_btnWatch != null)
            MonoSingleton<AdManager>.Instance.RemoveVideoAdBtn(m_btnWatch);
    }

	public override void OnBackButton()
	{
		base.OnBackButton();
    }

    /// <summary>
    /// UI의 각 버튼에 설정될 콜백 함수들
    /// 보통 콜백 내부 또는 액션 메소드로 람다 형식을 써서 원하는 작업을 넣어주면 된다
    /// </summary>
    #region CALLBACK_FUNCTION

    public void OnCloseButton(GameObject go)
    {
        OutNow();
    }

    // 또 다른 광고 보기 버튼
    public void OnWatchAnother(GameObject go)
    {
        // 비디오 광고를 시작한다
        MonoSingleton<AdManager>.Instance.PlayRewardVideoMain(EAdsPlacementType.ShowAgain);
        // 비디오 광고가 끝까지 시청이 된 경우
        MonoSingleton<AdManager>.Instance.actionVideoCompleted         = MonoSingleton<AdManager>.Instance.OnVideoAdCompleted;
        // 비디오 광고를 중간에 취소한 경우
        MonoSingleton<AdManager>.Instance.actionVideoNotCompleted      = 
        () => {
            // The popup and the touch guard are closed before the Ok notice is opened.
            OutNow();
            UIPopupPanelManager.Instance.CloseTouchDefence();
            UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.VideoAdInterrupt, NoticeButtonType.Ok, null, null);
        };

        // 비디오 광고를 실행할 수 있는 것이 더 이상 없는 경우
        MonoSingleton<AdManager>.Instance.actionVideoNotAvailable      = 
        () =>
        {
            // Same closing steps as the cancel case, but with the notice for no more available
            // ads.
            OutNow();
            UIPopupPanelManager.Instance.CloseTouchDefence();
            UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.VideoAdEnough, NoticeButtonType.Ok, null, null);
        };
    }

    #endregion

    /// <summary>
    /// Returns true only for Coin and Cash rewards, after setting both sprites, resizing them and
    /// calling the main top panel's matching ActiveGet method with false and then true. Chest
    /// returns false at once without touching the sprites, while Equip and unknown types clear both
    /// sprites and return false.
    /// </summary>
    public bool SetRewardInfo(ReferenceTable.CRefReward refReward)
    {
        switch (refReward.ItemType)
        {
            case (int)EItemType.Coin:
                m_spriteRewardCenter.spriteName = "IconCoinReward";
                m_spriteRewardWatchAnother.spriteName = "IconCoinReward";
                PrefabManager.Instance.panelMiniGolfMainTop.ActiveGetCoin(false);
                PrefabManager.Instance.panelMiniGolfMainTop.ActiveGetCoin(true);
                break;
            case (int)EItemType.Cash:
                m_spriteRewardCenter.spriteName = "IconCashReward";
                m_spriteRewardWatchAnother.spriteName = "IconCashReward";
                PrefabManager.Instance.panelMiniGolfMainTop.ActiveGetCash(false);
                PrefabManager.Instance.panelMiniGolfMainTop.ActiveGetCash(true);
                break;
            case (int)EItemType.Chest: return false;
            case (int)EItemType.Equip:
                m_spriteRewardCenter.spriteName = string.Empty;
                m_spriteRewardWatchAnother.spriteName = string.Empty;
                return false;
            default:
                m_spriteRewardCenter.spriteName = string.Empty;
                m_spriteRewardWatchAnother.spriteName = string.Empty;
                return false;
        }

        m_spriteRewardCenter.MakePixelPerfect();
        m_spriteRewardWatchAnother.MakePixelPerfect();

        // Labels are written only for VideoADInMainMenu, e.g. ItemAmount 50 gives "You have earned
        // 50 Coins!", "x50" and "50". Review, FanPageLink and FacebookLogin keep the current label
        // texts, and any other type clears them.
        switch ((CommonDefine.eRewardType)refReward.RewardType)
        {
            case CommonDefine.eRewardType.Review:
            case CommonDefine.eRewardType.FanPageLink:
                break;
            case CommonDefine.eRewardType.FacebookLogin:
                break;
            case CommonDefine.eRewardType.VideoADInMainMenu:
                m_labelRewardCountDescription.text = string.Format("You have earned {0} Coins!", refReward.ItemAmount);
                m_labelRewardCountCenter.text = "x" + refReward.ItemAmount.ToString();
                m_labelRewardWatchAnother.text = refReward.ItemAmount.ToString();
                break;
            default:
                m_labelRewardCountDescription.text = string.Empty;
                m_labelRewardCountCenter.text = string.Empty;
                m_labelRewardWatchAnother.text = string.Empty;
                break;
        }

        return true;
    }
}
