/*
 * Flies the object along timed parabolic arcs toward a target point, optionally followed by
 * shrinking bounce hops. InitializeMoveParams builds a queue of BounceInfo segments and calls
 * Calculation, which stamps the start time and solves the launch velocity in SetArcSpeed. While
 * m_isActive is set, Update drives MoveEffect each frame. When a segment's time runs out,
 * ReCalculation raycasts down to place the next hop, or EndMove snaps to the destination and fires
 * the end callback once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArcMissile : MonoBehaviourObject
{
    public bool m_isActive = true;
    public float m_MaxHeight = 5f;
    public float m_MoveTime = 1f;

    private Vector3 m_Destination = Vector3.zero;
    private Vector3 m_Direction = Vector3.zero;

    private Vector3 m_StartPos = Vector3.zero;
    private Vector3 m_ArcSpeed = Vector3.zero;
    private Vector3 m_PrevPos = Vector3.zero;
    private float m_Gravity = 0f;
    private float m_StartTime;

    private bool m_isMidSpot;
    private GameObject m_SendObject;
    private System.Action<GameObject> m_OnMidSpot;
    private System.Action<GameObject> m_OnEndMove;
    private bool m_isEndMoveDestory;
    private float m_ObjHeight;
    private Collider m_Collider;

    /// <summary>
    /// Arc segments still to fly, with index 0 the one in flight. Its m_MoveTime bounds the current
    /// flight, and after removal the new head's distance, height and time shape the next hop.
    /// </summary>
    private List<BounceInfo> m_listBounces = new List<BounceInfo>();
    private Vector3 m_BounceDir = Vector3.zero;

    private bool m_isInitRot;
    private bool m_isRot;
    private bool m_isBottomCheck;

    private AudioClip m_BounceClip;
    private bool m_isBounceSoundOnce;

    public Vector3 StartPos {
        get { return m_StartPos; }
    }
    public Vector3 Direction {
        get { return m_Direction; }
    }

    void Update()
    {
        if (m_isActive)
        {
            MoveEffect();
        }
    }

    public void SetBounceSound(AudioClip clip, bool isOnce = false)
    {
        m_BounceClip = clip;
        m_isBounceSoundOnce = isOnce;
    }

    public void SetMoveActive(bool isActive)
    {
        m_isActive = isActive;

        if (m_isActive)
        {
            Calculation();
        }
    }

    public void OnEndMove(System.Action<GameObject> onEndMove, GameObject sendObject = null)
    {
        m_OnEndMove = onEndMove;
        m_SendObject = sendObject;
    }

    /// <summary>
    /// Resets all flight state and starts the first arc from the current position at once. The
    /// collider is fetched here only so ReCalculation can switch it off during its ground raycast.
    /// </summary>
    public void InitializeMoveParams(Vector3 targetPos, float Objheight, GameObject sendObject, System.Action<GameObject> OnMidSpot, System.Action<GameObject> OnEndMove, bool isBounce, bool isInitRot, bool isRot, bool isBottomCheck, bool endDestory)
    {
        m_Collider = GetComponent<Collider>();
        if (m_Collider == null)
            m_Collider = GetComponentInChildren<Collider>();

        m_isRot = isRot;
        m_isInitRot = isInitRot;
        if (m_isInitRot) {
            transform.localRotation = Quaternion.identity;
        }

        m_ObjHeight = Objheight;
        m_isMidSpot = false;

        m_Destination = targetPos;
        m_Destination.y += m_ObjHeight;

        m_isBottomCheck = isBottomCheck;

        m_SendObject = sendObject;
        m_OnMidSpot = OnMidSpot;
        m_OnEndMove = OnEndMove;
        m_isEndMoveDestory = endDestory;

        Vector3 cur_pos = _position;
        Vector3 target_pos = m_Destination;
        cur_pos.y = 0f;
        target_pos.y = 0f;
        // Horizontal unit direction from start to target, which every bounce hop reuses; equal x
        // and z give a zero vector, so later hops stay in place.
        m_BounceDir = (target_pos - cur_pos).normalized;

        m_listBounces.Clear();
        float dis = Vector3.Distance(cur_pos, target_pos);
        var newInfo = new BounceInfo();
        newInfo.m_MaxHeight = m_MaxHeight;
        newInfo.m_MoveTime = m_MoveTime;
        newInfo.m_Distance = dis;
        m_listBounces.Add(newInfo);
        // Each hop keeps 30% of the previous distance and height and takes half the base time. The
        // height is tested before scaling, so the last hop falls below 1. Example: height 5 and
        // distance 10 add hops of 1.5 (distance 3) and 0.45 (distance 0.9).
        if (isBounce) {
            float max_height = m_MaxHeight;
            float move_time = m_MoveTime * 0.5f;
            while (max_height >= 1f)
            {
                dis *= 0.3f;
                max_height *= 0.3f;
                newInfo = new BounceInfo();
                newInfo.m_MaxHeight = max_height;
                newInfo.m_MoveTime = move_time;
                newInfo.m_Distance = dis;
                m_listBounces.Add(newInfo);
            }
        }

        Calculation();
    }

    public override void SetActive(bool state)
    {
        base.SetActive(state);

        if (!state)
        {
            m_PrevPos = Vector3.zero;
            m_isMidSpot = false;
            transform.localRotation = Quaternion.identity;
            m_Destination = Vector3.zero;
            m_SendObject = null;
            m_OnMidSpot = null;
            m_OnEndMove = null;
            m_BounceClip = null;
            m_isBounceSoundOnce = false;
        }
    }

    /// <summary>
    /// Restarts the head segment from the current position. It reads m_listBounces[0], so the list
    /// must be non-empty; EndMove clears it and only InitializeMoveParams refills it.
    /// </summary>
    void Calculation()
    {
        m_StartPos = _position;
        m_PrevPos = m_StartPos;
        m_StartTime = TimeHelper.realtimeSinceStartup;

        SetArcSpeed(m_Destination);
    }

    /// <summary>
    /// Runs when a segment ends and another remains. The bounce clip sounds on every hop unless
    /// isOnce cleared it after the first.
    /// </summary>
    void ReCalculation()
    {
        if (m_BounceClip != null)
        {
            AudioManager.Instance.PlayAudioClip(m_BounceClip, AudioType.Effect);
            if (m_isBounceSoundOnce) {
                m_BounceClip = null;
            }
        }

        _position = m_Destination;
        m_StartPos = m_Destination;
        m_PrevPos = m_StartPos;

        m_Destination = m_StartPos + m_BounceDir * m_listBounces[0].m_Distance;
        
        bool isCol = true;
        // The object's own collider is switched off so the downward ray cannot hit the missile
        // itself, then restored to its previous enabled state.
        if (m_Collider != null)
        {
            isCol = m_Collider.enabled;
            m_Collider.enabled = false;
        }

        RaycastHit hit;
        if (Physics.Raycast(new Vector3(m_Destination.x, 10f, m_Destination.z), -Vector3.up, out hit, 100f))
        {
            // A hop goes ahead only onto ground whose resting height is not above the current
            // position and that is not tagged bottom. Otherwise, or with no hit, the object stays
            // where it landed and the flight ends.
            if (m_StartPos.y >= hit.point.y + m_ObjHeight && !hit.collider.CompareTag("bottom"))
            {
                m_Destination.y = hit.point.y + m_ObjHeight;

                m_StartTime = TimeHelper.realtimeSinceStartup;
                SetArcSpeed(m_Destination);
            }
            else
            {
                m_Destination = m_StartPos;
                EndMove();
            }
        }
        else
        {
            m_Destination = m_StartPos;
            EndMove();
        }

        if (m_Collider != null)
        {
            m_Collider.enabled = isCol;
        }
    }

    /// <summary>
    /// Snaps to m_Destination, drops any remaining hops, and invokes the end callback once with the
    /// send object, or with this GameObject when none was given.
    /// </summary>
    void EndMove(){
        if (m_isInitRot) {
            transform.localRotation = Quaternion.identity;
        }
        _position = m_Destination;
        m_listBounces.Clear();

        if (m_OnEndMove != null)
        {
            if (m_SendObject == null)
            {
                m_OnEndMove(_gameObject);
            }
            else
            {
                m_OnEndMove(m_SendObject);
            }
            m_OnEndMove = null;
        }

        if(m_isBottomCheck){
            SetActive(false);
        }

        // Destroy(this) removes only this component; the GameObject stays where it landed.
        if (!m_isEndMoveDestory)
        {
            SetMoveActive(false);
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// With no segments left, the flight ends at once. While the head's move time has not run out,
    /// the object follows the arc; after that the head is removed and either the next hop starts or
    /// the flight ends.
    /// </summary>
    void MoveEffect()
    {
        if (m_listBounces.Count <= 0)
            EndMove();
        else if (m_StartTime + m_listBounces[0].m_MoveTime > TimeHelper.realtimeSinceStartup)
        {
            _position = CalcurateArcPosition();

            m_Direction = (_position - m_PrevPos).normalized;
            if (m_isRot)
                _transform.localRotation = Quaternion.LookRotation(m_Direction);

            // The first frame whose height is not above the previous frame's height marks the apex
            // and fires the mid-spot callback, after which it is cleared.
            if (m_OnMidSpot != null && !m_isMidSpot)
            {
                if (_position.y <= m_PrevPos.y)
                {
                    m_isMidSpot = true;
                }

                if (m_isMidSpot && m_OnMidSpot != null)
                {
                    if (m_SendObject == null)
                    {
                        m_OnMidSpot(_gameObject);
                    }
                    else
                    {
                        m_OnMidSpot(m_SendObject);
                    }
                    m_OnMidSpot = null;
                }
            }

            m_PrevPos = _position;
        }
        else
        {
            m_listBounces.RemoveAt(0);
            if (m_listBounces.Count > 0)
                ReCalculation();
            else
                EndMove();
        }
    }

    Vector3 CalcurateArcPosition()
    {
        float between_time = TimeHelper.realtimeSinceStartup - m_StartTime;
        Vector3 ret_pos = Vector3.zero;

        ret_pos.x = m_StartPos.x + m_ArcSpeed.x * between_time;
        ret_pos.y = m_StartPos.y + m_ArcSpeed.y * between_time - m_Gravity * between_time * between_time;
        ret_pos.z = m_StartPos.z + m_ArcSpeed.z * between_time;

        return ret_pos;
    }
    
    /// <summary>
    /// Solves the path CalcurateArcPosition uses, y(t) = y0 + vy*t - g*t*t, so the object is
    /// exactly on target_position at t = move_time. Example: height 5, time 1 and a level target
    /// give g = 10 and vy = 10, and the apex at t = 0.5 is 2.5 above the start.
    /// </summary>
    Vector3 SetArcSpeed(Vector3 target_position)
    {
        float max_height = m_listBounces[0].m_MaxHeight;
        float move_time = m_listBounces[0].m_MoveTime;

        m_Gravity = 2f * (max_height + Mathf.Abs(target_position.y - m_StartPos.y)) / (move_time * move_time);

        m_ArcSpeed.x = (target_position.x - m_StartPos.x) / move_time;
        m_ArcSpeed.y = (target_position.y - m_StartPos.y + m_Gravity * move_time * move_time) / move_time;
        m_ArcSpeed.z = (target_position.z - m_StartPos.z) / move_time;

        return m_ArcSpeed;
    }

    private class BounceInfo
    {
        public float m_MaxHeight = 10f;
        public float m_MoveTime = 1f;
        public float m_Distance;
    }
}
