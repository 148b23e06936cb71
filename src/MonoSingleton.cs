/*
 * Base class that keeps one instance of T per scene. Instance finds the scene's object or creates
 * a GameObject named "_" plus the type name, while Instance_noneCreate only searches and can
 * return null. Awake keeps the first instance, destroys later duplicates together with their
 * GameObject, and calls OnAwake only on the kept one, so subclasses put their setup in OnAwake.
 */
using UnityEngine;

//-------------------------------------------------------------------
// 유니티 스크립트의 싱글톤 클래스.
//-------------------------------------------------------------------
//씬 내부에 오브젝트가 있는 경우 유용하게 사용.
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {
    private static T _instance;

    public static T Instance {
        get {
            if( _instance == null ) {
                _instance = FindObjectOfType( typeof (T) ) as T;
                if( _instance == null ) {
                    _instance = new GameObject( "_"+typeof(T).Name ).AddComponent<T>();
                }
            }
            return _instance;
        }
    }
    public static T Instance_noneCreate
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
            }
            return _instance;
        }
    }

    void Awake() {
        if( _instance == null ) {
            _instance = this as T;
        }
        else if( _instance != this as T ) {
            DestroyImmediate( gameObject );
            return;
        }

        OnAwake();
    }

	protected virtual void OnAwake() { }
}
