/*
 * Contract for handling an incoming ProudNet RMI message from a host.
 */
using Nettention.Proud;

namespace GALNEVEX.NetworkCommon
{
    public interface IMessageReceiver
    {
        void ReceivedMessage(HostID hostID, RmiID rmiID, Message cMsg);
    }
}
