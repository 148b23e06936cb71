/*
 * Client networking hub for the game: it asks a resource server over HTTPS for connection details,
 * connects a Proud NetClient to a game server, sends packets through per-server protocol senders,
 * and turns incoming RMI messages into typed packets raised through public delegate fields. A
 * typical run takes Instance, calls Initialize, calls CheckResourceServer and waits for
 * CheckResourceServerEvent, then calls Connect and keeps calling Update so traffic is processed.
 * Outgoing packets go through the CProtocolSender that claims their RmiID, either to the server or
 * to the current P2P group. SessionState, the sender dictionary and the P2P group host ID are
 * shared by the NetClient callbacks and the send path.
 */
using System;
using System.Net;
using System.Threading;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

using Nettention.Proud;
using MiniGolfKing.Protocol;
using GALNEVEX.NetworkCommon;

#region Global_Delegate_Function_Define
/// <summary>
/// Each delegate here types one public field of CNetworkManager and takes the packet class that
/// ReceivedMessage builds for the matching handler; these six serve the handlers tagged with RmiID
/// 2000 to 2005.
/// </summary>
public delegate void NotifyBallPathDelegate(Pack_BallPath cPacketBallPathData);
public delegate void NotifyCameraActionDelegate(Pack_CameraAction cPacketCameraActionData);
public delegate void NotifyEquipInventoryActionDelegate(Pack_EquipInventoryAction cPacketEquipInventoryActionData);
public delegate void NotifyBallSpinActionDelegate(Pack_BallSpinAction cPacketBallSpinActionData);
public delegate void NotifyArrowActionDelegate(Pack_ArrowAction cPacketArrowActionData);
public delegate void NotifyChatDelegate(Pack_Chat cPacketChatData);

/// <summary>
/// The delegates from here on serve handlers tagged with RmiID 6000 and above; the four with no
/// parameter match handlers that take no packet, so ReceivedMessage calls those without reading the
/// message body.
/// </summary>
public delegate void LoginAckDelegate(Pack_ResultLogin cPacketResultLoginData);
public delegate void NotifyPlayerInfoDelegate(Pack_PlayerInfo cPacketPlayerInfoData);
public delegate void JoinStageAckDelegate(Pack_ResultJoinStage cPacketResultJoinStageData);
public delegate void ReadyToStartMatchReqDelegate(Pack_ReadyToStartMatch cPacketReadyToStartMatchData);
public delegate void NotifyStartPlayerTurnDelegate(Pack_StartPlayerTurn cPacketStartPlayerTurnData);
public delegate void ResultOpponentPlayerTurnReqDelegate(Pack_ResultOpponentPlayerTurn cPacketResultOpponentPlayerTurnData);
public delegate void NotifyEndMatchDelegate(Pack_EndMatch cPacketEndMatchData);
public delegate void NotifyEquipItemInfoDelegate(Pack_EquipItem cPacketEquipItemData);
public delegate void AttachEquipItemAckDelegate(Pack_ResultAttachEquipItem cPacketResultAttachEquipItemData);
public delegate void LevelUpEquipItemAckDelegate(Pack_ResultLevelUpEquipItem cPacketResultLevelUpEquipItemData);
public delegate void NotifyVictoryTreasureChestInfoDelegate(Pack_VictoryTreasureChestInfo cPacketVictoryTreasureChestInfoData);
public delegate void NotifyPlayerStageRecordInfoDelegate(Pack_PlayerStageRecordInfo cPacketStageRecordInfoData);
public delegate void NotifyChangeOpponentAttachEquipItemInGameDelegate(Pack_ChangeOpponentAttachEquipItemInGame cPacketChangeOpponentAttachEquipItemInGameData);
public delegate void OpenTreasureChestAckDelegate(Pack_ResultOpenTreasureChest cPacketResultOpenTreasureChestData);
public delegate void NotifyDestroyMatchDelegate();
public delegate void OpeningVictoryTreasureChestAckDelegate(Pack_ResultOpeningVictoryTreasureChest cPacketResultOpeningVictoryTreasureChestData);
public delegate void JoinSingleStageAckDelegate(Pack_ResultJoinSingleStage cPacketResultJoinSingleStageData);
public delegate void NotifyReadyToStartSingleMatchDelegate(Pack_ReadyToStartSingleMatch cPacketReadyToStartSingleMatch);
public delegate void EndSingleMatchAckDelegate(Pack_ResultEndSingleMatch cPacketResultEndSingleMatchData);
public delegate void NotifyDestroySingleMatchDelegate();
public delegate void CancelJoinStageAckDelegate(Pack_ResultCancelJoinStage cPacketResultCancelJoinStageData);
public delegate void NotifyPlayerMyDivisionInfoDelegate(Pack_PlayerMyDivisionInfo cPacketPlayerMyDivisionInfoData);
public delegate void NotifyChangeMyRankInfoDelegate(Pack_ChangeMyRankInfo cPacketChangeMyRankInfoData);
public delegate void SearchRankAckDelegate(Pack_ResultSearchRankForUser cPacketResultSearchRankForUserData);
public delegate void NotifyRankingSeasonInfoDelegate(Pack_RankingSeasonInfoForUser cPacketRankingSeasonInfoForUserData);
public delegate void NotifyEndRankingSeasonDelegate(Pack_EndRankingSeasonForUser cPacketEndRankingSeasonForUserData);
public delegate void NotifyResultPrevMyLeagueRankInfoDelegate(Pack_ResultPrevMyLeagueRankInfo cPacketResultPrevMyLeagueRankInfoData);
public delegate void NotifyOfflineOpponentPlayerInMatchDelegate();
public delegate void NotifyOnlineOpponentPlayerInMatchDelegate();
public delegate void RecvPopUpGiftAckDelegate(Pack_ResultRecvPopUpGift cPacketResultRecvPopUpGiftData);
public delegate void NotifyPopUpGiftInfoDelegate(Pack_PopUpGiftInfo cPacketPopUpGiftInfoData);
public delegate void NotifyPlayerMatchRecordInfoDelegate(Pack_PlayerMatchRecordInfo cPacketPlayerMatchRecordInfoData);
public delegate void AnotherPlayerProfileAckDelegate(Pack_ResultPlayerProfile cPacketResultPlayerProfileData);
public delegate void InterlockFacebookAckDelegate(Pack_ResultInterlockFacebook cPacketResultInterlockFacebookData);
public delegate void NotifyPlayerGemTreasureChestInfoDelegate(Pack_GemTreasureChestInfo cPacketGemTreasureChestInfoData);
public delegate void SyncShopAckDelegate(Pack_ResultSyncShop cPacketResultSyncShopData);
public delegate void NotifyShopCurationInfoDelegate(Pack_SyncShopCurationInfo cPacketSyncShopCurationInfoData);
public delegate void BuyProductCheckAckDelegate(Pack_ResultBuyProductCheck cPacketResultBuyProductCheckData);
public delegate void BuyProductAckDelegate(Pack_ResultBuyProduct cPacketResultBuyProductData);
public delegate void NotifyShopOfferInfoDelegate(Pack_SyncShopOfferInfo cPacketSyncShopOfferInfoData);
public delegate void NotifyActiveOfferInfoDelegate(Pack_ActiveOfferInfo cPacketActiveOfferInfoData);
public delegate void FriendInfoAckDelegate(Pack_ResultFriendInfo cPacketResultFriendInfoData);
public delegate void OpenGiftAndSendAckDelegate(Pack_ResultOpenGiftAndSend cPacketResultOpenGiftAndSendData);
public delegate void SendGiftAndInviteAckDelegate(Pack_ResultSendGiftAndInvite cPacketResultSendGiftAndInviteData);
public delegate void NotifyFriendGiftInfoDelegate(Pack_FriendGiftInfo cPacketFriendGiftInfoData);
public delegate void NotifyFriendInfoDelegate(Pack_FriendInfo cPacketFriendInfoData);
public delegate void NotifyPlayerRewardDelegate(Pack_PlayerRewardInfo cPacketPlayerRewardInfoData);
public delegate void RewardAckDelegate(Pack_ResultPlayerReward cPacketResultPlayerRewardData);
public delegate void NotifyPlayerConfigInfoDelegate(Pack_PlayerConfigInfo cPacketPlayerConfigData);

/// <summary>
/// Carries the outcome of CheckResourceServer rather than a packet; it is raised from that method's
/// catch block when the request cannot be started, and from _ResponseCallback once per response or
/// failure.
/// </summary>
public delegate void CheckResourceServerDelegate(CResultResourceServer cResult);
#endregion

namespace MiniGolfKing.Client
{
    /// <summary>
    /// Handed as the target to every CProtocolReceiver it creates, and exposes one public delegate
    /// field per incoming message kind plus the NetClient connection callbacks.
    /// </summary>
    public class CNetworkManager : IProtocolMethod, IProtocolProcessor, IMessageReceiver
    {
        /// <summary>
        /// The notification members are plain public delegate fields rather than C# events, so any
        /// caller can invoke them or overwrite them with =; subscribers should combine with += so
        /// that another subscriber is not dropped. Each is null until someone subscribes, which is
        /// why every raising site checks for null first.
        /// </summary>
        public NotifyBallPathDelegate
            NotifyBallPathEvent;

        public NotifyCameraActionDelegate
            NotifyCameraActionEvent;

        public NotifyEquipInventoryActionDelegate
            NotifyEquipInventoryActonEvent;

        public NotifyBallSpinActionDelegate
            NotifyBallSpinActionEvent;

        public NotifyArrowActionDelegate
            NotifyArrowActionEvent;

        public NotifyChatDelegate
            NotifyChatEvent;

        public LoginAckDelegate
            LoginAckEvent;

        public NotifyPlayerInfoDelegate
            NotifyPlayerInfoEvent;

        public JoinStageAckDelegate
            JoinStageAckEvent;

        public ReadyToStartMatchReqDelegate
            ReadyToStartMatchReqEvent;

        public NotifyStartPlayerTurnDelegate
            NotifyStartPlayerTurnEvent;

        public ResultOpponentPlayerTurnReqDelegate
            ResultOpponentPlayerTurnReqEvent;

        public NotifyEndMatchDelegate
            NotifyEndMatchEvent;

        public NotifyEquipItemInfoDelegate
            NotifyEquipItemInfoEvent;

        public AttachEquipItemAckDelegate
            AttachEquipItemAckEvent;

        public LevelUpEquipItemAckDelegate
            LevelUpEquipItemAckEvent;

        public NotifyVictoryTreasureChestInfoDelegate
            NotifyVictoryTreasureChestInfoEvent;

        public NotifyPlayerStageRecordInfoDelegate
            NotifyPlayerStageRecordInfoEvent;

        public NotifyChangeOpponentAttachEquipItemInGameDelegate
            NotifyChangeOpponentAttachEquipItemInGameEvent;

        public OpenTreasureChestAckDelegate
            OpenTreasureChestAckEvent;

        public NotifyDestroyMatchDelegate
            NotifyDestroyMatchEvent;

        public OpeningVictoryTreasureChestAckDelegate
            OpeningVictoryTreasureChestAckEvent;

        public JoinSingleStageAckDelegate
            JoinSingleStageAckEvent;

        public NotifyReadyToStartSingleMatchDelegate
            NotifyReadyToStartSingleMatchEvent;

        public EndSingleMatchAckDelegate
            EndSingleMatchAckEvent;

        public NotifyDestroySingleMatchDelegate
            NotifyDestroySingleMatchEvent;

        public CancelJoinStageAckDelegate
            CancelJoinStageAckEvent;

        public NotifyPlayerMyDivisionInfoDelegate
            NotifyPlayerMyDivisionInfoEvent;

        public NotifyChangeMyRankInfoDelegate
            NotifyChangeMyRankInfoEvent;

        public SearchRankAckDelegate
            SearchRankAckEvent;

        public NotifyRankingSeasonInfoDelegate
            NotifyRankingSeasonInfoEvent;

        public NotifyEndRankingSeasonDelegate
            NotifyEndRankingSeasonEvent;

        public NotifyResultPrevMyLeagueRankInfoDelegate
            NotifyResultPrevMyLeagueRankInfoEvent;

        public NotifyOfflineOpponentPlayerInMatchDelegate
            NotifyOfflineOpponentPlayerInMatchEvent;

        public NotifyOnlineOpponentPlayerInMatchDelegate
            NotifyOnlineOpponentPlayerInMatchEvent;

        public RecvPopUpGiftAckDelegate
            RecvPopUpGiftAckEvent;

        public NotifyPopUpGiftInfoDelegate
            NotifyPopUpGiftInfoEvent;

        public NotifyPlayerMatchRecordInfoDelegate
            NotifyPlayerMatchRecordInfoEvent;

        public AnotherPlayerProfileAckDelegate
            AnotherPlayerProfileAckEvent;

        public InterlockFacebookAckDelegate
            InterlockFacebookAckEvent;

        public NotifyPlayerGemTreasureChestInfoDelegate
            NotifyPlayerGemTreasureChestInfoEvent;

        public SyncShopAckDelegate
            SyncShopAckEvent;

        public NotifyShopCurationInfoDelegate
            NotifyShopCurationInfoEvent;

        public BuyProductCheckAckDelegate
            BuyProductCheckAckEvent;

        public BuyProductAckDelegate
            BuyProductAckEvent;

        public NotifyShopOfferInfoDelegate
            NotifyShopOfferInfoEvent;

        public NotifyActiveOfferInfoDelegate
            NotifyActiveOfferInfoEvent;

        public FriendInfoAckDelegate
            FriendInfoAckEvent;

        public OpenGiftAndSendAckDelegate
            OpenGiftAndSendAckEvent;

        public SendGiftAndInviteAckDelegate
            SendGiftAndInviteAckEvent;

        public NotifyFriendGiftInfoDelegate
            NotifyFriendGiftInfoEvent;

        public NotifyFriendInfoDelegate
            NotifyFriendInfoEvent;

        public NotifyPlayerRewardDelegate
            NotifyPlayerRewardInfoEvent;

        public RewardAckDelegate
            RewardAckEvent;

        public NotifyPlayerConfigInfoDelegate
            NotifyPlayerConfigInfoEvent;

        /// <summary>
        /// These re-expose the NetClient callbacks; the private _On handlers for join, leave,
        /// offline and online update SessionState first and then forward the same arguments here.
        /// </summary>
        public NetClient.JoinServerCompleteDelegate
            JoinServerCompleteEvent;

        public NetClient.LeaveServerDelegate
            LeaveServerEvent;

        public NetClient.ServerOfflineDelegate
            ServerOfflineEvent;

        public NetClient.ServerOnlineDelegate
            ServerOnlineEvent;

        public NetClient.ErrorInfoDelegate
            ErrorInfoEvent;

        public NetClient.ExceptionDelegate
            ExceptionEvent;

        /// <summary>
        /// Information and warning reuse ErrorInfoDelegate because they also carry a single
        /// ErrorInfo.
        /// </summary>
        public NetClient.ErrorInfoDelegate
            InformationEvent;

        public NetClient.NoRmiProcessedDelegate
            NoRmiProcessedEvent;

        public NetClient.ErrorInfoDelegate
            WarningEvent;

        /// <summary>
        /// Raised on whichever thread finishes the HTTP work, usually a thread-pool thread from the
        /// asynchronous response, not the thread that calls Update; a subscriber touching state
        /// owned by that thread has to hand the result over itself.
        /// </summary>
        public CheckResourceServerDelegate CheckResourceServerEvent;



        /// <summary>
        /// Base URL of the resource server that CheckResourceServer asks; a setting, so a start or
        /// a test can point it elsewhere.
        /// </summary>
        public static string ResourceServerURL = "https://resource.example:20400";

        /// <summary>
        /// Holds the single manager that Instance creates on first access; the private constructor
        /// keeps other code from making a second one.
        /// </summary>
        private static CNetworkManager
            m_cInstance = null;

        //NetClient
        private NetClient m_cNetClient = null;
        /// <summary>
        /// Group host ID set when a P2P member joins and reset to HostID_None when one leaves;
        /// while it is None, SendMessage refuses any packet whose sender is marked P2P.
        /// </summary>
        private HostID m_P2PGroupHostID = HostID.HostID_None;
        //DicProtocolSender
        private Dictionary<EServerType, CProtocolSender> m_DicProtocolSender = new Dictionary<EServerType, CProtocolSender>();
        //ConnectedServerType
        public EServerType ConnectedServerType { get; private set; }
        //SessionState
        public ESessionState SessionState { get; private set; }

        //Instance Function
        public static CNetworkManager Instance
        {
            get
            {
                // Created on first access; the constructor already builds a NetClient, but no
                // proxy or stub is attached until Connect.
                if (m_cInstance == null)
                    m_cInstance = new CNetworkManager();

                return m_cInstance;
            }
        }

        private CNetworkManager()
        {
            _InitNetClient();
        }

        /// <summary>
        /// Disconnects and disposes the NetClient if the instance is ever collected; while the
        /// static field still refers to it, the instance is not collected.
        /// </summary>
        ~CNetworkManager()
        {
            Disconnect();
        }

        //Disconnect Function
        public void Disconnect()
        {
            // The null check lets Disconnect be called any number of times; afterwards Update does
            // nothing until Connect builds a new client.
            if (m_cNetClient != null)
            {
                m_cNetClient.Disconnect();
                m_cNetClient.Dispose();
                m_cNetClient = null;
            }
        }

        /// <summary>
        /// Loads the protocol tables from this assembly, the one holding the ProtocolMethod-tagged
        /// handlers below; RegistProtocolSender, RegistProtocolReceiver and ReceivedMessage all
        /// look things up in CProtocolMethodManager, so call this once before Connect. Returns
        /// false when the manager reports failure.
        /// </summary>
        public bool Initialize()
        {
            if (CProtocolMethodManager.Instance.Initialize(Assembly.GetExecutingAssembly()) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Accepts a server certificate only when validation reported no SslPolicyErrors at all, so
        /// a name mismatch or an untrusted chain fails the request with a WebException that
        /// _ResponseCallback reports as Invalid.
        /// </summary>
        static System.Net.Security.RemoteCertificateValidationCallback rcvc = delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };

        /// <summary>
        /// Starts one asynchronous check against the resource server and returns at once; the
        /// outcome arrives later through CheckResourceServerEvent, and a request with no response
        /// within 60 seconds is aborted and reported as Resource_Error_TimeOut.
        /// </summary>
        public void CheckResourceServer(string strBuildVersion, EStoreType eStoreType, int i32ResourceVersion)
        {
            // ServicePointManager's validation callback is process-wide, so rcvc applies to every
            // HTTPS request made through WebRequest in the process, and each call of this method
            // adds the same delegate once more.
            ServicePointManager.ServerCertificateValidationCallback += rcvc;

            try
            {
                // The braces are passed as arguments because a literal brace in a format string
                // would have to be escaped; for build "1.0.2" and resource version 7 the text is
                // {"BuildVersion":"1.0.2", "StoreType":"<name of eStoreType>",
                // "ResourceVersion":"7"}, with the version quoted like the other values.
                string strMessage = String.Format("{0}\"{1}\":\"{2}\", \"{3}\":\"{4}\", \"{5}\":\"{6}\"{7}",
                    "{", "BuildVersion", strBuildVersion, "StoreType", eStoreType.ToString(), "ResourceVersion", i32ResourceVersion, "}");

                // The request goes to ResourceServerURL + "/CheckClient.aspx/?MSG=" followed by
                // the output of CEncryptor.Encrypt exactly as returned, with no URL escaping
                // applied here; _ResponseCallback expects the answer to decrypt into
                // comma-separated key$value fields.
                HttpWebRequest cReqeust = WebRequest.Create(string.Format("{0}/{1}/?{2}={3}", ResourceServerURL, "CheckClient.aspx", "MSG", CEncryptor.Encrypt(strMessage))) as HttpWebRequest; 
                cReqeust.ContentType = "application/x-www-form-urlencoded";
                cReqeust.Method = "GET";

                // The request itself is the async state, so _ResponseCallback can call
                // EndGetResponse on it and _TimeOutCallback can abort it.
                IAsyncResult cAsyncResult = cReqeust.BeginGetResponse(new AsyncCallback(_ResponseCallback), cReqeust);
                // Waits on the operation's handle for 1000 * 60 = 60000 ms, once only; if the
                // handle is not signaled by then, _TimeOutCallback aborts the request,
                // EndGetResponse then throws a WebException with status RequestCanceled, and the
                // result becomes Resource_Error_TimeOut.
                ThreadPool.RegisterWaitForSingleObject(cAsyncResult.AsyncWaitHandle, new WaitOrTimerCallback(_TimeOutCallback), cReqeust, 1000 * 60, true);
            }
            catch (Exception)
            {
                // Reached when building or starting the request throws, for example on a malformed
                // ResourceServerURL; the event then fires synchronously on the caller's thread
                // with Invalid.
                CResultResourceServer cResult = new CResultResourceServer();
                cResult.eErrorCode = EErrorCode.Invalid;

                if (CheckResourceServerEvent != null)
                    CheckResourceServerEvent(cResult);
            }
        }

        /// <summary>
        /// Parses the decrypted response into a CResultResourceServer; the finally block raises
        /// CheckResourceServerEvent exactly once whichever path is taken, including the early
        /// return for a null response, which delivers the result with none of its fields set from
        /// the response.
        /// </summary>
        private void _ResponseCallback(IAsyncResult cAsyncResult)
        {
            CResultResourceServer cResult = new CResultResourceServer();
            try
            {
                HttpWebRequest cRequest = cAsyncResult.AsyncState as HttpWebRequest;
                WebResponse cResponse = cRequest.EndGetResponse(cAsyncResult);
                if (cResponse == null) return;
                
                string strRequest = string.Empty;
                // Reads the whole body as UTF-8, letting a byte order mark override the encoding,
                // and decrypts it in one piece before any field is parsed.
                using (StreamReader cReader = new StreamReader(cResponse.GetResponseStream(), Encoding.UTF8, true))
                    strRequest = CEncryptor.Decrypt(cReader.ReadToEnd());

                // Expects comma-separated key$value fields, for example
                // "ErrorCode$0,ServerPort$20500" gives eErrorCode 0 and i32GameServerPort 20500.
                // Split always returns at least one element, so an empty body becomes one empty
                // field and is stopped by the two-part check below rather than by this length
                // check.
                string[] strrRecieved = strRequest.Split(',');
                if (strrRecieved.Length <= 0) throw new Exception("Invalid Response");
                foreach (var strField in strrRecieved)
                {
                    string[] strStringValue = strField.Split('$');
                    // Each field must split into exactly two parts, so a value containing '$' or a
                    // field without one throws, and the catch below marks the whole result Invalid
                    // even if earlier fields parsed; a value cannot contain a comma either,
                    // because the outer split already cut there.
                    if (strStringValue.Length != 2) throw new Exception("Invalid ResponseData");

                    string strKey = strStringValue[0];
                    string strValue = strStringValue[1];

                    // Keys not listed here are ignored, and a key that appears twice keeps its
                    // last value.
                    switch (strKey)
                    {
                        case "ErrorCode":
                            {
                                int i32Code = 0;
                                // Any integer is cast to EErrorCode without a range check, so a
                                // code with no named member reaches subscribers as a bare number.
                                if (int.TryParse(strValue, out i32Code) == false) throw new Exception("Invalid ErrorCode");

                                cResult.eErrorCode = (EErrorCode)i32Code;
                            }
                            break;
                        case "ServerGroupType":
                            {
                                // Enum.Parse accepts a member name or a numeric string and is
                                // case-sensitive here; an unknown name throws, which ends as
                                // Invalid.
                                cResult.eServerGroupType = (EServerGroupType)Enum.Parse(typeof(EServerGroupType), strValue);
                            }
                            break;
                        case "ResourceVersion":
                            {
                                // TryParse writes straight into the result's field; on failure it
                                // stores 0 before the throw, and the error path then marks the
                                // whole result Invalid.
                                if (int.TryParse(strValue, out cResult.i32ResourceVersion) == false) throw new Exception("Invalid ResourceVersion");
                            }
                            break;
                        case "RefsFileName":
                            {
                                cResult.strRefsFileName = strValue;
                            }
                            break;
                        case "ServerIP":
                            {
                                cResult.strGameServerIP = strValue;
                            }
                            break;
                        case "ServerPort":
                            {
                                if (int.TryParse(strValue, out cResult.i32GameServerPort) == false) throw new Exception("Invalid GameServerPort");
                            }
                            break;
                        case "BaseAssetURL":
                            {
                                cResult.strBaseAssetURL = strValue;
                            }
                            break;
                        case "AvFileName":
                            {
                                cResult.strAvFileName = strValue;
                            }
                            break;
                        case "LocalFileName":
                            {
                                cResult.strLocalFileName = strValue;
                            }
                            break;
                        case "MarketURL":
                            {
                                cResult.strMarketURL = strValue;
                            }
                            break;
                        case "RecommendUpdate":
                            {
                                // Convert.ToBoolean accepts "True" or "False" in any letter case;
                                // anything else, such as "1", throws a FormatException and the
                                // result becomes Invalid.
                                cResult.bRecommendUpdate = Convert.ToBoolean(strValue);                            
                            }
                            break;
                    }
                }
                
                // Returning from inside try still runs the finally block, which delivers the
                // parsed result.
                return;
            }
            catch (WebException cException)
            {
                // Any web failure starts as Invalid; only a cancelled request, which is what the
                // 60-second abort produces, or a Timeout status becomes Resource_Error_TimeOut. A
                // certificate rejected by rcvc or an HTTP error status stays Invalid.
                cResult.eErrorCode = EErrorCode.Invalid;

                if (cException.Status == WebExceptionStatus.RequestCanceled || cException.Status == WebExceptionStatus.Timeout)
                    cResult.eErrorCode = EErrorCode.Resource_Error_TimeOut;
                
                return;
            }
            catch (Exception)
            {
                // Covers decryption and parsing failures; fields parsed before the failure stay in
                // the result, but its code is Invalid.
                cResult.eErrorCode = EErrorCode.Invalid;

                return;
            }
            finally
            {
                // Runs after every path above, so each response callback produces exactly one
                // notification, on the callback's thread rather than the one calling Update.
                if (CheckResourceServerEvent != null)
                    CheckResourceServerEvent(cResult);
            }
        }

        /// <summary>
        /// Called by the thread pool either when the wait handle is signaled, with bTimeOut false,
        /// or after 60 seconds, with bTimeOut true; only the second case aborts, which makes the
        /// pending response callback fail with RequestCanceled.
        /// </summary>
        private void _TimeOutCallback(object state, bool bTimeOut)
        {
            if (bTimeOut)
            {
                HttpWebRequest cRequest = state as HttpWebRequest;
                if (cRequest != null)
                    cRequest.Abort();
            }
        }

        //_InitNetClient Function
        private void _InitNetClient()
        {
            //NetClient set
            m_cNetClient = new NetClient();
            // Routes every NetClient callback to a private method of this class; the join, leave,
            // offline and online handlers record SessionState, the P2P member handlers track the
            // group host ID, and the rest forward to the public fields.
            m_cNetClient.JoinServerCompleteHandler     = _OnJoinServerCompleteEvent;
            m_cNetClient.LeaveServerHandler             = _OnLeaveServerEvent;
            m_cNetClient.ServerOfflineHandler           = _OnServerOfflineEvent;
            m_cNetClient.ServerOnlineHandler            = _OnServerOnlineEvent;
            m_cNetClient.ErrorHandler                   = _OnErrorEvent;
            m_cNetClient.ExceptionHandler               = _OnExceptionEvent;
            m_cNetClient.InformationHandler             = _OnInformationEvent;
            m_cNetClient.NoRmiProcessedHandler          = _OnNoRmiProcessedEvent;
            m_cNetClient.WarningHandler                 = _OnWarningEvent;
            m_cNetClient.P2PMemberJoinHandler           = _OnP2PMemberJoinEvent;
            m_cNetClient.P2PMemberLeaveHandler          = _OnP2PMemberLeaveEvent;
            m_cNetClient.ChangeP2PRelayStateHandler     = _OnChangeP2PRelayStateEvent;            

            // The fresh NetClient has no proxies attached, so the old senders are dropped; keeping
            // them would also make Dictionary.Add in RegistProtocolSender throw for a server type
            // registered again.
            m_DicProtocolSender.Clear();
        }

        //Connect Function
        public bool Connect(EServerType eServerType, string strServerIP, int i32Port)
        {
            // Always disconnects and recreates the client, even when connecting again to the same
            // server type, so proxies and stubs from an earlier connection are not attached twice.
            Disconnect();
            _InitNetClient();

            // Set even if the connect attempt below fails, so it names the last requested server
            // type rather than a live connection.
            ConnectedServerType = eServerType;

            NetConnectionParam cParam = new NetConnectionParam();
            cParam.enableAutoConnectionRecovery = true;
            // The protocol version GUID comes from ProtocolVersion.Version and is sent with the
            // connection request so the server can compare it with its own.
            cParam.protocolVersion              = new Nettention.Proud.Guid(ProtocolVersion.Version);
            cParam.serverIP                     = strServerIP;
            // The port is cast to ushort without a range check, so 70000 wraps to 70000 - 65536 =
            // 4464, and a negative value wraps as well.
            cParam.serverPort                   = (ushort)i32Port;

            //ProtocolSender / Receiver
            RegistProtocolSender(ConnectedServerType);
            RegistProtocolReceiver(ConnectedServerType);
            // After the connected type's sender and receiver, the same pair is registered for
            // EServerType.None. Return values are not checked, so a direction with no protocol
            // class simply gets no sender or stub. If eServerType is itself None and a class
            // exists for it, None is registered twice and the second Dictionary.Add throws an
            // ArgumentException out of Connect.
            RegistProtocolSender(EServerType.None);
            RegistProtocolReceiver(EServerType.None);
            
            //WorkerThreadModel set               
            cParam.netWorkerThreadModel  = ThreadModel.ThreadModel_MultiThreaded;
            // Network I/O runs on internal worker threads, while user callbacks and RMI handlers
            // are processed on a single user thread, which here means inside FrameMove called from
            // Update.
            cParam.userWorkerThreadModel = ThreadModel.ThreadModel_SingleThreaded;

            //Connect
            if (m_cNetClient.Connect(cParam) == false)
                return false;

            //ServerState Update
            SessionState = ESessionState.Connecting;
            // SessionState stays Connecting until _OnJoinServerCompleteEvent reports the outcome;
            // a false return from NetClient.Connect leaves the previous state in place.
            return true;
        }

        //RegistProtocolSender Funcrtion
        public bool RegistProtocolSender(EServerType eDestinationServerType)
        {
            // Looks up the client-side protocol class whose origin is None and destination is the
            // given server type; with no such class, no sender is created and false is returned.
            Type cClassType = CProtocolMethodManager.Instance.FindProtocolClassType(ESessionType.Client, EServerType.None, eDestinationServerType);
            if (cClassType == null) return false;

            // The sender is stored under its destination type so SendMessage can find it by RmiID,
            // then attached to the current NetClient; registering the same type twice without a
            // new client makes Dictionary.Add throw.
            CProtocolSender cProtocolSender = new CProtocolSender(cClassType);

            //Add DicProtocolSender
            m_DicProtocolSender.Add(eDestinationServerType, cProtocolSender);
            //NetClient AttachProxy
            m_cNetClient.AttachProxy(cProtocolSender);

            return true;
        }

        //RegistProtocolReceiver Funcrtion
        public bool RegistProtocolReceiver(EServerType eOriginServerType)
        {
            // Mirror of RegistProtocolSender with origin and destination swapped; the receiver
            // gets this manager as its target and is not kept in any field here.
            Type cClassType = CProtocolMethodManager.Instance.FindProtocolClassType(ESessionType.Client, eOriginServerType, EServerType.None);
            if (cClassType == null) return false;

            CProtocolReceiver cProtocolReceiver = new CProtocolReceiver(cClassType, this);

            m_cNetClient.AttachStub(cProtocolReceiver);

            return true;
        }

        /// <summary>
        /// Builds the packet for a received RMI and calls the matching private handler by
        /// reflection. Any failure on the way, including an exception thrown by a subscriber, which
        /// Invoke wraps in a TargetInvocationException, is caught and dropped, so nothing
        /// propagates to the caller.
        /// </summary>
        public void ReceivedMessage(HostID RemoteHostID, RmiID rmiID, Message cMsg)
        {
            try
            {
                // Messages whose remote host ID equals this client's own host ID are ignored.
                if (m_cNetClient.GetLocalHostID() == RemoteHostID) return;

                // The lookup key is this class's name and the RmiID; an ID with no method found is
                // ignored without error.
                MethodInfo cMethodInfo = CProtocolMethodManager.Instance.FindProtocolMethodInfo(GetType().Name, rmiID);
                if (cMethodInfo == null) return;

                List<object> cParams = new List<object>();

                ParameterInfo[] cParamterInfos = cMethodInfo.GetParameters();
                // Only the first parameter is used, and it must be the packet type: that type is
                // created, filled from the message and passed in. A handler with no parameters,
                // such as _OnNotifyDestroyMatch, is invoked with an empty array and the message
                // body is left unread.
                if (cParamterInfos.Length > 0)
                {
                    Type cPacketType = cParamterInfos[0].ParameterType;

                    // Activator needs a public parameterless constructor, and a type that does not
                    // implement IPacket is rejected with a FormatException, which the catch below
                    // swallows like any other failure.
                    IPacket cPacket = Activator.CreateInstance(cPacketType) as IPacket;
                    if (cPacket == null) throw new FormatException(string.Format("Not Packet ClassType : {0}", cPacketType.Name));

                    cPacket.FromMessage(cMsg);

                    cParams.Add(cPacket);
                }
                
                // MethodInfo.Invoke can reach private methods, which is why the handlers below can
                // stay private.
                cMethodInfo.Invoke(this, cParams.ToArray());
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Sends a packet through the sender whose protocol contains its RmiID; the target is the
        /// server unless that sender is marked P2P, in which case it is the current P2P group.
        /// Returns false for a null packet, an ID no sender claims, or a P2P packet while no group
        /// exists; otherwise it returns what SendMsg reports.
        /// </summary>
        public bool SendMessage(IPacket cPacket)
        {
            if (cPacket == null) return false;

            CProtocolSender cProtocolSender = _FindProtocolSender(cPacket.GetRmiID());
            if (cProtocolSender == null) return false;

            HostID destHostID = HostID.HostID_Server;
            if (cProtocolSender.IsP2P == true)
            {
                if (m_P2PGroupHostID == HostID.HostID_None)
                    return false;

                destHostID = m_P2PGroupHostID;
            }

            List<HostID> hostIDs = new List<HostID>();
            hostIDs.Add(destHostID);

            return cProtocolSender.SendMsg(hostIDs, cPacket.GetRmiID(), cPacket);
        }

        /// <summary>
        /// Same routing as the packet overload, for an RMI that carries no body; null is passed as
        /// the packet.
        /// </summary>
        public bool SendMessage(RmiID rmiID)
        {
            CProtocolSender cProtocolSender = _FindProtocolSender(rmiID);
            if (cProtocolSender == null) return false;

            HostID destHostID = HostID.HostID_Server;
            if (cProtocolSender.IsP2P == true)
            {
                if (m_P2PGroupHostID == HostID.HostID_None)
                    return false;

                destHostID = m_P2PGroupHostID;
            }

            List<HostID> hostIDs = new List<HostID>();
            hostIDs.Add(destHostID);

            return cProtocolSender.SendMsg(hostIDs, rmiID, null);
        }

        private CProtocolSender _FindProtocolSender(EServerType eDestinationServerType)
        {
            CProtocolSender cProtocolSender = null;
            // TryGetValue leaves the out variable null when the type is absent, so callers get
            // null rather than an exception.
            m_DicProtocolSender.TryGetValue(eDestinationServerType, out cProtocolSender);

            return cProtocolSender;
        }

        private CProtocolSender _FindProtocolSender(RmiID rmiID)
        {
            // Scans every registered sender and returns the first whose protocol contains the ID;
            // if two senders claimed the same ID, dictionary enumeration order would decide which
            // is used.
            foreach (CProtocolSender cProtocolSender in m_DicProtocolSender.Values)
            {
                if (cProtocolSender.IsContain(rmiID))
                    return cProtocolSender;
            }

            return null;
        }

        //IProtocolMethod.Update Function
        public void Update()
        {
            // After Disconnect the client is null, so Update does nothing until Connect runs
            // again.
            if (m_cNetClient == null) return;

            // FrameMove processes what the client has queued; with the single-threaded user worker
            // model set in Connect, RMI handlers and connection callbacks, and so every public
            // delegate field, are raised here on the calling thread.
            m_cNetClient.FrameMove();
        }

        #region function of Protocol
        /// <summary>
        /// No code in this class calls these handlers directly; ReceivedMessage invokes them by
        /// reflection. Each forwards its packet to its public delegate field when someone
        /// subscribed, and otherwise the packet is dropped.
        /// </summary>
        [ProtocolMethod((RmiID)2000)]
        private void _OnNotifyBallPath(Pack_BallPath cNotifyPacket)
        {
            if (NotifyBallPathEvent != null)
                NotifyBallPathEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)2001)]
        private void _OnNotifyCameraAction(Pack_CameraAction cNotifyPacket)
        {
            if (NotifyCameraActionEvent != null)
                NotifyCameraActionEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)2002)]
        private void _OnNotifyEquipInventoryAction(Pack_EquipInventoryAction cNotifyPacket)
        {
            if (NotifyEquipInventoryActonEvent != null)
                NotifyEquipInventoryActonEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)2003)]
        private void _OnNotifyBallSpinAction(Pack_BallSpinAction cNotifyPacket)
        {
            if (NotifyBallSpinActionEvent != null)
                NotifyBallSpinActionEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)2004)]
        private void _OnNotifyArrowAction(Pack_ArrowAction cNotifyPacket)
        {
            if (NotifyArrowActionEvent != null)
                NotifyArrowActionEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)2005)]
        private void _OnNotifyChat(Pack_Chat cNotifyPacket)
        {
            if (NotifyChatEvent != null)
                NotifyChatEvent(cNotifyPacket);
        }

        /// <summary>
        /// The parameter type of each handler decides which class ReceivedMessage instantiates and
        /// fills, so changing a parameter type changes how that message is decoded.
        /// </summary>
        [ProtocolMethod((RmiID)6000)]
        private void _OnLoginAck(Pack_ResultLogin cAckPacket)
        {
            if (LoginAckEvent != null)
                LoginAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6001)]
        private void _OnNotifyPlayerInfo(Pack_PlayerInfo cNotifyPacket)
        {
            if (NotifyPlayerInfoEvent != null)
                NotifyPlayerInfoEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6002)]
        private void _OnJoinStageAck(Pack_ResultJoinStage cAckPacket)
        {
            if (JoinStageAckEvent != null)
                JoinStageAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6003)]
        private void _OnReadyToStartMatchReq(Pack_ReadyToStartMatch cReqPacket)
        {
            if (ReadyToStartMatchReqEvent != null)
                ReadyToStartMatchReqEvent(cReqPacket);
        }

        [ProtocolMethod((RmiID)6004)]
        private void _OnNotifyStartPlayerTurn(Pack_StartPlayerTurn cNotifyPacket)
        {
            if (NotifyStartPlayerTurnEvent != null)
                NotifyStartPlayerTurnEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6005)]
        private void _OnResultOpponentPlayerTurnReq(Pack_ResultOpponentPlayerTurn cReqPacket)
        {
            if (ResultOpponentPlayerTurnReqEvent != null)
                ResultOpponentPlayerTurnReqEvent(cReqPacket);
        }

        [ProtocolMethod((RmiID)6006)]
        private void _OnNotifyEndMatch(Pack_EndMatch cNotifyPacket)
        {
            if (NotifyEndMatchEvent != null)
                NotifyEndMatchEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6007)]
        private void _OnNotifyEquipItemInfo(Pack_EquipItem cNotifyPacket)
        {
            if (NotifyEquipItemInfoEvent != null)
                NotifyEquipItemInfoEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6008)]
        private void _OnAttachEquipItemAck(Pack_ResultAttachEquipItem cAckPacket)
        {
            if (AttachEquipItemAckEvent != null)
                AttachEquipItemAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6009)]
        private void _OnLevelUpEquipItemAck(Pack_ResultLevelUpEquipItem cAckPacket)
        {
            if (LevelUpEquipItemAckEvent != null)
                LevelUpEquipItemAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6010)]
        private void _OnNotifyVictoryTreasureChestInfo(Pack_VictoryTreasureChestInfo cNotifyPacket)
        {
            if (NotifyVictoryTreasureChestInfoEvent != null)
                NotifyVictoryTreasureChestInfoEvent(cNotifyPacket);
        }

        /// <summary>
        /// Tagged 6012 although it sits before the 6011 handler; the tag, not the position in the
        /// file, carries the ID.
        /// </summary>
        [ProtocolMethod((RmiID)6012)]
        private void _OnNotifyPlayerStageRecordInfo(Pack_PlayerStageRecordInfo cNotifyPacket)
        {
            if (NotifyPlayerStageRecordInfoEvent != null)
                NotifyPlayerStageRecordInfoEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6011)]
        private void _OnNotifyChangeOpponentAttachEquipItemInGame(Pack_ChangeOpponentAttachEquipItemInGame cNotifyPacket)
        {
            if (NotifyChangeOpponentAttachEquipItemInGameEvent != null)
                NotifyChangeOpponentAttachEquipItemInGameEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6013)]
        private void _OnOpenTreasureChestAck(Pack_ResultOpenTreasureChest cAckPacket)
        {
            if (OpenTreasureChestAckEvent != null)
                OpenTreasureChestAckEvent(cAckPacket);
        }

        /// <summary>
        /// Takes no parameter, so ReceivedMessage passes no packet and the message body is never
        /// read; the delegate it raises has no arguments either.
        /// </summary>
        [ProtocolMethod((RmiID)6014)]
        private void _OnNotifyDestroyMatch()
        {
            if (NotifyDestroyMatchEvent != null)
                NotifyDestroyMatchEvent();
        }

        [ProtocolMethod((RmiID)6015)]
        private void _OnOpeningVictoryTreasureChestAck(Pack_ResultOpeningVictoryTreasureChest cAckPacket)
        {
            if (OpeningVictoryTreasureChestAckEvent != null)
                OpeningVictoryTreasureChestAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6016)]
        private void _OnJoinSingleStageAck(Pack_ResultJoinSingleStage cAckPacket)
        {
            if (JoinSingleStageAckEvent != null)
                JoinSingleStageAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6017)]
        private void _OnNotifyReadyToStartSingleMatch(Pack_ReadyToStartSingleMatch cNotifyPacket)
        {
            if (NotifyReadyToStartSingleMatchEvent != null)
                NotifyReadyToStartSingleMatchEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6018)]
        private void _OnEndSingleMatchAck(Pack_ResultEndSingleMatch cAckPacket)
        {
            if (EndSingleMatchAckEvent != null)
                EndSingleMatchAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6019)]
        private void _OnNotifyDestroySingleMatch()
        {
            if (NotifyDestroySingleMatchEvent != null)
                NotifyDestroySingleMatchEvent();
        }

        [ProtocolMethod((RmiID)6020)]
        private void _OnCancelJoinStageAck(Pack_ResultCancelJoinStage cAckPacket)
        {
            if (CancelJoinStageAckEvent != null)
                CancelJoinStageAckEvent(cAckPacket);
        }

        /// <summary>
        /// Raises NotifyPlayerMyDivisionInfoEvent with a Pack_PlayerMyDivisionInfo.
        /// </summary>
        [ProtocolMethod((RmiID)6021)]
        private void _OnNotifyPlayerMyLeagueInfo(Pack_PlayerMyDivisionInfo cNotifyPacket)
        {
            if (NotifyPlayerMyDivisionInfoEvent != null)
                NotifyPlayerMyDivisionInfoEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6022)]
        private void _OnNotifyChangeMyRankInfo(Pack_ChangeMyRankInfo cNotifyPacket)
        {
            if (NotifyChangeMyRankInfoEvent != null)
                NotifyChangeMyRankInfoEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6023)]
        private void _OnSearchRankAck(Pack_ResultSearchRankForUser cAckPacket)
        {
            if (SearchRankAckEvent != null)
                SearchRankAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6024)]
        private void _OnNotifyRankingSeasonInfo(Pack_RankingSeasonInfoForUser cNotifyPacket)
        {
            if (NotifyRankingSeasonInfoEvent != null)
                NotifyRankingSeasonInfoEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6025)]
        private void _OnNotifyEndRankingSeason(Pack_EndRankingSeasonForUser cNotifyPacket)
        {
            if (NotifyEndRankingSeasonEvent != null)
                NotifyEndRankingSeasonEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6026)]
        private void _OnNotifyResultPrevMyLeagueRankInfo(Pack_ResultPrevMyLeagueRankInfo cNotifyPacket)
        {
            if (NotifyResultPrevMyLeagueRankInfoEvent != null)
                NotifyResultPrevMyLeagueRankInfoEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6027)]
        private void _OnNotifyPopUpGiftInfo(Pack_PopUpGiftInfo cNotifyPacket)
        {
            if (NotifyPopUpGiftInfoEvent != null)
                NotifyPopUpGiftInfoEvent(cNotifyPacket);
        }

        /// <summary>
        /// Like the destroy-match handlers, these two take no packet, so a subscriber learns only
        /// that the message arrived.
        /// </summary>
        [ProtocolMethod((RmiID)6028)]
        private void _OnNotifyOfflineOpponentPlayerInMatch()
        {
            if (NotifyOfflineOpponentPlayerInMatchEvent != null)
                NotifyOfflineOpponentPlayerInMatchEvent();
        }

        [ProtocolMethod((RmiID)6029)]
        private void _OnNotifyOnlineOpponentPlayerInMatch()
        {
            if (NotifyOnlineOpponentPlayerInMatchEvent != null)
                NotifyOnlineOpponentPlayerInMatchEvent();
        }

        [ProtocolMethod((RmiID)6030)]
        private void _OnRecvPopUpGiftAck(Pack_ResultRecvPopUpGift cAckPacket)
        {
            if (RecvPopUpGiftAckEvent != null)
                RecvPopUpGiftAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6031)]
        private void _OnNotifyPlayerMatchRecordInfo(Pack_PlayerMatchRecordInfo cNotifyPacket)
        {
            if (NotifyPlayerMatchRecordInfoEvent != null)
                NotifyPlayerMatchRecordInfoEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6032)]
        private void _OnAnotherPlayerProfileAck(Pack_ResultPlayerProfile cAckPacket)
        {
            if (AnotherPlayerProfileAckEvent != null)
                AnotherPlayerProfileAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6033)]
        private void _OnInterlockFacebookAck(Pack_ResultInterlockFacebook cAckPacket)
        {
            if (InterlockFacebookAckEvent != null)
                InterlockFacebookAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6034)]
        private void _OnNotifyPlayerGemTreasureChestInfo(Pack_GemTreasureChestInfo cNotifyPacket)
        {
            if (NotifyPlayerGemTreasureChestInfoEvent != null)
                NotifyPlayerGemTreasureChestInfoEvent(cNotifyPacket);
        }

        [ProtocolMethod((RmiID)6035)]
        private void _OnSyncShopAck(Pack_ResultSyncShop cAckPacket)
        {
            if (SyncShopAckEvent != null)
                SyncShopAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6036)]
        private void _OnNotifyShopCurationInfo(Pack_SyncShopCurationInfo cAckPacket)
        {
            if (NotifyShopCurationInfoEvent != null)
                NotifyShopCurationInfoEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6037)]
        private void _OnBuyProductCheckAck(Pack_ResultBuyProductCheck cAckPacket)
        {
            if (BuyProductCheckAckEvent != null)
                BuyProductCheckAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6038)]
        private void _OnBuyProductAck(Pack_ResultBuyProduct cAckPacket)
        {
            if (BuyProductAckEvent != null)
                BuyProductAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6039)]
        private void _OnNotifyShopOfferInfo(Pack_SyncShopOfferInfo cAckPacket)
        {
            if (NotifyShopOfferInfoEvent != null)
                NotifyShopOfferInfoEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6040)]
        private void _OnNotifyActiveOfferInfo(Pack_ActiveOfferInfo cAckPacket)
        {
            if (NotifyActiveOfferInfoEvent != null)
                NotifyActiveOfferInfoEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6041)]
        private void _OnFriendInfoAck(Pack_ResultFriendInfo cAckPacket)
        {
            if (FriendInfoAckEvent != null)
                FriendInfoAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6042)]
        private void _OnOpenGiftAndSendAck(Pack_ResultOpenGiftAndSend cAckPacket)
        {
            if (OpenGiftAndSendAckEvent != null)
                OpenGiftAndSendAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6043)]
        private void _OnSendGiftAndInviteAck(Pack_ResultSendGiftAndInvite cAckPacket)
        {
            if (SendGiftAndInviteAckEvent != null)
                SendGiftAndInviteAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6044)]
        private void _OnNotifyFriendGiftInfo(Pack_FriendGiftInfo cAckPacket)
        {
            if (NotifyFriendGiftInfoEvent != null)
                NotifyFriendGiftInfoEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6045)]
        private void _OnNotifyFriendInfo(Pack_FriendInfo cAckPacket)
        {
            if (NotifyFriendInfoEvent != null)
                NotifyFriendInfoEvent(cAckPacket);
        }

        /// <summary>
        /// RmiID 6046 feeds NotifyPlayerRewardInfoEvent while 6047 feeds RewardAckEvent; the two
        /// fields take different packet types.
        /// </summary>
        [ProtocolMethod((RmiID)6046)]
        private void _OnNotifyPlayerRewardAck(Pack_PlayerRewardInfo cAckPacket)
        {
            if (NotifyPlayerRewardInfoEvent != null)
                NotifyPlayerRewardInfoEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6047)]
        private void _OnPlayerRewardAck(Pack_ResultPlayerReward cAckPacket)
        {
            if (RewardAckEvent != null)
                RewardAckEvent(cAckPacket);
        }

        [ProtocolMethod((RmiID)6049)]
        private void _OnNotifyPlayerConfigInfo(Pack_PlayerConfigInfo cNotifyPacket)
        {
            if (NotifyPlayerConfigInfoEvent != null)
                NotifyPlayerConfigInfoEvent(cNotifyPacket);
        }
        #endregion

        #region function of NetClient
        /// <summary>
        /// Records the join outcome before forwarding it: ErrorType.Ok moves the session to
        /// Handshake and anything else to DisConnect, so a subscriber reading SessionState inside
        /// the callback already sees the new value.
        /// </summary>
        private void _OnJoinServerCompleteEvent(ErrorInfo cErrorInfo, ByteArray replyFromServer)
        {
            SessionState = cErrorInfo.errorType == ErrorType.Ok ? ESessionState.Handshake : ESessionState.DisConnect;

            if(JoinServerCompleteEvent != null)
                JoinServerCompleteEvent(cErrorInfo, replyFromServer);
        }

        private void _OnLeaveServerEvent(ErrorInfo cErrorInfo)
        {
            // Marks the session DisConnect before forwarding, whatever reason cErrorInfo carries.
            SessionState = ESessionState.DisConnect;

            if (LeaveServerEvent != null)
                LeaveServerEvent(cErrorInfo);
        }

        //Event : The server is not reachable over the Internet.
        private void _OnServerOfflineEvent(RemoteOfflineEventArgs args)
        {
            // Offline is set before forwarding; the NetClient is kept, so the online handler can
            // later move the state on again.
            SessionState = ESessionState.Offline;

            if (ServerOfflineEvent != null)
                ServerOfflineEvent(args);
        }

        //Event : The server is back to online.
        private void _OnServerOnlineEvent(RemoteOnlineEventArgs args)
        {
            // Within this class this is the only place SessionState becomes Connected; a
            // successful join only reaches Handshake.
            SessionState = ESessionState.Connected;

            if (ServerOnlineEvent != null)
                ServerOnlineEvent(args);
        }

        private void _OnErrorEvent(ErrorInfo cErrorInfo)
        {
            if(ErrorInfoEvent != null)
                ErrorInfoEvent(cErrorInfo);
        }

        //Event : Fatal error at network loop
        //The networking loop must be stopped. The error is likely to be related with broken network permission or unsupported network type.            
        private void _OnExceptionEvent(HostID remoteID, Exception ex)
        {
            // Forwarded without changing SessionState or the client, so a subscriber has to decide
            // whether to call Disconnect.
            if(ExceptionEvent != null)
                ExceptionEvent(remoteID, ex);				
        }

        //Information is ok. It's just for information delivery for you.
        private void _OnInformationEvent(ErrorInfo cErrorInfo)
        {
            if(InformationEvent != null)
                InformationEvent(cErrorInfo);				
        }

        private void _OnNoRmiProcessedEvent(RmiID rmiID)
        {
            if(NoRmiProcessedEvent != null)
                NoRmiProcessedEvent(rmiID);				
        }

        private void _OnWarningEvent(ErrorInfo cErrorInfo)
        {
            if(WarningEvent != null)
                WarningEvent(cErrorInfo);				
        }

        private void _OnP2PMemberJoinEvent(HostID memberHostID, HostID groupHostID, int i32MemberCount, ByteArray customField)
        {
            // When the custom field is exactly 4 bytes, it is read as a float with BitConverter in
            // this machine's byte order; a positive value, such as 0.5f giving 0.5, replaces the
            // static CProtocolSender.RelayThresholdRatio shared by every sender, while zero,
            // negatives and NaN leave it unchanged.
            if (customField != null && customField.data.Length == 4)
            {
                float relayThreshold = BitConverter.ToSingle(customField.data, 0);
                if(relayThreshold > 0)
                    CProtocolSender.RelayThresholdRatio = relayThreshold;
            }

            // The group ID is stored on every join, whichever member joined, and SendMessage then
            // routes P2P packets to it.
            m_P2PGroupHostID = groupHostID;
        }

        private void _OnP2PMemberLeaveEvent(HostID memberHostID, HostID groupHostID, int i32MemberCount)
        {
            // The member count is not consulted, so any member leaving clears the group and P2P
            // sends fail until the next join.
            m_P2PGroupHostID = HostID.HostID_None;
        }

        private void _OnChangeP2PRelayStateEvent(HostID remoteHostID, ErrorType reason)
        { }
        #endregion
    }
}
