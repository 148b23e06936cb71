/*
 * Plays this object's clips through AudioManager once per enable, after playDelayTime seconds,
 * playing either all of them or one picked at random. It can also stop them on disable.
 */
using UnityEngine;

public class PanelActiveAudio : MonoBehaviour {

    public AudioType eAudioType;
    public AudioClip[] activeAudioClips;
    public float playDelayTime;
    public bool isRandom;
    public bool isDisableStop;
    bool m_isPlay;
    float m_fAudioPlayTime;

    void OnEnable()
    {
        m_isPlay = true;
        // Each enable arms a single play, which Update fires on the first frame at or after this
        // time.
        m_fAudioPlayTime = TimeHelper.time + playDelayTime;
    }
    void OnDisable()
    {
        if (isDisableStop)
        {
            foreach (AudioClip it in activeAudioClips)
            {
                // With the default type None, the stop searches all three pools for the clip.
                AudioManager.Instance.StopAudioClip(it);
            }
        }
    }
    void Update()
    {
        if (m_isPlay && TimeHelper.time >= m_fAudioPlayTime)
        {
            PlayAudio();
            m_isPlay = false;
        }
	}

    void PlayAudio()
    {
        if (!isRandom)
        {
            if (activeAudioClips != null)
            {
                foreach (AudioClip it in activeAudioClips)
                {
                    AudioManager.Instance.PlayAudioClip(it, eAudioType);
                }
            }
        }
        else
        {
            if (activeAudioClips != null)
            {
                // Random mode picks one index from 0 to Length - 1 and plays only that clip.
                int idx = NGUITools.RandomRange(0, activeAudioClips.Length - 1);
                AudioManager.Instance.PlayAudioClip(activeAudioClips[idx], eAudioType);
            }
        }
    }
}
