// Part of the game server stand-in (the real game server is not available here): the requests of
// the match jobs: stage pick, matching, turns, the end of a match and its result.
using GALNEVEX.NetworkCommon;
using MiniGolfKing.Protocol;
using Nettention.Proud;

namespace Servers
{
    public sealed partial class GameServer
    {
        /// <summary>Answers one request of these jobs; false when the request is none of them.</summary>
        private bool _DispatchMatch(HostID host, PlayerAccount account, RmiID rmiID, CPacket packet)
        {
            switch ((int)rmiID)
            {
                default:
                    return false;
            }
        }
    }
}
