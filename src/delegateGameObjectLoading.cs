using UnityEngine;

/// <summary>
/// Answer of AssetManager.LoadGameObject: the loaded object (not instantiated) under the name it
/// was asked by. is_default is true only for a stand-in object given before the real one.
/// </summary>
public delegate void delegateGameObjectLoading(bool is_default, string name, GameObject obj);
