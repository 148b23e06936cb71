/*
 * Quicksand obstacle that only adds editor-set position, radius, rotation speed, move speed,
 * height and power values to ObstacleBase.
 */
using UnityEngine;

public class QuickSand : ObstacleBase
{
    public Transform m_QuickSandPos = null;                             // 회전 포지션
    public float m_Radius = 6.0f;
    public float m_RotateSpeed = 360.0f;
    public float m_MoveSpeed = 5.0f;
    public float m_Height = 3.0f;
    public float m_Power = 20.0f;
}
