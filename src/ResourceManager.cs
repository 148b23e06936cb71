/*
 * Provides static loading helpers: a path-keyed cache over Resources.Load, asset bundle requests
 * through AssetManager with callbacks gathered per name, Instantiate wrappers that pass each clone
 * to AssetUtil.CheckScriptData, reading of the table bytes, and a pool of shadow objects.
 * CreateShadow fills the pool under RoundManager, RefreshShadow rebuilds the free list on each
 * pass, and DestroyShadow empties the pool. All of this state is static and shared by every
 * caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using TABLE;

/// <summary>
/// One record per requested asset bundle name; m_CallBack collects every caller waiting on that
/// name.
/// </summary>
public class AssetbundleInfos
{
    public string m_Name = string.Empty;    
    public CommonDefine.AssetBundleObjectTypes m_AssetBundleType;
    public SaveFlag m_SaveFlag = SaveFlag.Global;

    public UnityEngine.Object m_Obj;
    public System.Action<bool, string, UnityEngine.Object> m_CallBack;
    /// <summary>
    /// Mirrors the is_default flag of the last completion and starts true. Once it is false, later
    /// requests are answered at once with the stored object.
    /// </summary>
    public bool m_isDefault = true;
}

public class ResourceManager
{
    public static bool m_IsAutoResouceLoad = false;
    /// <summary>
    /// Every pooled shadow, including null entries for clones without the component.
    /// </summary>
    static List<SimpleShadowObject> m_Shadows = new List<SimpleShadowObject>();
    /// <summary>
    /// Shadows left free by the last RefreshShadow.
    /// </summary>
    static List<SimpleShadowObject> m_UseAbleShadows = new List<SimpleShadowObject>();

    /// <summary>
    /// Filled only with non-null results loaded with save set to true.
    /// </summary>
    static Dictionary<string, UnityEngine.Object> m_LoadObjects = new Dictionary<string, UnityEngine.Object>();
    static Dictionary<string, AssetbundleInfos> m_AssetBundleLoadObject = new Dictionary<string, AssetbundleInfos>();
    
    /// <summary>
    /// A cache hit skips Resources.Load; with save false, every call loads again.
    /// </summary>
    public static Object Load(string path, bool save = true)
    {
        if (m_LoadObjects.ContainsKey(path))
        {
            return m_LoadObjects[path];
        }

        Object obj = Resources.Load(path);

        if (obj != null)
        {
            if (save)
            {
                m_LoadObjects.Add(path, obj);
            }
            return obj;
        }
        return null;
    }

    /// <summary>
    /// With name "A", big gives "A#A" and small gives "A#Small_A".
    /// </summary>
    public static string GetStageEmblemFullName(string name, bool isBig = true)
    {
        if(isBig)
            return string.Format("{0}#{1}", name, name);
        else
            return string.Format("{0}#{1}{2}", name, "Small_", name);
    }

    /// <summary>
    /// With name "B" and subname "Icon_", gives "B#Icon_B"; an empty subname returns "B".
    /// </summary>
    public static string GetBallAssetFullName(string name, string subname = "")
    {
        if (string.IsNullOrEmpty(subname))
        {
            return name;
        }
        else
        {
            return string.Format("{0}#{1}{2}", name, subname, name);
        }
    }

    #region ASSETBUNDLE
    public static void AssetBundleLoad(string name, CommonDefine.AssetBundleObjectTypes type, System.Action<bool, string, UnityEngine.Object> callback)
    {
        if (m_AssetBundleLoadObject.ContainsKey(name))
        {
            // The new callback joins the chain. After a non-default completion, the whole chain,
            // including any callbacks still attached, fires with false and the stored object and
            // is then dropped. Otherwise only the new callback fires, with true and m_Obj, which
            // is still null if no load has finished; it stays attached for the later completion.
            m_AssetBundleLoadObject[name].m_CallBack += callback;
            if (!m_AssetBundleLoadObject[name].m_isDefault)
            {
                m_AssetBundleLoadObject[name].m_CallBack(false, name, m_AssetBundleLoadObject[name].m_Obj);
                m_AssetBundleLoadObject[name].m_CallBack = null;
            }            
            else
                callback(true, name, m_AssetBundleLoadObject[name].m_Obj);
        }
        else
        {
            // The record is added before the request, so repeat requests made during the load join
            // this chain instead of starting another load.
            AssetbundleInfos info = new AssetbundleInfos();
            info.m_Name = name;
            info.m_SaveFlag = SaveFlag.Global;
            info.m_AssetBundleType = type;
            info.m_CallBack = callback;
            m_AssetBundleLoadObject.Add(name, info);

            // Types not listed here start no load, and the record then waits with its callback
            // attached.
            switch (type)
            {
                case CommonDefine.AssetBundleObjectTypes.Coin:
                case CommonDefine.AssetBundleObjectTypes.Cash:
                case CommonDefine.AssetBundleObjectTypes.Driver:
                case CommonDefine.AssetBundleObjectTypes.Iron:
                case CommonDefine.AssetBundleObjectTypes.Wedge:
                case CommonDefine.AssetBundleObjectTypes.Putter:
                case CommonDefine.AssetBundleObjectTypes.Glove:                
                case CommonDefine.AssetBundleObjectTypes.StageTextureIntro:
                    MonoSingleton<AssetManager>.Instance.GetImage(type, name, OnCompleteAssetBundleLoad, 1, true);
                    break;
                case CommonDefine.AssetBundleObjectTypes.BallIcon:
                case CommonDefine.AssetBundleObjectTypes.BallTexture:
                case CommonDefine.AssetBundleObjectTypes.StageEmblemSmall:
                case CommonDefine.AssetBundleObjectTypes.StageTextureVs:
                    MonoSingleton<AssetManager>.Instance.GetImage(type, name, OnCompleteAssetBundleLoad, 1, false);
                    break;
                case CommonDefine.AssetBundleObjectTypes.BallEffect:                    
                    MonoSingleton<AssetManager>.Instance.GetGameObject(type, name, OnCompleteAssetBundleLoad, 1, false); 
                    break;
                case CommonDefine.AssetBundleObjectTypes.ObstacleModel:
                case CommonDefine.AssetBundleObjectTypes.StageEmblemObject:
                    MonoSingleton<AssetManager>.Instance.GetGameObject(type, name, OnCompleteAssetBundleLoad, 1, true);
                    break;
            }
        }
    }

    /// <summary>
    /// Unknown names are ignored. A null object neither replaces m_Obj nor fires the chain. A
    /// non-default result clears the chain, while a default one keeps the callbacks for a later
    /// completion.
    /// </summary>
    public static void OnCompleteAssetBundleLoad(bool is_default,  string name, Object obj)
    {
        if (m_AssetBundleLoadObject.ContainsKey(name))
        {
            m_AssetBundleLoadObject[name].m_isDefault = is_default;

            if (obj != null && m_AssetBundleLoadObject[name].m_CallBack != null)
            {
                m_AssetBundleLoadObject[name].m_Obj = obj;
                m_AssetBundleLoadObject[name].m_CallBack(is_default, name, obj);
            }

            if (!is_default)
            {
                m_AssetBundleLoadObject[name].m_CallBack = null;
            }
        }
    }
    #endregion

    public static GameObject Instantiate(Object obj)
    {
        // as GameObject gives null when obj is not a GameObject.
        GameObject go = Object.Instantiate(obj) as GameObject;
        CheckScriptData(go);
        return go;
    }

    public static GameObject Instantiate(GameObject obj)
    {
        GameObject go = Object.Instantiate(obj) as GameObject;
        CheckScriptData(go);
        return go;
    }

    //Mesh Filter, Mesh Renderer 체크
    static void CheckScriptData(params GameObject[] roots)
    {
        // The pending list is local and dropped after the call.
        List<PostLoadingAssetInfo> pendAssetInfos = new List<PostLoadingAssetInfo>();
        AssetUtil.CheckScriptData(ref pendAssetInfos, roots);
    }

    public static ResourceRequest LoadAysc(string path)
    {        
        return Resources.LoadAsync(path);
    }

    /// <summary>
    /// ResVersion 4 or lower reads the bundled "Data/table" asset. Higher versions read the
    /// versioned file and fall back to the bundled asset. Returns null when neither is found.
    /// </summary>
    public static byte[] GetCacheData()
    {
        byte[] textByte = null;
        string path = string.Empty;
        if(ClientVersion.ResVersion <= 4)
        {
            path = System.IO.Path.Combine(string.Concat("Data/"), "table");
            TextAsset textAsset = Resources.Load(path) as TextAsset;
            if (textAsset != null)
            {
                textByte = textAsset.bytes;
            }
        }
        else
        {
            path = string.Format("{0}{1}{2}", Singleton<VersionManager>.Instance.GetVersionFilePath(), ClientVersion.ResFileName, AssetVersionManager.REFSFILE_EXTENTION);
            if (File.Exists(path))
            {
                textByte = File.ReadAllBytes(path);
            }
            else
            {
                path = System.IO.Path.Combine(string.Concat("Data/"), "table");
                TextAsset textAsset = Resources.Load(path) as TextAsset;
                if (textAsset != null)
                {
                    textByte = textAsset.bytes;
                }
            }
        }
        return textByte;
    }

    public static SimpleShadowObject GetUseAbleShadow(int index)
    {
        // An index at or past the free count returns null.
        if (index >= m_UseAbleShadows.Count)
            return null;

        return m_UseAbleShadows[index];
    }

    public static int GetUseAbleShadowCount()
    {
        return m_UseAbleShadows.Count;
    }

    /// <summary>
    /// A shadow flagged m_isRefresh since the last pass stays active and loses the flag; every
    /// other shadow is deactivated and listed as free. With 100 shadows and 3 flagged, 97 become
    /// free, and the 3 become free on the next pass unless they are flagged again.
    /// </summary>
    public static void RefreshShadow()
    {
        m_UseAbleShadows.Clear();
        for (int i = 0; i < m_Shadows.Count; i++)
        {
            if (m_Shadows[i] == null) continue;
            if (m_Shadows[i].m_isRefresh)
            {
                m_Shadows[i].m_isRefresh = false;
            }
            else
            {
                m_Shadows[i].SetActive(false);
                m_UseAbleShadows.Add(m_Shadows[i]);
            }
        }
    }

    /// <summary>
    /// Each call adds 100 inactive shadows under the RoundManager transform; the prefab comes
    /// through the cached Load.
    /// </summary>
    public static void CreateShadow()
    {
        GameObject shadow = Load("Shadow/Shadow") as GameObject;
        if (shadow == null)
            return;

        int count = 100;
        SimpleShadowObject script = null;
        for (int i = 0; i < count; i++)
        {
            shadow = GameObject.Instantiate(shadow) as GameObject;
            shadow.transform.parent = RoundManager.Instance._transform;
            shadow.name = "RoundShadow";
            script = shadow.GetComponent<SimpleShadowObject>();
            // Added even when the component is missing; RefreshShadow skips such null entries.
            m_Shadows.Add(script);

            if (script != null)
            {
                script.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Destroys each shadow's GameObject and then empties the pool list.
    /// </summary>
    public static void DestroyShadow()
    {
        for (int i = 0; i < m_Shadows.Count; i++)
        {
            if (m_Shadows[i] != null)
            {
                GameObject.Destroy(m_Shadows[i]._gameObject);
                m_Shadows[i] = null;
            }
        }
        m_Shadows.Clear();
    }
}
