/*
 * Drives per-frame touch handling through a drag state machine, running only after
 * SetActive(true). On a press it raycasts from the UI camera against m_UILayer; a press off the UI
 * in the None state starts a camera drag. In BallCatch, entered through SetBallCatch, it tracks
 * the last touch until release, then ends the ball drag there.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private static InputManager s_instance = null;
	
	public LayerMask m_UILayer;
	
	bool		m_isActivated = false;
	
	CommonDefine.DragStates m_DragState = CommonDefine.DragStates.None;
	Vector3 m_DragStartPos = Vector3.zero;
	Vector3 m_DragLastPos = Vector3.zero;
	
	public Vector3 DragStartPos
	{
		get
		{
			return m_DragStartPos;
		}
		set
		{
			m_DragStartPos = value;
		}
	}
	
	public Vector3 DragLastPos
	{
		get
		{
			return m_DragLastPos;
		}
		set
		{
			m_DragLastPos = value;
		}
	}

	public CommonDefine.DragStates DragState
	{
		get
		{
			return m_DragState;
		}
		set
		{
			m_DragState = value;
		}
	}

	public static InputManager Instance
	{
		get
		{
			if( null == s_instance )
			{
				s_instance = FindObjectOfType( typeof(InputManager) ) as InputManager;
				
				if( null == s_instance )
				{
					s_instance = Utility.EditmodeCreateGameObject<InputManager>( "InputManager" ) ;
				}
			}
			
			return s_instance;
		}	
	}
	
	void Awake()
	{
		s_instance = this;
	}
	
	void Update()
	{
		if(!m_isActivated)
			return;
		
		// Stays -1 when no UI was hit or no raycast ran.
		int hitLayer = -1;
		bool IsPressed = InputHelper.IsPressed;
		bool IsClick = InputHelper.IsPress;
		
		if(IsPressed)
		{
			// Raycasts only for a single touch or while idle, so multi-touch during a drag skips
			// UI detection.
			if(Input.touchCount == 1 || m_DragState == CommonDefine.DragStates.None)
			{
				RaycastHit hit;
				hitLayer = ValidTouch(InputHelper.TouchPos, out hit);
			}
		}
		
		switch(m_DragState)
		{
		case CommonDefine.DragStates.None:
		default:
			{
				if(IsPressed)
				{
					if(hitLayer < 0 || ( -1 == hitLayer)) //NGUI Layer가 아니면(-1) 배경
						GolfFollowCamera.Instance.StartDragCamera(InputHelper.TouchPos);
					else
						GolfFollowCamera.Instance.InitDrag(false);
				}
			}
			break;

		case CommonDefine.DragStates.BallCatch:
			{
				// A second finger cancels the ball drag.
				if(Input.touchCount>=2)
				{
					GolfBallController.Instance.DragCancel();
				}
				else 
				{
				    if(IsClick)
						m_DragLastPos = InputHelper.TouchPos;
					else
						GolfBallController.Instance.OnDragEnd(m_DragLastPos);
				}
			}
			break;
		
		case CommonDefine.DragStates.BallThrowReady:
			break;

		case CommonDefine.DragStates.BallThrow:
			{
				if( GolfFollowCamera.Instance.IsDragCamera )
					GolfFollowCamera.Instance.InitTouchInfo();
			}
			break;
		}
		
		// Presses off the UI before the round starts and outside the local turn go to the
		// opponent-turn handler.
		if(hitLayer < 0 && IsPressed && !GolfFollowCamera.Instance.IsRoundStart && !GolfPlayerManager.Instance.IsMyTurn)
			UIPopupPanelManager.Instance.ClickOpponentTurn(InputHelper.TouchPos);
		
		if(IsClick)
			UIPopupPanelManager.Instance.HideResultGuide();			
	}
	
	public void SetBallCatch()
	{
		m_DragStartPos = InputHelper.TouchPos;
		m_DragLastPos = m_DragStartPos;
		m_DragState = CommonDefine.DragStates.BallCatch;
	}
	
	public void Reset()
	{
		m_DragState = CommonDefine.DragStates.None;
		m_DragStartPos = Vector3.zero;
		m_DragLastPos = Vector3.zero;
	}
	
	public void SetActive(bool _active)
	{
		m_isActivated	= _active;
		Reset();
	}
	
	/// <summary>
	/// Returns the mask value as an int when the ray hits within 100 units, else -1; callers only
	/// test its sign.
	/// </summary>
	public int ValidTouch(Vector3 pos, out RaycastHit hit)
	{
		Ray ray	= PrefabManager.Instance.UI2DCamera.ScreenPointToRay ( pos );
		if ( Physics.Raycast ( ray, out hit, 100.0f, ( int ) m_UILayer ) )
		{
			return ( int ) m_UILayer;
		}
		return -1;
	}
}
