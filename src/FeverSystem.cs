/*
 * Keeps a fever gauge that rises as points are added and raises a level when it passes the
 * thresholds in feverTerm. The gauge decays linearly until it reaches zero, which resets
 * everything to level 0. Time comes only from UpdateTime, and additions are stamped with the
 * latest time it received. The four arrays are indexed by level, and MaxFever is the last index of
 * oneAddPoint, so the other arrays need at least as many entries.
 */
using UnityEngine;

public class FeverSystem : MonoBehaviour
{
    #region member variables
    public float[] oneAddPoint;
    public float[] feverTerm;
    public float[] decreaseGaugeInSecond;

    public float[] feverBonusScore;

    int m_iCurrentFever;
    float m_fCurrentFeverPoint;
    float m_fLastAddedFeverPointTime;
    float m_fLastAddedFeverPoint;

    float m_fFeverGaugeBonus;
    float m_fMaxFeverTimeBonus;

    float m_fCurrentTime;

    bool m_feverhold = false;
    #endregion

    #region virtual methods
    void Awake()
    {
        m_iCurrentFever = 0;
        m_fCurrentFeverPoint = 0;
        m_fLastAddedFeverPointTime = 0;
        m_fLastAddedFeverPoint = 0;
    }
    #endregion

    #region public methods
    public void UpdateTime(float time)
    {
        UpdateDecreaseGauge(time);

        m_fCurrentTime = time;
    }
    public void ClearFeverGauge()
    {
        EndFever();
    }
    #endregion

    #region private methods
    void UpdateDecreaseGauge(float time)
    {
        // While held, the base time follows the previous UpdateTime, so each call subtracts only
        // one interval's decay from the unchanged last value. For example, 50 at a rate of 5 with
        // 0.1-second steps keeps reading 49.5.
        if (m_feverhold == true)
        {
            m_fLastAddedFeverPointTime = m_fCurrentTime;
        }

        float durationTime = time - m_fLastAddedFeverPointTime;

        if (durationTime == 0)
            return;

        // Decay always runs from the last added value and time, so it never compounds: 50 added at
        // time 10 with rate 5 reads 30 at time 14 and 0 at time 20, ending the fever. The level
        // does not drop as lower thresholds are passed.
        float decreasePoint = decreaseGaugeInSecond[m_iCurrentFever] * durationTime;
        m_fCurrentFeverPoint = Mathf.Max(m_fLastAddedFeverPoint - decreasePoint, 0);

        if (m_fCurrentFeverPoint <= 0)
        {
            EndFever();
        }
    }
    int PointToFever(float point)
    {
        int feverCount = feverTerm.Length;
        for (int i = feverCount - 1; i >= 0; i--)
        {
            // Picks the highest level whose threshold the points reach, or 0 if none is reached.
            if (point >= feverTerm[i])
            {
                return i;
            }
        }
        return 0;
    }
    void EndFever()
    {
        m_iCurrentFever = 0;
        m_fCurrentFeverPoint = 0;
        m_fLastAddedFeverPointTime = 0;
        m_fLastAddedFeverPoint = 0;
    }
    #endregion

    #region properties
    float CurrentPointMax
    {
        get { return feverTerm[m_iCurrentFever]; }
    }

    float FeverPointMax
    {
        get { return feverTerm[feverTerm.Length - 1]; }
    }
    #endregion

    #region public properties
    public void SetFever(int fever, float point)
    {
        // Sets the level and gauge without checking them against feverTerm, and restarts decay
        // from the latest UpdateTime.
        m_fCurrentFeverPoint = Mathf.Min(point, MaxFeverGauge);
        m_iCurrentFever = fever;
        m_fLastAddedFeverPoint = m_fCurrentFeverPoint;
        m_fLastAddedFeverPointTime = m_fCurrentTime;
    }

    public void AddFeverPoint(float point)
    {
        if (IsMaxFever)
            return;
        // A bonus of 0.2 scales the addition by 1.2. The sum is clamped to the top threshold, and
        // the level can only rise here.
        point *= (m_fFeverGaugeBonus + 1);
        m_fCurrentFeverPoint = Mathf.Min(m_fCurrentFeverPoint + point, MaxFeverGauge);

        int nextFever = PointToFever(m_fCurrentFeverPoint);

        if (nextFever > m_iCurrentFever)
        {
            m_iCurrentFever = nextFever;

            // 최대 피버
            if (m_iCurrentFever == MaxFever)
            {
                // Adds rate times the time bonus, that many extra seconds of gauge, which can lift
                // the gauge above MaxFeverGauge and FeverGauge above 1.
                m_fCurrentFeverPoint += decreaseGaugeInSecond[m_iCurrentFever] * m_fMaxFeverTimeBonus;
            }
        }

        m_fLastAddedFeverPoint = m_fCurrentFeverPoint;
        m_fLastAddedFeverPointTime = m_fCurrentTime;
    }

    public void AddFeverPoint()
    {
        AddFeverPoint(oneAddPoint[m_iCurrentFever]);
    }

    public void AddFeverPoints(int addCount)
    {
        AddFeverPoint(oneAddPoint[m_iCurrentFever] * addCount);
    }

    public void AddFeverPoints(int addCount, int fever)
    {
        // Uses the per-add points of the given level instead of the current one.
        AddFeverPoint(oneAddPoint[fever] * addCount);
    }

    public float GetScoreBonus(int fever)
    {
        return feverBonusScore[fever];
    }

    public void AddFeverGaugeBonus(float bonus)
    {
        m_fFeverGaugeBonus += bonus;
    }

    public void AddMaxFeverTimeUp(float time)
    {
        m_fMaxFeverTimeBonus += time;
    }

    public void SetFeverGageHold(bool hold)
    {
        m_feverhold = hold;
    }

    public int CurrentFever
    {
        get { return m_iCurrentFever; }
    }
    public float FeverGauge
    {
        get { return m_fCurrentFeverPoint / FeverPointMax; }
    }

    public float FeverRemainTime
    {
        get { return m_fCurrentFeverPoint / decreaseGaugeInSecond[CurrentFever]; }
    }
    public float CurrentScoreBonus
    {
        get { return feverBonusScore[m_iCurrentFever]; }
    }

    public int MaxFever
    {
        get { return oneAddPoint.Length - 1; }
    }

    public bool IsMaxFever
    {
        get { return CurrentFever == MaxFever; }
    }

    public float MaxFeverGauge
    {
        get { return feverTerm[MaxFever]; }
    }

    public float FeverGaugeBonus
    {
        get { return m_fFeverGaugeBonus; }
    }
    #endregion
}
