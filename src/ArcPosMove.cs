using UnityEngine;


public class ArcPosMove : ObstacleBase
{
    public Transform            m_TargetPos             = null;                             //이동할 위치 저장용

    protected override bool SetResourceInfo( ObstacleInfo info )
    {
        // Assigns a target only when the base class accepts the info. The first transform is the
        // move target, and it stays null when none is given.
        if ( base.SetResourceInfo( info ) )
        {
            // Resource 가 내용이 있을때만 특정 변수에 정보를 Assign 한다.
            if ( info.m_Trasnforms.Count > 0 )
            {
                m_TargetPos = info.m_Trasnforms[0];
            }
            return true;
        }
        return false;
    }
}
