/*
 * Picks a shot direction and power for the opponent ball, reached through the singleton Instance.
 * Initialize fills the lists of waypoint objects and avoid areas and reads the hole check range.
 * SetAITable loads the ability table and the opponent ball, and CalculateAI returns defaults until
 * both are set. CalculateAI switches the listed colliders on and tries a direct shot at the hole
 * through CalculateHole. If that fails it falls back to CalculateAIObject to aim at a waypoint,
 * then clamps the power to the ball's range and switches the colliders off again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIManager : MonoBehaviourObject
{
    private static AIManager s_instance = null;
    /// <summary>
    /// Returns the cached manager, else the first one found in the scene, else a new one made by
    /// Utility.EditmodeCreateGameObject.
    /// </summary>
    public static AIManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(AIManager)) as AIManager;
                if (s_instance == null)
                {
                    s_instance = Utility.EditmodeCreateGameObject<AIManager>("AIManager");
                }
            }
            return s_instance;
        }
    }

    public CommonDefine.AILevel m_AiLevel;
    public LayerMask m_CheckLayer;
    public LayerMask m_AILayer;
    /// <summary>
    /// Scanned in list order by CalculateAIObject, so order decides which containing waypoint wins
    /// and which waypoint is seen first in ID ties.
    /// </summary>
    public List<AIObject> m_listAIObjects = new List<AIObject>();
    public List<AIAvoid> m_listAIAvoid = new List<AIAvoid>();

    private ReferenceTable.CRefAiAbility m_AITable;
    private GolfBall m_AIGolfBall;
    /// <summary>
    /// Greatest hole distance at which a direct shot at the hole is tried; 15 unless the config
    /// supplies a positive value.
    /// </summary>
    private float m_HoleCheckDis = 15f;

    public void Clear()
    {
        for (int i = 0; i < m_listAIObjects.Count; ++i)
        {
            m_listAIObjects[i] = null;
        }
        m_listAIObjects.Clear();

        for (int i = 0; i < m_listAIAvoid.Count; ++i)
        {
            m_listAIAvoid[i] = null;
        }
        m_listAIAvoid.Clear();
    }

    public void Initialize(AIObject[] ai, AIAvoid[] aiAvoid)
    {
        Clear();

        // A zero or negative config value falls back to 15.
        m_HoleCheckDis = DataManager.Instance.GetCommonConfig<float>("hole_check_range");
        if (m_HoleCheckDis <= 0f)
        {
            m_HoleCheckDis = 15f;
        }

        // Null arrays and null entries are skipped, so both lists hold only set objects.
        if (ai != null)
        {
            for (int i = 0; i < ai.Length; ++i)
            {
                if (ai[i] != null)
                {
                    m_listAIObjects.Add(ai[i]);
                }
            }
        }

        if (aiAvoid != null)
        {
            for (int i = 0; i < aiAvoid.Length; ++i)
            {
                if (aiAvoid[i] != null)
                {
                    m_listAIAvoid.Add(aiAvoid[i]);
                }
            }
        }
    }

    /// <summary>
    /// Must run before CalculateAI, which otherwise keeps its default direction and power.
    /// </summary>
    public void SetAITable(int id)
    {
        m_AITable = DataManager.Instance.GetAITable(id);
        m_AIGolfBall = GolfBallController.Instance.m_OpponentBall;
    }

    public void CalculateAI(out Vector3 dir, out float power)
    {
        dir = -Vector3.forward;
        power = 10f;

        // Leaves the shot pointing along -Z with power 10, before any collider is switched on.
        if (m_AIGolfBall == null || m_AITable == null)
        {
            return;
        }

        Vector3 pos = m_AIGolfBall._position;
        float maxPower = m_AIGolfBall.GetMaxPower();
        float minPower = m_AIGolfBall.GetMinPower();

        // Colliders are enabled only while the casts in CalculateHole and CalculateAIObject run,
        // and are disabled again at the end.
        ColliderEanble(true);

        if (!CalculateHole(pos, out dir, out power))
        {
            CalculateAIObject(pos, maxPower, out dir, out power);
        }

        // For example, with a ball range of 5 to 20, a result of 25 becomes 20 and a result of 3
        // becomes 5.
        if (power > maxPower)
        {
            power = maxPower;
        }
        else if (power < minPower)
        {
            power = minPower;
        }

        ColliderEanble(false);
    }

    /// <summary>
    /// maxDestDistance is the ball's maximum power, used both as the reach limit for candidates and
    /// as the base of a full-power shot.
    /// </summary>
    private void CalculateAIObject(Vector3 pos, float maxDestDistance, out Vector3 dir, out float power)
    {
        dir = -Vector3.forward;
        power = 10f;

        if (m_listAIObjects.Count <= 0)
        {
            return;
        }

        float distance = 0f;
        float minDistance = 9999f;
        float minDistance2 = 9999f;
        AIObject minAI = null;
        AIObject minAI2 = null;
        AIObject minAI3 = null;
        AIObject targetAI = null;
        AIObject targetAI2 = null;
        bool isContainAI = true;
        Vector3 destPos = Vector3.zero;
        Vector3 destSize = Vector3.zero;
        RaycastHit[] hits;
        int layer = 0;
        int id = 0;
        int id2 = 0;
        int id3 = 0;
        int count = m_listAIObjects.Count;
        bool isContain = false;
        bool isSetMinAI = false;
        float radius = m_AIGolfBall.GetRadius(false);
        float searchRange = m_AITable.SearchRange;
        bool isOverCheck = searchRange > maxDestDistance;

        // A waypoint that contains the ball hands over to a random next waypoint and ends the
        // scan; otherwise each unblocked waypoint is ranked into several candidate slots.
        for (id2 = 0; id2 < count; ++id2)
        {
            if (m_listAIObjects[id2] == null)
            {
                continue;
            }

            if (m_listAIObjects[id2].IsContain(pos))
            {
                targetAI = m_listAIObjects[id2].GetNextAI();
                if (targetAI != null)
                {
                    destSize = targetAI.GetSize();
                    destPos = targetAI._position;
                    minAI3 = null;
                    minAI2 = null;
                    minAI = null;
                    isContain = true;
                    break;
                }
            }

            // A containing waypoint without next waypoints is ranked like any other candidate.
            targetAI = m_listAIObjects[id2];

            if (targetAI.m_isOnlyContainCheck)
            {
                continue;
            }

            // Waypoints with entry boxes are considered only while the ball lies inside one of
            // those boxes.
            if (targetAI.IsPrevCheck && !targetAI.IsPrevContainCheck(pos))
            {
                continue;
            }

            isContainAI = true;

            distance = Vector3.Distance(pos, targetAI._position);
            destPos = targetAI._position;
            // The target is raised by the ball radius and a sphere of radius 0.2 is cast toward
            // it; any hit on m_CheckLayer marks the path as blocked.
            destPos.y += radius;
            hits = Physics.SphereCastAll(pos, 0.2f, (destPos - pos).normalized, distance);
            if (hits != null)
            {
                for (id3 = 0; id3 < hits.Length; ++id3)
                {
                    layer = 1 << hits[id3].collider.gameObject.layer;
                    if ((layer & m_CheckLayer.value) > 0)
                    {
                        isContainAI = false;
                        break;
                    }
                }
            }

            if (isContainAI)
            {
                // minAI is the nearest unblocked waypoint regardless of search range and serves as
                // the last fallback.
                if (minDistance > distance)
                {
                    minDistance = distance;
                    minAI = targetAI;
                }

                if (distance > searchRange)
                {
                    continue;
                }

                // Applies only when the search range reaches past the maximum power. Among
                // waypoints within both limits, targetAI2 keeps the highest ID, with a coin flip
                // on equal IDs.
                if (isOverCheck && distance <= maxDestDistance)
                {
                    if (!isSetMinAI && m_listAIObjects[id2].IsDistancePoint)
                    {
                        isSetMinAI = true;
                    }

                    if (targetAI2 == null)
                    {
                        targetAI2 = targetAI;
                    }
                    else if (targetAI.ID > targetAI2.ID)
                    {
                        targetAI2 = targetAI;
                    }
                    else if (targetAI2.ID == targetAI.ID && Random.Range(0, 100) >= 50)
                    {
                        targetAI2 = targetAI;
                    }
                }

                // minAI3 is set only once two in-range waypoints with different IDs have been
                // seen, and from then on it only moves to a waypoint of higher ID.
                if (minAI2 != null)
                {
                    if (minAI3 == null)
                    {
                        if (targetAI.ID > minAI2.ID)
                        {
                            minAI3 = targetAI;
                        }
                        else if (minAI2.ID > targetAI.ID)
                        {
                            minAI3 = minAI2;
                        }
                    }
                    else if (targetAI.ID > minAI3.ID)
                    {
                        minAI3 = targetAI;
                    }
                    else if (minAI2.ID > minAI3.ID)
                    {
                        minAI3 = minAI2;
                    }
                }

                // minAI2 is the nearest in-range waypoint, but a waypoint sharing its ID replaces
                // it on a coin flip regardless of distance.
                if (minAI2 == null)
                {
                    minDistance2 = distance;
                    minAI2 = targetAI;
                }
                else if (minDistance2 > distance && minAI2.ID != targetAI.ID)
                {
                    minDistance2 = distance;
                    minAI2 = targetAI;
                }
                else if (minAI2.ID == targetAI.ID && Random.Range(0, 100) >= 50)
                {
                    minDistance2 = distance;
                    minAI2 = targetAI;
                }
            }

            if (isContain)
            {
                break;
            }
        }

        // The priority is targetAI2 when any reachable candidate is a distance point, then minAI3,
        // then minAI2 and finally minAI.
        if (!isContain)
        {
            if (isSetMinAI && targetAI2 != null)
            {
                targetAI = targetAI2;
            }
            else if (minAI3 != null)
            {
                targetAI = minAI3;
            }
            else if (minAI2 != null)
            {
                targetAI = minAI2;
            }
            else if (minAI != null)
            {
                targetAI = minAI;
            }
            destSize = targetAI.GetSize();
            destPos = targetAI._position;
        }

        // Adds a random offset of up to the target box's half size on X and Z, so a box 4 wide
        // shifts the aim by up to 2 either way.
        if (targetAI.m_isRandom)
        {
            destPos.x += Random.Range(-destSize.x, destSize.x);
            destPos.z += Random.Range(-destSize.z, destSize.z);
        }

        if (!targetAI.m_isFullPower)
        {
            // Power comes from the distance to the possibly offset target through GetPower, then
            // the waypoint's own rate. For example, 6 units gives 7.8, and a rate of 0.5 turns
            // that into 3.9.
            power = GetPower(Vector3.Distance(pos, destPos));
            power = power * targetAI.m_PowerRate;
        }
        else
        {
            power = maxDestDistance;
            // Full-power shots use a random percentage of the maximum power: max 20 with a range
            // of 80 to 90 gives 16 to 18. A non-increasing range uses MinPowerRange alone.
            if (m_AITable.MaxPowerRange > m_AITable.MinPowerRange)
            {
                power = power * (Random.Range(m_AITable.MinPowerRange, m_AITable.MaxPowerRange) / 100f); 
            }
            else
            {
                power = power * (m_AITable.MinPowerRange / 100f);
            }
        }

        // Both points are flattened so the resulting direction is horizontal.
        destPos.y = 0f;
        pos.y = 0f;
        dir = (destPos - pos).normalized;
    }

    /// <summary>
    /// Returns false when the hole is farther than m_HoleCheckDis, the tutorial has not passed
    /// Step3 (the lesson match), or a CheckLayer object lies on the straight line.
    /// </summary>
    private bool CalculateHole(Vector3 pos, out Vector3 dir, out float power)
    {
        dir = -Vector3.forward;
        power = 10f;

        Vector3 destPos = RoundManager.Instance.GetHoleCheckPosition();
        Vector3 checkDir = (destPos - pos).normalized;

        float distance = Vector3.Distance(pos, destPos);
        if (distance <= m_HoleCheckDis && MiniGolfAccountManager.Instance.TutorialStep > CommonDefine.TutorialStepTypes.Step3)
        {
            RaycastHit[] hits;
            int layer = 0;
            // Unlike the waypoint check, this uses a thin ray and does not raise the hole
            // position.
            hits = Physics.RaycastAll(pos, checkDir, distance);
            if (hits != null)
            {
                for (int i = 0; i < hits.Length; ++i)
                {
                    layer = 1 << hits[i].collider.gameObject.layer;
                    if ((layer & m_CheckLayer.value) > 0)
                    {
                        return false;
                    }
                }
            }
        }
        else
        {
            return false;
        }

        // From 70% of the range outward (10.5 of the default 15), the aim is jittered by up to 2
        // units on X and Z and flattened. Closer shots keep the exact, unflattened direction.
        if (distance >= m_HoleCheckDis * 0.7f)
        {
            destPos.x += Random.Range(-2f, 2f);
            destPos.y = 0f;
            destPos.z += Random.Range(-2f, 2f);

            pos.y = 0f;
            dir = (destPos - pos).normalized;
        }
        else
        {
            dir = (destPos - pos).normalized;
        }
        // Power is based on the true distance, not the jittered aim point.
        power = GetHolePower(distance);
        return true;
    }

    /// <summary>
    /// Scales a distance into power, boosting short shots more: over 7 by 1.1, over 5 by 1.3, else
    /// by 1.5, so 10 gives 11 and 4 gives 6.
    /// </summary>
    private float GetPower(float power)
    {
        if (power > 7f)
        {
            power *= 1.1f;
        }
        else if (power > 5f)
        {
            power *= 1.3f;
        }
        else
        {
            power *= 1.5f;
        }
        return power;
    }

    /// <summary>
    /// Same scaling as GetPower, except that an uphill hole doubles the distance at any range, so
    /// 12 gives 24.
    /// </summary>
    private float GetHolePower(float power)
    {
		if (RoundManager.Instance.GetHolePosType() == CommonDefine.HolePositionTypes.Uphill)
		{
			power *= 2f;
		}
        else if (power > 7f)
        {
            power *= 1.1f;
        }
        else if (power > 5f)
        {
            power *= 1.3f;
        }
        else
        {
            power *= 1.5f;
        }
        return power;
    }

    /// <summary>
    /// Toggles the box collider of every non-null waypoint and avoid area.
    /// </summary>
    private void ColliderEanble(bool isEnable)
    {
        for (int i = 0; i < m_listAIObjects.Count; ++i)
        {
            if (m_listAIObjects[i] == null)
            {
                continue;
            }
            m_listAIObjects[i].ColliderEanble(isEnable);
        }
        for (int i = 0; i < m_listAIAvoid.Count; ++i)
        {
            if (m_listAIAvoid[i] == null)
            {
                continue;
            }
            m_listAIAvoid[i].ColliderEanble(isEnable);
        }
    }
}
