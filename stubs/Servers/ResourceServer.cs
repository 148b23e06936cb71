// Stand-in for the game's resource server and its file host (the real servers are not available
// here): a small HTTP/1.1 server on 127.0.0.1 that answers GET /CheckClient.aspx/?MSG=... with the
// reply that CNetworkManager._ResponseCallback parses (both ways through the game's own CEncryptor),
// and serves files by path under /files/ from a data folder (asset list, localization file, tables).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using MiniGolfKing.Client;
using MiniGolfKing.Protocol;

namespace Servers
{
    public sealed class ResourceServer : IDisposable
    {
        private const string FilesRoot = "/files/";

        private TcpListener m_Listener;
        private volatile bool m_Running;

        /// <summary>Folder whose files the file host serves (by path relative to it).</summary>
        public string DataFolder { get; private set; }

        public int Port { get; private set; }

        /// <summary>http://127.0.0.1:PORT, the value for CNetworkManager.ResourceServerURL.</summary>
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>Base URL of the file host (BaseAssetURL in the reply).</summary>
        public string FileHostUrl { get { return Url + "/files"; } }

        // Settings read on every CheckClient, so a test may change them between requests.

        /// <summary>Non-empty: the reply names this market URL and the client forces an update. Its
        /// default is the variable RESOURCE_STANDIN_MARKET_URL.</summary>
        public string MarketURL = Environment.GetEnvironmentVariable("RESOURCE_STANDIN_MARKET_URL") ?? string.Empty;

        public EServerGroupType ServerGroupType = EServerGroupType.Dev;

        /// <summary>
        /// Resource version the reply names. Below 0 (the default) it is the client's own, so no
        /// table download is asked for.
        /// </summary>
        public int ResourceVersion = -1;

        /// <summary>
        /// Table file (.refs) under the data folder to name when ResourceVersion is above the
        /// client's; named as a full file-host URL.
        /// </summary>
        public string RefsFileName = string.Empty;

        /// <summary>
        /// Asset list (.av) under the data folder to name; null picks the highest-numbered *.av
        /// file there, if any.
        /// </summary>
        public string AvFileName = null;

        /// <summary>
        /// Localization file under the data folder to name; null picks the first Localization.*
        /// file there, if any.
        /// </summary>
        public string LocalFileName = null;

        /// <summary>The reply recommends (does not force) an update; its default is the variable
        /// RESOURCE_STANDIN_RECOMMEND_UPDATE being "1".</summary>
        public bool RecommendUpdate = Environment.GetEnvironmentVariable("RESOURCE_STANDIN_RECOMMEND_UPDATE") == "1";

        /// <summary>Non-zero: the reply carries this error code and nothing else.</summary>
        public EErrorCode ErrorCode = EErrorCode.Success;

        /// <summary>Game server address named in the reply.</summary>
        public string GameServerIP = "127.0.0.1";
        public int GameServerPort;

        /// <summary>Number of CheckClient requests answered (for tests).</summary>
        public int CheckClientCount;

        public ResourceServer(string dataFolder)
        {
            DataFolder = dataFolder;
        }

        public void Start(int port = 0)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            m_Running = true;

            Thread thread = new Thread(_AcceptLoop);
            thread.IsBackground = true;
            thread.Name = "ResourceServer " + Port;
            thread.Start();
        }

        public void Stop()
        {
            if (!m_Running)
                return;
            m_Running = false;
            m_Listener.Stop();
        }

        public void Dispose()
        {
            Stop();
        }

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

                ThreadPool.QueueUserWorkItem(_ => _Serve(client));
            }
        }

        private void _Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 10000;
                    NetworkStream stream = client.GetStream();
                    string method, target;
                    if (!_ReadRequest(stream, out method, out target))
                        return;

                    int status;
                    string contentType;
                    byte[] body = _Handle(method, target, out status, out contentType);
                    _WriteResponse(stream, status, contentType, body, method == "HEAD");
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[ResourceServer] " + e.Message);
                }
            }
        }

        /// <summary>Reads the request line and headers (a GET carries no body).</summary>
        private static bool _ReadRequest(NetworkStream stream, out string method, out string target)
        {
            method = null;
            target = null;
            List<byte> head = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                head.Add((byte)b);
                int n = head.Count;
                if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n')
                    break;
                if (n > 64 * 1024)
                    return false;
            }

            string text = Encoding.ASCII.GetString(head.ToArray());
            int end = text.IndexOf("\r\n", StringComparison.Ordinal);
            string[] parts = (end >= 0 ? text.Substring(0, end) : text).Split(' ');
            if (parts.Length < 2)
                return false;
            method = parts[0];
            target = parts[1];
            return true;
        }

        private static void _WriteResponse(NetworkStream stream, int status, string contentType, byte[] body, bool headOnly)
        {
            string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : status == 400 ? "Bad Request" : "Error";
            string header = "HTTP/1.1 " + status + " " + reason + "\r\n"
                + "Content-Type: " + contentType + "\r\n"
                + "Content-Length: " + body.Length + "\r\n"
                + "Connection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(header);
            stream.Write(headBytes, 0, headBytes.Length);
            if (!headOnly)
                stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        private byte[] _Handle(string method, string target, out int status, out string contentType)
        {
            status = 200;
            contentType = "text/plain; charset=utf-8";

            if (method != "GET" && method != "HEAD")
            {
                status = 400;
                return Encoding.UTF8.GetBytes("only GET");
            }

            string path = target;
            string query = string.Empty;
            int q = target.IndexOf('?');
            if (q >= 0)
            {
                path = target.Substring(0, q);
                query = target.Substring(q + 1);
            }

            if (path.TrimEnd('/').Equals("/CheckClient.aspx", StringComparison.OrdinalIgnoreCase))
                return Encoding.UTF8.GetBytes(_CheckClient(query, out status));

            if (path.StartsWith(FilesRoot, StringComparison.Ordinal))
            {
                string file = _ResolveFile(Uri.UnescapeDataString(path.Substring(FilesRoot.Length)));
                if (file == null)
                {
                    status = 404;
                    return Encoding.UTF8.GetBytes("no such file");
                }
                contentType = "application/octet-stream";
                return File.ReadAllBytes(file);
            }

            status = 404;
            return Encoding.UTF8.GetBytes("not found");
        }

        /// <summary>A file under the data folder, or null (also for paths that climb out of it).</summary>
        private string _ResolveFile(string relative)
        {
            if (string.IsNullOrEmpty(DataFolder) || string.IsNullOrEmpty(relative))
                return null;

            string root = Path.GetFullPath(DataFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(root, relative.Replace('/', Path.DirectorySeparatorChar)));
            if (!full.StartsWith(root, StringComparison.Ordinal) || !File.Exists(full))
                return null;
            return full;
        }

        /// <summary>
        /// Decrypts MSG (the client's JSON: BuildVersion, StoreType, ResourceVersion) and builds the
        /// key$value reply, encrypted. The query value is taken as it came: the client does not
        /// URL-encode it, and Decrypt turns spaces back into '+'.
        /// </summary>
        private string _CheckClient(string query, out int status)
        {
            status = 200;
            Interlocked.Increment(ref CheckClientCount);

            string msg = null;
            foreach (string pair in query.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && pair.Substring(0, eq) == "MSG")
                    msg = pair.Substring(eq + 1);
            }

            string buildVersion;
            string storeType;
            int clientResVersion;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(CEncryptor.Decrypt(msg)))
                {
                    JsonElement root = doc.RootElement;
                    buildVersion = root.GetProperty("BuildVersion").GetString();
                    storeType = root.GetProperty("StoreType").GetString();
                    clientResVersion = int.Parse(root.GetProperty("ResourceVersion").GetString());
                }
                Enum.Parse(typeof(EStoreType), storeType);
            }
            catch (Exception e)
            {
                Console.WriteLine("[ResourceServer] bad CheckClient request: " + e.Message);
                return CEncryptor.Encrypt("ErrorCode$" + (int)EErrorCode.Invalid);
            }

            Console.WriteLine("[ResourceServer] CheckClient build " + buildVersion + ", store " + storeType + ", resource version " + clientResVersion);

            if (ErrorCode != EErrorCode.Success)
                return CEncryptor.Encrypt("ErrorCode$" + (int)ErrorCode);

            int resVersion = ResourceVersion >= 0 ? ResourceVersion : clientResVersion;
            string refsUrl = (resVersion > clientResVersion && !string.IsNullOrEmpty(RefsFileName)) ? _FileUrl(RefsFileName) : string.Empty;

            List<string> fields = new List<string>();
            fields.Add("ErrorCode$" + (int)EErrorCode.Success);
            fields.Add("ServerGroupType$" + ServerGroupType);
            fields.Add("ResourceVersion$" + resVersion);
            fields.Add("RefsFileName$" + refsUrl);
            fields.Add("ServerIP$" + GameServerIP);
            fields.Add("ServerPort$" + GameServerPort);
            fields.Add("BaseAssetURL$" + FileHostUrl);
            fields.Add("AvFileName$" + _FileUrl(AvFileName ?? _FindAssetList()));
            fields.Add("LocalFileName$" + _FileUrl(LocalFileName ?? _FindLocalization()));
            fields.Add("MarketURL$" + (MarketURL ?? string.Empty));
            fields.Add("RecommendUpdate$" + (RecommendUpdate ? "True" : "False"));

            foreach (string field in fields)
            {
                // A ',' or a second '$' inside a value would make the client reject the whole reply.
                if (field.Count(c => c == '$') != 1 || field.Contains(','))
                    throw new InvalidOperationException("reply field cannot carry ',' or '$': " + field);
            }
            return CEncryptor.Encrypt(string.Join(",", fields));
        }

        /// <summary>The file host URL of a data-folder file, or "" for none.</summary>
        private string _FileUrl(string relative)
        {
            if (string.IsNullOrEmpty(relative))
                return string.Empty;
            return FileHostUrl + "/" + relative.Replace('\\', '/');
        }

        private string _FindAssetList()
        {
            if (string.IsNullOrEmpty(DataFolder) || !Directory.Exists(DataFolder))
                return string.Empty;

            string best = string.Empty;
            int bestVersion = int.MinValue;
            foreach (string file in Directory.GetFiles(DataFolder, "*.av"))
            {
                int version;
                if (int.TryParse(Path.GetFileNameWithoutExtension(file), out version) && version > bestVersion)
                {
                    bestVersion = version;
                    best = Path.GetFileName(file);
                }
            }
            return best;
        }

        private string _FindLocalization()
        {
            if (string.IsNullOrEmpty(DataFolder) || !Directory.Exists(DataFolder))
                return string.Empty;

            string file = Directory.GetFiles(DataFolder, "Localization.*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            return file == null ? string.Empty : Path.GetFileName(file);
        }
    }
}
