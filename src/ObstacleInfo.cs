using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holder placed on a loaded obstacle model prefab; ObstacleBase.SetResourceInfo copies its
/// references and uses only the first entry of m_ModelObject.
/// </summary>
public class ObstacleInfo : MonoBehaviour
{
    public Animation m_Animation = null;                // 애니메이션 컴포넌트
    public AnimationClip m_AnimationClipLoop = null;    // 루프 애니메이션 클립
    public AudioClip m_BgmAudio = null;                 // 오브젝트 사운드
    public AudioSource m_BgmAudioSource = null;         // 3D 사운드
    public AnimationEventListener m_AnimationEventListener = null;

    public List<GameObject> m_ModelObject = new List<GameObject>();     // 모델 오브젝트
    public List<AnimationClip> m_AnimationClipActions = new List<AnimationClip>();
    public List<AudioClip> m_CollisonAudio = new List<AudioClip>();     // 충돌 사운드

    /// <summary>
    /// Tornado takes element 0 as its move target; other entries are not read by the shown code.
    /// </summary>
    public List<Transform> m_Trasnforms = new List<Transform>();        // 중요부분 트랜스톰 리스트(동작시 필요)
    public List<Texture> m_Textures = new List<Texture>();              // 텍스쳐 리스트
}
