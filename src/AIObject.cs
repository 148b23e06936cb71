/*
 * Marks a waypoint the opponent can aim at, described by its box collider, an ID read from its
 * name, and optional follow-up waypoints and entry boxes. AIManager ranks these waypoints by ID
 * and distance and uses IsContain and GetNextAI to hand over from a waypoint the ball sits in.
 * GetSize gives the range of random aim offsets.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIObject : MonoBehaviourObject
{
    public bool m_isOnlyContainCheck;
    public bool m_isRandom = true;
    public bool m_isFullPower = true;
    public float m_PowerRate = 1f;
    public List<AIObject> m_NextAIs = new List<AIObject>();
    public List<BoxCollider> m_PrevContainCheck = new List<BoxCollider>();

    private bool m_isPrevCheck;
    private int m_ID;
    private BoxCollider m_BoxCollider;
    private Bounds m_Bounds = new Bounds();

    public int ID
    {
        get
        {
            return m_ID;
        }
    }

    public bool IsPrevCheck
    {
        get
        {
            return m_isPrevCheck;
        }
    }

    public bool IsDistancePoint
    {
        get
        {
            return !m_isFullPower;
        }
    }

    private void Awake()
    {
        string name = _gameObject.name;
        // The ID is the number before any '(' in the object name, so "12(Clone)" gives 12; a
        // non-numeric name leaves the ID at 0.
        int id = name.IndexOf("(");
        if (id > 0)
        {
            name = name.Substring(0, id);
        }
        int.TryParse(name, out m_ID);

        m_BoxCollider = GetComponent<BoxCollider>();
        if (m_BoxCollider != null)
        {
            // The bounds use the collider's unscaled size, centered on the object position.
            m_Bounds.center = _position;
            m_Bounds.size = m_BoxCollider.size;
        }

        // This is fixed at Awake, so boxes added to m_PrevContainCheck later do not switch the
        // check on.
        m_isPrevCheck = m_PrevContainCheck.Count > 0;
    }

    public AIObject GetNextAI()
    {
        if (m_NextAIs.Count <= 0)
        {
            return null;
        }

        return m_NextAIs[Random.Range(0, m_NextAIs.Count)];
    }

    public Vector3 GetSize()
    {
        if (m_BoxCollider == null)
        {
            return Vector3.zero;
        }
        return m_BoxCollider.size * 0.5f;
    }

    public bool IsContain(Vector3 pos)
    {
        // Recentered on each call so that a moved object is tested at its current position.
        m_Bounds.center = _position;
        return m_Bounds.Contains(pos);
    }

    public bool IsPrevContainCheck(Vector3 pos)
    {
        if (!m_isPrevCheck)
        {
            return false;
        }
        Bounds bound = new Bounds();
        for (int i = 0; i < m_PrevContainCheck.Count; ++i)
        {
            if (m_PrevContainCheck[i] == null)
            {
                continue;
            }

            bound.center = m_PrevContainCheck[i].transform.position;
            bound.size = m_PrevContainCheck[i].size;
            if (bound.Contains(pos))
            {
                return true;
            }
        }
        return false;
    }

    public void ColliderEanble(bool isEnable)
    {
        if (m_BoxCollider != null)
        {
            m_BoxCollider.enabled = isEnable;
        }
    }
}
