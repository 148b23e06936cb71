/*
 * Loads a stage as two parallel requests, a preset prefab and a scene, and starts the base
 * loader's follow-up asset loading only when both have arrived. Each completion callback stores
 * its own result and checks whether the other is already stored, so whichever finishes second
 * calls LoadPostAsset. The caller's callback then receives the RoundBase found in the scene. Clear
 * cancels outstanding requests by name and resets the shared fields so the loader can be reused.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class AssetLoaderStage : BaseAssetLoaderWithScriptData
{
	private	string						m_filename;
	private	string						m_preset_filename;

	private	bool						m_bLoadFirst;
	private	bool						m_bLoadAsync;

	private	System.Action<RoundBase>	m_callbackObject;

	private	GameObject					m_objPreset;
	private	RoundBase					m_scriptLoaded;

	public	string						SceneName
	{
		get{ return m_filename; }
	}
	public	RoundPresetBase				RoundPreset
	{
		// Reads the component from the instantiated preset, so OnResPresetCallback must have run
		// first.
		get { return m_objPreset.GetComponent<RoundPresetBase>(); }
	}
	public	RoundBase					RoundObject
	{
		get { return m_scriptLoaded; }
	}

	public AssetLoaderStage()
	{}

	protected override bool IsLoadFromResourcesDirectly( System.Type type, string res_name )
	{
		// Only untagged audio clips load straight from Resources; a clip named with _BGM_, for
		// example, returns false.
		if( type == typeof(UnityEngine.AudioClip) &&
			res_name.Contains( "_AMB_" )	== false &&
			res_name.Contains( "_BGM_" )	== false &&
			res_name.Contains( "_EFX_" )	== false	)
		{
			return	true;
		}

		return	false;
	}

	protected override string GetPostAssetFileNameFormat( System.Type type, string res_name )
	{
		// audio
		if( type == typeof(UnityEngine.AudioClip) )
		{
			// Example: a clip named X_EFX_1 becomes Efx#X_EFX_1, a BGM clip keeps its name, and
			// any other clip, including _AMB_ ones, gets the AmbientSound# prefix.
			if( res_name.Contains( "_BGM_" ) )
			{
				return	res_name;
			}
			else if( res_name.Contains( "_EFX_" ) )
			{
				return string.Format( "Efx#{0}", res_name );
			}

			return string.Format( "AmbientSound#{0}", res_name );
		}

		// animation
		if( type == typeof(UnityEngine.AnimationClip) )
		{
			return string.Format( "CameraAnimation#{0}", res_name );
		}

		return	string.Empty;
	}

	protected override string GetPostAssetFilePathInResources( System.Type type, string res_name )
	{
		return	string.Empty;
	}

	public void GetData
	(
		string						field_name,
		int							preset_index,
		System.Action<RoundBase>	callback,
		bool						load_async,
		bool						load_first
	)
	{
		m_callbackObject = callback;
		m_bLoadFirst = load_first;
		m_bLoadAsync = load_async;

		m_filename = field_name;
		// For field_name Forest and preset_index 3 this gives ForestPreset#ForestPreset3.
		m_preset_filename = string.Format( "{0}Preset#{1}Preset{2}", field_name, field_name, preset_index );

		int cache_notify_id		= 2;
		// Both requests are issued back to back, and their callbacks may arrive in either order.
		MonoSingleton<AssetManager>.Instance.LoadGameObject( m_preset_filename, cache_notify_id, this.OnResPresetCallback, m_bLoadFirst, load_async, null );
		MonoSingleton<AssetManager>.Instance.LoadScene( field_name, cache_notify_id, this.OnResSceneCallback, load_async, m_bLoadFirst, null );
	}

	public override void Clear()
	{
		base.Clear();

		if( string.IsNullOrEmpty( m_filename ) == false )
		{
			// Cancelling with the same delegates passed in GetData removes this loader's pending
			// reservations, so no callback arrives after the reset.
			MonoSingleton<AssetManager>.Instance.CancelReserve<delegateSceneLoading>( m_filename, this.OnResSceneCallback, null );

			m_filename = string.Empty;
		}

		if( string.IsNullOrEmpty( m_preset_filename ) == false )
		{
			MonoSingleton<AssetManager>.Instance.CancelReserve<delegateGameObjectLoading>( m_preset_filename, this.OnResPresetCallback, null );

			m_preset_filename = string.Empty;
		}

		m_bLoadFirst = false;
		m_bLoadAsync = false;

		m_objPreset = null;
		m_scriptLoaded = null;
	}

	private	void OnLoadProcessEnd()
	{
		if( m_callbackObject != null )
		{
			m_callbackObject( m_scriptLoaded );
		}
	}

	private	void OnResPresetCallback( bool is_default, string name, GameObject obj )
	{
		GameObject	obj_load = Object.Instantiate( obj ) as GameObject;

		CheckScriptData( new GameObject[]{ obj_load } );

		m_objPreset = obj_load;

		// Post loading waits until the scene callback has also found a RoundBase.
		if( m_scriptLoaded != null )
		{
			// load other asset
			LoadPostAsset( OnLoadProcessEnd, m_bLoadAsync, 2, m_bLoadFirst );
		}
	}

	private	void OnResSceneCallback( string scene_name )
	{
		Scene scene_loaded = SceneManager.GetSceneByName( scene_name );
		// A scene that is not found equals default(Scene) and is skipped, leaving m_scriptLoaded
		// unchanged.
		if( scene_loaded != default(Scene) )
		{
			GameObject[] objs = scene_loaded.GetRootGameObjects();
			CheckScriptData( objs );

			int	count = objs.Length;
			// Only the first root object carrying a RoundBase is kept.
			for( int i = 0; i < count; i++ )
			{
				var round = objs[i].GetComponent<RoundBase>();
				if( round != null )
				{
					m_scriptLoaded = round;
					break;
				}
			}
		}

		if( m_objPreset != null )
		{
			// load other asset
			LoadPostAsset( OnLoadProcessEnd, m_bLoadAsync, 2, m_bLoadFirst );
		}
	}
}

public class PostLoadingAssetInfo
{
	public	System.Type		asset_type;
	public	string			asset_name;
	public	object			variable;
	public	string			variable_name;
	public	int				number;
}
