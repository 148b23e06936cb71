// Stand-in for UnityEngine.WWW and WWWForm (Unity engine, not available here): a real download
// (HTTP with HttpClient, or a file:// URL) that runs in the background and is polled: isDone, then
// error (null on success), bytes, text, texture. Yielding a WWW waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests here fail with the error "Request timeout" after 30 seconds. Unity's WWW sets
        /// no such limit.
        /// </summary>
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private volatile bool m_done;
        private string m_error;
        private byte[] m_bytes = new byte[0];
        private Texture2D m_texture;

        public WWW(string url)
        {
            Start(url, null);
        }

        public WWW(string url, WWWForm form)
        {
            Start(url, form);
        }

        public bool isDone { get { return m_done; } }
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
        public string text { get { return m_done ? ImageDecoder.Utf8(m_bytes) : ""; } }

        public Texture2D texture
        {
            get
            {
                if (m_texture == null && m_done)
                    m_texture = ImageDecoder.Load(m_bytes);
                return m_texture;
            }
        }

        public override bool keepWaiting { get { return !m_done; } }

        /// <summary>
        /// Dispose does nothing here, so the download keeps running. Unity's Dispose stops the
        /// request and frees it.
        /// </summary>
        public void Dispose()
        {
        }

        private void Start(string url, WWWForm form)
        {
            Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    {
                        m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                    }
                    else
                    {
                        HttpResponseMessage response = form == null
                            ? await s_client.GetAsync(url)
                            : await s_client.PostAsync(url, new FormUrlEncodedContent(form.m_fields));
                        m_bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                            m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    m_error = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message;
                    m_bytes = new byte[0];
                }
                m_done = true;
            });
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}
