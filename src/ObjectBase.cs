/*
 * Base component for placed objects that forwards Unity's Awake and Start to overridable OnAwake
 * and OnStart hooks. It also classifies objects as fixed or moving by their move type and reports
 * visibility from the active flag. SetShadow casts a ray down to size and place a fixed shadow,
 * and ShadowScale then reads the result. A failed cast switches the object to no shadow, so later
 * calls return early and ShadowScale falls back to the original scale.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectBase : MonoBehaviourObject
{
    public int m_GroupID;
    public int m_ID;

    public Transform m_ChaseTarget                  = null;
    public float m_ShadowHeight;
    public CommonDefine.ObjectTypes m_MoveType      = CommonDefine.ObjectTypes.None;
    public CommonDefine.ShadowTypes m_ShadowType    = CommonDefine.ShadowTypes.Fix;
    public SimpleShadowObject m_ShadowObj           = null;
    public Vector3 m_ShadowOffset                   = new Vector3( -0.04f, 0.1f, 0.02f );
    public Vector3 m_OriShadowScale                 = Vector3.one;
    /// <summary>
    /// Written only by SetShadow; read through ShadowScale while the shadow type is still Fix.
    /// </summary>
    private Vector3 m_ShadowScale                   = Vector3.one;

    public Vector3 ShadowScale
    {
        get { return ( m_ShadowType == CommonDefine.ShadowTypes.Fix ) ? m_ShadowScale : m_OriShadowScale; }
    }

    public bool m_isNotMoveHeight    = false;
    public bool m_isNotRotateGround  = false;

    void Awake()
    {
        OnAwake();
    }

    void Start()
    {
        OnStart();
    }

    //---------------------------------------------------------------------------------------------------
    // 움직이지 안는 오브젝트인지 체크하는 함수
    public bool IsNotMove()
    {
        // Five move types, None, Obstacle, ItemBox, Wall and NotMoveWealte, count as not moving;
        // every other type counts as moving.
        switch ( m_MoveType )
        {
            case CommonDefine.ObjectTypes.None:
            case CommonDefine.ObjectTypes.Obstacle:
            case CommonDefine.ObjectTypes.ItemBox:
            case CommonDefine.ObjectTypes.Wall:
            case CommonDefine.ObjectTypes.NotMoveWealte:
                return true;
            default:
                return false;
        }
    }

    //---------------------------------------------------------------------------------------------------
    // 이 오브젝트가 화면상에 표시중인지 체크하는 함수
    // ArcPosMove ReplayBall ReplayOtherBall 이 보이는지 체크등의 용도로 사용된다.
    public virtual bool IsVisible()
    {
        return _activeSelf;
    }

    //---------------------------------------------------------------------------------------------------
    // 그림자를 처리해본다.
    public void SetShadow()
    {
        if ( m_ShadowType != CommonDefine.ShadowTypes.Fix )
            return;

        RaycastHit hitInfo;
        // The ray starts 0.1 above the object so it can still hit a surface at the object's own
        // height.
        Vector3 start = _position;
        start.y += 0.1f;

        bool bResult = Physics.Raycast( start, -Vector3.up, out hitInfo, 10.0f );
		// A hit on a collider tagged "bottom" counts as no hit and falls into the branch that
		// turns the shadow off.
		if ( bResult && hitInfo.collider != null && hitInfo.collider.CompareTag("bottom") == false )
		{
            // Scale shrinks with distance over the 10 unit ray. A hit 3 units down gives 0.7 times
            // the original scale; a hit 9 units down gives 0.1, which is raised to the 0.2 floor.
            float add = ( 10.0f - hitInfo.distance ) / 10.0f;
            if ( add > 0.2f )
            {
                m_ShadowScale = add * m_OriShadowScale;
            }
            else
            {
                m_ShadowScale = 0.2f * m_OriShadowScale;
            }

            m_ShadowHeight = hitInfo.point.y;
        }
		else
        {
            // Once set to None, later SetShadow calls return at the first check, and ShadowScale
            // returns the original scale.
            m_ShadowType = CommonDefine.ShadowTypes.None;
        }
    }

    #region Child Functions
    //---------------------------------------------------------------------------------------------------
    // C#에서 Start()는 이 함수를 호출한다. 대신 이 함수를 사용해도 된다.
    protected virtual void OnStart()
    {
    }

    //---------------------------------------------------------------------------------------------------
    // C#에서 Awake()는 이 함수를 호출한다. 대신 이 함수를 사용해도 된다.
    protected virtual void OnAwake()
    {
    }
    #endregion Child Functions
}
