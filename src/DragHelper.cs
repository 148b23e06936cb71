/*
 * Tracks a single pointer drag from InputHelper and exposes it through static properties backed by
 * one shared instance. A drag is kept as a list of recorded points and split into segments. When
 * the pointer rests or turns by more than dragAngle, the segment ends and a new one starts at the
 * current point. The current vector spans the live segment, while the last vector holds the
 * segment that ended most recently.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragHelper : MonoBehaviour
{
	static DragHelper m_instance = null;
	
    void Awake()
    {
        m_instance = this;
    }
	
	static DragHelper Instance
	{
		get
		{
			// If no DragHelper has woken yet, the scene is searched, and a new _DragHelper object
			// is created only if none exists; a later Awake on another DragHelper replaces the
			// reference.
			if ( m_instance == null )
			{
				m_instance = FindObjectOfType( typeof( DragHelper ) ) as DragHelper;
				
				if ( m_instance == null )
				{
					GameObject go = new GameObject( "_DragHelper" );
					m_instance = go.AddComponent<DragHelper>();
				}
			}

			return m_instance;
		}
	}
	
    bool m_isDrag = false;

	float dragAngle = 45;
	
	float minUpdateDistance = 30;
	float minUpdateTime = 0.1f;

    public static bool IsDraging
    {
        get { return Instance.m_isDrag; }
    }

	float m_dragStartTime;

    float m_lastUpdateTime;

    bool m_isDragStarted = false;
    bool m_isDraged = false;

    public static bool IsDragStarted
    {
        get { return Instance.m_isDragStarted; }
    }
    public static bool IsDraged
    {
        get { return Instance.m_isDraged; }
    }

	Vector3 m_lastDragVector = Vector3.zero;
	
	float m_lastDragTime = 0;
	
	Vector3 m_currentDragVector = Vector3.zero;
	Vector3 m_beforeDragVector = Vector3.zero;
	float m_currentDragTime = 0;
	
	LinkedList<Vector3> m_lDragPositions = new LinkedList<Vector3>();
		
    public static Vector3 LastDragVector
    {
        get { return Instance.m_lastDragVector; }
    }
	
    /// <summary>
    /// Dividing by screen size makes a swipe across the full screen width read 1 on x.
    /// </summary>
    public static Vector3 LastDragVector01
    {
        get 
		{ 
			Vector3 dragVector = LastDragVector;
			dragVector.x = dragVector.x / Screen.width;
			dragVector.y = dragVector.y / Screen.height;
			return dragVector;
		}
    }
	
    /// <summary>
    /// Reads the live segment, so it matches CurrentDragVector01 during a drag and LastDragVector01
    /// afterwards. The list is empty before the first drag, so Last is null at that point.
    /// </summary>
    public static Vector3 lLastDragVector
    {
        get 
		{
			Vector3 dragVector = Instance.m_lDragPositions.Last.Value - Instance.m_lDragPositions.First.Value;
			dragVector.x = dragVector.x / Screen.width;
			dragVector.y = dragVector.y / Screen.height;
			return dragVector; 
		}
    }
	
    public static Vector3 CurrentDragVector01
    {
        get 
		{
			// 한프레임인 경우에도 처리된다.
			Vector3 dragVector = Instance.m_currentDragVector;
			dragVector.x = dragVector.x / Screen.width;
			dragVector.y = dragVector.y / Screen.height;
			return dragVector; 
		}
    }
	
    public static Vector3 CurrentDragVector02
    {
        get 
		{
			// 이전 드래그의 크기를 그대로 취한다. 
			Vector3 dragVector = Instance.m_currentDragVector - Instance.m_beforeDragVector;
			dragVector.x = dragVector.x / Screen.width;
			dragVector.y = dragVector.y / Screen.height;
			return dragVector; 
		}
    }
    public static float LastDragTime
    {
        get { return Instance.m_lastDragTime; }
    }

    public static Vector3 CurrentDragVector
    {
        get { return Instance.m_currentDragVector; }
    }
    public static float CurrentDragTime
    {
        get { return Instance.m_currentDragTime; }
    }


    void Update()
    {
        // IsDragStarted and IsDraged are true only in the frame where a start or stop happened,
        // since they are cleared here first.
        m_isDragStarted = false;
        m_isDraged = false;
        
        if (m_isDrag)
        {
            if (InputHelper.IsPress)
            {
                UpdateDrag();
            }
            else
            {
                StopDrag();
            }
        }
        else
        {
            if (InputHelper.IsPressed)
            {
                StartDrag();
            }
        }
    }

    void StartDrag()
    {
        Vector3 mousePosition = InputHelper.TouchPos;

		m_lDragPositions.Clear();
		
		AddDragPosition(mousePosition);
		
        m_dragStartTime = TimeHelper.time;
        m_lastUpdateTime = TimeHelper.time;
        m_isDrag = true;

        m_isDragStarted = true;
    }
	
    void StopDrag()
    {
        m_isDrag = false;

		if(m_lDragPositions.Count > 1)
		{
			m_lastDragVector = m_lDragPositions.Last.Value - m_lDragPositions.First.Value;
		}
		else
		{
			m_lastDragVector = Vector3.zero;
		}

		// This is the duration of the ended segment only, measured from its own StartDrag.
		m_lastDragTime = TimeHelper.time - m_dragStartTime;
        m_isDraged = true;
		
		m_currentDragVector = Vector3.zero;
    }
	
    void UpdateDrag()
    {
        Vector3 mousePosition = InputHelper.TouchPos;

        // 0.1초 동안 30픽셀 이내에서 움직였으면 업데이트
        if (Vector3.Distance(mousePosition, m_lDragPositions.Last.Value) < minUpdateDistance)
        {
            // No point is recorded while the pointer stays within minUpdateDistance of the last
            // one. If that lasts past minUpdateTime since the last recorded point, the segment
            // restarts at the current position, dropping the earlier movement.
            if (TimeHelper.DurationTime(m_lastUpdateTime) > minUpdateTime)
            {
                // 방향전환
                StopDrag();
                StartDrag();
            }
            return;
        }

		if(m_lDragPositions.Count > 1)
		{
			// Vector3.Angle gives 0 to 180 degrees; a step of (10,0) followed by (0,10) gives 90,
			// above 45, so a new segment starts.
			Vector3 direction1 = m_lDragPositions.Last.Value - m_lDragPositions.Last.Previous.Value;
			Vector3 direction2 = mousePosition - m_lDragPositions.Last.Value;
			
			float angle = Vector3.Angle(direction1, direction2);
			
			if(angle > dragAngle)
			{
				// 방향전환
				StopDrag();
                StartDrag();
			}
		}
		
		// After a restart, StartDrag has already recorded this point, so the duplicate is skipped
		// and the segment holds one point with a zero current vector. A restart also reports
		// IsDraged and IsDragStarted in the same frame.
		AddDragPosition(mousePosition);

        m_lastUpdateTime = TimeHelper.time;


		// 한프레임인 경우에도 0이 리턴되지 않도록.
		if(m_lDragPositions.Count > 1)
		{
            // CurrentDragVector02 is thus the change in the segment span since the previous
            // recorded step; frames that record nothing leave both vectors as they were.
            m_beforeDragVector = m_currentDragVector;
			m_currentDragVector = m_lDragPositions.Last.Value - m_lDragPositions.First.Value;
			m_currentDragTime = TimeHelper.time - m_dragStartTime;
		}
		else
		{
            m_beforeDragVector = m_currentDragVector;
			m_currentDragVector = Vector3.zero;
			m_currentDragTime = 0;
		}
    }

    void AddDragPosition(Vector3 position)
    {
        if (m_lDragPositions.Count > 0)
        {
            // Keeping consecutive points distinct means direction1 in the angle test is never
            // zero.
            if (m_lDragPositions.Last.Value == position)
                return;
        }

        m_lDragPositions.AddLast(position);
    }
}
