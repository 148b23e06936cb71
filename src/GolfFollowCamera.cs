/*
 * Drives one scene camera through a per-round state machine. InitFollowCamera loads zoom limits,
 * distance, tilt, bounds and an intro clip from a RoundBase. SetTarget aims the camera at a ball
 * or other transform and turns following on, and LateUpdate then branches on m_CameraState to
 * following, one-finger drag panning, top-view dragging or server-driven movement. Zoom is the
 * height above the target, and the forward offset is kept in proportion to it through
 * m_ZoomDistance, with separate zoom values for the local player's turn and the opponent's. Shake,
 * hole-in zoom, slow zoom, throw-ball zoom, drag inertia and the top-view move run as coroutines
 * whose handles sit in fields, so StopForceCameraCoroutine or a new SetTarget can cancel them.
 */
using MiniGolfKing.Protocol;
using UnityEngine;
using System.Collections;
using System;

public class GolfFollowCamera : MonoBehaviourObject
{
    static GolfFollowCamera s_instance = null;

    public static GolfFollowCamera Instance
    {
        get
        {
            // Prefers an instance already in the scene and asks Utility.EditmodeCreateGameObject
            // for a new one only when the search finds none; the result is cached for later calls.
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(GolfFollowCamera)) as GolfFollowCamera;
                if (s_instance == null)
                {
                    s_instance = Utility.EditmodeCreateGameObject<GolfFollowCamera>("GolfFollowCamera");
                }
            }

            return s_instance;
        }
    }

    // Public member data
    public Transform m_Target = null;
    public WindEffect m_WindEffect = null;

    //--------------------------------------------------------
    // private member data
    //--------------------------------------------------------
    private bool m_ActiveCamera = false;
    /// <summary>
    /// Set when a single touch begins; it gates DragCamera and makes IsDragCamera true even before
    /// the finger has moved.
    /// </summary>
    private bool m_DragCameraReady = false;
    /// <summary>
    /// Set once a drag has actually moved the camera; while it is true, CameraUpdate no longer
    /// pulls the camera back to the target.
    /// </summary>
    private bool m_DragCamera = false;
    /// <summary>
    /// Set by a two-finger pinch and cleared once no fingers remain; while it is set, no drag can
    /// start.
    /// </summary>
    private bool m_ZoomIn = false;
    private bool m_ShakeCamera = false;
    private bool m_LookAtTarget = false;
    /// <summary>
    /// Zoom for the local player's turns; m_OpponentZoom below holds the zoom for the other
    /// player's turns, and the Zoom property picks between them by m_isMine.
    /// </summary>
    private float m_Zoom = 0f;
    private float m_OpponentZoom = 0f;
    public float m_Distance = 5f;

    public float m_SmoothTime = 7f;

    /// <summary>
    /// Tilt and yaw in degrees that FollowTarget applies after LookAt; a yaw of 180 turns the view
    /// toward -z, back at a target that sits behind the camera's +z offset.
    /// </summary>
    public float m_RotX = 75f;
    public float m_RotY = 180f;

    public float THROWBALLZOOMIN = 5f;
    public float THROWBALLZOOMSPEED = 3.0f;
    public float HOLEINCAMERAZOOM = 10.0f;
    public float HOLECAMERASPEED = 3.0f;
    public float SLOWCAMERASPEED = 10.0f;

    public float m_StartZoom = 20f;
    /// <summary>
    /// ZOOMINMAX is the lowest (closest) zoom and ZOOMOUTMAX the highest; InitFollowCamera
    /// overwrites both from the round data.
    /// </summary>
    public float ZOOMINMAX = 15f;
    public float ZOOMOUTMAX = 35f;

    /// <summary>
    /// Smallest viewport-space gap between the last two drag samples that starts drag inertia; it
    /// is also the divisor that scales how far the inertia carries.
    /// </summary>
    public float DRAGSPRINGSTARTVALUE = 0.05f;
    public float DRAGSPRING = 10f;
    public float DRAGSPRINGSPEED = 6f;   
    public float DRAGSPEED = 24f;
    public float DRAGSPEEDTOPVIEW = 100f;
    float m_FOV = 55f;
    float m_TopViewFOV = 130f;

    public float m_ShakeCameraTime = 0.5f;
    public float m_ShakeAmount = 0.5f;
    public float ONGREENCAMERASPEED = 5.0f;
    public float m_OnGreenZoomInRate = 0.8f;

    /// <summary>
    /// Tilt used by FollowTarget when it is called without the distance and height offset.
    /// </summary>
    float m_ZoomOutMaxRotX = 90f;
    Vector3 m_StartDragPos = Vector3.zero;
    float m_OriRotX = 75.0f;
    float m_OriSmoothTime = 7f;
    float m_OriDistance = 5f;
    Vector3 m_CameraStartPos = Vector3.zero;
    Camera m_Camera = null;
    IEnumerator m_ShakeCameraCorutine = null;
    /// <summary>
    /// Ratio of forward distance to zoom height. For example, a round distance of 5 with a start
    /// zoom of 20 gives 0.25, so zoom 30 places the camera 7.5 units forward.
    /// </summary>
    float m_ZoomDistance = 0f;
    bool m_isMine = false;

    bool m_isSlowCamera = false;
    /// <summary>
    /// Zoom to restore after a slow or throw-ball zoom; 0 means nothing is saved.
    /// </summary>
    float m_OriZoom = 0f;
    IEnumerator m_SlowCameraCoroutine = null;
    IEnumerator m_HoleinCameraCoroutine = null;
    IEnumerator m_CameraTopViewCoroutine = null;

    bool m_isThrowBallZoom = false;
    IEnumerator m_ThrowBallZoomInCoroutine = null;
    IEnumerator m_ThrowBallZoomOutCoroutine = null;

    AnimationClip m_CameraAniClip;

    Bounds m_Bounds = default(Bounds);
    /// <summary>
    /// False when the round's bounds have zero extents; in that case drag and inertia positions are
    /// left unclamped.
    /// </summary>
    bool m_isCameraBound = false;

    /// <summary>
    /// Minimum pixel distance a finger must move before a drag pans, and the dead zone for pinch
    /// changes.
    /// </summary>
    float m_PosGap = 1f;

    CommonDefine.FollowCameraState m_CameraState = CommonDefine.FollowCameraState.None;

    Action m_OnComplete = null;
    long m_TargetPID = 0;

    /// <summary>
    /// Target of the current server-driven path step; a speed of zero or below means no step is
    /// pending.
    /// </summary>
    float m_NextRotX = 0f;
    float m_NextFov = 0f;
    Vector3 m_NextPos = Vector3.zero;
    float m_NextMoveSpeed = -1f;
    float m_NextTime = 0f;

    /// <summary>
    /// The last two viewport offsets from the drag start, newest in m_PrevPos; their difference
    /// gives the inertia direction and strength.
    /// </summary>
    Vector3 m_PrevPos2 = Vector3.zero;
    Vector3 m_PrevPos = Vector3.zero;
    IEnumerator m_DragSpringCoroutine = null;

    //--------------------------------------------------------
    // Properties
    //--------------------------------------------------------
    public Camera MainCamera
    {
        get
        {
            return m_Camera;
        }
    }

    public bool IsThrowBallZoom
    {
        get { return m_isThrowBallZoom; }
    }

    public float Zoom
    {
        get
        {
            return m_isMine ? m_Zoom : m_OpponentZoom;
        }

        // Writes the zoom of whichever player's turn is current and recomputes m_Distance from it,
        // so height and forward offset stay proportional.
        set
        {
            if (m_isMine)
            {
                m_Zoom = value;
                m_Distance = m_Zoom * m_ZoomDistance;
            }
            else
            {
                m_OpponentZoom = value;
                m_Distance = m_OpponentZoom * m_ZoomDistance;
            }
        }
    }

    public bool IsHoleVisible
    {
        get
        {
            // True while the player has panned away, during the intro animation, or in either
            // top-view state.
            return m_DragCamera || IsRoundStart || IsCameraTopView;
        }
    }

    public bool IsCameraTopView
    {
        get { return m_CameraState == CommonDefine.FollowCameraState.CameraTopView || m_CameraState == CommonDefine.FollowCameraState.CameraTopViewMove; }
    }

    public bool IsRoundStart
    {
        get { return m_CameraState == CommonDefine.FollowCameraState.RoundStart; }
    }
    
    public CommonDefine.FollowCameraState CameraState
    {
        get { return m_CameraState; }
    }

    public bool IsDragCamera
    {
        get { return m_DragCameraReady || m_DragCamera; }
    }

    void Awake()
    {        
        // Keeps the inspector smooth time so InitFollowCamera and SetTarget can restore it after
        // SetSmoothTime has changed it.
        m_Camera = _gameObject.GetComponent<Camera>();
        m_OriSmoothTime = m_SmoothTime;
    }

    public void SetSmoothTime(float time)
    {
        m_SmoothTime = time;
    }

    public void GameEnd()
    {
        // Stops following and every coroutine running on this behaviour.
        SetActiveCamera(false);
        StopAllCoroutines();        
    }

    /// <summary>
    /// If disable, the camera will stop following the target object.
    /// </summary>
    public void SetActiveCamera(bool active)
    {
        m_ActiveCamera = active;
    }

    /// <summary>
    /// Call at the start of each round, before SetTarget. It cancels all coroutines, rebuilds the
    /// wind effect, reloads limits, tilt, distance and bounds, and leaves the camera inactive with
    /// no target.
    /// </summary>
    public void InitFollowCamera(RoundBase round)
    {
        StopAllCoroutines();

        CreateWindEffect(round.m_WindType);

        m_StartZoom = round.m_StartZoom;

        ZOOMINMAX = round.m_ZoominMax;
        // The hole-in zoom sits five below the zoom-in limit; a limit of 15 gives 10.
        HOLEINCAMERAZOOM = ZOOMINMAX - 5.0f;
        ZOOMOUTMAX = round.m_ZoomOutMax;

        m_OriRotX = round.m_CameraRotX;
        m_RotX = m_OriRotX;

        m_SmoothTime = m_OriSmoothTime;

        m_OriDistance = round.m_CameraDistance;
        m_Distance = m_OriDistance;

        m_Zoom = m_StartZoom;
        m_OpponentZoom = m_StartZoom;
        m_Target = null;
        m_isMine = false;

        // Both players start at m_StartZoom, so this ratio reproduces m_OriDistance at the start
        // zoom.
        m_ZoomDistance = m_OriDistance / m_StartZoom;

        if (_animation != null)
        {
            // Removes the previous round's clip before adding the new one, so the Animation
            // component does not pile up intro clips across rounds.
            if (m_CameraAniClip != null)
            {
                _animation.RemoveClip(m_CameraAniClip);
            }

            m_CameraAniClip = round.m_CameraAniClip;

            if (m_CameraAniClip != null)
            {
                _animation.AddClip(m_CameraAniClip, m_CameraAniClip.name);
            }
        }

        // Zero extents mean the round defines no limits, so clamping is turned off.
        if (round.m_Bounds.extents.sqrMagnitude <= 0)
        {
            m_isCameraBound = false;
        }
        else
        {
            m_isCameraBound = true;
        }

        m_Bounds = round.m_Bounds;
        m_CameraState = CommonDefine.FollowCameraState.None;

        m_TargetPID = 0;

        // Stays inactive until a SetTarget call turns it on.
        SetActiveCamera(false);
        m_OriZoom = 0f;

        m_LookAtTarget = false;

        m_ShakeCamera = false;
        m_ShakeCameraCorutine = null;

        m_isSlowCamera = false;
        m_isThrowBallZoom = false;
        m_SlowCameraCoroutine = null;
        m_CameraTopViewCoroutine = null;

        InitNextCameraPath();

        m_DragSpringCoroutine = null;
    }
    public void StopShakeCamera()
    {
        if (m_ShakeCameraCorutine != null)
        {
            StopCoroutine(m_ShakeCameraCorutine);
            m_ShakeCameraCorutine = null;
        }
        m_ShakeCamera = false;
    }
    public void ShakeCamera()
    {
        // Restarting the timer means each call shakes for m_ShakeCameraTime from that call.
        // FollowTarget applies the shake as a random offset each frame.
        if (null != m_ShakeCameraCorutine)
        {
            StopCoroutine(m_ShakeCameraCorutine);
        }

        m_ShakeCamera = true;
        m_ShakeCameraCorutine = StartShakeCameraCoroutine(m_ShakeCameraTime);
        StartCoroutine(m_ShakeCameraCorutine);
    }

    /// <summary>
    /// Ends the shake after the given time and drops the handle so StopShakeCamera has nothing left
    /// to stop.
    /// </summary>
    IEnumerator StartShakeCameraCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        m_ShakeCamera = false;
        m_ShakeCameraCorutine = null;
    }

    public void StartGame()
    {
        InitZoom();
    }

    public float StartCameraAnimation()
    {
        // With no Animation or no clip, it returns 0 and leaves the state unchanged.
        if (_animation == null || m_CameraAniClip == null)
        {
            return 0f;
        }

        string aniName = m_CameraAniClip.name;
        float ret = AnimationPlay(aniName);
        // In RoundStart, LateUpdate leaves the transform alone, so the clip drives the camera
        // without interference.
        m_CameraState = CommonDefine.FollowCameraState.RoundStart;

        // The clip length plus 0.1 s tells the caller how long to wait before taking control
        // again.
        return ret + 0.1f;
    }

    /// <summary>
    /// Cancels the slow, top-view, hole-in, throw-ball and shake coroutines and resets their flags.
    /// Drag inertia is left running, and m_OriZoom is kept so NextPlayRound can restore it later.
    /// </summary>
    public void StopForceCameraCoroutine()
    {
        if (m_SlowCameraCoroutine != null)
        {
            StopCoroutine(m_SlowCameraCoroutine);
            m_SlowCameraCoroutine = null;
            m_isSlowCamera = false;
        }

        if( m_CameraTopViewCoroutine != null )
        {
            StopCoroutine(m_CameraTopViewCoroutine);
            m_CameraTopViewCoroutine = null;
        }

        if (m_HoleinCameraCoroutine != null)
        {
            StopCoroutine(m_HoleinCameraCoroutine);
            m_HoleinCameraCoroutine = null;
        }

        StopThrowCameraCoroutine();
        StopShakeCamera();
    }

    public void NextPlayRound(GolfBall ball)
    {
        // The saved zoom is restored before m_isMine changes, so the Zoom setter writes it back
        // into the zoom of the player whose shot just ended.
        if (m_OriZoom > 0f)
        {
            Zoom = m_OriZoom;
        }

        m_OriZoom = 0f;
        // Must come before SetTarget, which reads Zoom and so depends on whose turn it is.
        m_isMine = GolfPlayerManager.Instance.IsMyTurn;

        SetTarget(ball);

        InitNextCameraPath();
    }

    /// <summary>
    /// Standard follow mode. It resets FOV, smooth time and tilt to the round defaults and
    /// recomputes distance from the current player's zoom, so any earlier special framing is
    /// discarded.
    /// </summary>
    public void SetTarget(GolfBall ball)
    {
        if (ball == null)
        {
            return;
        }

        StopForceCameraCoroutine();

        m_LookAtTarget = false;
        m_OnComplete = null;
        m_CameraState = CommonDefine.FollowCameraState.CurrentBall;
        m_TargetPID = ball.PID;
        SetActiveCamera(true);
        m_Target = ball._transform;

        m_Camera.fieldOfView = m_FOV;
        m_SmoothTime = m_OriSmoothTime;
        m_RotX = m_OriRotX;
        m_Distance = Zoom * m_ZoomDistance;
    }

    /// <summary>
    /// Used for special events. It keeps the current FOV, distance and smooth time, and stores
    /// OnComplete for FollowTarget to fire once the camera arrives, but only in the states listed
    /// by IsOnCompleteUseState.
    /// </summary>
    public void SetTarget(Transform target, float rotX, Action OnComplete, CommonDefine.FollowCameraState state)
    {
        if (target == null)
        {
            return;
        }

        StopForceCameraCoroutine();

        m_OnComplete = OnComplete;
        m_CameraState = state;
        SetActiveCamera(true);
        m_Target = target;
        m_RotX = rotX;
    }

    /// <summary>
    /// Like the transform overload, but it also records the ball's PID and keeps the current tilt.
    /// </summary>
    public void SetTarget(GolfBall ball, Action OnComplete, CommonDefine.FollowCameraState state)
    {
        if (ball == null)
        {
            return;
        }

        StopForceCameraCoroutine();

        m_OnComplete = OnComplete;
        m_CameraState = state;
        m_TargetPID = ball.PID;
        SetActiveCamera(true);
        m_Target = ball._transform;
    }

    /// <summary>
    /// States in which FollowTarget invokes the stored completion callback on arrival.
    /// </summary>
    public bool IsOnCompleteUseState()
    {
        switch (m_CameraState)
        {
            case CommonDefine.FollowCameraState.Seagull:
            case CommonDefine.FollowCameraState.UFO:
            case CommonDefine.FollowCameraState.LIGHTING:
            case CommonDefine.FollowCameraState.SIZEDOWN:
            case CommonDefine.FollowCameraState.SIZEUP:
            case CommonDefine.FollowCameraState.NUCLEAR:
                return true;
        }

        return false;
    }


    public void StartDragCamera(Vector3 pos)
    {
        // A drag can start only with exactly one touch, no pinch in progress, and in CurrentBall
        // or CameraTopView.
        if (!_activeSelf)
        {
            return;
        }

        if (m_ZoomIn)
            return;

        if (m_CameraState != CommonDefine.FollowCameraState.CurrentBall &&
            m_CameraState != CommonDefine.FollowCameraState.CameraTopView)
        {
            return;
        }

        if (Input.touchCount <= 0 || Input.touchCount >= 2)
            return;

        StopDragSpringCoroutine();

        m_DragCameraReady = true;
        // DragCamera offsets from these two start positions each frame. The samples are cleared so
        // a new touch never inherits inertia from the last one.
        m_StartDragPos = InputHelper.TouchPos;
        m_CameraStartPos = _position;
        m_PrevPos = Vector3.zero;
        m_PrevPos2 = Vector3.zero;
    }

    /// <summary>
    /// With false, m_DragCamera stays set and the camera stays where it was dragged. With true,
    /// following resumes on the next CameraUpdate.
    /// </summary>
    public void InitDrag(bool initDragCamera = false)
    {
        if (initDragCamera)
        {
            m_DragCamera = false;
        }

        m_DragCameraReady = false;
        m_StartDragPos = Vector3.zero;
        m_CameraStartPos = Vector3.zero;

        StopDragSpringCoroutine();
    }

    public void InitTouchInfo(bool isInitZoom = false)
    {
        // Zoom is reset only when leaving a normal-view drag; the top-view zoom is left as it was.
        if (isInitZoom && IsDragCamera &&
            m_CameraState != CommonDefine.FollowCameraState.CameraTopView &&
            m_CameraState != CommonDefine.FollowCameraState.CameraTopViewMove)
        {
            InitZoom();
        }

        SetCameraTopView(false);
        InitDrag(true);

        m_CameraState = CommonDefine.FollowCameraState.CurrentBall;
    }

    /// <summary>
    /// Runs after every Update of the frame, so the camera sees the target's position for that
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        if (m_Camera == null || !m_ActiveCamera)
            return;

        // The camera is frozen while the input manager reports the ball being held.
        if (InputManager.Instance.DragState == CommonDefine.DragStates.BallCatch)
        {
            return;
        }

        switch (m_CameraState)
        {
            // In these states the camera is moved by the intro animation or the hole-in coroutine,
            // so nothing is done here.
            case CommonDefine.FollowCameraState.RoundStart:
            case CommonDefine.FollowCameraState.HoleIn:
                break;

            case CommonDefine.FollowCameraState.ServerMove:
                UpdateServerMove();
                break;

            // While the top-view move runs, DragCamera returns early because it accepts only
            // CameraTopView. Dragging becomes possible once the coroutine switches the state.
            case CommonDefine.FollowCameraState.CameraTopViewMove:
            case CommonDefine.FollowCameraState.CameraTopView:
                DragCamera();
                break;

            default:
                CameraUpdate();
                break;
        }
    }

    void CameraUpdate()
    {
        // On the local turn without shake, a pinch takes priority and a drag is tried only when
        // TouchZoom handled nothing. The camera follows unless it has been panned away. The
        // opponent's turn, and any shake, ignore touch input.
        if (!m_LookAtTarget)
        {
            if (m_isMine == true)
            {
                if (m_ShakeCamera == false)
                {
                    if (TouchZoom() == false)
                        DragCamera();

                    if (m_DragCamera == false)
                    {
                        FollowTarget(m_Target, true, false);
                    }
                    else if (m_ZoomIn == true)
                    {
                        //// 줌만 진행
                        ZoomUpdate(m_Target);
                    }
                }
                else
                {
                    FollowTarget(m_Target, true, false);
                }

                // Clearing this flag once every finger is lifted lets a later drag start.
                if (Input.touchCount <= 0)
                    m_ZoomIn = false;
            }
            else
            {
                FollowTarget(m_Target, true);
            }
        }
        else
        {
            LookAtTarget(m_Target);
        }

    }

    /// <summary>
    /// Uses the same offset as FollowTarget but aims straight at the target, with no fixed tilt and
    /// yaw.
    /// </summary>
    void LookAtTarget(Transform target)
    {
        if (target == null)
            return;

        if (!_transform.gameObject.activeSelf)
            return;

        Vector3 newPos = Vector3.zero;

        Vector3 apply_distance = Vector3.forward * m_Distance;
        Vector3 apply_zoom = Vector3.up * this.Zoom;

        newPos = target.position + apply_distance + apply_zoom;

        // Moves a fraction smoothTime × delta of the remaining gap each frame; with 7 and a 0.016
        // s step, that is about 11%.
        _position = Vector3.Lerp(_position, newPos, m_SmoothTime * TimeHelper.CheckDeltaTime);
        _transform.LookAt(target);

    }

    /// <summary>
    /// Only the height follows the zoom; x and z stay where the drag left them.
    /// </summary>
    void ZoomUpdate(Transform target)
    {
        if (target == null)
            return;

        Vector3 newPos = _position;
        newPos.y = target.position.y + this.Zoom;

        _position = Vector3.Lerp(_position, newPos, m_SmoothTime * TimeHelper.CheckDeltaTime);
    }

    /// <summary>
    /// With the offset, the goal is the target plus m_Distance along world +z plus Zoom upward. A
    /// target at the origin with zoom 20 and distance 5 gives (0, 20, 5).
    /// </summary>
    void FollowTarget(Transform target, bool isOffset = true, bool isLookat = false)
    {
        if (!m_ActiveCamera)
            return;

        if (target == null)
            return;

        Vector3 newPos = Vector3.zero;

        if (isOffset == true)
        {
            Vector3 apply_distance = Vector3.forward * m_Distance;
            Vector3 apply_zoom = Vector3.up * this.Zoom;

            newPos = target.position + apply_distance + apply_zoom;
        }
        else
        {
            newPos = target.position;
        }

        if (m_ShakeCamera == true)
        {
            _position = Vector3.Lerp(_position, newPos, m_SmoothTime * TimeHelper.CheckDeltaTime);
            // The random offset of up to m_ShakeAmount is added after smoothing, so it jitters
            // around the eased position.
            _localPosition += UnityEngine.Random.insideUnitSphere * m_ShakeAmount;
        }
        else
        {
            _position = Vector3.Lerp(_position, newPos, m_SmoothTime * TimeHelper.CheckDeltaTime);
        }

        // LookAt is overridden by the fixed yaw and tilt unless isLookat is true, as in the
        // hole-in zoom, where the camera keeps aiming directly at the target.
        _transform.LookAt(target);

        if (!isLookat)
        {
            if (isOffset)
            {
                _rotation = Quaternion.AngleAxis(m_RotY, Vector3.up) * Quaternion.AngleAxis(m_RotX, Vector3.right);
            }
            else
            {
                _rotation = Quaternion.AngleAxis(m_RotY, Vector3.up) * Quaternion.AngleAxis(m_ZoomOutMaxRotX, Vector3.right);
            }
        }

        // Fires once the camera is within 0.1 units of its goal; the callback is cleared so it
        // runs only once.
        if (IsOnCompleteUseState() && Vector3.Distance(_position, newPos) < 0.1f)
        {
            if (m_OnComplete != null)
            {
                m_OnComplete();
                m_OnComplete = null;
            }
        }
    }

    /// <summary>
    /// Pans the camera from its drag-start position by the finger's offset, clamped to the round
    /// bounds. On release it may hand off to the inertia coroutine.
    /// </summary>
    bool DragCamera()
    {
        if (!m_DragCameraReady)
            return false;

        if (m_ZoomIn == true)
            return false;
 
        if (Input.touchCount >= 2)
            return false;

        if (m_CameraState != CommonDefine.FollowCameraState.CurrentBall &&
            m_CameraState != CommonDefine.FollowCameraState.CameraTopView)
        {
            return false;
        }

        if (InputManager.Instance.DragState == CommonDefine.DragStates.BallThrow)
            return false;       

        // On release, InitDrag(false) clears the ready flag so later frames return early, and
        // inertia starts only if the last two samples differ by at least DRAGSPRINGSTARTVALUE.
        if (InputHelper.IsPressUp && m_DragSpringCoroutine == null)
        {
            InitDrag(false);
            if (Vector3.Distance(m_PrevPos, m_PrevPos2) >= DRAGSPRINGSTARTVALUE)
            {
                m_DragSpringCoroutine = DragSpringCoroutine();
                StartCoroutine(m_DragSpringCoroutine);
            }
        }
        else if (InputHelper.IsPress && Vector3.Distance(InputHelper.TouchPos, m_StartDragPos) >= m_PosGap)
        {
            m_PrevPos2 = m_PrevPos;
            // The position is rebuilt from the start position each frame rather than added up. The
            // screen offset becomes a viewport fraction, with screen x mapped to world x and
            // screen y to world z.
            m_PrevPos = m_Camera.ScreenToViewportPoint(InputHelper.TouchPos - m_StartDragPos);
            Vector3 pos = m_CameraStartPos;
           
            if (m_CameraState == CommonDefine.FollowCameraState.CameraTopView)
            {
                pos.x += m_PrevPos.x * DRAGSPEEDTOPVIEW;
                pos.z += m_PrevPos.y * DRAGSPEEDTOPVIEW;
            }
            else
            {
                // Pans faster when zoomed out. With limits 15 and 35, zoom 15 gives 1, zoom 25
                // gives 1.5 and zoom 35 gives 2.
                float dragRate = 1f + (this.Zoom - ZOOMINMAX) / (ZOOMOUTMAX - ZOOMINMAX);
                pos.x += m_PrevPos.x * DRAGSPEED * dragRate;
                pos.z += m_PrevPos.y * DRAGSPEED * dragRate;
            }

            // Only x and z are clamped; height is left unchanged.
            if (m_isCameraBound)
            {
                if (pos.x < m_Bounds.min.x)
                    pos.x = m_Bounds.min.x;
                else if (pos.x >= m_Bounds.max.x)
                    pos.x = m_Bounds.max.x;

                if (pos.z < m_Bounds.min.z)
                    pos.z = m_Bounds.min.z;
                else if (pos.z >= m_Bounds.max.z)
                    pos.z = m_Bounds.max.z;
            }

            _position = pos;

            // The first real pan switches off following and shows the home button.
            if (m_DragCamera == false)
            {
                m_DragCamera = true;
                UIPopupPanelManager.Instance.SetVisibleHomeButton(true);
            }
        }

        return true;
    }

    private void StopDragSpringCoroutine()
    {
        if (m_DragSpringCoroutine != null)
        {
            StopCoroutine(m_DragSpringCoroutine);
            m_DragSpringCoroutine = null;
        }
    }

    IEnumerator DragSpringCoroutine()
    {
        // The drag direction uses viewport y as world z and is flattened so the slide stays level.
        Vector3 dir = m_PrevPos - m_PrevPos2;
        dir.z = dir.y;
        dir.y = 0;
        dir.Normalize();

        Vector3 destPos = _position;
        // The slide length scales with the last sample gap. With DRAGSPRING 10, a gap of 0.1
        // against a start value of 0.05 carries 20 units.
        destPos += dir * DRAGSPRING * (Vector3.Distance(m_PrevPos, m_PrevPos2) / DRAGSPRINGSTARTVALUE);

        Vector3 move = Vector3.zero;
        bool isBound = false;

        while(true)
        {
            move = Vector3.Lerp(_position, destPos, TimeHelper.updateDeltaTime * DRAGSPRINGSPEED);
            
            // Stops once within 0.01 units of the goal, or after the first frame that clamps
            // against a bound edge.
            if(Vector3.Distance(move, destPos) <= 0.01f)
            {
                break;
            }

            if (m_isCameraBound)
            {
                if (move.x < m_Bounds.min.x)
                {
                    move.x = m_Bounds.min.x;
                    isBound = true;
                }
                else if (move.x >= m_Bounds.max.x)
                {
                    move.x = m_Bounds.max.x;
                    isBound = true;
                }
                if (move.z < m_Bounds.min.z)
                {
                    move.z = m_Bounds.min.z;
                    isBound = true;
                }
                else if (move.z >= m_Bounds.max.z)
                {
                    move.z = m_Bounds.max.z;
                    isBound = true;
                }
            }
            _position = move;

            if (isBound)
                break;

            yield return null;
        }

        m_DragSpringCoroutine = null;
        // Called with no argument, so m_DragCamera stays set and the camera rests where the slide
        // ended.
        InitDrag();
    }

    /// <summary>
    /// Pinch zoom works only in CurrentBall, outside a throw and outside the in-game tutorial. It
    /// compares the current finger distance with last frame's distance, rebuilt from deltaPosition.
    /// </summary>
    bool TouchZoom()
    {
        if (m_CameraState != CommonDefine.FollowCameraState.CurrentBall)
            return false;

        if (InputManager.Instance.DragState == CommonDefine.DragStates.BallThrow)
            return false;

        if (MiniGolfAccountManager.Instance.IsTutorialIngame == true)
        {
            return false;
        }

        if (Input.touchCount >= 2)
        {
            Touch _touch_one = Input.GetTouch(0);
            Touch _touch_two = Input.GetTouch(1);

            if (_touch_one.phase == TouchPhase.Moved || _touch_two.phase == TouchPhase.Moved)
            {
                m_ZoomIn = true;

                float _zoom = 0f;

                var _distance_t = _touch_one.position - _touch_two.position;
                var _distance_t_1 = (_touch_one.position - _touch_one.deltaPosition) - (_touch_two.position - _touch_two.deltaPosition);

                _zoom = (_distance_t.magnitude - _distance_t_1.magnitude);

                // Any two-finger move returns true, even inside the dead zone, so CameraUpdate
                // does not also try a drag.
                if (Mathf.Abs(_zoom) <= m_PosGap)
                    return true;

                // The change is capped at ±2 per frame. Fingers 200 px apart after being 195 give
                // +5, capped to 2, which lowers Zoom by 2 and moves the camera closer.
                if (_zoom < -2)
                    _zoom = -2;
                else
                {
                    if (_zoom > 2)
                        _zoom = 2;
                }

                this.Zoom -= _zoom;

                if (this.Zoom < this.ZOOMINMAX)
                    this.Zoom = this.ZOOMINMAX;
                else
                {
                    if (this.Zoom >= this.ZOOMOUTMAX)
                    {
                        this.Zoom = this.ZOOMOUTMAX;
                    }
                }

                return true;
            }
        }

        return false;
    }

    float AnimationPlay(string name)
    {
        // Returns the clip length in seconds, or 0 when no clip with that name is registered.
        if (_animation != null)
        {
            AnimationClip clip = _animation.GetClip(name);
            if (clip != null)
            {
                _animation.Stop();
                _animation.Play(name);

                return clip.length;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Sets the current player's zoom back to the round start; the distance then matches the round
    /// default through m_ZoomDistance.
    /// </summary>
    void InitZoom()
    {
        Zoom = m_StartZoom;
        m_Distance = m_OriDistance;
    }

    public void SetCameraTopView(bool isEnable)
    {
        // Enabling first enters the move state and restarts the transition coroutine. Disabling
        // restores the normal FOV and lets following bring the position back.
        if (isEnable)
        {
            m_CameraState = CommonDefine.FollowCameraState.CameraTopViewMove;
            if (m_CameraTopViewCoroutine != null)
            {
                StopCoroutine(m_CameraTopViewCoroutine);
            }

            m_CameraTopViewCoroutine = CameraViewTopCoroutine();
            StartCoroutine(m_CameraTopViewCoroutine);
        }
        else
        {
            m_CameraState = CommonDefine.FollowCameraState.CurrentBall;
            if (m_CameraTopViewCoroutine != null)
            {
                StopCoroutine(m_CameraTopViewCoroutine);
                m_CameraTopViewCoroutine = null;
            }

            m_Camera.fieldOfView = m_FOV;
        }
    }

    /// <summary>
    /// Eases position, tilt toward 90° and FOV toward the top-view value by 5 × delta per frame.
    /// Once within 0.5 units it snaps all three and enters CameraTopView.
    /// </summary>
    IEnumerator CameraViewTopCoroutine()
    {
        Transform topview = RoundManager.Instance.GetTopViewPos();
        if (topview == null)
        {
            yield break;
        }

        Vector3 destPos = topview.position;
        float destRotateX = 90f;

        Vector3 euler = _transform.localEulerAngles;

        while (true)
        {
            _position = Vector3.Lerp(_position, destPos, TimeHelper.updateDeltaTime * 5f);
            euler.x = Mathf.Lerp(euler.x, destRotateX, TimeHelper.updateDeltaTime * 5f);
            _transform.localEulerAngles = euler;

            m_Camera.fieldOfView = Mathf.Lerp(m_Camera.fieldOfView, m_TopViewFOV, TimeHelper.updateDeltaTime * 5f);

            if (Vector3.Distance(_position, destPos) <= 0.5f)
                break;

            yield return null;
        }

        _position = destPos;
        euler.x = destRotateX;
        _transform.localEulerAngles = euler;

        m_Camera.fieldOfView = m_TopViewFOV;

        m_CameraState = CommonDefine.FollowCameraState.CameraTopView;
        m_CameraTopViewCoroutine = null;
    }

    /// <summary>
    /// LateUpdate then moves the camera only through packets applied by SetNextPath.
    /// </summary>
    public void SetCameraServerMove()
    {
        m_CameraState = CommonDefine.FollowCameraState.ServerMove;
    }

    public void SetNextPath(MiniGolfKing.Protocol.Pack_CameraAction packet)
    {
        // Sets a speed that covers the current gap in CommonDefine.PathUpdateTime. The deadline
        // adds 0.2 s of grace, after which UpdateServerMove clears the step and the camera holds
        // still.
        m_NextRotX = Utility.ClosestRot(_transform.eulerAngles.x, packet.f32RotationX);
        m_NextFov = packet.f32FieldOfView;
        m_NextPos = Utility.ServerPostoVector3(packet.cPos);
        m_NextMoveSpeed = Vector3.Distance(_position, m_NextPos) / CommonDefine.PathUpdateTime;
        m_NextTime = TimeHelper.time + CommonDefine.PathUpdateTime + 0.2f;
    }

    public void UpdateServerMove()
    {
        if (m_NextMoveSpeed <= 0f)
        {
            return;
        }

        // The same step size is used for position, FOV and tilt, so all three change by the same
        // amount per second.
        float moveAmt = TimeHelper.updateDeltaTime * m_NextMoveSpeed;

        _position = Vector3.MoveTowards(_position, m_NextPos, moveAmt);

        m_Camera.fieldOfView = Mathf.MoveTowards(m_Camera.fieldOfView, m_NextFov, moveAmt);

        Vector3 euler = _transform.eulerAngles;
        euler.x = Mathf.MoveTowards(euler.x, m_NextRotX, moveAmt);
        _transform.eulerAngles = euler;

        if (TimeHelper.time > m_NextTime)
        {
            InitNextCameraPath();
        }
    }

    public void InitNextCameraPath()
    {
        // A negative speed makes UpdateServerMove return at once until the next packet arrives.
        m_NextMoveSpeed = -1f;
        m_NextRotX = 0f;
        m_NextFov = 0f;
        m_NextPos = Vector3.zero;
        m_NextMoveSpeed = -1f;
    }

    /////////////////////////////
    // ZoomInOutCamera

    public void HoleInCamera()
    {
        // Starts only if no hole-in zoom is already running. It switches to HoleIn, so LateUpdate
        // leaves the camera to this coroutine alone.
        if (m_HoleinCameraCoroutine == null)
        {
            StopForceCameraCoroutine();
            m_CameraState = CommonDefine.FollowCameraState.HoleIn;
            m_HoleinCameraCoroutine = StartHoleInCameraCoroutine();
            StartCoroutine(m_HoleinCameraCoroutine);
        }
    }

    /// <summary>
    /// Eases the zoom down to HOLEINCAMERAZOOM while framing the hole. It ends early if the state
    /// leaves HoleIn, and at once if the round has no hole marker.
    /// </summary>
    IEnumerator StartHoleInCameraCoroutine()
    {
        Transform target = RoundManager.Instance.GetHoleCheck();
        if (target == null)
        {
            m_HoleinCameraCoroutine = null;
            yield break;
        }

        while (Zoom > HOLEINCAMERAZOOM)
        {
            if (m_CameraState != CommonDefine.FollowCameraState.HoleIn)
            {
                break;
            }

            Zoom = Mathf.Lerp(Zoom, HOLEINCAMERAZOOM, TimeHelper.CheckDeltaTime * HOLECAMERASPEED);
            FollowTarget(target, true, true);

            yield return null;
        }

        m_HoleinCameraCoroutine = null;
    }


    ////////////////////////////////////////////////////////////////////////////

    public void SlowCamera(bool isSlowCamera)
    {
        m_isSlowCamera = isSlowCamera;

        if (isSlowCamera)
        {
            if (m_SlowCameraCoroutine != null)
            {
                StopCoroutine(m_SlowCameraCoroutine);
            }

            StopThrowCameraCoroutine();
            // Saves the zoom only if nothing is saved yet, so a repeated call keeps the first
            // value.
            if (0f >= m_OriZoom)
            {
                m_OriZoom = this.Zoom;
            }

            m_SlowCameraCoroutine = StartSlowCameraCoroutine();
            StartCoroutine(m_SlowCameraCoroutine);
        }
    }

    /// <summary>
    /// The first loop zooms in toward ZOOMINMAX while slow mode lasts. The second waits for
    /// SlowCamera(false) and then eases back to the saved zoom. If the camera is deactivated first,
    /// the saved zoom is applied at once.
    /// </summary>
    IEnumerator StartSlowCameraCoroutine()
    {
        while (m_isSlowCamera == true)
        {
            if (Zoom <= ZOOMINMAX)
            {
                break;
            }

            Zoom = Mathf.Lerp(Zoom, ZOOMINMAX, TimeHelper.CheckDeltaTime * SLOWCAMERASPEED);
            yield return null;
        }

        while (m_ActiveCamera)
        {
            if (m_isSlowCamera == false)
            {
                Zoom = Mathf.Lerp(Zoom, m_OriZoom, TimeHelper.CheckDeltaTime * SLOWCAMERASPEED);

                if (Zoom >= (m_OriZoom - 0.01f))
                {
                    break;
                }
            }

            yield return null;
        }

        Zoom = m_OriZoom;
        m_OriZoom = 0f;
        m_SlowCameraCoroutine = null;
    }

    public void ThrowBallZoomInCamera()
    {
        // A throw zoom never interrupts a slow or hole-in zoom, and a second call is ignored while
        // one is running.
        if (m_SlowCameraCoroutine != null || m_HoleinCameraCoroutine != null)
        {
            return;
        }

        if (m_ThrowBallZoomInCoroutine == null)
        {
            m_ThrowBallZoomInCoroutine = StartThrowBallZoominCameraCoroutine();
            StartCoroutine(m_ThrowBallZoomInCoroutine);
        }
    }

    private IEnumerator StartThrowBallZoominCameraCoroutine()
    {
        m_isThrowBallZoom = true;
        // Saves the zoom that ThrowBallZoomOutCamera will return to.
        m_OriZoom = Zoom;

        // The target is five below the current zoom but not below the limit: 30 gives 25, while 17
        // gives 12, raised to 15.
        float destZoom = m_OriZoom - THROWBALLZOOMIN;
        if (destZoom < ZOOMINMAX)
        {
            destZoom = ZOOMINMAX;
        }

        while (Zoom > destZoom)
        {
            Zoom = Mathf.Lerp(Zoom, destZoom, TimeHelper.CheckDeltaTime * THROWBALLZOOMSPEED);
            yield return null;
        }

        m_ThrowBallZoomInCoroutine = null;
    }

    public void ThrowBallZoomOutCamera()
    {
        // Does nothing unless a zoom-in has started. Stopping the zoom-in first means the two
        // coroutines never fight over Zoom.
        if (m_isThrowBallZoom == false)
        {
            return;
        }

        if (m_ThrowBallZoomOutCoroutine == null)
        {
            StopThrowCameraCoroutine();
            m_ThrowBallZoomOutCoroutine = StartThrowBallZoomOutCameraCoroutine();
            StartCoroutine(m_ThrowBallZoomOutCoroutine);
        }
    }

    IEnumerator StartThrowBallZoomOutCameraCoroutine()
    {
        // Eases back until within 0.01 of the saved zoom, then snaps to it. It clears m_OriZoom so
        // NextPlayRound does not restore the zoom again.
        while (Zoom < (m_OriZoom - 0.01f))
        {
            Zoom = Mathf.Lerp(Zoom, m_OriZoom, TimeHelper.CheckDeltaTime * THROWBALLZOOMSPEED);
            yield return null;
        }

        Zoom = m_OriZoom;
        m_OriZoom = 0f;
        m_ThrowBallZoomOutCoroutine = null;
    }

    /// <summary>
    /// Cancels either throw-ball zoom and clears the flag that allows a zoom-out.
    /// </summary>
    void StopThrowCameraCoroutine()
    {
        if (m_ThrowBallZoomInCoroutine != null)
        {
            StopCoroutine(m_ThrowBallZoomInCoroutine);
            m_ThrowBallZoomInCoroutine = null;
        }
        if (m_ThrowBallZoomOutCoroutine != null)
        {
            StopCoroutine(m_ThrowBallZoomOutCoroutine);
            m_ThrowBallZoomOutCoroutine = null;
        }

        m_isThrowBallZoom = false;
    }

    private void CreateWindEffect(CommonDefine.WindTypes windtype)
    {
        // Cleared first, so a wind type without an effect leaves no stale reference.
        m_WindEffect = null;

        GameObject effect = GolfEffectManager.Instance.CreateWindEffect(windtype);
        if (effect != null)
        {
            // Parenting to the camera and resetting the local transform keeps the effect centered
            // in view as the camera moves.
            effect.transform.parent = _transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localRotation = Quaternion.identity;
            effect.transform.localScale = Vector3.one;

            m_WindEffect = effect.GetComponent<WindEffect>();
            m_WindEffect.SetActive(true);
        }
    }

    public void SetWindEffet(Vector3 dir, float power)
    {
        // Has no effect when the round has no wind effect.
        if (m_WindEffect != null)
        {
            m_WindEffect.SetWindEffet(dir, power);
        }
    }
}
