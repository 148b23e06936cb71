// Stand-in for the game's push server (the real one is not available here): an HTTP server on
// 127.0.0.1 that answers the registration page GCMManager posts to (form fields "data", the JSON
// registration through the game's own TS_APIEncryptor, and "secretKey") with the encrypted JSON
// result (0: registered, 1: no push id or unreadable data), and keeps the registrations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Servers
{
    public sealed class PushServer : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();

        public int Port { get; private set; }

        /// <summary>The registration page, the value for GCMManager.PushServerURL.</summary>
        public string Url { get { return "http://127.0.0.1:" + Port + "/pushReg.aspx"; } }

        /// <summary>The registrations received, by the guid (player) they name: the JSON fields sent.</summary>
        public readonly Dictionary<string, Dictionary<string, JsonElement>> Registrations = new Dictionary<string, Dictionary<string, JsonElement>>();

        public void Start(int port)
        {
            Port = port;
            m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_Listener.Start();
            Thread thread = new Thread(_Serve);
            thread.IsBackground = true;
            thread.Name = "PushServer " + port;
            thread.Start();
        }

        public void Dispose()
        {
            if (m_Listener.IsListening)
                m_Listener.Stop();
            m_Listener.Close();
        }

        private void _Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string reply = BraveRix.TS_APIEncryptor.Encrypt("{\"result\":" + _Register(context.Request) + "}");
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>0 when the form's data holds a guid and a push id, which are kept; else 1.</summary>
        private int _Register(HttpListenerRequest request)
        {
            string form = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            foreach (string pair in form.Split('&'))
            {
                if (!pair.StartsWith("data=", StringComparison.Ordinal))
                    continue;
                try
                {
                    Dictionary<string, JsonElement> fields = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(BraveRix.TS_APIEncryptor.Decrypt(WebUtility.UrlDecode(pair.Substring(5))));
                    JsonElement guid, pushId;
                    if (!fields.TryGetValue("guid", out guid) || !fields.TryGetValue("pushId", out pushId) || string.IsNullOrEmpty(pushId.GetString()))
                        return 1;
                    lock (Registrations)
                        Registrations[guid.GetString()] = fields;
                    Console.WriteLine("[PushServer] player " + guid.GetString() + " registered push id " + pushId.GetString());
                    return 0;
                }
                catch (Exception e)
                {
                    Console.WriteLine("[PushServer] unreadable registration: " + e.Message);
                }
            }
            return 1;
        }
    }
}
