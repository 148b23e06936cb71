/*
 * Downloads and caches 128x128 profile pictures by user id, one request at a time. GetPhoto
 * answers at once from m_dicData when a texture is cached. Otherwise it queues the id in
 * m_listToLoad and stores the callback under that id in m_dicCallback. DownloadPhoto takes the
 * head of the queue as m_activatedID and requests it through WWWManager. OnCallbackDownload then
 * caches the texture, runs the waiting callbacks and starts the next queued id. ClearAll drops the
 * queue, the callbacks and the cached textures, and stops the active request.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhotoManager : Singleton<PhotoManager> {

    List<string> m_listToLoad = new List<string>();
    Dictionary<string, List<System.Action<Texture2D>>> m_dicCallback = new Dictionary<string, List<System.Action<Texture2D>>>();
    Dictionary<string, Texture2D> m_dicData = new Dictionary<string, Texture2D>();
    string m_activatedID;
    int m_nTryCount;
    /// <summary>
    /// ClearAll rebuilds this URL for the active id to derive the WWWManager key it must stop.
    /// </summary>
    string GetFacebookPhotoUrl(string id) {
        string url = string.Format("http://graph.facebook.com/v2.7/{0}/picture?g&width=128&height=128", id);
        return url;
    }
    const int TRY_MAX_COUNT = 0;
	public void Initialize () {
        m_activatedID = string.Empty;
	}

    public void ClearAll() {
        m_listToLoad.Clear();

        Dictionary<string, List<System.Action<Texture2D>>>.Enumerator it = m_dicCallback.GetEnumerator();
        while (it.MoveNext()) {
            it.Current.Value.Clear();
        }
        m_dicCallback.Clear();

        Dictionary<string, Texture2D>.Enumerator itData = m_dicData.GetEnumerator();
        while (itData.MoveNext()) {
            // Cached textures are destroyed explicitly, since clearing the dictionary alone does
            // not free them.
            Object.Destroy(itData.Current.Value);
        }
        m_dicData.Clear();

        if (string.IsNullOrEmpty(m_activatedID) == false) {
            string url = GetFacebookPhotoUrl(m_activatedID);
            string key = WWWManager.MakePrivateKey(url);
            WWWManager.Instance.StopWWW(key);

            m_activatedID = string.Empty;
        }
    }

    /// <summary>
    /// Withdraws one callback for an id that is still queued; when none remain, the id leaves the
    /// queue too. The id being downloaded is no longer in m_listToLoad, so its callbacks are kept.
    /// </summary>
    public void Clear(string fb_id, System.Action<Texture2D> callback) {
        if (string.IsNullOrEmpty(fb_id))
            return;

        if (m_listToLoad.Contains(fb_id) == false)
            return;

        if (m_dicCallback.ContainsKey(fb_id) == false)
            return;

        m_dicCallback[fb_id].Remove(callback);
        if (m_dicCallback[fb_id].Count == 0) {
            m_dicCallback.Remove(fb_id);
            m_listToLoad.Remove(fb_id);
        }
    }

    /// <summary>
    /// Returns true when a cached texture was handed to the callback synchronously, and false when
    /// the request was queued. The same callback added twice is called twice.
    /// </summary>
    public bool GetPhoto(string fb_id, System.Action<Texture2D> callback) {
        if (string.IsNullOrEmpty(fb_id))
            return false;

        if (m_dicData.ContainsKey(fb_id)) {
            Utility.SafeInvoke<Texture2D>(callback, m_dicData[fb_id]);
            return true;
        }

        if (m_listToLoad.Contains(fb_id) == false)
            m_listToLoad.Add(fb_id);

        if (m_dicCallback.ContainsKey(fb_id) == false)
            m_dicCallback.Add(fb_id, new List<System.Action<Texture2D>>());

        m_dicCallback[fb_id].Add(callback);

        DownloadPhoto();

        return false;
    }

    void DownloadPhoto() {
        // 다운로드 요청중이면 패스
        if (false == string.IsNullOrEmpty(m_activatedID))
            return;

        // 다운로드 데이터가 있다면 다운로드 해야함..
        if (m_listToLoad.Count > 0) {
            // The id leaves the queue as its request starts. A GetPhoto for the same id before
            // completion queues it again.
            m_activatedID = m_listToLoad[0];
            m_listToLoad.RemoveAt(0);
            m_nTryCount = 0;

            string url = GetFacebookPhotoUrl(m_activatedID);

            WWWManager.Instance.LoadWWWAsync(url, OnCallbackDownload);
        }
       
    }

    void OnCallbackDownload(WWWManager.WWWObject data) {
        if (WWWManager.IsSuccessWWWObject(data)) {
            if (false == string.IsNullOrEmpty(m_activatedID)) {
                // Any earlier texture for the id is removed first, because Add throws on a
                // duplicate key.
                if (m_dicData.ContainsKey(m_activatedID))
                    m_dicData.Remove(m_activatedID);

                Texture2D texture = data.www.texture;
                m_dicData.Add(m_activatedID, texture);

                if (m_dicCallback.ContainsKey(m_activatedID)) {
                    List<System.Action<Texture2D>> listCallback = m_dicCallback[m_activatedID];

                    int nCount = listCallback.Count;
                    for (int i = 0; i < nCount; ++i) {
                        Utility.SafeInvoke<Texture2D>(listCallback[i], texture);
                    }
                    listCallback.Clear();
                    m_dicCallback.Remove(m_activatedID);
                }
            }

            m_activatedID = string.Empty;
            DownloadPhoto();
        }
        else {
            // On failure the id's callbacks stay in m_dicCallback uncalled, and the queue moves on
            // to the next id.
            m_activatedID = string.Empty;
            DownloadPhoto();
        }
    }
}
