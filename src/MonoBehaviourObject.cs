/*
 * Gives subclasses cached shortcuts to this object's GameObject, Transform and common components,
 * each filled on first read. Pass-through properties for position, rotation and active state go
 * through those cached references.
 */
using UnityEngine;

public class MonoBehaviourObject : MonoBehaviour
{
	#region GameObject
	GameObject m_gameObject;
    public GameObject _gameObject
    {
        get
        {
            if (m_gameObject == null)
            {
                m_gameObject = gameObject;
            }
			return m_gameObject;
        }
    }
    #endregion

    #region Transform
    Transform m_transform;
    public Transform _transform
    {
        get
        {
            if (m_transform == null)
            {
                m_transform = transform;
            }
			return m_transform;
        }
    }
    #endregion

    #region Rigidbody
    Rigidbody m_rigidbody;
    public Rigidbody _rigidbody
    {
        get
        {
            // Unity's null comparison is true both for a missing component and for a destroyed
            // one. So an object without a Rigidbody repeats GetComponent on every read, and a
            // destroyed one is looked up again. The Collider and Animation caches below work the
            // same way.
            if (m_rigidbody == null)
            {
                m_rigidbody = GetComponent<Rigidbody>();
            }
			return m_rigidbody;
        }
    }
    #endregion
    #region Collider
    Collider m_collider;
    public Collider _collider
    {
        get
        {
            if (m_collider == null)
            {
                m_collider = GetComponent<Collider>();
            }
            return m_collider;
        }
    }
    #endregion

    #region Transform.position
    /// <summary>
    /// Reads and writes world position through the cached Transform.
    /// </summary>
    public Vector3 _position
    {
        get
        {
            return _transform.position;
        }
        set
        {
            _transform.position = value;
        }
    }
    #endregion
    #region Transform.localPosition
    public Vector3 _localPosition
    {
        get
        {
            return _transform.localPosition;
        }
        set
        {
            _transform.localPosition = value;
        }
    }
    #endregion
    #region Transform.rotation
    public Quaternion _rotation
    {
        get
        {
            return _transform.rotation;
        }
        set
        {
            _transform.rotation = value;
        }
    }
    #endregion
	#region Animation
	Animation m_animtaion;
	public Animation _animation
	{
		get
		{
			if(m_animtaion == null)
			{
				m_animtaion = GetComponent<Animation>();
			}
			return m_animtaion;
		}
	}
	#endregion

	#region GameObject_activeSelf
	public bool _activeSelf
	{
		get
		{
			return _gameObject.activeSelf;
		}
	}
	#endregion
	#region GameObject_activeInHierarchy
	public bool _activeInHierarchy
	{
		get
		{
			return _gameObject.activeInHierarchy;
		}
	}
	#endregion

	#region public virtual
	/// <summary>
	/// Virtual so subclasses can react to activation changes; the base only forwards to the cached
	/// GameObject.
	/// </summary>
	public virtual void SetActive(bool state)
    {
        _gameObject.SetActive(state);
    }
	#endregion

}
