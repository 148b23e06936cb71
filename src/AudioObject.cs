/*
 * Plays every clip in activateAudioClips as an effect each time the object is enabled, looping
 * when isLoop is set. With isDisableStop set, it asks AudioManager to stop them all when the
 * object is disabled.
 */
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    public AudioClip[] activateAudioClips;
    public bool isLoop = false;
    public bool isDisableStop = false;

    void OnEnable()
    {
        if (activateAudioClips == null)
            return;

        foreach (AudioClip _cp in activateAudioClips)
        {
            AudioManager.Instance.PlayAudioClip(_cp, isLoop, AudioType.Effect);
        }
    }

    void OnDisable()
    {
        if (isDisableStop)
        {
            // Stopping is skipped when no AudioManager instance exists at that moment.
            if (AudioManager.Instance != null)
            {
                foreach (AudioClip _cp in activateAudioClips)
                {
                    AudioManager.Instance.StopAudioClip(_cp, AudioType.None);
                }
            }
        }
    }
}
