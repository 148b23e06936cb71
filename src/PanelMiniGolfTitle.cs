/*
 * Runs the mini golf title screen. It reacts to the title phase's states, animates a connecting
 * label during game server login, fills a loading gauge, and lets the player start with a touch
 * button. PlayState stores the current state, and the StartConnecting coroutine reads that field
 * to know when to stop. isStart becomes true either when Connected arrives or when the start
 * button is clicked, which also closes the panel through OutNow.
 */
using UnityEngine;
using System.Collections;
public class PanelMiniGolfTitle : UIPopupPanel
{
    [SerializeField, Tooltip("타이틀 시작 버튼")]
    public GameObject m_btnTouchStart;
    [SerializeField, Tooltip("네트워크 연결시, disable되는 오브젝트")]
    public GameObject m_ConnectingObject;
    [SerializeField, Tooltip("네트워크 연결 중 표시되는 라벨")]
    public UILabel    m_LabelConnecting;

    [SerializeField]
    public AudioClip m_TitleSound;

    [SerializeField]
    public UISprite m_LoadingResource;

    [SerializeField]
    public Animation m_LoadingAni;

    public bool isStart
    {
        get
        {
            return m_isStart;
        }

        set
        {
            m_isStart = value;
        }
    }

    /// <summary>
    /// StartConnecting shows the first one to three characters of this string.
    /// </summary>
    private const string strConnecting = "...";
    // 시작버튼이 눌렸는지 여부
    private bool m_isStart = false;
    // 현재 어떤 State인지
    private PhaseMiniGolfTitle.State m_state = PhaseMiniGolfTitle.State.None;

    // ================ [ MONOBEHAVIOUR ] ====================
    void Awake()
    {
        UIEventListener.Get(m_btnTouchStart).onClick = OnClickFunction;
    }

    void OnAniEventTitleSound()
    {
        AudioManager.Instance.PlayAudioClip( m_TitleSound, AudioType.Effect );
    }

    protected override void OnIn( bool isFirstCall )
    {
        // Each OnIn clears the start flag, stops any running dot loop and hides the start button.
        m_isStart = false;
        StopAllCoroutines();

        m_btnTouchStart.SetActive(false);
    }


    // ================ [ MEMBER FUNCTION ] ====================
    // 해당 state일 경우의 처리
    public void PlayState( PhaseMiniGolfTitle.State state )
    {
        m_state = state;
        switch( state )
        {
        case PhaseMiniGolfTitle.State.None:
        case PhaseMiniGolfTitle.State.TitleIntro:
            m_ConnectingObject.SetActive( true );
            break;
        case PhaseMiniGolfTitle.State.GameServerLogin:
            // Stopping by name first keeps a repeated GameServerLogin from running two dot loops
            // at once.
            StopCoroutine( "StartConnecting" );
            StartCoroutine( "StartConnecting" );
            break;
        case PhaseMiniGolfTitle.State.Connected:
            // Stops the dot loop right away instead of waiting for its own state check after the
            // next 0.5 s pause.
            StopAllCoroutines();

            m_isStart = true;
            break;
        default:
            break;
        }
    }

    public void SetTitleProgress( float progress )
    {
        if( m_LoadingResource != null)
        {
            // Each call takes only one branch. A call on a hidden gauge just shows it without
            // applying progress, so showing 0.4 leaves the fill unchanged. A value of 1 or more
            // hides the gauge, and any other value sets the fill.
            if( !m_LoadingResource.gameObject.activeSelf )
            {
                m_LoadingResource.gameObject.SetActive(true);
            }
            else if( progress >= 1.0f ) // 다 끝나면
            {
                m_LoadingResource.gameObject.SetActive(false);
            }
            else
            {
                m_LoadingResource.fillAmount = progress;
            }
        }

    }

    IEnumerator StartConnecting()
    {
        int textNumber = 1;

        // The label cycles through 1, 2, 3, 1 … characters every 0.5 s until the state becomes
        // Connected.
        while( m_state != PhaseMiniGolfTitle.State.Connected )
        {
            m_LabelConnecting.text = strConnecting.Substring(0, textNumber);
            yield return new WaitForSeconds( 0.5f );
            ++textNumber ;

            if( textNumber > 3 )
            {
                textNumber = 1;
            }
        }
    }

    void OnClickFunction(GameObject go)
    {
        if( m_btnTouchStart == go )
        {
            m_isStart = true;
            OutNow();
        }
    }
}
