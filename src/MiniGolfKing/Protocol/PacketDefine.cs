using Nettention.Proud;

namespace MiniGolfKing.Protocol
{
    /// <summary>
    /// IDs of the requests that carry no payload and are sent by ID alone
    /// (CNetworkManager.SendMessage(RmiID)). Each one is the C2GSProtocol constant, so the sender
    /// that owns the ID is found.
    /// </summary>
    public static class PacketDefine
    {
        public static class RMI
        {
            public static class Game
            {
                public const RmiID ReadyToStartAck             = C2GSProtocol.ReadyToStartMatchAck;
                public const RmiID NotifySwingPlayer           = C2GSProtocol.NotifySwingPlayer;
                public const RmiID ResultOpponentPlayerTurnAck = C2GSProtocol.ResultOpponentPlayerTurnAck;
                public const RmiID NotifyLeaveStage            = C2GSProtocol.NotifyLeaveStage;
                public const RmiID NotifyLeaveResultEndMatch   = C2GSProtocol.NotifyLeaveResultEndMatch;
                public const RmiID CancelJoinStageReq          = C2GSProtocol.CancelJoinStageReq;
                public const RmiID NotifyTurnTimeOut           = C2GSProtocol.NotifyMatchPlayerTimeOut;
                public const RmiID HeartBeatNfy                = C2GSProtocol.NotifyHeartBeat;
            }
        }
    }
}
