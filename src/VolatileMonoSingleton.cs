/*
 * Holds a static reference to the most recently awakened component of type T, without ever
 * creating one. The reference is cleared on destroy, and the OnDestroyed hook is skipped during
 * application quit. Each T gets its own static field.
 */
using UnityEngine;

public abstract class VolatileMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static	T					_instance = null;
	/// <summary>
	/// Returns null when no instance is alive.
	/// </summary>
	public static	T					Instance_noneCreate	{ get { return _instance; } }


	private			bool				_is_quit = false;
	
	protected	VolatileMonoSingleton() {}
	
	private	void	Awake() {
		_instance = this as T;
		OnAwaken();
	}
	
	private	void	OnApplicationQuit() {
		_is_quit = true;
	}
	
	private	void	OnDestroy() {
		_instance = null;
		// Skips OnDestroyed when the object is being destroyed because the application is
		// quitting.
		if (_is_quit == false)
			OnDestroyed();
	}
	
	protected	virtual	void	OnAwaken() {}
	protected	virtual	void	OnDestroyed() {}
}
