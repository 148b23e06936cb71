/*
 * Holds a target ball, a distance that defaults to 3, and a move type.
 */
using UnityEngine;

public class ObjectDistance
{
    public GolfBall m_Target;
    public float m_TargetDistance = 3;
    public CommonDefine.ObjectTypes m_MoveType;
}
