/*
 * Holds the stage ID and index for one stage's display, and decides whether that stage's map
 * assets are ready to play. ValidDownloadData works out which map asset and its "preset" companion
 * still need fetching. When any are missing it starts an AssetDownloadChecker, whose progress
 * callback updates ProgressValue. IsProgress stays true until half a second after the reported
 * progress reaches 1. The slot UI polls IsProgress and ProgressValue each frame to drive its
 * download gauge, and calls SetActiveCover and PlayUnlock to toggle the cover objects and play the
 * emblem unlock clip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIMainSelectStageInfo : MonoBehaviourObject {
	
	/// <summary>
	/// Objects laid over the stage art while it is locked; SetActiveCover skips null entries.
	/// </summary>
	public GameObject[] objCover;
    public Animation aniStageEmblem;
    public AnimationClip aniclipStageEmblem;

    public UITexture[] m_StageInfoTexture;

	int m_StageID = 0;
    int m_Index = 0;

	bool m_isProgress = false;
    /// <summary>
    /// Starts at -1, so a fresh instance never passes the &gt;= 1 check in ValidDownloadData. It is
    /// set to 0 when a download starts, then to each progress value reported.
    /// </summary>
    float m_ProgressValue = -1.0f;
	/// <summary>
	/// Exists only while a download is in flight; InvokeCompleteProgress drops it.
	/// </summary>
	AssetDownloadChecker m_DownloadChecker = null;
	
	#region Cache
	public int StageID{
		get{ return m_StageID; }
		set{ m_StageID = value; }
	}
    public int Index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }
	public bool IsProgress{
		get{ return m_isProgress; }
	}
	
	public float ProgressValue{
		get{ return m_ProgressValue; }
		set{ m_ProgressValue = value; }
	}
	#endregion

	public void SetActiveCover(bool _Active)
	{
		if( objCover != null)
		{
			for(int i=0; i<objCover.Length; i++)
			{
				if( objCover[i] != null)
				{
					objCover[i].SetActive(_Active);
				}
			}
		}
	}

    public void PlayUnlock()
    {
        if (aniStageEmblem != null && aniclipStageEmblem != null)
        {
            // Stopping first makes the clip restart from its beginning even if it is already
            // running.
            aniStageEmblem.Stop();
            aniStageEmblem.Play(aniclipStageEmblem.name);
        }
    }

    public UITexture[] GetStageinfoTexture()
    {
        return m_StageInfoTexture;
    }


	/// <summary>
	/// Returns true when the stage's map data is available. Returns false when there are no map
	/// rows, or when a download has just started or is still running. A progress of 1 or more
	/// returns true at once, even during the half-second before IsProgress clears.
	/// </summary>
	public bool ValidDownloadData( int stage){
		if( m_ProgressValue >= 1.0f ) return true;

		if( IsProgress ) return false;

        List<ReferenceTable.CRefStageMap> listMap = DataManager.Instance.GetGolfStageDownloadAsset(stage, true);
        // A stage with no map rows has nothing to check, so it is treated as not ready.
        if (listMap == null || listMap.Count <= 0) return false;

        // Starts from the list the asset manager returns, then appends any map assets that are not
        // pre-cached.
        List<string> listDownload = MonoSingleton<AssetManager>.Instance.IsPreCacheStageObject();

        bool isExistPreloadMap = false;
        bool isExistFirstMap = false;
        string assetPath = string.Empty;

        // Only for an account with no plays yet: the first-play map named in config is the one
        // checked.
        if (MiniGolfAccountManager.Instance.TotalPlayCnt <= 0)
        {
            string firstMapID = DataManager.Instance.GetCommonConfig<string>("Stage01_FirstPlayMap");
            if (!string.IsNullOrEmpty(firstMapID))
            {
                // The config value is comma-separated and the map ID comes from the second entry;
                // "x,12" gives 12. A single entry or a non-number leaves mapID at 0 and skips the
                // search.
                string[] valueList = firstMapID.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                int mapID = 0;

                if (valueList != null && valueList.Length >= 2)
                {
                    int.TryParse(valueList[1], out mapID);
                }

                if (mapID > 0)
                {
                    for (int i = 0, loop = listMap.Count; i < loop; ++i)
                    {
                        if (listMap[i].ID == mapID)
                        {
                            if (!MonoSingleton<AssetManager>.Instance.IsPreCachedMap(listMap[i].MapAssetID))
                            {
                                assetPath = listMap[i].MapAssetID.ToLower();
                                if (!MonoSingleton<AssetManager>.Instance.IsPreCached(assetPath))
                                    listDownload.Add(assetPath);

                                // Each map needs both its lower-cased asset name and that name
                                // with "preset" appended.
                                assetPath += "preset";
                                if (!MonoSingleton<AssetManager>.Instance.IsPreCached(assetPath))
                                    listDownload.Add(assetPath);
                            }
                            else
                            {
                                isExistPreloadMap = true;
                            }

                            // Marks the first-play map as handled, so the general scan below is
                            // skipped whether or not that map needed downloading.
                            isExistFirstMap = true;
                            break;
                        }
                    }
                }
            }
        }

        if(!isExistFirstMap)
        { 
            for (int i = 0, loop = listMap.Count; i < loop; ++i)
            {
                // Any already pre-cached map for the PlayGame scene is enough for the stage to
                // count as ready.
                if (listMap[i].Scene == (int)EOutOfGameScene.PlayGame && MonoSingleton<AssetManager>.Instance.IsPreCachedMap(listMap[i].MapAssetID))
                {
                    isExistPreloadMap = true;
                    break;
                }
            }
        }

        // Falls back to the first map in the list. This also runs when the first-play map was just
        // queued, so both that map and the list's first map can be added.
        if (!isExistPreloadMap)
        {
            assetPath = listMap[0].MapAssetID.ToLower();
            if (!MonoSingleton<AssetManager>.Instance.IsPreCached(assetPath))
                listDownload.Add(assetPath);

            assetPath += "preset";
            if (!MonoSingleton<AssetManager>.Instance.IsPreCached(assetPath))
                listDownload.Add(assetPath);
        }

        if (listDownload.Count > 0)
        {
            // Starting a download raises the progress flag and resets the value to 0 so the gauge
            // begins empty; the caller gets false and checks again later.
            m_isProgress = true;
            m_ProgressValue = 0.0f;

            m_DownloadChecker = new AssetDownloadChecker();
            m_DownloadChecker.CheckPreloadState(listDownload, OnCallbackProgress);

            return false;
        }

        return true;
    }

    public void ClearProgress()
    {
        if (m_DownloadChecker != null)
        {
            m_DownloadChecker.Clear();
        }

        if (!IsInvoking("InvokeCompleteProgress"))
        {
            CancelInvoke("InvokeCompleteProgress");
        }
    }

    /// <summary>
    /// Records each progress report. At 1 or more it schedules InvokeCompleteProgress 0.5 s later,
    /// at most once while one is pending, so the gauge can show full before IsProgress clears.
    /// </summary>
    void OnCallbackProgress(float value)
    {
        m_ProgressValue = value;

        if (m_ProgressValue >= 1.0f)
        {
            if (!IsInvoking("InvokeCompleteProgress"))
            {
                Invoke("InvokeCompleteProgress", 0.5f);
            }
        }
    }

    /// <summary>
    /// Ends the download state. ProgressValue keeps its last value, so later ValidDownloadData
    /// calls return true immediately.
    /// </summary>
    void InvokeCompleteProgress()
	{
		m_DownloadChecker = null;
		m_isProgress = false;
	}
}
