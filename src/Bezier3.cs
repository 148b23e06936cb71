using UnityEngine;

/// <summary>
/// Quadratic Bezier curve in 3D, as Bezier2 is in 2D: from m_vStart toward m_vCtrl to m_vEnd.
/// </summary>
[System.Serializable]
public class Bezier3
{
    //utility
    public Vector3 m_vStart;
    public Vector3 m_vCtrl;
    public Vector3 m_vEnd;

    Vector3 m_vResult = new Vector3();


    //method
    public void Set(Vector3 start, Vector3 ctrl, Vector3 end)
    {
        m_vStart = start;
        m_vCtrl = ctrl;
        m_vEnd = end;
    }

    /// <summary>
    /// The point at fRate: 0 gives m_vStart, 1 gives m_vEnd.
    /// </summary>
    public Vector3 GetVec3(float fRate)
    {
        float fRateX2;
        float fRightRateX2;
        float fRightRate;
        fRateX2 = fRate * fRate;
        fRightRate = 1 - fRate;
        fRightRateX2 = fRightRate * fRightRate;

        m_vResult.x = m_vStart.x * fRightRateX2 + 2 * m_vCtrl.x * fRightRate * fRate + m_vEnd.x * fRateX2;
        m_vResult.y = m_vStart.y * fRightRateX2 + 2 * m_vCtrl.y * fRightRate * fRate + m_vEnd.y * fRateX2;
        m_vResult.z = m_vStart.z * fRightRateX2 + 2 * m_vCtrl.z * fRightRate * fRate + m_vEnd.z * fRateX2;

        return m_vResult;
    }

}
