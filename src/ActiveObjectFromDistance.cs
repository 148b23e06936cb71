/*
 * Hides a set of objects while this object is far enough from a target, and shows them again when
 * it comes back in range. Distance is measured in the y-z plane, since x is zeroed on both
 * positions. The flag records which way it last switched, so SetActive runs only on a change, not
 * every frame.
 */
using UnityEngine;

public class ActiveObjectFromDistance : MonoBehaviourObject
{
    public Transform targetTransform;
    public GameObject[] m_ActiveObj;

    public UIPanel m_TargetPanel;

    private float m_distance;

    private bool m_isActive;

    private void Awake()
    {
        if(m_TargetPanel != null)
            m_distance = 0.75f;
    }

    // Update is called once per frame
    private void Update()
    {
        if (targetTransform != null && m_ActiveObj != null)
        {
            Vector3 pos1 = targetTransform.position;
            Vector3 pos2 = this._position;

            pos1.x = 0;
            pos2.x = 0;

            float dis = Vector3.Distance(pos1, pos2);

            // The range is 0.7 when this object is above the target, else 1. For example, with the
            // target at y 0 and this object at y 0.8 with equal z, the distance is 0.8, which is
            // at least 0.7, so the objects are hidden.
            if (pos2.y > pos1.y)
                m_distance = 0.7f;
            else
                m_distance = 1f;

            if (dis >= m_distance && m_isActive == false)
            {
                for (int i = 0; i < m_ActiveObj.Length; ++i)
                {
                    if (m_ActiveObj[i] != null)
                    {
                        m_ActiveObj[i].gameObject.SetActive(false);
                    }
                }
                // m_isActive true means the objects are currently hidden.
                m_isActive = true;
            }
            else if (dis < m_distance && m_isActive == true)
            {
                for (int i = 0; i < m_ActiveObj.Length; ++i)
                {
                    if (m_ActiveObj[i] != null)
                    {
                        m_ActiveObj[i].gameObject.SetActive(true);
                    }
                }
                m_isActive = false;
            }
        }
    }
}
