/*
 * Mirrors a two-player golf turn over the network. During the local player's turn it samples ball,
 * moving-bomb, arrow, camera and equipment-UI state into packets and passes them to
 * MiniGolfNetwork. During the opponent's turn it queues the matching incoming packets and replays
 * them through coroutines, using each coroutine handle as a running flag. The Stop methods stop
 * and null a handle, and the receive-side ones also empty their queue. Ball playback first waits
 * for the arrow stream to finish, then stamps m_BallSendStartTime, which makes ValidReciveUIPacket
 * drop later UI packets; SetNetworkPlay has to run before ball paths are sent or accepted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniGolfKing.Protocol;
public class GameNetworkManager : MonoBehaviourObject
{
    static GameNetworkManager s_instance = null;
    /// <summary>
    /// The first access caches either a GameNetworkManager found in the scene or, if none is found,
    /// one created through Utility.EditmodeCreateGameObject; later accesses return the cached
    /// reference.
    /// </summary>
    public static GameNetworkManager Instance { get { return (s_instance == null) ? s_instance = FindObjectOfType(typeof(GameNetworkManager)) as GameNetworkManager ?? Utility.EditmodeCreateGameObject<GameNetworkManager>("GameNetworkManager") : s_instance; } }

    IEnumerator m_SendObejctPathCoroutine;
    IEnumerator m_ReciveObjectPathCoroutine;

    /// <summary>
    /// Start of the ball-path clock read by CurrentUpdateTime. Zero means no ball path is being
    /// sent or played back, and ValidReciveUIPacket treats any positive value as a reason to drop
    /// UI packets.
    /// </summary>
    float m_BallSendStartTime;
    /// <summary>
    /// The ball-path packet most recently consumed by playback; interpolation, event handling and
    /// bomb updates all start from it.
    /// </summary>
    Pack_BallPath m_LastBallPath;
    GolfBall m_MyBall;
    GolfBall m_OpponentBall;
    List<MoveBomb> m_ListMoveMomb;
    /// <summary>
    /// Incoming ball-path packets not yet played, oldest first; playback reads index 0 and 1 as the
    /// next two samples.
    /// </summary>
    List<Pack_BallPath> m_listBallPath = new List<Pack_BallPath>();
    /// <summary>
    /// Jewel pickups queued by AddObtainJewel; the next outgoing ball-path packet takes all of them
    /// and empties the list.
    /// </summary>
    List<CObtainJewel> m_ListObtainJewel = new List<CObtainJewel>();
    /// <summary>
    /// Set when playback meets the end marker or the opponent-turn grace period expires; while set,
    /// ReceiveObjectPath only buffers packets and starts no new playback.
    /// </summary>
    bool m_isPacketBallPathComplete = false;
    /// <summary>
    /// Once set, buffering stops waiting for more packets and playback ends five seconds later; if
    /// set before any playback starts, the next ball-path packet marks the path complete instead.
    /// </summary>
    bool m_isPacketResultOpponentPlayerTurn = false;
    /// <summary>
    /// When true, both ValidReciveBallPathPacket and ValidReciveUIPacket reject incoming packets.
    /// </summary>
    bool m_isPacketResultOpponentPlayerTurnApply = false;
    public bool IsSendObjectPath { get { return m_isSendObjectPathPacket; } }
    bool m_isSendObjectPathPacket = false;
    public bool IsPacketResultOpponentPlayerTurnApply { get { return m_isPacketResultOpponentPlayerTurnApply; } set { m_isPacketResultOpponentPlayerTurnApply = value; } }
    /// <summary>
    /// Also true while no playback coroutine exists, so it reads complete before any ball path has
    /// arrived.
    /// </summary>
    public bool IsPacketBallPathComplete { get { return (m_isPacketBallPathComplete || m_ReciveObjectPathCoroutine == null); } }
    public bool IsPacketResultOpponentPlayerTurn { set { m_isPacketResultOpponentPlayerTurn = value; } }
    /// <summary>
    /// The setter moves the clock start so the getter returns the given value: at time 12.0,
    /// setting 1.5 puts the start at 10.5, and the getter reads 1.5 right away. The getter never
    /// goes below zero.
    /// </summary>
    public float CurrentUpdateTime { get { return Mathf.Max(0, TimeHelper.time - m_BallSendStartTime); } set { m_BallSendStartTime = TimeHelper.time - value; } }

    /// <summary>
    /// Records a jewel pickup; it goes out with the next ball-path packet rather than immediately.
    /// </summary>
    public void AddObtainJewel(long pid, CommonDefine.WealthTypes type, short wealthID, short groupID)
    {
        CObtainJewel _obtain = new CObtainJewel();
        _obtain.i64PID = pid;
        _obtain.i16JewelGroupID = groupID;
        _obtain.i16JewelID = wealthID;
        m_ListObtainJewel.Add(_obtain);
    }

    /// <summary>
    /// Caches both balls and the round's moving-bomb list; sending dereferences all three, and
    /// incoming ball paths are rejected while either ball is null.
    /// </summary>
    public void SetNetworkPlay()
    {
        m_MyBall = GolfBallController.Instance.m_MyBall;
        m_OpponentBall = GolfBallController.Instance.m_OpponentBall;
        m_ListMoveMomb = RoundManager.Instance.MoveBombs;
    }

    /// <summary>
    /// Same resets as StartPlayerTurn plus dropping the ball references, so ball-path packets are
    /// rejected until SetNetworkPlay runs again; the moving-bomb list is kept.
    /// </summary>
    public void Clear()
    {
        StopPathCoroutine();
        m_UISendStartTime = 0f;
        m_isOnTimeOut = false;
        m_isPacketArrowPathComplete = false;
        m_isSendObjectPathPacket = false;
        m_isPacketResultOpponentPlayerTurn = false;
        m_isPacketResultOpponentPlayerTurnApply = false;
        m_isPacketBallPathComplete = false;
        m_MyBall = null;
        m_OpponentBall = null;
        m_ListObtainJewel.Clear();
    }

    /// <summary>
    /// Per-turn reset: clears the timeout, completion and result flags, discards queued jewels and
    /// stops every path coroutine, which also zeroes the ball clock.
    /// </summary>
    public void StartPlayerTurn()
    {
        m_UISendStartTime = 0f;
        m_isOnTimeOut = false;
        m_isPacketArrowPathComplete = false;
        m_isSendObjectPathPacket = false;
        m_isPacketResultOpponentPlayerTurn = false;
        m_isPacketResultOpponentPlayerTurnApply = false;
        m_isPacketBallPathComplete = false;
        m_ListObtainJewel.Clear();
        StopPathCoroutine();
    }

    /// <summary>
    /// Stops the ball-path send and receive coroutines and every UI-path coroutine; the receive
    /// stops also empty their queues and reset the matching camera or UI interpolation.
    /// </summary>
    public void StopPathCoroutine()
    {
        StopSendObjectPathCoroutine();
        StopReciveObjectPathCoroutine();
        StopSendUIPathCoroutine();
        StopReciveUIPathCoroutine();
    }

    #region Send Object Path
    public void StopSendObjectPathCoroutine()
    {
        if (m_SendObejctPathCoroutine != null)
        {
            StopCoroutine(m_SendObejctPathCoroutine);
            m_SendObejctPathCoroutine = null;
        }
        // Zeroing the start lets ValidReciveUIPacket accept UI packets again.
        m_BallSendStartTime = 0f;
    }
    public void StopReciveObjectPathCoroutine()
    {
        if (m_ReciveObjectPathCoroutine != null)
        {
            StopCoroutine(m_ReciveObjectPathCoroutine);
            m_ReciveObjectPathCoroutine = null;
        }
        // Drops the playback anchor and any buffered packets so the next playback starts from an
        // empty queue.
        m_LastBallPath = null;
        m_BallSendStartTime = 0f;
        m_listBallPath.Clear();
    }

    /// <summary>
    /// Stops the UI senders and any earlier ball sender, then sends a ThrowBall arrow action before
    /// the first ball sample; the receiver's ball playback waits for that terminal arrow state.
    /// </summary>
    public void SendObjectPathStart()
    {
        StopSendUIPathCoroutine();
        StopSendObjectPathCoroutine();
        SendArrowPath(CAction.EArrowState.ThrowBall);
        m_SendObejctPathCoroutine = SendObjectPathCoroutine();
        StartCoroutine(m_SendObejctPathCoroutine);
    }

    /// <summary>
    /// Stops every stream, then sends a packet whose elapsed time is -1; playback treats any
    /// negative elapsed time at the head of its queue as the end of the path.
    /// </summary>
    public void LastSendObjectPath()
    {
        StopPathCoroutine();
        Pack_BallPath _packet = new Pack_BallPath();
        _packet.f32ElapsedTime = -1;

        MiniGolfNetwork.Instance.NotifySendBallPath(_packet);
    }

    /// <summary>
    /// Marks sending as active, starts the ball clock at zero and reuses one packet object, which
    /// SendObjectPath(ref) refills on every tick.
    /// </summary>
    private IEnumerator SendObjectPathCoroutine()
    {
        m_isSendObjectPathPacket = true;
        m_BallSendStartTime = TimeHelper.time;
        Pack_BallPath _packet = new Pack_BallPath();

        while (true)
        {
            // The first sample goes out one PathUpdateTime after the start, not immediately.
            yield return new WaitForSeconds(CommonDefine.PathUpdateTime);
            SendObjectPath(ref _packet);
        }
    }

    /// <summary>
    /// Sends one extra snapshot outside the periodic schedule, using a fresh packet.
    /// </summary>
    public void SendObjectPath()
    {
        Pack_BallPath _packet = new Pack_BallPath();
        SendObjectPath(ref _packet);
    }
    /// <summary>
    /// Sends a snapshot that also reports one item-box collision; itemID is cast to short for the
    /// packet.
    /// </summary>
    public void SendObjectPath(long pid, int itemID)
    {
        Pack_BallPath _packet = new Pack_BallPath();

        CCollisionItemBox _item = new CCollisionItemBox();        
        _item.i64PID = pid;
        _item.ItemBoxID = (short)itemID;
        _packet.listCollisonItemBox.Add(_item); 
        SendObjectPath(ref _packet);
    }

    /// <summary>
    /// Fills a packet with the current state and sends it. The three per-tick lists are cleared
    /// first because the periodic sender reuses one packet; other fields such as event info are
    /// left as the caller set them.
    /// </summary>
    public void SendObjectPath(ref Pack_BallPath packet)
    {
        packet.DicBallPath.Clear();
        packet.listMoveObstaclePath.Clear();
        packet.listObtainJewel.Clear();
        packet.f32AniTime = RoundManager.Instance.GetAniTime();
        // Elapsed time is measured against the ball clock, and the receiver plays packets back on
        // that same timeline.
        packet.f32ElapsedTime = CurrentUpdateTime;
        // The receiver restores this index in PathEventProcessing before replaying events; the
        // byte cast keeps only the low eight bits.
        packet.btRandomIdx = (byte)Utility.GetRandomIndex();

        CBallPath _ballData = new CBallPath();
        _ballData.eBallState = m_MyBall.InCurrStageType;
        Utility.Vector3toServerPos(m_MyBall._position, ref _ballData.cPos);
        Utility.Vector3toServerRot(m_MyBall._transform.eulerAngles, ref _ballData.cRot);
        // Both balls are keyed by PID; Dictionary.Add throws if the two balls share a PID.
        packet.DicBallPath.Add(m_MyBall.PID, _ballData);

        _ballData = new CBallPath();
        _ballData.eBallState = m_OpponentBall.InCurrStageType;
        Utility.Vector3toServerPos(m_OpponentBall._position, ref _ballData.cPos);
        Utility.Vector3toServerRot(m_OpponentBall._transform.eulerAngles, ref _ballData.cRot);
        packet.DicBallPath.Add(m_OpponentBall.PID, _ballData);

        // Each queued pickup is sent once: all are copied into this packet and the queue is
        // emptied.
        for (int i = 0; i < m_ListObtainJewel.Count; i++)
        {
            packet.listObtainJewel.Add(m_ListObtainJewel[i]);
        }
        m_ListObtainJewel.Clear();

        CMoveObstaclePath _MoveObstalce = null;
        // Only bombs that exist and are moving are sampled, so a stationary bomb has no entry and
        // the receiver stops it.
        for (int i = 0; i < m_ListMoveMomb.Count; i++)
        {
            if (m_ListMoveMomb[i] == null)  continue;
            if (!m_ListMoveMomb[i].IsMoving())  continue;

            _MoveObstalce = new CMoveObstaclePath();
            _MoveObstalce.i16ID = (short)m_ListMoveMomb[i].m_ID;
            Utility.Vector3toServerPos(m_ListMoveMomb[i]._position, ref _MoveObstalce.cPos);
            Utility.Vector3toServerRot(m_ListMoveMomb[i]._transform.eulerAngles, ref _MoveObstalce.cRot);
            // The bomb state is carried in the collision-count byte; UpdatePathMoveBomb casts it
            // back to BombState.
            _MoveObstalce.btCollisionCnt = (byte)m_ListMoveMomb[i].m_BombState;

            packet.listMoveObstaclePath.Add(_MoveObstalce);
        }
        MiniGolfNetwork.Instance.NotifySendBallPath(packet);
    }

    /// <summary>
    /// Sends a gameplay event together with a full snapshot, but only during the local player's
    /// turn in a multiplayer game; otherwise nothing is sent.
    /// </summary>
    public void SendObjectPath(CommonDefine.GolfEventTypes type, Vector3 pos, bool isEnable, float value1, float value2)
    {
        if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
        {
            Pack_BallPath _packet = new Pack_BallPath();
            _packet.cEventInfo.btEventType = (byte)type;
            _packet.cEventInfo.bEnable = isEnable;
            Utility.Vector3toServerPos(pos, ref _packet.cEventInfo.cPos);
            _packet.cEventInfo.f32Value1 = value1;
            _packet.cEventInfo.f32Value2 = value2;
            SendObjectPath(ref _packet);
        }
    }

    /// <summary>
    /// Reports an obstacle collision along with a full snapshot, again only during the local
    /// player's turn in a multiplayer game.
    /// </summary>
    public void SendObjectPath(CommonDefine.ObstacleTypes type, ObstacleBase obastacle, bool isFirst, byte step = 1)
    {
        if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
        {
            Pack_BallPath _packet = new Pack_BallPath();
            CCollisionObstacle _data = new CCollisionObstacle();
            _data.i16ID = (short)obastacle.m_ID;
            // Player index 0 means the first player and 1 the second.
            _data.btPlayerIndex = (byte)((isFirst) ? 0 : 1);
            _data.btStep = step;

            // Only the listed obstacle types are reported; GlassWall also records its current
            // crash count.
            switch (type)
            {
                case CommonDefine.ObstacleTypes.GlassWall:
                    GlassWall glass = obastacle as GlassWall;
                    _data.btCollisionCnt = (byte)glass.m_CrashCount;
                    _packet.listCollisionObstale.Add(_data);
                    break;
                case CommonDefine.ObstacleTypes.QuickSand:
                case CommonDefine.ObstacleTypes.BigStone:
                case CommonDefine.ObstacleTypes.Catapult:
                case CommonDefine.ObstacleTypes.Cannon:
                case CommonDefine.ObstacleTypes.ArcPosMove:
                case CommonDefine.ObstacleTypes.Tornado:
                case CommonDefine.ObstacleTypes.CandyBigStone:
                case CommonDefine.ObstacleTypes.Dynamite:
                    break;
                // Any other obstacle type returns without sending anything.
                default:    
                    return;
            }
            _packet.listCollisionObstale.Add(_data);
            SendObjectPath(ref _packet);
        }
    }
    #endregion // Send Object Path

    #region Recive Object Path

    /// <summary>
    /// Entry point for incoming ball-path packets. ValidReciveBallPathPacket returns true when the
    /// packet must be ignored: after a timeout, on the local turn, after the opponent result was
    /// applied, or while a ball is missing.
    /// </summary>
    public void ReceiveObjectPath(Pack_BallPath packet)
    {
        if (ValidReciveBallPathPacket())
        {
            return;
        }
        m_listBallPath.Add(packet);
        // Only the first packet of a turn starts playback; later ones just join the queue the
        // running coroutine drains.
        if (m_ReciveObjectPathCoroutine == null)
        {
            // If the opponent's turn result has already arrived, no playback is started and the
            // path is simply marked complete.
            if (m_isPacketResultOpponentPlayerTurn)
            {
                m_isPacketBallPathComplete = true;
            }
            else if (!m_isPacketBallPathComplete)
            {
                m_ReciveObjectPathCoroutine = ReciveObjectPathCoroutine();
                StartCoroutine(m_ReciveObjectPathCoroutine);
            }
        }
    }

    /// <summary>
    /// Replays the opponent's ball path in four phases: wait until the scene can accept it, wait
    /// for the arrow stream, buffer a few packets, then step through them in time order.
    /// </summary>
    IEnumerator ReciveObjectPathCoroutine()
    {
        while (!IsRecivePacketReady())
        {
            yield return null;
        }

        // Waits up to 10 seconds for the arrow stream to reach ThrowBall; the wait also ends once
        // the arrow coroutine is gone. On timeout isTimeCheck goes to EndDrag.
        float lasttime = TimeHelper.time + 10f;
        bool isTimeCheck = false;

        while (!m_isPacketArrowPathComplete && m_ReciveArrowPathCoroutine != null)
        {
            if (TimeHelper.time > lasttime)
            {
                isTimeCheck = true;
                break;
            } 
            yield return null;        
        }
        // -1 marks the opponent-turn grace deadline as not yet started, and the arrow flag is
        // cleared for the next turn.
        lasttime = -1;
        m_isPacketArrowPathComplete = false;
        
        // Buffers enough packets to cover P2PPacketCountTime before playing. For example, if that
        // were 0.5 s and PathUpdateTime 0.1 s, playback would wait for 5 packets, unless the
        // real-time deadline passes or the opponent result arrives first.
        float endTime = TimeHelper.realtimeSinceStartup + CommonDefine.P2PPacketWaittingTime;
        int count = Mathf.RoundToInt(CommonDefine.P2PPacketCountTime / CommonDefine.PathUpdateTime);
        while (m_listBallPath.Count < count && TimeHelper.realtimeSinceStartup <= endTime && !m_isPacketResultOpponentPlayerTurn)
        {
            yield return null;
        }

        // Arrow and other UI playback ends here, and the drag UI and camera touch state are closed
        // before the ball starts moving.
        StopReciveUIPathCoroutine();
        UIPopupPanelManager.Instance.EndDrag(GolfPlayerManager.Instance.GetCurrentPlayerPID(), isTimeCheck);
        GolfFollowCamera.Instance.InitTouchInfo(false);
         
        // Restarts the ball clock at zero for playback; because it is now positive, later UI
        // packets are rejected.
        m_BallSendStartTime = TimeHelper.time;

        float currTime = 0f;
        long myPid = m_MyBall.PID;
        long opponentPid = m_OpponentBall.PID;
        while (true)
        {            
            // Both balls advance along their current segment every frame, even when no new packet
            // is due.
            m_MyBall.UpdatePath();
            m_OpponentBall.UpdatePath();

            if (m_listBallPath.Count > 0)
            {
                // The head packet's elapsed time decides whether it is due yet.
                currTime = m_listBallPath[0].f32ElapsedTime;
                // A negative time is the end marker from LastSendObjectPath; playback completes
                // here, and any packets behind the marker are discarded by the final stop.
                if (currTime < 0)
                {
                    m_isPacketBallPathComplete = true;
                    break;
                }

                // When the clock has reached the head packet's time, the clock is snapped back to
                // that time so lateness does not pile up. For example, at 0.32 with a head at 0.30
                // the clock becomes 0.30 and that packet is consumed.
                if (CurrentUpdateTime >= currTime)
                {
                    CurrentUpdateTime = currTime;
                    m_LastBallPath = m_listBallPath[0];
                    m_listBallPath.RemoveAt(0);

                    // Events in the consumed packet run before the balls are moved toward the next
                    // samples.
                    PathEventProcessing();
                    // With fewer than two packets left, interpolation has no target pair, so the
                    // balls and bombs are placed directly at the consumed sample. The continue
                    // skips the grace-period check for this frame.
                    if (m_listBallPath.Count < 2)
                    {
                        m_MyBall.SetPath(m_LastBallPath.DicBallPath[myPid]);
                        m_OpponentBall.SetPath(m_LastBallPath.DicBallPath[opponentPid]);
                        UpdatePathMoveBomb(false);
                        yield return null;
                        continue;
                    }
                    else
                    {
                        // Bombs are updated first, while index 0 still holds the next sample they
                        // interpolate toward.
                        UpdatePathMoveBomb(true);                        
                        // Interpolates from the consumed sample toward the next two. The consumed
                        // packet must contain both PIDs; an upcoming packet without one passes
                        // null instead.
                        m_MyBall.NextPath(m_LastBallPath.DicBallPath[myPid].eBallState, m_LastBallPath.DicBallPath[myPid],
                            (m_listBallPath[0].DicBallPath.ContainsKey(myPid)) ? m_listBallPath[0].DicBallPath[myPid] : null,
                            (m_listBallPath[1].DicBallPath.ContainsKey(myPid)) ? m_listBallPath[1].DicBallPath[myPid] : null,
                            m_listBallPath[1].f32ElapsedTime, m_listBallPath[0].f32ElapsedTime, CurrentUpdateTime);
                                                    
                        m_OpponentBall.NextPath(m_LastBallPath.DicBallPath[opponentPid].eBallState, m_LastBallPath.DicBallPath[opponentPid],
                            (m_listBallPath[0].DicBallPath.ContainsKey(opponentPid)) ? m_listBallPath[0].DicBallPath[opponentPid] : null,
                            (m_listBallPath[1].DicBallPath.ContainsKey(opponentPid)) ? m_listBallPath[1].DicBallPath[opponentPid] : null,
                            m_listBallPath[1].f32ElapsedTime, m_listBallPath[0].f32ElapsedTime, CurrentUpdateTime);                                                  
                    }
                }
            }

            // After the opponent result arrives, the first pass sets a five-second deadline and a
            // later pass completes playback once it has passed.
            if (m_isPacketResultOpponentPlayerTurn)
            {
                if (lasttime <= 0)
                {
                    lasttime = TimeHelper.time + 5f;
                }
                else
                {
                    if (TimeHelper.time >= lasttime)
                    {
                        m_isPacketBallPathComplete = true;                       
                        break;
                    }
                }
            }

            yield return null;
        }
        // The handle is nulled first so the stop call skips StopCoroutine and only performs its
        // resets: queue, anchor packet and ball clock.
        m_ReciveObjectPathCoroutine = null;
        StopReciveObjectPathCoroutine();
    }

    /// <summary>
    /// Replays the events carried by the consumed packet.
    /// </summary>
    void PathEventProcessing()
    {
        if (m_LastBallPath == null)     return;

        // The sender's random index is restored before RoundManager processes the packet, so its
        // event processing starts from the index the sender recorded.
        Utility.SetRandomIndex(m_LastBallPath.btRandomIdx);
        RoundManager.Instance.PathEventProcessing(false, ref m_LastBallPath);

        CommonDefine.GolfEventTypes _eventype = (CommonDefine.GolfEventTypes)m_LastBallPath.cEventInfo.btEventType;
        // StartBall is handled by ReceiveStartBall first and is then passed to EventProcessing
        // like any other event type.
        if (_eventype == CommonDefine.GolfEventTypes.StartBall)
        {
            GolfBallController.Instance.ReceiveStartBall();
        }

        // Every consumed packet is forwarded, including ones whose event fields were left at their
        // defaults.
        GolfBallController.Instance.EventProcessing(_eventype, Utility.ServerPostoVector3(m_LastBallPath.cEventInfo.cPos), 
                                                m_LastBallPath.cEventInfo.bEnable, m_LastBallPath.cEventInfo.f32Value1, m_LastBallPath.cEventInfo.f32Value2);
    }

    /// <summary>
    /// Applies the consumed packet's bomb samples to the local bombs. With isNextPath it
    /// interpolates toward the next queued packet, which the caller guarantees exists; without it
    /// the bombs are placed directly.
    /// </summary>
    void UpdatePathMoveBomb(bool isNextPath)
    {
        // A packet with no bomb entries leaves every bomb untouched, including ones still moving.
        if (m_LastBallPath == null || m_LastBallPath.listMoveObstaclePath.Count <= 0)     return;

        bool isStop = true;
        for (int i = 0; i < m_ListMoveMomb.Count; i++)
        {
            if (m_ListMoveMomb[i] == null || !m_ListMoveMomb[i]._activeSelf)    continue;
            // A bomb that has reached Explosion is hidden and gets no more path updates.
            if (m_ListMoveMomb[i].m_BombState == MoveBomb.BombState.Explosion)
            {
                m_ListMoveMomb[i].SetActive(false);
                continue;
            }
                                    
            // Bombs are matched to entries by ID, and only the first match is used.
            for (int j = 0; j < m_LastBallPath.listMoveObstaclePath.Count; j++)
            {
                if ((short)m_ListMoveMomb[i].m_ID == m_LastBallPath.listMoveObstaclePath[j].i16ID)
                {
                    m_ListMoveMomb[i].SetState((MoveBomb.BombState)m_LastBallPath.listMoveObstaclePath[j].btCollisionCnt);
                    // Without a next sample, the bomb is snapped to the reported position.
                    if (!isNextPath)
                    {
                        m_ListMoveMomb[i].SetPath(m_LastBallPath.listMoveObstaclePath[j]);
                    }
                    break;
                }
            }
            isStop = true;
            // The bomb keeps moving only if the next packet also lists it; otherwise it stops,
            // which is how a bomb the sender no longer sees as moving comes to rest.
            if (isNextPath)
            {
                for (int j = 0; j < m_listBallPath[0].listMoveObstaclePath.Count; j++)
                {
                    if ((short)m_ListMoveMomb[i].m_ID == m_listBallPath[0].listMoveObstaclePath[j].i16ID)
                    {
                        isStop = false;
                        m_ListMoveMomb[i].NextPath(m_listBallPath[0].listMoveObstaclePath[j], m_listBallPath[0].f32ElapsedTime, m_LastBallPath.f32ElapsedTime);                       
                        break;
                    }
                }
            }
            // Without isNextPath this is always reached, so every active bomb that has not
            // exploded is stopped after being placed.
            if (isStop)
                m_ListMoveMomb[i].StopBomb();                
            
        }
    }
    /// <summary>
    /// Returns true when an incoming ball-path packet must be dropped, not when it is acceptable.
    /// </summary>
    bool ValidReciveBallPathPacket()
    {
        return m_isOnTimeOut || GolfPlayerManager.Instance.IsMyTurn || m_isPacketResultOpponentPlayerTurnApply || m_MyBall == null || m_OpponentBall == null;
    }
    #endregion // Recive Object Path

    #region Send & Recive UI Path
    /// <summary>
    /// Seconds since the UI clock started; every arrow, camera, spin and equipment packet is
    /// stamped with this value.
    /// </summary>
    public float CurrentUISendStartTime { get { return Mathf.Max(0, TimeHelper.time - m_UISendStartTime); } }
    float m_UISendStartTime = 0f;
    bool m_isOnTimeOut = false;
    bool m_isPacketArrowPathComplete = false;
    Camera m_Camera;

    /// <summary>
    /// After a timeout every stream stops, and both validity checks reject new packets until Clear
    /// or StartPlayerTurn clears the flag.
    /// </summary>
    public void OnTimeOut()
    {
        m_isOnTimeOut = true;
        StopPathCoroutine();
    }

    public void StopSendUIPathCoroutine()
    {
        StopSendCameraPathCoroutine();
        StopSendArrowPathCoroutine();
        StopSendBallSpinPathCoroutine();
        StopSendEquipUIPathCoroutine();
    }
    public void StopReciveUIPathCoroutine()
    {
        StopReciveArrowPathCoroutine();
        StopReciveCameraPathCoroutine();
        StopReciveBallSpinPathCoroutine();
        StopReciveEquipUIPathCoroutine();
    }

    #region Arrow Action
    /// <summary>
    /// Arrow stream: the send coroutine reports aim changes, and the receive coroutine replays
    /// queued arrow actions.
    /// </summary>
    IEnumerator m_SendArrowPathCoroutine;
    IEnumerator m_ReciveArrowPathCoroutine;
    List<Pack_ArrowAction> m_listArrowPath = new List<Pack_ArrowAction>();
    public void StopSendArrowPathCoroutine()
    {
        if (m_SendArrowPathCoroutine != null)
        {
            StopCoroutine(m_SendArrowPathCoroutine);
            m_SendArrowPathCoroutine = null;
        }
    }
    /// <summary>
    /// Besides stopping playback, empties the arrow queue and resets the popup's arrow
    /// interpolation.
    /// </summary>
    public void StopReciveArrowPathCoroutine()
    {
        if (m_ReciveArrowPathCoroutine != null)
        {
            StopCoroutine(m_ReciveArrowPathCoroutine);
            m_ReciveArrowPathCoroutine = null;
        }
        m_listArrowPath.Clear();
        UIPopupPanelManager.Instance.InitNextArrowPath();
    }

    /// <summary>
    /// Starts the periodic arrow sender only if it is not already running.
    /// </summary>
    public void SendArrowPath()
    {
        if (m_SendArrowPathCoroutine == null)
        {
            m_SendArrowPathCoroutine = SendArrowPathCoroutine();
            StartCoroutine(m_SendArrowPathCoroutine);
        }
    }

    /// <summary>
    /// Sends one arrow state change. Drag also captures the current aim and starts periodic
    /// updates; ThrowBall and TimeOut stop them. The packet is sent in every case.
    /// </summary>
    public void SendArrowPath(CAction.EArrowState state)
    {
        Pack_ArrowAction _arrowPath = new Pack_ArrowAction();
        _arrowPath.eState = state;
        _arrowPath.f32AnimationTime = RoundManager.Instance.GetAniTime();

        if (state == CAction.EArrowState.Drag)
        {
            // Only Drag packets carry an elapsed time; other states leave it at its default.
            _arrowPath.f32ElapsedTime = CurrentUISendStartTime;
            Vector3 dir = Vector3.zero;
            UIPopupPanelManager.Instance.GetArrowPath(ref _arrowPath.i16PosZ, ref _arrowPath.i16Length, ref dir);
            Utility.Vector3toServerRot(dir, ref _arrowPath.cRot);
            SendArrowPath();
        }
        else if (state == CAction.EArrowState.ThrowBall || state == CAction.EArrowState.TimeOut)
        {
            // The periodic sender stops before the terminal state goes out, so no Rotation packet
            // follows it.
            StopSendArrowPathCoroutine();
        }
        MiniGolfNetwork.Instance.SendArrowAction(_arrowPath);
    }
    /// <summary>
    /// Reuses one packet as a record of the last sent aim. A Rotation packet goes out only when the
    /// Z position or length changes, so a change in direction alone is not sent.
    /// </summary>
    IEnumerator SendArrowPathCoroutine()
    {
        Pack_ArrowAction packet = new Pack_ArrowAction();
        short posZ = 0; short length = 0;
        Vector3 dir = Vector3.zero;
        
        while (true)
        {
            yield return new WaitForSeconds(CommonDefine.PathUpdateTime);
            // While the arrow is hidden nothing is sampled, and the stored aim stays at the last
            // sent values.
            if (!UIPopupPanelManager.Instance.IsArrowVisible())
                continue;

            UIPopupPanelManager.Instance.GetArrowPath(ref posZ, ref length, ref dir);
            if (posZ != packet.i16PosZ || length != packet.i16Length)
            {
                packet.eState = CAction.EArrowState.Rotation;
                packet.f32AnimationTime = RoundManager.Instance.GetAniTime();
                packet.f32ElapsedTime = CurrentUISendStartTime;
                packet.i16PosZ = posZ;
                packet.i16Length = length;
                Utility.Vector3toServerRot(dir, ref packet.cRot);

                MiniGolfNetwork.Instance.SendArrowAction(packet);
            }
        }
    }

    /// <summary>
    /// Queues an incoming arrow action unless UI packets are being rejected, and starts the
    /// playback coroutine if it is not running.
    /// </summary>
    public void ReciveArrowPath(Pack_ArrowAction packet)
    {
        if (ValidReciveUIPacket())
        {
            return;
        }
        m_listArrowPath.Add(packet);
        if (m_ReciveArrowPathCoroutine == null)
        {
            m_ReciveArrowPathCoroutine = ReciveArrowPathCoroutine();
            StartCoroutine(m_ReciveArrowPathCoroutine);
        }
    }

    /// <summary>
    /// Consumes one arrow action per PathUpdateTime, matching the sender's pace. An empty queue is
    /// polled every frame.
    /// </summary>
    IEnumerator ReciveArrowPathCoroutine()
    {
        while (!IsRecivePacketReady())
        {
            yield return null;
        }
        // Cleared here and set by any action other than Drag or Rotation; ball playback waits on
        // this flag.
        m_isPacketArrowPathComplete = false;
        Pack_ArrowAction lastArrowAction = null;

        bool isThrowReady = false;
        while (true)
        {
            if (m_listArrowPath.Count > 0)
            {
                // Drag opens the ball-catch UI and places the arrow directly.
                if (!isThrowReady && m_listArrowPath[0].eState == CAction.EArrowState.Drag)
                {
                    lastArrowAction = m_listArrowPath[0];
                    m_listArrowPath.RemoveAt(0);
                    RoundManager.Instance.SetAnimationPlayTime(lastArrowAction.f32AnimationTime, false);
                    UIPopupPanelManager.Instance.StartBallCatch();
                    UIPopupPanelManager.Instance.SetArrowPath(lastArrowAction.i16Length, lastArrowAction.i16PosZ, lastArrowAction.cRot);
                }
                else if (!isThrowReady && m_listArrowPath[0].eState == CAction.EArrowState.Rotation)
                {
                    // A Rotation with a successor interpolates toward it; the last queued one is
                    // placed directly.
                    lastArrowAction = m_listArrowPath[0];
                    m_listArrowPath.RemoveAt(0);
                    if (m_listArrowPath.Count < 1)
                    {
                        UIPopupPanelManager.Instance.SetArrowPath(lastArrowAction.i16Length, lastArrowAction.i16PosZ, lastArrowAction.cRot);
                    }
                    else
                    {
                        UIPopupPanelManager.Instance.SetNextArrowPath(lastArrowAction.i16Length, m_listArrowPath[0].i16Length, lastArrowAction.i16PosZ, m_listArrowPath[0].i16PosZ, lastArrowAction.cRot
                            , m_listArrowPath[0].cRot, m_listArrowPath[0].f32ElapsedTime, lastArrowAction.f32ElapsedTime);
                    }                    
                }
                else
                {                    
                    // Every other state (ThrowBall, Cancel, TimeOut and so on) syncs the animation
                    // time and marks the arrow stream complete.
                    lastArrowAction = m_listArrowPath[0];
                    m_listArrowPath.RemoveAt(0);
                    RoundManager.Instance.SetAnimationPlayTime(lastArrowAction.f32AnimationTime, false);
                    m_isPacketArrowPathComplete = true;
                    // Cancel undoes the drag but keeps playback running for a new drag; ThrowBall
                    // ends the coroutine.
                    if (lastArrowAction.eState == CAction.EArrowState.Cancel)
                        GolfBallController.Instance.DragCancel(null);
                    else if (lastArrowAction.eState == CAction.EArrowState.ThrowBall)
                        break;
                }

                yield return new WaitForSeconds(CommonDefine.PathUpdateTime);
            }
            else
            {
                yield return null;
            }
        }
        // Nulling first makes the stop call skip StopCoroutine but still clear the queue and reset
        // the arrow interpolation.
        m_ReciveArrowPathCoroutine = null;
        StopReciveArrowPathCoroutine();
    }
    #endregion // Arrow Action

    #region Camera Action
    IEnumerator m_SendCameraPathCoroutine;
    IEnumerator m_ReciveCameraPathCoroutine;
    List<Pack_CameraAction> m_listCameraPath = new List<Pack_CameraAction>();
    public void StopSendCameraPathCoroutine()
    {
        if (m_SendCameraPathCoroutine != null)
        {
            StopCoroutine(m_SendCameraPathCoroutine);
            m_SendCameraPathCoroutine = null;
        }
    }
    public void StopReciveCameraPathCoroutine()
    {
        if (m_ReciveCameraPathCoroutine != null)
        {
            StopCoroutine(m_ReciveCameraPathCoroutine);
            m_ReciveCameraPathCoroutine = null;
        }
        m_listCameraPath.Clear();
        GolfFollowCamera.Instance.InitNextCameraPath();
    }

    /// <summary>
    /// Restarts the camera sender and also resets the UI clock, so later arrow, spin and equipment
    /// timestamps count from this call.
    /// </summary>
    public void SendCameraPath()
    {
        StopSendCameraPathCoroutine();
        m_UISendStartTime = TimeHelper.time;//Send Camera
        m_SendCameraPathCoroutine = SendCameraPathCoroutine();
        StartCoroutine(m_SendCameraPathCoroutine);
    }

    /// <summary>
    /// Sends the camera state once at once, then on each interval only if the position differs from
    /// the last position sent.
    /// </summary>
    IEnumerator SendCameraPathCoroutine()
    {
        m_Camera = GolfFollowCamera.Instance.MainCamera;
        Pack_CameraAction packet = new Pack_CameraAction();
        Vector3 lastPos = Vector3.zero;
        SendCameraPath(ref packet);
        while (true)
        {
            yield return new WaitForSeconds(CommonDefine.PathUpdateTime);
            // The comparison uses the last sent position decoded back from its server form; field
            // of view or pitch changes alone do not trigger a send.
            lastPos = Utility.ServerPostoVector3(packet.cPos);
            if(!Utility.V3Equal(lastPos, m_Camera.transform.position))
            {
                SendCameraPath(ref packet);
            }
        }
    }

    /// <summary>
    /// Sends the camera's field of view, pitch and position stamped with the UI clock.
    /// </summary>
    void SendCameraPath(ref Pack_CameraAction packet)
    {
        packet.f32ElapsedTime = CurrentUISendStartTime;
        packet.f32FieldOfView = m_Camera.fieldOfView;
        packet.f32RotationX = m_Camera.transform.eulerAngles.x;
        Utility.Vector3toServerPos(m_Camera.transform.position, ref packet.cPos);

        MiniGolfNetwork.Instance.SendCameraPath(packet);
    }

    /// <summary>
    /// Queues an incoming camera sample unless UI packets are being rejected, and starts playback
    /// if it is not running.
    /// </summary>
    public void ReciveCameraPath(Pack_CameraAction packet)
    {
        if (ValidReciveUIPacket())
        {
            return;
        }
        m_listCameraPath.Add(packet);
        if (m_ReciveCameraPathCoroutine == null)
        {
            m_ReciveCameraPathCoroutine = ReciveCameraPathCoroutine();
            StartCoroutine(m_ReciveCameraPathCoroutine);
        }
    }

    /// <summary>
    /// Hands queued camera samples to GolfFollowCamera one per PathUpdateTime.
    /// </summary>
    IEnumerator ReciveCameraPathCoroutine()
    {
        while (!IsRecivePacketReady())
        {
            yield return null;
        }

        // Puts the follow camera into server-driven movement and restarts the UI clock on the
        // receiving side.
        GolfFollowCamera.Instance.SetCameraServerMove();
        m_Camera = GolfFollowCamera.Instance.MainCamera;

        m_UISendStartTime = TimeHelper.time;// Recive Camera
        Pack_CameraAction lastCameraAction = null;
        while (true)
        {
            // Camera playback ends as soon as ball playback has started, even if samples are still
            // queued; the stop below discards them.
            if (m_ReciveObjectPathCoroutine != null)
                break;

            if (m_listCameraPath.Count > 0)
            {
                lastCameraAction = m_listCameraPath[0];
                m_listCameraPath.RemoveAt(0); 
                GolfFollowCamera.Instance.SetNextPath(lastCameraAction);
                yield return new WaitForSeconds(CommonDefine.PathUpdateTime);
            }
            else
            {
                yield return null;
            }
        }
        m_ReciveCameraPathCoroutine = null;
        StopReciveCameraPathCoroutine();
    }
    #endregion // Camera Action

    #region BallSpin Action
    IEnumerator m_SendBallSpinPathCoroutine;
    IEnumerator m_ReciveBallSpinPathCoroutine;
    List<Pack_BallSpinAction> m_listBallSpinPath = new List<Pack_BallSpinAction>();
    public void StopSendBallSpinPathCoroutine()
    {
        if (m_SendBallSpinPathCoroutine != null)
        {
            StopCoroutine(m_SendBallSpinPathCoroutine);
            m_SendBallSpinPathCoroutine = null;
        }
    }
    public void StopReciveBallSpinPathCoroutine()
    {
        if (m_ReciveBallSpinPathCoroutine != null)
        {
            StopCoroutine(m_ReciveBallSpinPathCoroutine);
            m_ReciveBallSpinPathCoroutine = null;
        }
        m_listBallSpinPath.Clear();
        UIPopupPanelManager.Instance.InitNextBallSpinPath();
    }

    /// <summary>
    /// Any running spin sender is stopped, and exactly one packet is sent for the given state.
    /// </summary>
    public void SendBallSpinPath(CAction.EBallSpinState state, int clickID = 0)
    {
        StopSendBallSpinPathCoroutine();
        Pack_BallSpinAction packet = new Pack_BallSpinAction();
        packet.eState = state;
        if (state == CAction.EBallSpinState.Open)
        {
            // Open attaches the player's equipped items selected by the Ball and Driver type
            // arguments.
            EquipManager.Instance.GetEquipMyItems(ref packet.listBallEquipItem, CommonDefine.ClubTypes.Ball, CommonDefine.ClubTypes.Driver);
            SendBallSpinPath(ref packet);
        }
        else if (state == CAction.EBallSpinState.Click)
        {
            // Click carries the clicked ID in the drag-position float field.
            packet.f32DragPosX = clickID;
            SendBallSpinPath(ref packet);
        }
        else
        {
            SendBallSpinPath(ref packet);
        }
    }

    void SendBallSpinPath(ref Pack_BallSpinAction packet)
    {
        packet.f32ElapsedTime = CurrentUISendStartTime;
        MiniGolfNetwork.Instance.SendBallSpinPath(packet);
    }

    /// <summary>
    /// Queues an incoming ball-spin action unless UI packets are being rejected, and starts
    /// playback if it is not running.
    /// </summary>
    public void ReciveBallSpinPath(Pack_BallSpinAction packet)
    {
        if (ValidReciveUIPacket())
        {
            return;
        }
        m_listBallSpinPath.Add(packet);
        if (m_ReciveBallSpinPathCoroutine == null)
        {
            m_ReciveBallSpinPathCoroutine = ReciveBallSpinPathCoroutine();
            StartCoroutine(m_ReciveBallSpinPathCoroutine);
        }
    }

    /// <summary>
    /// Passes queued ball-spin actions to the popup one per PathUpdateTime until a Close action is
    /// applied.
    /// </summary>
    IEnumerator ReciveBallSpinPathCoroutine()
    {
        while (!IsRecivePacketReady())
        {
            yield return null;
        }

        Pack_BallSpinAction lastBallSpinAction = null;
        while (true)
        {
            if (m_listBallSpinPath.Count > 0)
            {
                lastBallSpinAction = m_listBallSpinPath[0];
                m_listBallSpinPath.RemoveAt(0);

                UIPopupPanelManager.Instance.SetServerBallSpinPacket(ref lastBallSpinAction);
                if (lastBallSpinAction.eState == CAction.EBallSpinState.Close)
                    break;

                yield return new WaitForSeconds(CommonDefine.PathUpdateTime);
            }
            else
            {
                yield return null;
            }
        }
        // Only the handle is cleared here; actions queued after Close stay in the list, and a
        // later ReciveBallSpinPath starts a new coroutine that plays them.
        m_ReciveBallSpinPathCoroutine = null;
    }
    #endregion // BallSpin Action

    #region EquipUI Action
    IEnumerator m_SendEquipUICoroutine;
    IEnumerator m_ReciveEquipUICoroutine;
    List<Pack_EquipInventoryAction> m_listEquipUIPath = new List<Pack_EquipInventoryAction>();
    public void StopSendEquipUIPathCoroutine()
    {
        if (m_SendEquipUICoroutine != null)
        {
            StopCoroutine(m_SendEquipUICoroutine);
            m_SendEquipUICoroutine = null;
        }
    }
    public void StopReciveEquipUIPathCoroutine()
    {
        if (m_ReciveEquipUICoroutine != null)
        {
            StopCoroutine(m_ReciveEquipUICoroutine);
            m_ReciveEquipUICoroutine = null;
        }
        m_listEquipUIPath.Clear();
        UIPopupPanelManager.Instance.InitNextEquipUIPath();
    }

    /// <summary>
    /// Open attaches the equipped items selected by the Driver and Max type arguments; Close stops
    /// the equipment sender first. The packet is sent for every state.
    /// </summary>
    public void SendEquipUIPath(CAction.EInventoryState state)
    {
        Pack_EquipInventoryAction packet = new Pack_EquipInventoryAction();
        packet.eState = state;
        if (state == CAction.EInventoryState.Open)
        {           
            EquipManager.Instance.GetEquipMyItems(ref packet.listEquipInventory, CommonDefine.ClubTypes.Driver, CommonDefine.ClubTypes.Max);
        }
        else if (state == CAction.EInventoryState.Close)
        {
            StopSendEquipUIPathCoroutine();
        }    

        SendEquipUIPath(ref packet);
    }


    /// <summary>
    /// Sends an equipment click with the clicked item reference ID.
    /// </summary>
    public void SendEquipUIPath(int clickID)
    {
        Pack_EquipInventoryAction packet = new Pack_EquipInventoryAction();
        packet.eState = CAction.EInventoryState.Click;
        packet.i32ClickRefItemID = clickID;
        SendEquipUIPath(ref packet);
    }

    void SendEquipUIPath(ref Pack_EquipInventoryAction packet)
    {
        packet.f32ElapsedTime = CurrentUISendStartTime;
        MiniGolfNetwork.Instance.SendEquipUIPath(packet);
    }

    /// <summary>
    /// Queues an incoming equipment action unless UI packets are being rejected, and starts
    /// playback if it is not running.
    /// </summary>
    public void ReciveEquipUIPath(Pack_EquipInventoryAction packet)
    {
        if (ValidReciveUIPacket())
        {
            return;
        }
        m_listEquipUIPath.Add(packet);
        if (m_ReciveEquipUICoroutine == null)
        {
            m_ReciveEquipUICoroutine = ReciveEquipUIPathCoroutine();
            StartCoroutine(m_ReciveEquipUICoroutine);
        }
    }

    /// <summary>
    /// Passes queued equipment actions to the popup one per PathUpdateTime until a Close action is
    /// applied.
    /// </summary>
    IEnumerator ReciveEquipUIPathCoroutine()
    {
        while (!IsRecivePacketReady())
        {
            yield return null;
        }

        Pack_EquipInventoryAction lastEquipUIAction = null;
        while (true)
        {
            if (m_listEquipUIPath.Count > 0)
            {
                lastEquipUIAction = m_listEquipUIPath[0];
                m_listEquipUIPath.RemoveAt(0);

                UIPopupPanelManager.Instance.SetServerEquipUIPacket(ref lastEquipUIAction);
                if (lastEquipUIAction.eState == CAction.EInventoryState.Close)
                    break;

                yield return new WaitForSeconds(CommonDefine.PathUpdateTime);
            }
            else
            {
                yield return null;
            }
        }
        // As with ball spin, actions left after Close are kept until a stop clears them or a new
        // coroutine plays them.
        m_ReciveEquipUICoroutine = null;
    }
    #endregion // EquipUI Action

    /// <summary>
    /// Returns true when a UI packet must be dropped: after a timeout, on the local turn, once the
    /// ball clock is running, or after the opponent result was applied.
    /// </summary>
    bool ValidReciveUIPacket()
    {
        return m_isOnTimeOut || GolfPlayerManager.Instance.IsMyTurn || m_BallSendStartTime > 0 || m_isPacketResultOpponentPlayerTurnApply;
    }


    /// <summary>
    /// All receive coroutines wait for this: the ball must be ready to be caught and the next play
    /// must be allowed.
    /// </summary>
    bool IsRecivePacketReady()
    {
        return GolfBallController.Instance.IsBallCatchReady && GolfPlayerManager.Instance.IsNextPlayPossible;
    }
    #endregion // Send & Recive UI Path
}
