/*
 * Pools AudioSource components on one GameObject into three groups (music, effects and voice) and
 * plays each clip through the first idle source of its group. The static Instance finds or creates
 * the manager and makes sure Awake has built the pools before any call. Each play records the
 * caller's volume per source, so the on/off switches can rescale sources by a master factor of 0
 * or 1. Lookups by clip, stopping, pausing and volume queries walk the pools, and coroutines drive
 * a music pitch wobble and fade-outs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance = null;	
    /// <summary>
    /// Returns the scene's AudioManager, or creates one. After creating it, Awake is called
    /// directly so the pools exist on return, and the m_isAwake guard keeps the engine's own later
    /// Awake call from adding a second set of sources.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                if (m_instance == null)
                {
                    m_instance = Utility.EditmodeCreateGameObject<AudioManager>("AudioManager");
                    m_instance.Awake();
                }
            }
            return m_instance;
        }
    }
	
    /// <summary>
    /// Clip that PlayBuySound sends to the effect pool.
    /// </summary>
    public AudioClip		m_BuyAudioClip;
	
    /// <summary>
    /// Pool sizes: at most 2 music, 20 effect and 10 voice clips can sound at once. A play request
    /// beyond that finds no idle source and is dropped.
    /// </summary>
    const int            	sameTimePlayBGMCount = 2;
    const int            	sameTimePlayEffectCount = 20;
    const int            	sameTimePlayVoiceCount = 10;
    bool 					m_isAwake = false;
    /// <summary>
    /// Handle of the running pitch-flow coroutine. A non-null value means the wobble is active,
    /// which StartBGMPitchFlow checks so it does not start a second one.
    /// </summary>
    IEnumerator				m_PitchFlowCoroutine;
    List<AudioSourceClip> m_vBGMAudioSource = new List<AudioSourceClip>();
    List<AudioSourceClip> m_vEffectAudioSources = new List<AudioSourceClip>();
    List<AudioSourceClip> m_vVoiceAudioSources = new List<AudioSourceClip>();
    /// <summary>
    /// Per-source volume last requested through PlayAudioClip, before the master factor is applied.
    /// The OnOff methods multiply these values by 0 or 1, and only sources that have played at
    /// least once appear in these maps.
    /// </summary>
    Dictionary<AudioSource, float> m_dictBGMAudioSourceVolume = new Dictionary<AudioSource, float>();
    Dictionary<AudioSource, float> m_dictEffectAudioSourceVolume = new Dictionary<AudioSource, float>();
    Dictionary<AudioSource, float> m_dictVoiceAudioSourceVolume = new Dictionary<AudioSource, float>();

    /// <summary>
    /// Master factors, set only to 1 or 0 by the OnOff methods and applied to each new play.
    /// </summary>
    float m_BGMVolume = 1.0f;
    float m_effectVolume = 1.0f;
    float m_VoiceVolume = 1.0f;

    /// <summary>
    /// Builds all 32 AudioSource components on this GameObject once. m_isAwake keeps a repeated
    /// call, such as the one from Instance, from adding more.
    /// </summary>
    void Awake()
    {
        if (!m_isAwake)
        {
            m_instance = this;
            for (int ii = 0; ii < sameTimePlayBGMCount; ++ii)
            {
                AudioSourceClip v = new AudioSourceClip(gameObject.AddComponent<AudioSource>(), null);
                m_vBGMAudioSource.Add(v);
            }

            for (int ii = 0; ii < sameTimePlayEffectCount; ++ii)
            {
                AudioSourceClip v = new AudioSourceClip(gameObject.AddComponent<AudioSource>(), null);
                m_vEffectAudioSources.Add(v);
            }

            for (int ii = 0; ii < sameTimePlayVoiceCount; ++ii)
            {
                AudioSourceClip v = new AudioSourceClip(gameObject.AddComponent<AudioSource>(), null);
                m_vVoiceAudioSources.Add(v);
            }

            m_isAwake = true;
        }
    }

    /// <summary>
    /// Returns the first effect source that is not playing, skipping null entries, or null when all
    /// 20 are busy. The two methods below do the same for voice and music.
    /// </summary>
    AudioSourceClip GetEmptyEffectAudioSource()
    {
        for (int ii = 0; ii < m_vEffectAudioSources.Count; ++ii)
        {
            if (m_vEffectAudioSources[ii] == null)
                continue;

            if (!m_vEffectAudioSources[ii].src.isPlaying)
            {
                return m_vEffectAudioSources[ii];
            }
        }
        return null;
    }
    AudioSourceClip GetEmptyVoiceAudioSource()
    {
        for (int ii = 0; ii < m_vVoiceAudioSources.Count; ++ii)
        {
            if (m_vVoiceAudioSources[ii] == null)
                continue;

            if (!m_vVoiceAudioSources[ii].src.isPlaying)
            {
                return m_vVoiceAudioSources[ii];
            }
        }
        return null;
    }
  
    AudioSourceClip GetEmptyBGMAudioSource()
    {
        for (int ii = 0; ii < m_vBGMAudioSource.Count; ++ii)
        {
            if (m_vBGMAudioSource[ii] == null)
                continue;

            if (!m_vBGMAudioSource[ii].src.isPlaying)
            {
                return m_vBGMAudioSource[ii];
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the wrapper whose last assigned clip equals clip, searching music, then effects, then
    /// voices when the type is None, or a single pool otherwise; the first match wins. The stored
    /// clip stays after playback ends, so the result may be idle, and a null clip matches any
    /// wrapper that has never played.
    /// </summary>
    AudioSourceClip FindAudioSource(AudioClip clip, AudioType type = AudioType.None)
    {
        int count = 0;
        switch (type)
        {
            case AudioType.None:
                {
                    count = m_vBGMAudioSource.Count;

                    for (int ii = 0; ii < count; ++ii)
                    {
                        if (m_vBGMAudioSource[ii].clip == clip)
                        {
                            return m_vBGMAudioSource[ii];
                        }
                    }
                    count = m_vEffectAudioSources.Count;
                    for (int ii = 0; ii < count; ++ii)
                    {
                        if (m_vEffectAudioSources[ii].clip == clip)
                        {
                            return m_vEffectAudioSources[ii];
                        }
                    }
                    count = m_vVoiceAudioSources.Count;
                    for (int ii = 0; ii < count; ++ii)
                    {
                        if (m_vVoiceAudioSources[ii].clip == clip)
                        {
                            return m_vVoiceAudioSources[ii];
                        }
                    }
                }
                break;

            case AudioType.BGM:
                {
                    count = m_vBGMAudioSource.Count;
                    for (int ii = 0; ii < count; ++ii)
                    {
                        if (m_vBGMAudioSource[ii].clip == clip)
                        {
                            return m_vBGMAudioSource[ii];
                        }
                    }
                }
                break;

            case AudioType.Effect:
                {
                    count = m_vEffectAudioSources.Count;
                    for (int ii = 0; ii < count; ++ii)
                    {
                        if (m_vEffectAudioSources[ii].clip == clip)
                        {
                            return m_vEffectAudioSources[ii];
                        }
                    }
                }
                break;

            case AudioType.Voice:
                {
                    count = m_vVoiceAudioSources.Count;
                    for (int ii = 0; ii < count; ++ii)
                    {
                        if (m_vVoiceAudioSources[ii].clip == clip)
                        {
                            return m_vVoiceAudioSources[ii];
                        }
                    }
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Public form of the all-pool lookup that hands back only the AudioSource, or null when no
    /// wrapper holds the clip.
    /// </summary>
    public void FindAudioSource(AudioClip clip, out AudioSource outSrc)
    {
        AudioSourceClip c = FindAudioSource(clip, AudioType.None);
        if (c == null)
        {
            outSrc = null;
            return;
        }
        else
        {
            outSrc = c.src;
        }
    }

    /// <summary>
    /// Sets each music source to its recorded volume times 1 or 0. For example, a track played at
    /// 0.6 drops to 0 when turned off and returns to 0.6 when turned on. The new factor also
    /// applies to later plays.
    /// </summary>
    public void BGMOnOff(bool isOn)
    {
        float volume = isOn ? 1.0f : 0;
        foreach (KeyValuePair<AudioSource, float> pair in m_dictBGMAudioSourceVolume)
        {
            pair.Key.volume = volume * pair.Value;
        }
        m_BGMVolume = volume;
    }

	public void StartBGMPitchFlow ()
	{
		// A flow that is already running is left alone, so repeated calls do not stack coroutines.
		if (m_PitchFlowCoroutine != null) {
			return;
		}
		m_PitchFlowCoroutine = PitchFlowCoroutine ();
		StartCoroutine (m_PitchFlowCoroutine);
	}

	/// <summary>
	/// Stops the wobble and puts every music source back at pitch 1.
	/// </summary>
	public void StopBGMPitchFlow ()
	{
		if (m_PitchFlowCoroutine != null) {
			StopCoroutine (m_PitchFlowCoroutine);
		}
		m_PitchFlowCoroutine = null;
		BGMPitch (1.0f);
	}

	/// <summary>
	/// Each frame, moves every music pitch toward a target with Mathf.Lerp, using
	/// TimeHelper.CheckDeltaTime as the fraction; from 1.0 toward 1.2 with a fraction of 0.05 it
	/// becomes 1.01. Lerp only approaches its target, so the 0.01 gap is what lets the pitch pass
	/// 1.19 and snap to 1.2, which flips the target to 0.8; the same happens at 0.81 on the way
	/// down. All music sources share one target inside the loop.
	/// </summary>
	IEnumerator PitchFlowCoroutine ()
	{
		float destPitch = 1.2f;
		float destHighPitch = 1.2f;
		float destLowPitch = 0.8f;
		float destGap = 0.01f;
		while (true) {
			for (int i = 0; i < m_vBGMAudioSource.Count; ++i) {
				if (m_vBGMAudioSource [i].src != null) {
					m_vBGMAudioSource [i].src.pitch = Mathf.Lerp (m_vBGMAudioSource [i].src.pitch, destPitch, TimeHelper.CheckDeltaTime);
					if (m_vBGMAudioSource [i].src.pitch >= destHighPitch - destGap) {
						m_vBGMAudioSource [i].src.pitch = destHighPitch;
						destPitch = destLowPitch;
					} else if (m_vBGMAudioSource [i].src.pitch <= destLowPitch + destGap) {
						m_vBGMAudioSource [i].src.pitch = destLowPitch;
						destPitch = destHighPitch;
					}
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Sets the pitch directly; if the flow coroutine is running, it moves the pitch again on the
	/// next frame.
	/// </summary>
	public void BGMPitch (float pitch)
	{
		for (int i = 0; i < m_vBGMAudioSource.Count; ++i) {
			if (m_vBGMAudioSource [i].src != null) {
				m_vBGMAudioSource [i].src.pitch = pitch;
			}
		}
	}

	/// <summary>
	/// Writes the volume straight to every music source, bypassing the recorded volumes and the
	/// master factor, so a later BGMOnOff restores the recorded values.
	/// </summary>
	public void BGMVolume (float volume)
	{
		for (int i = 0; i < m_vBGMAudioSource.Count; ++i) {
			if (m_vBGMAudioSource [i].src != null) {
				m_vBGMAudioSource [i].src.volume = volume;
			}
		}
	}

    public void EffectOnOff(bool isOn)
    {
        float volume = isOn ? 1.0f : 0;
        foreach (KeyValuePair<AudioSource, float> pair in m_dictEffectAudioSourceVolume)
        {
            pair.Key.volume = volume * pair.Value;
        }
        m_effectVolume = volume;
    }
    public void VoiceOnOff(bool isOn)
    {
        float volume = isOn ? 1.0f : 0;
        foreach (KeyValuePair<AudioSource, float> pair in m_dictVoiceAudioSourceVolume)
        {
            pair.Key.volume = volume * pair.Value;
        }
        m_VoiceVolume = volume;
    }

    /// <summary>
    /// The fade runs as a coroutine on this manager, so StopAllAudioClip cancels it.
    /// </summary>
    public void StopFadeAudioSource(AudioSource source)
    {
        StartCoroutine(AudioSourceFadeOutCoroutine(source));
    }
    IEnumerator AudioSourceFadeOutCoroutine(AudioSource source)
    {
        while (true)
        {
            if (source == null || !source.isPlaying)
                break;

            // Lowers the volume by twice the frame time, so a source at volume 1 reaches 0 after
            // about half a second. A source that is stopped or destroyed elsewhere ends the loop
            // early.
            source.volume -= TimeHelper.updateDeltaTime * 2.0f;
            if (source.volume <= 0.0f)
            {
                source.Stop();
                break;
            }
            else
                yield return null;
        }
    }

    /// <summary>
    /// Stopping the pitch flow first also resets pitch to 1 before every music source is stopped.
    /// </summary>
    public void StopBGM()
    {
		StopBGMPitchFlow ();
        for (int ii = 0; ii < m_vBGMAudioSource.Count; ++ii)
        {
            if (m_vBGMAudioSource[ii] == null)
                continue;

            m_vBGMAudioSource[ii].src.Stop();
        }
    }
    public void StopFadeBGM()
    {
        StartCoroutine(BGMFadeOut());
    }
    /// <summary>
    /// Every 0.2 seconds, lowers each music source by 0.05 while counting its own steps down from
    /// 1.0. It runs about 20 steps (roughly 4 seconds) and then calls StopBGM, whatever the
    /// sources' actual volumes are.
    /// </summary>
    IEnumerator BGMFadeOut()
    {
        float _volume = 1.0f;
        while (true)
        {
            yield return new WaitForSeconds(0.2f);

            for (int ii = 0; ii < m_vBGMAudioSource.Count; ++ii)
            {
                if (m_vBGMAudioSource[ii] == null)
                    continue;

                m_vBGMAudioSource[ii].src.volume -= 0.05f;
            }

            _volume -= 0.05f;
            if (_volume <= 0)
            {
                StopBGM();
                break;
            }
        }
    }
    /// <summary>
    /// Pauses only the music sources whose current clip is this one.
    /// </summary>
    public void PauseBGM(AudioClip clip)
    {
        for (int ii = 0; ii < m_vBGMAudioSource.Count; ++ii)
        {
            if (m_vBGMAudioSource[ii] == null)
                continue;

            if (m_vBGMAudioSource[ii].src.clip == clip)
                m_vBGMAudioSource[ii].src.Pause();
        }
    }
    public void PauseBGM()
    {
        for (int ii = 0; ii < m_vBGMAudioSource.Count; ++ii)
        {
            if (m_vBGMAudioSource[ii] == null)
                continue;

            m_vBGMAudioSource[ii].src.Pause();
        }
    }

    public void ResumeBGM(AudioClip clip)
    {
        for (int ii = 0; ii < m_vBGMAudioSource.Count; ++ii)
        {
            if (m_vBGMAudioSource[ii] == null)
                continue;

            if (m_vBGMAudioSource[ii].src.clip == clip)
                m_vBGMAudioSource[ii].src.Play();
        }
    }
    /// <summary>
    /// Calls Play on every music source without checking whether it was paused.
    /// </summary>
    public void ResumeBGM()
    {
        for (int ii = 0; ii < m_vBGMAudioSource.Count; ++ii)
        {
            if (m_vBGMAudioSource[ii] == null)
                continue;

            m_vBGMAudioSource[ii].src.Play();
        }
    }

    public void PlayBuySound()
    {
        PlayAudioClip(m_BuyAudioClip, AudioType.Effect);
    }
	
    /// <summary>
    /// Music plays at volume 1 and pitch 1, still scaled by the music master factor.
    /// </summary>
    public void PlayBGMClip(AudioClip clip, bool isLoop)
    {
        PlayAudioClip(clip, isLoop, AudioType.BGM, 1.0f, 1.0f);
    }
    public void PlayAudioClip(AudioClip clip, float volume, AudioType eAudioType)
    {
        PlayAudioClip(clip, false, eAudioType, volume, 1.0f);
    }
    public void PlayAudioClip(AudioClip clip, AudioType eAudioType)
    {
        PlayAudioClip(clip, false, eAudioType, 1.0f, 1.0f);
    }
    public void PlayAudioClip(AudioClip clip, bool isLoop, AudioType eAudioType)
    {
        PlayAudioClip(clip, isLoop, eAudioType, 1.0f, 1.0f);
    }
    public void PlayAudioClip(AudioClip clip, bool isLoop, AudioType eAudioType, float volume)
    {
        PlayAudioClip(clip, isLoop, eAudioType, volume, 1.0f);
    }
    /// <summary>
    /// Every play overload ends here. A null clip, a muted effect or voice setting, or a full pool
    /// returns null without playing. Otherwise the first idle source of the group gets the clip,
    /// loop flag, pitch and volume times the group's master factor, and that source is returned so
    /// the caller can adjust it later.
    /// </summary>
    public AudioSource PlayAudioClip(AudioClip clip, bool isLoop, AudioType eAudioType, float volume, float pitch)
    {
        if (clip == null)
            return null;

        AudioSourceClip targetSrc;
        if (eAudioType == AudioType.Effect)
        {
            // Effect and voice both check the SoundSfx setting, while music plays regardless of
            // it.
            if (!CommonDefine.IsAudioPlayable(CommonDefine.ePlayerPrefType.SoundSfx))
                return null;

            targetSrc = GetEmptyEffectAudioSource();
        }
        else if (eAudioType == AudioType.Voice)
        {
            if (!CommonDefine.IsAudioPlayable(CommonDefine.ePlayerPrefType.SoundSfx))
                return null;

            targetSrc = GetEmptyVoiceAudioSource();
        }
        else
        {
            targetSrc = GetEmptyBGMAudioSource();
        }
        if (targetSrc == null)
            return null;

        float currVolume;
        Dictionary<AudioSource, float> dict;
        if (eAudioType == AudioType.Effect)
        {
            currVolume = m_effectVolume;
            dict = m_dictEffectAudioSourceVolume;
        }
        else if(eAudioType == AudioType.Voice)
        {
            currVolume = m_VoiceVolume;
            dict = m_dictVoiceAudioSourceVolume;
        }
        else
        {
            currVolume = m_BGMVolume;
            dict = m_dictBGMAudioSourceVolume;
        }
        // Stores the requested volume, not the scaled one, so turning a group back on restores it.
        // For example, volume 0.5 with effects off plays at 0 but is recorded as 0.5.
        if(dict.ContainsKey(targetSrc.src))
        {
            dict[targetSrc.src] = volume;
        }
        else
        {
            dict.Add(targetSrc.src, volume);
        }
        // Wrapper and source get the same clip, which keeps FindAudioSource lookups in step with
        // what the source is playing.
        targetSrc.clip = targetSrc.src.clip = clip;
        targetSrc.src.loop = isLoop;
        targetSrc.src.volume = volume * currVolume;
		targetSrc.src.pitch = pitch;
		targetSrc.src.Play();
        return targetSrc.src;
    }

    /// <summary>
    /// Stops every playing source of one group. None matches no case here, so nothing stops;
    /// StopAllAudioClip covers all groups.
    /// </summary>
    public void StopAudioClip(AudioType type = AudioType.None)
    {
        int count = 0;
        switch (type)
        {
            case AudioType.BGM:
                {
                    count = m_vBGMAudioSource.Count;
                    for (int ii = 0; ii < count; ++ii)
                    {
                        if (m_vBGMAudioSource[ii] == null || m_vBGMAudioSource[ii].src == null || !m_vBGMAudioSource[ii].src.isPlaying)
                            continue;

                        m_vBGMAudioSource[ii].src.Stop();
                    }
                }
                break;

            case AudioType.Effect:
                {
                    count = m_vEffectAudioSources.Count;
                    for (int ii = 0; ii < count; ++ii)
                    {
                        if (m_vEffectAudioSources[ii] == null || m_vEffectAudioSources[ii].src == null || !m_vEffectAudioSources[ii].src.isPlaying)
                            continue;

                        m_vEffectAudioSources[ii].src.Stop();
                    }
                }
                break;
            case AudioType.Voice:
                {
                    count = m_vVoiceAudioSources.Count;
                    for (int ii = 0; ii < count; ++ii)
                    {
                        if (m_vVoiceAudioSources[ii] == null || m_vVoiceAudioSources[ii].src == null || !m_vVoiceAudioSources[ii].src.isPlaying)
                            continue;

                        m_vVoiceAudioSources[ii].src.Stop();
                    }
                }
                break;
        }
    }
    public void StopAllAudioClip()
    {
        // Ending all coroutines also ends the pitch flow and any fades. Clearing the handle lets
        // StartBGMPitchFlow start again, while the pitch stays wherever the flow left it.
        StopAllCoroutines();
        m_PitchFlowCoroutine = null;

        int count = m_vBGMAudioSource.Count;
        for (int ii = 0; ii < count; ++ii)
        {
            if (m_vBGMAudioSource[ii] == null || m_vBGMAudioSource[ii].src == null || !m_vBGMAudioSource[ii].src.isPlaying)
                continue;

            m_vBGMAudioSource[ii].src.Stop();
        }
        count = m_vEffectAudioSources.Count;
        for (int ii = 0; ii < count; ++ii)
        {
            if (m_vEffectAudioSources[ii] == null || m_vEffectAudioSources[ii].src == null || !m_vEffectAudioSources[ii].src.isPlaying)
                continue;

            m_vEffectAudioSources[ii].src.Stop();
        }
        count = m_vVoiceAudioSources.Count;
        for (int ii = 0; ii < count; ++ii)
        {
            if (m_vVoiceAudioSources[ii] == null || m_vVoiceAudioSources[ii].src == null || !m_vVoiceAudioSources[ii].src.isPlaying)
                continue;

            m_vVoiceAudioSources[ii].src.Stop();
        }
    }

    /// <summary>
    /// Stops the first source whose last assigned clip matches, if it is playing. With None, all
    /// pools are searched.
    /// </summary>
    public void StopAudioClip(AudioClip clip, AudioType type = AudioType.None)
    {
        AudioSourceClip c = FindAudioSource(clip, type);
        if (c != null && c.src.isPlaying)
        {
            c.src.Stop();
        }
    }
    /// <summary>
    /// True only when the first matching source is playing now; a later source holding the same
    /// clip is not checked.
    /// </summary>
    public bool IsPlaying(AudioClip clip, AudioType type = AudioType.None)
    {
        AudioSourceClip c = FindAudioSource(clip, type);
        if (c == null || !c.src.isPlaying)
            return false;

        return true;
    }
    /// <summary>
    /// Returns the source's current volume, which includes the master factor, or 0 when no source
    /// holds the clip.
    /// </summary>
    public float GetVolume(AudioClip clip)
    {
        AudioSourceClip c = FindAudioSource(clip, AudioType.None);
        if (c == null)
            return 0;

        return c.src.volume;
    }
    /// <summary>
    /// Changes a playing source's volume directly without updating the recorded volume, so a later
    /// OnOff call restores the value from the last play.
    /// </summary>
    public void SetVolume(AudioClip clip, float volume)
    {
        AudioSourceClip c = FindAudioSource(clip, AudioType.None);
        if (c != null && c.src.isPlaying)
        {
            c.src.volume = volume;
        }
    }

    /// <summary>
    /// Stops every source in all three pools, leaving coroutines, recorded volumes and master
    /// factors unchanged.
    /// </summary>
    public void Initialize()
    {
    	int vBGMAudioSourceCount = 0, vEffectAudioSourcesCount = 0, vVoiceAudioSourcesCount = 0;
        vBGMAudioSourceCount = m_vBGMAudioSource.Count;
        for (int ii = 0; ii < m_vBGMAudioSource.Count; ++ii)
        {
            if (m_vBGMAudioSource[ii] != null && m_vBGMAudioSource[ii].src != null)
            {
                m_vBGMAudioSource[ii].src.Stop();
            }
        }
        vEffectAudioSourcesCount = m_vEffectAudioSources.Count;
        for (int ii = 0; ii < m_vEffectAudioSources.Count; ++ii)
        {
            if (m_vEffectAudioSources[ii] != null && m_vEffectAudioSources[ii].src != null)
            {
                m_vEffectAudioSources[ii].src.Stop();
            }
        }
        vVoiceAudioSourcesCount = m_vVoiceAudioSources.Count;
        for (int ii = 0; ii < m_vVoiceAudioSources.Count; ++ii)
        {
            if (m_vVoiceAudioSources[ii] != null && m_vVoiceAudioSources[ii].src != null)
            {
                m_vVoiceAudioSources[ii].src.Stop();
            }
        }
    }

    /// <summary>
    /// Reports whether a group's master factor is above zero; None and any other value give false.
    /// </summary>
    public bool IsOnAudioType(AudioType type)
    {
        switch(type)
        {
            case AudioType.Effect:
                return m_effectVolume > 0 ? true : false;
            case AudioType.Voice:
                return m_VoiceVolume > 0 ? true : false;
            case AudioType.BGM:
                return m_BGMVolume > 0 ? true : false;
            default:
                break;      
        }
        return false;
    }
    /// <summary>
    /// Pairs a pooled AudioSource with the clip last assigned to it through PlayAudioClip. The clip
    /// stays set after playback ends, and it is what FindAudioSource compares.
    /// </summary>
    class AudioSourceClip
    {
        public AudioSourceClip(AudioSource _src, AudioClip _clip)
        {
            src = _src;
            clip = _clip;
        }
        public AudioSource src;
        public AudioClip clip;
    }
}
