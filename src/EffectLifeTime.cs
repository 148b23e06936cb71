/*
 * Keeps a particle effect playing while the game is paused, scales its particle sizes, plays its
 * sounds, and turns it off after an optional lifetime. Awake caches every particle system with its
 * main module and original start size. Update plays the audio once per activation, steps the
 * particles by hand while timeScale is near zero, and checks the real-time deadline. SetActive
 * resets those per-activation flags and can reparent the effect when it is turned off.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectLifeTime : MonoBehaviourObject
{
    public float m_LifeTime = -1f;
    public AudioSource m_3DAudio;
    public AudioClip[] m_AudioClip;

    private bool m_isUntimeScalePlay;
    private float m_CheckTime;
    private bool m_isAudioPlay;
    private List<ParticleSystem> m_listParticleSystems = new List<ParticleSystem>();
    private ParticleSystem.MainModule[] m_ParticleMains;
    /// <summary>
    /// Start sizes as authored, kept so that SetParticleSize always scales from the originals
    /// instead of compounding earlier calls.
    /// </summary>
    private ParticleSystem.MinMaxCurve[] m_OriMinMaxCurve;
    private Transform m_PrevParent;

    void Awake()
    {
        ParticleSystem tempPS = _gameObject.GetComponent<ParticleSystem>();
        if (tempPS != null) {
            m_listParticleSystems.Add(tempPS);
        }

        ParticleSystem[] tempObjs = _gameObject.GetComponentsInChildren<ParticleSystem>();
        if (tempObjs != null && tempObjs.Length > 0) {

            for (int i = 0; i < tempObjs.Length; i++) {
                m_listParticleSystems.Add(tempObjs[i]);
            }
        }

        // m_ParticleMains and m_OriMinMaxCurve share indices with m_listParticleSystems, so
        // SetParticleSize can pair each module with its original size.
        if (m_listParticleSystems.Count > 0)
        {
            m_ParticleMains = new ParticleSystem.MainModule[m_listParticleSystems.Count];
            m_OriMinMaxCurve = new ParticleSystem.MinMaxCurve[m_listParticleSystems.Count];
            for (int i = 0; i < m_listParticleSystems.Count; i++)
            {
                if (m_listParticleSystems[i] == null)
                    continue;

                m_ParticleMains[i] = m_listParticleSystems[i].main;
                m_OriMinMaxCurve[i] = m_ParticleMains[i].startSize;
            }
        }
    }

    void OnDisable()
    {

        if (m_3DAudio!=null && m_3DAudio.isPlaying) {
            m_3DAudio.Stop();
        }
    }

    void Update(){
        if (!m_isAudioPlay) {
            PlayAudio();
        }
        
        // When time is stopped, each listed system is advanced by unscaled time without
        // restarting. Children are stepped individually because they are already in the list.
        if (Time.timeScale < 0.01f)
        {
            if (!m_isUntimeScalePlay)
            {
                UntimeScaleParticlePlay();
            }

            for(int i=0; i<m_listParticleSystems.Count; i++){
                if (m_listParticleSystems[i] != null)
                {
                    m_listParticleSystems[i].Simulate(Time.unscaledDeltaTime, false, false);
                }
            }
        }
        else
        {
            // Once time runs again, the systems are resumed with Play(true) and the flag is
            // cleared.
            if (m_isUntimeScalePlay)
            {
                ParticlePlay();
            }
        }

        // A deadline is set on the first frame after activation and compared with real time, so a
        // pause does not stretch it. The default of -1 disables expiry.
        if (m_LifeTime > 0f)
        {
            if (m_CheckTime <= 0f)
            {
                m_CheckTime = Time.realtimeSinceStartup + m_LifeTime;
            }
            else if (m_CheckTime < Time.realtimeSinceStartup)
            {
                SetActive(false);
            }
        }
    }

    /// <summary>
    /// Zeroing m_CheckTime and the flags lets the next activation take a fresh deadline and replay
    /// its sounds. When turning off with a previous parent set, the effect moves back under it with
    /// a reset local transform.
    /// </summary>
    public override void SetActive(bool state)
    {
        if (!state && m_PrevParent != null) {
            _transform.parent = m_PrevParent;
            _transform.localScale = Vector3.one;
            _transform.localPosition = Vector3.zero;
            _transform.localRotation = Quaternion.identity;
        }

        m_CheckTime = 0f;
        m_isAudioPlay = false;
        m_isUntimeScalePlay = false;
        base.SetActive(state);
    }

    /// <summary>
    /// Sizes below 0.5 are raised to 0.5. Example: an original constant of 2 becomes 6 at size 3
    /// and 1 at size 0.2. Two-constant and two-curve modes scale both bounds, and any other mode
    /// scales the single constant.
    /// </summary>
    public void SetParticleSize(float size)
    {
        if (m_ParticleMains != null) {
            if (size < 0.5f) size = 0.5f;

            for (int i = 0; i < m_ParticleMains.Length; i++) {
                switch (m_ParticleMains[i].startSize.mode)
                {
                    case ParticleSystemCurveMode.TwoConstants:
                    case ParticleSystemCurveMode.TwoCurves:
                        m_ParticleMains[i].startSize = new ParticleSystem.MinMaxCurve(m_OriMinMaxCurve[i].constantMin * size, m_OriMinMaxCurve[i].constantMax * size);
                        break;
                    default:
                        m_ParticleMains[i].startSize = new ParticleSystem.MinMaxCurve(m_OriMinMaxCurve[i].constant * size);
                        break;
                }

            }
        }
    }

    public void SetPrevParent(Transform parent) {
        m_PrevParent = parent;
    }

    void PlayAudio()
    {
        if (m_3DAudio != null)
        {
            m_3DAudio.Play();
        }

        if (m_AudioClip != null)
        {
            for (int i = 0; i < m_AudioClip.Length; i++) {
                AudioManager.Instance.PlayAudioClip(m_AudioClip[i], AudioType.Effect);
            }
        }

        m_isAudioPlay = true;
    }

    void StopAudio()
    {
        if (m_3DAudio != null)
        {
            m_3DAudio.Stop();
        }

        if (m_AudioClip != null)
        {
            for (int i = 0; i < m_AudioClip.Length; i++) {
                AudioManager.Instance.StopAudioClip(m_AudioClip[i], AudioType.None);
            }
        }

        m_isAudioPlay = true;
    }

    void ParticlePlay()
    {
        m_isUntimeScalePlay = false;
        for (int i = 0; i < m_listParticleSystems.Count; i++)
        {
            if (m_listParticleSystems[i] != null)
            {
                m_listParticleSystems[i].Play(true);
            }
        }
    }

    void UntimeScaleParticlePlay(){
        m_isUntimeScalePlay = true;
    }
}
