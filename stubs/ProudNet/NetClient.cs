// Stand-in for Nettention.Proud.NetClient (ProudNet network library, not available here): a real
// TCP connection to serverIP:serverPort. Connect returns at once; a background thread connects,
// sends the protocol-version GUID, gets a host id from the server (or a refusal) and then queues
// what arrives. FrameMove, on the caller's thread, hands the queue out: JoinServerComplete,
// LeaveServer, ServerOffline/Online, P2P member join/leave and each message to the attached stubs
// (NoRmiProcessedHandler when none takes it). P2P sends travel through the server, which relays
// them; a send to oneself or to a group one belongs to also loops back locally. With
// enableAutoConnectionRecovery a dropped connection fires ServerOffline and is retried for a few
// seconds: ServerOnline when the server takes the same host back, else LeaveServer.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Nettention.Proud
{
    public class NetClient : IDisposable
    {
        public delegate void JoinServerCompleteDelegate(ErrorInfo info, ByteArray replyFromServer);
        public delegate void LeaveServerDelegate(ErrorInfo errorInfo);
        public delegate void ServerOfflineDelegate(RemoteOfflineEventArgs args);
        public delegate void ServerOnlineDelegate(RemoteOnlineEventArgs args);
        public delegate void ErrorInfoDelegate(ErrorInfo errorInfo);
        public delegate void ExceptionDelegate(HostID remoteID, Exception e);
        public delegate void NoRmiProcessedDelegate(RmiID rmiID);
        public delegate void P2PMemberJoinDelegate(HostID memberHostID, HostID groupHostID, int memberCount, ByteArray customField);
        public delegate void P2PMemberLeaveDelegate(HostID memberHostID, HostID groupHostID, int memberCount);
        public delegate void ChangeP2PRelayStateDelegate(HostID remoteHostID, ErrorType reason);

        public JoinServerCompleteDelegate JoinServerCompleteHandler;
        public LeaveServerDelegate LeaveServerHandler;
        public ServerOfflineDelegate ServerOfflineHandler;
        public ServerOnlineDelegate ServerOnlineHandler;
        public ErrorInfoDelegate ErrorHandler;
        /// <summary>
        /// WarningHandler and InformationHandler are never invoked in this stub, whereas ProudNet
        /// reports warnings and information through them.
        /// </summary>
        public ErrorInfoDelegate WarningHandler;
        public ErrorInfoDelegate InformationHandler;
        public ExceptionDelegate ExceptionHandler;
        public NoRmiProcessedDelegate NoRmiProcessedHandler;
        public P2PMemberJoinDelegate P2PMemberJoinHandler;
        public P2PMemberLeaveDelegate P2PMemberLeaveHandler;
        // All P2P traffic is relayed by the server from the start, so the relay state never changes.
        public ChangeP2PRelayStateDelegate ChangeP2PRelayStateHandler;

        private const int ConnectTimeoutMs = 10000;
        private const int RecoveryTimeoutMs = 5000;
        private const int RecoveryRetryMs = 250;

        private readonly List<RmiProxy> m_Proxies = new List<RmiProxy>();
        private readonly List<RmiStub> m_Stubs = new List<RmiStub>();
        private readonly ConcurrentQueue<Event> m_Events = new ConcurrentQueue<Event>();
        private Session m_Session;
        private bool m_Disposed;

        public NetClient()
        {
        }

        public void AttachProxy(RmiProxy proxy)
        {
            if (proxy == null)
                throw new ArgumentNullException("proxy");
            proxy.m_Core = this;
            m_Proxies.Add(proxy);
        }

        public void AttachStub(RmiStub stub)
        {
            if (stub == null)
                throw new ArgumentNullException("stub");
            stub.m_Core = this;
            m_Stubs.Add(stub);
        }

        /// <summary>
        /// Starts connecting in the background; the outcome comes as JoinServerCompleteHandler from
        /// FrameMove. False when already connected or connecting, or when the parameters are unusable.
        /// </summary>
        public bool Connect(NetConnectionParam param)
        {
            if (m_Disposed || param == null || string.IsNullOrEmpty(param.serverIP))
                return false;

            Session current = m_Session;
            if (current != null && !current.Closed)
                return false;

            Session session = new Session();
            session.ServerIP = param.serverIP;
            session.ServerPort = param.serverPort;
            session.ProtocolVersion = (param.protocolVersion != null) ? param.protocolVersion.ToByteArray() : new byte[16];
            session.AutoRecovery = param.enableAutoConnectionRecovery;
            m_Session = session;

            Thread thread = new Thread(() => _Run(session));
            thread.IsBackground = true;
            thread.Name = "NetClient " + param.serverIP + ":" + param.serverPort;
            thread.Start();
            return true;
        }

        /// <summary>
        /// Leaves the server: tells it so, closes the connection and drops whatever is still queued.
        /// When the client had joined, LeaveServerHandler fires here, on the caller's thread, with
        /// DisconnectFromLocal.
        /// </summary>
        public void Disconnect()
        {
            Session session = m_Session;
            if (session == null)
                return;

            m_Session = null;
            bool fireLeave = session.Joined && !session.LeaveDelivered;
            session.Close(true);
            while (m_Events.TryDequeue(out _))
            {
            }

            if (fireLeave && LeaveServerHandler != null)
                LeaveServerHandler(new ErrorInfo(ErrorType.DisconnectFromLocal, "disconnected by the client"));
        }

        public void Dispose()
        {
            if (m_Disposed)
                return;

            Session session = m_Session;
            m_Session = null;
            if (session != null)
                session.Close(true);
            while (m_Events.TryDequeue(out _))
            {
            }
            m_Disposed = true;
        }

        /// <summary>True while joined and the connection to the server is up.</summary>
        public bool HasServerConnection()
        {
            Session session = m_Session;
            return session != null && session.Joined && session.Online && !session.Closed;
        }

        /// <summary>The host id the server gave this client; HostID_None before joining.</summary>
        public HostID GetLocalHostID()
        {
            Session session = m_Session;
            return (session != null && session.Joined) ? session.HostID : HostID.HostID_None;
        }

        /// <summary>Hands out everything that arrived since the last call, on the caller's thread.</summary>
        public void FrameMove()
        {
            Event ev;
            while (m_Events.TryDequeue(out ev))
            {
                if (ev.Session != m_Session)
                    continue;

                try
                {
                    _Deliver(ev);
                }
                catch (Exception e)
                {
                    if (ExceptionHandler == null)
                        throw;
                    ExceptionHandler(ev.Source, e);
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////

        private enum EventKind
        {
            JoinServerComplete,
            LeaveServer,
            ServerOffline,
            ServerOnline,
            Error,
            P2PMemberJoin,
            P2PMemberLeave,
            Rmi,
        }

        private class Event
        {
            public EventKind Kind;
            public Session Session;
            public ErrorInfo Error;
            public ByteArray Bytes;
            public HostID Source = HostID.HostID_None;
            public HostID Group = HostID.HostID_None;
            public int Count;
        }

        private class Session
        {
            public string ServerIP;
            public int ServerPort;
            public byte[] ProtocolVersion;
            public bool AutoRecovery;

            public readonly object SendLock = new object();
            public readonly HashSet<HostID> Groups = new HashSet<HostID>();
            public volatile TcpClient Client;
            public volatile NetworkStream Stream;
            public volatile bool Closed;
            public volatile bool Joined;
            public volatile bool Online;
            public bool LeaveDelivered;
            public HostID HostID = HostID.HostID_None;
            public byte[] SessionKey = new byte[16];

            public void Close(bool sayBye)
            {
                Closed = true;
                Online = false;
                NetworkStream stream = Stream;
                TcpClient client = Client;
                if (sayBye && stream != null && Joined)
                {
                    try
                    {
                        lock (SendLock)
                            Wire.WriteFrame(stream, Wire.Bye, null);
                    }
                    catch (Exception)
                    {
                    }
                }
                if (client != null)
                    client.Close();
            }
        }

        private void _Enqueue(Session session, Event ev)
        {
            if (session.Closed && ev.Kind != EventKind.LeaveServer && ev.Kind != EventKind.JoinServerComplete)
                return;
            ev.Session = session;
            m_Events.Enqueue(ev);
        }

        private void _Deliver(Event ev)
        {
            switch (ev.Kind)
            {
                case EventKind.JoinServerComplete:
                    if (JoinServerCompleteHandler != null)
                        JoinServerCompleteHandler(ev.Error, ev.Bytes ?? new ByteArray());
                    break;
                case EventKind.LeaveServer:
                    ev.Session.LeaveDelivered = true;
                    if (LeaveServerHandler != null)
                        LeaveServerHandler(ev.Error);
                    break;
                case EventKind.ServerOffline:
                    if (ServerOfflineHandler != null)
                        ServerOfflineHandler(new RemoteOfflineEventArgs());
                    break;
                case EventKind.ServerOnline:
                    if (ServerOnlineHandler != null)
                        ServerOnlineHandler(new RemoteOnlineEventArgs());
                    break;
                case EventKind.Error:
                    if (ErrorHandler != null)
                        ErrorHandler(ev.Error);
                    break;
                case EventKind.P2PMemberJoin:
                    if (P2PMemberJoinHandler != null)
                        P2PMemberJoinHandler(ev.Source, ev.Group, ev.Count, ev.Bytes);
                    break;
                case EventKind.P2PMemberLeave:
                    if (P2PMemberLeaveHandler != null)
                        P2PMemberLeaveHandler(ev.Source, ev.Group, ev.Count);
                    break;
                case EventKind.Rmi:
                    _DispatchMessage(ev.Source, ev.Bytes);
                    break;
            }
        }

        private void _DispatchMessage(HostID source, ByteArray bytes)
        {
            Message msg = new Message(bytes);
            ReceivedMessage received = new ReceivedMessage();
            received.remoteHostID = source;
            received.ReadOnlyMessage = msg;

            foreach (RmiStub stub in m_Stubs.ToArray())
            {
                msg.ReadOffset = 0;
                // The host tag passed to every stub is always null in this stub, whereas ProudNet
                // passes the tag that was set for the sending host.
                if (stub.ProcessReceivedMessage(received, null))
                    return;
            }

            msg.ReadOffset = 0;
            RmiID rmiID;
            msg.Read(out rmiID);
            if (NoRmiProcessedHandler != null)
                NoRmiProcessedHandler(rmiID);
        }

        /// <summary>Called by RmiProxy.RmiSend on the caller's thread.</summary>
        internal bool _Send(HostID[] remotes, Message msg)
        {
            Session session = m_Session;
            if (session == null || session.Closed || !session.Joined)
                return false;

            List<int> targets = new List<int>();
            bool loopback = false;
            lock (session.Groups)
            {
                foreach (HostID remote in remotes)
                {
                    if (remote == HostID.HostID_None)
                        continue;
                    if (remote == session.HostID)
                    {
                        loopback = true;
                        continue;
                    }
                    if (session.Groups.Contains(remote))
                        loopback = true;
                    if (!targets.Contains((int)remote))
                        targets.Add((int)remote);
                }
            }

            if (!loopback && targets.Count == 0)
                return false;

            ByteArray data = msg.Data;
            if (targets.Count > 0)
            {
                NetworkStream stream = session.Stream;
                if (stream == null || !session.Online)
                    return false;

                byte[] body = new byte[4 + 4 * targets.Count + data.data.Length];
                BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 0, 4), targets.Count);
                for (int i = 0; i < targets.Count; ++i)
                    BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 4 + 4 * i, 4), targets[i]);
                Buffer.BlockCopy(data.data, 0, body, 4 + 4 * targets.Count, data.data.Length);

                try
                {
                    lock (session.SendLock)
                        Wire.WriteFrame(stream, Wire.Rmi, body);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            if (loopback)
            {
                Event ev = new Event();
                ev.Kind = EventKind.Rmi;
                ev.Source = session.HostID;
                ev.Bytes = data;
                _Enqueue(session, ev);
            }
            return true;
        }

        //////////////////////////////////////////////////////////////////////////
        // The connection thread

        private void _Run(Session session)
        {
            ErrorInfo error;
            ByteArray reply;
            if (!_Open(session, false, out error, out reply))
            {
                session.Closed = true;
                _Enqueue(session, new Event { Kind = EventKind.JoinServerComplete, Error = error });
                return;
            }

            session.Joined = true;
            session.Online = true;
            _Enqueue(session, new Event { Kind = EventKind.JoinServerComplete, Error = new ErrorInfo(), Bytes = reply });

            while (true)
            {
                string why = _ReadLoop(session);
                session.Online = false;
                if (session.Closed)
                    return;

                if (session.AutoRecovery)
                {
                    _Enqueue(session, new Event { Kind = EventKind.ServerOffline });
                    if (_Recover(session))
                    {
                        session.Online = true;
                        _Enqueue(session, new Event { Kind = EventKind.ServerOnline });
                        continue;
                    }
                    if (session.Closed)
                        return;
                }

                session.Close(false);
                _Enqueue(session, new Event { Kind = EventKind.LeaveServer, Error = new ErrorInfo(ErrorType.DisconnectFromRemote, why) });
                return;
            }
        }

        /// <summary>Connects and does the handshake; for a recovery, asks for the same host id back.</summary>
        private bool _Open(Session session, bool recover, out ErrorInfo error, out ByteArray reply)
        {
            reply = null;
            TcpClient client = null;
            try
            {
                IPAddress address;
                if (!IPAddress.TryParse(session.ServerIP, out address))
                    address = Dns.GetHostAddresses(session.ServerIP)[0];

                client = new TcpClient(address.AddressFamily);
                client.NoDelay = true;
                session.Client = client;
                if (session.Closed)
                    throw new ObjectDisposedException("NetClient");

                if (!client.ConnectAsync(address, session.ServerPort).Wait(ConnectTimeoutMs))
                {
                    client.Close();
                    error = new ErrorInfo(ErrorType.TCPConnectFailure, "connect timed out");
                    return false;
                }
            }
            catch (Exception e)
            {
                if (client != null)
                    client.Close();
                error = new ErrorInfo(ErrorType.TCPConnectFailure, e.GetBaseException().Message);
                return false;
            }

            try
            {
                NetworkStream stream = client.GetStream();
                byte[] hello = new byte[16 + 4 + 16 + 1];
                Buffer.BlockCopy(session.ProtocolVersion, 0, hello, 0, 16);
                hello[36] = (byte)(session.AutoRecovery ? 1 : 0);
                if (recover)
                {
                    BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(hello, 16, 4), (int)session.HostID);
                    Buffer.BlockCopy(session.SessionKey, 0, hello, 20, 16);
                }
                Wire.WriteFrame(stream, Wire.Hello, hello);

                client.ReceiveTimeout = ConnectTimeoutMs;
                byte kind;
                byte[] body;
                if (!Wire.ReadFrame(stream, out kind, out body))
                {
                    client.Close();
                    error = new ErrorInfo(ErrorType.DisconnectFromRemote, "the server closed the connection during the handshake");
                    return false;
                }
                client.ReceiveTimeout = 0;

                if (kind == Wire.Refuse)
                {
                    client.Close();
                    ErrorType type = (ErrorType)BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 0, 4));
                    error = new ErrorInfo(type, Encoding.UTF8.GetString(body, 4, body.Length - 4));
                    return false;
                }
                if (kind != Wire.Welcome)
                    throw new InvalidOperationException("unexpected handshake reply " + kind);

                session.HostID = (HostID)BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 0, 4));
                Buffer.BlockCopy(body, 4, session.SessionKey, 0, 16);
                int replyLength = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 20, 4));
                reply = new ByteArray();
                reply.data = new byte[replyLength];
                Buffer.BlockCopy(body, 24, reply.data, 0, replyLength);

                session.Stream = stream;
                error = new ErrorInfo();
                return true;
            }
            catch (Exception e)
            {
                client.Close();
                bool timedOut = e is System.IO.IOException && e.InnerException is SocketException
                    && ((SocketException)e.InnerException).SocketErrorCode == SocketError.TimedOut;
                error = new ErrorInfo(timedOut ? ErrorType.ConnectServerTimeout : ErrorType.Unexpected, e.GetBaseException().Message);
                return false;
            }
        }

        private bool _Recover(Session session)
        {
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(RecoveryTimeoutMs);
            while (!session.Closed && DateTime.UtcNow < deadline)
            {
                ErrorInfo error;
                ByteArray reply;
                if (_Open(session, true, out error, out reply))
                    return true;
                // A refusal is final: the server no longer holds this host.
                if (error.errorType != ErrorType.TCPConnectFailure && error.errorType != ErrorType.ConnectServerTimeout)
                    return false;
                Thread.Sleep(RecoveryRetryMs);
            }
            return false;
        }

        /// <summary>Reads frames until the connection ends; returns why it ended.</summary>
        private string _ReadLoop(Session session)
        {
            try
            {
                NetworkStream stream = session.Stream;
                byte kind;
                byte[] body;
                while (Wire.ReadFrame(stream, out kind, out body))
                {
                    switch (kind)
                    {
                        case Wire.Rmi:
                            {
                                Event ev = new Event { Kind = EventKind.Rmi };
                                ev.Source = (HostID)BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 0, 4));
                                ev.Bytes = new ByteArray();
                                ev.Bytes.data = new byte[body.Length - 4];
                                Buffer.BlockCopy(body, 4, ev.Bytes.data, 0, body.Length - 4);
                                _Enqueue(session, ev);
                                break;
                            }
                        case Wire.P2PMemberJoin:
                            {
                                Event ev = new Event { Kind = EventKind.P2PMemberJoin };
                                ev.Source = (HostID)BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 0, 4));
                                ev.Group = (HostID)BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 4, 4));
                                ev.Count = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 8, 4));
                                int customLength = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 12, 4));
                                ev.Bytes = new ByteArray();
                                ev.Bytes.data = new byte[customLength];
                                Buffer.BlockCopy(body, 16, ev.Bytes.data, 0, customLength);
                                if (ev.Source == session.HostID)
                                {
                                    lock (session.Groups)
                                        session.Groups.Add(ev.Group);
                                }
                                _Enqueue(session, ev);
                                break;
                            }
                        case Wire.P2PMemberLeave:
                            {
                                Event ev = new Event { Kind = EventKind.P2PMemberLeave };
                                ev.Source = (HostID)BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 0, 4));
                                ev.Group = (HostID)BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 4, 4));
                                ev.Count = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 8, 4));
                                if (ev.Source == session.HostID)
                                {
                                    lock (session.Groups)
                                        session.Groups.Remove(ev.Group);
                                }
                                _Enqueue(session, ev);
                                break;
                            }
                        default:
                            _Enqueue(session, new Event { Kind = EventKind.Error, Error = new ErrorInfo(ErrorType.Unexpected, "unknown frame kind " + kind) });
                            break;
                    }
                }
                return "the server closed the connection";
            }
            catch (Exception e)
            {
                return e.GetBaseException().Message;
            }
        }
    }
}
