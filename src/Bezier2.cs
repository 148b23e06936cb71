/*
 * Evaluates a quadratic Bezier curve in 2D. Set stores the start, control and end points, and then
 * GetVec2 returns the point at a given rate, reusing one cached result vector.
 */
using UnityEngine;

[System.Serializable]
public class Bezier2
{
    //utility
    Vector2 m_vStart;
    Vector2 m_vCtrl;
    Vector2 m_vEnd;

    Vector2 m_vResult = new Vector2();


    //method
    public void Set(Vector2 start, Vector2 ctrl, Vector2 end)
    {
        m_vStart = start;
        m_vCtrl = ctrl;
        m_vEnd = end;
    }

    public Vector3 GetVec2(float fRate)
    {
        float fRateX2;
        float fRightRateX2;
        float fRightRate;
        fRateX2 = fRate * fRate;
        fRightRate = 1 - fRate;
        fRightRateX2 = fRightRate * fRightRate;

        // Bernstein weights (1-t)², 2(1-t)t and t². At rate 0.5 they are 0.25, 0.5 and 0.25; the
        // Vector2 is returned as a Vector3 with z 0.
        m_vResult.x = m_vStart.x * fRightRateX2 + 2 * m_vCtrl.x * fRightRate * fRate + m_vEnd.x * fRateX2;
        m_vResult.y = m_vStart.y * fRightRateX2 + 2 * m_vCtrl.y * fRightRate * fRate + m_vEnd.y * fRateX2;

        return m_vResult;
    }

}
