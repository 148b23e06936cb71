// Listener half of the ProudNet replacement (the network library is not available here), for the
// game server stand-in: accepts NetClient connections over TCP, checks the protocol-version GUID in
// the handshake (a different one is refused with ProtocolVersionMismatch), gives each client its own
// host id, hands each message sent to HostID_Server to MessageReceived, sends to a client or a group,
// and relays P2P sends (to a client's or a group's host id) to the other clients without showing them
// to the game server. The framing is stubs/ProudNet/Wire.cs's.
//
// Threading: one thread accepts, one thread reads each connection. ClientJoined, ClientLeft and
// MessageReceived run on those threads, but never two at once (they are serialized by one lock), so
// a handler needs no locking of its own against the others; a handler must not wait for another
// callback. Send and the group methods may be called from any thread, including from a handler.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Nettention.Proud;

namespace Servers.Proud
{
    public class ProudServer : IDisposable
    {

        private const int HandshakeTimeoutMs = 10000;
        // How long a dropped client that asked for connection recovery keeps its host id.
        private const int RecoveryGraceMs = 6000;
        private const int FirstHostID = 3;

        private class Connection
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public readonly object SendLock = new object();
            public Host Host;
        }

        private class Host
        {
            public HostID ID;
            public byte[] SessionKey;
            public bool AutoRecovery;
            public Connection Conn;
            public int DetachCount;
            public readonly List<HostID> Groups = new List<HostID>();
        }

        private class Group
        {
            public HostID ID;
            public byte[] CustomField;
            public readonly List<HostID> Members = new List<HostID>();
        }

        private readonly object m_Lock = new object();
        private readonly object m_CallbackLock = new object();
        private readonly Dictionary<HostID, Host> m_Hosts = new Dictionary<HostID, Host>();
        private readonly Dictionary<HostID, Group> m_Groups = new Dictionary<HostID, Group>();
        private readonly List<Connection> m_Connections = new List<Connection>();
        private TcpListener m_Listener;
        private byte[] m_ProtocolVersion;
        private int m_NextID = FirstHostID;
        private volatile bool m_Running;

        /// <summary>A client finished the handshake and got this host id (after its Welcome went out).</summary>
        public event Action<HostID> ClientJoined;

        /// <summary>A client left: it disconnected, was closed, or dropped and did not recover in time.</summary>
        public event Action<HostID> ClientLeft;

        /// <summary>
        /// A client sent this message to HostID_Server. The message is read from its start, so the
        /// RmiID comes first.
        /// </summary>
        public event Action<HostID, Message> MessageReceived;

        /// <summary>The port being listened on (the chosen one when Start was given 0).</summary>
        public int Port { get; private set; }

        /// <summary>Starts listening on address:port (port 0 picks a free port, see Port).</summary>
        public void Start(IPAddress address, int port, System.Guid protocolVersion)
        {
            if (m_Running)
                throw new InvalidOperationException("the server is already running");

            m_ProtocolVersion = protocolVersion.ToByteArray();
            m_Listener = new TcpListener(address, port);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            m_Running = true;

            Thread thread = new Thread(_AcceptLoop);
            thread.IsBackground = true;
            thread.Name = "ProudServer accept " + Port;
            thread.Start();
        }

        /// <summary>Stops listening and closes every connection; fires no ClientLeft.</summary>
        public void Stop()
        {
            if (!m_Running)
                return;

            m_Running = false;
            m_Listener.Stop();

            List<Connection> connections;
            lock (m_Lock)
            {
                connections = new List<Connection>(m_Connections);
                m_Connections.Clear();
                m_Hosts.Clear();
                m_Groups.Clear();
            }
            foreach (Connection conn in connections)
                conn.Client.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>Host ids of the clients that have joined, in joining order.</summary>
        public HostID[] GetClientHostIDs()
        {
            lock (m_Lock)
                return m_Hosts.Keys.OrderBy(id => (int)id).ToArray();
        }

        /// <summary>
        /// Sends the message (RmiID first, as the game's packets write it) to a client, or to each
        /// member of a group, as coming from HostID_Server. False when no such connected host exists.
        /// </summary>
        public bool Send(HostID target, Message msg)
        {
            if (msg == null)
                return false;

            byte[] frame = _RmiFrame(HostID.HostID_Server, msg.Data.data);
            List<Connection> targets = new List<Connection>();
            lock (m_Lock)
                _CollectTargets(target, HostID.HostID_None, targets);

            bool sent = false;
            foreach (Connection conn in targets)
                sent |= _SendFrame(conn, frame);
            return sent;
        }

        /// <summary>Drops a client's connection from the server side; ClientLeft follows at once.</summary>
        public bool CloseConnection(HostID client)
        {
            Host host;
            lock (m_Lock)
            {
                if (!m_Hosts.TryGetValue(client, out host))
                    return false;
                host.AutoRecovery = false;
            }
            _RemoveHost(host);
            return true;
        }

        //////////////////////////////////////////////////////////////////////////
        // P2P groups: each member hears P2PMemberJoin/Leave for every member, itself included.

        /// <summary>
        /// Makes a group of the given clients and returns its host id (HostID_None when none of them is
        /// connected). customField reaches each member with P2PMemberJoin.
        /// </summary>
        public HostID CreateP2PGroup(HostID[] members, byte[] customField)
        {
            List<KeyValuePair<Connection, byte[]>> sends = new List<KeyValuePair<Connection, byte[]>>();
            HostID groupID;
            lock (m_Lock)
            {
                Group group = new Group();
                group.CustomField = customField ?? new byte[0];
                foreach (HostID member in members ?? new HostID[0])
                {
                    if (m_Hosts.ContainsKey(member) && !group.Members.Contains(member))
                        group.Members.Add(member);
                }
                if (group.Members.Count == 0)
                    return HostID.HostID_None;

                group.ID = (HostID)m_NextID++;
                m_Groups.Add(group.ID, group);
                foreach (HostID member in group.Members)
                {
                    m_Hosts[member].Groups.Add(group.ID);
                    foreach (HostID other in group.Members)
                        _QueueToHost(sends, member, _JoinFrame(other, group));
                }
                groupID = group.ID;
            }
            _SendAll(sends);
            return groupID;
        }

        public bool JoinP2PGroup(HostID member, HostID groupID)
        {
            List<KeyValuePair<Connection, byte[]>> sends = new List<KeyValuePair<Connection, byte[]>>();
            lock (m_Lock)
            {
                Group group;
                Host host;
                if (!m_Groups.TryGetValue(groupID, out group) || !m_Hosts.TryGetValue(member, out host) || group.Members.Contains(member))
                    return false;

                group.Members.Add(member);
                host.Groups.Add(groupID);
                foreach (HostID other in group.Members)
                {
                    _QueueToHost(sends, member, _JoinFrame(other, group));
                    if (other != member)
                        _QueueToHost(sends, other, _JoinFrame(member, group));
                }
            }
            _SendAll(sends);
            return true;
        }

        public bool LeaveP2PGroup(HostID member, HostID groupID)
        {
            List<KeyValuePair<Connection, byte[]>> sends = new List<KeyValuePair<Connection, byte[]>>();
            bool left;
            lock (m_Lock)
                left = _LeaveGroup(member, groupID, sends, true);
            _SendAll(sends);
            return left;
        }

        public bool DestroyP2PGroup(HostID groupID)
        {
            List<KeyValuePair<Connection, byte[]>> sends = new List<KeyValuePair<Connection, byte[]>>();
            lock (m_Lock)
            {
                Group group;
                if (!m_Groups.TryGetValue(groupID, out group))
                    return false;
                foreach (HostID member in group.Members.ToArray())
                    _LeaveGroup(member, groupID, sends, true);
                m_Groups.Remove(groupID);
            }
            _SendAll(sends);
            return true;
        }

        //////////////////////////////////////////////////////////////////////////

        private void _AcceptLoop()
        {
            while (m_Running)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    if (!m_Running)
                        return;
                    continue;
                }

                client.NoDelay = true;
                Connection conn = new Connection();
                conn.Client = client;
                conn.Stream = client.GetStream();
                lock (m_Lock)
                    m_Connections.Add(conn);

                Thread thread = new Thread(() => _ConnectionLoop(conn));
                thread.IsBackground = true;
                thread.Name = "ProudServer client " + client.Client.RemoteEndPoint;
                thread.Start();
            }
        }

        private void _ConnectionLoop(Connection conn)
        {
            Host host = null;
            bool graceful = false;
            try
            {
                host = _Handshake(conn);
                if (host == null)
                    return;

                byte kind;
                byte[] body;
                while (Wire.ReadFrame(conn.Stream, out kind, out body))
                {
                    if (kind == Wire.Bye)
                    {
                        graceful = true;
                        break;
                    }
                    if (kind == Wire.Rmi)
                        _OnRmi(host, body);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                conn.Client.Close();
                lock (m_Lock)
                    m_Connections.Remove(conn);
                if (host != null)
                    _OnConnectionEnded(host, conn, graceful);
            }
        }

        /// <summary>Returns the host that this connection now carries, or null when it was refused.</summary>
        private Host _Handshake(Connection conn)
        {
            conn.Client.ReceiveTimeout = HandshakeTimeoutMs;
            byte kind;
            byte[] body;
            if (!Wire.ReadFrame(conn.Stream, out kind, out body) || kind != Wire.Hello || body.Length < 37)
                return null;
            conn.Client.ReceiveTimeout = 0;

            byte[] version = new byte[16];
            Buffer.BlockCopy(body, 0, version, 0, 16);
            if (!version.SequenceEqual(m_ProtocolVersion))
            {
                _Refuse(conn, ErrorType.ProtocolVersionMismatch, "protocol version mismatch");
                return null;
            }

            HostID recoverID = (HostID)BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 16, 4));
            byte[] key = new byte[16];
            Buffer.BlockCopy(body, 20, key, 0, 16);
            bool autoRecovery = body[36] != 0;

            Host host;
            Connection old = null;
            if (recoverID != HostID.HostID_None)
            {
                lock (m_Lock)
                {
                    if (!m_Hosts.TryGetValue(recoverID, out host) || !host.SessionKey.SequenceEqual(key))
                        host = null;
                    else
                    {
                        old = host.Conn;
                        host.Conn = conn;
                        host.DetachCount++;
                        conn.Host = host;
                    }
                }
                if (host == null)
                {
                    _Refuse(conn, ErrorType.DisconnectFromRemote, "the host to recover is gone");
                    return null;
                }
                _SendFrame(conn, _WelcomeFrame(host));
                if (old != null)
                    old.Client.Close();
                return host;
            }

            lock (m_Lock)
            {
                host = new Host();
                host.ID = (HostID)m_NextID++;
                host.SessionKey = RandomNumberGenerator.GetBytes(16);
                host.AutoRecovery = autoRecovery;
                host.Conn = conn;
                conn.Host = host;
                m_Hosts.Add(host.ID, host);
            }
            _SendFrame(conn, _WelcomeFrame(host));
            _Fire(ClientJoined, host.ID);
            return host;
        }

        private void _OnConnectionEnded(Host host, Connection conn, bool graceful)
        {
            int detachCount;
            lock (m_Lock)
            {
                // Replaced by a recovered connection, or already removed.
                if (host.Conn != conn || !m_Hosts.ContainsKey(host.ID))
                    return;
                host.Conn = null;
                detachCount = ++host.DetachCount;
            }

            if (graceful || !host.AutoRecovery || !m_Running)
            {
                _RemoveHost(host);
                return;
            }

            Task.Delay(RecoveryGraceMs).ContinueWith(_ =>
            {
                lock (m_Lock)
                {
                    if (host.Conn != null || host.DetachCount != detachCount)
                        return;
                }
                _RemoveHost(host);
            });
        }

        private void _RemoveHost(Host host)
        {
            List<KeyValuePair<Connection, byte[]>> sends = new List<KeyValuePair<Connection, byte[]>>();
            Connection conn;
            lock (m_Lock)
            {
                if (!m_Hosts.Remove(host.ID))
                    return;
                foreach (HostID groupID in host.Groups.ToArray())
                    _LeaveGroup(host.ID, groupID, sends, false);
                conn = host.Conn;
                host.Conn = null;
            }
            _SendAll(sends);
            if (conn != null)
                conn.Client.Close();
            _Fire(ClientLeft, host.ID);
        }

        /// <summary>Under m_Lock. Tells the remaining members, and the leaving one when it is reachable.</summary>
        private bool _LeaveGroup(HostID member, HostID groupID, List<KeyValuePair<Connection, byte[]>> sends, bool tellLeaver)
        {
            Group group;
            if (!m_Groups.TryGetValue(groupID, out group) || !group.Members.Contains(member))
                return false;

            if (tellLeaver)
            {
                foreach (HostID other in group.Members)
                {
                    if (other != member)
                        _QueueToHost(sends, member, _LeaveFrame(other, groupID, group.Members.Count - 1));
                }
                _QueueToHost(sends, member, _LeaveFrame(member, groupID, group.Members.Count - 1));
            }

            group.Members.Remove(member);
            Host host;
            if (m_Hosts.TryGetValue(member, out host))
                host.Groups.Remove(groupID);
            foreach (HostID other in group.Members)
                _QueueToHost(sends, other, _LeaveFrame(member, groupID, group.Members.Count));

            if (group.Members.Count == 0)
                m_Groups.Remove(groupID);
            return true;
        }

        private void _OnRmi(Host source, byte[] body)
        {
            int count = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 0, 4));
            if (count < 0 || 4 + 4L * count > body.Length)
                throw new InvalidDataException("bad target count");

            int offset = 4 + 4 * count;
            byte[] payload = new byte[body.Length - offset];
            Buffer.BlockCopy(body, offset, payload, 0, payload.Length);

            bool toServer = false;
            List<Connection> relays = new List<Connection>();
            lock (m_Lock)
            {
                for (int i = 0; i < count; ++i)
                {
                    HostID target = (HostID)BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 4 + 4 * i, 4));
                    if (target == HostID.HostID_Server)
                        toServer = true;
                    else
                        _CollectTargets(target, source.ID, relays);
                }
            }

            // Every send to another client is relayed through this server over the same TCP
            // connection. ProudNet itself lets peers in a P2P group exchange messages directly,
            // over UDP after hole punching, and uses the server as a relay only when that direct
            // path is unavailable.
            if (relays.Count > 0)
            {
                byte[] frame = _RmiFrame(source.ID, payload);
                foreach (Connection conn in relays.Distinct())
                    _SendFrame(conn, frame);
            }

            if (toServer)
            {
                ByteArray data = new ByteArray();
                data.data = payload;
                Message msg = new Message(data);
                lock (m_CallbackLock)
                {
                    Action<HostID, Message> handler = MessageReceived;
                    if (handler != null)
                        handler(source.ID, msg);
                }
            }
        }

        /// <summary>Under m_Lock: the connections of a client, or of a group's members, except one.</summary>
        private void _CollectTargets(HostID target, HostID except, List<Connection> into)
        {
            Host host;
            Group group;
            if (m_Hosts.TryGetValue(target, out host))
            {
                if (target != except && host.Conn != null)
                    into.Add(host.Conn);
            }
            else if (m_Groups.TryGetValue(target, out group))
            {
                foreach (HostID member in group.Members)
                {
                    if (member != except && m_Hosts.TryGetValue(member, out host) && host.Conn != null)
                        into.Add(host.Conn);
                }
            }
        }

        private void _Fire(Action<HostID> callback, HostID hostID)
        {
            lock (m_CallbackLock)
            {
                if (callback != null)
                    callback(hostID);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Frames

        private void _QueueToHost(List<KeyValuePair<Connection, byte[]>> sends, HostID hostID, byte[] frame)
        {
            Host host;
            if (m_Hosts.TryGetValue(hostID, out host) && host.Conn != null)
                sends.Add(new KeyValuePair<Connection, byte[]>(host.Conn, frame));
        }

        private void _SendAll(List<KeyValuePair<Connection, byte[]>> sends)
        {
            foreach (KeyValuePair<Connection, byte[]> send in sends)
                _SendFrame(send.Key, send.Value);
        }

        private bool _SendFrame(Connection conn, byte[] frame)
        {
            try
            {
                lock (conn.SendLock)
                    conn.Stream.Write(frame, 0, frame.Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void _Refuse(Connection conn, ErrorType errorType, string comment)
        {
            byte[] text = Encoding.UTF8.GetBytes(comment);
            byte[] body = new byte[4 + text.Length];
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 0, 4), (int)errorType);
            text.CopyTo(body, 4);
            _SendFrame(conn, _Frame(Wire.Refuse, body));
        }

        private static byte[] _WelcomeFrame(Host host)
        {
            byte[] body = new byte[4 + 16 + 4];
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 0, 4), (int)host.ID);
            Buffer.BlockCopy(host.SessionKey, 0, body, 4, 16);
            return _Frame(Wire.Welcome, body);
        }

        private static byte[] _RmiFrame(HostID source, byte[] payload)
        {
            byte[] body = new byte[4 + payload.Length];
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 0, 4), (int)source);
            Buffer.BlockCopy(payload, 0, body, 4, payload.Length);
            return _Frame(Wire.Rmi, body);
        }

        private static byte[] _JoinFrame(HostID member, Group group)
        {
            byte[] body = new byte[16 + group.CustomField.Length];
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 0, 4), (int)member);
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 4, 4), (int)group.ID);
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 8, 4), group.Members.Count);
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 12, 4), group.CustomField.Length);
            Buffer.BlockCopy(group.CustomField, 0, body, 16, group.CustomField.Length);
            return _Frame(Wire.P2PMemberJoin, body);
        }

        private static byte[] _LeaveFrame(HostID member, HostID groupID, int memberCount)
        {
            byte[] body = new byte[12];
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 0, 4), (int)member);
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 4, 4), (int)groupID);
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(body, 8, 4), memberCount);
            return _Frame(Wire.P2PMemberLeave, body);
        }

        private static byte[] _Frame(byte kind, byte[] body)
        {
            byte[] frame = new byte[5 + body.Length];
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(frame, 0, 4), 1 + body.Length);
            frame[4] = kind;
            Buffer.BlockCopy(body, 0, frame, 5, body.Length);
            return frame;
        }
    }
}
