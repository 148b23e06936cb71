/*
 * Keeps a particle trail animating while time is paused, and fades it out before deactivating.
 * Initialize collects the particle systems on the object and its children, then sorts them into
 * looping and non-looping lists. SetActive switches them on or off. Each frame, Update steps the
 * systems by real time whenever timeScale is below 0.01. Once the trail is inactive and no looping
 * system is still playing, Update turns the object off. Initialize must run before SetActive,
 * which indexes the cached loop modules.
 */
using System.Collections.Generic;
using UnityEngine;

public class GolfBallTrail : MonoBehaviourObject
{
    bool                m_isUntimeScalePlay = false;
    bool                m_isActive = false;
    ParticleSystem.MainModule[]             m_LoopParticleMains;
    List<ParticleSystem>    m_listLoopParticleObj = new List<ParticleSystem>();
    List<ParticleSystem>    m_listParticleObj = new List<ParticleSystem>();
    List<ParticleSystem>    m_listParticleSystems = new List<ParticleSystem>();

    public void     Initialize()
    {
        int     i = 0;
        ParticleSystem      particleSystem = _gameObject.GetComponent<ParticleSystem>();
        if( particleSystem != null )
        {
            m_listParticleSystems.Add( particleSystem );
        }

        // This result includes the object's own system, so the loop below skips it to avoid adding
        // it twice.
        ParticleSystem[]    particleSystems = _gameObject.GetComponentsInChildren<ParticleSystem>();
        if( particleSystems != null && particleSystems.Length > 0)
        {
            for( i = 0; i < particleSystems.Length; ++i )
            {
                if( particleSystems[i] != particleSystem )      m_listParticleSystems.Add( particleSystems[i] );
            }
        }

        for( i = 0; i < m_listParticleSystems.Count; ++i )
        {
            if( m_listParticleSystems[i] == null )         continue;
            if( m_listParticleSystems[i].main.loop )
            {
                m_listLoopParticleObj.Add( m_listParticleSystems[i] );
            }
            else
            {
                m_listParticleObj.Add( m_listParticleSystems[i] );
            }
        }

        if( m_listLoopParticleObj.Count > 0 )
        {
            // MainModule setters write through to their system, so these cached copies let
            // SetActive change loop later. Each entry matches the same index in
            // m_listLoopParticleObj.
            m_LoopParticleMains = new ParticleSystem.MainModule[m_listLoopParticleObj.Count];
            for (i = 0; i < m_listLoopParticleObj.Count; ++i)
            {
                m_LoopParticleMains[i] = m_listLoopParticleObj[i].main;
            }
        }
    }

    void Update()
    {
        float fixedTime = Time.timeScale;

        // A timeScale of 0 (paused) takes this branch and steps every system by one frame of
        // unscaled time. Children are not simulated here because each child is already in the
        // list.
        if (fixedTime < 0.01f)
        {
            if( !m_isUntimeScalePlay )      UntimeScaleParticlePlay();
            for (int i = 0; i < m_listParticleSystems.Count; ++i)
            {
                if (m_listParticleSystems[i] != null)
                {
                    m_listParticleSystems[i].Simulate(Time.unscaledDeltaTime, false, false);
                }
            }
        }
        else if (m_isUntimeScalePlay)
        {
            // Runs once, on the first frame after time resumes, to restart normal playback.
            ParticlePlay();
        }

        if( !m_isActive )
        {
            // With no looping systems this stays true, so the object turns off on the same frame.
            bool    isStopped = true;
            for( int i = 0; i < m_listLoopParticleObj.Count; ++i )
            {
                if( m_listLoopParticleObj[i] != null && m_listLoopParticleObj[i].isPlaying )
                {
                    isStopped = false;
                    break;
                }
            }
            if( isStopped )         _gameObject.SetActive( false );
        }
    }

    public void     SetActive(bool state, bool isForce = false)
    {
        m_isUntimeScalePlay = false;
        m_isActive = state;
        if (isForce)
        {
            for (int i = 0; i < m_listParticleSystems.Count; ++i)
            {
                if( m_listParticleSystems[i] != null )       m_listParticleSystems[i].gameObject.SetActive( state );
            }
        }
        else
        {
            for (int i = 0; i < m_listParticleObj.Count; ++i)
            {
                if( m_listParticleObj[i] != null )       m_listParticleObj[i].gameObject.SetActive( state );
            }
            for (int i = 0; i < m_listLoopParticleObj.Count; ++i)
            {
                if( m_listLoopParticleObj[i] != null )
                {
                    // On deactivation, looping systems only stop looping, so they finish their
                    // current cycle. Update then disables the object once they stop.
                    m_LoopParticleMains[i].loop = state;
                    if( state )     m_listLoopParticleObj[i].gameObject.SetActive( true );
                }
            }
        }
    }

    void ParticlePlay()
    {
        m_isUntimeScalePlay = false;
        for (int i = 0; i < m_listParticleSystems.Count; ++i)
        {
            if (m_listParticleSystems[i] != null)
            {
                m_listParticleSystems[i].Play(true);
            }
        }
    }

    void UntimeScaleParticlePlay()
    {
        // Only sets the flag. The manual stepping happens in Update.
        m_isUntimeScalePlay = true;
    }
}
