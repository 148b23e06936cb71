/*
 * Points the forward axis along m_vec3Direction in world space each LateUpdate, after all Update
 * calls, so rotations set in Update are overridden.
 */
using UnityEngine;

public class FixedWorldDirection : MonoBehaviour
{
    public Vector3 m_vec3Direction;
    Transform m_transform;

    void Awake()
    {
        m_transform = transform;
    }

    void LateUpdate()
    {
        m_transform.forward = m_vec3Direction;
    }
}
