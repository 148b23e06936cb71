/*
 * Runs the game's phase flow as a scene singleton. At startup it finds one component of each phase
 * type in the scene, registers it under its CommonDefine.Phase value, initializes and hides every
 * registered phase, then enters Initialize. ChangePhase leaves and hides the current phase, closes
 * all popups, shows and enters the next one, then applies that phase's background music and back
 * panel from the phaseInfo table. The remaining methods query the current phase or act on the last
 * recorded BGM clip.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PhaseManager : MonoBehaviour
{
    private static PhaseManager s_instance = null;
    /// <summary>
    /// If no instance is set yet, the getter finds or creates one and runs the startup itself,
    /// setting m_isStart so that Start returns early instead of repeating InitPhase and StartGame.
    /// </summary>
    public static PhaseManager Instance
    {
        get
        {
            if ( s_instance == null )
            {
                s_instance = FindObjectOfType( typeof( PhaseManager ) ) as PhaseManager;

                if ( null == s_instance )
                {
                    s_instance = Utility.EditmodeCreateGameObject<PhaseManager>( "PhaseManager" );
                }

                s_instance.m_isStart = true;
                s_instance.InitPhase();
                s_instance.StartGame();
            }

            return s_instance;
        }
    }

    /// <summary>
    /// One Inspector row per phase; PlayPhaseInfo and the clip overload of ChangePhase use only the
    /// first non-null row whose phase matches.
    /// </summary>
    [Serializable]
    public class PhaseInfo {
        public CommonDefine.Phase phase;
        public AudioClip          bgmAudioClip;
        public UIPopupPanel       backPanel;
    }

    public PhaseInfo[]                                  phaseInfo;

    private Dictionary<CommonDefine.Phase, PhaseBase>   m_dictPhase = new Dictionary<CommonDefine.Phase, PhaseBase>();
    /// <summary>
    /// Both start as None, which has no registered phase, so the first ChangePhase has nothing to
    /// leave.
    /// </summary>
    private CommonDefine.Phase                          m_lastPhase = CommonDefine.Phase.None;
    private CommonDefine.Phase                          m_currentPhase = CommonDefine.Phase.None;
    /// <summary>
    /// Back panel and BGM clip applied by the last PlayPhaseInfo, compared with the next phase's
    /// values to decide what to stop, start, hide or show.
    /// </summary>
    private UIPopupPanel                                m_lastPanelBackPanel = null;
    private AudioClip                                   m_lastBGMClip = null;
    /// <summary>
    /// Volume saved by BGMMute(true) and put back by BGMMute(false).
    /// </summary>
    private float                                       m_lastMuteVolume = 0.0f;
    private bool                                        m_isStart = false;


    void Awake()
    {
        // Awake only records the instance; the startup waits for Start unless the Instance getter
        // has already run it.
        s_instance = this;
    }

    void Start()
    {
        if ( m_isStart )
            return;

        m_isStart = true;
        InitPhase();
        StartGame();
    }

    void InitPhase()
    {
        RegisterPhase(CommonDefine.Phase.Initialize, (PhaseInitialize)FindObjectOfType(typeof(PhaseInitialize)));
        RegisterPhase(CommonDefine.Phase.MiniGolfTitle, (PhaseMiniGolfTitle)FindObjectOfType(typeof(PhaseMiniGolfTitle)));
        RegisterPhase(CommonDefine.Phase.MiniGolfMainMenu, (PhaseMiniGolfMainMenu)FindObjectOfType(typeof(PhaseMiniGolfMainMenu)));
        RegisterPhase(CommonDefine.Phase.MiniGolf, (PhaseMiniGolf)FindObjectOfType(typeof(PhaseMiniGolf)));
        RegisterPhase(CommonDefine.Phase.MiniGolfResult, (PhaseMiniGolfResult)FindObjectOfType(typeof(PhaseMiniGolfResult)));
    }

    /// <summary>
    /// Ignores a missing component and keeps the first registration for a phase key; registered
    /// phases stay hidden until ChangePhase shows them.
    /// </summary>
    void RegisterPhase(CommonDefine.Phase phase, PhaseBase phaseBase)
    {
        if ( phaseBase == null )
            return;

        if ( m_dictPhase.ContainsKey(phase) )
            return;

        m_dictPhase.Add(phase, phaseBase);
        phaseBase.SetActive( false );
    }

    /// <summary>
    /// Every registered phase gets Init before any Enter, so Initialize's OnEnter runs after all
    /// the OnInit calls.
    /// </summary>
    void StartGame()
    {
        foreach( PhaseBase p in m_dictPhase.Values )
        {
            p.Init();
            p.SetActive( false );
        }

        ChangePhase( CommonDefine.Phase.Initialize );
    }

    PhaseBase GetPhaseBase(CommonDefine.Phase phase)
    {
        if ( !m_dictPhase.ContainsKey(phase) )
            return null;

        return m_dictPhase[phase];
    }

    /// <summary>
    /// Takes the first matching phaseInfo row; with no row, both the clip and the panel are treated
    /// as null.
    /// </summary>
    void PlayPhaseInfo(CommonDefine.Phase phase, bool isSound = true)
    {
        AudioClip audioClip = null;
        UIPopupPanel backPanel = null;

        if ( phaseInfo != null )
        {
			for ( int i = 0; i < phaseInfo.Length; ++i )
            {
				if ( phaseInfo[i] == null )
                    continue;

                if ( phaseInfo[i].phase == phase )
                {
                    audioClip = phaseInfo[i].bgmAudioClip;
                    backPanel = phaseInfo[i].backPanel;
                    break;
                }
            }
        }

        // No clip for the phase stops the music, fading only when entering MiniGolfResult.
        if ( audioClip == null )
        {
            if ( phase == CommonDefine.Phase.MiniGolfResult )
            {
                AudioManager.Instance.StopFadeBGM();
            }
            else
            {
                AudioManager.Instance.StopBGM();
            }
        }
        else
        {
            // A new clip stops the previous one if it is still playing, starts only when isSound
            // is true, and is recorded as the last clip either way. Example: the clip overload of
            // ChangePhase passes isSound false, so its clip is recorded without playing; a later
            // visit to that phase with isSound true finds the same clip not playing and starts it
            // in the branch below.
            if ( m_lastBGMClip != audioClip )
            {
                if ( m_lastBGMClip != null && AudioManager.Instance.IsPlaying( m_lastBGMClip ) )
                {
                    if ( phase == CommonDefine.Phase.MiniGolfResult )
                    {
                        AudioManager.Instance.StopFadeBGM();
                    }
                    else
                    {
                        AudioManager.Instance.StopBGM();
                    }

                }

                if ( audioClip != null && isSound )
                {
                    AudioManager.Instance.PlayBGMClip( audioClip, true );
                }

                m_lastBGMClip = audioClip;
            }
            else
            {
                // Same clip as before: it restarts only if it has stopped and isSound is true, so
                // a track shared by two phases keeps playing across the switch.
                if ( m_lastBGMClip != null && !AudioManager.Instance.IsPlaying( m_lastBGMClip ) )
                {
                    if ( isSound)
                    {
                        AudioManager.Instance.PlayBGMClip( m_lastBGMClip, true );
                    }
                }
            }
        }

        // Only when the panel changes is the previous one hidden with OutNow, before the new one
        // gets In.
        if ( m_lastPanelBackPanel != backPanel )
        {
            if ( m_lastPanelBackPanel != null )
            {
                m_lastPanelBackPanel.OutNow();
            }

            if ( backPanel != null )
            {
                backPanel.In();
            }

            m_lastPanelBackPanel = backPanel;
        }

        // (주의) MiniGolfStage에서 BGM을 제어하기 위해 예외처리 한다.
        if ( phase != CommonDefine.Phase.MiniGolf )
        {
            bool isPlayable = CommonDefine.IsAudioPlayable( CommonDefine.ePlayerPrefType.SoundBGMLobby );
            AudioManager.Instance.BGMOnOff( isPlayable );
        }
    }

    /// <summary>
    /// Stops the last recorded clip only while it is playing; the BGM on/off setting is not
    /// consulted here.
    /// </summary>
    public void StopLastBGM()
    {
        if ( m_lastBGMClip != null && AudioManager.Instance.IsPlaying( m_lastBGMClip ) )
        {
            AudioManager.Instance.StopBGM();
        }
    }

    /// <summary>
    /// Restarts the last recorded clip without checking whether it is already playing or whether
    /// isSound-style conditions apply.
    /// </summary>
    public void PlayLastBGM()
    {
        if ( m_lastBGMClip != null )
        {
            AudioManager.Instance.PlayBGMClip( m_lastBGMClip, true );
        }
    }

    /// <summary>
    /// Stores bgm_clip in the phase's first matching row, where it stays for later visits, then
    /// switches with isSound false; with a null clip or no matching row the table is left
    /// unchanged.
    /// </summary>
    public void ChangePhase(CommonDefine.Phase phase, AudioClip bgm_clip)
    {
        if ( bgm_clip != null && phaseInfo != null )
        {
            for ( int i = 0; i < phaseInfo.Length; ++i )
            {
                if ( phaseInfo[i] == null )
                    continue;

                if ( phaseInfo[i].phase == phase)
                {
                    phaseInfo[i].bgmAudioClip = bgm_clip;
                    break;
                }
            }
        }
        ChangePhase( phase, false );	
    }

    public void ChangePhase(CommonDefine.Phase phase, bool isSound = true)
    {
        // The old phase gets Leave before it is hidden, while the new one is shown before Enter
        // runs.
        PhaseBase phaseBaseOld = GetPhaseBase(m_currentPhase);
        if( phaseBaseOld != null )
        {
            phaseBaseOld.Leave();
            phaseBaseOld.SetActive( false );
        }

        UIPopupPanelManager.CloseAll();

        m_lastPhase = m_currentPhase;
        m_currentPhase = phase;

        PhaseBase phaseBaseNew = GetPhaseBase(phase);
        if ( null != phaseBaseNew )
        {
            phaseBaseNew.SetActive( true );
            phaseBaseNew.Enter();
        }
        
        // Music and back panel are only updated when the target phase is registered; switching to
        // an unregistered phase still updates m_currentPhase and m_lastPhase but leaves
        // m_lastBGMClip and m_lastPanelBackPanel as they were.
        if ( null != phaseBaseNew )
        {
            PlayPhaseInfo( phase, isSound );
        }
        
        // A full garbage collection is forced after every switch.
        System.GC.Collect();
    }

    /// <summary>
    /// Does nothing unless the last BGM clip is playing; muting saves that clip's current volume
    /// and sets it to 0, unmuting applies the saved value.
    /// </summary>
    public void BGMMute(bool isMute)
    {
        if ( !AudioManager.Instance.IsPlaying( m_lastBGMClip ) )
            return;

        if ( isMute )
        {
            m_lastMuteVolume    = AudioManager.Instance.GetVolume( m_lastBGMClip );
            
            AudioManager.Instance.SetVolume( m_lastBGMClip, 0.0f );
        }
        else
        {
            AudioManager.Instance.SetVolume( m_lastBGMClip, m_lastMuteVolume );
        }
    }

    public bool IsTitle()
    {
        return ( m_currentPhase == CommonDefine.Phase.MiniGolfTitle );
    }

    public bool IsMainMenu()
    {
        return ( m_currentPhase == CommonDefine.Phase.MiniGolfMainMenu );
    }

    /// <summary>
    /// MiniGolf reports the phase's IsBackButton, or true if no MiniGolf phase is registered;
    /// MiniGolfResult reports true unless excludeResult is set; every other phase reports false.
    /// </summary>
    public bool IsInGamePhase(bool excludeResult = false)
    {
        switch ( m_currentPhase )
        {
        case CommonDefine.Phase.MiniGolf:
                PhaseBase phase = GetPhaseBase(CommonDefine.Phase.MiniGolf);
                //(주의) MiniGolf Stage는 Pause & Run 상태만 Back 버튼이 제어 되어야 한다.
                if ( null != phase )
                    return phase.IsBackButton();
                else
                    return true;

        case CommonDefine.Phase.MiniGolfResult:
            if ( excludeResult )
                return false;
            else
                return true;

        default:
            return false;
        }
    }

    public bool IsInGameResult()
    {
        CommonDefine.Phase e = m_currentPhase;
        if ( e == CommonDefine.Phase.MiniGolfResult )
            return true;

        return	false;
    }

    public CommonDefine.Phase   CurrentPhase{
        get { return m_currentPhase; }
    }

    public CommonDefine.Phase   LastPhase{
        get { return m_lastPhase; }
    }

    /// <summary>
    /// Number of times the current phase has been entered, or 0 when the current phase is None or
    /// unregistered.
    /// </summary>
    public int   CurrentPhaseCount
    {
        get {
            PhaseBase phase = GetPhaseBase(m_currentPhase);
            if ( phase == null )
                return 0;
            return phase.PhaseCount;
        }
    }
}
