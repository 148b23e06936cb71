/*
 * Runs one minigolf ball in two modes: local physics when this client simulates the shot, or
 * server-sent path points blended along a curve when m_isServerMove is set. In local mode
 * FixedUpdate applies spin, wind, a rising drag and a delayed stop check. Collision and trigger
 * callbacks sort contacts by tag into stage-type tracking, obstacle reactions, scoring and
 * coroutine-driven forced moves. Each gameplay event goes through EventProcessing, which sends it
 * to the network and to GolfBallController. Initialize must run once first, CreateBall loads
 * equipment stats and skills, and Clear stops every coroutine before resetting all state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GolfBall : MonoBehaviourObject
{
    /// <summary>
    /// Once the ball is within this distance of the hole check position, SlowCameraUpdate starts
    /// sweeping ahead for the hole.
    /// </summary>
    public float HoleSlowDistance = 3f;
    /// <summary>
    /// InitStartBall arms the slow-motion sequence only when the shot starts at least this far from
    /// the hole check position. SlowCameraUpdate also uses it as the length of its forward sphere
    /// cast.
    /// </summary>
    public float AcitiveHoleSlowDistance = 3f;
    /// <summary>
    /// Minimum speed a normal-size ball needs inside the HoleCheck trigger to get the 3-unit nudge
    /// toward the cup.
    /// </summary>
    public float m_AutoHoleInMinPower = 1f;
    public float NEED_BALLTRAIL = 2f;
    /// <summary>
    /// Shared speed threshold for impact reactions. It gates wall and box events, water skip versus
    /// sinking, glass breaking, drop events and the spring-wall bounce effect.
    /// </summary>
    public float m_WallEffect = 3f;
    /// <summary>
    /// Velocity multiplier applied on contact with a SpringWall-tagged collider.
    /// </summary>
    public float m_SpringWallAdd = 1.2f;

    /// <summary>
    /// Smallest shadow scale. The shadow never shrinks below this, however far the ground is.
    /// </summary>
    public float m_Near = 0.2f;
    /// <summary>
    /// Greatest ground distance at which the shadow shows. Scale is (m_Far - distance) / m_Far:
    /// with the default 20, ground 5 below gives 0.75, and ground 18 below gives 0.1, which is
    /// raised to m_Near (0.2).
    /// </summary>
    public float m_Far = 20f;

    /// <summary>
    /// Lifts the shadow slightly above the ground hit point.
    /// </summary>
    public Vector3 m_Offeset = new Vector3(0f, 0.02f, 0f);

    public GolfBallTrail m_BallTrailParticle;
    public SphereCollider m_BallCollider;

    public Renderer m_Renderer;
    public Transform m_tfShadow;

    /// <summary>
    /// Local position of the last rest. StopBall(true) returns the ball here after a fall.
    /// InitStartBall and every StopBall refresh it.
    /// </summary>
    private Vector3 m_PrevPos = Vector3.zero;
    private Vector3 m_StartPos = Vector3.zero;

    /// <summary>
    /// Speed at or below which the drag ramp and stop checks begin. A NeedBallStop area sets it
    /// from the area's value, and leaving that area sets it back to 1.
    /// </summary>
    private float m_NeedBallStop = 1f;
    /// <summary>
    /// Baseline drag values, captured in Initialize. They are restored whenever the ball speeds up
    /// past m_NeedBallStop, starts a shot or stops.
    /// </summary>
    private float m_OriginDrag = 0.5f;
    private float m_OriginAngularDrag = 0.5f;

    bool m_isFirst = false;
    bool m_isServerMove = false;
    /// <summary>
    /// Cleared when the ball leaves a Ground collider, so the next Ground contact raises a drop
    /// event once per landing.
    /// </summary>
    bool m_isOnGround = true;

    long m_PID = 0;
    int m_BallID = 0;

    /// <summary>
    /// Per-stage force caps read by GetMaxPower. Size-up scales them, and size-down, recovery and
    /// InitBall reset them to the controller defaults.
    /// </summary>
    float m_MaxForce = 30f;
    float m_TopographyMaxForce = 20f;
    float m_GreenMaxForce = 10f;
    float m_FairwayMaxForce = 18f;

    /// <summary>
    /// Stays true from InitStartBall until StopBall. IsBallStop and the ball-hit checks use it to
    /// tell a shot in progress from a resting ball.
    /// </summary>
    bool m_isRoll = false;
    bool m_isFall = false;
    bool m_isWaterFall = false;
    /// <summary>
    /// Set by FixedUpdate once the body moves. While it is true, spin, wind, drag ramping and stop
    /// detection run each physics step.
    /// </summary>
    bool m_isNeedBallStop = false;
    bool m_isHole = false;
    /// <summary>
    /// Speed at or below which resting on an OB collider raises BottomBall.
    /// </summary>
    const float NEED_BALLSTOP = 1f;
    bool m_isFallSound = false;
    bool m_isBallTrail = false;

    /// <summary>
    /// Copied from the rigidbody in Initialize. The bunker threshold is twice it, so a ball in sand
    /// is declared stopped at a higher speed.
    /// </summary>
    float m_SleepThreshold = 0.07f;
    float m_BunkerSleepThreshold = 0.1f;

    /// <summary>
    /// Area flags set by AreaAttribute triggers. They turn off the drag ramp and wind while the
    /// ball is inside the area, and each shot starts with both cleared.
    /// </summary>
    bool m_isNoAddDrag = false;
    bool m_isNoWind = false;
    /// <summary>
    /// Set when a shot starts from a bunker. The first Sand contact of that shot is ignored and
    /// clears it, so leaving the bunker does not count as landing in sand.
    /// </summary>
    bool m_isBunkerShot = false;

    bool m_isBunkerPassEffect = false;

    float m_LightningValue = 0f;

    AudioSource m_RollAudioSource = null;

    IEnumerator m_StartWaterPass;

    /// <summary>
    /// Size animation state. LateUpdate moves m_CurrSize toward m_DestSize. AddForce and
    /// AddForceFromForceDirection also scale force by m_DestSize when it is at least 1. InitBall
    /// leaves m_DestSize at 0, so there is no scaling until a size item is used.
    /// </summary>
    bool m_isChangeSizeBall = false;
    bool m_isBallRecovery = false;

    float m_CurrSize = 1f;
    float m_DestSize = 0f;

    float m_OriMass = 1f;

    IEnumerator m_StartStopBall;

    IEnumerator m_StartWaterFall;

    /// <summary>
    /// Current and previous stage types. InStageTypeRefresh and InCheckStageType compare them to
    /// put the ball back after OB or water and to report changes.
    /// </summary>
    EBallState m_InPrevStageType = EBallState.None;
    EBallState m_InStageType = EBallState.Tee;
    /// <summary>
    /// True while resting against another ball or a glass wall. StartBall then resolves the hit
    /// itself with a sphere cast instead of relying on the contact.
    /// </summary>
    bool m_isStayBall = false;
    bool m_isStayGlassWall = false;


    /// <summary>
    /// Spin set by SetSpin and cleared by StopBall. The angle is in degrees around the vertical
    /// axis.
    /// </summary>
    bool m_isSpin;
    int m_SpinAngle;
    float m_SpinPower;

    /// <summary>
    /// Slow-motion state: 0 is off, 1 is armed, 2 is slowed, 3 is watching for the ball passing the
    /// cup, and 4 is done. m_PrevDistance holds the reference distance for steps 2 and 3.
    /// </summary>
    byte m_SlowCameraStep = 0;
    float m_PrevDistance;

    /// <summary>
    /// Written by CheckBottom from the ground straight below. Bottom ground turns off spin and
    /// wind, and hole ground changes the levitation rule.
    /// </summary>
    bool m_isBottom;
    bool m_isHoleArea = false;

    Vector3 m_OriScale = Vector3.one;

    Renderer m_ShadowRenderer;

    Quaternion m_OriShadowRot = Quaternion.identity;

    /// <summary>
    /// Distance from 0.1 above the ball centre down to the ground. It is 9999 when nothing is
    /// below, and IsLevitation reads it.
    /// </summary>
    float m_HitDistance;

    Color m_ShadowColor = Color.gray;

    /// <summary>
    /// Remaining blocks against bombs and ball hits. Each block subtracts one, and each change is
    /// copied into m_DicBallSkillInfo under the ball's equip ID.
    /// </summary>
    int m_BombDefense = 0;
    int m_BallDefense = 0;

    EquipItemInfo m_EquipClubInfo = null;
    EquipItemInfo m_EquipBallInfo = null;

    /// <summary>
    /// Remaining defense counts, keyed by equip reference ID. OnSkillTypeCheck reads this before
    /// the skill tables, so reloading the same ball keeps used-up counts. InitBall empties it.
    /// </summary>
    Dictionary<int, BallSkillInfo> m_DicBallSkillInfo = new Dictionary<int, BallSkillInfo>();

    /// <summary>
    /// Skill values taken from the ball's DicSkills by OnSkillTypeCheck. The wind value is a
    /// percentage taken off wind power.
    /// </summary>
    int m_BallSkillWindValue = 0;
    int m_HorizontalSpin = 0;
    int m_VerticalSpin = 0;
    int m_MorePower = 0;

    bool m_isShadow = false;

    /// <summary>
    /// Unit direction from curve start to curve end. In server mode SlowCameraUpdate sweeps along
    /// it, since there is no rigidbody velocity.
    /// </summary>
    Vector3 m_ServerBallDir = Vector3.zero;

    /// <summary>
    /// Position and rotation curves between server path points. A start time or total time of -1
    /// means no path is active, and UpdatePath then does nothing.
    /// </summary>
    Bezier3 m_BezierPos = new Bezier3();
    Bezier3 m_BezierRot = new Bezier3();
    float m_BezierStartTime = -1f;
    float m_NextTotalTime = -1f;

    IEnumerator m_QuickSandCoroutine;
    bool m_isQuickSand = false;

    public bool IsCatapult { set { m_isCatapult = value; } }

    public bool IsArcPosMove { set { m_isArcPosMove = value; } }

    IEnumerator m_TornadodCoroutine;
    bool m_isTornado = false;
    public bool IsTornado { set { m_isTornado = value; } }


    IEnumerator m_CatapultCouroutine;
    bool m_isCatapult = false;

    IEnumerator m_CannonCoroutine;
    bool m_isCannonBall = false;

    IEnumerator m_ArcPosMoveCoroutine;
    bool m_isArcPosMove = false;

    IEnumerator m_OBBallCoroutine;
    bool m_isOBBall = false;

    float m_CurrTimeRate = 0f;


    public bool IsCannonBall { set { m_isCannonBall = value; } }

    public bool IsQuickSand { set { m_isQuickSand = value; } }

    public bool IsServerMove { get { return m_isServerMove; }  set { m_isServerMove = value; } }

    public bool IsWaterFall { get { return m_isWaterFall; } set { m_isWaterFall = value; } }

    public bool IsFirst { get => m_isFirst; set => m_isFirst = value; }

    public int BallSkillWindValue { get { return m_BallSkillWindValue; } }

    public int HorizontalSpin { get { return m_HorizontalSpin; } }

    public int VerticalSpin { get { return m_VerticalSpin; } }

    public int MorePower { get { return m_MorePower; } }


    public EquipItemInfo EquipClubInfo { get => m_EquipClubInfo; set => m_EquipClubInfo = value; }

    public EquipItemInfo EquipBallInfo { get => m_EquipBallInfo; set => m_EquipBallInfo = value; }

    /// <summary>
    /// True after the ball has been classified into OB or water.
    /// </summary>
    public bool IsInCurrStageOB { get => m_InStageType == EBallState.OB || m_InStageType == EBallState.Water; }

    public EBallState InCurrStageType { get => m_InStageType; set => m_InStageType = value; }
    public EBallState InPrevStageType { get => m_InPrevStageType; }
    public bool IsFall { get => m_isFall; }

    public bool IsHoleIn { get => m_isHole; set => m_isHole = value; }

    public bool IsStayBall { set => m_isStayBall = value; }

    /// <summary>
    /// Compares the current x scale with the scale captured in Initialize. Size-down and recovery
    /// animations count as not enlarged.
    /// </summary>
    public bool IsSizeUP { get => _transform.localScale.x > m_OriScale.x; }

    public Vector3 PrevPos { get => m_PrevPos; set => m_PrevPos = value; }

    public float LightningValue { get => m_LightningValue; }
    public bool IsRoll { get { return m_isRoll; } }

    /// <summary>
    /// A fallen ball always counts as stopped. Otherwise the ball is stopped only when it is not
    /// rolling and no stop is pending. After InitStartBall this stays false until StopBall runs.
    /// </summary>
    public bool IsBallStop
    {
        get
        {
            if (m_isFall)
                return true;
            if (!m_isRoll && !m_isNeedBallStop)
                return true;

            return false;
        }
    }

    public bool isBallRecovery { get { return m_isBallRecovery; } set { m_isBallRecovery = value; } }

    public long PID { get { return m_PID; } }

    public int BombDefense { get { return m_BombDefense; } }
    public int BallDefense { get { return m_BallDefense; } }

    /// <summary>
    /// Saves the rigidbody's mass, drag and sleep threshold and the ball's scale as the baselines
    /// every reset returns to. It then finds the shadow renderer and hides the ball.
    /// </summary>
    public void Initialize()
    {
        if (_rigidbody != null)
        {
            m_OriMass = _rigidbody.mass;

            m_OriginDrag = _rigidbody.drag;
            m_OriginAngularDrag = _rigidbody.angularDrag;
            m_SleepThreshold = _rigidbody.sleepThreshold;
            // Bunker stop speed is twice the normal sleep threshold. For example, 0.07 gives 0.14.
            m_BunkerSleepThreshold = m_SleepThreshold * 2f;
        }

        m_OriScale = _transform.localScale;

        if (m_tfShadow != null)
        {
            m_isShadow = true;

            // The shadow renderer may sit on the shadow transform or on a child. Its material
            // colour is kept so CheckBottom can change only the alpha.
            m_ShadowRenderer = m_tfShadow.GetComponent<Renderer>();
            if (m_ShadowRenderer == null)
                m_ShadowRenderer = m_tfShadow.GetComponentInChildren<Renderer>();
            if (m_ShadowRenderer != null)
                m_ShadowColor = m_ShadowRenderer.material.color;

            // Reapplied in every CheckBottom so the shadow keeps this world rotation whatever the
            // ball does.
            m_OriShadowRot = m_tfShadow.rotation;
        }
        else
        {
            m_isShadow = false;
        }

        SetActive(false);
    }

    /// <summary>
    /// Runs the size animation after physics. The direction is picked each frame by comparing the
    /// current size with the target.
    /// </summary>
    void LateUpdate()
    {
        if (m_isChangeSizeBall)
        {
            if (m_CurrSize < m_DestSize)
                SizeUpBall();
            else
                SizeDownBall();
        }
    }

    /// <summary>
    /// Physics-step driver. In local mode it updates speed effects and stop detection. Both modes
    /// update the slow-motion camera and the ground probe.
    /// </summary>
    void FixedUpdate()
    {
        // Server-driven balls skip local physics handling entirely.
        if (!m_isServerMove)
        {
            if (_rigidbody == null)
                return;

            //강제이동 스킬사용시
            if (IsForceMove())
            {
                if (m_StartStopBall != null)
                {
                    StopCoroutine(m_StartStopBall);
                    m_StartStopBall = null;
                }
            }
            else
            {
                float magnitude = _rigidbody.velocity.magnitude;

                // The speed effects and stop detection below run only after the shot has begun
                // moving.
                if (m_isNeedBallStop)
                {
                    //부양체
                    if (IsLevitation())
                    {
                        // A floating ball that slows below 1 is pushed 1 unit more along its
                        // velocity, or down if it has none, and its drag is reset. The local speed
                        // is raised by 1 so the checks below treat it as moving: 0.4 becomes 1.4,
                        // which is above the default stop speed of 1.
                        if (magnitude < 1f)
                        {
                            AddForceFromForceDirection(1f, _rigidbody.velocity.magnitude > 0f ? _rigidbody.velocity.normalized : -Vector3.up, false, true);
                            _rigidbody.drag = m_OriginDrag;
                            _rigidbody.angularDrag = m_OriginAngularDrag;
                            magnitude++;
                        }
                    }
                    else if (!m_isBottom && m_isSpin)
                    {
                        if (magnitude > GolfBallController.Instance.NeedSpinStop)
                            CaculateCurveSpin(magnitude);
                    }

                    // Wind acts only with positive wind, wind enabled, no no-wind area, no bottom
                    // ground below, and speed above the controller's wind cutoff.
                    if (GolfBallController.Instance.WindPower > 0f && !m_isNoWind && !m_isBottom && GolfBallController.Instance.IsWind && magnitude > GolfBallController.Instance.NeedWindStop)
                        CaculateCurveWind(magnitude);

                    // Moving fast again: return to baseline drag and cancel any pending stop
                    // check.
                    if (magnitude > m_NeedBallStop)
                    {
                        _rigidbody.drag = m_OriginDrag;
                        _rigidbody.angularDrag = m_OriginAngularDrag;
                        if (m_StartStopBall != null)
                        {
                            StopCoroutine(m_StartStopBall);
                            m_StartStopBall = null;
                        }
                    }
                    else if (magnitude <= m_NeedBallStop && m_StartStopBall == null)
                    {
                        if (!m_isNoAddDrag)
                        {
                            _rigidbody.drag += 0.1f;
                            _rigidbody.angularDrag += 0.1f;
                        }

                        if (m_InStageType == EBallState.Bunker)
                        {
                            if (magnitude <= m_BunkerSleepThreshold)
                                StartStopBall();
                        }
                        else if (magnitude <= m_SleepThreshold)
                            StartStopBall();
                    }

                    // Once per shot, a 15-unit ray along the velocity looks for bottom ground. If
                    // it finds some, it plays the ball-out sound and reports the fall to the UI
                    // early. InitStartBall resets the flag.
                    if (!m_isFallSound)
                    {
                        RaycastHit hitInfo;
                        if (Physics.Raycast(_position, _rigidbody.velocity.normalized, out hitInfo, 15f))
                        {
                            if (hitInfo.collider != null && hitInfo.collider.CompareTag("bottom"))
                            {
                                m_isFallSound = true;
                                GolfBallController.Instance.PlaySound(CommonDefine.MiniGolfSoundTypes.BallOut);
                                UIPopupPanelManager.Instance.SetBallFall(m_PID);
                            }
                        }
                    }
                }



                // Because && binds tighter than ||, this is true either when no stop is pending
                // and speed is at or above the sleep threshold, or whenever the body is not
                // kinematic. It marks the shot as moving and turns on the trail.
                if (!m_isNeedBallStop && magnitude >= _rigidbody.sleepThreshold || !_rigidbody.isKinematic)
                {
                    m_isNeedBallStop = true;
                    if (!m_isBallTrail)
                        SetVisibleTrail(true);
                }


                SlowCameraUpdate(magnitude);
            }
        }
        else
        {
            // A server-driven ball passes a fixed speed of 5. With HoleSlowDistance 3, step 1
            // would request a time scale of 3 × 1.13 / 5 ≈ 0.68.
            SlowCameraUpdate(5f);
        }


        // The ground probe runs every step in both modes, so the bottom, hole-area and shadow
        // state stay current.
        CheckBottom();
    }

    /// <summary>
    /// Casts a ray straight down from 0.1 above the ball centre, with no length limit. It stores
    /// the ground distance and surface tags, then places, scales and fades the shadow.
    /// </summary>
    void CheckBottom()
    {
        RaycastHit hitInfo;

        Vector3 pos = _position;
        pos.y += 0.1f;

        bool fRaycast = Physics.Raycast(pos, -Vector3.up, out hitInfo, float.MaxValue);

        // If the ray hits nothing, only the distance changes to 9999. The bottom and hole-area
        // flags keep their previous values.
        if (fRaycast)
        {
            m_HitDistance = hitInfo.distance;
            if (hitInfo.collider != null)
            {
                m_isBottom = hitInfo.collider.CompareTag("bottom");
                m_isHoleArea = hitInfo.collider.CompareTag("Hole");
            }
        }
        else
        {
            m_HitDistance = 9999f;
        }

        // The shadow shows only over ground within m_Far that is not bottom. Otherwise its alpha
        // is set to 0 and its position is left as it was.
        if (m_isShadow)
        {
            if (fRaycast && m_HitDistance <= m_Far && !m_isBottom)
            {
                float dis = (m_Far - hitInfo.distance) / m_Far;
                if (dis > m_Near)
                {
                    m_tfShadow.localScale = dis * Vector3.one;
                }
                else
                {
                    m_tfShadow.localScale = m_Near * Vector3.one;
                }

                m_ShadowColor.a = 1f;
                m_tfShadow.position = hitInfo.point + m_Offeset;
            }
            else
            {
                m_ShadowColor.a = 0f;
            }

            if (m_ShadowRenderer != null)
                m_ShadowRenderer.material.color = m_ShadowColor;

            m_tfShadow.rotation = m_OriShadowRot;
        }
    }


    /// <summary>
    /// Wind power less the ball's wind-resistance percentage. For example, wind 4 with skill 25
    /// gives 4 − 4 × 0.25 = 3. Without the skill the full wind is returned.
    /// </summary>
    float GetLastWindValue()
    {
        if (m_BallSkillWindValue > 0)
        {
            return GolfBallController.Instance.WindPower - (GolfBallController.Instance.WindPower * ((float)m_BallSkillWindValue * 0.01f));
        }
        return GolfBallController.Instance.WindPower;
    }
    /// <summary>
    /// After OB or water the stage goes back to the one saved before, where the ball is placed
    /// again. Any other stage is saved as the new previous stage.
    /// </summary>
    public void InStageTypeRefresh()
    {
        if (m_InStageType == EBallState.OB || m_InStageType == EBallState.Water)
            m_InStageType = m_InPrevStageType;
        else
            m_InPrevStageType = m_InStageType;
    }

    /// <summary>
    /// Reports the current stage on round 1 or when it differs from the last saved stage. Otherwise
    /// it returns None, meaning no change.
    /// </summary>
    public EBallState InCheckStageType()
    {
        if (GolfPlayerManager.Instance.CurrRound == 1 || m_InStageType != m_InPrevStageType)
        {
            return m_InStageType;
        }

        return EBallState.None;
    }

    /// <summary>
    /// Stores spin for the shot. CaculateCurveSpin uses it every physics step until StopBall clears
    /// it.
    /// </summary>
    public void SetSpin(int spinAngle, float spinPower)
    {
        m_isSpin = true;
        m_SpinPower = spinPower;
        m_SpinAngle = spinAngle;
    }

    /// <summary>
    /// Resets per-shot state before a shot: stop and fall flags, area flags, drag baselines and the
    /// fall sound. It also decides whether slow motion is armed and shows a hit effect for the
    /// surface. The effect size is power / max power; for example, 15 of 30 gives 0.5.
    /// </summary>
    public void InitStartBall(float power)
    {
        m_PrevPos = _transform.localPosition;
        m_SlowCameraStep = 0;
        m_PrevDistance = 0;

        m_isNoAddDrag = false;
        m_isNoWind = false;

        m_isOnGround = true;

        m_isFallSound = false;
        m_isFall = false;
        m_isNeedBallStop = false;
        m_isRoll = true;

        // A shot from a bunker sets m_isBunkerShot, so the first sand contact is ignored.
        if (m_InStageType == EBallState.Bunker)
            m_isBunkerShot = true;
        else
            m_isBunkerShot = false;

        _rigidbody.drag = m_OriginDrag;
        _rigidbody.angularDrag = m_OriginAngularDrag;
        // Lifts every constraint, including the vertical freeze set by a hole-in contact.
        // Continuous collision detection stops fast shots from passing through thin colliders.
        _rigidbody.constraints = RigidbodyConstraints.None;

        _rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

        // A shot that starts close to the hole gets no slow motion: step 0 never advances.
        if (Vector3.Distance(_position, RoundManager.Instance.GetHoleCheckPosition()) >= AcitiveHoleSlowDistance)
            m_SlowCameraStep = 1;

        SetVisibleTrail(true);

        CommonDefine.EffectTypes showEffectType = CommonDefine.EffectTypes.Hit;
        switch (InCurrStageType)
        {
            case EBallState.Bunker:
                showEffectType = CommonDefine.EffectTypes.HitBunker;
                break;
            case EBallState.Green:
                showEffectType = CommonDefine.EffectTypes.HitGreen;
                break;
            case EBallState.Tee:
                showEffectType = CommonDefine.EffectTypes.HitTee;
                break;
            default:
                showEffectType = CommonDefine.EffectTypes.Hit;
                break;
        }

        GameObject effObj = GolfEffectManager.Instance.ShowEffect(showEffectType, _transform.position);
        if (effObj != null)
            effObj.SendMessage("SetParticleSize", power / GetMaxPower(), SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Makes the body dynamic, sends the StartBall event with the power ratio, and applies the shot
    /// impulse. A ball resting against another ball or a glass wall has that contact resolved
    /// first.
    /// </summary>
    public void StartBall(Vector3 force, float power)
    {
        if (_rigidbody == null)
            return;

        _rigidbody.isKinematic = false;

        EventProcessing(CommonDefine.GolfEventTypes.StartBall, _position, m_isFirst, power, power / GetMaxPower());

        bool fGlassCollison = false;
        // A sphere of half the ball radius is swept up to 15 units along the shot. If it hits a
        // resting ball or a glass wall, the matching handler applies the force and returns true,
        // and the normal impulse is skipped.
        if (IsCheckStayBall())
        {
            float radius = GetRadius(false);
            Vector3 pos = _position;
            pos.y += 0.1f;
            RaycastHit hitInfo;
            if (Physics.SphereCast(pos, radius * 0.5f, force.normalized, out hitInfo, 15f))
            {
                if (hitInfo.collider.CompareTag("ball"))
                {
                    fGlassCollison = BallsStayHitCollision(force);
                }
                else if (hitInfo.collider.CompareTag("Obstacle"))
                {
                    fGlassCollison = GlassWallStayCollision(force, hitInfo.collider);
                }
            }
        }

        if (!fGlassCollison)
            AddForce(force, ForceMode.Impulse);
    }

    /// <summary>
    /// Moves the ball directly and makes it dynamic. A server-driven ball stays kinematic, because
    /// SetIsKinematic refuses false in that mode.
    /// </summary>
    public void UFOMoveBall(Vector3 pos)
    {
        _position = pos;
        SetIsKinematic(false);
    }

    /// <summary>
    /// Only one delayed stop check runs at a time. FixedUpdate calls this every slow step, and
    /// later calls return at once.
    /// </summary>
    public void StartStopBall()
    {
        if (m_StartStopBall != null)
            return;

        m_StartStopBall = StopBallCoroutine();
        this.StartCoroutine(m_StartStopBall);
    }

    /// <summary>
    /// Ends motion. It clears the roll, spin and pending-stop state, cancels forced moves, water
    /// effects and chute audio, and freezes the body. Then it either returns the ball to its last
    /// rest (fall) or classifies the ground it stopped on.
    /// </summary>
    public void StopBall(bool isFall)
    {
        if (_rigidbody == null)
            return;

        m_isFall = isFall;

        m_isNeedBallStop = false;
        m_isRoll = false;
        m_StartStopBall = null;

        m_isSpin = false;
        m_SpinPower = 0f;
        m_SpinAngle = 0;

        // The forced-move coroutines are stopped before the body is frozen, so none of them moves
        // it again later.
        CannonMoveStop();
        StopBallForceMove();
        StopWaterPassEffect();
        StopChuteRollAudio(false);

        _rigidbody.isKinematic = true;
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;
        _rigidbody.drag = m_OriginDrag;
        _rigidbody.angularDrag = m_OriginAngularDrag;
        // A fall puts the ball back at the last rest position. The ground classification below is
        // skipped, so the stage type set by the fall handling stays.
        if (m_isFall)
        {
            _transform.localPosition = m_PrevPos;
        }
        else
        {
            RaycastHit hitInfo;

            // A ball in the hole keeps its stage. Otherwise a 15-unit ray down picks the stage by
            // tag, and any tag it does not know counts as fairway. If the ray hits nothing, the
            // stage is left unchanged.
            if (!m_isHole)
            {
                if (Physics.Raycast(_position, -Vector3.up, out hitInfo, 15f))
                {
                    if (hitInfo.collider.CompareTag("Ground"))
                        m_InStageType = EBallState.FairWay;
                    else if (hitInfo.collider.CompareTag("Sand"))
                        m_InStageType = EBallState.Bunker;
                    else if (hitInfo.collider.CompareTag("Green"))
                    {
                        if (!m_isHole)
                            m_InStageType = EBallState.Green;
                    }
                    else if (hitInfo.collider.CompareTag("TeeZone"))
                        m_InStageType = EBallState.Tee;
                    else
                        m_InStageType = EBallState.FairWay;
                }
            }
        }

        // Becomes the rest position for the next shot. After a fall it is the restored position.
        m_PrevPos = _transform.localPosition;

        // A holed or fallen ball is hidden completely. A ball that simply stops only loses its
        // trail.
        if (m_isHole || isFall)
            SetActive(false);
        else
            SetVisibleTrail(false);

        // Turns off the sand-pass effect attached to this ball if it is marked as shown.
        if (m_isBunkerPassEffect)
        {
            GolfEffectManager.Instance.DisableEffcts(CommonDefine.EffectTypes.SandPass, _transform);
            m_isBunkerPassEffect = false;
        }
    }

    /// <summary>
    /// Hiding the ball also hides its trail, so the trail never stays visible on an inactive ball.
    /// </summary>
    public override void SetActive(bool state)
    {
        base.SetActive(state);

        if (!state)
            SetVisibleTrail(false);
    }

    /// <summary>
    /// Raises the point by the scaled radius so the ball rests on it. StopBall then freezes it,
    /// sets the stage from the ground below and records it as the rest position.
    /// </summary>
    public void SetStartPosition(Vector3 pos)
    {
        pos.y += GetRadius(false);

        _transform.position = pos;
        m_StartPos = pos;

        StopBall(false);
    }

    /// <summary>
    /// Stops all coroutines first, so nothing moves the ball after the reset. Then it stops and
    /// hides the ball, unloads assets, resets fields and clears any server path.
    /// </summary>
    public void Clear()
    {
        StopAllCoroutines();

        StopBall(false);
        SetActive(false);

        InitBall();
        InitNextPath();
    }

    /// <summary>
    /// Assets load only when the ball ID changes. After Clear the ID is 0, so any nonzero ID loads
    /// again.
    /// </summary>
    public void CreateBall(long pid, int ballID)
    {
        if (m_BallID != ballID)
        {
            UnLoadBall();
            LoadBall(pid, ballID);
        }
    }


    public void SetBallChange(long pid, int ballID, EquipItemInfo _info)
    {
        CreateBall(pid, ballID);
    }

    /// <summary>
    /// Falls back to 0.22 when there is no collider. Otherwise the collider radius is scaled by the
    /// x scale unless isScalIgnore is set: radius 0.1 at scale 2 gives 0.2.
    /// </summary>
    public float GetRadius(bool isScalIgnore = false)
    {
        if (m_BallCollider == null)
            return 0.22f;

        if (!isScalIgnore)
            return m_BallCollider.radius * _transform.localScale.x;
        else
            return m_BallCollider.radius;
    }

    public void LightningBall(float value)
    {
        m_LightningValue = value;
    }

    public void UnLightningBall()
    {
        m_LightningValue = 0f;
    }

    /// <summary>
    /// Bomb-like item knockback. Each horizontal part is random in [-0.5, 0.5], and single games
    /// use Unity's Random while others use Utility.RandomRange. The impulse is divided by the
    /// ball's defense stat value, after clearing the velocity.
    /// </summary>
    public void NuclearBall(ItemBoxInfo itemBox)
    {
        if (m_isServerMove)
            return;

        Vector3 force = Vector3.zero;
        if (GolfPlayerManager.Instance.IsSingleGame())
        {
            force.x = Random.Range(-0.5f, 0.5f);
            force.z = Random.Range(-0.5f, 0.5f);
        }
        else
        {
            force.x = Utility.RandomRange(-0.5f, 0.5f);
            force.z = Utility.RandomRange(-0.5f, 0.5f);
        }

        // Setting y to the horizontal length gives a 45-degree launch. For example, x 0.3 and z
        // 0.4 give horizontal length 0.5 and y 0.5.
        force.y = force.magnitude;

        SetIsKinematic(false);
        float value = itemBox.EffectValue / Utility.GetBallStatValue(GetBallDefense());
        AddForce(force * value, ForceMode.Impulse, true);

    }

    /// <summary>
    /// Sends path step 3 for the cannon, cancels the cannon coroutine (which clears the cannon
    /// flag), and fires the ball. When the size target is at least 1, the launch is multiplied by
    /// it.
    /// </summary>
    public void CannonBall(float power, Vector3 dir, Cannon cannon)
    {
        GameNetworkManager.Instance.SendObjectPath(cannon.m_ObstacleType, cannon, m_isFirst, (byte)3);
        CannonMoveStop();
        SetIsKinematic(false);
        AddForce(power * dir, ForceMode.Impulse, true, true);
    }

    /// <summary>
    /// Starts growing to an absolute scale. Non-positive scales are ignored. Force caps and mass
    /// are multiplied by scale, so scale 2 doubles GetMaxPower and the mass.
    /// </summary>
    public void SizeUpBall(float scale)
    {
        if (scale <= 0f)
            return;

        m_isChangeSizeBall = true;
        m_isBallRecovery = false;

        m_MaxForce = GolfBallController.Instance.DefaultMaxPower * scale;
        m_TopographyMaxForce = GolfBallController.Instance.DefaultTopographyMaxForce * scale;
        m_GreenMaxForce = GolfBallController.Instance.DefaultGreenMaxPower * scale;
        m_FairwayMaxForce = GolfBallController.Instance.DefaultFairwayMaxForce * scale;

        m_CurrSize = _transform.localScale.x;
        m_DestSize = scale;

        if (_rigidbody != null)
            _rigidbody.mass = m_OriMass * scale;

        GolfBallController.Instance.PlaySound(CommonDefine.MiniGolfSoundTypes.BallSizeUp);

    }

    /// <summary>
    /// Starts shrinking to an absolute scale, and restores the default force caps and the original
    /// mass. Non-positive scales are ignored.
    /// </summary>
    public void SizeDownBall(float scale)
    {
        if (scale <= 0f)
            return;

        m_isChangeSizeBall = true;
        m_isBallRecovery = false;

        m_MaxForce = GolfBallController.Instance.DefaultMaxPower;
        m_TopographyMaxForce = GolfBallController.Instance.DefaultTopographyMaxForce;
        m_GreenMaxForce = GolfBallController.Instance.DefaultGreenMaxPower;
        m_FairwayMaxForce = GolfBallController.Instance.DefaultFairwayMaxForce;

        m_CurrSize = _transform.localScale.x;
        m_DestSize = scale;

        if (_rigidbody != null)
            _rigidbody.mass = m_OriMass;

        GolfBallController.Instance.PlaySound(CommonDefine.MiniGolfSoundTypes.BallSizeDown);
    }

    /// <summary>
    /// Animates back to the scale captured in Initialize and restores the default caps and mass.
    /// The sound depends on whether the ball must shrink or grow.
    /// </summary>
    public void RecoverySize()
    {
        m_isChangeSizeBall = true;
        m_isBallRecovery = true;
        m_MaxForce = GolfBallController.Instance.DefaultMaxPower;
        m_TopographyMaxForce = GolfBallController.Instance.DefaultTopographyMaxForce;
        m_GreenMaxForce = GolfBallController.Instance.DefaultGreenMaxPower;
        m_FairwayMaxForce = GolfBallController.Instance.DefaultFairwayMaxForce;

        m_CurrSize = _transform.localScale.x;
        m_DestSize = m_OriScale.x;

        if (_rigidbody != null)
            _rigidbody.mass = m_OriMass;

        if (m_CurrSize > m_DestSize)
            GolfBallController.Instance.PlaySound(CommonDefine.MiniGolfSoundTypes.BallSizeDown);
        else
            GolfBallController.Instance.PlaySound(CommonDefine.MiniGolfSoundTypes.BallSizeUp);
    }

    /// <summary>
    /// Starts the looping chute roll sound once. Later calls leave the existing source playing.
    /// </summary>
    public void PlayChuteRollSound()
    {
        if (m_RollAudioSource == null)
        {
            m_RollAudioSource = AudioManager.Instance.PlayAudioClip(GolfBallController.Instance.GetSound(CommonDefine.MiniGolfSoundTypes.ChuteRoll), true, AudioType.Effect, 1f, 1f);
        }
    }

    /// <summary>
    /// Pitch is rate + 0.2, never below 0.8. For example, rate 1 gives 1.2 and rate 0.5 gives 0.7,
    /// raised to 0.8. An existing source only has its pitch updated.
    /// </summary>
    public void PlayChuteRollSound(float rate)
    {
        float pitch = 1.2f - (1f - rate);
        if (pitch < 0.8f)
            pitch = 0.8f;

        if (m_RollAudioSource == null)
        {
            m_RollAudioSource = AudioManager.Instance.PlayAudioClip(GolfBallController.Instance.GetSound(CommonDefine.MiniGolfSoundTypes.ChuteRoll), true, AudioType.Effect, 1f, pitch);
        }
        else
        {
            m_RollAudioSource.pitch = pitch;
        }
    }

    public void SetBallCollider(bool _active)
    {
        m_BallCollider.enabled = _active;
    }

    private bool IsNormalBall()
    {
        return !IsTransparentBall();
    }

    /// <summary>
    /// A ball counts as transparent when its collider object is on the TransparentBall layer.
    /// Obstacle, jewel and item-box triggers ignore it.
    /// </summary>
    private bool IsTransparentBall()
    {
        if (m_BallCollider.gameObject.layer == LayerMask.NameToLayer("TransparentBall"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Divides the current velocity; a value of 2 halves the speed. Server-driven balls are left
    /// alone.
    /// </summary>
    public void DivisionVelocity(float value)
    {
        if (m_isServerMove)
            return;

        if (_rigidbody != null)
        {
            Vector3 vellocity = _rigidbody.velocity;
            vellocity /= value;
            _rigidbody.velocity = vellocity;
        }
    }

    /// <summary>
    /// Replaces the given body's velocity, which may be another ball's. Nothing happens while this
    /// ball is server-driven.
    /// </summary>
    public void SetVelocity(Rigidbody rigid, Vector3 velocity)
    {
        if (m_isServerMove)
            return;

        if (rigid != null)
        {
            rigid.velocity = velocity;
        }
    }

    void MultiplyVelocity(Rigidbody rigid, float force, bool isSizeForceDown = true)
    {
        if (m_isServerMove)
            return;

        if (rigid != null)
        {
            rigid.velocity *= force;
        }
    }

    /// <summary>
    /// Central impulse path. Nothing happens while server-driven. IsInit clears both velocities
    /// first. With isSizeForce and a size target of at least 1, the force is multiplied by the
    /// target: an impulse of 10 at size 2 becomes 20.
    /// </summary>
    void AddForce(Vector3 force, ForceMode mode, bool IsInit = false, bool isSizeForce = false)
    {
        if (m_isServerMove)
            return;

        if (_rigidbody == null)
        {
            return;
        }
        if (IsInit == true)
        {
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
        }
        if ((isSizeForce == true) && (m_DestSize >= 1f))
        {
            force *= m_DestSize;
        }
        _rigidbody.AddForce(force, mode);
    }

    /// <summary>
    /// Changes velocity directly along a normalized direction, so mass has no effect. An enlarged
    /// ball with a size target of at least 1 either divides by the target or multiplies by target ×
    /// 0.5. For force 6 at size 3 that gives 2 or 9.
    /// </summary>
    public void AddForceFromForceDirection(float force, Vector3 forceDirection, bool IsInitVelocity = false, bool isSizeForceDown = true)
    {
        if (m_isServerMove)
            return;

        if (_rigidbody != null)
        {
            if (IsInitVelocity)
                _rigidbody.velocity = Vector3.zero;

            Vector3 add;
            if (IsSizeUP && m_DestSize >= 1)
            {
                if (isSizeForceDown)
                    add = forceDirection.normalized * (force / m_DestSize);
                else
                    add = forceDirection.normalized * (force * m_DestSize) * 0.5f;
            }
            else
                add = forceDirection.normalized * force;

            _rigidbody.velocity += add;
        }
    }

    //타인의 공을 맞췄을때 재화 강탈...
    public void StealWealthsBallHit(Vector3 pos, float statvalue, float powerRate)
    {
        // The stolen share depends on the hitter's power ratio: 0.3 from 0.7 up, then 0.25, 0.2,
        // 0.15 and 0.1 below 0.25. The share is divided by the defense stat value: power 0.6 with
        // stat 1.25 gives 0.25 / 1.25 = 0.2. Nothing happens without a rival ball.
        GolfBall rivalball = GolfBallController.Instance.GetRivalBall(m_PID);
        if (rivalball == null)
            return;
        float stealrate = 0.3f;
        if (powerRate >= 0.7f)
            stealrate = 0.3f;
        else if (powerRate >= 0.55f)
            stealrate = 0.25f;
        else if (powerRate >= 0.4f)
            stealrate = 0.2f;
        else if (powerRate >= 0.25f)
            stealrate = 0.15f;
        else
            stealrate = 0.1f;

        stealrate /= statvalue;

        StealWealths(false, statvalue, pos, stealrate, true);
    }

    //OB로 인한 재화 강탈...
    public void StealWealthsOB(Vector3 pos)
    {
        StealWealths(true, 1f, pos);
    }

    //지뢰폭파로 인한 재화 강탈...
    public void StealWealthsBomb(Vector3 pos, float statvalue)
    {
        StealWealths(false, statvalue, pos);
    }

    /// <summary>
    /// Acts only when isOB is false. The steal is a share of the player's total jewel score,
    /// rounded, and taken only if it reaches the round minimum. It is then cut down to a multiple
    /// of that minimum: 170 × 0.3 = 51, with minimum 10, becomes 50.
    /// </summary>
    void StealWealths(bool isOB, float statvalue, Vector3 pos, float rate = 0.3f, bool ballHit = false)
    {
        if (!isOB)
        {
            //다른 플레이어 공으로 인해 강탈되는 규칙일때..
            GolfPlayer player = GolfPlayerManager.Instance.GetPlayer(m_PID);
            if (player != null)
            {
                // Bomb steals use the default 0.3 share without the stat division. The caller
                // passes the stat value but the share ignores it.
                int stealPoint = Mathf.RoundToInt(player.TotalJewelScore * rate);
                if (stealPoint >= RoundManager.Instance.JewelMinPoint)
                {
                    List<WealthBase> dropJewels = new List<WealthBase>();
                    // The dropped jewels filled in by RoundManager are handed to the UI so it can
                    // show what was taken.
                    stealPoint = stealPoint - (stealPoint % RoundManager.Instance.JewelMinPoint);
                    player.StealScore(stealPoint);
                    if (ballHit)
                        GolfBallController.Instance.PlaySound(CommonDefine.MiniGolfSoundTypes.BallHitDropJewel);

                    RoundManager.Instance.StealScore(pos, stealPoint, ref dropJewels);

                    UIPopupPanelManager.Instance.StealScore(m_PID, ref dropJewels);
                }
                else
                {
                    if (ballHit)
                        GolfBallController.Instance.PlaySound(CommonDefine.MiniGolfSoundTypes.BallHit);
                }
            }
        }
    }

    /// <summary>
    /// Moves the collider to the TransparentBall layer and sets the material alpha to 0.38 when the
    /// shader has _Color. Reading .material gives this renderer its own material instance.
    /// </summary>
    public void SetTransparentAlpha()
    {
        m_BallCollider.gameObject.layer = LayerMask.NameToLayer("TransparentBall");

        if (m_Renderer.material && m_Renderer.material.HasProperty("_Color"))
        {
            m_Renderer.material.SetColor("_Color", new Color(1f, 1f, 1f, 0.38f));
        }
    }

    public void SetDefaultMaterial()
    {
        m_BallCollider.gameObject.layer = LayerMask.NameToLayer("Ball");

        if (m_Renderer.material && m_Renderer.material.HasProperty("_Color"))
        {
            m_Renderer.material.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
        }
    }

    /// <summary>
    /// ArcMissile calls this when the arc ends. It sends path step 3, removes the missile at once
    /// so it stops driving the ball, and gives an impulse of 15 along the missile's direction, or
    /// straight down if there is no missile.
    /// </summary>
    public void OnCompleteArcMove(GameObject go)
    {
        m_isArcPosMove = false;

        ArcPosMove arcpos = go.GetComponent<ArcPosMove>();
        if (arcpos != null)
        {
            GameNetworkManager.Instance.SendObjectPath(arcpos.m_ObstacleType, arcpos, m_isFirst, (byte)3);
        }

        Vector3 dir = -Vector3.up;
        ArcMissile arc = GetComponent<ArcMissile>();
        if (arc != null)
        {
            dir = arc.Direction;
            dir.Normalize();
            DestroyImmediate(arc);
        }

        SetIsKinematic(false);
        AddForce(dir * 15f, ForceMode.Impulse);
    }

    /// <summary>
    /// A shielded hit uses up one ball-defense charge and updates the stored count and the UI. An
    /// unshielded hit steals jewels: value1 is the defense stat value and value2 is the hitter's
    /// power ratio.
    /// </summary>
    public void HitBall(bool isShield, Vector3 pos, float value1 = 0f, float value2 = 0f)
    {
        GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.BallHit, _position);

        if (isShield)
        {
            m_BallDefense--;

            GolfBallController.Instance.PlaySound(CommonDefine.MiniGolfSoundTypes.BallHit);
            GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Shield, _transform);

            SetBallDefenceCount(EquipBallInfo.EquipInfo.i32RefEquipID, m_BallDefense);
        }
        else
        {
            StealWealthsBallHit(pos, value1, value2);
        }
    }

    /// <summary>
    /// For a ball that is not the current player's, the UI shows the full steal. For the current
    /// player the follow camera is switched off. StopBall(true) then returns the ball to its last
    /// rest and hides it.
    /// </summary>
    public void OBFallBall(Vector3 pos)
    {
        StealWealthsOB(pos);
        if (GolfPlayerManager.Instance.GetCurrentPlayerPID() != m_PID)
            UIPopupPanelManager.Instance.StealAllScore(m_PID);
        else
            GolfFollowCamera.Instance.SetActiveCamera(false);

        StopBall(true);
    }

    #region WateFall Event

    /// <summary>
    /// Only one sinking coroutine runs at a time. m_StartWaterFall holds the handle until
    /// WaterFallStop.
    /// </summary>
    public void WaterFallStart(float lifetime)
    {
        if (m_StartWaterFall == null)
        {
            m_StartWaterFall = WaterFallCoroutine(lifetime);
            StartCoroutine(m_StartWaterFall);
        }
    }

    /// <summary>
    /// Each of these stop methods follows the same pattern: stop the stored coroutine, clear its
    /// handle, and clear its flag so the effect can run again.
    /// </summary>
    public void WaterFallStop()
    {
        if (m_StartWaterFall != null)
        {
            StopCoroutine(m_StartWaterFall);
            m_StartWaterFall = null;
        }
        m_isWaterFall = false;
    }

    #endregion

    public void QuickSandStop()
    {
        if (m_QuickSandCoroutine != null)
        {
            StopCoroutine(m_QuickSandCoroutine);
            m_QuickSandCoroutine = null;
        }
        m_isQuickSand = false;
    }

    public void TornadoStop()
    {
        if (m_TornadodCoroutine != null)
        {
            StopCoroutine(m_TornadodCoroutine);
            m_TornadodCoroutine = null;
        }
        m_isTornado = false;
    }

    public void CaptapultStop()
    {
        if (m_CatapultCouroutine != null)
        {
            StopCoroutine(m_CatapultCouroutine);
            m_CatapultCouroutine = null;
        }
        m_isCatapult = false;
    }

    public void ArcMovePosStop()
    {
        if (m_ArcPosMoveCoroutine != null)
        {
            StopCoroutine(m_ArcPosMoveCoroutine);
            m_ArcPosMoveCoroutine = null;
        }
        m_isArcPosMove = false;

        ArcMissile arc = GetComponent<ArcMissile>();
        if (arc != null)
        {
            DestroyImmediate(arc);
        }
    }

    /// <summary>
    /// Shows a water splash every 0.1 seconds until StopWaterPassEffect or StopBall.
    /// </summary>
    public void StartWaterPassEffect()
    {
        if (m_StartWaterPass == null)
        {
            m_StartWaterPass = WaterPassCoroutine(0.1f);
            StartCoroutine(m_StartWaterPass);
        }
    }

    public void StopWaterPassEffect()
    {
        if (m_StartWaterPass != null)
        {
            StopCoroutine(m_StartWaterPass);
            m_StartWaterPass = null;
        }
    }

    /// <summary>
    /// Stops every forced move whose flag is set. The cannon has its own stop, CannonMoveStop,
    /// which StopBall calls next to this.
    /// </summary>
    public void StopBallForceMove()
    {
        if (m_isWaterFall)
        {
            WaterFallStop();
        }
        if (m_isQuickSand)
        {
            QuickSandStop();
        }

        if (m_isTornado)
        {
            TornadoStop();
        }

        if (m_isCatapult)
        {
            CaptapultStop();
        }

        if (m_isArcPosMove)
        {
            ArcMovePosStop();
        }

        if (m_isOBBall)
        {
            OBBallStop();
        }
    }

    public void OBBallStop()
    {
        if (m_OBBallCoroutine != null)
        {
            StopCoroutine(m_OBBallCoroutine);
            m_OBBallCoroutine = null;
        }
        m_isOBBall = false;
    }

    public void CannonMoveStop()
    {
        if (m_CannonCoroutine != null)
        {
            StopCoroutine(m_CannonCoroutine);
            m_CannonCoroutine = null;
        }
        m_isCannonBall = false;
    }

    /// <summary>
    /// Only the cannon move counts as invincible here.
    /// </summary>
    public bool IsInvincibility()
    {
        return (m_isCannonBall);
    }

    /// <summary>
    /// True while any scripted move drives the ball. FixedUpdate then skips stop logic, and
    /// ball-to-ball hits and bomb velocity halving are skipped too.
    /// </summary>
    public bool IsForceMove()
    {
        return m_isWaterFall || m_isQuickSand || m_isCatapult || m_isCannonBall || m_isArcPosMove || m_isTornado || m_isOBBall;
    }

    public bool IsCheckStayBall()
    {
        return m_isStayBall || m_isStayGlassWall;
    }

    /// <summary>
    /// Current speed and velocity doubled. BallsHitCollision uses the power as the hitter's
    /// strength, and the velocity is the fallback bounce when a collision reports no relative
    /// velocity.
    /// </summary>
    public float GetCollisionPrevPower()
    {
        return _rigidbody.velocity.magnitude * 2f;
    }

    public Vector3 GetCollisionPrevVelocity()
    {
        return _rigidbody.velocity * 2f;
    }

    /// <summary>
    /// Indexes DicStats directly. InitBallInfo always adds Attack and Defense keys, so these reads
    /// work once a ball has loaded.
    /// </summary>
    public int GetBallAttack()
    {
        return m_EquipBallInfo.EquipInfo.DicStats[EEquipStatType.Attack];
    }

    public int GetBallDefense()
    {
        return m_EquipBallInfo.EquipInfo.DicStats[EEquipStatType.Defense];
    }


    /// <summary>
    /// Force cap for the current stage times the club's power factor, passed through
    /// Utility.FloatToPoint2. For example, fairway 18 × 1.5 gives 27. Any stage not listed uses the
    /// fairway cap, and with no club the factor is 0.
    /// </summary>
    public float GetMaxPower()
    {
        switch (m_InStageType)
        {
            case EBallState.Tee: return Utility.FloatToPoint2(m_MaxForce * GetPower());
            case EBallState.Bunker: return Utility.FloatToPoint2(m_TopographyMaxForce * GetPower()); ;
            case EBallState.Green: return Utility.FloatToPoint2(m_GreenMaxForce * GetPower()); ;
            case EBallState.FairWay: return Utility.FloatToPoint2(m_FairwayMaxForce * GetPower());
            default: return Utility.FloatToPoint2(m_FairwayMaxForce * GetPower());
        }
    }

    /// <summary>
    /// Minimum power is the club's Sensitivity stat as a percentage of the maximum, or 10% when
    /// stats are missing. Sensitivity 20 on a 27 maximum gives 5.4.
    /// </summary>
    public float GetMinPower()
    {
        float value = 0.1f;
        if (m_EquipClubInfo != null && m_EquipClubInfo.EquipInfo != null && m_EquipClubInfo.EquipInfo.DicStats != null)
        {
            value = ((float)m_EquipClubInfo.EquipInfo.DicStats[EEquipStatType.Sensitivity] / 100f);
        }
        return GetMaxPower() * value;
    }

    /// <summary>
    /// Club power factor: 1 + Power stat × the controller's PowerMaxRate. For example, power 50 at
    /// rate 0.01 gives 1.5. A club without stats gives 1, and no club gives 0.
    /// </summary>
    float GetPower()
    {

        if (m_EquipClubInfo == null)
        {
            return 0f;
        }

        int power = 0;
        if (m_EquipClubInfo.EquipInfo != null && m_EquipClubInfo.EquipInfo.DicStats != null)
        {
            power = m_EquipClubInfo.EquipInfo.DicStats[EEquipStatType.Power];
        }
        return 1f + ((float)power * GolfBallController.Instance.PowerMaxRate);
    }

    /// <summary>
    /// Shows a cloud effect at height 5 above the ball each time it travels more than 3 units from
    /// the last cloud. It ends when the ball stops or falls. After each spawn it checks again at
    /// once without waiting, and then waits a frame since the distance is reset.
    /// </summary>
    IEnumerator coCreateCloud()
    {
        Vector3 vecBackUp = transform.localPosition;
        Vector3 vecScale = new Vector3(10f, 10f, 1f);
        Vector3 vecRotate = new Vector3(-90f, 0, 0);
        while (true)
        {
            if (IsBallStop)
                yield break;

            if (IsFall)
                yield break;

            Vector3 vec = transform.localPosition - vecBackUp;
            float length = vec.magnitude;
            if (length > 3f)
            {
                Vector3 vecTarget = new Vector3(transform.position.x, 5f, transform.position.z);
                GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Cloud, RoundManager.Instance.transform, vecTarget, vecScale, vecRotate);
                vecBackUp = transform.localPosition;
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Waits 0.2 seconds of scaled time, then checks again whether the ball is slow enough for this
    /// stage before stopping it.
    /// </summary>
    IEnumerator StopBallCoroutine()
    {
        yield return new WaitForSeconds(0.2f);

        // The handle is cleared before the check, so FixedUpdate can schedule a new check if this
        // one does not stop the ball.
        m_StartStopBall = null;

        float sleepThreshold = m_SleepThreshold;
        if (m_InStageType == EBallState.Bunker)
            sleepThreshold = m_BunkerSleepThreshold;

        if (_rigidbody != null)
        {
            // A slow ball that is floating gets a 1-unit push instead of a stop, so a ball resting
            // high above the ground keeps moving.
            if (_rigidbody.velocity.magnitude <= sleepThreshold)
            {
                //부양체
                if (IsLevitation())
                {
                    _rigidbody.drag = m_OriginDrag;
                    _rigidbody.angularDrag = m_OriginAngularDrag;
                    AddForceFromForceDirection(1f, _rigidbody.velocity.magnitude > 0f ? _rigidbody.velocity : -Vector3.up, false, true);
                    yield break;
                }

                StopBall(false);
                yield break;
            }
        }
        // The ball sped up again during the wait, so the drag built up by the ramp goes back to
        // baseline.
        _rigidbody.drag = m_OriginDrag;
        _rigidbody.angularDrag = m_OriginAngularDrag;
    }

    /// <summary>
    /// After 1 second, a 15-unit ray down checks for OB ground. If found, the ball is marked OB and
    /// BottomBall is raised unless it has already fallen.
    /// </summary>
    IEnumerator ObBallCoroutine()
    {
        yield return new WaitForSeconds(1f);

        RaycastHit hitInfo;
        if (Physics.Raycast(_position, -Vector3.up, out hitInfo, 15f))
        {
            if (hitInfo.collider.CompareTag("OB"))
            {
                m_InStageType = EBallState.OB;

                if (!m_isFall)
                    EventProcessing(CommonDefine.GolfEventTypes.BottomBall, _position, m_isFirst);
            }
        }

        m_isOBBall = false;
        m_OBBallCoroutine = null;
    }

    IEnumerator WaterPassCoroutine(float repeat)
    {
        while (true)
        {
            GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.PassWater, _position);
            yield return new WaitForSeconds(repeat);
        }
    }

    /// <summary>
    /// Marks the ball as in water, freezes it and sinks it for delay seconds. Then it raises
    /// WaterFallEnd with the defense stat value.
    /// </summary>
    IEnumerator WaterFallCoroutine(float delay)
    {
        m_InStageType = EBallState.Water;

        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;

        SetIsKinematic(true);

        // The sink target is two radii below the ground hit, or below the ball if nothing is hit
        // within 15 units.
        float destHeight = _position.y - GetRadius(false) * 2;
        RaycastHit hitInfo;
        if (Physics.Raycast(_position, -Vector3.up, out hitInfo, 15f))
        {
            destHeight = hitInfo.point.y - GetRadius(false) * 2;
        }

        // The speed is set to cover the drop in 0.5 seconds. For example, ball y 1.0, ground 0.78
        // and radius 0.22 give target 0.34 and speed 1.32 per second.
        float speed = Mathf.Abs(_position.y - destHeight) * 2f;

        Vector3 pos = _position;
        float endtime = TimeHelper.time + delay;
        // The ball keeps sinking at that speed for the whole delay, even past the target height.
        while (TimeHelper.time <= endtime)
        {
            pos = _position;
            pos.y -= speed * TimeHelper.updateDeltaTime;
            _position = pos;

            yield return null;
        }
        EventProcessing(CommonDefine.GolfEventTypes.WaterFallEnd, _position, m_isFirst, Utility.GetBallStatValue(GetBallDefense()));
    }

    /// <summary>
    /// Spirals the ball down into the quicksand and then throws it out. It sends path step 1 at the
    /// start and step 2 after the throw, and swaps the obstacle's audio between the two phases.
    /// </summary>
    IEnumerator QuickSandCoroutine(QuickSand sand)
    {
        if (sand != null)
        {
            GameNetworkManager.Instance.SendObjectPath(sand.m_ObstacleType, sand, m_isFirst, (byte)1);

            m_isQuickSand = true;

            sand.StopCollisionAudioSource(0);
            sand.CollisonAudioPlay(0, true);

            float height = sand.m_Height;
            float rotSpeed = sand.m_RotateSpeed;
            float moveSpeed = sand.m_MoveSpeed;
            float power = sand.m_Power;
            Vector3 point = sand.m_QuickSandPos.position;
            Vector3 movePos = point;
            movePos.y -= height;

            Vector3 dir = point - _position;
            dir.y = 0;

            Vector3 dir2 = _rigidbody.velocity;
            dir2.y = 0;

            int rotSign = 1;

            // Radius is the larger of the start distance and the sand radius, so the factor 1 −
            // d/radius stays between 0 and 1. The turn rate is rotSpeed × (1 + factor): rotSpeed
            // 180 at d 1, radius 2 gives 270 degrees per second.
            float distacnce = Vector3.Distance(_position, point);
            float radius = distacnce > sand.m_Radius ? distacnce : sand.m_Radius;
            float speed = 1f - (distacnce / radius);
            speed = (rotSpeed * (1f + speed)) * rotSign;

            SetIsKinematic(true);
            // Each frame the ball turns around the centre and moves straight toward the sunk
            // point. The loop ends when its height is within 0.01 of that point, before yielding.
            while (true)
            {
                _transform.RotateAround(point, Vector3.up, speed * TimeHelper.updateDeltaTime);
                _position = Vector3.MoveTowards(_position, movePos, moveSpeed * TimeHelper.updateDeltaTime);

                if (Mathf.Abs(_position.y - movePos.y) <= 0.01f)
                    break;
                yield return null;

                distacnce = Vector3.Distance(_position, point);
                speed = 1f - (distacnce / radius);
                speed = (rotSpeed * (1f + speed)) * rotSign;
            }

            // The throw direction has random horizontal parts of 0.3 to 0.5 with random signs,
            // from Unity's Random in single games and Utility.RandomRange otherwise.
            Vector3 forceDir = Vector3.zero;
            if (GolfPlayerManager.Instance.IsSingleGame())
            {
                forceDir.x = Random.Range(0.3f, 0.5f) * (Random.Range(0, 2) == 0 ? 1 : -1);
                forceDir.z = Random.Range(0.3f, 0.5f) * (Random.Range(0, 2) == 0 ? 1 : -1);
            }
            else
            {
                forceDir.x = Utility.RandomRange(0.3f, 0.5f) * (Utility.RandomRange(0, 2) == 0 ? 1 : -1);
                forceDir.z = Utility.RandomRange(0.3f, 0.5f) * (Utility.RandomRange(0, 2) == 0 ? 1 : -1);
            }

            // Setting y to tan(75°) × the horizontal length tilts the throw 75 degrees above
            // horizontal before normalizing.
            forceDir.y = Mathf.Tan(Mathf.Deg2Rad * 75f) * forceDir.magnitude;
            forceDir.Normalize();


            _position = movePos;
            SetIsKinematic(false);
            // Velocity is cleared, and the power is multiplied by the size target when it is at
            // least 1.
            AddForce(forceDir * power, ForceMode.Impulse, true, true);

            AudioManager.Instance.StopFadeAudioSource(sand.GetCollisonAudioSource(0));
            sand.CollisonAudioPlay(1, true);

            GameNetworkManager.Instance.SendObjectPath(sand.m_ObstacleType, sand, m_isFirst, (byte)2);
        }

        m_QuickSandCoroutine = null;
        m_isQuickSand = false;
    }

    /// <summary>
    /// Lifts the ball in a circle around the tornado and throws it. A ball that is already
    /// kinematic is ignored, so a frozen or scripted ball is not taken.
    /// </summary>
    IEnumerator TornadoCoroutine(Tornado tornado)
    {
        if (_rigidbody.isKinematic)
            yield break;

        if (tornado != null)
        {
            GameNetworkManager.Instance.SendObjectPath(tornado.m_ObstacleType, tornado, m_isFirst, (byte)1);
            m_isTornado = true;

            tornado.StopCollisionAudioSource(0);
            tornado.CollisonAudioPlay(0, true);

            float height = tornado.m_Height;
            float rotSpeed = tornado.m_RotateSpeed;
            float moveSpeed = tornado.m_MoveSpeed;
            float power = tornado.EffectValue;
            Transform point = tornado.m_Point;
            float moveHeight = point.position.y + height;

            float radius = tornado.m_Radius;
            float throwAngle = tornado.m_ThrowAngle;

            SetIsKinematic(true);

            float nextHeight = 0f;
            Vector3 pos = _position;
            Vector3 pos2 = point.position;
            Vector3 dir = Vector3.zero;
            Vector3 prevPos = _position;
            // Each frame the ball turns around the centre, rises toward the target height, and is
            // pulled toward the orbit radius at that height. The loop ends within 0.01 of the
            // target height.
            while (true)
            {
                _transform.RotateAround(point.position, Vector3.up, rotSpeed * TimeHelper.updateDeltaTime);

                nextHeight = Mathf.MoveTowards(_position.y, moveHeight, moveSpeed * TimeHelper.updateDeltaTime);

                pos = _position;
                pos.y = nextHeight;

                pos2 = point.position;
                pos2.y = nextHeight;

                // Puts the ball at exactly the orbit radius from the centre at the new height.
                // MoveTowards then limits how far it can move toward that point in one frame.
                pos = pos2 + (pos - pos2).normalized * radius;
                pos = Vector3.MoveTowards(_position, pos, moveSpeed * TimeHelper.updateDeltaTime);

                _position = pos;

                dir = _position - prevPos;
                prevPos = _position;

                if (Mathf.Abs(_position.y - moveHeight) <= 0.01f)
                    break;
                yield return null;
            }

            // The throw follows the last frame's movement. If that movement was zero, it points
            // outward from the centre.
            if (dir.magnitude <= 0f)
                dir = _position - point.position;
            // The vertical part is replaced by tan(throwAngle) × the step's full length. For
            // example, 45 degrees makes it equal to that length.
            dir.y = Mathf.Tan(Mathf.Deg2Rad * throwAngle) * dir.magnitude;
            dir.Normalize();

            pos = _position;
            pos.y = moveHeight;
            _position = pos;
            SetIsKinematic(false);
            AddForce(dir * power, ForceMode.Impulse, true, true);

            AudioManager.Instance.StopFadeAudioSource(tornado.GetCollisonAudioSource(0));
            tornado.CollisonAudioPlay(1, true);

            GameNetworkManager.Instance.SendObjectPath(tornado.m_ObstacleType, tornado, m_isFirst, (byte)2);
        }

        m_TornadodCoroutine = null;
        m_isTornado = false;
    }

    /// <summary>
    /// Moves the ball in a straight line at a fixed speed and snaps it to the destination once
    /// within 0.01. The arc, catapult and cannon coroutines wait on it.
    /// </summary>
    IEnumerator ForceMoveCoroutine(Vector3 destPos, float speed)
    {
        while (true)
        {
            _position = Vector3.MoveTowards(_position, destPos, speed * TimeHelper.updateDeltaTime);

            if (Vector3.Distance(_position, destPos) <= 0.01f)
                break;
            yield return null;
        }

        _position = destPos;
    }

    /// <summary>
    /// Carries the ball to the launcher model, plays its animation, and sends the ball along an arc
    /// to a randomized target. m_isArcPosMove stays set until OnCompleteArcMove or ArcMovePosStop
    /// clears it.
    /// </summary>
    IEnumerator ArcMoveCoroutine(ArcPosMove arcMove)
    {
        if (arcMove != null && arcMove.m_TargetPos != null && arcMove.ModelObject != null)
        {
            m_isArcPosMove = true;
            SetIsKinematic(true);

            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;

            float speed = arcMove.EffectValue;
            Vector3 movePos = arcMove.ModelObject.transform.position;

            // The coroutine waits here until the ball reaches the launcher model.
            yield return StartCoroutine(ForceMoveCoroutine(movePos, speed));

            GameNetworkManager.Instance.SendObjectPath(arcMove.m_ObstacleType, arcMove, m_isFirst, (byte)1);

            arcMove.CollisonAudioPlay(0, true);

            float animationtime = arcMove.PlayAnimation(true, 0);

            Vector3 destPos = arcMove.m_TargetPos.position;

            // The target is moved by up to EffectValue2 on x and z, from Unity's Random in single
            // games and Utility.RandomRange otherwise.
            if (GolfPlayerManager.Instance.IsSingleGame())
            {
                destPos.x += Random.Range(-arcMove.EffectValue2, arcMove.EffectValue2);
                destPos.z += Random.Range(-arcMove.EffectValue2, arcMove.EffectValue2);
            }
            else
            {
                destPos.x += Utility.RandomRange(-arcMove.EffectValue2, arcMove.EffectValue2);
                destPos.z += Utility.RandomRange(-arcMove.EffectValue2, arcMove.EffectValue2);
            }

            // The missile is added paused, with a 3-second flight and a peak height of 10. It
            // calls OnCompleteArcMove on landing.
            ArcMissile arc = _gameObject.AddComponent<ArcMissile>();
            arc.m_MoveTime = 3f;
            arc.m_MaxHeight = 10f;
            arc.InitializeMoveParams(destPos, 0f, arcMove._gameObject, null, OnCompleteArcMove, false, false, false, false, false);
            arc.SetMoveActive(false);

            // Launch comes after 10% of the animation length. Path step 2 is sent and the missile
            // starts.
            yield return new WaitForSeconds(animationtime * 0.1f);

            GameNetworkManager.Instance.SendObjectPath(arcMove.m_ObstacleType, arcMove, m_isFirst, (byte)2);
            arcMove.CollisonAudioPlay(0, false);
            arc.SetMoveActive(true);
        }

        m_ArcPosMoveCoroutine = null;
    }


    /// <summary>
    /// Moves the ball onto the catapult, waits 10% of its animation, and launches it along the
    /// model's forward direction tilted upward. Path step 1 is sent on arrival, and step 2 after
    /// the flag is cleared.
    /// </summary>
    IEnumerator CaptapulbCoroutine(ObstacleBase obstacle)
    {
        if (obstacle != null && obstacle.ModelObject != null)
        {
            m_isCatapult = true;
            SetIsKinematic(true);

            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;

            float speed = obstacle.EffectValue;
            float power = obstacle.EffectValue2;
            Vector3 movePos = obstacle.ModelObject.transform.position;
            // The forward direction with y set to 1 is normalized. A flat forward (0,0,1) becomes
            // about (0, 0.707, 0.707), a 45-degree launch.
            Vector3 forceDir = obstacle.ModelObject.transform.forward;
            forceDir.y = 1;
            forceDir.Normalize();

            yield return StartCoroutine(ForceMoveCoroutine(movePos, speed));

            GameNetworkManager.Instance.SendObjectPath(obstacle.m_ObstacleType, obstacle, m_isFirst, (byte)1);

            obstacle.CollisonAudioPlay(0, true);

            float animationtime = obstacle.PlayAnimation(true, 0);

            yield return new WaitForSeconds(animationtime*0.1f);

            SetIsKinematic(false);
            AddForce(forceDir * power, ForceMode.Impulse, true, true);

        }
        m_CatapultCouroutine = null;
        m_isCatapult = false;

        GameNetworkManager.Instance.SendObjectPath(obstacle.m_ObstacleType, obstacle, m_isFirst, (byte)2);
    }

    /// <summary>
    /// Carries the ball to the cannon's fire point and tells the cannon the ball has arrived. Path
    /// steps 1 and 2 are sent at the start and on arrival.
    /// </summary>
    IEnumerator CannonCoroutine(Cannon cannon)
    {
        // The move runs only if the fire point exists and the cannon accepts this ball as its
        // target.
        if (cannon != null && (cannon.m_FirePoint != null && cannon.SetTarget(this)))
        {
            m_isCannonBall = true;

            cannon.CollisonAudioPlay(0, true);

            GameNetworkManager.Instance.SendObjectPath(cannon.m_ObstacleType, cannon, m_isFirst, (byte)1);

            float speed = cannon.EffectValue;
            Vector3 movePos = cannon.m_FirePoint.position;
            SetIsKinematic(true);

            yield return StartCoroutine(ForceMoveCoroutine(movePos, speed));

            GameNetworkManager.Instance.SendObjectPath(cannon.m_ObstacleType, cannon, m_isFirst, (byte)2);

            cannon.BallMoveComplete();

        }
        // m_isCannonBall stays set after the coroutine ends. CannonMoveStop clears it, and
        // CannonBall calls that before firing.
        m_CannonCoroutine = null;
    }

    /// <summary>
    /// Grows 2 scale units per second of unscaled time, so slow motion does not slow it. Scale 1 to
    /// 2 takes 0.5 seconds. On finishing it snaps to the target, places the ball back on the ground
    /// and tells the controller.
    /// </summary>
    void SizeUpBall()
    {
        m_CurrSize += 2f * Time.unscaledDeltaTime;
        if (m_CurrSize >= m_DestSize)
        {
            m_isChangeSizeBall = false;
            _transform.localScale = new Vector3(m_DestSize, m_DestSize, m_DestSize);

            SizeChangePositionCheck();
            GolfBallController.Instance.OnCompleteItemBoxEffect();
        }
        else
        {
            _transform.localScale = new Vector3(m_CurrSize, m_CurrSize, m_CurrSize);
        }
    }

    /// <summary>
    /// Also finishes if the size reaches 0, and then snaps to the target scale.
    /// </summary>
    void SizeDownBall()
    {
        m_CurrSize -= 2f * Time.unscaledDeltaTime;
        if (m_CurrSize <= m_DestSize || m_CurrSize <= 0f)
        {
            m_isChangeSizeBall = false;
            _transform.localScale = new Vector3(m_DestSize, m_DestSize, m_DestSize);

            SizeChangePositionCheck();
            GolfBallController.Instance.OnCompleteItemBoxEffect();
        }
        else
        {
            _transform.localScale = new Vector3(m_CurrSize, m_CurrSize, m_CurrSize);
        }
    }

    /// <summary>
    /// Places the resized ball on the ground below, within 50 units, so its new radius rests on the
    /// surface. Hole and bottom surfaces are skipped, so the ball is not lifted out of a hole or
    /// off a fall.
    /// </summary>
    void SizeChangePositionCheck()
    {
        RaycastHit hitInfo;

        Vector3 pos = _position;

        if (Physics.Raycast(pos, -Vector3.up, out hitInfo, 50f))
        {
            if (hitInfo.collider != null && !hitInfo.collider.tag.Contains("Hole") && !hitInfo.collider.CompareTag("bottom"))
            {
                pos.y = hitInfo.point.y + GetRadius(false);
                _position = pos;
            }
        }
    }

    #region Skill Defence

    /// <summary>
    /// Returns -1 when no count is stored for this equip ID. OnSkillTypeCheck then takes the count
    /// from the skill tables instead.
    /// </summary>
    int GetBombDefenceCount(EquipItemInfo _info)
    {
        int defenceCount = -1;

        if (m_DicBallSkillInfo.ContainsKey(_info.EquipInfo.i32RefEquipID))
        {
            return m_DicBallSkillInfo[_info.EquipInfo.i32RefEquipID].BombDefense;
        }

        return defenceCount;
    }

    int GetBallDefenceCount(EquipItemInfo _info)
    {
        int defenceCount = -1;

        if (m_DicBallSkillInfo.ContainsKey(_info.EquipInfo.i32RefEquipID))
        {
            return m_DicBallSkillInfo[_info.EquipInfo.i32RefEquipID].BallDefense;
        }
        return defenceCount;
    }

    /// <summary>
    /// Returns the value of the highest tier unlocked at this level, or 0 below the first unlock.
    /// Unlock levels 1, 5 and 10 at level 7 give SkillValue2.
    /// </summary>
    int GetSkillValue(int _level, ReferenceTable.CRefEquipSkill _SkillInfo)
    {
        int skillvalue = 0;
        if (_level >= _SkillInfo.SkillUnlockLevel3)
            skillvalue = _SkillInfo.SkillValue3;
        else if (_level >= _SkillInfo.SkillUnlockLevel2)
            skillvalue = _SkillInfo.SkillValue2;
        else if (_level >= _SkillInfo.SkillUnlockLevel1)
            skillvalue = _SkillInfo.SkillValue1;

        return skillvalue;
    }

    /// <summary>
    /// Returns the ball's value for one effect type, or 0 when the ball lacks it.
    /// </summary>
    int GetSkillValue(EquipItemInfo _ball, EEquipSkillEffectType _type)
    {
        int skillvalue = 0;
        if (_ball.EquipInfo.DicSkills.ContainsKey(_type))
        {
            return _ball.EquipInfo.DicSkills[_type];
        }

        return skillvalue;
    }

    /// <summary>
    /// Adds or updates the stored count for this equip ID. The top UI is refreshed only when asked;
    /// isResult tells the UI the count came from a result.
    /// </summary>
    void SetBombDefenceCount(int _id, int count, bool _isUiReset = true, bool isResult = false)
    {
        if (m_DicBallSkillInfo.ContainsKey(_id))
            m_DicBallSkillInfo[_id].BombDefense = count;
        else
        {
            BallSkillInfo info = new BallSkillInfo();
            info.BombDefense = count;
            m_DicBallSkillInfo.Add(_id, info);
        }

        if(_isUiReset)
            PrefabManager.Instance.panelMiniGolfTop.SetUISkillCount(m_PID, CommonDefine.eSkillType.BombDefence, isResult);
    }

    void SetBallDefenceCount(int _id, int count, bool _isUiReset = true, bool isResult = false)
    {
        if (m_DicBallSkillInfo.ContainsKey(_id))
            m_DicBallSkillInfo[_id].BallDefense = count;
        else
        {
            BallSkillInfo info = new BallSkillInfo();
            info.BallDefense = count;
            m_DicBallSkillInfo.Add(_id, info);
        }

        if(_isUiReset)
            PrefabManager.Instance.panelMiniGolfTop.SetUISkillCount(m_PID, CommonDefine.eSkillType.BallDefence, isResult);
    }

    #endregion

    /// <summary>
    /// Copies one skill's effect into the matching field. Wind resistance, spin and power read the
    /// ball's DicSkills; the defense counts prefer a remaining count already stored.
    /// </summary>
    void OnSkillTypeCheck(EquipItemInfo _info, ReferenceTable.CRefEquipSkill _SkillInfo)
    {
        if (_SkillInfo != null)
        {
            CommonDefine.eSkillType _type = (CommonDefine.eSkillType)_SkillInfo.SkillEffectType;
            switch (_type)
            {
                case CommonDefine.eSkillType.WindResistan:
                    m_BallSkillWindValue = GetSkillValue(_info, EEquipSkillEffectType.DecreaseWind);
                    break;
                case CommonDefine.eSkillType.BombDefence:
                    m_BombDefense = GetBombDefenceCount(_info);
                    // On first sight the bomb count comes from the skill table and is stored
                    // without refreshing the UI.
                    if (m_BombDefense == -1)
                    {
                        m_BombDefense = GetSkillValue(_info, EEquipSkillEffectType.DefenseBombCount);
                        SetBombDefenceCount(_info.EquipInfo.i32RefEquipID, m_BombDefense, false);
                    }
                    break;
                case CommonDefine.eSkillType.BallDefence:
                    m_BallDefense = GetBallDefenceCount(_info);
                    if (m_BallDefense == -1)
                    {
                        m_BallDefense = GetSkillValue(_info, EEquipSkillEffectType.DefenseOppAttackCount);
                        SetBallDefenceCount(_info.EquipInfo.i32RefEquipID, m_BallDefense, false);
                    }
                    break;
                case CommonDefine.eSkillType.HorizontalSpin:
                    m_HorizontalSpin = GetSkillValue(_info, EEquipSkillEffectType.HorizontalSpin);
                    break;
                case CommonDefine.eSkillType.VerticalSpin:
                    m_VerticalSpin = GetSkillValue(_info, EEquipSkillEffectType.VerticalSpin);
                    break;
                case CommonDefine.eSkillType.MorePower:
                    m_MorePower = GetSkillValue(_info, EEquipSkillEffectType.IncreasePower);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Makes a ball's equipment info ready: it fills in missing Attack and Defense stats, resolves
    /// up to three skill IDs, and builds DicSkills from the level when the ball lacks it. It then
    /// applies each skill and sends the wind value to the UI.
    /// </summary>
    void InitBallInfo(EquipItemInfo _info)
    {
        if (_info == null)
            return;

        m_EquipBallInfo = _info;

        // Stat info supplies Attack and Defense when present, otherwise 0. Keys that already exist
        // are never overwritten.
        if (m_EquipBallInfo.EquipInfo.DicStats == null)
        {
            m_EquipBallInfo.EquipInfo.DicStats = new Dictionary<EEquipStatType, int>();
            if (m_EquipBallInfo.EquipStatInfo != null)
            {
                m_EquipBallInfo.EquipInfo.DicStats.Add(EEquipStatType.Attack, m_EquipBallInfo.EquipStatInfo.Attack);
                m_EquipBallInfo.EquipInfo.DicStats.Add(EEquipStatType.Defense, m_EquipBallInfo.EquipStatInfo.Defense);
            }
            else
            {
                m_EquipBallInfo.EquipInfo.DicStats.Add(EEquipStatType.Attack, 0);
                m_EquipBallInfo.EquipInfo.DicStats.Add(EEquipStatType.Defense, 0);
            }
        }
        else
        {
            if(m_EquipBallInfo.EquipStatInfo != null)
            {
                if (!m_EquipBallInfo.EquipInfo.DicStats.ContainsKey(EEquipStatType.Attack))
                    m_EquipBallInfo.EquipInfo.DicStats.Add(EEquipStatType.Attack, m_EquipBallInfo.EquipStatInfo.Attack);
                if (!m_EquipBallInfo.EquipInfo.DicStats.ContainsKey(EEquipStatType.Defense))
                    m_EquipBallInfo.EquipInfo.DicStats.Add(EEquipStatType.Defense, m_EquipBallInfo.EquipStatInfo.Defense);
            }
            else
            {
                if (!m_EquipBallInfo.EquipInfo.DicStats.ContainsKey(EEquipStatType.Attack))
                    m_EquipBallInfo.EquipInfo.DicStats.Add(EEquipStatType.Attack, 0);
                if (!m_EquipBallInfo.EquipInfo.DicStats.ContainsKey(EEquipStatType.Defense))
                    m_EquipBallInfo.EquipInfo.DicStats.Add(EEquipStatType.Defense, 0);
            }

        }

        // Three skill slots. An ID of -1 leaves the slot null, and null slots are skipped below.
        ReferenceTable.CRefEquipSkill[] SkillInfoList = new ReferenceTable.CRefEquipSkill[3];

        if (m_EquipBallInfo.EquipTableInfo.Skill01ID != -1)
        {
            SkillInfoList[0] = (ReferenceTable.CRefEquipSkill)DataManager.Instance.GetGolfBallSkillData(m_EquipBallInfo.EquipTableInfo.Skill01ID);
        }

        if (m_EquipBallInfo.EquipTableInfo.Skill02ID != -1)
        {
            SkillInfoList[1] = (ReferenceTable.CRefEquipSkill)DataManager.Instance.GetGolfBallSkillData(m_EquipBallInfo.EquipTableInfo.Skill02ID);
        }

        if (m_EquipBallInfo.EquipTableInfo.Skill03ID != -1)
        {
            SkillInfoList[2] = (ReferenceTable.CRefEquipSkill)DataManager.Instance.GetGolfBallSkillData(m_EquipBallInfo.EquipTableInfo.Skill03ID);
        }

        // DicSkills is built only once. An existing dictionary, for example one from server data,
        // is kept as it is.
        if (m_EquipBallInfo.EquipInfo.DicSkills == null)
        {
            CommonDefine.eSkillType _type = CommonDefine.eSkillType.None;
            m_EquipBallInfo.EquipInfo.DicSkills = new Dictionary<EEquipSkillEffectType, int>();
            int value = 0;
            EEquipSkillEffectType eff = EEquipSkillEffectType.None;

            for (int i = 0; i < SkillInfoList.Length; i++)
            {
                if (SkillInfoList[i] == null)
                    continue;

                _type = (CommonDefine.eSkillType)SkillInfoList[i].SkillEffectType;
                value = GetSkillValue(m_EquipBallInfo.EquipInfo.btLevel, SkillInfoList[i]);

                // A skill with no unlocked tier (value 0) adds no entry.
                if (value <= 0)
                    continue;

                switch (_type)
                {
                    case CommonDefine.eSkillType.WindResistan:
                        eff = EEquipSkillEffectType.DecreaseWind;
                        break;
                    case CommonDefine.eSkillType.BombDefence:
                        eff = EEquipSkillEffectType.DefenseBombCount;
                        break;
                    case CommonDefine.eSkillType.BallDefence:
                        eff = EEquipSkillEffectType.DefenseOppAttackCount;
                        break;
                    case CommonDefine.eSkillType.HorizontalSpin:
                        eff = EEquipSkillEffectType.HorizontalSpin;
                        break;
                    case CommonDefine.eSkillType.VerticalSpin:
                        eff = EEquipSkillEffectType.VerticalSpin;
                        break;
                    case CommonDefine.eSkillType.MorePower:
                        eff = EEquipSkillEffectType.IncreasePower;
                        break;
                    default:
                        continue;
                }

                // An unmatched skill type is skipped, and a duplicate effect type keeps the later
                // value.
                m_EquipBallInfo.EquipInfo.DicSkills[eff] = value;
            }
        }

        // Reset before applying skills, so a ball without wind resistance sends 0 to the UI and
        // does not keep an old value.
        m_BallSkillWindValue = 0;
        for (int i = 0; i < SkillInfoList.Length; i++)
        {
            if (SkillInfoList[i] != null)
            {
                OnSkillTypeCheck(_info, SkillInfoList[i]);
            }
        }

        PrefabManager.Instance.panelMiniGolfTop.SetWindSkillAddValue(m_BallSkillWindValue);
    }

    /// <summary>
    /// Fades the roll sound out or stops it at once, then drops the handle so the next chute starts
    /// a new source.
    /// </summary>
    void StopChuteRollAudio(bool isFadeOut)
    {
        if (m_RollAudioSource == null)
            return;

        if (isFadeOut)
            AudioManager.Instance.StopFadeAudioSource(m_RollAudioSource);
        else
            m_RollAudioSource.Stop();
        m_RollAudioSource = null;
    }

    /// <summary>
    /// Puts every field back to its starting value and unloads assets. Force caps return to
    /// controller defaults, and the transform returns to its local origin at the original scale.
    /// Initialize must have run, because the original scale and mass come from it.
    /// </summary>
    void InitBall()
    {
        UnLoadBall();
        UnLightningBall();

        m_isBunkerPassEffect = false;

        m_isBunkerShot = false;

        m_isServerMove = false;
        m_isFirst = false;

        m_BombDefense = 0;
        m_BallDefense = 0;
        m_DicBallSkillInfo.Clear();
        m_isStayBall = false;
        m_isStayGlassWall = false;
        m_isBottom = false;
        m_SlowCameraStep = 0;
        m_PrevDistance = 0;
        m_InStageType = EBallState.Tee;
        m_InPrevStageType = EBallState.None;

        m_isChangeSizeBall = false;
        m_isBallRecovery = false;

        m_isHole = false;
        m_isFall = false;
        m_isNeedBallStop = false;
        m_isRoll = false;
        m_isNoAddDrag = false;
        m_isNoWind = false;

        m_PrevPos = Vector3.zero;

        m_PID = 0;
        m_BallID = 0;

        m_MaxForce = GolfBallController.Instance.DefaultMaxPower;
        m_TopographyMaxForce = GolfBallController.Instance.DefaultTopographyMaxForce;
        m_GreenMaxForce = GolfBallController.Instance.DefaultGreenMaxPower;
        m_FairwayMaxForce = GolfBallController.Instance.DefaultFairwayMaxForce;

        m_CurrSize = 1f;
        m_DestSize = 0f;

        m_EquipClubInfo = null;
        m_EquipBallInfo = null;

        _transform.localScale = m_OriScale;
        _transform.localPosition = Vector3.zero;
        _transform.localRotation = Quaternion.identity;

        if (_rigidbody != null)
            _rigidbody.mass = m_OriMass;
    }

    /// <summary>
    /// Chooses the equipment for this player, then starts loading the ball texture and trail.
    /// Loading is asynchronous, and OnCompleteTexture and OnCompleteTrailEffect apply the results.
    /// </summary>
    void LoadBall(long pid, int ballID)
    {
        if (MiniGolfAccountManager.Instance.IsMyPidCheck(pid))
        {
            InitBallInfo(EquipManager.Instance.GetEqiupBall());
        }
        else
        {
            // For other players in single games, or when no opponent ball info exists, a level-1
            // info is built from the table entry whose ID matches ballID.
            if (GolfPlayerManager.Instance.IsSingleGame() || EquipManager.Instance.GetOpponentEquipInfo(CommonDefine.ClubTypes.Ball) == null)
            {
                foreach (var value in DataManager.Instance.DicGolfClubInfos.Values)
                {
                    if (ballID == value.ID)
                    {
                        EquipItemInfo tempBall = new EquipItemInfo();
                        tempBall.EquipInfo = new CEquipItemInfo();
                        tempBall.EquipInfo.i32RefEquipID = ballID;
                        tempBall.EquipTableInfo = value;
                        tempBall.EquipInfo.btLevel = 1;
                        tempBall.EquipStatInfo = DataManager.Instance.GetGolfClubStatData(value.StatLevelGroupID, tempBall.EquipInfo.btLevel);
                        InitBallInfo(tempBall);

                        break;
                    }
                }
            }
            else
            {
                InitBallInfo(EquipManager.Instance.GetOpponentEquipInfo(CommonDefine.ClubTypes.Ball));
            }
        }

        m_PID = pid;
        m_BallID = ballID;

        // Asset names come from the ball's AssetID with a texture or trail prefix.
        ResourceManager.AssetBundleLoad(ResourceManager.GetBallAssetFullName(m_EquipBallInfo.EquipTableInfo.AssetID, "Tex_"), CommonDefine.AssetBundleObjectTypes.BallTexture, OnCompleteTexture);

        ResourceManager.AssetBundleLoad(ResourceManager.GetBallAssetFullName(m_EquipBallInfo.EquipTableInfo.AssetID, "Trail_"), CommonDefine.AssetBundleObjectTypes.BallEffect, OnCompleteTrailEffect);
    }

    /// <summary>
    /// Sets the loaded texture on the ball material. A null result leaves the material as it was.
    /// </summary>
    void OnCompleteTexture(bool is_default, string name, Object obj)
    {
        if (obj == null)
            return;

        if (m_Renderer != null && m_Renderer.material != null)
            m_Renderer.material.mainTexture = obj as Texture;
    }

    /// <summary>
    /// Instantiates the trail under the ball with a reset local transform and replaces any previous
    /// trail. The new one gets a GolfBallTrail component.
    /// </summary>
    void OnCompleteTrailEffect(bool is_default, string name, Object obj)
    {
        if (obj != null)
        {
            GameObject newObj = Instantiate(obj) as GameObject;
            newObj.transform.parent = _transform;
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localRotation = Quaternion.identity;

            if (m_BallTrailParticle != null)
            {
                Destroy(m_BallTrailParticle.gameObject);
            }
            m_BallTrailParticle = newObj.AddComponent<GolfBallTrail>();
            if (m_BallTrailParticle != null)
                m_BallTrailParticle.Initialize();

            // Applies the visibility already recorded, forced, so a trail that finishes loading
            // mid-shot matches the ball's state.
            SetVisibleTrail(m_isBallTrail, true);
        }
    }



    /// <summary>
    /// Destroys the trail object and clears the ball texture. Equipment and stats stay until
    /// InitBall.
    /// </summary>
    void UnLoadBall()
    {
        if (m_BallTrailParticle != null)
        {
            Destroy(m_BallTrailParticle.gameObject);
            m_BallTrailParticle = null;
        }

        if (m_Renderer != null && m_Renderer.material != null)
            m_Renderer.material.mainTexture = null;
    }

    /// <summary>
    /// The visibility is stored even when no trail exists yet, so a trail loaded later can apply
    /// it.
    /// </summary>
    void SetVisibleTrail(bool visible, bool isForce = false)
    {
        m_isBallTrail = visible;
        if (m_BallTrailParticle != null)
            m_BallTrailParticle.SetActive(m_isBallTrail, isForce);
    }

    /// <summary>
    /// Ends slow motion and switches the camera to its hole-in view. Step 0 means no slow-motion
    /// check runs until the next shot.
    /// </summary>
    public void HoleInCamera()
    {
        m_SlowCameraStep = 0;
        TimeHelper.NormalTime();
        GolfFollowCamera.Instance.HoleInCamera();
    }

    /// <summary>
    /// Slow-motion state machine near the hole. Step 1 sweeps ahead for the hole and slows time.
    /// Step 2 goes back to normal time when the ball stops or stops closing in. Step 3 plays the
    /// pass sound once the ball moves away from the cup.
    /// </summary>
    void SlowCameraUpdate(float magnitude)
    {

        if (m_SlowCameraStep == 1)
        {
            m_PrevDistance = Vector3.Distance(_position, RoundManager.Instance.GetHoleCheckPosition());

            if (m_PrevDistance < HoleSlowDistance)
            {
                //wall layer..
                int layer = LayerMask.NameToLayer("Wall");
                int _layerMask = (1 << LayerMask.NameToLayer("HoleCheck")) | (1 << layer);
                RaycastHit hitInfo;

                Vector3 _velocity = Vector3.zero;
                if (m_isServerMove)
                    _velocity = m_ServerBallDir;
                else
                    _velocity = _rigidbody.velocity.normalized;

                // Sweeps a sphere of 2 radii, or 3 when the ball is normal size, along the
                // direction of travel. It looks only for the HoleCheck and Wall layers, and a wall
                // hit first cancels the slow-down.
                if (Physics.SphereCast(_position, GetRadius(false) * (IsSizeUP ? 2 : 3), _velocity, out hitInfo, AcitiveHoleSlowDistance, _layerMask))
                {
                    if (hitInfo.collider != null && hitInfo.collider.gameObject.layer == layer) return;

                    // The time scale requested is distance × 1.13 / speed. Below speed 10,
                    // HoleSlowDistance is used in place of the distance. Speed 15 at distance 2.5
                    // gives 2.825 / 15 ≈ 0.19, and speed 4 gives 3.39 / 4 ≈ 0.85.
                    float timepower = .0f;
                    if (magnitude < 10f)
                        timepower = HoleSlowDistance * 1.13f;
                    else
                        timepower = m_PrevDistance * 1.13f;

                    timepower /= magnitude;

                    TimeHelper.SlowTime(timepower);
                    GolfFollowCamera.Instance.SlowCamera(true);
                    GolfBallController.Instance.PlaySound(CommonDefine.MiniGolfSoundTypes.NearHole);

                    m_SlowCameraStep = 2;
                }
            }
        }
        else if (m_SlowCameraStep == 2)
        {

            // At stop speed, time goes back to normal and the state returns to 0.
            if (magnitude <= m_NeedBallStop)
            {
                TimeHelper.NormalTime();
                GolfFollowCamera.Instance.SlowCamera(false);
                m_SlowCameraStep = 0;
                return;
            }

            float distance = Vector3.Distance(_position, RoundManager.Instance.GetHoleCheckPosition());

            // The distance must keep shrinking. When it stops, time goes back to normal. The
            // reference becomes the distance to the cup plus the radius, which step 3 watches.
            if (m_PrevDistance > distance)
            {
                m_PrevDistance = distance;
            }
            else
            {
                TimeHelper.NormalTime();
                GolfFollowCamera.Instance.SlowCamera(false);
                m_SlowCameraStep = 3;
                m_PrevDistance = Vector3.Distance(_position, RoundManager.Instance.GetHoleCupPosition()) + GetRadius(false);
            }
        }
        else if (m_SlowCameraStep == 3)
        {
            // Moving beyond the reference distance counts as passing the cup. The sound plays
            // once, and step 4 stays until the next shot.
            float distance = Vector3.Distance(_position, RoundManager.Instance.GetHoleCupPosition());

            if (distance > m_PrevDistance)
            {
                m_SlowCameraStep = 4;
                GolfBallController.Instance.PlaySound(CommonDefine.MiniGolfSoundTypes.HolePass);
            }
        }
    }

    #region - Bomb -
    /// <summary>
    /// Handles bomb contact. Dynamite knocks the ball away unless a black hole, force field or
    /// bomb-defense charge prevents it, and always explodes. A moving bomb is armed by the first
    /// contact and explodes with a knockback on contact while armed.
    /// </summary>
    public void BombAction(ObstacleBase obstacle, Collision collision = null)
    {
        // A ForceField item held by this player stops bomb knockback for both bomb types.
        bool isForceShield = ItemBoxManager.Instance.IsHaveItem(m_PID, CommonDefine.ItemBoxTypes.ForceField);
        switch (obstacle.m_ObstacleType)
        {

            case CommonDefine.ObstacleTypes.Dynamite:
                GameNetworkManager.Instance.SendObjectPath(obstacle.m_ObstacleType, obstacle, m_isFirst, (byte)1);
                bool isBlackHole = ItemBoxManager.Instance.IsHaveItem(m_PID, CommonDefine.ItemBoxTypes.BlackHole);

                // With no charge left, the ball is thrown from the bomb's position. The strength
                // is EffectValue divided by the ball's defense stat value, with velocity cleared
                // first and multiplied by the size target when enlarged.
                if (!isBlackHole && !isForceShield)
                {
                    if (m_BombDefense <= 0)
                    {
                        Vector3 forceDir = _position - obstacle._position;
                        forceDir.y = 0;
                        // The upward part raises the flat direction to a 75 degree launch.
                        forceDir.y = Mathf.Tan(Mathf.Deg2Rad * 75f) * forceDir.magnitude;
                        float value = Utility.GetBallStatValue(GetBallDefense());
                        float force = obstacle.EffectValue / value;

                        AddForceFromForceDirection(force, forceDir, true, true);

                        GolfFollowCamera.Instance.ShakeCamera();

                        // The jewel-steal event is raised only in single games or on this client's
                        // turn, so one client reports it.
                        if (GolfPlayerManager.Instance.IsSingleGameOrMyTurn())
                            EventProcessing(CommonDefine.GolfEventTypes.StealWealthBomb,_position, m_isFirst, value);
                    }
                    else
                    {
                        m_BombDefense--;

                        GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Shield, _transform);

                        SetBombDefenceCount(EquipBallInfo.EquipInfo.i32RefEquipID, m_BombDefense);
                    }
                }

                // The explosion effect shows even when a shield or item blocked the knockback. The
                // dynamite sound is skipped under a black hole.
                GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.DynamiteBoom, obstacle._position);

                if (!isBlackHole)
                    obstacle.CollisonAudioPlayAll(false);

                obstacle.SetActive(false);
                break;
            case CommonDefine.ObstacleTypes.MoveBomb:
                MoveBomb moveBomb = obstacle as MoveBomb;

                // A moving bomb in None state is armed by this contact. In BombOn state this
                // contact sets it off.
                switch (moveBomb.m_BombState)
                {
                    // Unless a forced move is running, the ball keeps half its horizontal velocity
                    // and loses its vertical part. The bomb is armed with the speed from before
                    // the cut.
                    case MoveBomb.BombState.None:
                        Vector3 velocity = _rigidbody.velocity;

                        if (!IsForceMove())
                        {
                            Vector3 scal = velocity * 0.5f;
                            scal.y = 0f;
                            SetVelocity(_rigidbody, scal);
                        }

                        moveBomb.BombActive(_position, velocity.magnitude);
                        break;
                    // Any forced move is cancelled first, so the knockback is not overridden by a
                    // coroutine. A kinematic ball is made dynamic. Here the vertical offset from
                    // the bomb stays in the length used for the 75-degree lift.
                    case MoveBomb.BombState.BombOn:
                        if (IsForceMove())
                        {
                            StopBallForceMove();
                        }

                        if (!isForceShield)
                        {
                            if (m_BombDefense <= 0)
                            {
                                if (_rigidbody.isKinematic)
                                {
                                    SetIsKinematic(false);
                                }
                                Vector3 forceDir = _position - moveBomb._position;
                                forceDir.y = Mathf.Tan(Mathf.Deg2Rad * 75f) * forceDir.magnitude;
                                float value = Utility.GetBallStatValue(GetBallDefense());
                                float force = obstacle.EffectValue / value;
                                AddForceFromForceDirection(force, forceDir, true, true);

                                GolfFollowCamera.Instance.ShakeCamera();

                                if (GolfPlayerManager.Instance.IsSingleGameOrMyTurn())
                                    EventProcessing(CommonDefine.GolfEventTypes.StealWealthBomb, _position, m_isFirst, value);

                                moveBomb.CollisonAudioPlay(1, true);
                            }
                            else
                            {
                                m_BombDefense--;
                                GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.Shield, _transform);

                                SetBombDefenceCount(EquipBallInfo.EquipInfo.i32RefEquipID, m_BombDefense);

                                if (collision != null)
                                {
                                    Vector3 force = Vector3.zero;
                                    if (collision.relativeVelocity.magnitude > 0f)
                                    {
                                        // With a shield charge, the ball bounces back. Turning the
                                        // relative velocity 180 degrees about the vertical
                                        // reverses x and z and keeps y. With no relative velocity,
                                        // the doubled current velocity is used.
                                        force = Quaternion.Euler(0f, 180f, 0f) * collision.relativeVelocity;
                                    }
                                    else
                                    {
                                        force = Quaternion.Euler(0f, 180f, 0f) * GetCollisionPrevVelocity();
                                    }
                                    AddForce(force, ForceMode.Impulse, true);
                                }
                            }
                        }

                        moveBomb.BombExplosion(true);

                        break;
                    default:
                        break;
                }
                break;
            default:
                break;

        }
    }
    #endregion - Bomb -

    /// <summary>
    /// Bends the path each physics step. Speed along the current heading drops by a modifier, and
    /// the same amount is added along the heading turned by the spin angle. Speed 10, spin power
    /// 0.5 and step 0.02 give a modifier of 10 × 0.7 × 0.5 × 0.02 = 0.07.
    /// </summary>
    void CaculateCurveSpin(float magnitude)
    {
        float modifier = magnitude * 0.7f;

        Vector3 curveDir = _rigidbody.velocity.normalized;
        Vector3 addDir = Quaternion.Euler(0, m_SpinAngle, 0) * curveDir;

        modifier = modifier * m_SpinPower * TimeHelper.updateDeltaTime;
        curveDir *= (magnitude - modifier);

        SetVelocity(_rigidbody, curveDir);

        // Spin angles from 90 to 270 degrees add the modifier as is. Other angles add 1.3 times
        // it, for example 0.091 in place of 0.07.
        if (m_SpinAngle >= 90 && m_SpinAngle <= 270)
            AddForceFromForceDirection(modifier, addDir, false, true);
        else
            AddForceFromForceDirection(modifier * 1.3f, addDir, false, true);
    }

    /// <summary>
    /// Lowers speed by the effective wind × step time and adds 1.2 times that along the wind
    /// direction. Wind 3 at step 0.02 removes 0.06 and adds 0.072.
    /// </summary>
    void CaculateCurveWind(float magnitude)
    {
        float lastWindValue = GetLastWindValue() * TimeHelper.updateDeltaTime;

        Vector3 curveDir = _rigidbody.velocity.normalized;

        curveDir *= (magnitude - lastWindValue);

        SetVelocity(_rigidbody, curveDir);
        AddForceFromForceDirection(lastWindValue * 1.2f, GolfBallController.Instance.WindDir, false, true);
    }

    /// <summary>
    /// The ball counts as floating when the ground is more than radius + 0.5 below the probe, which
    /// is 0.72 for radius 0.22. An enlarged ball over the hole area never counts.
    /// </summary>
    bool IsLevitation()
    {
        if (m_HitDistance > GetRadius(false) + 0.5f)
        {
            if (IsSizeUP && m_isHoleArea)
                return false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// A server-driven ball may be made kinematic but never dynamic, so local physics cannot move
    /// it against the server path.
    /// </summary>
    void SetIsKinematic(bool isKinematic)
    {
        if (m_isServerMove && !isKinematic)
            return;

        if (_rigidbody != null)
            _rigidbody.isKinematic = isKinematic;
    }

    /// <summary>
    /// Sorts the first contact by collider tag into wall events, drop events, ball hits, spring
    /// bounces, hole capture, OB and water events, sand handling and obstacle reactions.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision != null && collision.collider != null)
        {
            if (collision.collider.CompareTag("Wall"))
            {
                if (_rigidbody != null)
                {
                    if (_rigidbody.velocity.magnitude >= m_WallEffect)
                    {
                        EventProcessing(CommonDefine.GolfEventTypes.WallCollision, _position, true);
                    }
                }
            }
            else if (collision.collider.CompareTag("Ground"))
            {
                // A drop event fires only on the first Ground contact after leaving the ground.
                // Rock-bounce rounds raise the rock variant.
                if (!m_isOnGround)
                {
                    m_isOnGround = true;
                    if (RoundManager.Instance.IsBounceRock())
                    {
                        DropBall(CommonDefine.GolfEventTypes.BallDropRock);
                    }
                    else
                    {
                        DropBall(CommonDefine.GolfEventTypes.BallDrop);
                    }
                }
            }
            else if (collision.collider.CompareTag("ball"))
            {
                //체이닝 스플래쉬 예외 처리.
                if (!IsForceMove())
                {
                    BallsHitCollision(collision);
                }
            }
            else if (collision.collider.CompareTag("BoxObstacle"))
            {
                if (_rigidbody != null)
                {
                    if (_rigidbody.velocity.magnitude >= m_WallEffect)
                    {
                        EventProcessing(CommonDefine.GolfEventTypes.WallCollision, _position, true);
                    }
                }
            }
            else if (collision.collider.CompareTag("SpringWall"))
            {
                SpringWallCollision(m_SpringWallAdd);
            }
            else if (collision.collider.CompareTag("Hole"))
            {
                // On the first hole contact the event is raised, and the ball is moved to the cup
                // centre raised by its radius plus 0.05. Its height is frozen and its velocity cut
                // to 20%. InitStartBall lifts the freeze.
                if (!m_isHole)
                {
                    EventProcessing(CommonDefine.GolfEventTypes.HoleIn, RoundManager.Instance.GetHoleCheckPosition(), m_isFirst);
                    Vector3 holePosition = RoundManager.Instance.GetHoleCupPosition();
                    holePosition.y += GetRadius(false)+0.05f;
                    _rigidbody.MovePosition(holePosition);
                    _rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
                    MultiplyVelocity(_rigidbody, 0.2f);
                }
            }
            else if (collision.collider.CompareTag("bottom"))
            {
                // Touching bottom ground marks the ball OB and raises BottomBall unless it has
                // already fallen.
                m_InStageType = EBallState.OB;

                if (!m_isFall)
                    EventProcessing(CommonDefine.GolfEventTypes.BottomBall, _position, m_isFirst);
            }
            else if (collision.collider.CompareTag("Water"))
            {
                // At or above the wall-effect speed, with velocity more than 75 degrees from
                // straight up, the ball skips across the water. Otherwise, unless it is already
                // sinking, it starts sinking.
                if (_rigidbody.velocity.magnitude >= m_WallEffect)
                {
                    if (Vector3.Angle(_rigidbody.velocity.normalized, Vector3.up) > 75f)
                    {
                        EventProcessing(CommonDefine.GolfEventTypes.WaterPass, Vector3.zero, IsFirst);
                    }
                    else if (!m_isWaterFall)
                        EventProcessing(CommonDefine.GolfEventTypes.WaterFallStart, _position, IsFirst);
                }
                else if (!m_isWaterFall)
                    EventProcessing(CommonDefine.GolfEventTypes.WaterFallStart, _position, IsFirst);
            }
            else if (collision.collider.CompareTag("Sand"))
            {
                // The first sand contact of a bunker shot is ignored and clears the flag.
                // Otherwise a fast steep contact raises the sand drop event, and anything else
                // raises SandPass.
                if (!m_isBunkerShot)
                {
                    if (!DropBall(CommonDefine.GolfEventTypes.SandPassBallDrop))
                    {
                        EventProcessing(CommonDefine.GolfEventTypes.SandPass, _position, m_isFirst);
                    }
                }
                else
                    m_isBunkerShot = false;
            }
            else if (collision.collider.CompareTag("TeeZone"))
            {
                DropBall();
            }
            else if (collision.collider.CompareTag("Green"))
            {
                DropBall();
            }
            else if (collision.collider.CompareTag("Obstacle"))
            {
                OnCollisionEnterObstcale(collision);
            }
        }
    }

    /// <summary>
    /// Runs every physics step of a contact, except while time is paused or the body is kinematic.
    /// It handles slow water entry, sand slowdown, resting OB, stay flags and bridge throws.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (TimeHelper.timeScale <= 0)
            return;

        if (_rigidbody == null || _rigidbody.isKinematic)
            return;

        if (collision != null && collision.collider != null)
        {
            if (collision.collider.CompareTag("Water"))
            {
                if (!m_isWaterFall && _rigidbody.velocity.magnitude < m_WallEffect)
                    EventProcessing(CommonDefine.GolfEventTypes.WaterFallStart, _position, m_isFirst);
            }
            else if (collision.collider.CompareTag("Sand"))
            {
                // Sand marks the stage as bunker and cuts velocity by 6 × step time each step. At
                // step 0.02 that is × 0.88. An enlarged ball's cut is also multiplied by half its
                // scale: at scale 3 it is × 0.82.
                m_InStageType = EBallState.Bunker;

                if (IsSizeUP)
                {
                    float value = 1f - (6f * TimeHelper.updateDeltaTime * (_transform.localScale.x * 0.5f));
                    MultiplyVelocity(_rigidbody, value, true);
                }
                else
                {
                    float value = 1f - (6f * TimeHelper.updateDeltaTime);
                    MultiplyVelocity(_rigidbody, value, true);

                }

            }
            else if (collision.collider.CompareTag("OB"))
            {
                // Only a ball that has almost stopped on OB ground raises BottomBall. A fast one
                // can still roll off.
                m_InStageType = EBallState.OB;
                if (!m_isFall)
                {
                    if (_rigidbody.velocity.magnitude <= NEED_BALLSTOP)
                    {
                        EventProcessing(CommonDefine.GolfEventTypes.BottomBall, _position, m_isFirst);
                    }
                }
            }
            else if (!m_isStayBall && collision.collider.CompareTag("ball"))
            {
                m_isStayBall = true;
            }
            else if (!m_isStayGlassWall && collision.collider.CompareTag("Obstacle"))
            {
                ObstacleBase obstacle = collision.transform.GetComponent<ObstacleBase>();
                if (obstacle == null)
                    obstacle = collision.transform.GetComponentInParent<ObstacleBase>();

                if (obstacle == null)
                    return;
                if (obstacle.m_ObstacleType == CommonDefine.ObstacleTypes.GlassWall)
                {
                    m_isStayGlassWall = true;
                }
            }
            else if (collision.collider.CompareTag("Bridge"))
            {
                // A slow ball resting on a bridge is thrown with the bridge's force and direction,
                // with velocity cleared first.
                if (_rigidbody.velocity.magnitude < m_WallEffect)
                {
                    RoundBridge bridge = collision.transform.GetComponent<RoundBridge>();
                    if (bridge == null)
                        bridge = collision.transform.GetComponentInParent<RoundBridge>();

                    if (bridge != null)
                    {
                        AddForceFromForceDirection(bridge.m_ThrowForce, bridge.GetThrowDir(collision.transform), true, true);
                    }
                }

            }
        }

    }

    /// <summary>
    /// Leaving the ground enables the next landing event. Leaving water stops the pass effect.
    /// Leaving a ball or glass wall clears the matching stay flag.
    /// </summary>
    void OnCollisionExit(Collision collision)
    {
        if (collision != null && collision.collider != null)
        {
            if (collision.collider.CompareTag("Ground"))
                m_isOnGround = false;
            else if (collision.collider.CompareTag("Water"))
            {
                EventProcessing(CommonDefine.GolfEventTypes.WaterPassStop, Vector3.zero, m_isFirst);
            }
            else if (m_isStayBall && collision.collider.CompareTag("ball"))
            {
                m_isStayBall = false;
            }
            else if (m_isStayGlassWall && collision.collider.CompareTag("Obstacle"))
            {
                ObstacleBase obstacle = collision.transform.GetComponent<ObstacleBase>();
                if (obstacle == null)
                    obstacle = collision.transform.GetComponentInParent<ObstacleBase>();

                if (obstacle == null)
                    return;
                if (obstacle.m_ObstacleType == CommonDefine.ObstacleTypes.GlassWall)
                {
                    m_isStayGlassWall = false;
                }
            }
        }
    }

    /// <summary>
    /// Finds the ObstacleBase on the collider or a parent and runs the reaction for that obstacle
    /// type. Unknown types are ignored.
    /// </summary>
    void OnCollisionEnterObstcale(Collision collision)
    {
        ObstacleBase obstacle = collision.transform.GetComponent<ObstacleBase>();
        if (obstacle == null)
            obstacle = collision.transform.GetComponentInParent<ObstacleBase>();

        if (obstacle == null)
            return;

        switch (obstacle.m_ObstacleType)
        {
            case CommonDefine.ObstacleTypes.GlassWall:
                GlassWallCollision(collision, obstacle as GlassWall);
                break;
            case CommonDefine.ObstacleTypes.QuickSand:
                if (!m_isQuickSand)
                {
                    if (m_QuickSandCoroutine != null)
                        StopCoroutine(m_QuickSandCoroutine);
                    m_QuickSandCoroutine = QuickSandCoroutine(obstacle as QuickSand);
                    StartCoroutine(m_QuickSandCoroutine);
                }
                break;
            // A big stone pushes the ball away when hit from the side. Any other angle only scales
            // velocity by EffectValue, as does a stone without a model.
            case CommonDefine.ObstacleTypes.BigStone:
            case CommonDefine.ObstacleTypes.CandyBigStone:
                if (obstacle.ModelObject != null)
                {
                    Vector3 dir = _position - obstacle.ModelObject.transform.position;
                    dir.y = 0;
                    dir.Normalize();

                    // The side hit is read from the angle Utility.CalculateAngle gives between
                    // world forward and the flat direction away from the model. Bands 60–120 and
                    // 240–300 count as side hits.
                    float angle = Utility.CalculateAngle(Vector3.forward, dir);
                    if ((angle >= 60f && angle <= 120f) || (angle >= 240f && angle <= 300f))
                    {
                        AddForceFromForceDirection(obstacle.EffectValue2, dir, true, false);
                    }
                    else
                    {
                        MultiplyVelocity(_rigidbody, obstacle.EffectValue, true);
                    }
                }
                else
                {
                    MultiplyVelocity(_rigidbody, obstacle.EffectValue, true);
                }
                // The stone is reported, plays all its sounds, and ignores collisions for 0.2
                // seconds, so one impact is handled once.
                GameNetworkManager.Instance.SendObjectPath(obstacle.m_ObstacleType, obstacle, m_isFirst, (byte)1);
                obstacle.CollisonAudioPlayAll(false);
                obstacle.CollisionActiveDelay(0.2f);
                break;
            case CommonDefine.ObstacleTypes.MoveWall:
                EventProcessing(CommonDefine.GolfEventTypes.WallCollision, _position, m_isFirst);
                obstacle.CollisonAudioPlay(0, true);
                break;
            case CommonDefine.ObstacleTypes.MoleWall:
                SpringWallCollision(collision, obstacle);
                break;
            case CommonDefine.ObstacleTypes.MoveBomb:
                BombAction(obstacle, collision);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Below the wall-effect speed nothing happens, not even the network report. A strong enough
    /// hit reports to the glass with the ball's attack. If the glass breaks, the ball is sent on
    /// with reduced speed.
    /// </summary>
    void GlassWallCollision(Collision collision, GlassWall glass)
    {
        if (_rigidbody.velocity.magnitude < m_WallEffect)
            return;

        if (glass == null)
            return;
        if (glass.OnCollisonGlassWall(GetBallAttack()))
        {
            Vector3 forceDir = Vector3.zero;
            // The relative velocity is reduced by the glass's power decrease and turned 180
            // degrees about the vertical. For example, (0,0,-10) with decrease 0.3 becomes
            // (0,0,7), applied after clearing velocity.
            if (collision.relativeVelocity.magnitude > 0f)
            {
                forceDir = collision.relativeVelocity * (1f - glass.m_PowerDecrease);
                forceDir = Quaternion.Euler(0f, 180f, 0f) * forceDir;
            }
            else
            {
                forceDir = GetCollisionPrevVelocity() * (1f - glass.m_PowerDecrease);
                forceDir = Quaternion.Euler(0f, 180f, 0f) * forceDir;
            }
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;

            AddForce(forceDir, ForceMode.Impulse);
        }

        // Path step 1 is sent for any impact at or above the threshold, whether or not the glass
        // broke.
        GameNetworkManager.Instance.SendObjectPath(glass.m_ObstacleType, glass, m_isFirst, (byte)1);
    }

    /// <summary>
    /// A shot starting against a glass wall: a strong shot hits the glass and is reduced if it
    /// breaks. The force is always applied here, and true tells StartBall not to apply it again.
    /// Non-glass obstacles return false.
    /// </summary>
    bool GlassWallStayCollision(Vector3 force, Collider coll)
    {
        ObstacleBase obstacle = coll.transform.GetComponent<ObstacleBase>();
        if (obstacle == null)
            obstacle = coll.transform.GetComponentInParent<ObstacleBase>();

        if (obstacle == null)
            return false;
        if (obstacle.m_ObstacleType != CommonDefine.ObstacleTypes.GlassWall)
            return false;
        GlassWall glass = obstacle as GlassWall;
        if (force.magnitude >= m_WallEffect)
        {
            if (glass.OnCollisonGlassWall(GetBallAttack()))
            {
                force *= (1f - glass.m_PowerDecrease);
            }
        }
        AddForce(force, ForceMode.Impulse);
        m_isStayGlassWall = false;
        return true;
    }

    /// <summary>
    /// Runs when another ball hits this ball while it rests (kinematic and not rolling). Without a
    /// defense charge, this ball is knocked away and the hitter slowed. With one, only the shield
    /// event is raised.
    /// </summary>
    void BallsHitCollision(Collision collision)
    {
        // Rolling or dynamic balls skip this and rely on normal physics.
        if (_rigidbody != null && collision.rigidbody != null && _rigidbody.isKinematic && !m_isRoll)
        {
            Vector3 velocity = collision.rigidbody.velocity;
            if (m_BallDefense <= 0)
            {
                SetIsKinematic(false);
                Vector3 dir = _position - collision.transform.position;
                dir.Normalize();

                // Push strength is the hitter's speed times Utility.GetBallStatValue of the
                // attack/defense gap. It multiplies when attack is higher and divides otherwise,
                // so a strong defense weakens the push.
                int attack = GolfBallController.Instance.GetBallAttack(m_PID);
                int defence = m_EquipBallInfo.EquipInfo.DicStats[EEquipStatType.Defense];

                float diff = attack - defence;

                Vector3 force = Vector3.zero;
                if (diff > 0f)
                {
                    force = velocity.magnitude * dir * Utility.GetBallStatValue(diff);
                }
                else
                {
                    force = velocity.magnitude * dir / Utility.GetBallStatValue(-diff);
                }
                AddForce(force, ForceMode.Impulse);

                // The hitter keeps half its velocity. A hitter larger than this ball also loses
                // its vertical part.
                if (collision.transform.localScale.x > _transform.localScale.x)
                {
                    Vector3 rVelocity = velocity * 0.5f;
                    rVelocity.y = 0;
                    SetVelocity(collision.rigidbody, rVelocity);
                }
                else
                {
                    SetVelocity(collision.rigidbody, velocity * 0.5f);
                }

                GolfBall rivalball = GolfBallController.Instance.GetRivalBall(m_PID);
                // Raises HitBall with this ball's defense stat value and the rival's doubled speed
                // as a fraction of its maximum power. This is the ratio StealWealthsBallHit puts
                // into tiers.
                EventProcessing(CommonDefine.GolfEventTypes.HitBall, _position, m_isFirst, Utility.GetBallStatValue(GetBallDefense()), rivalball.GetCollisionPrevPower() / rivalball.GetMaxPower());
            }
            else
            {
                EventProcessing(CommonDefine.GolfEventTypes.HitBallShield, _position, m_isFirst);
            }
        }
    }

    /// <summary>
    /// A shot started while touching a resting rival ball. This ball bounces back from the rival,
    /// scaled by the stat gap, and the rival gets half the shot's impulse. Returns true so
    /// StartBall does not apply the impulse again, and false when there is no resting rival.
    /// </summary>
    public bool BallsStayHitCollision(Vector3 force)
    {
        GolfBall rivalball = GolfBallController.Instance.GetRivalBall(m_PID);
        if(rivalball == null)
            return false;
        if (rivalball._rigidbody != null && rivalball._rigidbody.isKinematic && !rivalball.IsRoll)
        {
            if (m_BallDefense <= 0)
            {
                SetIsKinematic(false);
                // The direction points from this ball to the rival, so the -dir force pushes this
                // ball away from it.
                Vector3 dir = rivalball._position - _position;
                dir.Normalize();

                int attack = GolfBallController.Instance.GetBallAttack(m_PID);
                int defence = m_EquipBallInfo.EquipInfo.DicStats[EEquipStatType.Defense];

                float diff = attack - defence;

                Vector3 tforce = Vector3.zero;
                if (diff > 0f)
                {
                    tforce = force.magnitude * -dir * Utility.GetBallStatValue(diff);
                }
                else
                {
                    tforce = force.magnitude * -dir / Utility.GetBallStatValue(-diff);
                }
                AddForce(tforce, ForceMode.Impulse);

                EventProcessing(CommonDefine.GolfEventTypes.HitBall, _position, rivalball.IsFirst, Utility.GetBallStatValue(GetBallDefense()), force.magnitude / GetMaxPower());
            }
            else
            {
                EventProcessing(CommonDefine.GolfEventTypes.HitBallShield, _position, rivalball.IsFirst);
            }

            // A shooter larger than the rival gives it only the horizontal half of the impulse.
            if (_transform.localScale.x > rivalball._transform.localScale.x)
            {
                Vector3 rVelocity = force * 0.5f;
                rVelocity.y = 0;
                rivalball.AddForce(rVelocity, ForceMode.Impulse);
            }
            else
            {
                rivalball.AddForce(force * 0.5f, ForceMode.Impulse);
            }
            return true;
        }
        return false;
    }


    /// <summary>
    /// Multiplies velocity on a spring wall. The bounce effect shows only when the ball is at or
    /// above the wall-effect speed, and the sound always plays.
    /// </summary>
    void SpringWallCollision(float multiply)
    {
        if (_rigidbody != null)
        {
            if (_rigidbody.velocity.magnitude >= m_WallEffect)
            {
                GolfEffectManager.Instance.ShowEffect(CommonDefine.EffectTypes.WallBounce, _transform.position);
            }
            MultiplyVelocity(_rigidbody, multiply, true);
        }

        GolfBallController.Instance.PlaySpringWallSound();
    }

    /// <summary>
    /// Mole wall contact. A raised mole hit from above its contact point pushes the ball away along
    /// the line from the wall. Any other contact multiplies velocity. The event's flag says whether
    /// the hit was hard enough for the wall sound.
    /// </summary>
    void SpringWallCollision(Collision collision, ObstacleBase obstacle)
    {
        bool isWallHitSound = false;
        if (_rigidbody != null)
        {
            if (_rigidbody.velocity.magnitude >= m_WallEffect)
            {
                isWallHitSound = true;
            }

            MoleWallChild child = collision.transform.GetComponentInParent<MoleWallChild>();
            // Only the first contact point is checked. A point below the ball centre means the
            // ball came down on the mole.
            if (child != null && child.m_isUpMoleWall && collision.contacts != null && collision.contacts.Length > 0)
            {
                if (collision.contacts[0].point.y < _position.y)
                {
                    Vector3 rad = _position - collision.transform.position;
                    rad.Normalize();
                    AddForceFromForceDirection(obstacle.EffectValue2, rad, false, true);
                }
                else
                {
                    MultiplyVelocity(_rigidbody, obstacle.EffectValue, true);
                }
            }
            else
            {
                MultiplyVelocity(_rigidbody, obstacle.EffectValue, true);
            }
        }

        EventProcessing(CommonDefine.GolfEventTypes.SpringWallCollisiion, _position, isWallHitSound);
    }

    /// <summary>
    /// Raises a drop event when the ball hits at or above the wall-effect speed with velocity no
    /// more than 80 degrees from straight up. Returns whether the event was raised, and Sand falls
    /// back to SandPass when it was not.
    /// </summary>
    bool DropBall(CommonDefine.GolfEventTypes eventtype = CommonDefine.GolfEventTypes.BallDrop)
    {
        if (_rigidbody != null)
        {
            if (_rigidbody.velocity.magnitude >= m_WallEffect)
            {
                if (Vector3.Angle(_rigidbody.velocity.normalized, Vector3.up) <= 80f)
                {
                    // Drop strength is speed / default max power, kept between 0.5 and 1. For
                    // example, speed 12 with default 30 gives 0.4, raised to 0.5.
                    float dropPower = _rigidbody.velocity.magnitude / GolfBallController.Instance.DefaultMaxPower;
                    if (dropPower > 1f)
                        dropPower = 1f;
                    else if (dropPower < 0.5f)
                        dropPower = 0.5f;

                    EventProcessing(eventtype, _position, m_isFirst, dropPower);

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Each gameplay event goes to the network first and then to the local controller, so every
    /// client can replay it.
    /// </summary>
    public void EventProcessing(CommonDefine.GolfEventTypes type, Vector3 pos, bool isEnable = true, float value1 = 0, float value2 = 0)
    {
        GameNetworkManager.Instance.SendObjectPath(type, pos, isEnable, value1, value2);
        GolfBallController.Instance.EventProcessing(type, pos, isEnable, value1, value2);
    }

    /// <summary>
    /// Applies a server result. It clears any path, sets the stage (which may hide the ball),
    /// places the ball, and stops it, using the fall flag set by the state.
    /// </summary>
    public void SetPlayResult(CBallPath ballPath)
    {
        InitNextPath();

        if (ballPath == null)
            return;

        SetBallState(ballPath.eBallState);

        _position = new Vector3(ballPath.cPos.f32X, ballPath.cPos.f32Y, ballPath.cPos.f32Z);
        _transform.eulerAngles = new Vector3(ballPath.cRot.f32X, ballPath.cRot.f32Y, ballPath.cRot.f32Z);

        StopBall(m_isFall);
    }

    /// <summary>
    /// Takes remaining defense counts from server results, stores them under the item ID, and
    /// refreshes the UI as a result.
    /// </summary>
    public void SetPlayResultItemSkillInfo(CItemSkillInfo info)
    {
        if (info == null)
            return;

        if(info.DicSkillEffectType.ContainsKey(EEquipSkillEffectType.DefenseBombCount))
            SetBombDefenceCount(info.i32ItemID, info.DicSkillEffectType[EEquipSkillEffectType.DefenseBombCount],true, true);

        if (info.DicSkillEffectType.ContainsKey(EEquipSkillEffectType.DefenseOppAttackCount))
            SetBallDefenceCount(info.i32ItemID, info.DicSkillEffectType[EEquipSkillEffectType.DefenseOppAttackCount],true, true);
    }

    #region Next Move

    /// <summary>
    /// Moves a server-driven ball along the current curves by time. Before the start time it stays
    /// put. Past the end it snaps to the end pose and clears the path.
    /// </summary>
    public void UpdatePath()
    {
        if (m_NextTotalTime <= 0)
            return;

        // The time fraction is (now − start) / total. Start 10, total 0.5 and now 10.25 give 0.5,
        // the middle of the curve.
        m_CurrTimeRate = (GameNetworkManager.Instance.CurrentUpdateTime - m_BezierStartTime) / m_NextTotalTime;

        if (m_CurrTimeRate >= 0)
        {
            if (m_CurrTimeRate <= 1f)
            {
                _position = m_BezierPos.GetVec3(m_CurrTimeRate);
                _transform.eulerAngles = m_BezierRot.GetVec3(m_CurrTimeRate);
            }
            else
            {
                _position = m_BezierPos.GetVec3(1);
                _transform.eulerAngles = m_BezierRot.GetVec3(1);

                InitNextPath();
            }
        }

        // The trail is turned on at every update, including before the curve starts.
        if (!m_isBallTrail)
            SetVisibleTrail(true);
    }

    /// <summary>
    /// Places the ball directly at a server pose and clears any running path.
    /// </summary>
    public void SetPath(CBallPath path)
    {
        InitNextPath();

        SetBallState(path.eBallState);
        _position = Utility.ServerPostoVector3(path.cPos);
        _transform.eulerAngles = Utility.ServerRottoVector3(path.cRot);
    }

    /// <summary>
    /// Builds the next curve from the current pose through next2 to next3, timed from currTime to
    /// nextTime3. Missing points repeat the previous one, so a single known point gives a curve
    /// that stays on that point.
    /// </summary>
    public void NextPath(EBallState state, CBallPath curr, CBallPath next2, CBallPath next3, float nextTime3, float nextTime2, float currTime)
    {
        SetBallState(state);

        // A hidden ball gets its state but no curve, and any old path is cleared.
        if(!_activeSelf)
        {
            InitNextPath();
            return;
        }

        m_BezierStartTime = currTime;

        m_NextTotalTime = nextTime3 - m_BezierStartTime;

        m_BezierPos.m_vStart = _position;
        m_BezierRot.m_vStart  = _transform.localEulerAngles;

        // Utility.ClosestRot adjusts each rotation against the one before it before it is used on
        // the rotation curve.
        if (next2!=null)
        {
            m_BezierPos.m_vCtrl = Utility.ServerPostoVector3(next2.cPos);
            m_BezierRot.m_vCtrl = Utility.ClosestRot(m_BezierRot.m_vStart, Utility.ServerRottoVector3(next2.cRot));
        }
        else
        {
            m_BezierPos.m_vCtrl = m_BezierPos.m_vStart;
            m_BezierRot.m_vCtrl = m_BezierRot.m_vStart;
        }

        if (next3 != null)
        {
            m_BezierPos.m_vEnd = Utility.ServerPostoVector3(next3.cPos);
            m_BezierRot.m_vEnd = Utility.ClosestRot(m_BezierRot.m_vCtrl, Utility.ServerRottoVector3(next3.cRot));
        }
        else
        {
            m_BezierPos.m_vEnd = m_BezierPos.m_vCtrl;
            m_BezierRot.m_vEnd= m_BezierRot.m_vCtrl;
        }

        // Travel direction used for the slow-motion sweep while server-driven. It is zero when all
        // points match.
        m_ServerBallDir = m_BezierPos.m_vEnd - m_BezierPos.m_vStart;
        m_ServerBallDir.Normalize();
    }

    /// <summary>
    /// Applies a server ball state. The first hole-in ends the game for this player. OB and water
    /// count as a fall and hide the ball. Every other state clears both flags. The state is then
    /// stored as the stage type.
    /// </summary>
    public void SetBallState(EBallState state)
    {
        switch (state)
        {
            case EBallState.HoleIn:

                if (!m_isHole)
                {
                    GolfPlayerManager.Instance.SetGameEnd(m_PID);
                }
                m_isHole = true;
                m_isFall = false;
                break;
            case EBallState.OB:
                m_isHole = false;
                m_isFall = true;

                SetActive(false);
                break;
            case EBallState.Water:
                m_isHole = false;
                m_isFall = true;
                SetActive(false);
                break;
            default:
                m_isFall = false;
                m_isHole = false;
                break;
        }
        m_InStageType = state;
    }

    /// <summary>
    /// Clears the curve timing. With a total time of -1, UpdatePath does nothing until NextPath
    /// runs.
    /// </summary>
    void InitNextPath()
    {
        m_CurrTimeRate = 0;
        m_ServerBallDir = Vector3.zero;
        m_BezierStartTime = -1f;
        m_NextTotalTime = -1f;
    }
    #endregion - Next Move -

    /// <summary>
    /// Trigger entry sorted by tag: hole capture, hole assist, obstacles, jewels, item boxes, area
    /// attributes and chutes. Obstacles, jewels and item boxes are skipped for transparent balls.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other != null)
        {
            // A normal-size ball not yet holed is moved to the cup centre raised by its radius
            // plus 0.1. An enlarged ball is not taken.
            if (other.CompareTag("Hole"))
            {
                if (!m_isHole && !IsSizeUP)
                {
                    Vector3 pos = RoundManager.Instance.GetHoleCupPosition();
                    pos.y += GetRadius(false) + 0.1f;
                    _rigidbody.MovePosition(pos);
                }
            }
            else if (other.CompareTag("HoleCheck"))
            {
                // A normal-size ball at or above the minimum speed gets a 3-unit velocity nudge
                // toward the cup.
                if (!IsSizeUP)
                {
                    if (_rigidbody != null)
                    {
                        if (_rigidbody.velocity.magnitude >= m_AutoHoleInMinPower && !m_isHole)
                        {
                            Vector3 pos = RoundManager.Instance.GetHoleCupPosition();
                            AddForceFromForceDirection(3f, pos - _position, false, true);
                        }
                    }
                }
            }
            else if (other.CompareTag("Obstacle"))
            {
                if (IsNormalBall())
                {
                    OnTriggerEnterObstacle(other);
                }
            }
            else if (other.CompareTag("Jewel"))
            {
                if (IsNormalBall())
                {
                    OnTriggerEnterWealth(other);
                }
            }
            else if (other.CompareTag("ItemBox"))
            {

                if (IsNormalBall())
                {
                    OnTriggerEnterItemBox(other);
                }
            }
            else if (other.CompareTag("AreaAttribute"))
            {
                OnTriggerEnterAreaAttribute(other);
            }
            else if (other.CompareTag("Chute"))
            {
                OnTriggerEnterChute(other);
            }
        }
    }

    /// <summary>
    /// Sets the area flags again every step while inside, so leaving one of two overlapping areas
    /// does not leave a flag cleared.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("AreaAttribute"))
        {

            OnTriggerStayAreaAttribute(other);

        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other != null)
        {
            if (other.CompareTag("AreaAttribute"))
            {

                OnTriggerExitAreaAttribute(other);

            }
            else if (other.CompareTag("Chute"))
            {
                OnTriggerExitChute(other);
            }
        }
    }

    /// <summary>
    /// Finds the ObstacleBase on the trigger or a parent and runs the matching reaction. Pushers
    /// change velocity along the obstacle's own axes. Coroutine obstacles start only if not already
    /// running and the ball is not server-driven.
    /// </summary>
    void OnTriggerEnterObstacle(Collider other)
    {
        ObstacleBase obstacle = other.GetComponent<ObstacleBase>();
        if (obstacle == null)
            obstacle = other.GetComponentInParent<ObstacleBase>();

        if (obstacle != null)
        {
            switch (obstacle.m_ObstacleType)
            {
                case CommonDefine.ObstacleTypes.Dynamite:
                case CommonDefine.ObstacleTypes.MoveBomb:
                    BombAction(obstacle);
                    break;
                case CommonDefine.ObstacleTypes.Fan:
                    obstacle.CollisonAudioPlay(0, true);
                    AddForceFromForceDirection(obstacle.EffectValue, other.transform.right, false, true);
                    break;
                case CommonDefine.ObstacleTypes.Spring:
                    obstacle.CollisonAudioPlay(0, true);
                    obstacle.PlayAnimation(false, 0);
                    SetVelocity(_rigidbody, other.transform.right * obstacle.EffectValue);
                    break;
                case CommonDefine.ObstacleTypes.SpringEffect:
                    obstacle.CollisonAudioPlay(0, true);
                    obstacle.PlayAnimation(false, 0);
                    SetVelocity(_rigidbody, other.transform.forward * obstacle.EffectValue);
                    break;
                // A nearly vertical velocity gets 0.1 on x and z so it has a direction. The lift
                // is EffectValue2 degrees when set, otherwise 45. Velocity is cleared before the
                // push.
                case CommonDefine.ObstacleTypes.SpringUp:
                case CommonDefine.ObstacleTypes.CandySpringUp:
                    Vector3 velocity = _rigidbody.velocity.normalized;
                    if (Mathf.Abs(velocity.x) <= 0.1f && Mathf.Abs(velocity.z) <= 0.1f)
                    {
                        velocity.x = 0.1f;
                        velocity.z = 0.1f;
                    }
                    if (obstacle.EffectValue2 > 0)
                        velocity.y = Mathf.Tan(Mathf.Deg2Rad * obstacle.EffectValue2) * velocity.magnitude;
                    else
                        velocity.y = velocity.magnitude;

                    AddForceFromForceDirection(obstacle.EffectValue, velocity, true, false);

                    obstacle.CollisonAudioPlay(0, true);
                    obstacle.PlayAnimation(false, 0);
                    break;
                case CommonDefine.ObstacleTypes.Magnet:
                    obstacle.CollisonAudioPlay(0, true);
                    AddForceFromForceDirection(obstacle.EffectValue, -other.transform.right, false, true);
                    break;
                case CommonDefine.ObstacleTypes.Dash:
                case CommonDefine.ObstacleTypes.MoveDash:
                    if (obstacle.EffectValue > 0)
                    {
                        obstacle.CollisonAudioPlay(0, true);
                        AddForceFromForceDirection(obstacle.EffectValue, other.transform.forward, false, true);
                    }
                    break;
                case CommonDefine.ObstacleTypes.DashNoModel:
                    if (obstacle.EffectValue > 0)
                    {
                        AddForceFromForceDirection(obstacle.EffectValue, other.transform.forward, false, true);
                    }
                    break;
                // The horizontal velocity is turned by a random 20 to 40 degrees to either side
                // and given back at the full current speed. The banana is hidden, so it works
                // once.
                case CommonDefine.ObstacleTypes.Banana:
                    Vector3 v1 = _rigidbody.velocity;
                    v1.y = 0;

                    int angle = 0;
                    if (GolfPlayerManager.Instance.IsSingleGame())
                    {
                        if (Random.Range(0, 2) == 0)
                            angle = Random.Range(20, 40);
                        else
                            angle = Random.Range(-20, -40);
                    }
                    else
                    {
                        angle = Utility.RandomRange(20, 40) * (Utility.RandomRange(0, 2) == 0 ? 1 : -1);
                    }
                    
                    Vector3 v2 = Quaternion.Euler(0f, angle, 0f) * v1;
                    obstacle.CollisonAudioPlay(0, true);
                    obstacle.SetActive(false);
                    float force = _rigidbody.velocity.magnitude;

                    AddForceFromForceDirection(force, v2, true, true);
                    break;
                // Each coroutine obstacle stops any old coroutine handle before starting, and the
                // flag check prevents starting twice. The cannon also needs a dynamic body.
                case CommonDefine.ObstacleTypes.Catapult:
                    if (!m_isCatapult && !m_isServerMove)
                    {
                        if (m_CatapultCouroutine != null)
                            StopCoroutine(m_CatapultCouroutine);
                        m_CatapultCouroutine = CaptapulbCoroutine(obstacle);
                        StartCoroutine(m_CatapultCouroutine);
                    }
                    break;
                case CommonDefine.ObstacleTypes.ArcPosMove:
                    if (!m_isArcPosMove && !m_isServerMove)
                    {
                        if (m_ArcPosMoveCoroutine != null)
                            StopCoroutine(m_ArcPosMoveCoroutine);
                        m_ArcPosMoveCoroutine = ArcMoveCoroutine(obstacle as ArcPosMove);
                        StartCoroutine(m_ArcPosMoveCoroutine);
                    }
                    break;
                case CommonDefine.ObstacleTypes.Tornado:
                    if (!m_isTornado && !m_isServerMove)
                    {
                        if (m_TornadodCoroutine != null)
                            StopCoroutine(m_TornadodCoroutine);
                        m_TornadodCoroutine = TornadoCoroutine(obstacle as Tornado);
                        StartCoroutine(m_TornadodCoroutine);
                    }
                    break;
                case CommonDefine.ObstacleTypes.Cannon:
                    if (!m_isCannonBall && !_rigidbody.isKinematic && !m_isServerMove)
                    {
                        if (m_CannonCoroutine != null)
                            StopCoroutine(m_CannonCoroutine);
                        m_CannonCoroutine = CannonCoroutine(obstacle as Cannon);
                        StartCoroutine(m_CannonCoroutine);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// In multiplayer, the player whose turn it is reports the pickup to the server. The box is
    /// applied locally only in single games or on this client's turn.
    /// </summary>
    void OnTriggerEnterItemBox(Collider other)
    {
        ItemBox itembox = other.GetComponent<ItemBox>();
        if (itembox == null)
            itembox = other.GetComponentInParent<ItemBox>();


        if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
        {
            GameNetworkManager.Instance.SendObjectPath(m_PID, itembox.m_ID);
        }

        if (GolfPlayerManager.Instance.IsSingleGameOrMyTurn())
        {
            ObtainItemBox(itembox);
        }
    }

    void OnTriggerEnterWealth(Collider other)
    {
        WealthBase wealth = other.GetComponent<WealthBase>();
        if (wealth == null)
            wealth = other.GetComponentInParent<WealthBase>();

        if (wealth == null)
            return;

        ObtainWealth(wealth);
    }

    /// <summary>
    /// Entering an area: NeedBallStop sets the stop speed from the area's first value, OpenWall
    /// opens its wall, and the other types set the no-drag and no-wind flags.
    /// </summary>
    void OnTriggerEnterAreaAttribute(Collider other)
    {
        AreaAttribute attr = other.GetComponent<AreaAttribute>();
        if (attr == null)
            return;
        switch (attr.m_AreaType)
        {
            case CommonDefine.AreaAttributeTypes.NeedBallStop:
                m_NeedBallStop = attr.m_Value1;
                break;
            case CommonDefine.AreaAttributeTypes.NoAddDrag:
                m_isNoAddDrag = true;
                break;
            case CommonDefine.AreaAttributeTypes.OpenWall:
                attr.OpenWall();
                break;
            case CommonDefine.AreaAttributeTypes.NoAddDragAndWind:
                m_isNoWind = true;
                m_isNoAddDrag = true;
                break;
            case CommonDefine.AreaAttributeTypes.NoWind:
                m_isNoWind = true;
                break;

        }

    }

    void OnTriggerStayAreaAttribute(Collider other)
    {
        AreaAttribute attr = other.GetComponent<AreaAttribute>();
        if (attr == null)
            return;
        switch (attr.m_AreaType)
        {
            case CommonDefine.AreaAttributeTypes.NoAddDrag:
                m_isNoAddDrag = true;
                break;
            case CommonDefine.AreaAttributeTypes.NoAddDragAndWind:
                m_isNoWind = true;
                m_isNoAddDrag = true;
                break;
            case CommonDefine.AreaAttributeTypes.NoWind:
                m_isNoWind = true;
                break;
        }
    }

    /// <summary>
    /// Leaving an area undoes its effect. The stop speed goes back to 1, not to the value it had
    /// before entering.
    /// </summary>
    void OnTriggerExitAreaAttribute(Collider other)
    {
        AreaAttribute attr = other.GetComponent<AreaAttribute>();
        if (attr == null)
            return;
        switch (attr.m_AreaType)
        {
            case CommonDefine.AreaAttributeTypes.NeedBallStop:
                m_NeedBallStop = 1f;
                break;
            case CommonDefine.AreaAttributeTypes.NoAddDrag:
                m_isNoAddDrag = false;
                break;
            case CommonDefine.AreaAttributeTypes.NoAddDragAndWind:
                m_isNoWind = false;
                m_isNoAddDrag = false;
                break;
            case CommonDefine.AreaAttributeTypes.NoWind:
                m_isNoWind = false;
                break;
        }
    }

    /// <summary>
    /// Every chute except End clears velocity and applies its force, multiplied by the size target
    /// when enlarged. Start chutes also begin the roll sound and their own audio.
    /// </summary>
    void OnTriggerEnterChute(Collider other)
    {
        ChuteBase chute = other.GetComponent<ChuteBase>();
        if (chute == null)
            return;

        if (chute.m_ChuteType == CommonDefine.ChuteTypes.End)
            return;

        AddForce(chute.GetForce(), ForceMode.Impulse, true, true);

        if (chute.m_ChuteType == CommonDefine.ChuteTypes.Start)
        {
            PlayChuteRollSound();
            chute.AudioPlay();
        }
    }

    /// <summary>
    /// Only leaving the End chute fades out the roll sound and plays the chute's audio.
    /// </summary>
    void OnTriggerExitChute(Collider other)
    {
        ChuteBase chute = other.GetComponent<ChuteBase>();
        if (chute == null)
            return;

        if (chute.m_ChuteType != CommonDefine.ChuteTypes.End)
            return;

        StopChuteRollAudio(true);
        chute.AudioPlay();
    }

    /// <summary>
    /// Adds collected jewels or pin points to this ball's player. Small and big jewels go to
    /// separate scores. Multiplayer pickups on this client's turn are reported, and the score popup
    /// shows. Other wealth types return before reporting or showing anything.
    /// </summary>
    public void ObtainWealth(WealthBase wealth)
    {
        if (wealth == null)
            return;

        GolfPlayer player = GolfPlayerManager.Instance.GetPlayer(m_PID);
        if (player != null)
        {
            switch (wealth.m_WealthType)
            {
                case CommonDefine.WealthTypes.Jewel:
                    switch (wealth.m_WealthSizeType)
                    {
                        case CommonDefine.WealthSizeTypes.Small:
                            player.SmallJewelScore += wealth.m_Point;
                            break;
                        case CommonDefine.WealthSizeTypes.Big:
                            player.BigJewelScore += wealth.m_Point;
                            break;
                    }
                    wealth.AcquireWealth();
                    break;
                case CommonDefine.WealthTypes.Pin:
                    Pin pin = wealth as Pin;
                    // A pin scores only once. A locally simulated ball is slowed by the pin's
                    // power decrease and passes its speed to the pin. A server-driven ball passes
                    // -1 and keeps its velocity.
                    if (!pin.IsCollisionBall)
                    {
                        player.SmallJewelScore += pin.m_Point;
                        if (!m_isServerMove)
                        {
                            MultiplyVelocity(_rigidbody, 1f - pin.m_PowerDecrease, true);
                            pin.OnCollisionBall(_position, _rigidbody.velocity.magnitude);
                        }
                        else
                        {
                            pin.OnCollisionBall(_position, -1f);
                        }
                    }
                    break;
                default:
                    return;
            }

            if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
            {
                GameNetworkManager.Instance.AddObtainJewel(m_PID, wealth.m_WealthType, (short)wealth.m_ID, (short)wealth.m_GroupID);
            }
            UIPopupPanelManager.Instance.ShowWealthScore(m_PID, wealth, _transform);
        }
    }

    /// <summary>
    /// Inactive boxes are ignored, and a collected box is hidden, so each box applies once. The
    /// effect is played for the current turn with this ball as the target.
    /// </summary>
    public void ObtainItemBox(ItemBox itembox)
    {
        if (itembox == null || !itembox._activeSelf)
            return;

        ItemBoxManager.Instance.PlayItemBoxEffect(GolfPlayerManager.Instance.CurrTurn, itembox.m_ItemBoxInfo, this);

        itembox.CollisonAudioPlay(0);
        itembox.SetActive(false);
    }
}
