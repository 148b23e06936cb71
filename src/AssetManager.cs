using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MiniGolfKing.Protocol;
using ReferenceTable;

/// <summary>
/// Asset bundles of the game: the asset list (.av lines "version,filename,revision[,count]") names
/// the bundles on the file host; a bundle is downloaded through WWWManager from
/// "{base asset URL}/{version}/{filename}" and cached under Application.temporaryCachePath.
/// A bundle here is a text file whose lines name the Resources paths of its objects, either
/// "assetName,ResourcesPath" or just "ResourcesPath" (the asset is then named by the path's last
/// part); a scene bundle lists the root objects of its scene.
/// Names are asked as "bundle#asset" or "name" (bundle and asset the same); bundle names are
/// matched in lower case. An object whose bundle is not in the asset list, or that its bundle does
/// not name, comes from Resources at "AssetBundles/{bundle}/{asset}".
/// </summary>
public class AssetManager : MonoSingleton<AssetManager>
{
    /// <summary>
    /// Save flags: a bundle asked with the global flag stays loaded; one asked only for a round is
    /// dropped by ClearIngameAssets.
    /// </summary>
    public const int SAVE_FLAG_GLOBAL = 1;
    public const int SAVE_FLAG_INGAME = 2;

    const string CACHE_FOLDER = "AssetBundles";
    const string RESOURCES_FOLDER = "AssetBundles";
    const string PRESET_SUFFIX = "preset";

    /// <summary>
    /// A bundle whose content is read: asset name (lower case) to Resources path.
    /// </summary>
    class LoadedBundle
    {
        public AssetbundleData info = new AssetbundleData();
        public Dictionary<string, string> assets = new Dictionary<string, string>();
        public List<string> paths = new List<string>();
    }

    /// <summary>
    /// A caller waiting for a bundle. CancelReserve takes its callback out.
    /// </summary>
    class Reserve
    {
        public string name;
        public Delegate callback;
        public System.Action<string, float> progress;
    }

    bool m_isInitialized = false;

    Dictionary<string, AssetVersionData> m_dicAssetList = new Dictionary<string, AssetVersionData>();
    Dictionary<string, LoadedBundle> m_dicLoaded = new Dictionary<string, LoadedBundle>();

    List<DownloadData> m_listDownload = new List<DownloadData>();
    DownloadData m_activeDownload = null;
    Dictionary<string, System.Action<bool>> m_dicDownloadDone = new Dictionary<string, System.Action<bool>>();

    List<Reserve> m_listReserve = new List<Reserve>();

    protected override void OnAwake()
    {
        DontDestroyOnLoad(gameObject);
    }

    #region Paths
    /// <summary>
    /// URL of the folder that holds files shipped beside the game (the bundled asset list), ending
    /// with a separator.
    /// </summary>
    public static string GetStreamingAssetResourceFolder()
    {
        string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets");
        return string.Format("file://{0}/", folder.Replace('\\', '/'));
    }

    static string GetCacheFolder()
    {
        return Path.Combine(Application.temporaryCachePath, CACHE_FOLDER);
    }

    static string GetCacheFile(string key, AssetVersionData data)
    {
        return Path.Combine(GetCacheFolder(), string.Format("{0}_{1}_{2}{3}", key, data.version, data.revision, AssetVersionManager.ASEETBUNDLEFILE_EXTENTION));
    }

    static string GetDownloadURL(AssetVersionData data)
    {
        return string.Format("{0}/{1}", Singleton<VersionManager>.Instance.GetAssetURL(data.version), data.filename);
    }

    /// <summary>
    /// "Bundle#Asset" gives bundle "Bundle" and asset "Asset"; a name without '#' is both.
    /// </summary>
    static void SplitName(string name, out string bundle, out string asset)
    {
        if (name == null)
        {
            name = string.Empty;
        }

        int index = name.IndexOf('#');
        if (index < 0)
        {
            bundle = name;
            asset = name;
        }
        else
        {
            bundle = name.Substring(0, index);
            asset = name.Substring(index + 1);
        }
    }

    static string GetBundleKey(string name)
    {
        string bundle;
        string asset;
        SplitName(name, out bundle, out asset);
        return bundle.ToLowerInvariant();
    }
    #endregion

    #region Asset list
    /// <summary>
    /// Makes the cache folder and reads the asset list cached by an earlier run.
    /// </summary>
    public void Initialize()
    {
        if (m_isInitialized)
        {
            return;
        }
        m_isInitialized = true;

        try
        {
            Directory.CreateDirectory(GetCacheFolder());
        }
        catch (Exception)
        {
        }

        if (ClientVersion.ABVersion > 0)
        {
            string avFile = string.Format("{0}{1}{2}", Singleton<VersionManager>.Instance.GetVersionFilePath(), ClientVersion.ABVersion, AssetVersionManager.FILE_EXTENTION);
            if (File.Exists(avFile))
            {
                LoadAssetList(false, File.ReadAllBytes(avFile));
            }
        }
    }

    /// <summary>
    /// Adds an asset list; for a bundle named twice the higher version (then revision) wins.
    /// is_remove_attach_file is true for a list that is not kept (the bundled one, or one without
    /// a version); false for a versioned list kept in the cache, and then the cached bundle files
    /// that it makes stale are deleted.
    /// </summary>
    public void LoadAssetList(bool is_remove_attach_file, byte[] data)
    {
        Dictionary<string, AssetVersionData> table = null;
        try
        {
            table = AssetVersionManager.Load(data);
        }
        catch (Exception)
        {
            table = null;
        }

        if (table == null)
        {
            return;
        }

        foreach (KeyValuePair<string, AssetVersionData> pair in table)
        {
            string key = pair.Key.ToLowerInvariant();
            AssetVersionData entry = pair.Value;

            AssetVersionData old;
            if (m_dicAssetList.TryGetValue(key, out old))
            {
                if (old.version > entry.version || (old.version == entry.version && old.revision > entry.revision))
                {
                    continue;
                }
            }
            m_dicAssetList[key] = entry;

            // A bundle read from an older version is read again when next asked for.
            LoadedBundle loaded;
            if (m_dicLoaded.TryGetValue(key, out loaded))
            {
                if (loaded.info.version != entry.version)
                {
                    m_dicLoaded.Remove(key);
                }
            }

            if (!is_remove_attach_file)
            {
                DeleteStaleCache(key, entry);
            }
        }
    }

    void DeleteStaleCache(string key, AssetVersionData entry)
    {
        string folder = GetCacheFolder();
        if (!Directory.Exists(folder))
        {
            return;
        }

        string current = Path.GetFileName(GetCacheFile(key, entry));
        try
        {
            string[] files = Directory.GetFiles(folder, key + "_*" + AssetVersionManager.ASEETBUNDLEFILE_EXTENTION);
            for (int i = 0; i < files.Length; ++i)
            {
                string fileName = Path.GetFileName(files[i]);
                // "key_version_revision.ab": only files of exactly this key.
                string rest = fileName.Substring(key.Length + 1);
                if (rest.Split('_').Length != 2)
                {
                    continue;
                }
                if (fileName != current)
                {
                    File.Delete(files[i]);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// True when the named bundle needs no download: it is not in the asset list (its objects come
    /// from Resources), or it is read or cached at its listed version.
    /// </summary>
    public bool IsPreCached(string name)
    {
        string key = GetBundleKey(name);

        AssetVersionData entry;
        if (!m_dicAssetList.TryGetValue(key, out entry))
        {
            return true;
        }

        LoadedBundle loaded;
        if (m_dicLoaded.TryGetValue(key, out loaded) && loaded.info.version == entry.version)
        {
            return true;
        }

        return File.Exists(GetCacheFile(key, entry));
    }

    /// <summary>
    /// A map needs its scene bundle and its preset bundle ("{map}preset").
    /// </summary>
    public bool IsPreCachedMap(string map_asset_id)
    {
        if (string.IsNullOrEmpty(map_asset_id))
        {
            return false;
        }

        string key = GetBundleKey(map_asset_id);
        return IsPreCached(key) && IsPreCached(key + PRESET_SUFFIX);
    }

    /// <summary>
    /// Bundles of the asset list that maps share (all but the maps' scene and preset bundles) and
    /// that still need a download.
    /// </summary>
    public List<string> IsPreCacheStageObject()
    {
        List<string> list = new List<string>();
        HashSet<string> mapKeys = GetMapBundleKeys();

        foreach (string key in m_dicAssetList.Keys)
        {
            if (mapKeys.Contains(key))
            {
                continue;
            }
            if (!IsPreCached(key))
            {
                list.Add(key);
            }
        }
        return list;
    }

    HashSet<string> GetMapBundleKeys()
    {
        HashSet<string> keys = new HashSet<string>();
        Dictionary<int, CRefStageMap> maps = DataManager.Instance.DicGolfMapInfo;
        if (maps == null)
        {
            return keys;
        }

        foreach (CRefStageMap map in maps.Values)
        {
            if (map == null || string.IsNullOrEmpty(map.MapAssetID))
            {
                continue;
            }
            string key = GetBundleKey(map.MapAssetID);
            keys.Add(key);
            keys.Add(key + PRESET_SUFFIX);
        }
        return keys;
    }

    /// <summary>
    /// Starts background downloads of every shared bundle not yet cached.
    /// </summary>
    public void PreloadAssetData()
    {
        List<string> list = IsPreCacheStageObject();
        for (int i = 0; i < list.Count; ++i)
        {
            RequestBundle(list[i], SAVE_FLAG_GLOBAL, false, null, null);
        }
    }

    /// <summary>
    /// Starts background downloads of the named bundles (map asset ids and icons); a map's preset
    /// bundle comes with it.
    /// </summary>
    public void PreloadSceneData(List<string> names)
    {
        if (names == null)
        {
            return;
        }

        for (int i = 0; i < names.Count; ++i)
        {
            if (string.IsNullOrEmpty(names[i]))
            {
                continue;
            }

            string key = GetBundleKey(names[i]);
            if (!IsPreCached(key))
            {
                RequestBundle(key, SAVE_FLAG_GLOBAL, false, null, null);
            }
            if (!IsPreCached(key + PRESET_SUFFIX))
            {
                RequestBundle(key + PRESET_SUFFIX, SAVE_FLAG_GLOBAL, false, null, null);
            }
        }
    }

    /// <summary>
    /// Adds to list the maps of the stage that can be played here: round maps whose scene and
    /// preset bundles are at hand.
    /// </summary>
    public void GetMapInfo(int stage_id, ref List<CMapInfo> list)
    {
        if (list == null)
        {
            list = new List<CMapInfo>();
        }

        List<CRefStageMap> maps = DataManager.Instance.GetGolfStageDownloadAsset(stage_id);
        for (int i = 0; i < maps.Count; ++i)
        {
            if (maps[i].Scene != (int)EOutOfGameScene.PlayGame)
            {
                continue;
            }
            if (!IsPreCachedMap(maps[i].MapAssetID))
            {
                continue;
            }

            CMapInfo info = new CMapInfo();
            info.i32StageMapID = maps[i].ID;
            list.Add(info);
        }
    }

    /// <summary>
    /// Forgets the bundles asked for only by rounds; they are read again from the cache when
    /// asked for.
    /// </summary>
    public void ClearIngameAssets()
    {
        List<string> keys = new List<string>();
        foreach (KeyValuePair<string, LoadedBundle> pair in m_dicLoaded)
        {
            if ((pair.Value.info.saveFlag & SAVE_FLAG_GLOBAL) == 0)
            {
                keys.Add(pair.Key);
            }
        }

        for (int i = 0; i < keys.Count; ++i)
        {
            m_dicLoaded[keys[i]].info.Clear(true);
            m_dicLoaded.Remove(keys[i]);
        }
    }
    #endregion

    #region Bundles
    /// <summary>
    /// Makes the bundle ready (read, or read from the cache, or downloaded), then calls on_ready
    /// with true; false when the download failed. A bundle not in the asset list is ready at once.
    /// </summary>
    internal void RequestBundle(string key, int save_flag, bool load_first, System.Action<string, float> progress, System.Action<bool> on_ready)
    {
        AssetVersionData entry;
        if (!m_dicAssetList.TryGetValue(key, out entry))
        {
            if (on_ready != null)
            {
                on_ready(true);
            }
            return;
        }

        LoadedBundle loaded;
        if (m_dicLoaded.TryGetValue(key, out loaded) && loaded.info.version == entry.version)
        {
            loaded.info.saveFlag |= save_flag;
            if (on_ready != null)
            {
                on_ready(true);
            }
            return;
        }

        string cacheFile = GetCacheFile(key, entry);
        if (File.Exists(cacheFile))
        {
            bool isRead = false;
            try
            {
                ReadBundle(key, entry, save_flag, File.ReadAllBytes(cacheFile));
                isRead = true;
            }
            catch (Exception)
            {
                // An unreadable cache file is downloaded again.
                isRead = false;
            }

            if (isRead)
            {
                if (on_ready != null)
                {
                    on_ready(true);
                }
                return;
            }
        }

        // Already waiting or downloading: join it.
        DownloadData download = FindDownload(key);
        if (download != null)
        {
            download.UpdateData(save_flag, progress);
            if (load_first && download != m_activeDownload && !download.load_immediately)
            {
                download.load_immediately = true;
                m_listDownload.Remove(download);
                InsertDownload(download);
            }
        }
        else
        {
            download = DownloadData.GetEmpty(key, GetDownloadURL(entry), save_flag, entry.version, load_first, progress);
            InsertDownload(download);
        }

        if (on_ready != null)
        {
            System.Action<bool> done;
            m_dicDownloadDone.TryGetValue(key, out done);
            m_dicDownloadDone[key] = done + on_ready;
        }

        StartNextDownload();
    }

    DownloadData FindDownload(string key)
    {
        if (m_activeDownload != null && m_activeDownload.bundleName == key)
        {
            return m_activeDownload;
        }

        for (int i = 0; i < m_listDownload.Count; ++i)
        {
            if (m_listDownload[i].bundleName == key)
            {
                return m_listDownload[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Downloads asked for first go behind the other first ones and ahead of the rest.
    /// </summary>
    void InsertDownload(DownloadData download)
    {
        if (!download.load_immediately)
        {
            m_listDownload.Add(download);
            return;
        }

        int index = 0;
        while (index < m_listDownload.Count && m_listDownload[index].load_immediately)
        {
            ++index;
        }
        m_listDownload.Insert(index, download);
    }

    void StartNextDownload()
    {
        if (m_activeDownload != null || m_listDownload.Count <= 0)
        {
            return;
        }

        m_activeDownload = m_listDownload[0];
        m_listDownload.RemoveAt(0);

        DownloadData download = m_activeDownload;
        WWWManager.Instance.LoadWWWAsync(download.bundlePath, OnCallbackBundleDownload, delegate (float value)
        {
            if (download.callbackProgress != null)
            {
                download.callbackProgress(download.bundleName, value);
            }
        });
    }

    void OnCallbackBundleDownload(WWWManager.WWWObject data)
    {
        DownloadData download = m_activeDownload;
        m_activeDownload = null;

        bool isSuccess = false;
        if (download != null && WWWManager.IsSuccessWWWObject(data))
        {
            AssetVersionData entry;
            if (m_dicAssetList.TryGetValue(download.bundleName, out entry))
            {
                byte[] bytes = data.www.bytes;
                try
                {
                    Directory.CreateDirectory(GetCacheFolder());
                    File.WriteAllBytes(GetCacheFile(download.bundleName, entry), bytes);
                }
                catch (Exception)
                {
                    // Without a cache the bundle still serves this run.
                }

                ReadBundle(download.bundleName, entry, download.saveFlag, bytes);
                DeleteStaleCache(download.bundleName, entry);
                isSuccess = true;
            }
        }

        if (download != null)
        {
            System.Action<bool> done;
            if (m_dicDownloadDone.TryGetValue(download.bundleName, out done))
            {
                m_dicDownloadDone.Remove(download.bundleName);
                if (done != null)
                {
                    done(isSuccess);
                }
            }
        }

        StartNextDownload();
    }

    void ReadBundle(string key, AssetVersionData entry, int save_flag, byte[] bytes)
    {
        LoadedBundle loaded = new LoadedBundle();
        loaded.info.version = entry.version;
        loaded.info.saveFlag = save_flag;

        string text = Encoding.UTF8.GetString(bytes);
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; ++i)
        {
            string line = lines[i].Trim();
            if (line.Length == 0 || line.StartsWith("//"))
            {
                continue;
            }

            string assetName;
            string path;
            int comma = line.IndexOf(',');
            if (comma >= 0)
            {
                assetName = line.Substring(0, comma).Trim();
                path = line.Substring(comma + 1).Trim();
            }
            else
            {
                path = line;
                int slash = path.LastIndexOf('/');
                assetName = (slash >= 0) ? path.Substring(slash + 1) : path;
            }

            if (path.Length == 0)
            {
                continue;
            }

            loaded.paths.Add(path);
            string assetKey = assetName.ToLowerInvariant();
            if (!loaded.assets.ContainsKey(assetKey))
            {
                loaded.assets.Add(assetKey, path);
            }
        }

        m_dicLoaded[key] = loaded;
    }

    /// <summary>
    /// The object named, from its bundle's Resources path or else from the Resources fallback;
    /// null when neither has it or it is not of the type.
    /// </summary>
    UnityEngine.Object ResolveObject(string name, Type type)
    {
        string bundle;
        string asset;
        SplitName(name, out bundle, out asset);

        UnityEngine.Object obj = null;

        LoadedBundle loaded;
        string path;
        if (m_dicLoaded.TryGetValue(bundle.ToLowerInvariant(), out loaded)
            && loaded.assets.TryGetValue(asset.ToLowerInvariant(), out path))
        {
            obj = Resources.Load(path);
        }

        if (obj == null)
        {
            obj = Resources.Load(string.Format("{0}/{1}/{2}", RESOURCES_FOLDER, bundle, asset));
        }

        if (obj != null && type != null && !type.IsInstanceOfType(obj))
        {
            return null;
        }
        return obj;
    }
    #endregion

    #region Loading
    /// <summary>
    /// Loads an object of the type by name and calls callback(false, name, obj); obj is null when
    /// it can't be found. Used by GetImage, GetGameObject and the post-loading of loaders.
    /// </summary>
    internal void LoadAsset(string name, Type type, int save_flag, bool load_first, bool load_async, System.Action<string, float> progress, Delegate callback)
    {
        Reserve reserve = new Reserve();
        reserve.name = name;
        reserve.callback = callback;
        reserve.progress = progress;
        m_listReserve.Add(reserve);

        RequestBundle(GetBundleKey(name), save_flag, load_first, progress, delegate (bool success)
        {
            if (load_async)
            {
                StartCoroutine(AnswerNextFrame(reserve, type));
            }
            else
            {
                AnswerAsset(reserve, type);
            }
        });
    }

    IEnumerator AnswerNextFrame(Reserve reserve, Type type)
    {
        yield return null;
        AnswerAsset(reserve, type);
    }

    void AnswerAsset(Reserve reserve, Type type)
    {
        if (!m_listReserve.Remove(reserve) || reserve.callback == null)
        {
            return;
        }

        UnityEngine.Object obj = ResolveObject(reserve.name, type);

        System.Action<bool, string, UnityEngine.Object> action = reserve.callback as System.Action<bool, string, UnityEngine.Object>;
        if (action != null)
        {
            action(false, reserve.name, obj);
            return;
        }

        delegateGameObjectLoading loading = reserve.callback as delegateGameObjectLoading;
        if (loading != null)
        {
            loading(false, reserve.name, obj as GameObject);
        }
    }

    /// <summary>
    /// An image (Texture) by name, for callback(is_default, name, texture).
    /// </summary>
    public void GetImage(CommonDefine.AssetBundleObjectTypes type, string name, System.Action<bool, string, UnityEngine.Object> callback, int save_flag, bool load_first)
    {
        LoadAsset(name, typeof(Texture), save_flag, load_first, false, null, callback);
    }

    /// <summary>
    /// A GameObject (not instantiated) by name, for callback(is_default, name, obj).
    /// </summary>
    public void GetGameObject(CommonDefine.AssetBundleObjectTypes type, string name, System.Action<bool, string, UnityEngine.Object> callback, int save_flag, bool load_first)
    {
        LoadAsset(name, typeof(GameObject), save_flag, load_first, false, null, callback);
    }

    /// <summary>
    /// A GameObject (not instantiated) by name. With load_async the answer comes on a later frame.
    /// </summary>
    public void LoadGameObject(string name, int save_flag, delegateGameObjectLoading callback, bool load_first, bool load_async, System.Action<string, float> progress)
    {
        LoadAsset(name, typeof(GameObject), save_flag, load_first, load_async, progress, callback);
    }

    /// <summary>
    /// Loads the scene additively and, when its bundle names root objects, puts copies of them in
    /// it; callback(name) once the scene is loaded.
    /// </summary>
    public void LoadScene(string name, int save_flag, delegateSceneLoading callback, bool load_async, bool load_first, System.Action<string, float> progress)
    {
        Reserve reserve = new Reserve();
        reserve.name = name;
        reserve.callback = callback;
        reserve.progress = progress;
        m_listReserve.Add(reserve);

        RequestBundle(GetBundleKey(name), save_flag, load_first, progress, delegate (bool success)
        {
            StartCoroutine(LoadSceneRoutine(reserve));
        });
    }

    IEnumerator LoadSceneRoutine(Reserve reserve)
    {
        if (!m_listReserve.Contains(reserve))
        {
            yield break;
        }

        string sceneName = reserve.name;
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);

        Scene scene = SceneManager.GetSceneByName(sceneName);
        while (!scene.isLoaded)
        {
            yield return null;
            scene = SceneManager.GetSceneByName(sceneName);
        }

        LoadedBundle loaded;
        if (m_dicLoaded.TryGetValue(GetBundleKey(sceneName), out loaded))
        {
            for (int i = 0; i < loaded.paths.Count; ++i)
            {
                GameObject original = Resources.Load(loaded.paths[i]) as GameObject;
                if (original == null)
                {
                    continue;
                }

                GameObject root = Instantiate(original) as GameObject;
                root.name = original.name;
                SceneManager.MoveGameObjectToScene(root, scene);
            }
        }

        if (!m_listReserve.Remove(reserve))
        {
            yield break;
        }

        delegateSceneLoading loading = reserve.callback as delegateSceneLoading;
        if (loading != null)
        {
            loading(sceneName);
        }
    }

    /// <summary>
    /// Takes callback (and progress) out of what waits for name, so it is not called.
    /// </summary>
    public void CancelReserve<T>(string name, T callback, System.Action<string, float> progress) where T : class
    {
        Delegate remove = callback as Delegate;

        for (int i = m_listReserve.Count - 1; i >= 0; --i)
        {
            Reserve reserve = m_listReserve[i];
            if (reserve.name != name)
            {
                continue;
            }

            if (remove != null)
            {
                reserve.callback = Delegate.Remove(reserve.callback, remove);
            }
            if (reserve.callback == null)
            {
                m_listReserve.RemoveAt(i);
            }
        }

        DownloadData download = FindDownload(GetBundleKey(name));
        if (download != null && progress != null)
        {
            download.ClearData(progress);
        }
    }
    #endregion
}
