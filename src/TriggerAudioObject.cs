/*
 * Plays its clip as an effect sound through AudioManager whenever a collider tagged ball enters
 * its trigger.
 */
using UnityEngine;

public class TriggerAudioObject : MonoBehaviour
{
	public AudioClip m_AudioClip;

    public void OnEnable()
    {
        if (m_AudioClip == null)
        {
            // The component disables itself when no clip is assigned.
            this.enabled = false;
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ball"))
        {
            AudioManager.Instance.PlayAudioClip(m_AudioClip, AudioType.Effect);
        }
    }
}
