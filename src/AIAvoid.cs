using UnityEngine;

/// <summary>
/// An area that the AI's aiming casts must see as blocked. Like the AIObject waypoints, its
/// collider is switched on by AIManager only while a shot is worked out.
/// </summary>
public class AIAvoid : MonoBehaviourObject
{
    private Collider m_Collider;

    private void Awake()
    {
        m_Collider = GetComponent<Collider>();
    }

    public void ColliderEanble(bool isEnable)
    {
        if (m_Collider != null)
        {
            m_Collider.enabled = isEnable;
        }
    }
}
