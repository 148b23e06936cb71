/*
 * Message ids for client-to-client traffic, numbered 2000 to 2005. The direction attribute names
 * None for both ends, while C2GSProtocol names the game server as the target. As constants, the
 * ids are copied into referencing code at build time.
 */
using GALNEVEX.NetworkCommon;

using Nettention.Proud;

namespace MiniGolfKing.Protocol
{
    /// <summary>
    ///  Client to Client 프로토콜 등록 클레스
    /// </summary>
    [ProtocolDirection(EServerType.None, EServerType.None)]
    public class C2CProtocol : IProtocol
    {
        public const RmiID NotifyBallPath             = (RmiID)2000;
        public const RmiID NotifyCameraAction         = (RmiID)2001;
        public const RmiID NotifyEquipInventoryAction = (RmiID)2002;
        public const RmiID NotifyBallSpinAction       = (RmiID)2003;
        public const RmiID NotifyArrowAction          = (RmiID)2004;
        public const RmiID NotifyChat                 = (RmiID)2005;
    }
}
