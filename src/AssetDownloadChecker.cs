using System.Collections.Generic;

/// <summary>
/// Downloads a set of bundles through AssetManager, first in its queue, and reports the share done
/// (0 to 1) as they come in. 1 is reported once every bundle has ended, well or not; bundles
/// already at hand count as done at once.
/// </summary>
public class AssetDownloadChecker
{
    System.Action<float> m_onProgress = null;
    Dictionary<string, float> m_dicProgress = new Dictionary<string, float>();
    int m_total = 0;
    int m_done = 0;
    bool m_isCleared = false;

    public AssetDownloadChecker()
    {}

    public void CheckPreloadState(List<string> list_download, System.Action<float> on_progress)
    {
        m_onProgress = on_progress;
        m_dicProgress.Clear();
        m_isCleared = false;

        List<string> keys = new List<string>();
        if (list_download != null)
        {
            for (int i = 0; i < list_download.Count; ++i)
            {
                if (string.IsNullOrEmpty(list_download[i]))
                {
                    continue;
                }

                string key = list_download[i].ToLowerInvariant();
                if (!keys.Contains(key))
                {
                    keys.Add(key);
                }
            }
        }

        m_total = keys.Count;
        m_done = 0;

        AssetManager manager = MonoSingleton<AssetManager>.Instance;
        for (int i = 0; i < keys.Count; ++i)
        {
            string key = keys[i];
            if (manager.IsPreCached(key))
            {
                ++m_done;
                continue;
            }

            m_dicProgress[key] = 0.0f;
            manager.RequestBundle(key, AssetManager.SAVE_FLAG_GLOBAL, true, OnBundleProgress, delegate (bool success)
            {
                OnBundleDone(key);
            });
        }

        Report();
    }

    /// <summary>
    /// Stops reporting; the downloads themselves go on.
    /// </summary>
    public void Clear()
    {
        m_isCleared = true;
        m_onProgress = null;
        m_dicProgress.Clear();
    }

    void OnBundleProgress(string key, float value)
    {
        if (m_isCleared || !m_dicProgress.ContainsKey(key))
        {
            return;
        }

        m_dicProgress[key] = value;
        Report();
    }

    void OnBundleDone(string key)
    {
        if (m_isCleared || !m_dicProgress.ContainsKey(key))
        {
            return;
        }

        m_dicProgress.Remove(key);
        ++m_done;
        Report();
    }

    void Report()
    {
        if (m_isCleared || m_onProgress == null)
        {
            return;
        }

        float value = 1.0f;
        if (m_total > 0 && m_done < m_total)
        {
            float partial = 0.0f;
            foreach (float progress in m_dicProgress.Values)
            {
                partial += progress;
            }

            value = (m_done + partial) / m_total;
            // Only the end reports 1.
            if (value >= 1.0f)
            {
                value = 0.99f;
            }
        }

        m_onProgress(value);
    }
}
