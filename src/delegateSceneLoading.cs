/// <summary>
/// Answer of AssetManager.LoadScene: the scene is loaded (additively) under this name.
/// </summary>
public delegate void delegateSceneLoading(string scene_name);
