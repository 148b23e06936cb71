using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the loaders whose objects carry script data: CheckScriptData gathers the assets the
/// loaded objects ask for, and LoadPostAsset loads them (from Resources directly or through
/// AssetManager, as the subclass says) and puts each in its field, then calls back once.
/// </summary>
public abstract class BaseAssetLoaderWithScriptData
{
    protected List<PostLoadingAssetInfo> m_listPostAsset = new List<PostLoadingAssetInfo>();

    // Raised by Clear so that answers of a load started before it are ignored.
    int m_loadSerial = 0;

    public BaseAssetLoaderWithScriptData()
    {}

    /// <summary>
    /// True when the asset is loaded from Resources at GetPostAssetFilePathInResources, not from a
    /// bundle.
    /// </summary>
    protected abstract bool IsLoadFromResourcesDirectly(System.Type type, string res_name);

    /// <summary>
    /// The name the asset is asked by from AssetManager ("bundle#asset"); empty: res_name itself.
    /// </summary>
    protected abstract string GetPostAssetFileNameFormat(System.Type type, string res_name);

    /// <summary>
    /// The Resources path for an asset loaded directly; empty: res_name itself.
    /// </summary>
    protected abstract string GetPostAssetFilePathInResources(System.Type type, string res_name);

    protected void CheckScriptData(GameObject[] roots)
    {
        AssetUtil.CheckScriptData(ref m_listPostAsset, roots);
    }

    /// <summary>
    /// Forgets the pending assets; a post-load in progress no longer calls back.
    /// </summary>
    public virtual void Clear()
    {
        m_listPostAsset.Clear();
        ++m_loadSerial;
    }

    /// <summary>
    /// Loads every pending asset and calls on_end when all are in (at once when none is pending).
    /// An asset that can't be found leaves its field as it was.
    /// </summary>
    protected void LoadPostAsset(System.Action on_end, bool load_async, int save_flag, bool load_first)
    {
        List<PostLoadingAssetInfo> infos = new List<PostLoadingAssetInfo>(m_listPostAsset);
        m_listPostAsset.Clear();

        int serial = m_loadSerial;
        int remain = infos.Count;

        if (remain <= 0)
        {
            if (on_end != null)
            {
                on_end();
            }
            return;
        }

        for (int i = 0; i < infos.Count; ++i)
        {
            PostLoadingAssetInfo info = infos[i];

            System.Action<bool, string, Object> on_loaded = delegate (bool is_default, string name, Object obj)
            {
                if (serial != m_loadSerial)
                {
                    return;
                }

                if (obj != null)
                {
                    AssetUtil.SetPostAsset(info, obj);
                }

                --remain;
                if (remain == 0 && on_end != null)
                {
                    on_end();
                }
            };

            if (IsLoadFromResourcesDirectly(info.asset_type, info.asset_name))
            {
                string path = GetPostAssetFilePathInResources(info.asset_type, info.asset_name);
                if (string.IsNullOrEmpty(path))
                {
                    path = info.asset_name;
                }

                Object obj = Resources.Load(path);
                if (obj != null && !info.asset_type.IsInstanceOfType(obj))
                {
                    obj = null;
                }
                on_loaded(false, info.asset_name, obj);
            }
            else
            {
                string file_name = GetPostAssetFileNameFormat(info.asset_type, info.asset_name);
                if (string.IsNullOrEmpty(file_name))
                {
                    file_name = info.asset_name;
                }

                MonoSingleton<AssetManager>.Instance.LoadAsset(file_name, info.asset_type, save_flag, load_first, load_async, null, on_loaded);
            }
        }
    }
}
