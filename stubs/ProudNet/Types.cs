// Stand-in for the small value types of Nettention.Proud (ProudNet network library, not available
// here): host and RMI ids, error info, thread models, byte arrays, the protocol-version GUID,
// connection parameters, send contexts and the received-message wrapper.
using System;

namespace Nettention.Proud
{
    /// <summary>
    /// Id of a host: the server is HostID_Server, each client gets its own id from the server when it
    /// joins, and each P2P group has an id of its own from the same range.
    /// </summary>
    public enum HostID
    {
        HostID_None = 0,
        HostID_Server = 1,
    }

    /// <summary>
    /// Id of a remote method; travels as a 16-bit value in front of each message.
    /// </summary>
    public enum RmiID : ushort
    {
        None = 0,
    }

    public enum ErrorType
    {
        Ok = 0,
        Unexpected,
        AlreadyConnected,
        TCPConnectFailure,
        ConnectServerTimeout,
        ProtocolVersionMismatch,
        DisconnectFromRemote,
        DisconnectFromLocal,
    }

    public enum ThreadModel
    {
        ThreadModel_SingleThreaded,
        ThreadModel_MultiThreaded,
    }

    public class ErrorInfo
    {
        public ErrorType errorType = ErrorType.Ok;

        private string m_Comment;

        public ErrorInfo()
        {
        }

        internal ErrorInfo(ErrorType type, string comment)
        {
            errorType = type;
            m_Comment = comment;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(m_Comment) ? errorType.ToString() : errorType + ": " + m_Comment;
        }
    }

    public class ByteArray
    {
        public byte[] data = new byte[0];
    }

    /// <summary>
    /// The library's own GUID type (the protocol version travels in the handshake as its 16 bytes).
    /// </summary>
    public class Guid
    {
        private readonly System.Guid m_Value;

        public Guid(System.Guid value)
        {
            m_Value = value;
        }

        internal byte[] ToByteArray()
        {
            return m_Value.ToByteArray();
        }

        public override string ToString()
        {
            return m_Value.ToString("B");
        }
    }

    public class NetConnectionParam
    {
        public string serverIP = string.Empty;
        public ushort serverPort;
        public Guid protocolVersion;
        public bool enableAutoConnectionRecovery;
        public ThreadModel netWorkerThreadModel = ThreadModel.ThreadModel_MultiThreaded;
        public ThreadModel userWorkerThreadModel = ThreadModel.ThreadModel_SingleThreaded;
    }

    /// <summary>
    /// How a message is sent. Every send here goes reliably over the one TCP connection (through the
    /// server for P2P), so the kinds differ only by name; nothing is encrypted.
    /// </summary>
    public class RmiContext
    {
        public static readonly RmiContext ReliableSend = new RmiContext();
        public static readonly RmiContext SecureReliableSend = new RmiContext();
        public static readonly RmiContext FastEncryptedReliableSend = new RmiContext();

        public double forceRelayThresholdRatio;
    }

    public class ReceivedMessage
    {
        public HostID remoteHostID = HostID.HostID_None;
        public Message ReadOnlyMessage;
    }

    public class RemoteOfflineEventArgs
    {
        internal RemoteOfflineEventArgs()
        {
        }
    }

    public class RemoteOnlineEventArgs
    {
        internal RemoteOnlineEventArgs()
        {
        }
    }
}
