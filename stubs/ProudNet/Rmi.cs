// Stand-in for Nettention.Proud.RmiProxy and RmiStub (ProudNet network library, not available here):
// the base classes that the game's protocol sender and receiver derive from. A proxy attached to a
// NetClient sends through it; a stub attached to it is offered each received message in FrameMove.
using System;

namespace Nettention.Proud
{
    public abstract class RmiProxy
    {
        public bool enableNotifySendByProxy = true;

        internal NetClient m_Core;

        public abstract RmiID[] GetRmiIDList();

        /// <summary>
        /// Sends the message (its RmiID already written at its start) to each remote: the server, a
        /// client's host id or a P2P group's host id. Returns false when the proxy is not attached to
        /// a client that has joined a server.
        /// </summary>
        public bool RmiSend(HostID[] remotes, RmiContext rmiContext, Message msg, string RMIName, RmiID RMIId)
        {
            if (m_Core == null || remotes == null || msg == null)
                return false;

            return m_Core._Send(remotes, msg);
        }
    }

    public abstract class RmiStub
    {
        public bool enableNotifyCallFromStub = true;
        public bool enableStubProfiling = true;

        internal NetClient m_Core;

        public abstract RmiID[] GetRmiIDList { get; }

        /// <summary>
        /// Returns true when the message's RmiID belongs to this stub and it was handled; false lets
        /// the next attached stub try.
        /// </summary>
        public abstract bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag);

        /// <summary>Reports a message from an unknown host through the client's WarningHandler.</summary>
        public void ShowUnknownHostIDWarning(HostID remoteHostID)
        {
            if (m_Core != null && m_Core.WarningHandler != null)
                m_Core.WarningHandler(new ErrorInfo(ErrorType.Unexpected, "message from unknown host " + (int)remoteHostID));
        }
    }
}
