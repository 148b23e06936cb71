/*
 * Records the object's world position, world rotation and local scale on Awake, and Reset restores
 * all three to those recorded values.
 */
using UnityEngine;

public class TransformControl : MonoBehaviourObject
{
    Vector3 m_awakePosition;
    Quaternion m_awakeRotation;
    Vector3 m_awakeScale;

	// Use this for initialization
	void Awake ()
    {
        m_awakePosition = _position;
        m_awakeRotation = _transform.rotation;
        m_awakeScale = _transform.localScale;
	}
	
    public void Reset()
    {
        _position = m_awakePosition;
        _transform.rotation = m_awakeRotation;
        _transform.localScale = m_awakeScale;
    }
}
