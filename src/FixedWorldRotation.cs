/*
 * Records the world rotation on Awake and reapplies it each Update; changes made later in the same
 * frame show until the next Update.
 */
using UnityEngine;

public class FixedWorldRotation : MonoBehaviour
{
    Transform m_transform;
    Quaternion m_fixedWorldRotation;

    void Awake()
    {
        m_transform = transform;
        m_fixedWorldRotation = m_transform.rotation;
    }

    void Update()
    {
        m_transform.rotation = m_fixedWorldRotation;
    }
}
