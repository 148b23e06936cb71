/*
 * Starts a clip through AudioManager when the object starts and, if isStopWheneSceneOut is set,
 * stops BGM when the object is destroyed.
 */
using UnityEngine;

public class BGAPlayer : MonoBehaviourObject
{
    public AudioClip bgaAudioClip;
    public bool isLoop;
    public bool isStopWheneSceneOut;

    bool m_isApplicationQuit = false;

    public AudioType m_AudioType = AudioType.BGM;

    void Start()
    {
        AudioManager.Instance.PlayAudioClip(bgaAudioClip, isLoop, m_AudioType);
    }

    void OnDestroy()
    {
        if (!m_isApplicationQuit && isStopWheneSceneOut)
        {
            AudioManager.Instance.StopBGM();
        }
    }

    void OnApplicationQuit()
    {
        // Unity calls OnApplicationQuit before OnDestroy when quitting, so this flag keeps
        // OnDestroy from calling AudioManager during shutdown.
        m_isApplicationQuit = true;
    }
}
