/*
 * Bridges the game's UI and gameplay managers to the server connection held by CNetworkManager.
 * Init assigns one private handler per server event, and each handler forwards the packet to a
 * manager or to a single delegate slot that other code fills through a setter. The public send
 * methods build request packets and pass them to CNetworkManager.SendMessage; several first raise
 * an input-blocking overlay that the matching ack handler closes. Login runs as connect,
 * join-server callback, Login packet, login ack, then a heartbeat coroutine. A match starts when
 * the server's ready request runs ReadyToStartCoroutine, which sets up players and the round, then
 * acknowledges so the server can send the first turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Nettention.Proud;
using MiniGolfKing.Client;
using MiniGolfKing.Protocol;
using GALNEVEX.NetworkCommon;
using BraveRix;

/// <summary>
/// MiniGolfNetwork는 미니골프 게임에서 사용할 게임 네트워크 정보를 관리한다.
/// </summary>
public sealed class MiniGolfNetwork : MonoBehaviour {
    /// <summary>
    /// Backing field for Instance; Awake overwrites it with whichever component wakes, so a later
    /// instance replaces an earlier one here.
    /// </summary>
    private static MiniGolfNetwork s_instance = null;
    /// <summary>
    /// Lazy accessor: returns the cached component, else searches the loaded scene for one, else
    /// creates a new GameObject through Utility.EditmodeCreateGameObject; creating it triggers
    /// Awake, which runs Init and registers all network handlers.
    /// </summary>
    public static MiniGolfNetwork Instance {
        get {
            if (s_instance == null) {
                s_instance = FindObjectOfType(typeof(MiniGolfNetwork)) as MiniGolfNetwork;
                if (s_instance == null) {
                    s_instance = Utility.EditmodeCreateGameObject<MiniGolfNetwork>("MiniGolfNetwork");
                }
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Running ReadyToStartCoroutine, kept so a repeated ready request or GameClear can stop it
    /// before match setup finishes.
    /// </summary>
    private IEnumerator m_ReadytoStartCoroutine;
    /// <summary>
    /// Running heartbeat coroutine; started after a successful login ack and stopped in
    /// OnDisconnectOk or before a new one starts, so at most one is tracked at a time.
    /// </summary>
    private IEnumerator m_HeartBeatCoroutine;
    /// <summary>
    /// Offset added to the device's UTC clock to give ServerTime; it starts at zero until
    /// ServerClientTimeSpan is set.
    /// </summary>
    private TimeSpan m_ServerClientTimeSpan = new TimeSpan();
    private bool m_isOpenDisconnectPopup;
    /// <summary>
    /// Error type from the most recent leave-server event, recorded before any popup is shown.
    /// </summary>
    private ErrorType m_ErrorType;

    #region UI 전달 관련 공용 변수 정의

    /// <summary>
    /// Arrow state passed to the UI: a Z rotation and a length, both shorts, plus an int time.
    /// </summary>
    public class CMiniGolfUIArrow {
        public int time;
        public short fRotZ;
        public short length;
        public CMiniGolfUIArrow() {
            time = 0;
            fRotZ = 0;
            length = 0;
        }
        /// <summary>
        /// Parameter order is rotation, length, time, which differs from the field order above.
        /// </summary>
        public CMiniGolfUIArrow(short _fRotZ, short _length, int _time) {
            time = _time;
            fRotZ = _fRotZ;
            length = _length;
        }
        /// <summary>
        /// Overwrites all three fields from another arrow; it does not check whether a is null.
        /// </summary>
        public void Copy(CMiniGolfUIArrow a) {
            this.time = a.time;
            this.fRotZ = a.fRotZ;
            this.length = a.length;
        }
    }
    /// <summary>
    /// Shot data for the UI: power, a force vector split into three shorts, a spin flag stored as a
    /// byte, spin angle and power, and a float animation time.
    /// </summary>
    public class CMiniGolfUIArrowAndBallForce {
        public short power;
        public short forceX;
        public short forceY;
        public short forceZ;
        public byte isSpin;
        public short spinAngle;
        public short spinPower;

        public float aniTime;
        public CMiniGolfUIArrowAndBallForce() {
            power = 0;
            forceX = 0;
            forceY = 0;
            forceZ = 0;
            isSpin = 0;
            spinAngle = 0;
            spinPower = 0;
            aniTime = 0.0f;
        }
        /// <summary>
        /// Parameter order starts with the three force components and puts power fourth, unlike the
        /// field order; swapping arguments compiles silently because they share the type short.
        /// </summary>
        public CMiniGolfUIArrowAndBallForce(short _forceX, short _forceY, short _forceZ, short _power, byte _isSpin, short _spinAngle, short _spinPower, float _aniTime) {
            power = _power;
            forceX = _forceX;
            forceY = _forceY;
            forceZ = _forceZ;
            isSpin = _isSpin;
            spinAngle = _spinAngle;
            spinPower = _spinPower;
            aniTime = _aniTime;
        }
    }

    #endregion

    #region 클래스 - SingleTon Object

    /// <summary>
    /// Claims the singleton slot, keeps this object across scene loads, and wires every server
    /// callback through Init; because Init runs here, each new instance registers its handlers
    /// again.
    /// </summary>
    private void Awake() {
        s_instance = this;
        DontDestroyOnLoad(this);
        Init();
    }

    #endregion

    /// <summary>
    /// 네트워크 연결 여부를 반환한다.
    /// </summary>
    public bool IsConnected {
        // Treats every session state except None, DisConnect and Connecting as connected, so
        // states between connection and login still count.
        get {
            var state = CNetworkManager.Instance.SessionState;
            return state != ESessionState.None && state != ESessionState.DisConnect && state != ESessionState.Connecting;
        }
    }

    /// <summary>
    /// Narrower than IsConnected: true only in the Connected state, so a session that is connected
    /// but in another state reports not logged in.
    /// </summary>
    public bool IsLogin {
        get {
            if (IsConnected == false) {
                return false;
            }

            return CNetworkManager.Instance.SessionState == ESessionState.Connected;
        }
    }

    /// <summary>
    /// Write-only; the offset is read only through ServerTime.
    /// </summary>
    public TimeSpan ServerClientTimeSpan {
        set { this.m_ServerClientTimeSpan = value; }
    }

    /// <summary>
    /// Server time estimate as local UTC plus the stored offset; for example an offset of +2
    /// seconds makes a local reading of 12:00:00 report 12:00:02.
    /// </summary>
    public DateTime ServerTime {
        get { return DateTime.UtcNow + this.m_ServerClientTimeSpan; }
    }


    /// <summary>
    /// Unity에서 제공하는 Update 이다.
    /// </summary>
    private void Update() {
        // Advances the network manager once per frame; in the code shown this is the only place
        // CNetworkManager.Update is called.
        CNetworkManager.Instance.Update();
    }

    private void OnApplicationPause(bool isPause) {
        if (IsConnected == false) {
            return;
        }
    }

    /// <summary>
    /// Closes the connection when this object is destroyed; because of DontDestroyOnLoad that
    /// happens on explicit destruction or shutdown, not on scene changes.
    /// </summary>
    void OnDestroy() {
        CNetworkManager.Instance.Disconnect();
    }

    /// <summary>
    /// 초기 설정값을 설정한다.
    /// </summary>
    private void Init() {
        // Initialize is called before any event is assigned, so handlers are attached to a set-up
        // manager.
        CNetworkManager.Instance.Initialize();

        // 각종 Delegate 설정
        CNetworkManager.Instance.JoinServerCompleteEvent = this.OnJoinServerComplete;
        // Most hooks below use plain assignment, so each one replaces any handler another class
        // assigned earlier to the same event.
        CNetworkManager.Instance.LeaveServerEvent = this.OnLeaveServer;
        CNetworkManager.Instance.ErrorInfoEvent = this.OnErrorServer;
        CNetworkManager.Instance.ExceptionEvent = this.OnException;
        CNetworkManager.Instance.NoRmiProcessedEvent = this.OnNoRmiProcessed;
        // Server offline and online events toggle a floating network indicator; the first argument
        // true marks the server case, while the opponent handlers pass false.
        CNetworkManager.Instance.ServerOfflineEvent = this.OnUnHappyNetworkBegin;
        CNetworkManager.Instance.ServerOnlineEvent = this.OnUnHappyNetworkEnd;

        // Opponent connectivity within a match drives the same indicator with the first argument
        // false.
        CNetworkManager.Instance.NotifyOfflineOpponentPlayerInMatchEvent = this.OnNotifyOfflineOpponentPlayerInMatchEvent;
        CNetworkManager.Instance.NotifyOnlineOpponentPlayerInMatchEvent = this.OnNotifyOnlineOpponentPlayerInMatchEvent;

        // Account data arrives as a login ack followed by separate notifications for player info,
        // equipment, chests, records and rank.
        CNetworkManager.Instance.LoginAckEvent = this.OnRequestLogin;
        CNetworkManager.Instance.NotifyPlayerInfoEvent = this.OnNotifyPlayerInfo;
        CNetworkManager.Instance.NotifyEquipItemInfoEvent = this.OnNotifyEquipItemInfo;
        CNetworkManager.Instance.NotifyVictoryTreasureChestInfoEvent = this.OnNotifyVictoryTreasureChestInfo;

        CNetworkManager.Instance.NotifyPlayerStageRecordInfoEvent = this.OnNotifyPlayerStageRecordInfo;
        CNetworkManager.Instance.NotifyPlayerMatchRecordInfoEvent = this.OnNotifyPlayerMatchRecordInfo;

        CNetworkManager.Instance.NotifyPopUpGiftInfoEvent = this.OnNotifyPopUpGiftInfo;

        // Match flow: join-stage ack, the server's ready request, then the start-of-turn
        // notification.
        CNetworkManager.Instance.JoinStageAckEvent = this.OnJoinStageAck;
        CNetworkManager.Instance.ReadyToStartMatchReqEvent = this.OnReadyToStartReq;
        CNetworkManager.Instance.NotifyStartPlayerTurnEvent = this.NotifyStartPlayerTurn;

        CNetworkManager.Instance.ResultOpponentPlayerTurnReqEvent = this.OnResultOpponentPlayerTurnReq;
        CNetworkManager.Instance.NotifyEndMatchEvent = this.OnNotifyEndMatchEvent;
        CNetworkManager.Instance.NotifyBallPathEvent = this.OnNotifyBallPath;
        CNetworkManager.Instance.NotifyArrowActionEvent = this.OnNotifyArrowAction;
        CNetworkManager.Instance.NotifyCameraActionEvent = this.OnNotifyCameraAction;
        CNetworkManager.Instance.NotifyBallSpinActionEvent = this.OnNotifyBallSpinActionEvent;
        CNetworkManager.Instance.NotifyEquipInventoryActonEvent = this.OnNotifyEquipInventoryActonEvent;

        CNetworkManager.Instance.AttachEquipItemAckEvent = this.OnAttachEquipItemAck;
        CNetworkManager.Instance.LevelUpEquipItemAckEvent = this.OnLevelUpEquipItemAck;
        CNetworkManager.Instance.NotifyChangeOpponentAttachEquipItemInGameEvent = this.OnNotifyChangeOpponentAttachEquipItemInGame;

        CNetworkManager.Instance.OpenTreasureChestAckEvent = this.OnOpenTreasureChestAck;
        CNetworkManager.Instance.OpeningVictoryTreasureChestAckEvent = this.OnOpeningVictoryTreasureChestAck;

        CNetworkManager.Instance.NotifyChatEvent = this.OnNotifyChatEvent;

        CNetworkManager.Instance.CancelJoinStageAckEvent = this.OnCancelJoinStageAck;

        CNetworkManager.Instance.NotifyDestroyMatchEvent = this.OnNotifyDestroyMatchEvent;

        CNetworkManager.Instance.NotifyPlayerMyDivisionInfoEvent = this.OnNotifyPlayerMyLeagueInfo;
        CNetworkManager.Instance.NotifyChangeMyRankInfoEvent = this.OnNotifyChangeMyRankInfo;
        CNetworkManager.Instance.SearchRankAckEvent = this.OnSearchRankAck;
        CNetworkManager.Instance.NotifyRankingSeasonInfoEvent = this.OnNotifyRankingSeasonInfo;
        CNetworkManager.Instance.NotifyEndRankingSeasonEvent = this.OnNotifyEndRankingSeason;
        CNetworkManager.Instance.NotifyResultPrevMyLeagueRankInfoEvent = this.OnNotifyResultPrevMyLeagueRankInfo;

        CNetworkManager.Instance.AnotherPlayerProfileAckEvent = this.OnAnotherPlayerProfileAckEvent;
        CNetworkManager.Instance.InterlockFacebookAckEvent = this.OnInterlockFacebookAckEvent;
        CNetworkManager.Instance.FriendInfoAckEvent = this.OnFriendInfoAckEvent;
        CNetworkManager.Instance.SendGiftAndInviteAckEvent = this.OnGiftAndInviteAckEvent;
        CNetworkManager.Instance.OpenGiftAndSendAckEvent = this.OpenGiftAndSendAckEvent;
        CNetworkManager.Instance.NotifyFriendInfoEvent = this.NotifyFriendInfoEvent;
        CNetworkManager.Instance.NotifyFriendGiftInfoEvent = this.NotifyFriendGiftInfoEvent;

        CNetworkManager.Instance.NotifyPlayerGemTreasureChestInfoEvent = this.OnNotifyPlayerGemTreasureChestInfoEvent;
        CNetworkManager.Instance.SyncShopAckEvent = this.OnSyncShopAck;
        CNetworkManager.Instance.NotifyShopCurationInfoEvent = this.OnNotifyShopCurationInfo;
        CNetworkManager.Instance.BuyProductCheckAckEvent = this.OnBuyProductCheckAck;
        CNetworkManager.Instance.BuyProductAckEvent = this.OnBuyProductAck;

        CNetworkManager.Instance.RecvPopUpGiftAckEvent = this.OnRecvPopUpGiftAck;

        CNetworkManager.Instance.NotifyShopOfferInfoEvent = this.OnNotifyShopOfferInfo;
        CNetworkManager.Instance.NotifyActiveOfferInfoEvent = this.OnNotifyActiveOfferInfo;

        CNetworkManager.Instance.RewardAckEvent = this.RewardAck;
        // Added with += rather than assigned, so any other subscriber to this event stays attached
        // alongside this handler.
        CNetworkManager.Instance.NotifyPlayerRewardInfoEvent += NotifyPlayerRewardInfo;

        CNetworkManager.Instance.NotifyPlayerConfigInfoEvent = this.OnNotifyPlayerConfigInfo;
    }

    /// <summary>
    /// Returns true while connected; otherwise it runs the same logout path as the disconnect popup
    /// and returns false.
    /// </summary>
    public bool CheckTutorialConnect() {
        if (IsConnected) {
            return true;
        }
        OnDisconnectOk();
        return false;
    }

    /// <summary>
    /// 게임 서버에 접속한다.
    /// </summary>
    /// <param name="serverip"></param>
    /// <param name="serverport"></param>
    public void Connect(string serverip, int serverport) {
        // Always connects as the game server type; success is reported through
        // OnJoinServerComplete.
        CNetworkManager.Instance.Connect(EServerType.Game, serverip, serverport);
    }

    /// <summary>
    /// 서버 접속 완료됬을 경우.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="replyFromServer"></param>
    private void OnJoinServerComplete(ErrorInfo info, ByteArray replyFromServer) {
        // Login is sent only when the join result is Ok; other results produce no action in this
        // handler.
        if (info.errorType == ErrorType.Ok) {
            Login();
        }
    }

    /// <summary>
    /// 접속이 종료됬을 경우.
    /// </summary>
    /// <param name="errorInfo"></param>
    private void OnLeaveServer(ErrorInfo errorInfo) {
        // The error type is saved even when no popup follows.
        m_ErrorType = errorInfo.errorType;
        // The unstable-network popup appears only from tutorial step 4 onward; its OK button logs
        // out through OnDisconnectOk. Touch defence is closed and all audio stopped first so the
        // popup is usable.
        if ((int)MiniGolfAccountManager.Instance.TutorialStep >= 4) {
            UIPopupPanelManager.Instance.CloseTouchDefence();
            AudioManager.Instance.StopAllAudioClip();
            UIPopupPanelManager.Instance.SetNoticePopup(NoticeType.NetworkUnStable, NoticeButtonType.Ok, OnDisconnectOk);
        }
    }

    /// <summary>
    /// 에러 발생 시 호출된다.
    /// </summary>
    /// <param name="errorInfo"></param>
    private void OnErrorServer(ErrorInfo errorInfo) {
    }

    /// <summary>
    /// 예외가 발생할 경우 호출된다.
    /// </summary>
    /// <param name="remoteID"></param>
    /// <param name="e"></param>
    private void OnException(HostID remoteID, Exception e) {
    }

    /// <summary>
    /// RMI Noti에 대한 핸들러를 찾지 못할 경우 호출된다.
    /// </summary>
    /// <param name="rmiID"></param>
    private void OnNoRmiProcessed(RmiID rmiID) {
    }

    /// <summary>
    /// 상위서버가 응답하지 않을 경우.
    /// </summary>
    /// <param name="args"></param>
    private void OnUnHappyNetworkBegin(RemoteOfflineEventArgs args) {
        // Server went silent: show the indicator in its server mode.
        UIPopupPanelManager.Instance.SetVisibleFloatingNetwork(true, true);
    }

    /// <summary>
    /// 응답하지 않는 상위서버가 다시 응답할 경우.
    /// </summary>
    /// <param name="args"></param>
    private void OnUnHappyNetworkEnd(RemoteOnlineEventArgs args) {
        UIPopupPanelManager.Instance.SetVisibleFloatingNetwork(true, false);
    }

    /// <summary>
    /// 응답하지 않는 상대가 존재할경우 호출된다.
    /// </summary>
    private void OnNotifyOfflineOpponentPlayerInMatchEvent() {
        // Opponent went silent during a match: show the indicator in its opponent mode.
        UIPopupPanelManager.Instance.SetVisibleFloatingNetwork(false, true);
    }

    /// <summary>
    /// 응답하지 않던 상대가 다시 응답할 경우.
    /// </summary>
    private void OnNotifyOnlineOpponentPlayerInMatchEvent() {
        UIPopupPanelManager.Instance.SetVisibleFloatingNetwork(false, false);
    }

    /// <summary>
    /// Common logout path used by the disconnect popup, a failed login ack and
    /// CheckTutorialConnect: stops the heartbeat so nothing more is sent, clears the popup flag,
    /// then logs out the account.
    /// </summary>
    private void OnDisconnectOk() {
        if (m_HeartBeatCoroutine != null) {
            StopCoroutine(m_HeartBeatCoroutine);
            m_HeartBeatCoroutine = null;
        }
        m_isOpenDisconnectPopup = false;

        MiniGolfAccountManager.Instance.Logout();
    }

    public void OnAppQuit() {
        Application.Quit();
    }

    /// <summary>
    /// 스테이지 선택 화면으로 이동한다.
    /// </summary>
    private void GoStageSelect() {
        // Returns to the main menu phase, passing true as the second argument.
        PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolfMainMenu, true);
    }

    #region MatchPacket

    /// <summary>
    /// Sends the end-of-match packet for a match against an AI exactly as the caller built it.
    /// </summary>
    public void SendResultSingleMatch(Pack_EndAIMultiMatch packet) {
        CNetworkManager.Instance.SendMessage(packet);
    }
    /// <summary>
    /// 매치에서 빠짐을 알린다.(AI Match)
    /// </summary>
    public void NotifyLeaveStageForAIMatch() {
        // GolfPlayerManager fills the leave packet by ref before it is sent, so the packet carries
        // the local result at the moment of leaving.
        Pack_LeaveStageForAIMatch packet = new Pack_LeaveStageForAIMatch();
        GolfPlayerManager.Instance.GetLeaveSingleMatchResult(ref packet);
        CNetworkManager.Instance.SendMessage(packet);
    }

    #endregion

    #region Account 처리

    /// <summary>
    /// 서버에 로그인을 요청한다.
    /// </summary>
    private void Login() {
        // Login request built from the stored PID and access key plus the saved device
        // registration ID.
        Pack_Login packet = new Pack_Login();
        packet.i64PID = MiniGolfAccountManager.Instance.PID;
        packet.strAccessKey = MiniGolfAccountManager.Instance.AccessKey;
        packet.strDeviceID = GCMManager.SaveRegisterId;

        // Store type and build version are always the AOS values here, whatever the running
        // platform.
        var storeType = EStoreType.AOS;
        packet.strBuildVersion = Version.AOS.BuildVersionDetailString;
        packet.eStoreType = storeType;
        // Unity's SystemLanguage enum is cast to int and converted to the server's language code.
        packet.strLanguageCode = GalnevexServerLanguageCode.ConvertToLanguageCode((int)(Application.systemLanguage));
        CNetworkManager.Instance.SendMessage(packet);
    }

    /// <summary>
    /// Attaches the client's downloaded map information for the stage; if none is found the
    /// matching panel is closed and no join request is sent, so the server never sees a join
    /// without map data.
    /// </summary>
    public void JoinStageReq(int stageID) {
        Pack_JoinStage packet = new Pack_JoinStage();
        packet.i32StageID = stageID;
        AssetManager.Instance.GetMapInfo(stageID, ref packet.listDownloadedMapInfo);
        if (packet.listDownloadedMapInfo.Count <= 0) {
            PrefabManager.Instance.panelVsMatching.OnCloseFunction();
        }
        else {
            CNetworkManager.Instance.SendMessage(packet);
        }
    }
    /// <summary>
    /// Requests ranking data of the given type; the answer arrives in OnSearchRankAck and goes to
    /// RankManager.
    /// </summary>
    public void SearchLeagueRank(ERankingType eRankingType) {
        Pack_SearchRankForUser packet = new Pack_SearchRankForUser();
        packet.eRankingType = eRankingType;
        CNetworkManager.Instance.SendMessage(packet);
    }

    public void CancelJoinStageReq() {
        // Sends the cancel request; the result arrives in OnCancelJoinStageAck.
        if (CNetworkManager.Instance.SendMessage(PacketDefine.RMI.Game.CancelJoinStageReq) == false) {
            return;
        }
    }
    #endregion

    #region 게임 관련 처리

    /*     
     * 1. NotifyReadyToStart 호출 시. 각 클라이언트에 게임에 필요한 정보를 설정한다.
     * 2. ReceiveReadyToStartReq에서 설정을 완료한 다음 서버에 보냈음을 알리고.
     * 3. NotifyStart가 이루어진 후 게임이 진행될 수 있도록 구현한다.
     */

    /// <summary>
    /// Client측에서 준비가 완료되었음을 서버에 알린다.
    /// </summary>
    public void ReadyToStartAck() {
        // Last step of ReadyToStartCoroutine; after it the server is expected to send the first
        // turn notification.
        CNetworkManager.Instance.SendMessage(PacketDefine.RMI.Game.ReadyToStartAck);
    }

    /// <summary>
    /// 제한 시간 안에 턴이 진행되지 않았음을 서버에 알린다.
    /// </summary>
    public void NotifyMatchPlayerTimeOut() {
        CNetworkManager.Instance.SendMessage(PacketDefine.RMI.Game.NotifyTurnTimeOut);
    }

    /// <summary>
    /// 공을 떄리기 위해 상대에게 알려준다
    /// </summary>
    public void NotifySwingPlayer() {
        CNetworkManager.Instance.SendMessage(PacketDefine.RMI.Game.NotifySwingPlayer);
    }

    /// <summary>
    /// 공을 날리고 나서 결과값을 알려준다.
    /// </summary>
    /// <param name="playerResult"></param>
    public void NotifyResultPlayerTurn(Pack_ResultPlayerTurn playerResult) {
        CNetworkManager.Instance.SendMessage(playerResult);
    }

    /// <summary>
    /// 턴 넘기기
    /// </summary>
    public void ResultOpponentPlayerTurnAck() {
        // Blocks the next play locally before the ack is sent, so the flag is already cleared when
        // the send is attempted, whatever its result.
        GolfPlayerManager.Instance.IsNextPlayPossible = false;
        if (CNetworkManager.Instance.SendMessage(PacketDefine.RMI.Game.ResultOpponentPlayerTurnAck) == false) {
        }
    }

    /// <summary>
    /// Match를 떠났음을 알려준다.
    /// </summary>
    public void NotifyLeaveStage() {
        // Closes any touch-blocking overlay before telling the server the player left the stage.
        UIPopupPanelManager.Instance.CloseTouchDefence();
        CNetworkManager.Instance.SendMessage(PacketDefine.RMI.Game.NotifyLeaveStage);
    }

    /// <summary>
    /// 매치에서 빠짐을 알린다.
    /// </summary>
    public void NotifyLeaveResultEndMatch() {
        CNetworkManager.Instance.SendMessage(PacketDefine.RMI.Game.NotifyLeaveResultEndMatch);
    }

    /// <summary>
    /// 보내는 공의 위치를 보낸다.
    /// </summary>
    /// <param name="ballpath"></param>
    public void NotifySendBallPath(Pack_BallPath ballpath) {
        CNetworkManager.Instance.SendMessage(ballpath);
    }
    #endregion

    #region Equip
    public void LevelUpEquipItem(int _EquipID) {
        // Blocks input while the request is pending; OnLevelUpEquipItemAck closes it.
        // AttachEquipItem follows the same pattern with OnAttachEquipItemAck.
        UIPopupPanelManager.Instance.SetInputDefenceBlackBack(true);
        Pack_LevelUpEquipItem packet = new Pack_LevelUpEquipItem();
        packet.i32RefEquipID = _EquipID;
        CNetworkManager.Instance.SendMessage(packet);
    }

    public void AttachEquipItem(int _EquipID) {
        UIPopupPanelManager.Instance.SetInputDefenceBlackBack(true);
        Pack_AttachEquipItem packet = new Pack_AttachEquipItem();
        packet.i32RefEquipID = _EquipID;
        CNetworkManager.Instance.SendMessage(packet);
    }
    #endregion

    #region OpenTreasureBox
    /// <summary>
    /// Blocks input, then requests a chest opening; by default the slot is 0 and the chest is not
    /// opened directly. OnOpenTreasureChestAck closes the block whatever the result.
    /// </summary>
    public void OpenTreasureChestReq(ETreasureChestType eChestType, bool bIsDirectlyOpen = false, byte slot = 0) {
        UIPopupPanelManager.Instance.SetInputDefenceBlackBack(true);
        Pack_OpenTreasureChest packet = new Pack_OpenTreasureChest();
        packet.eChestType = eChestType;
        packet.btSlot = slot;
        packet.bIsDirectlyOpen = bIsDirectlyOpen;
        CNetworkManager.Instance.SendMessage(packet);
    }

    public void OpeningVictoryTreasureChestReq(byte slot) {
        UIPopupPanelManager.Instance.SetInputDefenceBlackBack(true);
        Pack_OpeningVictoryTreasureChest packet = new Pack_OpeningVictoryTreasureChest();
        packet.btSlot = slot;
        CNetworkManager.Instance.SendMessage(packet);
    }
    #endregion

    #region Action UI 처리
    /// <summary>
    /// 화살표 라이드 관련 정보를 보낸다.
    /// </summary>
    /// <param name="packet"></param>
    public void SendArrowAction(Pack_ArrowAction packet) {
        CNetworkManager.Instance.SendMessage(packet);
    }
    /// <summary>
    /// 카메라 이동 정보를 보낸다.
    /// </summary>
    /// <param name="packet"></param>
    public void SendCameraPath(Pack_CameraAction packet) {
        CNetworkManager.Instance.SendMessage(packet);
    }

    public void SendBallSpinPath(Pack_BallSpinAction pakcet) {
        CNetworkManager.Instance.SendMessage(pakcet);
    }

    public void SendEquipUIPath(Pack_EquipInventoryAction pakcet) {
        CNetworkManager.Instance.SendMessage(pakcet);
    }

    public void SendChatEvent(byte index, long pid) {
        Pack_Chat packet = new Pack_Chat();
        packet.i64PID = pid;
        packet.btChatID = index;
        CNetworkManager.Instance.SendMessage(packet);
    }
    #endregion

    #region UIProfile

    public OnChangeMyRank OnChangeMyRankDelegate { set { this.m_OnChangeMyRank = value; } }


    public void AnotherPlayerProfileReq(long _id) {
        Pack_PlayerProfile packet = new Pack_PlayerProfile();
        packet.i64PID = _id;
        CNetworkManager.Instance.SendMessage(packet);
    }



    #endregion

    #region Facebook
    public OnInterlockFacebook OnInterlockFacebookDelegate { get { return m_OnInterlockFacebook; } set { this.m_OnInterlockFacebook = value; } }

    public void SendTutorialStep(int step) {
        Pack_TutorialStep packet = new Pack_TutorialStep();
        packet.btTutorialStep = (byte)step;
        CNetworkManager.Instance.SendMessage(packet);
    }


    public void InterlockFacebookReq(string _id, string _name, string lastname) {
        Pack_InterlockFacebook packet = new Pack_InterlockFacebook();
        packet.strFacebookUserID = _id;
        packet.strFacebookFirstName = _name;
        packet.strFacebookLastName = lastname;
        CNetworkManager.Instance.SendMessage(packet);
    }

    public OnSendGiftAndInvite OnSendGiftAndInviteDelegate { get { return m_OnSendGiftAndInvite; } set { this.m_OnSendGiftAndInvite = value; } }

    public OnOpenGiftAndSend OnOpenGiftAndSendDelegate { get { return m_OnOpenGiftAndSend; } set { this.m_OnOpenGiftAndSend = value; } }

    public OnFacebookReward OnFacebookRewardDelegate { get { return m_OnFacebookReward; } set { this.m_OnFacebookReward = value; } }

    public OnFacebookLikeReward OnFacebookLikeDelegate { get { return m_OnFacebookLikeReward; } set { this.m_OnFacebookLikeReward = value; } }

    public OnFriendInfoDelegate OnFriendInfoAck { get { return m_OnFriendInfoAck; } set { this.m_OnFriendInfoAck = value; } }
    public OnNotifyFriendGiftInfoDelegate OnNotifyFriendGiftInfo { get { return m_OnNotifyFriendGiftInfo; } set { this.m_OnNotifyFriendGiftInfo = value; } }
    #endregion

    #region Shop

    public void SyncShopReq(long _Tick) {
        Pack_SyncShop packet = new Pack_SyncShop();
        packet.cSyncInfo.i64NextCurationTimeTick = _Tick;
        CNetworkManager.Instance.SendMessage(packet);
    }
    public void SendBuyProductCheck(int _ProducId, int _SectionID) {
        // Blocks input with a second argument of 10 before the purchase check; the ack handlers in
        // this class do not call CloseTouchDefence.
        UIPopupPanelManager.Instance.SetInputDefenceBlackBack(true, 10f);
        Pack_BuyProductCheck packet = new Pack_BuyProductCheck();
        packet.cBuyInfo.i32RefShopProductID = _ProducId;
        packet.cBuyInfo.i32RefShopSectionID = _SectionID;
        CNetworkManager.Instance.SendMessage(packet);
    }
    /// <summary>
    /// Packs every purchase field into cBuyInfo; defaults send no curation grade, curation ID 0,
    /// token 0 and empty purchase info and order ID, and mark the purchase as not a restore.
    /// </summary>
    public void SendBuyProduct(int _ProducId, int _SectionID, bool _isRestore = false, EEquipGrade _eGrade = EEquipGrade.None, int CurationID = 0, string _strPurchaseInfo = "", long _Token = 0, string _strOrderID = "") {
        UIPopupPanelManager.Instance.SetInputDefenceBlackBack(true, 10f);
        Pack_BuyProduct packet = new Pack_BuyProduct();
        packet.cBuyInfo.i32RefShopProductID = _ProducId;
        packet.cBuyInfo.i32RefShopSectionID = _SectionID;
        packet.cBuyInfo.eCurationEquipGrade = _eGrade;
        packet.cBuyInfo.i32CurationEquipID = CurationID;
        packet.cBuyInfo.i64PurchaseToken = _Token;
        packet.cBuyInfo.strPurchaseInfo = _strPurchaseInfo;
        packet.cBuyInfo.strOrderID = _strOrderID;
        packet.cBuyInfo.bIsRestore = _isRestore;
        CNetworkManager.Instance.SendMessage(packet);
    }

    public void RecvPopUpGiftRequest(long _id) {
        Pack_RecvPopUpGift packet = new Pack_RecvPopUpGift();
        packet.i64RecvGiftID = _id;
        CNetworkManager.Instance.SendMessage(packet);
    }
    #endregion

    #region Barn
    /// <summary>
    /// Sends only the ID of each friend in the given list, in list order; an empty list sends a
    /// request with no IDs.
    /// </summary>
    public void FriendInfoRequest(List<FacebookFriend> _list) {
        Pack_FriendListReq packet = new Pack_FriendListReq();
        var list = _list;
        for (int i = 0, icount = list.Count; i < icount; ++i) {
            packet.listFriendFacebookUserID.Add(list[i].facebookId);
        }
        CNetworkManager.Instance.SendMessage(packet);
    }

    /// <summary>
    /// Each non-null list replaces the packet's own list by reference, so the caller's list is what
    /// gets sent; a null argument leaves the packet's default list in place. bIsAll is always false
    /// here.
    /// </summary>
    public void SendGiftAndInviteRequest(List<string> _listInvite, List<long> _listGift) {
        Pack_SendGiftAndInviteReq packet = new Pack_SendGiftAndInviteReq();
        if (_listInvite != null) {
            packet.listFriendFacebookUserID = _listInvite;
        }
        if (_listGift != null) {
            packet.listFriendPID = _listGift;
        }


        packet.bIsAll = false;
        CNetworkManager.Instance.SendMessage(packet);
    }
    /// <summary>
    /// When _isAll is true no entry is added and _Info is not read, so a null _Info is accepted in
    /// that case.
    /// </summary>
    public void OpenGiftAndSendRequest(bool _isAll, CFriendGiftInfo _Info) {
        Pack_OpenGiftAndSendReq packet = new Pack_OpenGiftAndSendReq();
        packet.bIsAll = _isAll;
        if (!_isAll)
            packet.listOpenGiftInfo.Add(_Info);
        CNetworkManager.Instance.SendMessage(packet);
    }
    #endregion

    #region NetwoerkCallBack

    /// <summary>
    /// On failure a numeric error notice is shown whose OK button logs out, and the heartbeat is
    /// not started.
    /// </summary>
    private void OnRequestLogin(Pack_ResultLogin cAckPacket) {
        if (cAckPacket.eErrorCode != EErrorCode.Success) {
            UIPopupPanelManager.Instance.SetNoticeError((int)cAckPacket.eErrorCode, NoticeButtonType.Ok, OnDisconnectOk);
            return;
        }

        MiniGolfAccountManager.Instance.Login(cAckPacket);

        // Any earlier heartbeat is stopped before a new one starts, so a repeated login ack leaves
        // only one running.
        if (m_HeartBeatCoroutine != null) {
            StopCoroutine(m_HeartBeatCoroutine);
            m_HeartBeatCoroutine = null;
        }
        m_HeartBeatCoroutine = SendHeartBeatCoroutine();
        StartCoroutine(m_HeartBeatCoroutine);
    }

    /// <summary>
    /// Sends a heartbeat at once, then repeats every interval until stopped; the interval comes
    /// from common config.
    /// </summary>
    IEnumerator SendHeartBeatCoroutine() {
        var heartbeatTime = DataManager.Instance.GetCommonConfig<float>("HeartBeat_Interval");
        // A missing, zero or negative interval falls back to 1 second, so a config value of 0
        // gives one heartbeat per second.
        if (heartbeatTime <= 0f) {
            heartbeatTime = 1.0f;
        }
        while (true) {
            CNetworkManager.Instance.SendMessage(PacketDefine.RMI.Game.HeartBeatNfy);
            // Real-time wait, so pausing or slowing Time.timeScale does not slow the heartbeat.
            yield return new WaitForSecondsRealtime(heartbeatTime);
        }
    }

    /// <summary>
    /// Player info is stored only when the PID is the local player's.
    /// </summary>
    private void OnNotifyPlayerInfo(Pack_PlayerInfo cNotifyPacket) {
        if (MiniGolfAccountManager.Instance.IsMyPidCheck(cNotifyPacket.i64PID)) {
            MiniGolfAccountManager.Instance.SetPlayerInfo(cNotifyPacket);
        }
        // Called whether or not the PID matched, after each player-info notification.
        MiniGolfAccountManager.Instance.OnLoginEquipItem();
    }

    /// <summary>
    /// A null packet is ignored; otherwise equipment is initialised before the account manager is
    /// told equipment arrived.
    /// </summary>
    private void OnNotifyEquipItemInfo(Pack_EquipItem cNotifyPacket) {
        if (cNotifyPacket == null) {
            return;
        }
        EquipManager.Instance.InitEquipItem(cNotifyPacket.listEquipItemInfo);
        MiniGolfAccountManager.Instance.OnLoginEquipItem();
    }

    private void OnSyncShopAck(Pack_ResultSyncShop cAckPacket) {
        ShopManager.Instance.OnShopSync(cAckPacket.eErrorCode, cAckPacket.listRestrictRefShopProductID);
    }
    private void OnNotifyShopCurationInfo(Pack_SyncShopCurationInfo cAckPacket) {
        ShopManager.Instance.SetCurationInfo(cAckPacket);
    }
    private void OnBuyProductCheckAck(Pack_ResultBuyProductCheck cAckPacket) {
        ShopManager.Instance.OnProductCheck(cAckPacket.eErrorCode, cAckPacket.i64PurchaseToken);
    }
    private void OnBuyProductAck(Pack_ResultBuyProduct cAckPacket) {
        ShopManager.Instance.OnBuyProduct(cAckPacket.eErrorCode);
    }

    /// <summary>
    /// Same pattern for victory chests: null is ignored, otherwise chests are initialised and then
    /// the account manager is notified.
    /// </summary>
    private void OnNotifyVictoryTreasureChestInfo(Pack_VictoryTreasureChestInfo cNotifyPacket) {
        if (cNotifyPacket == null) {
            return;
        }
        ChestManager.Instance.InitVictoryChest(cNotifyPacket.listVictoryTreasureChestInfo);
        MiniGolfAccountManager.Instance.OnLoginChestInfo();
    }

    private void OnNotifyPlayerGemTreasureChestInfoEvent(Pack_GemTreasureChestInfo cNotifyPacket) {
        // Gem chest info for another player's PID is ignored; only the local player's is passed to
        // ChestManager.
        if (MiniGolfAccountManager.Instance.IsMyPidCheck(cNotifyPacket.cGemTreasureChestInfo.i64PID) == false) {

        }
        else {
            ChestManager.Instance.ReciveGemChest(cNotifyPacket.cGemTreasureChestInfo);
        }
    }

    private void OnNotifyPlayerStageRecordInfo(Pack_PlayerStageRecordInfo cNotifyPacket) {
        if (cNotifyPacket != null) {
            MiniGolfAccountManager.Instance.SetStageInfo(cNotifyPacket);
        }
    }

    private void OnNotifyPlayerMatchRecordInfo(Pack_PlayerMatchRecordInfo cNotifyPacket) {
        if (cNotifyPacket != null) {
            MiniGolfAccountManager.Instance.SetPlayerMatchRecordInfo(cNotifyPacket.cPlayerMatchRecordInfo);
        }
    }



    private void OnNotifyChangeOpponentAttachEquipItemInGame(Pack_ChangeOpponentAttachEquipItemInGame cNotifyPacket) {
        if (cNotifyPacket.cChangeAttachEquipItem != null) {
            EquipManager.Instance.OnChangeOpponentEquipItem(cNotifyPacket.cChangeAttachEquipItem);
        }
    }

    /// <summary>
    /// Closes the input block for every result, but hands the reward to ChestManager only on
    /// success.
    /// </summary>
    private void OnOpenTreasureChestAck(Pack_ResultOpenTreasureChest cAckPacket) {
        UIPopupPanelManager.Instance.CloseTouchDefence();
        if (cAckPacket.eErrorCode == EErrorCode.Success) {
            ChestManager.Instance.OnChestOpen(cAckPacket.cReward);
        }
    }

    private void OnOpeningVictoryTreasureChestAck(Pack_ResultOpeningVictoryTreasureChest cAckPacket) {
        UIPopupPanelManager.Instance.CloseTouchDefence();
        if (cAckPacket.eErrorCode == EErrorCode.Success) {
            ChestManager.Instance.OnVictoryChestOpen(cAckPacket.btSlot);
        }
    }

    /// <summary>
    /// Closes the input block, then passes only the error code to whichever single delegate was set
    /// through JoinStageDelegate.
    /// </summary>
    private void OnJoinStageAck(Pack_ResultJoinStage cAckPacket) {
        UIPopupPanelManager.Instance.CloseTouchDefence();

        if (m_OnJoinStageDelegate != null) {
            m_OnJoinStageDelegate(cAckPacket.eErrorCode);
        }
    }

    /// <summary>
    /// Forwards the cancel result code to the delegate set through OnCancelJoinStageAckDelegate, if
    /// any.
    /// </summary>
    private void OnCancelJoinStageAck(Pack_ResultCancelJoinStage packet) {
        if (m_OnCancelJoinStageAck != null) {
            m_OnCancelJoinStageAck(packet.eErrorCode);
        }
    }

    /// <summary>
    /// Stops and forgets the match setup coroutine; safe to call when none is running.
    /// </summary>
    private void StopReadytoStart() {
        if (m_ReadytoStartCoroutine != null) {
            StopCoroutine(m_ReadytoStartCoroutine);
            m_ReadytoStartCoroutine = null;
        }
    }

    /// <summary>
    /// A newer ready request replaces any setup still in progress, so two setups never run
    /// together.
    /// </summary>
    private void OnReadyToStartReq(Pack_ReadyToStartMatch cReqPacket) {

        // 이전에 받은 코루틴이 있으면 중지시킨다.
        StopReadytoStart();

        m_ReadytoStartCoroutine = ReadyToStartCoroutine(cReqPacket);
        StartCoroutine(m_ReadytoStartCoroutine);
    }

    /// <summary>
    /// Prepares the local game for a match from the server's ready packet, then acknowledges it.
    /// The coroutine waits twice, for the VS matching animation and for the round to load, so it
    /// can span many frames.
    /// </summary>
    private IEnumerator ReadyToStartCoroutine(Pack_ReadyToStartMatch cReqPacket) {
        //정보 초기화

        GolfBallController.Instance.Clear();
        GolfPlayerManager.Instance.InitGameInfo();

        // eAIType None means a match between two players; any other value is a single match whose
        // AI is configured from i32AIAbilityID.
        if (cReqPacket.eAIType == EAIType.None) {
            GolfPlayerManager.Instance.SetStageType(CommonDefine.StageTypes.Multi);
        }
        else {
            GolfPlayerManager.Instance.SetStageType(CommonDefine.StageTypes.Single);
            AIManager.Instance.SetAITable(cReqPacket.i32AIAbilityID);
        }
        // Opponent equipment is set before the players are registered so the opponent's ball ID is
        // available.
        if (cReqPacket.listOpponentAttachEquipItemInfo != null)
            EquipManager.Instance.SetOpponentEquipInfo(cReqPacket.listOpponentAttachEquipItemInfo);

        // Player정보 등록
        var isFirst = cReqPacket.i64CurTurnPlayerPID == MiniGolfAccountManager.Instance.PID;
        // The local player goes first when the packet's current-turn PID equals the local PID, and
        // the opponent gets the opposite flag, so exactly one of the two starts. The last argument
        // marks the opponent as AI when eAIType is not None.
        GolfPlayerManager.Instance.RegisterPlayer(MiniGolfAccountManager.Instance.PID, EquipManager.Instance.GetEquipBallID(), MiniGolfAccountManager.Instance.FacebookLastName, isFirst,
                                                  MiniGolfAccountManager.Instance.PlayerProfileInfo.i32Trophy, MiniGolfAccountManager.Instance.FacebookID, MiniGolfAccountManager.Instance.CountryCode, false);
        GolfPlayerManager.Instance.RegisterPlayer(cReqPacket.cOpponentPlayerProfileInfo.i64PID, EquipManager.Instance.GetOpponentEquipBallID(),
                                                  cReqPacket.cOpponentPlayerProfileInfo.strFacebookFirstName, !isFirst,
                                                  cReqPacket.i32OpponentPlayerTrophy, cReqPacket.cOpponentPlayerProfileInfo.strFacebookUserID, cReqPacket.cOpponentPlayerProfileInfo.strCountryCode,
                                                  cReqPacket.eAIType != EAIType.None);

        // 라운드 정보 설정 및 가져온 기믹 정보 설정
        RoundManager.Instance.SetRoundInfo(cReqPacket.i32StageMapID, cReqPacket.i32PresetID);

        // The ready delegate runs before the animation wait, so the listener can start the VS
        // matching screen that the loop below waits for.
        if (m_OnReadyToStart != null) {
            m_OnReadyToStart();
        }

        // Polls once per frame until the VS matching animation reports it has ended.
        while (UIPopupPanelManager.Instance.IsVsMathingAniEnd() == false) {
            yield return null;
        }

        UIPopupPanelManager.Instance.ShowLoadingTip();

        // Both random inputs are set before CreateRound, so anything the round build draws from
        // them already has this match's values.
        DataManager.Instance.SetRandValueInfo(ref cReqPacket.listRandomValue);
        // Seeded with the sum of both PIDs, which both clients compute identically regardless of
        // order; for PIDs 100 and 250 each side seeds with 350.
        Utility.InitRandomIndex(MiniGolfAccountManager.Instance.PID + cReqPacket.cOpponentPlayerProfileInfo.i64PID);

        // Round creation may finish later, so IsLoadComplete is polled below.
        RoundManager.Instance.CreateRound(cReqPacket.i32StageMapID, cReqPacket.i32PresetID, false);

        // MaxRound, the follow camera and the ack wait for loading, so the server is told ready
        // only after the round exists.
        while (RoundManager.Instance.IsLoadComplete == false) {
            yield return null;
        }

        // 맥스 라운드 수 설정

        GolfPlayerManager.Instance.MaxRound = RoundManager.Instance.GetMaxRound();

        // Follow Camera 초기화
        GolfFollowCamera.Instance.InitFollowCamera(RoundManager.Instance.GetCurrRound());

        // Final acknowledgement; if the coroutine is stopped earlier through StopReadytoStart,
        // this is never sent.
        ReadyToStartAck();
    }

    /// <summary>
    /// Turn count 1 marks the first turn: the loading tip is hidden and the game-start delegate
    /// fires once, then every turn, including the first, goes to GolfPlayerManager.
    /// </summary>
    private void NotifyStartPlayerTurn(Pack_StartPlayerTurn cNotifyPacket) {
        if (cNotifyPacket.i32TotalTurnCnt == 1) {
            UIPopupPanelManager.Instance.HideLoadingTip(true);
            if (m_OnNotifyGameStart != null) {
                m_OnNotifyGameStart();
            }
        }

        GolfPlayerManager.Instance.StartPlayerTurn(cNotifyPacket);
    }

    /// <summary>
    /// The received flag is set before routing, so it is set whether the result is a timeout or a
    /// normal turn result.
    /// </summary>
    private void OnResultOpponentPlayerTurnReq(Pack_ResultOpponentPlayerTurn cReqPacket) {
        GameNetworkManager.Instance.IsPacketResultOpponentPlayerTurn = true;
        if (cReqPacket.eErrorCode == EErrorCode.Match_Error_Turn_TimeOut) {
            if (m_OnNotifyTurnTimeOut != null) {
                m_OnNotifyTurnTimeOut();
            }
        } else {
            if (m_OnResultOpponentPlayerTurnReq != null) {
                m_OnResultOpponentPlayerTurnReq(cReqPacket);
            }
        }
    }

    /// <summary>
    /// Closes the input block and hands the end-of-match packet to the delegate set through
    /// NotifyEndMatchEvent.
    /// </summary>
    private void OnNotifyEndMatchEvent(Pack_EndMatch packet) {
        UIPopupPanelManager.Instance.CloseTouchDefence();
        if (m_OnNotifyEndMatchEvent != null) {
            m_OnNotifyEndMatchEvent(packet);
        }
    }

    /// <summary>
    /// Client가 보낸 공의 경로를 전달받을 때.
    /// </summary>
    /// <param name="packet"></param>
    private void OnNotifyBallPath(Pack_BallPath packet) {
        // In-match relay packets from the opponent are passed unchanged to GameNetworkManager, one
        // method per action type.
        GameNetworkManager.Instance.ReceiveObjectPath(packet);
    }

    private void OnNotifyArrowAction(Pack_ArrowAction packet) {
        GameNetworkManager.Instance.ReciveArrowPath(packet);
    }

    private void OnNotifyCameraAction(Pack_CameraAction packet) {
        GameNetworkManager.Instance.ReciveCameraPath(packet);
    }

    private void OnNotifyBallSpinActionEvent(Pack_BallSpinAction packet) {
        GameNetworkManager.Instance.ReciveBallSpinPath(packet);
    }

    private void OnNotifyEquipInventoryActonEvent(Pack_EquipInventoryAction packet) {
        GameNetworkManager.Instance.ReciveEquipUIPath(packet);
    }

    /// <summary>
    /// Null packets are dropped, and chat is shown only during the in-game phase.
    /// </summary>
    private void OnNotifyChatEvent(Pack_Chat packet) {
        if (packet == null) return;
        if (PhaseManager.Instance.IsInGamePhase()) {
            UIPopupPanelManager.Instance.ReciveChatEvent(packet.btChatID, packet.i64PID);
        }
    }

    /// <summary>
    /// Returns to stage select and reports the RMI as handled by returning true.
    /// </summary>
    private bool NotifyExpiredStartAckTimeDelegate(HostID remote, RmiContext rmiContext) {
        GoStageSelect();
        return true;
    }

    /// <summary>
    /// Both equipment acks close the input block and pass only the equipment ID on to their
    /// delegate, whatever the error code.
    /// </summary>
    private void OnLevelUpEquipItemAck(Pack_ResultLevelUpEquipItem cAckPacket) {
        UIPopupPanelManager.Instance.CloseTouchDefence();
        if (m_OnLevelUpEquipItem != null) {
            m_OnLevelUpEquipItem(cAckPacket.i32RefEquipID);
        }
    }

    private void OnAttachEquipItemAck(Pack_ResultAttachEquipItem cAckPacket) {
        UIPopupPanelManager.Instance.CloseTouchDefence();
        if (m_OnAttachEquipItem != null) {
            m_OnAttachEquipItem(cAckPacket.i32RefEquipID);
        }
    }

    /// <summary>
    /// Ignored during play; in the main menu it acts only while the loading tip is visible.
    /// Otherwise the account's game state is cleared and the main menu phase is loaded.
    /// </summary>
    private void OnNotifyDestroyMatchEvent() {
        if (PhaseManager.Instance.IsInGamePhase()) return;

        // For example, in the main menu with no loading tip visible, the notification does
        // nothing.
        if (PhaseManager.Instance.IsMainMenu() && !UIPopupPanelManager.Instance.IsVisibleLoadingTip()) return;

        MiniGolfAccountManager.Instance.GameClear();
        PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolfMainMenu, true);
    }

    /// <summary>
    /// Same rule as the match version above, except that in the main menu it acts only while the VS
    /// matching panel is visible.
    /// </summary>
    private void OnNotifyDestroySingleMatchEvent() {
        if (PhaseManager.Instance.IsInGamePhase()) return;

        if (PhaseManager.Instance.IsMainMenu() && !UIPopupPanelManager.Instance.IsVisibleVsMatching()) return;

        MiniGolfAccountManager.Instance.GameClear();
        PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolfMainMenu, true);
    }

    /// <summary>
    /// 리그전 정보를 알려준다.
    /// </summary>
    /// <param name="cNotifyPacket"></param>
    private void OnNotifyPlayerMyLeagueInfo(Pack_PlayerMyDivisionInfo cNotifyPacket) {
        // Stores the division ID, then tells the account manager rank info has arrived.
        RankManager.Instance.SetMyLeagueInfo(cNotifyPacket.btDivisionID);
        MiniGolfAccountManager.Instance.OnLoginRankInfo();
    }
    /// <summary>
    /// Set through OnChangeMyRankDelegate; the rank change handler below calls RankManager's
    /// delegate instead of this field.
    /// </summary>
    private OnChangeMyRank m_OnChangeMyRank;
    public delegate void OnChangeMyRank(CChangeMyRankInfo cNotifyPacket);

    /// <summary>
    /// Passes the rank change to RankManager's own delegate.
    /// </summary>
    private void OnNotifyChangeMyRankInfo(Pack_ChangeMyRankInfo cNotifyPacket) {
        RankManager.Instance.OnChangeMyRankDelegate(cNotifyPacket.cChangeMyRankInfo);
    }
    private void OnSearchRankAck(Pack_ResultSearchRankForUser cAckPacket) {
        RankManager.Instance.OnRankRecv(cAckPacket.cResultSearchRank);
    }
    private void OnNotifyRankingSeasonInfo(Pack_RankingSeasonInfoForUser cNotifyPacket) {
        RankManager.Instance.SetRankSeason(cNotifyPacket.listRankingSeasonInfo);
    }
    private void OnNotifyEndRankingSeason(Pack_EndRankingSeasonForUser cNotifyPacket) {
    }
    private void OnNotifyResultPrevMyLeagueRankInfo(Pack_ResultPrevMyLeagueRankInfo cNotifyPacket) {
        RankManager.Instance.SetPrevWeekRankInfo(cNotifyPacket.btPrevDivisionID, cNotifyPacket.listResultPrevMyLeagueRankInfo);
    }


    private void OnAnotherPlayerProfileAckEvent(Pack_ResultPlayerProfile cAckPacket) {
        if (cAckPacket.eErrorCode == EErrorCode.Success) {
            RankManager.Instance.OnAnotherPlayerProfile(cAckPacket.cPlayerProfileInfo);
        }
    }
    private OnInterlockFacebook m_OnInterlockFacebook;
    public delegate void OnInterlockFacebook(long pid, string accesskey);
    /// <summary>
    /// Closes the input block for any result; the delegate receives the linked PID and new access
    /// key only on success.
    /// </summary>
    private void OnInterlockFacebookAckEvent(Pack_ResultInterlockFacebook cAckPacket) {
        UIPopupPanelManager.Instance.CloseTouchDefence();
        if (cAckPacket.eErrroCode == EErrorCode.Success) {
            if (m_OnInterlockFacebook != null) {
                m_OnInterlockFacebook(cAckPacket.i64InterlockedPID, cAckPacket.strAccessKey);
            }
        }
    }
    private OnSendGiftAndInvite m_OnSendGiftAndInvite;
    public delegate void OnSendGiftAndInvite(Pack_ResultSendGiftAndInvite packet);
    private OnOpenGiftAndSend m_OnOpenGiftAndSend;
    public delegate void OnOpenGiftAndSend(Pack_ResultOpenGiftAndSend packet);
    private OnFacebookReward m_OnFacebookReward;
    public delegate void OnFacebookReward(Pack_ResultPlayerReward packet);
    private OnFacebookLikeReward m_OnFacebookLikeReward;
    public delegate void OnFacebookLikeReward(Pack_ResultPlayerReward packet);
    private OnFriendInfoDelegate m_OnFriendInfoAck;
    public delegate void OnFriendInfoDelegate();
    private OnNotifyFriendGiftInfoDelegate m_OnNotifyFriendGiftInfo;
    public delegate void OnNotifyFriendGiftInfoDelegate();

    /// <summary>
    /// On success the send list and inbox are refreshed before the listener is called, so it sees
    /// updated data; on failure nothing changes.
    /// </summary>
    private void OnFriendInfoAckEvent(Pack_ResultFriendInfo cAckPacket) {
        if (cAckPacket.eErrorCode == EErrorCode.Success) {
            GiftBoxManager.Instance.UpdateSendRequest(cAckPacket.listFriendInfo);
            GiftBoxManager.Instance.UpdateInBox(cAckPacket.listFriendGiftInfo);
            if (OnFriendInfoAck != null) {
                OnFriendInfoAck();
            }
        }
    }

    /// <summary>
    /// Only successful results reach the delegate; failures are dropped here.
    /// </summary>
    private void OnGiftAndInviteAckEvent(Pack_ResultSendGiftAndInvite cAckPacket) {
        if (cAckPacket.eErrorCode == EErrorCode.Success) {
            if (OnSendGiftAndInviteDelegate != null)
                OnSendGiftAndInviteDelegate(cAckPacket);
        }
    }
    /// <summary>
    /// On success opened gifts leave the inbox and the send list is refreshed before the delegate
    /// runs.
    /// </summary>
    private void OpenGiftAndSendAckEvent(Pack_ResultOpenGiftAndSend cAckPacket) {
        if (cAckPacket.eErrorCode == EErrorCode.Success) {
            GiftBoxManager.Instance.OpenedInBox(cAckPacket.listOpenGiftInfo);
            GiftBoxManager.Instance.RefreshSendRequest(cAckPacket.listSendFriendInfo);
            if (OnOpenGiftAndSendDelegate != null)
                OnOpenGiftAndSendDelegate(cAckPacket);
        }
    }
    /// <summary>
    /// For each newly added friend, registers the friend with FacebookManager and adds a
    /// send-request entry holding the PID, user ID and last gift send and open ticks.
    /// </summary>
    private void NotifyFriendInfoEvent(Pack_FriendInfo cAckPacket) {
        List<CFriendInfoWithNickName> list = cAckPacket.listAddFriendInfo;
        for (int i = 0; i < cAckPacket.listAddFriendInfo.Count; i++) {
            FacebookFriend data = new FacebookFriend(list[i].strFacebookUserID, list[i].strFacebookFullName);
            CFriendInfo info = new CFriendInfo();
            info.i64PID = list[i].i64PID;
            info.strFacebookUserID = list[i].strFacebookUserID;
            info.i64LastGiftSendTimeTick = list[i].i64LastGiftSendTimeTick;
            info.i64LastGiftOpenTimeTick = list[i].i64LastGiftOpenTimeTick;
            FacebookManager.Instance.AddAppFriendInfo(data);
            GiftBoxManager.Instance.AddSendRequest(info);
        }
    }
    /// <summary>
    /// Gifts to remove are taken out before new ones are added, then the listener is notified.
    /// </summary>
    private void NotifyFriendGiftInfoEvent(Pack_FriendGiftInfo cAckPacket) {
        List<CFriendGiftInfo> list = cAckPacket.listAddGiftInfo;
        List<CFriendGiftInfo> open = cAckPacket.listRemoveGiftInfo;
        // Removal runs before addition, so an ID present in both lists ends up in the inbox.
        GiftBoxManager.Instance.OpenedInBox(open);
        GiftBoxManager.Instance.AddInBox(list);
        if (OnNotifyFriendGiftInfo != null) {
            OnNotifyFriendGiftInfo();
        }
    }
    #endregion
    #region Present

    /// <summary>
    /// A null packet leaves the current pop-up gift list unchanged.
    /// </summary>
    private void OnNotifyPopUpGiftInfo(Pack_PopUpGiftInfo cNotifyPacket) {
        if (cNotifyPacket != null) {
            GiftManager.Instance.SetGiftList(cNotifyPacket.listPopUpGiftInfo);
        }
    }

    /// <summary>
    /// A null packet or any failure reports gift ID 0 with false; only success passes the real gift
    /// ID with true.
    /// </summary>
    private void OnRecvPopUpGiftAck(Pack_ResultRecvPopUpGift cAckPacket) {
        if (cAckPacket != null) {
            if (cAckPacket.eErrorCode == EErrorCode.Success) {
                GiftManager.Instance.OnRecvPopUpGiftAck(cAckPacket.i64RecvGiftID, true);
            }
            else {
                GiftManager.Instance.OnRecvPopUpGiftAck(0L, false);
            }
        }
        else {
            GiftManager.Instance.OnRecvPopUpGiftAck(0L, false);
        }
    }
    #endregion
    #region OfferWall
    private void OnNotifyShopOfferInfo(Pack_SyncShopOfferInfo cAckPacket) {
        ShopManager.Instance.SetOfferList(cAckPacket.listShopOfferInfo);
    }
    private void OnNotifyActiveOfferInfo(Pack_ActiveOfferInfo cAckPacket) {
        ShopManager.Instance.OfferListActive(cAckPacket.cOfferInfo, cAckPacket.bIsActive);
    }

    #region FreeReward
    /// <summary>
    /// On success the reward ID is cast to the reward enum and routed by type; IDs with no matching
    /// case are ignored. Three specific failure codes go to AdManager, and any other failure is
    /// ignored.
    /// </summary>
    public void RewardAck(Pack_ResultPlayerReward cAckPacket) {
        if (cAckPacket.eErrorCode == EErrorCode.Success) {
            // For example, a Review reward only updates the rate popup's reward count, while
            // FacebookLogin and FanPageLink go to their delegates when set.
            switch ((CommonDefine.eRewardType)cAckPacket.cPlayerRewardInfo.i32RewardID) {
            case CommonDefine.eRewardType.VideoADInMainMenu:
                AdManager.Instance.RewardAck(cAckPacket);
                break;
            case CommonDefine.eRewardType.FacebookLogin:
                if (m_OnFacebookReward != null) {
                    m_OnFacebookReward(cAckPacket);
                }
                break;
            case CommonDefine.eRewardType.FanPageLink:
                if (m_OnFacebookLikeReward != null) {
                    m_OnFacebookLikeReward(cAckPacket);
                }
                break;
            case CommonDefine.eRewardType.Review:
                PanelPopupRate.GetRewardCount = cAckPacket.cPlayerRewardInfo.i32Count;
                break;

            default:
                break;
            }

        }
        else if (cAckPacket.eErrorCode == EErrorCode.Reward_Request_Count_Limit) {
            // Each failure code maps to its own AdManager method.
            AdManager.Instance.RewardRequestCountLimit();
        }
        else if (cAckPacket.eErrorCode == EErrorCode.Reward_VideoAD_Request_Too_Faster) {
            AdManager.Instance.RewardVideoADRequestTooFaster();
        }
        else if (cAckPacket.eErrorCode == EErrorCode.Invalid) {
            AdManager.Instance.RewardInvalid();
        }
    }
    /// <summary>
    /// Copies the count of each entry with reward ID 1 into the rate popup; if several entries
    /// share that ID, the last one wins.
    /// </summary>
    public void NotifyPlayerRewardInfo(Pack_PlayerRewardInfo cAckPacket) {
        for (int i = 0, icount = cAckPacket.listPlayerRewardInfo.Count; i < icount; ++i) {
            if (cAckPacket.listPlayerRewardInfo[i].i32RewardID == 1)
                PanelPopupRate.GetRewardCount = cAckPacket.listPlayerRewardInfo[i].i32Count;
        }
    }

    public void SendNotifyAdsState(int _rewardId, EAdsType _adsType, EAdsResultType _resultType, EAdsPlacementType _placementType) {
        Pack_AdsState packet = new Pack_AdsState();
        packet.i32RewardID = _rewardId;
        packet.eAdsType = _adsType;
        packet.eAdsResultType = _resultType;
        packet.eAdsPlacementType = _placementType;
        CNetworkManager.Instance.SendMessage(packet);
    }
    /// <summary>
    /// The on/off switch is sent as an int, 1 for on and 0 for off.
    /// </summary>
    public void SendPlayerConfigInfo(EPlayerConfigType type, bool onoff) {
        Pack_ChangePlayerConfig packet = new Pack_ChangePlayerConfig();
        packet.eConfigType = type;
        packet.i32ConfigValue = onoff ? 1 : 0;
        CNetworkManager.Instance.SendMessage(packet);
    }

    /// <summary>
    /// Applies every key and value pair from the server's config dictionary to the local config, in
    /// the dictionary's enumeration order.
    /// </summary>
    private void OnNotifyPlayerConfigInfo(Pack_PlayerConfigInfo packet) {
        var enumerator = packet.DicConfig.GetEnumerator();
        while (enumerator.MoveNext()) {
            CommonDefine.UpdateLocalConfig(enumerator.Current.Key, enumerator.Current.Value);
        }
    }

    public void PlayerRewardRequest(int _rewardId) {
        Pack_PlayerRewardReq packet = new Pack_PlayerRewardReq();
        packet.i32RewardID = _rewardId;
        CNetworkManager.Instance.SendMessage(packet);
    }

    #endregion

    #endregion

    /// <summary>
    /// Game에서 사용한 정보들을 초기화한다.
    /// </summary>
    public void GameClear() {
        // Only the match setup coroutine is stopped here; the heartbeat keeps running.
        StopReadytoStart();
    }

    #region 외부 함수 Delegate 관련 처리

    /// <summary>
    /// Each callback below is a single slot set through a write-only property; setting it replaces
    /// the previous listener, and handlers check it for null before calling.
    /// </summary>
    private OnReciveErrorCodeDelegate m_OnJoinStageDelegate;

    public OnReciveErrorCodeDelegate JoinStageDelegate {
        set { this.m_OnJoinStageDelegate = value; }
    }

    private OnNotifyEndMatchDelegate m_OnNotifyEndMatchEvent;

    public OnNotifyEndMatchDelegate NotifyEndMatchEvent {
        set { this.m_OnNotifyEndMatchEvent = value; }
    }

    private OnResultOpponentPlayerTurn m_OnResultOpponentPlayerTurnReq;

    public OnResultOpponentPlayerTurn ResultOpponentPlayerTurnReq {
        set { this.m_OnResultOpponentPlayerTurnReq = value; }
    }

    private OnReadyToStart m_OnReadyToStart;

    public OnReadyToStart NotifyReadyToStartDelegate {
        set { this.m_OnReadyToStart = value; }
    }

    private OnNotifyGameStart m_OnNotifyGameStart;

    public OnNotifyGameStart NotifyGameStartDelegate {
        set { this.m_OnNotifyGameStart = value; }
    }

    private OnNotifyTurnTimeOut m_OnNotifyTurnTimeOut;

    public OnNotifyTurnTimeOut NotifyTurnTimeOutDelegate {
        set { this.m_OnNotifyTurnTimeOut = value; }
    }



    private OnLevelUpEquipItem m_OnLevelUpEquipItem;
    private OnAttachEquipItem m_OnAttachEquipItem;

    public OnLevelUpEquipItem OnLevelUpEquipItemDelegate {
        set { this.m_OnLevelUpEquipItem = value; }
    }

    public OnAttachEquipItem OnAttachEquipItemDelegate {
        set { this.m_OnAttachEquipItem = value; }
    }

    private OnReciveErrorCodeDelegate m_OnCancelJoinStageAck;

    public OnReciveErrorCodeDelegate OnCancelJoinStageAckDelegate {
        set { this.m_OnCancelJoinStageAck = value; }
    }

    /// <summary>
    /// Shared signature for callbacks that receive only a result code, used by both join and
    /// cancel.
    /// </summary>
    public delegate void OnReciveErrorCodeDelegate(EErrorCode errorCode);

    public delegate void OnNotifyEndMatchDelegate(Pack_EndMatch packet);
    public delegate void OnResultOpponentPlayerTurn(Pack_ResultOpponentPlayerTurn packet);
    public delegate void OnReadyToStart();
    public delegate void OnNotifyGameStart();
    public delegate void OnNotifyTurnTimeOut();
    public delegate void OnLevelUpEquipItem(int _ID);
    public delegate void OnAttachEquipItem(int _ID);

    #region 싱글 매치
    /// <summary>
    /// Slots for single matches, filled through write-only setters in the same way as the slots
    /// above.
    /// </summary>
    private OnReciveErrorCodeDelegate m_OnJoinSingleStageDelegate;

    public OnReciveErrorCodeDelegate JoinSingleStageDelegate {
        set { this.m_OnJoinSingleStageDelegate = value; }
    }

    private OnReadyToStart m_OnSingleReadyToStart;

    public OnReadyToStart NotifySingleReadyToStartDelegate {
        set { this.m_OnSingleReadyToStart = value; }
    }

    private OnNotifySingleEndMatchDelegate m_OnNotifySingleEndMatchEvent;

    public OnNotifySingleEndMatchDelegate NotifySingleEndMatchEvent {
        set { this.m_OnNotifySingleEndMatchEvent = value; }
    }

    public delegate void OnNotifySingleEndMatchDelegate(Pack_ResultEndSingleMatch packet);
    #endregion

    #endregion
}
