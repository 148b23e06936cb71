/*
 * Drives the title screen through a fixed chain of startup states: intro, resource-server check
 * and download, forced update, Facebook init, game-server login, Facebook login, friend list,
 * connected. OnInit registers one StateData per state in enum order. NextState runs the current
 * exit callback, moves the index up by one and runs the next entry callback, while Update calls
 * the current per-frame callback to poll flags that asynchronous callbacks set. Failure popups
 * retry through PlayTitle, which restarts at the intro. Separately, Update leaves the phase once
 * the title panel reports isStart.
 */
using MiniGolfKing.Client;

using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class PhaseMiniGolfTitle : PhaseBase
{
    private delegate void VoidDelegate();

    private const float versionCheckDelayTime = 0f;		// 버전 체크 지연 시간
    private const string playerpref_lastnoticetime = "lnt";
    private const string playerpref_lastnoticeversion = "lnv";

    /// <summary>
    /// Values double as indices into m_stateData, and NextState advances by adding one, so this
    /// order must match the order of the Add calls in OnInit and the values must stay contiguous.
    /// </summary>
    public enum State
    {
        None = -1,
        TitleIntro = 0,              // 타이틀
        ResouceServerCheck = 1,              // 리소스 서버
        ForceUpdateApp = 2,                  // 강제 업데이트
        FacebookInit = 3,                    // 페이스북 초기화
        GameServerLogin = 4,                 // 게임 로그인
        FacebookLogin = 5,                   // 페이스북 로그인
        FacebookFriend = 6,                  // 페이스북 친구 리스트
        Connected = 7,                       // 게임 시작
    }

    /// <summary>
    /// Callbacks for one state: inDelegate runs when NextState enters it, updateDelegate runs every
    /// frame from Update while it is current, outDelegate runs when NextState leaves it; any of
    /// them may be null.
    /// </summary>
    private class StateData
    {
        public State state;
        public VoidDelegate inDelegate;
        public VoidDelegate updateDelegate;
        public VoidDelegate outDelegate;

        public StateData(State _state, VoidDelegate _inDelegate, VoidDelegate _updateDelegate, VoidDelegate _outDelegate)
        {
            state = _state;
            inDelegate = _inDelegate;
            updateDelegate = _updateDelegate;
            outDelegate = _outDelegate;
        }
    }

    public PanelMiniGolfTitle panelTitle;

    /// <summary>
    /// Set once TitleIntro has opened the title panel; it stops the panel from being reopened on a
    /// retry and, with panelTitle.isStart, gates the phase change in Update.
    /// </summary>
    private bool m_bStart;
    /// <summary>
    /// Makes the phase change in Update fire only once per entry into this phase.
    /// </summary>
    private bool m_PhaseChange;

    /// <summary>
    /// Set with the store URL when the resource server answers with a market URL; while it is true
    /// ForceUpdateAppUpdate never advances.
    /// </summary>
    private bool m_isForceUpdateApp;
    private string m_isForceUpdateUrl = string.Empty;

    /// <summary>
    /// Loading means a server result is waiting to be processed on the next Update; complete means
    /// the state may advance.
    /// </summary>
    private bool m_isResouceLoadComplete;
    private bool m_isResouceLoading;

    private string m_GameServerIP = string.Empty;
    private int m_GameServerPort;
    private CResultResourceServer m_ResourceServerResult;

    /// <summary>
    /// A request to advance on the next frame, consumed by UpdateNextState.
    /// </summary>
    private bool m_bNextState;

    private System.Collections.Generic.List<StateData> m_stateData = new System.Collections.Generic.List<StateData>();
    /// <summary>
    /// Index into m_stateData; -1 (State.None) leaves CurrentStateData null, so Update runs no
    /// state callback.
    /// </summary>
    private int m_currentStataData = -1;

    public PhaseMiniGolfTitle()
    {
    }

    private void Update()
    {
        // Both title flags must be set, which only happens after TitleIntro has run and the panel
        // has reported that the player started.
        if (m_bStart && panelTitle.isStart && !m_PhaseChange)
        {
            // While the tutorial is at Step3 or earlier, a tutorial round is created instead of
            // opening the main menu.
            if (MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step3)
            {
                StartCoroutine(RoundManager.Instance.CreateTutorialRoundCoroutine());
            }
            else
            {
                PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolfMainMenu, true);
            }

            m_PhaseChange = true;
        }

        // Per-frame polling of the current state; states with no update delegate advance only from
        // their own callbacks.
        if (CurrentStateData != null && CurrentStateData.updateDelegate != null)
        {
            CurrentStateData.updateDelegate();
        }
    }

    protected override void OnInit()
    {
        // Added in enum order so that m_stateData[(int)state] holds that state's entry.
        m_stateData.Add(new StateData(State.TitleIntro, TitleIntro, TitleIntroUpdate, null));                      // 타이틀
        m_stateData.Add(new StateData(State.ResouceServerCheck, ResouceServerCheck, ResouceServerCheckUpdate, null));                 // 서버와 클라이언트 버전 체크

        m_stateData.Add(new StateData(State.ForceUpdateApp, ForceUpdateApp, ForceUpdateAppUpdate, null));           // 강제 업데이트 체크
        m_stateData.Add(new StateData(State.FacebookInit, FacebookInit, null, null));                               // 페이스북 초기화 (프래임 이슈 때문에 2개로 나눴음)
        m_stateData.Add(new StateData(State.GameServerLogin, GameServerLogin, GameServerLoginUpdate, null));         // 게임 로그인 체크
        m_stateData.Add(new StateData(State.FacebookLogin, FacebookLogin, FacebookLoginUpdate, null));               // 페이스북 로그인
        m_stateData.Add(new StateData(State.FacebookFriend, FacebookFriend, null, null));                           // 페이스북 친구 리스트
        m_stateData.Add(new StateData(State.Connected, Connected, null, null));                                     // 게임 시작

        // 버전 체크
        ClientVersion.Initialize();

        MonoSingleton<AssetManager>.Instance.Initialize();
    }


    protected override void OnEnter()
    {
        // Clears every flag so re-entering the phase runs the whole chain from the title intro
        // again.
        m_PhaseChange = false;
        panelTitle.isStart = false;
        m_bStart = false;
        m_bNextState = false;

        UIPopupPanelManager.Instance.Init();

        // 장비 데이터 초기화
        EquipManager.Instance.InitEquipData();

        UIPopupPanelManager.Instance.CloseTouchDefence();

        PlayTitle();
    }

    /// <summary>
    /// Hides the title panel and waits one frame before switching to the main-menu phase.
    /// </summary>
    private IEnumerator PhaseChangeCoroutine()
    {
        panelTitle.OutNow();
        yield return null;
        PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolfMainMenu, true);
    }

    protected override void OnLeave()
    {
        panelTitle.OutNow();
    }

    /// <summary>
    /// Example: from ForceUpdateApp (2) the exit delegate runs, the index becomes 3 and
    /// FacebookInit's entry delegate runs in the same call.
    /// </summary>
    private void NextState()
    {
        if (CurrentStateData != null)
        {
            StateData stateData = CurrentStateData;

            if (stateData.outDelegate != null)
            {
                stateData.outDelegate();
            }
        }

        // The cast of index plus one relies on the enum values being contiguous.
        ChangeState((State)(m_currentStataData + 1));

        StateData nextStateData = CurrentStateData;

        if (nextStateData.inDelegate != null)
        {
            nextStateData.inDelegate();
        }
    }

    /// <summary>
    /// Only moves the index and updates the panel; entry and exit delegates are not run here.
    /// </summary>
    private void ChangeState(State state)
    {
        m_currentStataData = (int)state;

        panelTitle.PlayState(state);
    }

    /// <summary>
    /// Restart point for OnEnter and every retry; the intro is entered directly, and
    /// TitleIntroUpdate advances to the resource-server check on the next frame.
    /// </summary>
    private void PlayTitle()
    {
        m_bNextState = false;
        ChangeState(State.TitleIntro);
        TitleIntro();
    }

    /// <summary>
    /// Setting State.None stops all state polling until the player presses Ok, which restarts
    /// through OnRetryNoNetwork.
    /// </summary>
    private void Disconnect()
    {
        ChangeState(State.None);
        UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.NetworkUnStable, NoticeButtonType.Ok, OnRetryNoNetwork, null);
    }

    private void TitleIntro()   //타이틀
    {
        if (!m_bStart)
        {
            UIPopupPanelManager.Play(panelTitle);
        }

        m_bStart = true;
    }

    /// <summary>
    /// Advances on the first Update after the intro is entered.
    /// </summary>
    private void TitleIntroUpdate()   //타이틀
    {
        NextState();
    }

    private void FacebookInit()
    {
        // When Init returns false no callback is expected, so the state advances at once;
        // otherwise FacebookInitComplete advances it.
        if (!FacebookManager.Instance.Init(FacebookInitComplete))
        {
            NextState();
        }
    }

    private void FacebookInitComplete()
    {
        NextState();
    }

    /// <summary>
    /// Ok opens the store and restarts, Close also restarts; with no forced update the update
    /// delegate moves on instead.
    /// </summary>
    private void ForceUpdateApp()
    {
        if (m_isForceUpdateApp)
        {
            UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.ForceUpdateApp, NoticeButtonType.OkClose, OkClickUpdateApp, OnRetryNoNetwork);
        }
    }

    private void OkClickUpdateApp()
    {
        // Without a URL, Ok leaves the popup's action at that and does not restart.
        if (string.IsNullOrEmpty(m_isForceUpdateUrl))
        {
            return;
        }

        Application.OpenURL(m_isForceUpdateUrl);
        OnRetryNoNetwork();
    }

    private void ForceUpdateAppUpdate()
    {
        if (!m_isForceUpdateApp)
        {
            NextState();
        }
    }

    /// <summary>
    /// Clears the flags from any previous attempt before sending the request with the AOS build
    /// version, store type and resource version.
    /// </summary>
    private void ResouceServerCheck()   //리소스 서버 체크
    {
        m_isResouceLoadComplete = false;
        m_isResouceLoading = false;
        m_ResourceServerResult = null;

        CNetworkManager.Instance.CheckResourceServerEvent = OnCallbackResourceServer;
        CNetworkManager.Instance.CheckResourceServer(Version.AOS.BuildVersionDetailString, EStoreType.AOS, ClientVersion.ResVersion);
    }

    /// <summary>
    /// Only records the result; ResouceServerCheckUpdate processes it on the next frame.
    /// </summary>
    private void OnCallbackResourceServer(CResultResourceServer result)
    {
        m_ResourceServerResult = result;
        m_isResouceLoading = true;
    }

    private void LoadingResouceFiles()
    {
        // Cleared first so the same result is processed only once.
        m_isResouceLoading = false;

        if (m_ResourceServerResult != null)
        {
            if (m_ResourceServerResult.eErrorCode == EErrorCode.Success)
            {
                // 강제 업데이트 할 스토어 URL이 있다면
                if (!string.IsNullOrEmpty(m_ResourceServerResult.strMarketURL))
                {
                    // Marking the load complete skips the rest of setup, so the next state,
                    // ForceUpdateApp, shows the update popup.
                    m_isForceUpdateUrl = m_ResourceServerResult.strMarketURL;
                    m_isForceUpdateApp = true;
                    m_isResouceLoadComplete = true;
                    return;
                }

                ClientVersion.ServerType = m_ResourceServerResult.eServerGroupType;

                m_GameServerIP = m_ResourceServerResult.strGameServerIP;
                m_GameServerPort = m_ResourceServerResult.i32GameServerPort;

                MiniGolfAccountManager.Instance.IsUpdateApp = m_ResourceServerResult.bRecommendUpdate;

                // The localization file is downloaded only when the server names one that differs
                // from the current ClientVersion.LocalizationUrl.
                if (!string.IsNullOrEmpty(m_ResourceServerResult.strLocalFileName)
                    && !m_ResourceServerResult.strLocalFileName.Equals(ClientVersion.LocalizationUrl))
                {
                    MonoSingleton<LocalVersionChecker>.Instance.DownloadLocalFile(m_ResourceServerResult.strLocalFileName);
                }

                // The download is asynchronous; OnCallbackResouceLoad sets the completion flag and
                // OnCallbackProgress updates the panel's progress.
                Singleton<VersionManager>.Instance.LoadResourceData(
                    m_ResourceServerResult.i32ResourceVersion,
                    m_ResourceServerResult.strBaseAssetURL,
                    m_ResourceServerResult.strRefsFileName,
                    m_ResourceServerResult.strAvFileName,
                    OnCallbackResouceLoad,
                    OnCallbackProgress);
            }
            else
            {
                UIPopupPanelManager.Instance.SetNoticeError((int)m_ResourceServerResult.eErrorCode, NoticeButtonType.Ok, OnRetryNoNetwork, null);
            }
        }
        else
        {
            // A null result is shown as a fixed error code with a retry button.
            UIPopupPanelManager.Instance.SetNoticeError(9999999, NoticeButtonType.Ok, OnRetryNoNetwork, null);
        }
    }

    private void OnCallbackProgress(float progress)
    {
        if (panelTitle != null)
        {
            panelTitle.SetTitleProgress(progress);
        }
    }

    /// <summary>
    /// On success, game data is loaded and assets preloaded before the completion flag lets the
    /// state advance; failure shows a patch-failure popup with retry.
    /// </summary>
    private void OnCallbackResouceLoad(bool success)
    {
        if (success)
        {
            DataManager.Instance.Load();
            MonoSingleton<AssetManager>.Instance.PreloadAssetData();
            m_isResouceLoadComplete = true;
        }
        else
        {
            UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.PatchFail, NoticeButtonType.Ok, OnRetryNoNetwork, null);
        }
    }

    private void ResouceServerCheckUpdate()
    {
        // Completion is checked before a pending result, so a finished load advances even if
        // nothing is pending.
        if (m_isResouceLoadComplete)
        {
            NextState();
        }
        else if (m_isResouceLoading)
        {
            LoadingResouceFiles();
        }
    }

    private void LoadResource()
    {
        NextState();
    }

    private void UpdateNextState()
    {
        // The flag is cleared before NextState so the request advances exactly one state.
        if (m_bNextState)
        {
            m_bNextState = false;
            NextState();
        }
    }

    /// <summary>
    /// Uses the IP and port taken from the resource server's result; GameServerLoginUpdate polls
    /// for the outcome.
    /// </summary>
    private	void	GameServerLogin()
    {
        MiniGolfNetwork.Instance.Connect(m_GameServerIP, m_GameServerPort);
    }

    private void GameServerLoginUpdate()
    {
        // Advances once the account reports a login; a dropped session instead shows the retry
        // popup.
        if (MiniGolfAccountManager.Instance.IsLoggedIn)
        {
            NextState();
        }
        else if (CNetworkManager.Instance.SessionState == ESessionState.DisConnect)
        {
            Disconnect();
        }
    }
    
    private void FacebookLogin()
    {
        // Only an existing Facebook login is renewed; otherwise the state is skipped on the next
        // frame through m_bNextState.
        if (FacebookManager.Instance.IsLoggedIn)
        {
            FacebookManager.Instance.Login(FacebookLoginCallback, true);
        }
        else
        {
            m_bNextState = true;
        }
    }

    private void FacebookLoginUpdate()
    {
        // Advancing depends on the account's Facebook flag, not on FacebookLoginCallback.
        if (MiniGolfAccountManager.Instance.IsFacebookLogin)
        {
            NextState();
        }
        else
        {
            UpdateNextState();
        }
    }

    private void FacebookLoginCallback(bool _success)
    {
    }
    
    private void FacebookFriend()
    {
        if (FacebookManager.Instance.IsLoggedIn)
        {
            // The friend list is sent to the game server and the state advances whatever the
            // success value.
            FacebookManager.Instance.GetFriendList((bool success) =>
                {
                    MiniGolfNetwork.Instance.FriendInfoRequest(FacebookManager.Instance.AppFriendList);
                    NextState();
                });
        }
        else
        {
            NextState();
        }
    }

    /// <summary>
    /// Final state with no update delegate; leaving the phase is handled by the isStart check in
    /// Update.
    /// </summary>
    private void Connected()
    {
    }

    /// <summary>
    /// Every failure popup routes here, restarting the chain from the title intro.
    /// </summary>
    private void OnRetryNoNetwork()
    {
        PlayTitle();
    }

    private StateData CurrentStateData
    {
        get
        {
            // Out-of-range indices, such as -1 after Disconnect, give null instead of throwing.
            if (m_currentStataData < 0 || m_currentStataData >= m_stateData.Count)
            {
                return null;
            }

            return m_stateData[m_currentStataData];
        }
    }

    private State CurrentState
    {
        get
        {
            // Reports State.None whenever no state entry is current.
            if (CurrentStateData == null)
            {
                return State.None;
            }

            return CurrentStateData.state;
        }
    }
}
