/*
 * Plays one assigned clip as a non-looping effect on demand, after first asking AudioManager to
 * stop that same clip; does nothing when no clip is assigned.
 */
using UnityEngine;

public class AnimationAudioObject : MonoBehaviour
{
    public AudioClip m_PlayAudio;

    public void PlayAudio()
    {
        if (m_PlayAudio != null)
        {
            AudioManager.Instance.StopAudioClip(m_PlayAudio, AudioType.None);
            AudioManager.Instance.PlayAudioClip(m_PlayAudio, false, AudioType.Effect);
        }
    }
}
