/*
 * Builds a queue of version files, the resource reference file and the asset list, and fetches
 * them one at a time through WWWManager. LoadResourceData reads the client's current versions,
 * queues each entry whose version is newer than the stored one, and starts the chain. Each
 * completion callback writes the file to the temporary cache, updates ClientVersion and starts the
 * next entry. The chain stops at the first failure or when the queue empties, and the end callback
 * receives the success flag. A file already in the cache is read through a file URL instead of the
 * remote one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class VersionManager : Singleton<VersionManager>
{
    public enum VersionType
    {
        None,

        Resource,
        Asset,
    }

    /// <summary>
    /// Per-kind version state: attached names the bundled file in streaming assets, and
    /// downfileversion is the version already downloaded; Init sets both to -1.
    /// </summary>
    class VersionData
    {
        public int attached;
        public int downfileversion;

        public string target;
        public string extension;

        public VersionData()
        {

        }

        public string GetAttachedFileName()
        {
            return string.Format("{0}{1}", attached, extension);
        }

        public void Init(string ext)
        {
            extension = ext;
            target = string.Empty;
            attached = -1;
            downfileversion = -1;
        }
    }


    /// <summary>
    /// One queued fetch; target_version -1 marks the bundled asset list, which is loaded but never
    /// written to the cache.
    /// </summary>
    class DownloadData
    {
        public VersionType type;

        public int target_version;
        public string target_name;
        public string target_url;

        public DownloadData()
        {

        }
    }

    /// <summary>
    /// Entry being fetched right now; while it is non-null, SetNextDownload starts nothing.
    /// </summary>
    DownloadData m_activatedDownload;

    VersionData m_RefsData = new VersionData();
    VersionData m_AssetData = new VersionData();

    Action<bool> m_eventEnd;

    WWWManager.CallbackProgress m_OnCallbackProgress;

    List<DownloadData> m_listDownload = new List<DownloadData>();
    string m_RootURL = string.Empty;
    
    void LoadVersion()
    {
        m_AssetData.Init(AssetVersionManager.FILE_EXTENTION);
        m_RefsData.Init(AssetVersionManager.REFSFILE_EXTENTION);

        // Only asset entries queue an attached file, so this fixed value does not change the
        // queue.
        m_RefsData.attached = 4;
        m_RefsData.downfileversion = ClientVersion.ResVersion;

        m_AssetData.attached = ClientVersion.AttachABVersion;
        m_AssetData.downfileversion = ClientVersion.ABVersion;
    }

    public void Clear()
    {
        m_listDownload.Clear();
        m_activatedDownload = null;
    }

    public string GetAssetURL(int version)
    {
        // Root R and version 12 give "R/12".
        return string.Format(@"{0}/{1}", m_RootURL, version.ToString());
    }
    /// <summary>
    /// Entries are appended to the existing queue, so leftovers from an earlier run are fetched too
    /// unless Clear was called first.
    /// </summary>
    public void LoadResourceData(int resVersion, string rootURL, string fileURL, string avURL, Action<bool> eventEnd, WWWManager.CallbackProgress onCallbackProgress = null)
    {
        LoadVersion();

        m_OnCallbackProgress = onCallbackProgress;

        // set.
        m_RootURL = rootURL;
        m_eventEnd = eventEnd;

        // The resource file is considered only when a URL is given; its version comes from
        // resVersion, not from the file name.
        if (!string.IsNullOrEmpty(fileURL))
        {
            CheckDownloadData(VersionType.Resource, fileURL, m_RefsData, resVersion);
        }

        CheckDownloadData(VersionType.Asset, avURL, m_AssetData);

        // next.
        SetNextDownload(true);
    }

    void CheckDownloadData(VersionType type, string url, VersionData data, int version = -1)
    {
        // For the asset list the version is parsed from the file name, e.g. a URL ending in
        // 57.bytes gives version 57; a non-numeric name makes TryParse set 0, which is never
        // newer.
        var fileName = (!string.IsNullOrEmpty(url)) ? Path.GetFileNameWithoutExtension(url) : string.Empty;

        if (version < 0)
        {
            int.TryParse(fileName, out version);
        }

        // The bundled asset list is queued first, so it loads before any newer downloaded list.
        if (type == VersionType.Asset && data.attached >= 0)
        {
            AddDownloadList(type, string.Format("{0}{1}", AssetManager.GetStreamingAssetResourceFolder(), data.GetAttachedFileName()), -1);
        }

        // Only a strictly newer version is queued; an equal or older one, or an empty URL, adds
        // nothing.
        if (!string.IsNullOrEmpty(url)
          && (version > data.downfileversion))
        {
            AddDownloadList(type, url, fileName, data.extension, version);
        }
    }

    /// <summary>
    /// Used for the bundled entry, whose name is its version as text, e.g. "-1".
    /// </summary>
    void AddDownloadList(VersionType type, string url, int version)
    {
        var newWork = new DownloadData();

        newWork.type = type;
        newWork.target_version = version;
        newWork.target_name = version.ToString();

        newWork.target_url = url;

        m_listDownload.Add(newWork);
    }

    void AddDownloadList(VersionType type, string url, string target_name, string ext, int version)
    {
        var newWork = new DownloadData();

        newWork.type = type;
        newWork.target_name = target_name;
        newWork.target_version = version;
        // A cached copy lives at the cache path plus name and extension; when present it is read
        // locally instead of downloaded.
        var versionFile = string.Format(@"{0}{1}{2}", GetVersionFilePath(), newWork.target_name, ext);
        if (!File.Exists(versionFile))
        {
            newWork.target_url = url;
        }
        else
        {
            newWork.target_url = string.Format("file://{0}", versionFile);
        }

        if (string.IsNullOrEmpty(newWork.target_url))
            return;

        m_listDownload.Add(newWork);
    }

    /// <summary>
    /// Pops the head of the queue and starts its fetch, or, on failure or an empty queue, reports
    /// the result to the end callback.
    /// </summary>
    void SetNextDownload(bool is_success)
    {
        // Callers must clear m_activatedDownload before calling, or the call does nothing and the
        // chain stalls.
        if (m_activatedDownload != null)
        {
            // 각 다운로드 처리시 Set이 호출되는 경우에만 체크한다!
            return;
        }

        if (is_success && m_listDownload.Count > 0)
        {
            m_activatedDownload = m_listDownload[0];
            m_listDownload.RemoveAt(0);

            WWWManager.Instance.LoadWWWAsync(m_activatedDownload.target_url, OnCallbackDownloadAndLoad, m_OnCallbackProgress);
        }
        else
        {
            if (m_eventEnd != null)
            {
                m_eventEnd.SafeInvoke(is_success);
            }
        }
    }

    /// <summary>
    /// Handles one finished fetch and always clears the active entry before chaining, so the next
    /// SetNextDownload call can proceed.
    /// </summary>
    void OnCallbackDownloadAndLoad(WWWManager.WWWObject data)
    {
        if (WWWManager.IsSuccessWWWObject(data))
        {
            switch (m_activatedDownload.type)
            {
                case VersionType.Asset:
                    {
                        // remove attached file.
                        var isRemoveAttachFile = true;
                        // Entries above version 0 are saved and recorded in ClientVersion; the
                        // bundled -1 entry is only loaded, with the flag left true.
                        if (m_activatedDownload.target_version > 0)
                        {
                            var isSuccess = WriteData(data, m_activatedDownload.target_name, AssetVersionManager.FILE_EXTENTION);
                            if (!isSuccess)
                            {
                                // A failed write abandons the rest of the queue and reports false.
                                m_activatedDownload = null;
                                SetNextDownload(false);
                                return;
                            }

                            ClientVersion.ABVersion = m_activatedDownload.target_version;
                            isRemoveAttachFile = false;
                        }

                        AssetManager.Instance.LoadAssetList(isRemoveAttachFile, data.www.bytes);
                    }
                    break;

                case VersionType.Resource:
                    {
                        // Resource data is only saved and recorded here; nothing is loaded from
                        // it.
                        if (m_activatedDownload.target_version > 0)
                        {
                            var isSuccess = WriteData(data, m_activatedDownload.target_name, AssetVersionManager.REFSFILE_EXTENTION);
                            if (!isSuccess)
                            {
                                m_activatedDownload = null;
                                SetNextDownload(false);
                                return;
                            }

                            ClientVersion.ResVersion = m_activatedDownload.target_version;
                            ClientVersion.ResFileName = m_activatedDownload.target_name;
                        }
                    }
                    break;
            }

            m_activatedDownload = null;
            SetNextDownload(true);
        }
        else
        {
            m_activatedDownload = null;
            SetNextDownload(false);
        }
    }

    /// <summary>
    /// Returns true without writing when the file already exists, so a copy loaded from the cache
    /// is not rewritten; returns false on missing bytes or any write exception.
    /// </summary>
    bool WriteData(WWWManager.WWWObject data, string target_file_name, string extention)
    {
        if (data == null || data.www == null || data.www.bytes == null)
        {
            return false;
        }

        var fileName = string.Format("{0}{1}", target_file_name, extention);
        var fullPath = string.Format("{0}{1}", GetVersionFilePath(), fileName);

        // write ex. 이미 파일이 존재시 쓰지 않도록 체크.
        var isSkipWrite = File.Exists(fullPath);
        if (!isSkipWrite)
        {
            try
            {
                using (var fileStream = new FileStream(fullPath, FileMode.Create))
                {
                    var bytes = data.www.bytes;
                    fileStream.Write(bytes, 0, bytes.Length);
                }
            }
            catch(Exception)
            {
                return false;
            }
        }
        return true;
    }

    public string GetVersionFilePath()
    {
        // Ends with the separator so file names can be appended directly.
        return string.Format("{0}{1}", Application.temporaryCachePath, Path.DirectorySeparatorChar);
    }
}
