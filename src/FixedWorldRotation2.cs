/*
 * Records the world rotation on Awake and reapplies it in LateUpdate, after all Update calls, so
 * rotation changes made during Update are undone.
 */
using UnityEngine;

public class FixedWorldRotation2 : MonoBehaviour
{
    Transform m_transform;
    Quaternion m_fixedWorldRotation;

    void Awake()
    {
        m_transform = transform;
        m_fixedWorldRotation = m_transform.rotation;
    }

    void LateUpdate()
    {
        m_transform.rotation = m_fixedWorldRotation;
    }
}
