/*
 * Shows a timed UFO effect that turns itself off after m_LifeTime seconds of real time, playing an
 * appear sound when enabled. SetTarget stores a GameObject and a visibility flag. AnimationEvent
 * applies that flag to the object, and PlayAudio picks the matching clip.
 */
using UnityEngine;

public class UFOEffect : MonoBehaviourObject
{
    public float m_LifeTime;
    public AudioClip m_AppearAudioClip;
    public AudioClip[] m_AudioClip;

    private GameObject m_EventTarget;
    private bool m_isEventVisible;
    private float m_CheckTime;

    void OnEnable()
    {
        m_CheckTime = Time.realtimeSinceStartup + m_LifeTime;
        AudioManager.Instance.PlayAudioClip(m_AppearAudioClip, AudioType.Effect);
    }
    void OnDisable()
    {
        // Zeroing the deadline keeps Update from expiring the object until OnEnable sets a new
        // one.
        m_CheckTime = 0f;
    }

    void Update()
    {
        if (m_CheckTime > 0f && m_CheckTime < Time.realtimeSinceStartup)
        {
            SetActive(false);
        }
    }

    public void SetTarget(GameObject go, bool isVisible)
    {
        m_EventTarget = go;
        m_isEventVisible = isVisible;
    }

    void PlayAudio()
    {
        // Needs at least two clips: index 1 plays when the target is shown, and index 0 when it is
        // hidden.
        if (m_AudioClip != null && m_AudioClip.Length >= 2) {
            if (m_isEventVisible)
            {
                AudioManager.Instance.PlayAudioClip(m_AudioClip[1], AudioType.Effect);
            }
            else
            {
                AudioManager.Instance.PlayAudioClip(m_AudioClip[0], AudioType.Effect);
            }
        }
    }

    void StopAudio()
    {
        if (m_AudioClip != null)
        {
            for (int i = 0; i < m_AudioClip.Length; i++)
            {
                AudioManager.Instance.StopAudioClip(m_AudioClip[i], AudioType.None);
            }
        }
    }

    void AnimationEvent()
    {
        if (m_EventTarget != null)
        {
            m_EventTarget.SetActive(m_isEventVisible);
        }
    }
}
