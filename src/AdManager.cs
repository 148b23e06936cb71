/*
 * Wraps the Fyber ad SDK to request, cache and show rewarded videos and interstitials, and reports
 * each ad outcome to the game server. SDK callbacks cache ready ads, run any pending auto-show
 * action, and invoke per-request result delegates, which are cleared after an outcome so each
 * fires once. Rewarded videos are gated by a reward table row loaded in Init(long) (OS and
 * paying-user filters). Interstitials are gated by common config: OS, a minimum persisted session
 * count, a per-session cap and a number of game results between views. Server reward packets set
 * IsPossisbleVideoAd, which is pushed to every registered video button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FyberPlugin;

public class AdManager : MonoSingleton<AdManager>
{
    /// <summary>
    /// Result delegates for the current rewarded video; callers assign them before requesting, and
    /// ResetVideoCallback nulls them after any outcome.
    /// </summary>
    public Action actionVideoNotAvailable;
    public Action actionVideoCompleted;
    public Action actionVideoNotCompleted;
    /// <summary>
    /// Interstitial result delegates, assigned only by PlayInterstitial; NotCompleted receives true
    /// when the SDK status was OK but the ad did not close finished, and false on a failed status.
    /// </summary>
    Action actionInterstitialNotAvailable;
    Action actionInterstitialCompleted;
    Action<bool> actionInterstitialNotCompleted;
    /// <summary>
    /// One-shot actions run by OnAdAvailable when an ad of the matching format becomes ready, then
    /// cleared; this is how a request can be followed by an automatic show.
    /// </summary>
    Action actionAutoShowVideo;
    Action actionAutoShowInterstitial;

    /// <summary>
    /// Values arrive as ints from table rows and config and are cast in IsAvailableOS, where AOS
    /// maps to Android; COUNT and unknown values give false.
    /// </summary>
    public enum OS
    {
        NONE = 0,
        IOS,
        AOS,
        ALL,
        COUNT
    };

    public enum PayingUser
    {
        NONE = 0,
        ALL,
        NON_PU,
        PU,
        COUNT
    };

    #region ADS_VALUES

    /// <summary>
    /// PlayerPrefs key holding a session count that persists across launches; StartSession raises
    /// it once per OnAwake and AvailableInterstitial compares it with the configured start session.
    /// </summary>
    const string ADS_START_SESSION = "ads_startsession";
    const string APPID = "YOUR_APP_ID";
    const string TOKEN = "YOUR_SECURITY_TOKEN";
    Ad m_rewardVideoAd;
    Ad m_interstitial;
    /// <summary>
    /// Set by Init(long); any nonzero amount makes IsPayingUser true.
    /// </summary>
    long m_PaymentAmount = 0L;
    /// <summary>
    /// True from an interstitial trigger until a counted view; while set, GameResult stops
    /// advancing m_gameResultCount.
    /// </summary>
    bool m_lockShowInterstitial = false;
    EAdsPlacementType m_currVideoPlacementType = EAdsPlacementType.None;

    #region INTERSTITIAL VALUES
    /// <summary>
    /// Cleared by StopInterstitial, after which a ready interstitial is discarded and reported as
    /// Abort instead of shown; each PlayInterstitial trigger sets it back to true.
    /// </summary>
    bool m_visibleInterstitial = true;
    #endregion Interstitial Values

    #region VIDEO VALUES
    const string VIDEO_MAIN_DATE = "videomaindate";
    const string VIDEOVIEW = "videoview";
    /// <summary>
    /// Main-menu video reward row; null until Init(long), and while null CanVideoAd returns false
    /// and no video state is reported to the server.
    /// </summary>
    ReferenceTable.CRefReward m_videoAds = null;
    #endregion VIDEO VALUES

    #endregion ADS_VALUES

    #region INTERSTIIAL_ADS_VALUES
    /// <summary>
    /// Interstitials counted this session; held only in memory, so it restarts at 0 each launch. It
    /// is checked against the per-session limit and picks the first-view or later-view play count.
    /// </summary>
    int m_viewInterstitialCount = 0;
    int m_gameResultCount = 0;
    #endregion INTERSTIIAL_ADS_VALUES
    
    bool IsPayingUser
    {
        get
        {
            return (m_PaymentAmount == 0L) ? false : true;
        }
    }

    public bool IsPossisbleVideoAd { get; set; }

    /// <summary>
    /// The SDK is started before the session counter is bumped.
    /// </summary>
    protected override void OnAwake()
    {
		Init();
        StartSession();
    }

    void Init()
    {
        Fyber.With(APPID).WithSecurityToken(TOKEN).Start();
        m_visibleInterstitial = true;
        m_lockShowInterstitial = false;
        LogEnable(false);
    }

    public void LogEnable(bool isEnable)
    {
        FyberLogger.EnableLogging(isEnable);
    }

    void OnEnable()
    {
        // The same handlers are detached in OnDisable, so disabling and re-enabling does not
        // subscribe twice.
        FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.AdStarted += OnAdStarted;
        FyberCallback.AdFinished += OnAdFinished;
        MiniGolfKing.Client.CNetworkManager.Instance.NotifyPlayerRewardInfoEvent += NotifyPlayerRewardInfo;
    }

    void OnDisable()
    {
        FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnRequestFail;
        FyberCallback.AdStarted -= OnAdStarted;
        FyberCallback.AdFinished -= OnAdFinished;
        MiniGolfKing.Client.CNetworkManager.Instance.NotifyPlayerRewardInfoEvent -= NotifyPlayerRewardInfo;
    }
    
    public void OnNativeExceptionReceivedFromSDK(string message)
    {
    }
    
    void OnAdAvailable(Ad ad)
    {
        // Each ready ad is cached by format; the pending auto-show then runs and is nulled, so it
        // fires for one availability only.
        if (ad.AdFormat == AdFormat.REWARDED_VIDEO)
        {
            m_rewardVideoAd = ad;
            Utility.SafeInvoke(actionAutoShowVideo);
            actionAutoShowVideo = null;
        }
        else if (ad.AdFormat == AdFormat.INTERSTITIAL)
        {
            m_interstitial = ad;
            Utility.SafeInvoke(actionAutoShowInterstitial);
            actionAutoShowInterstitial = null;
        }
    }

    void OnAdNotAvailable(AdFormat adFormat)
    {
        if (adFormat == AdFormat.REWARDED_VIDEO)
        {
            // The cached video is dropped, the caller's not-available delegate runs, NotSending is
            // reported if the row is loaded, and all video delegates are cleared.
            m_rewardVideoAd = null;
            Utility.SafeInvoke(actionVideoNotAvailable);
            if (m_videoAds != null)
            {
                MiniGolfNetwork.Instance.SendNotifyAdsState(m_videoAds.ID, EAdsType.ViewVideo, EAdsResultType.NotSending, m_currVideoPlacementType);
            }
            ResetVideoCallback();
        }
        else if (adFormat == AdFormat.INTERSTITIAL)
        {
            m_interstitial = null;
            Utility.SafeInvoke(actionInterstitialNotAvailable);
            ResetInterstitialCallback();
        }
    }

    /// <summary>
    /// A request failure is not split by format: only the video not-available delegate runs, while
    /// both delegate sets are cleared, so pending interstitial delegates are removed without being
    /// invoked.
    /// </summary>
    void OnRequestFail(FyberPlugin.RequestError error)
    {
        Utility.SafeInvoke(actionVideoNotAvailable);
        ResetVideoCallback();
        ResetInterstitialCallback();
    }

    public void RequestVideo(bool isAuto = false)
    {
        // With isAuto, ShowVideo is queued so the video starts as soon as OnAdAvailable caches it.
        RewardedVideoRequester.Create().NotifyUserOnCompletion(false).Request();
        if(isAuto)
        {
            actionAutoShowVideo = ShowVideo;
        }
    }

    public void ShowVideo()
    {
        // Starting consumes the cached ad, so each view needs a new request; with no cached ad
        // this does nothing.
        if (m_rewardVideoAd != null)
        {
            m_rewardVideoAd.Start();
            m_rewardVideoAd = null;
        }
    }

    void RequestInterstitail()
    {
        InterstitialRequester.Create().Request();
    }

    void OnAdStarted(Ad ad)
    {
        if (ad.AdFormat == AdFormat.REWARDED_VIDEO)
        {
            m_rewardVideoAd = null;
        }
        else if (ad.AdFormat == AdFormat.INTERSTITIAL)
        {
            m_interstitial = null;
        }
    }

    void OnAdFinished(AdResult result)
    {   
        // Outcome mapping: OK status with message "CLOSE_FINISHED" gives completed and Success; OK
        // with any other message gives not completed and Abort; any other status gives not
        // completed and NotSending.
        if (result.AdFormat == AdFormat.REWARDED_VIDEO)
        {
            if (result.Status == AdStatus.OK)
            {
                if (result.Message.CompareTo("CLOSE_FINISHED") == 0)
                {
                    Utility.SafeInvoke(actionVideoCompleted);
                    if (m_videoAds != null)
                    {
                        MiniGolfNetwork.Instance.SendNotifyAdsState(m_videoAds.ID, EAdsType.ViewVideo, EAdsResultType.Success, m_currVideoPlacementType);
                    }
                }
                else
                {
                    Utility.SafeInvoke(actionVideoNotCompleted);
                    if (m_videoAds != null)
                    {
                        MiniGolfNetwork.Instance.SendNotifyAdsState(m_videoAds.ID, EAdsType.ViewVideo, EAdsResultType.Abort, m_currVideoPlacementType);
                    }
                }
            }
            else
            {
                Utility.SafeInvoke(actionVideoNotCompleted);
                if (m_videoAds != null)
                {
                    MiniGolfNetwork.Instance.SendNotifyAdsState(m_videoAds.ID, EAdsType.ViewVideo, EAdsResultType.NotSending, m_currVideoPlacementType);
                }
            }
            ResetVideoCallback();
        }
        else if (result.AdFormat == AdFormat.INTERSTITIAL)
        {
            // Interstitial reports always use id -1 and the GameResult placement.
            if (result.Status == AdStatus.OK)
            {
                if (result.Message.CompareTo("CLOSE_FINISHED") == 0)
                {
                    Utility.SafeInvoke(actionInterstitialCompleted);
                    MiniGolfNetwork.Instance.SendNotifyAdsState(-1, EAdsType.Interstitial, EAdsResultType.Success, EAdsPlacementType.GameResult);
                }
                else
                {
                    Utility.SafeInvoke(actionInterstitialNotCompleted, true);
                    MiniGolfNetwork.Instance.SendNotifyAdsState(-1, EAdsType.Interstitial, EAdsResultType.Abort, EAdsPlacementType.GameResult);
                }
            }
            else
            {
                Utility.SafeInvoke(actionInterstitialNotCompleted, false);
                MiniGolfNetwork.Instance.SendNotifyAdsState(-1, EAdsType.Interstitial, EAdsResultType.NotSending, EAdsPlacementType.GameResult);
            }
            ResetInterstitialCallback();
        }
    }

    /// <summary>
    /// Run after every video outcome so delegates from one request cannot fire for a later one.
    /// </summary>
    void ResetVideoCallback()
    {
        actionVideoCompleted = null;
        actionVideoNotCompleted = null;
        actionVideoNotAvailable = null;
    }

    void ResetInterstitialCallback()
    {
        actionInterstitialCompleted = null;
        actionInterstitialNotCompleted = null;
        actionInterstitialNotAvailable = null;
    }

    /// <summary>
    /// Example: osType 2 casts to AOS and returns true only on Android; 4 (COUNT) or 7 fall through
    /// to false.
    /// </summary>
    bool IsAvailableOS(int osType)
    {
        switch ((OS)osType)
        {
            case OS.NONE:
                return false;
            case OS.ALL:
                return true;
            case OS.AOS:
                return (Application.platform == RuntimePlatform.Android) ? true : false;
            case OS.IOS:
                return (Application.platform == RuntimePlatform.IPhonePlayer) ? true : false;
        }
        return false;
    }

    /// <summary>
    /// Example: puType 2 (NON_PU) returns true when m_PaymentAmount is 0 and false when it is 500.
    /// </summary>
    bool IsAvailablePU(int puType)
    {
        switch ((PayingUser)puType)
        {
            case PayingUser.NONE:
                return false;
            case PayingUser.ALL:
                return true;
            case PayingUser.NON_PU:
                return !IsPayingUser;
            case PayingUser.PU:
                return IsPayingUser;
        }

        return false;
    }

    // 세션
    public static void StartSession()
    {
        int n = PlayerPrefs.GetInt(ADS_START_SESSION, 0);
        PlayerPrefs.SetInt(ADS_START_SESSION, ++n);
    }

    /// <summary>
    /// Separate from the parameterless Init; it must run before CanVideoAd or PlayRewardVideoMain
    /// can succeed.
    /// </summary>
    public void Init(long paymentAmount)
    {
        m_videoAds = DataManager.Instance.GetRewardInfoByRewardType(CommonDefine.eRewardType.VideoADInMainMenu);
        m_PaymentAmount = paymentAmount;
    }

    /// <summary>
    /// True only when the row is loaded and both its OSType and PU filters pass.
    /// </summary>
    public bool CanVideoAd()
    {
        if(m_videoAds == null)
        {
            return false;
        }

        if (!IsAvailableOS(m_videoAds.OSType) || !IsAvailablePU(m_videoAds.PU))
        {
            return false;
        }

        return true;
    }

    void SetVideoView(int count)
    {
        PlayerPrefs.SetInt(VIDEOVIEW, count);
    }

    /// <summary>
    /// Compares the persisted view count with the row's RewardCount, e.g. 3 views against 5 gives
    /// true; m_videoAds must already be loaded.
    /// </summary>
    bool CheckLimitView()
    {
        int count = PlayerPrefs.GetInt(VIDEOVIEW, 0);

        return (count < m_videoAds.RewardCount);
    }

    public void AddVideoView()
    {
        int count = PlayerPrefs.GetInt(VIDEOVIEW, 0);
        SetVideoView(++count);
    }

    /// <summary>
    /// The placement is stored first so every later state report carries it. When CanVideoAd fails,
    /// the video delegates are cleared without being invoked, so the caller gets no not-available
    /// callback.
    /// </summary>
    public void PlayRewardVideoMain(EAdsPlacementType adsPlacementType)
    {
        m_currVideoPlacementType = adsPlacementType;
        if (CanVideoAd())
        {
            // Shows a blocking black backdrop while the video is requested and auto-shown.
            UIPopupPanelManager.Instance.SetInputDefenceBlackBack(true, 0f, 1f);
            RequestVideo(true);
        }
        else
        {
            ResetVideoCallback();
        }
    }

    /// <summary>
    /// Checks run in order: not paying, OS, session start, per-session cap. Example: start session
    /// 3 with a stored count of 2 returns false until the next launch; limit 2 after 2 views
    /// returns false.
    /// </summary>
    bool AvailableInterstitial()
    {
        if (IsPayingUser)
        {
            return false;
        }

        int os = DataManager.Instance.GetCommonConfig<int>("Ads_Interstitial_OS");
        if (!IsAvailableOS(os))
        {
            return false;
        }

        // 시작세션
        int sessionStart = DataManager.Instance.GetCommonConfig<int>("Ads_Interstitial_Start_Session");
        int session = PlayerPrefs.GetInt(ADS_START_SESSION, 0);
        if (sessionStart > session)
        {
            return false;
        }

        // 세션당 제한횟수
        int limit = DataManager.Instance.GetCommonConfig<int>("Ads_Interstitial_Limit_PerSession");
        if (limit <= m_viewInterstitialCount)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Called once per game result. It counts the result unless locked, and returns true only on
    /// the call where the count equals the configured play count, which requests an interstitial
    /// and installs its delegates.
    /// </summary>
    public bool PlayInterstitial()
    {
        if (!AvailableInterstitial())
        {
            return false;
        }

        GameResult();
        
        // Example: first-view count 3 and no views yet; results 1 and 2 return false, the third
        // matches and requests. After a counted view the count resets to 0 and the second-view
        // setting applies.
        int n = 0;
        if (m_viewInterstitialCount == 0)
        {
            n = DataManager.Instance.GetCommonConfig<int>("Ads_Interstitial_1stview_Play_CNT");
        }
        else
        {
            n = DataManager.Instance.GetCommonConfig<int>("Ads_Interstitial_2ndview_Play_CNT");
        }

        if (n == m_gameResultCount)
        {
            m_visibleInterstitial = true;
            m_lockShowInterstitial = true;
            RequestInterstitail();
            // On unavailability only the pending auto-show is cleared; the lock stays set, so
            // later GameResult calls do not advance the count.
            actionInterstitialNotAvailable = () =>
            {
                actionAutoShowInterstitial = null;
                return;
            };
            actionInterstitialCompleted = () =>
            {
                m_gameResultCount = 0;
                m_viewInterstitialCount++;
                m_lockShowInterstitial = false;
                actionAutoShowInterstitial = null;
                return;
            };
            // bRe true (closed early with OK status) still counts as a view and unlocks; false
            // (failed status) leaves the count and lock unchanged.
            actionInterstitialNotCompleted = (bool bRe) =>
            {
                if (bRe)
                {
                    m_gameResultCount = 0;
                    m_viewInterstitialCount++;
                    m_lockShowInterstitial = false;
                }
                actionAutoShowInterstitial = null;
                return;
            };
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows a cached interstitial at once, or queues the same logic as an auto-show for when
    /// OnAdAvailable delivers one.
    /// </summary>
    public void ShowInterstitial()
    {
        if (!AvailableInterstitial())
        {
            return;
        }

        if (m_interstitial != null)
        {
            if (m_visibleInterstitial)
            {
                m_interstitial.Start();
            }
            else
            {
                MiniGolfNetwork.Instance.SendNotifyAdsState(-1, EAdsType.Interstitial, EAdsResultType.Abort, EAdsPlacementType.GameResult);
            }
            // Cleared in both branches so one cached ad is used at most once.
            m_interstitial = null;
        }
        else
        {
            actionAutoShowInterstitial = () =>
            {
                if (m_interstitial != null)
                {
                    if (m_visibleInterstitial)
                    {
                        m_interstitial.Start();
                    }
                    else
                    {
                        MiniGolfNetwork.Instance.SendNotifyAdsState(-1, EAdsType.Interstitial, EAdsResultType.Abort, EAdsPlacementType.GameResult);
                    }
                    m_interstitial = null;
                }
                return;
            };
        }
    }

    /// <summary>
    /// Only hides; pending delegates, the lock and the counters are left as they are.
    /// </summary>
    public void StopInterstitial()
    {
        m_visibleInterstitial = false;
    }

    /// <summary>
    /// Counts one finished game unless an interstitial trigger is outstanding.
    /// </summary>
    void GameResult()
    {
        if (!m_lockShowInterstitial)
        {
            m_gameResultCount++;
        }
    }

    /// <summary>
    /// Opens a touch-blocking overlay and asks the server for the reward; RewardAck closes it on
    /// every branch once the reward id matches, as do the other Reward handlers below.
    /// </summary>
    public void OnVideoAdCompleted()
    {
        UIPopupPanelManager.Instance.OpenTouchDefence(0f);
        MiniGolfNetwork.Instance.PlayerRewardRequest((int)CommonDefine.eRewardType.VideoADInMainMenu);
    }

    public void RewardAck(MiniGolfKing.Protocol.Pack_ResultPlayerReward cAckPacket)
    {
        // Acks for other reward ids are ignored, leaving the overlay and buttons untouched.
        if ((int)CommonDefine.eRewardType.VideoADInMainMenu != cAckPacket.cPlayerRewardInfo.i32RewardID)
            return;
        if (cAckPacket.eErrorCode == MiniGolfKing.Protocol.EErrorCode.Success)
        {
            ReferenceTable.CRefReward rewardInfo = DataManager.Instance.GetRewardInfoByRewardType((CommonDefine.eRewardType)cAckPacket.cPlayerRewardInfo.i32RewardID);
            if (rewardInfo != null)
            {
                // Example: server count 4 against RewardCount 5 keeps videos available; count 5
                // disables them.
                IsPossisbleVideoAd = (cAckPacket.cPlayerRewardInfo.i32Count < rewardInfo.RewardCount);
                // The popup opens only when SetRewardInfo accepts the row and the popup is not
                // already active.
                if (PrefabManager.Instance.panelPopupVideoAd.SetRewardInfo(rewardInfo))
                {
                    if (!PrefabManager.Instance.panelPopupVideoAd._gameObject.activeInHierarchy)
                    {
                        UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupVideoAd, true);
                    }
                }
            }
            UIPopupPanelManager.Instance.CloseTouchDefence();
        }
        else if (cAckPacket.eErrorCode == MiniGolfKing.Protocol.EErrorCode.Invalid)
        {
            UIPopupPanelManager.Instance.CloseTouchDefence();
            IsPossisbleVideoAd = false;
        }
        else
        {
            UIPopupPanelManager.Instance.CloseTouchDefence();
            IsPossisbleVideoAd = false;
        }
        ShowVideoBtnes(IsPossisbleVideoAd);
    }

    /// <summary>
    /// Of the three failure handlers, only this one also hides the registered buttons; the other
    /// two update the flag alone.
    /// </summary>
    public void RewardRequestCountLimit()
    {
        UIPopupPanelManager.Instance.CloseTouchDefence();
        IsPossisbleVideoAd = false;
        ShowVideoBtnes(IsPossisbleVideoAd);
    }

    public void RewardVideoADRequestTooFaster()
    {
        UIPopupPanelManager.Instance.CloseTouchDefence();
        IsPossisbleVideoAd = false;
    }

    public void RewardInvalid()
    {
        UIPopupPanelManager.Instance.CloseTouchDefence();
        IsPossisbleVideoAd = false;
    }

    /// <summary>
    /// The flag starts true and only entries with the main-menu video id can lower it, so a packet
    /// without one leaves videos on unless the OS filter fails; with several matching entries the
    /// last one wins. The paying-user filter is not applied here.
    /// </summary>
    public void NotifyPlayerRewardInfo(MiniGolfKing.Protocol.Pack_PlayerRewardInfo cAckPacket)
    {
        IsPossisbleVideoAd = true;
        ReferenceTable.CRefReward rewardInfo = DataManager.Instance.GetRewardInfoByRewardType(CommonDefine.eRewardType.VideoADInMainMenu);
        foreach (var item in cAckPacket.listPlayerRewardInfo)
        {
            if ((int)CommonDefine.eRewardType.VideoADInMainMenu == item.i32RewardID)
            {
                if (rewardInfo != null)
                {
                    IsPossisbleVideoAd = (item.i32Count < rewardInfo.RewardCount);
                }
                else
                {
                    // 테이블에 없으면 비활성화
                    IsPossisbleVideoAd = false;
                }
            }
        }

        if (rewardInfo != null)
        {
            if (!IsAvailableOS(rewardInfo.OSType))
            {
                IsPossisbleVideoAd = false;
            }
        }

        ShowVideoBtnes(IsPossisbleVideoAd);
    }

    // 동영상 보상 버튼
    List<GameObject> m_listVideoAdBtns = new List<GameObject>();
    /// <summary>
    /// Sets the button's state right away; buttons failing the row or OS check are deactivated and
    /// not registered, so later broadcasts leave them alone. A button already in the list is not
    /// added twice.
    /// </summary>
    public void AddVideoAdBtn(GameObject go)
    {
        if (go != null)
        {
            ReferenceTable.CRefReward rewardInfo = DataManager.Instance.GetRewardInfoByRewardType(CommonDefine.eRewardType.VideoADInMainMenu);
            if (rewardInfo != null && IsAvailableOS(rewardInfo.OSType))
            {
                go.SetActive(IsPossisbleVideoAd);
                if (!m_listVideoAdBtns.Contains(go))
                {
                    m_listVideoAdBtns.Add(go);
                }
            }
            else
            {
                // 테이블에 없으면 비활성화
                go.SetActive(false);
            }
        }
    }

    public void RemoveVideoAdBtn(GameObject go)
    {
        if (m_listVideoAdBtns.Contains(go))
        {
            m_listVideoAdBtns.Remove(go);
        }
    }

    /// <summary>
    /// Null entries are skipped, which covers registered buttons whose objects have since been
    /// destroyed.
    /// </summary>
    private void ShowVideoBtnes(bool isShow)
    {
        foreach (var item in m_listVideoAdBtns)
        {
            if (item != null)
            {
                item.SetActive(isShow);
            }
        }
    }

}
