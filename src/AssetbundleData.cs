/*
 * Holds a loaded asset bundle with its version and save flags, and tracks pending downloads whose
 * callers share one record through a reference count.
 */
using UnityEngine;

internal class AssetbundleData
{
    public AssetBundle	bundle = null;
	public int			version = 0;
	public int			saveFlag = 0;

	public AssetbundleData()
	{}

	public void Clear( bool clear_all )
	{
		if( bundle != null )
		{
			// The argument goes to AssetBundle.Unload, so true also unloads objects already loaded
			// from the bundle; the field itself is kept.
			bundle.Unload( clear_all );
		}
	}
}

internal class SourceAssetbundleData : AssetbundleData
{
	public SourceAssetbundleData()
	{}
}

public class DownloadData
{
	public string bundleName;
	public string bundlePath;

    public int version = 0;
    public int saveFlag = 0;

    public System.Action<string, float>		callbackProgress = null;

	public int referenceCount = 0;

	public bool load_immediately = false;

	public void UpdateData( int save_flag, System.Action<string, float> progress )
	{
		// Flags accumulate by bitwise OR: saveFlag 1 followed by save_flag 2 gives 3. Each call
		// adds one reference, which ClearData removes.
		saveFlag |= save_flag;
		referenceCount++;

		if( progress != null )
		{
			callbackProgress += progress;
		}
	}
	public void ClearData( System.Action<string, float> progress )
	{
		referenceCount--;
		
		if( progress != null )
		{
			callbackProgress -= progress;
		}
	}

	public static DownloadData GetEmpty( string asset_name, string full_path, int save_flag, int target_version, bool load_first, System.Action<string, float> progress )
	{
		DownloadData data = new DownloadData()
		{
			bundleName	= asset_name,
			bundlePath	= full_path,
			version		= target_version,
			saveFlag	= save_flag,
			referenceCount = 1,
			load_immediately= load_first,
		};

		if( progress != null )
		{
			data.callbackProgress += progress;
		}

		return	data;
	}
}
