/*
 * Turns a ground piece about the vertical axis by m_Angle every m_RotateTurn turns, animating over
 * frames and carrying along anything that rests on it. Awake caches the child groups and a
 * bounding box; NextRotateGround decides whether a step is due and starts the coroutine. Each
 * frame the coroutine applies the yaw change to the ground and passes the same delta to the ball,
 * static-object and dynamic-object helpers, which rotate their targets about m_RotatePoint so they
 * stay aligned with the ground.
 */
using UnityEngine;
using System.Collections;

public class RotateGround : MonoBehaviourObject
{
    /// <summary>
    /// Degrees added per rotation step; steps only ever increase the yaw.
    /// </summary>
    public float m_Angle = 45f;
    /// <summary>
    /// Number of turns that must pass between steps.
    /// </summary>
    public int m_RotateTurn = 1;

    public Transform m_Root;
    public Transform m_RotatePoint;
    public BoxCollider m_BoxCollider;
    private Transform m_WallObject;
    private Transform m_ItemBoxObject;
    private Transform m_AIBoxObject;
    private ObjectBase[] m_WealthObject;
    private ObjectBase[] m_ObstacleObject;
    private Transform m_WealthParent;
    private Transform m_ObstacleParent;
    private int m_WealthChildCount;
    private int m_ObstacleChildCount;

    /// <summary>
    /// Axis-aligned box centered on the object's position at Awake and sized by the collider's
    /// local size, without scale or rotation; only objects inside it are carried.
    /// </summary>
    private Bounds m_Bounds = new Bounds();
    private int m_StartTurn;
    /// <summary>
    /// Current yaw, written in place of the original local y angle; m_DestAngle is the target of
    /// the running step.
    /// </summary>
    private float m_CurrAngle;
    private float m_DestAngle;
    private Vector3 m_OriEulerAngle = Vector3.zero;

    private void Awake()
    {
        if (m_Root != null)
        {
            // Each group contributes only its first child whose name contains "Circle", or its
            // last child if none matches.
            m_ItemBoxObject = GetFindCircleChild(m_Root.Find("ItemBoxs"));
            m_WallObject = GetFindCircleChild(m_Root.Find("Walls"));
            m_AIBoxObject = GetFindCircleChild(m_Root.Find("AI"));

            m_WealthParent = m_Root.Find("Wealths");
            if (m_WealthParent != null)
            {
                // The child count is kept so RotateDynamicObjects can detect added or removed
                // children and rebuild the array.
                m_WealthChildCount = m_WealthParent.childCount;
                m_WealthObject = m_WealthParent.GetComponentsInChildren<ObjectBase>();
            }

            m_ObstacleParent = m_Root.Find("Obstacles");
            if (m_ObstacleParent != null)
            {
                m_ObstacleChildCount = m_ObstacleParent.childCount;
                m_ObstacleObject = m_ObstacleParent.GetComponentsInChildren<ObjectBase>();
            }
        }

        m_StartTurn = 0;

        // Original x and z angles are kept while y is animated.
        m_OriEulerAngle = _transform.localEulerAngles;
        m_Bounds.center = _position;
        m_Bounds.size = m_BoxCollider.size;
    }

    public void NextRotateGround(int curr_turn)
    {
        // Example: with m_StartTurn 0 and m_RotateTurn 2, turn 1 does nothing and turn 2 starts a
        // step and sets m_StartTurn to 2.
        if (m_StartTurn + m_RotateTurn <= curr_turn)
        {
            m_StartTurn = curr_turn;
            m_DestAngle = m_Angle + m_CurrAngle;

            // Stops any running step so only one coroutine moves the ground.
            StopAllCoroutines();
            // The speed equals m_Angle, so a step lasts until about one unit of summed
            // updateDeltaTime has passed.
            StartCoroutine(RotateGroundCoroutine(m_DestAngle - m_CurrAngle));
        }
    }

    private IEnumerator RotateGroundCoroutine(float speed)
    {
        Vector3 point = m_RotatePoint.position;
        Vector3 euler = new Vector3(m_OriEulerAngle.x, m_CurrAngle, m_OriEulerAngle.z);
        float rotateAngle = 0;
        float prevY = 0;
        float currY = 0;

        while (true)
        {
            prevY = euler.y;
            // MoveTowards never passes m_DestAngle, so the last frame's delta is clamped.
            euler.y = Mathf.MoveTowards(euler.y, m_DestAngle, speed * TimeHelper.updateDeltaTime);
            _transform.localEulerAngles = euler;

            // This frame's yaw change is what the riders are rotated by.
            currY = euler.y - prevY;
            rotateAngle += currY;

            RotateBall(currY, point);
            RotateObjects(currY, point);
            RotateDynamicObjects(currY, point);

            // Within 0.01 of the target counts as arrived.
            if (euler.y + 0.01f >= m_DestAngle)
            {
                break;
            }
            yield return null;
        }
        
        m_CurrAngle = m_DestAngle;
        // Example: at 315 with m_Angle 45 the target is 360, which wraps to 0.
        if (m_CurrAngle >= 360)
        {
            m_CurrAngle -= 360f;
        }

        euler.Set(m_OriEulerAngle.x, m_CurrAngle, m_OriEulerAngle.z);
        _transform.localEulerAngles = euler;

        // Whatever part of m_Angle the frames did not cover is applied once; it is usually zero,
        // which the helpers skip.
        currY = m_Angle - rotateAngle;

        RotateBall(currY, point);
        RotateObjects(currY, point);
        RotateDynamicObjects(currY, point);
    }

    /// <summary>
    /// Moves either ball only while it is active, kinematic and inside the bounds; non-positive
    /// angles are skipped.
    /// </summary>
    private void RotateBall(float angle, Vector3 point)
    {
        if (angle <= 0)
        {
            return;
        }
        GolfBall rotateBall = GolfBallController.Instance.m_MyBall;
        if (rotateBall != null && rotateBall._activeSelf && rotateBall._rigidbody != null && rotateBall._rigidbody.isKinematic && m_Bounds.Contains(rotateBall._position))
        {
            rotateBall._transform.RotateAround(point, Vector3.up, angle);
        }

        rotateBall = GolfBallController.Instance.m_OpponentBall;
        if (rotateBall != null && rotateBall._activeSelf && rotateBall._rigidbody != null && rotateBall._rigidbody.isKinematic && m_Bounds.Contains(rotateBall._position))
        {
            rotateBall._transform.RotateAround(point, Vector3.up, angle);
        }
    }

    /// <summary>
    /// Rotates the cached item-box, wall and AI children as whole transforms, without a bounds
    /// check.
    /// </summary>
    private void RotateObjects(float angle, Vector3 point)
    {
        if (angle <= 0)
        {
            return;
        }
        if (m_ItemBoxObject != null)
        {
            m_ItemBoxObject.RotateAround(point, Vector3.up, angle);
        }

        if (m_WallObject != null)
        {
            m_WallObject.RotateAround(point, Vector3.up, angle);
        }

        if (m_AIBoxObject != null)
        {
            m_AIBoxObject.RotateAround(point, Vector3.up, angle);
        }
    }

    private void RotateDynamicObjects(float angle, Vector3 point)
    {
        if (angle <= 0)
        {
            return;
        }
        if (m_WealthParent != null)
        {
            // A changed child count means objects were added or removed, so the component array is
            // rebuilt before use.
            if (m_WealthParent.childCount != m_WealthChildCount)
            {
                m_WealthChildCount = m_WealthParent.childCount;
                m_WealthObject = m_WealthParent.GetComponentsInChildren<ObjectBase>();
            }

            if (m_WealthObject != null)
            {
                for (int i = 0; i < m_WealthObject.Length; i++)
                {
                    // Null, inactive and m_isNotRotateGround objects are left in place.
                    if (m_WealthObject[i] == null || m_WealthObject[i].m_isNotRotateGround || !(m_WealthObject[i]._activeSelf))
                    {
                        continue;
                    }

                    if (m_Bounds.Contains(m_WealthObject[i]._position))
                    {
                        m_WealthObject[i]._transform.RotateAround(point, Vector3.up, angle);
                    }
                }
            }
        }

        if (m_ObstacleParent != null)
        {
            if (m_ObstacleParent.childCount != m_ObstacleChildCount)
            {
                m_ObstacleChildCount = m_ObstacleParent.childCount;
                m_ObstacleObject = m_ObstacleParent.GetComponentsInChildren<ObjectBase>();
            }

            if (m_ObstacleObject != null)
            {
                for (int i = 0; i < m_ObstacleObject.Length; i++)
                {
                    if (m_ObstacleObject[i] == null || m_ObstacleObject[i].m_isNotRotateGround || !(m_ObstacleObject[i]._activeSelf))
                    {
                        continue;
                    }

                    if (m_Bounds.Contains(m_ObstacleObject[i]._position))
                    {
                        m_ObstacleObject[i]._transform.RotateAround(point, Vector3.up, angle);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Example: children "A", "B_Circle", "C" give "B_Circle"; children "A", "C" give "C"; no
    /// children or a null parent give null.
    /// </summary>
    private Transform GetFindCircleChild(Transform parent)
    {
        Transform child = null;

        if (parent != null)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                child = parent.GetChild(i);
                if (child == null)
                {
                    continue;
                }
                if (child.name.Contains("Circle"))
                {
                    break;
                }
            }
        }
        return child;
    }
}
