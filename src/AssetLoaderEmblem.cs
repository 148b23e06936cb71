/*
 * Loads one prefab by name through the shared AssetManager, instantiates a copy, and runs the base
 * loader's follow-up asset loading before notifying the caller. GetData stores the callback and
 * load flags in fields that OnResCallback reads later, so it must run before the asset arrives.
 * The callback takes no arguments and is invoked once LoadPostAsset finishes.
 */
using UnityEngine;

public class AssetLoaderEmblem : BaseAssetLoaderWithScriptData
{
	private	string						m_filename;

	private	bool						m_bLoadFirst;
	private	bool						m_bLoadAsync;

	private	System.Action				m_callbackObject;

	public AssetLoaderEmblem()
	{}

	/// <summary>
	/// Only fonts are taken straight from Resources, under the Fonts folder built below.
	/// </summary>
	protected override bool IsLoadFromResourcesDirectly( System.Type type, string res_name )
	{
		if( type == typeof(UnityEngine.Font) )
		{
			return	true;
		}

		return	false;
	}

	protected override string GetPostAssetFileNameFormat( System.Type type, string res_name )
	{
		return	res_name;
	}

	protected override string GetPostAssetFilePathInResources( System.Type type, string res_name )
	{
		if( type == typeof(UnityEngine.Font) )
		{
			return	string.Format( "Fonts/{0}", res_name );
		}

		return	string.Empty;
	}

	public void GetData
	(
		string						file_name,
		System.Action				callback,
		bool						load_async,
		bool						load_first
	)
	{
		m_callbackObject = callback;
		m_bLoadFirst = load_first;
		m_bLoadAsync = load_async;

		m_filename = file_name;

		int cache_notify_id		= 2;
		MonoSingleton<AssetManager>.Instance.LoadGameObject( m_filename, cache_notify_id, this.OnResCallback, m_bLoadFirst, load_async, null );
	}

	private	void OnResCallback( bool is_default, string name, GameObject obj )
	{
		GameObject	obj_load = Object.Instantiate( obj ) as GameObject;

		CheckScriptData( new GameObject[]{ obj_load } );

		// load other asset
		LoadPostAsset( OnLoadProcessEnd, m_bLoadAsync, 2, m_bLoadFirst );
	}

	private	void OnLoadProcessEnd()
	{
		if( m_callbackObject != null )
		{
			m_callbackObject();
		}
	}
}
