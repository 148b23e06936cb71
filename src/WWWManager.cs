using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Runs WWW downloads in coroutines, at most MAX_RUNNING at a time; further requests wait in a
/// queue in the order they came. Requests for the same URL share one download, and every caller's
/// callbacks run when it ends. Completion is reported once, whether the download worked or not;
/// IsSuccessWWWObject tells the two apart.
/// </summary>
public class WWWManager : MonoSingleton<WWWManager>
{
    public delegate void CallbackLoadComplete(WWWObject data);
    public delegate void CallbackProgress(float progress);

    /// <summary>
    /// What a finished download hands to its callbacks.
    /// </summary>
    public class WWWObject
    {
        public string   url = string.Empty;
        public string   key = string.Empty;
        public WWW      www = null;

        /// <summary>
        /// The downloaded image, or null when there is no finished download.
        /// </summary>
        public Texture2D Texture
        {
            get
            {
                if (www == null)
                {
                    return null;
                }
                return www.texture;
            }
        }
    }

    /// <summary>
    /// One download and everyone waiting on it.
    /// </summary>
    class Request
    {
        public string                   key;
        public string                   url;
        public CallbackLoadComplete     onComplete;
        public CallbackProgress         onProgress;
        public IEnumerator              routine;
        public bool                     isStopped;
    }

    const int MAX_RUNNING = 4;

    List<Request>               m_listWaiting = new List<Request>();
    Dictionary<string, Request> m_dicRunning = new Dictionary<string, Request>();

    protected override void OnAwake()
    {
        // Downloads outlive scene changes.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The key that identifies a download of this URL, e.g. for StopWWW: the MD5 of the URL in hex.
    /// </summary>
    public static string MakePrivateKey(string url)
    {
        if (url == null)
        {
            url = string.Empty;
        }

        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(url));
            StringBuilder builder = new StringBuilder(hash.Length * 2);
            for (int i = 0; i < hash.Length; ++i)
            {
                builder.Append(hash[i].ToString("x2"));
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// True when the download ended without an error and gave data.
    /// </summary>
    public static bool IsSuccessWWWObject(WWWObject data)
    {
        if (data == null || data.www == null)
        {
            return false;
        }

        if (!data.www.isDone || !string.IsNullOrEmpty(data.www.error))
        {
            return false;
        }

        return data.www.bytes != null;
    }

    /// <summary>
    /// Queues a download of url and returns its key. An empty url completes at once as a failure.
    /// </summary>
    public string LoadWWWAsync(string url, CallbackLoadComplete onComplete, CallbackProgress onProgress = null)
    {
        string key = MakePrivateKey(url);

        if (string.IsNullOrEmpty(url))
        {
            if (onComplete != null)
            {
                onComplete(new WWWObject() { url = string.Empty, key = key });
            }
            return key;
        }

        // The same URL already in flight or waiting: join it.
        Request request = FindRequest(key);
        if (request != null)
        {
            request.onComplete += onComplete;
            request.onProgress += onProgress;
            return key;
        }

        request = new Request();
        request.key = key;
        request.url = url;
        request.onComplete = onComplete;
        request.onProgress = onProgress;

        m_listWaiting.Add(request);
        StartWaiting();

        return key;
    }

    /// <summary>
    /// Drops the download with this key, waiting or running. Its callbacks are not called.
    /// </summary>
    public void StopWWW(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        for (int i = m_listWaiting.Count - 1; i >= 0; --i)
        {
            if (m_listWaiting[i].key == key)
            {
                m_listWaiting.RemoveAt(i);
            }
        }

        Request running;
        if (m_dicRunning.TryGetValue(key, out running))
        {
            running.isStopped = true;
            if (running.routine != null)
            {
                StopCoroutine(running.routine);
            }
            m_dicRunning.Remove(key);
            StartWaiting();
        }
    }

    Request FindRequest(string key)
    {
        Request running;
        if (m_dicRunning.TryGetValue(key, out running))
        {
            return running;
        }

        for (int i = 0; i < m_listWaiting.Count; ++i)
        {
            if (m_listWaiting[i].key == key)
            {
                return m_listWaiting[i];
            }
        }
        return null;
    }

    void StartWaiting()
    {
        while (m_dicRunning.Count < MAX_RUNNING && m_listWaiting.Count > 0)
        {
            Request request = m_listWaiting[0];
            m_listWaiting.RemoveAt(0);

            m_dicRunning.Add(request.key, request);
            request.routine = Download(request);
            StartCoroutine(request.routine);
        }
    }

    IEnumerator Download(Request request)
    {
        if (request.onProgress != null)
        {
            request.onProgress(0.0f);
        }

        WWW www = new WWW(request.url);

        while (!www.isDone)
        {
            yield return null;
        }

        if (request.isStopped)
        {
            yield break;
        }

        m_dicRunning.Remove(request.key);

        if (string.IsNullOrEmpty(www.error) && request.onProgress != null)
        {
            request.onProgress(1.0f);
        }

        WWWObject data = new WWWObject();
        data.url = request.url;
        data.key = request.key;
        data.www = www;

        // The next downloads start before the callbacks, which may queue more.
        StartWaiting();

        if (request.onComplete != null)
        {
            request.onComplete(data);
        }
    }
}
