/*
 * Describes a chute: GetForce pushes with m_Power opposite the object's forward axis, and
 * AudioPlay plays its clip as an effect.
 */
using UnityEngine;

public class ChuteBase : MonoBehaviourObject
{
    public CommonDefine.ChuteTypes m_ChuteType;
    public AudioClip m_AudioClip;
    public float m_Power = 20f;

    public Vector3 GetForce()
    {
        return -_transform.forward.normalized * m_Power;
    }

    public void AudioPlay()
    {
        AudioManager.Instance.PlayAudioClip(m_AudioClip, AudioType.Effect);
    }
}
