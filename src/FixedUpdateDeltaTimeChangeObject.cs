/*
 * Sets the global physics step to changeTime while this object exists and, on destroy, restores
 * the value it saw on Awake, even if another such object changed it since.
 */
using UnityEngine;

public class FixedUpdateDeltaTimeChangeObject : MonoBehaviour
{
    public float changeTime;

    float m_fAwakeFixedUpdateDeltaTime = 0;

    void Awake()
    {
        m_fAwakeFixedUpdateDeltaTime = Time.fixedDeltaTime;
        Time.fixedDeltaTime = changeTime;
    }

    void OnDestroy()
    {
        Time.fixedDeltaTime = m_fAwakeFixedUpdateDeltaTime;
    }
}
