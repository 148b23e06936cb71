/*
 * Tornado obstacle whose loop animation is chosen by its move type and whose model spins about the
 * world Y axis every frame once initialized. SetResourceInfo also takes the first transform in the
 * model's list as m_Point. A Stop tornado selects no loop clip here, has m_IsAniControl cleared
 * after initialization and ignores play-time sync.
 */
using UnityEngine;

public class Tornado : ObstacleBase
{
    public enum TornadoMoveTypes
    {
        Stop,                   // 정지
        SideMove,               // 좌우
        FrontandBackMove,       // 앞뒤
    }

    public TornadoMoveTypes m_TornadoMoveType = TornadoMoveTypes.Stop;      // 토네이도 움직임 타입
    public Transform m_Point = null;                                        // 움직일 타겟 트랜스포
    public float m_Height = 2.0f;
    public float m_Radius = 2.0f;
    public float m_RotateSpeed = 360.0f;
    public float m_MoveSpeed = 5.0f;
    public float m_ThrowAngle = 45.0f;

    /// <summary>
    /// Spin in degrees around Y, scaled each frame by TimeHelper.updateDeltaTime.
    /// </summary>
    private Vector3 m_Rotate = new Vector3(0f, 200f, 0f);

    public override void Initialize()
    {
        base.Initialize();

        if (TornadoMoveTypes.Stop == m_TornadoMoveType)
        {
            m_IsAniControl = false;
        }
    }

    protected override bool SetResourceInfo(ObstacleInfo info)
    {
        if (base.SetResourceInfo(info) )
        {
            if (0 < info.m_Trasnforms.Count)
            {
                m_Point = info.m_Trasnforms[0];
            }

            return true;
        }

        return false;
    }

    private void LateUpdate()
    {
        // The model is not spun until Initialize has run.
        if (false == m_isInit)
        {
            return;
        }

        if (null != m_ModelObject)
        {
            m_ModelObject.transform.Rotate(m_Rotate * TimeHelper.updateDeltaTime, Space.World);
        }
    }
    
    public override void InitObstalce()
    {
        if (null != m_Animation)
        {
            // Move types map to the action clip one below their enum value: Stop gives -1 and
            // selects nothing, SideMove clip 0 and FrontandBackMove clip 1. A missing clip leaves
            // m_LoopAnimationState as it was.
            int eventIndex = (int)m_TornadoMoveType - 1;
            if (0 <= eventIndex && eventIndex < m_AnimationClipActions.Count)
            {
                m_LoopAnimationState = m_Animation[m_AnimationClipActions[eventIndex].name];
                if (null != m_LoopAnimationState )
                {
                    if (WrapMode.Loop == m_LoopAnimationState.wrapMode)
                    {
                        if(0 < m_DelayAnimation)
                        {
                            // Same offset rule as the base class: length 3 and delay 1 start the
                            // loop at 2.
                            LoopPlayAnimation(m_LoopAnimationState.length > m_DelayAnimation ? m_LoopAnimationState.length - m_DelayAnimation : m_DelayAnimation);
                        }
                        else if(false == m_Animation.isPlaying )
                        {
                            m_Animation.Play(m_LoopAnimationState.name);
                        } 
                    }
                    else
                    {
                        m_LoopAnimationState.time = 0.0f;
                        m_Animation.Stop(m_LoopAnimationState.name);                    
                        m_LoopAnimationState.clip.SampleAnimation(m_Animation.gameObject, 0);
                    }
                }
            }
        }

        InitAudio();
    }

    public override void SetAnimationPlayTime(float time)
    {
        // Stop tornadoes keep their animation time untouched.
        if (TornadoMoveTypes.Stop == m_TornadoMoveType)
        {
            return;
        }

        base.SetAnimationPlayTime(time);
    }
}
