// Part of the game server stand-in (the real game server is not available here): the requests of
// the main menu's goods jobs: chests, equipment, shop, ads, server gifts.
using GALNEVEX.NetworkCommon;
using MiniGolfKing.Protocol;
using Nettention.Proud;

namespace Servers
{
    public sealed partial class GameServer
    {
        /// <summary>Answers one request of these jobs; false when the request is none of them.</summary>
        private bool _DispatchGoods(HostID host, PlayerAccount account, RmiID rmiID, CPacket packet)
        {
            switch ((int)rmiID)
            {
                default:
                    return false;
            }
        }
    }
}
