/*
 * Message ids a client sends to the game server, numbered without gaps from 4000 to 4034, apart
 * from the 2000 block C2CProtocol uses. The direction attribute gives None as the source and
 * EServerType.Game as the target. Names ending in Req, Ack or starting with Notify only label each
 * id; the number is the value that is sent. Because these are constants, changing a number reaches
 * other assemblies only when they are rebuilt.
 */
using GALNEVEX.NetworkCommon;

using Nettention.Proud;

namespace MiniGolfKing.Protocol
{
    /// <summary>
    ///  Client to GameServer 프로토콜 등록 클레스
    /// </summary>
    [ProtocolDirection(EServerType.None, EServerType.Game)]
    public class C2GSProtocol : IProtocol
    {
        /// <summary>
        /// LoginReq takes the first value of the block; a new message should take 4035, the next
        /// free number, rather than reuse one.
        /// </summary>
        public const RmiID LoginReq                   = (RmiID)4000;
        public const RmiID JoinStageReq               = (RmiID)4001;
        public const RmiID ReadyToStartMatchAck       = (RmiID)4002;
        public const RmiID NotifySwingPlayer          = (RmiID)4003;
        public const RmiID NotifyResultPlayerTurn     = (RmiID)4004;
        public const RmiID ResultOpponentPlayerTurnAck= (RmiID)4005;
        public const RmiID NotifyLeaveStage           = (RmiID)4006;
        public const RmiID AttachEquipItemReq         = (RmiID)4007;
        public const RmiID LevelUpEquipItemReq        = (RmiID)4008;
        public const RmiID NotifyLeaveResultEndMatch  = (RmiID)4009;
        public const RmiID OpenTreasureChestReq       = (RmiID)4010;
        public const RmiID OpeningVictoryTreasureChestReq = (RmiID)4011;
        /// <summary>
        /// The single-match ids (4012 to 4015) sit between the treasure-chest requests and
        /// CancelJoinStageReq rather than next to the multi-player stage ids. The values are
        /// ordered by number, not by topic.
        /// </summary>
        public const RmiID JoinSingleStageReq         = (RmiID)4012;
        public const RmiID NotifyLeaveSingleStage     = (RmiID)4013;
        public const RmiID EndSingleMatchReq          = (RmiID)4014;
        public const RmiID NotifyLeaveResultEndSingleMatch = (RmiID)4015;
        public const RmiID CancelJoinStageReq         = (RmiID)4016;
        public const RmiID SearchRankReq              = (RmiID)4017;
        public const RmiID NotifyMatchPlayerTimeOut   = (RmiID)4018;
        public const RmiID RecvPopUpGiftReq           = (RmiID)4019;
        public const RmiID AnotherPlayerProfileReq    = (RmiID)4020;
        public const RmiID InterlockFacebookReq       = (RmiID)4021;
        public const RmiID SyncShopReq                = (RmiID)4022;
        public const RmiID BuyProductCheckReq         = (RmiID)4023;
        public const RmiID BuyProductReq              = (RmiID)4024;
        public const RmiID FriendInfoReq              = (RmiID)4025;
        public const RmiID OpenGiftAndSendReq         = (RmiID)4026;
        public const RmiID SendGiftAndInviteReq       = (RmiID)4027;
        public const RmiID PlayerRewardReq            = (RmiID)4028;
        public const RmiID NotifyEndAIMultiMatch      = (RmiID)4029;
        public const RmiID NotifyHeartBeat            = (RmiID)4030;
        public const RmiID NotifyTutorialStepInfo     = (RmiID)4031;
        public const RmiID NotifyChangePlayerConfig   = (RmiID)4032;
        public const RmiID NotifyLeaveStageForAIMatch = (RmiID)4033;
        /// <summary>
        /// NotifyAdsState is currently the highest id in this block.
        /// </summary>
        public const RmiID NotifyAdsState             = (RmiID)4034;
    }
}
