/*
 * Shows one player's block in the top bar: name, trophy count, portrait, country flag, score and
 * turn label, plus a time bar and label that it lends to its caller. SetGolfPlayer binds the
 * player and fills the fixed fields. SetScore, called from PlayerTurn, InitScore and ShowScoreAni,
 * redraws the score from the bound player's TotalScore. Clicking the block during the local turn
 * of a multiplayer game opens the rival profile if one is held, and otherwise asks the network for
 * this player's profile. InitPanel resets the time widgets, turn marker, score animation and steal
 * effect.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// MiniGolf top panel
/// </summary>
public class PanelMinGolfTopPlayer : MonoBehaviourObject
{
	public UILabel      m_PlayerName;
    public UILabel m_Point;
	public UITexture	m_Picture;
    public UITexture m_FlagTexture;
	public UISprite     m_TimeBar;
	public UILabel      m_labelTime;
	public Animation    m_labelAnimation;
	public GameObject	m_ScoreMode;
	public UISprite m_PlayerTop;
    public GameObject m_TurnObject;
    public UILabel m_TurnLabel;
    public Animation m_ScoreAni;
    public UILabel m_TrophyCount;
    public EffectLifeTime m_StealScoreEffect;

    public GameObject m_FirstTurn;

    /// <summary>
    /// World position of the score object, or Vector3.zero when none is assigned.
    /// </summary>
    public Vector3 ScoreDestPos
    {
        get
        {
            return m_ScoreMode == null ? Vector3.zero : m_ScoreMode.transform.position;
        }
    }

    private GolfPlayer m_Player;
    private long m_CurrPlayerPID;
    private IEnumerator m_ScoreAniCoroutine;
	
	private void Awake()
	{
		// The listener sits on this panel's own object, which OnClickFunction checks as well.
		UIEventListener.Get(_gameObject).onClick = OnClickFunction;
	}
	
	private void OnClickFunction(GameObject go)
	{
		if (go == _gameObject && GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
		{
            if (GolfPlayerManager.Instance.RivalProfile != null)
            {
				
			    PrefabManager.Instance.panelProfileRival.SetOpenPopup(GolfPlayerManager.Instance.RivalProfile, false);
                UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelProfileRival, true);
            }
            else if (m_Player != null)
            {
                MiniGolfNetwork.Instance.AnotherPlayerProfileReq(m_Player.PID);
            }
		}
	}

    public void SetVisibleStealAllScoreEffect(bool visible)
    {
        if (m_StealScoreEffect != null)
        {
            m_StealScoreEffect.SetActive(visible);
        }
    }

    /// <summary>
    /// Lifetime of the steal-score effect, or 1.5 seconds when no effect is assigned.
    /// </summary>
    public float GetStealAllScoreTime()
    {
        if (m_StealScoreEffect != null)
        {
            return m_StealScoreEffect.m_LifeTime;
        }

        return 1.5f;
    }
		
	/// <summary>
	/// _player must be non-null and m_TrophyCount assigned, as both are used without checks.
	/// </summary>
	public void SetGolfPlayer(GolfPlayer _player)
	{
		m_Player = _player;
        m_TrophyCount.text = string.Format("{0}", m_Player.Trophy);

        if(MiniGolfAccountManager.Instance.IsMyPidCheck(_player.PID))
        {
            m_TurnLabel.text = "Your";
        }
        else
        {
            m_TurnLabel.text = string.Format("{0}'s", _player.Name);
        }

        if (m_PlayerName != null)
        {
            m_PlayerName.text = _player.Name;
        }

        // A Facebook ID starts an asynchronous portrait load that ends in GetUserProfileTexture,
        // with the texture type chosen by IsURLTexture; without one the default texture is set at
        // once.
        if (!string.IsNullOrEmpty(_player.FacebookID))
        {
            FacebookManager.Instance.GetUserProfileTexture(_player.FacebookID, GetUserProfileTexture
                , _player.IsURLTexture ? FacebookManager.FBTextureType.IngameURL : FacebookManager.FBTextureType.IngameUser);
        }
        else if (m_Picture != null)
        {
            m_Picture.mainTexture = FacebookManager.Instance.DefaultTexture;
        }		
		
		if(m_FlagTexture != null)
		{
	        if(string.IsNullOrEmpty(m_Player.CountryCode))
	        {
	            m_FlagTexture.mainTexture = (Texture2D)ResourceManager.Load("Flag/DefaultFlag", true);
	        }
	        else
	        {
	            m_FlagTexture.mainTexture = (Texture2D)ResourceManager.Load(CommonDefine.FlagPath(m_Player.CountryCode), true);
	        }
		}
	}

    /// <summary>
    /// Assigns the texture whatever the success flag says.
    /// </summary>
    private void GetUserProfileTexture(bool success, Texture2D texture)
    {
        if (m_Picture != null)
        {
            m_Picture.mainTexture = texture;
        }
    }

	public Color GetNameColor()
	{
		return m_PlayerName.color;
	}
	
	/// <summary>
	/// Records the PID of the player whose turn it is and redraws this block's score.
	/// </summary>
	public void PlayerTurn(long curr_pid, bool isIntro)
    {
		m_CurrPlayerPID = curr_pid;
		SetScore();
	}
	
	public void SetTopAlpha(float alpha)
	{
		m_PlayerTop.alpha = alpha;
	}
	
	public void InitScore()
    {
		SetScore();

		if(m_ScoreMode != null)
			m_ScoreMode.SetActive(true);
	}

    public void DisableTimeLimitObject()
    {
        if (m_TimeBar != null)
            m_TimeBar.gameObject.SetActive(false);
        if (m_labelTime != null)
            m_labelTime.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hands this block's time bar, label and animation back through the ref parameters so the
    /// caller can drive the turn timer. It shows the bar and hides the label first, and unassigned
    /// widgets come back as null.
    /// </summary>
    public void OnPlayerTurnChange(ref UISprite sprite, ref UILabel label, ref Animation ani)
    {
        if (m_TimeBar != null )
            m_TimeBar.gameObject.SetActive(true);
        if(m_labelTime != null)
            m_labelTime.gameObject.SetActive(false);

        sprite = m_TimeBar;
        label = m_labelTime;
        ani = m_labelAnimation;
    }

	public void InitPanel()
	{
        if (m_TimeBar != null)
            m_TimeBar.gameObject.SetActive(false);
        if (m_labelTime != null)
            m_labelTime.gameObject.SetActive(false);
		TurnObjectActive(false);

        if (m_ScoreAniCoroutine != null)
        {
            StopCoroutine(m_ScoreAniCoroutine);
            m_ScoreAniCoroutine = null;
        }

        if (m_StealScoreEffect != null)
        {
            m_StealScoreEffect.SetActive(false);
        }
	}

    /// <summary>
    /// The first-turn marker and the turn label are shown one at a time.
    /// </summary>
    public void SetActiveFirstTure(bool _isfirst)
    {
        if (_isfirst)
        {
            if (m_FirstTurn != null)
                m_FirstTurn.SetActive(true);
            if(m_TurnLabel != null)
                m_TurnLabel.gameObject.SetActive(false);
        }
        else
        {
            if (m_FirstTurn != null)
                m_FirstTurn.SetActive(false);
            if (m_TurnLabel != null)
                m_TurnLabel.gameObject.SetActive(true);
        }
    }

    public void TurnObjectActive(bool _active)
    {
        if (m_TurnObject != null)
        {
            m_TurnObject.SetActive(_active);
        }
    }

    /// <summary>
    /// Redraws the score even when the animation cannot play. A running score animation is stopped
    /// before a new one starts, and nothing starts while the object is inactive, because Unity
    /// cannot start a coroutine on an inactive object.
    /// </summary>
    public void ShowScoreAni()
    {
        SetScore();

        if (m_ScoreAni == null || m_ScoreAni.clip == null)
        {
            return;
        }

        if (m_ScoreAniCoroutine != null)
        {
            StopCoroutine(m_ScoreAniCoroutine);
        }

        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        m_ScoreAniCoroutine = Utility.AnimationPlay(m_ScoreAni, m_ScoreAni.clip.name, OnCompleteScoreAni, -1f);
        StartCoroutine(m_ScoreAniCoroutine);
    }

    /// <summary>
    /// Clears the handle so a finished animation is not treated as running.
    /// </summary>
    private void OnCompleteScoreAni()
    {
        m_ScoreAniCoroutine = null;
    }

    /// <summary>
    /// Does nothing until both the label and the player exist.
    /// </summary>
    public void SetScore()
    {
        if (m_Point != null && m_Player != null)
        {
            m_Point.text = UIUtility.ConvertStringAddComma(m_Player.TotalScore);
        }
    }

	/// <summary>
	/// Moves the score object in local space; m_ScoreMode must be assigned here.
	/// </summary>
	public void SetScoreMove(Vector3 _pos)
	{
		m_ScoreMode.transform.localPosition = _pos;
	}
}
