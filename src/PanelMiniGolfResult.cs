/*
 * Plays the end-of-match result screen for a two-player mini golf game, then returns to the main
 * menu. InitPanel hides every result widget and works out the coin prize. Play then runs
 * PlayCoroutine, which fills in names, pictures, flags, map and chest info, plays the panel intro
 * clips and starts one ScorePlayCoroutine per player. Those two coroutines share the
 * m_ScoreComplete counter, which PlayCoroutine polls until both have finished. For a decided match
 * it then starts StartWinAni (trophies, coins, chest) and waits on m_IsResultAniCheck, which
 * StartWinAni sets when it ends. The continue button that appears leads through OnClickFunction
 * back to the main menu phase.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// P1-prefixed widgets hold the local player's side and P2-prefixed widgets the opponent's.
/// PlayCoroutine, StartWinAni and ScorePlayCoroutine all pick a side with
/// MiniGolfAccountManager.IsMyPidCheck rather than by argument order.
/// </summary>
public class PanelMiniGolfResult : UIPopupPanel {
    /// <summary>
    /// Chooses how SetScoreSprite reads its integer subtype: BallStorke casts it to
    /// CommonDefine.PointTable, Jewel casts it to CommonDefine.WealthSizeTypes.
    /// </summary>
    private enum ScoreTypes
    {
        BallStorke,
        Jewel
    };

    public UILabel		m_P1Name;
    public UILabel		m_P2Name;
    public UITexture	m_P1Picture;
    public UITexture	m_P2Picture;
    public UITexture	m_P1Flag;
    public UITexture	m_P2Flag;


    public GameObject   m_P1WinObject;
    public GameObject   m_P2WinObject;

    /// <summary>
    /// Per-side result animators. ScorePlayCoroutine plays the exit, hole-in-win or score-win clip
    /// on one of them and waits until it stops before counting that side as finished.
    /// </summary>
    public Animation m_P1ResuntAni;
    public Animation m_P2ResuntAni;

    public GameObject   m_P1WinResultObject;
    public GameObject   m_P2WinResultObject;

    public GameObject   m_P1WinGemObject;
    public GameObject   m_P2WinGemObject;

    public GameObject   m_P1EixtObject;
    public GameObject   m_P2EixtObject;

    /// <summary>
    /// Score text sprites whose sprite name SetScoreSprite picks from the player's point table;
    /// InitPanel hides them.
    /// </summary>
    public UISprite     m_P1HoleInScore;
    public UISprite     m_P2HoleInScore;

    public GameObject   m_P1ScoreWinEffect1;
    public GameObject   m_P1ScoreWinEffect2;
    public GameObject   m_P2ScoreWinEffect1;
    public GameObject   m_P2ScoreWinEffect2;

    public UILabel      m_P1TotalScore;
    public UILabel      m_P2TotalScore;

    /// <summary>
    /// ScorePlayCoroutine chooses between these three clips for a side: exit for a non-winner who
    /// left the stage, otherwise hole-in-win or score-win depending on m_IsHolein and IsLeftStage.
    /// </summary>
    public AnimationClip m_ScoreWinAniClip;
    public AnimationClip m_HoleinWinAniClip;
    public AnimationClip m_ExitAniClip;
    /// <summary>
    /// m_PanelAniClip plays first on the panel's own animation. After it, the 1p or 2p win clip
    /// plays on animationObject, depending on whether the winner is the local player.
    /// </summary>
    public AnimationClip m_PanelAniClip;
    public AnimationClip m_PanelAniClip1pWin;
    public AnimationClip m_PanelAniClip2pWin;
    public AnimationClip m_ResultAniClip;

    /// <summary>
    /// Hidden by InitPanel and shown only at the end of StartWinAni, or straight away in the draw
    /// branch. Its click is routed to OnClickFunction.
    /// </summary>
    public GameObject   m_btnContinue;

    /// <summary>
    /// The win, lose and draw banners are hidden by InitPanel. After the score and trophy
    /// animations, PlayCoroutine turns on exactly one of them, according to WinnerPID.
    /// </summary>
    public GameObject   m_MultiWinObject;

    public GameObject   m_MultiLoseObject;

    public GameObject   m_MultiDrawObject;

    public AudioClip m_WinAudio;
    public AudioClip m_LoseAudio;
    public AudioClip m_DrawAudio;

    public GameObject m_particle;

    /// <summary>
    /// Clip SetGameResult plays on the given score animation when the score is positive.
    /// </summary>
    public AnimationClip m_OriginalAniClip;

    /// <summary>
    /// Shows GolfPlayerManager.CurrRound; written in InitPanel and written again after the intro
    /// clips.
    /// </summary>
    public UILabel m_TotalStrokeCount;

    /// <summary>
    /// Chest icon per side. PlayCoroutine sets the sprite name to the chest's icon ID plus "Small",
    /// and StartWinAni activates the winner's one as the chest reveal.
    /// </summary>
    public UISprite m_P1WinnerChestImage;
    public UISprite m_P2WinnerChestImage;

    public UILabel m_P1WinnerChestName;
    public UILabel m_P2WinnerChestName;

    public AnimationClip m_ChestAniClip;

    /// <summary>
    /// Per-side coin labels. InitPanel resets them to "0", and the winner's label counts up during
    /// the coin transfer in StartWinAni.
    /// </summary>
    public UILabel m_P1ResultCoin;
    public UILabel m_P2ResultCoin;

    public Animation m_P1GetCoinAni;
    public Animation m_P2GetCoinAni;

    /// <summary>
    /// Prize pool label. It starts at m_ResultCoinCount and counts down to 0 while the winner's
    /// coin label counts up.
    /// </summary>
    public UILabel m_ResultCoin;

    /// <summary>
    /// Per-side particle systems. Their main duration plus constant start lifetime sets how long
    /// the coin transfer in StartWinAni lasts.
    /// </summary>
    public ParticleSystem m_P1ResultParticle;
    public ParticleSystem m_P2ResultParticle;

    public AnimationClip m_GetCoinAniClip;

    public UILabel m_P1TotalTrophy;
    public UILabel m_P2TotalTrophy;

    /// <summary>
    /// Trophy count animations. StartWinAni restarts them once per trophy counted.
    /// </summary>
    public Animation m_P1TrophyAni;
    public Animation m_P2TrophyAni;

    public AnimationClip m_TrophyAniWinClip;
    public AnimationClip m_TrophyAniLoseClip;

    public AudioClip m_GetTrophyAudio;

    public AudioClip m_CoinMoveAudio;

    public AnimationClip m_WinAniClip;

    public AudioClip m_GetChestAudio;

    public AudioClip m_WinerAudio;
    public AudioClip m_ResultAppear;
    public AudioClip m_ResultPoint;
    public AudioClip m_ResultScoreType;

	/// <summary>
	/// Map header widgets that PlayCoroutine fills from the current round's map data.
	/// </summary>
	public UITexture	m_MapTexture;
	public UILabel	m_MapName;
	public UILabel	m_MapPar;
	public UITexture m_StageTexture;

    /// <summary>
    /// True only when both players holed in. Together with IsLeftStage, ScorePlayCoroutine uses it
    /// to choose between the hole-in-win and score-win clips.
    /// </summary>
    private bool m_IsHolein 		= false;

    /// <summary>
    /// Number of trophy ticks for the losing and winning side, set at the start of StartWinAni.
    /// Each counting loop stops restarting its clip once its tick count reaches these.
    /// </summary>
    private int m_LoseTrophyScore 	= 0;
    private int m_WinTrophyScore	= 0;


    /// <summary>
    /// Trophy total of the opponent, whichever of p1 or p2 that is; used for the P2 label and as a
    /// starting count in StartWinAni.
    /// </summary>
    private	int m_P2Trophy			= 0;
    /// <summary>
    /// Stage prize minus rental fee, computed in InitPanel and counted out to the winner in
    /// StartWinAni. It keeps its previous value when InitPanel finds no stage data or no
    /// m_ResultCoin label.
    /// </summary>
    private int m_ResultCoinCount 	= 0;

    /// <summary>
    /// Number of finished ScorePlayCoroutine runs. Play resets it to 0, and PlayCoroutine waits for
    /// it to reach 2.
    /// </summary>
    private int m_ScoreComplete 	= 0;
    /// <summary>
    /// Raised by OnWinTrophyAniEvent and OnLoseTrophyAniEvent. StartWinAni clears both before
    /// counting and consumes each raise to restart its trophy clip for one more tick.
    /// </summary>
    private bool m_WinAniCheck		= false;
    private bool m_LoseAniCheck		= false;

    /// <summary>
    /// Handshake with StartWinAni. PlayCoroutine clears it before starting that coroutine, and
    /// waits for it to turn true before showing the win or lose banner.
    /// </summary>
    private bool m_IsResultAniCheck = false;

    //튜토리얼용
    public GameObject m_tutorialTextBox;

    /// <summary>
    /// The continue handler is assigned here, once when the component wakes, rather than on every
    /// InitPanel call.
    /// </summary>
    private void Awake()
    {
        if (m_btnContinue != null)
        {
            UIEventListener.Get(m_btnContinue).onClick = OnClickFunction;
        }
    }

    /// <summary>
    /// Resets the panel to a blank state: it hides banners, effects, scores, chests, exit and gem
    /// widgets and the continue button. Call it before Play, because PlayCoroutine and its helpers
    /// only ever switch widgets on.
    /// </summary>
    public void     InitPanel( )
	{
        if (m_btnContinue != null)
		{
			m_btnContinue.SetActive(false);
		}

        if(m_MultiWinObject != null)
        {
            m_MultiWinObject.SetActive(false);
        }

        if (m_MultiLoseObject != null)
        {
            m_MultiLoseObject.SetActive(false);
        }

        if (m_MultiDrawObject != null)
        {
            m_MultiDrawObject.SetActive(false);
        }

        if (m_particle != null)
        {
            m_particle.SetActive(false);
        }

        if (m_TotalStrokeCount != null)
        {
            m_TotalStrokeCount.text = GolfPlayerManager.Instance.CurrRound.ToString();
        }  

        if(m_P1TotalScore != null)
        {
            m_P1TotalScore.gameObject.SetActive(false);
        }

        if(m_P2TotalScore != null)
        {
            m_P2TotalScore.gameObject.SetActive(false);
        }

        if(m_P1WinnerChestImage != null)
        {
            m_P1WinnerChestImage.gameObject.SetActive(false);
        }

        if (m_P2WinnerChestImage != null)
        {
            m_P2WinnerChestImage.gameObject.SetActive(false);
        }

        if (m_P1ResultParticle != null)
        {
            m_P1ResultParticle.gameObject.SetActive(false);
        }

        if (m_P2ResultParticle != null)
        {
            m_P2ResultParticle.gameObject.SetActive(false);
        }

        if (m_P1WinResultObject != null)
		{
			m_P1WinResultObject.SetActive(false);
		}
		
		if(m_P2WinResultObject != null)
		{
			m_P2WinResultObject.SetActive(false);
		}

        if (m_P1HoleInScore != null)
		{
            m_P1HoleInScore.gameObject.SetActive(false);
		}

        if (m_P2HoleInScore != null)
		{
            m_P2HoleInScore.gameObject.SetActive(false);
		}
		
		if(m_P1EixtObject != null)
		{
			m_P1EixtObject.SetActive(false);
		}
		
		if(m_P2EixtObject != null)
		{
			m_P2EixtObject.SetActive(false);
		}

		if(m_P1ScoreWinEffect1 != null)
		{
			m_P1ScoreWinEffect1.SetActive(false);
		}

		if(m_P1ScoreWinEffect2 != null)
		{
			m_P1ScoreWinEffect2.SetActive(false);
		}

		if(m_P2ScoreWinEffect1 != null)
		{
			m_P2ScoreWinEffect1.SetActive(false);
		}
		
		if(m_P2ScoreWinEffect2 != null)
		{
			m_P2ScoreWinEffect2.SetActive(false);
		}

		if (m_P1WinGemObject != null)
		{
			m_P1WinGemObject.SetActive(false);
		}
        
		if (m_P2WinGemObject != null)
		{
			m_P2WinGemObject.SetActive(false);
		}

        // Hands the 1P win clip and a time of 0 to UIUtility.InitAnimation before a new result
        // sequence plays.
        UIUtility.InitAnimation(_gameObject, m_PanelAniClip1pWin, 0.0f);

        // The prize comes from the stage of RoundManager.SelectRoundID. For example, Prize 500 and
        // RentalFee 200 give 300, and the "n0" format adds group separators, so 1500 reads "1,500"
        // in an English culture.
        ReferenceTable.CRefStage _StageInfo = DataManager.Instance.GetGolfStageData(RoundManager.Instance.SelectRoundID, false);
        if (_StageInfo != null && m_ResultCoin != null)
        {
            m_ResultCoinCount = _StageInfo.Prize - _StageInfo.RentalFee;
            m_ResultCoin.text = m_ResultCoinCount.ToString("n0");
        }

        if (m_P1ResultCoin != null)
        {
            m_P1ResultCoin.text = "0";
        }

        if (m_P2ResultCoin != null)
        {
            m_P2ResultCoin.text = "0";
        }

        //튜토리얼 코드
        if (m_tutorialTextBox != null)
        {
            m_tutorialTextBox.SetActive(false);
        }
    }  
	
	/// <summary>
	/// Entry point after InitPanel. StopAllCoroutines stops every coroutine on this component,
	/// including StartWinAni and ScorePlayCoroutine runs from an earlier result, so only one
	/// sequence drives the panel at a time.
	/// </summary>
	public void		Play( GolfPlayer p1, GolfPlayer p2 )
	{
        m_ScoreComplete = 0;
		StopAllCoroutines();
        StartCoroutine( PlayCoroutine(p1, p2) );
	}

	/// <summary>
	/// Asset bundle callback for the map icon. A null object leaves the texture unchanged, and an
	/// object that is not a Texture sets it to null through the as cast.
	/// </summary>
	private void OnCompleteMachingLoad( bool is_default, string name, UnityEngine.Object obj )
	{
		if( obj != null && m_MapTexture != null )
		{
			m_MapTexture.mainTexture = obj as Texture;
		}
	}

	private void OnCompleteEmblemLoad( bool is_default, string name, UnityEngine.Object obj )
	{
		if( obj != null && m_StageTexture != null )
		{
			m_StageTexture.mainTexture  = obj as Texture;
		}
	}

	/// <summary>
	/// Profile picture callbacks from FacebookManager.GetUserProfileTexture. PlayCoroutine passes
	/// the P1 callback for whichever player is local, so the texture lands on the correct side.
	/// </summary>
	private void GetUserProfileTextureP1( bool success, Texture2D texture )
	{
        if (m_P1Picture != null)
		{
            m_P1Picture.mainTexture = texture;
		}
	}

	private void GetUserProfileTextureP2( bool success, Texture2D texture )
	{
        if (m_P2Picture != null)
		{
            m_P2Picture.mainTexture = texture;
		}
	}

    /// <summary>
    /// Runs the whole result sequence in order: map header, player info, trophy labels and chest
    /// info; then the intro clips; then both score animations in parallel; then, for a decided
    /// match, the StartWinAni sequence and the win or lose banner; and finally, outside the
    /// tutorial, an interstitial ad.
    /// </summary>
    private IEnumerator PlayCoroutine(GolfPlayer p1, GolfPlayer p2)
    {
        // Holds true, so the hole-in expression below compares p2.IsHoleIn with true.
        bool z = true;
		ReferenceTable.CRefStageMap _info = DataManager.Instance.GetGolfMapData(RoundManager.Instance.CurrRoundID);
		if( _info != null )
		{
			if (m_MapTexture != null) 
			{
                // Tutorial Step1 loads the map icon synchronously from Tex_Tutorial1, and other
                // steps up to Step4 load it from Tex_Tutorial2. Later steps request it from an
                // asset bundle, so the texture appears only when OnCompleteMachingLoad fires.
                if (MiniGolfAccountManager.Instance.TutorialStep == CommonDefine.TutorialStepTypes.Step1)
                {
                    m_MapTexture.mainTexture = ResourceManager.Load("UI/Stage/Tex_Tutorial1/" + _info.MatchingIconID, true) as Texture;
                }
                else if (MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step4)
                {
                    m_MapTexture.mainTexture = ResourceManager.Load("UI/Stage/Tex_Tutorial2/" + _info.MatchingIconID, true) as Texture;
                }
                else
                {
                    ResourceManager.AssetBundleLoad
                    (
                        _info.MatchingIconID,
                        CommonDefine.AssetBundleObjectTypes.StageTextureVs,
                        OnCompleteMachingLoad
                    );
                }
			}
			
			if( m_MapName != null )
			{
				m_MapName.text = _info.Name;
			}
			
			if( m_MapPar != null )
			{
				// For example, ParStrokeCnt 4 shows "Par 4".
				m_MapPar.text = string.Format("Par {0}", _info.ParStrokeCnt);	
			}
		}

        // When p1 passes IsMyPidCheck, the P1 widgets show p1 and the P2 widgets show p2.
        // Otherwise the else branch swaps them, so the P1 side shows p2.
        if (MiniGolfAccountManager.Instance.IsMyPidCheck(p1.PID))
        {
            // With a Facebook ID, the picture arrives later through the callback. Without one, the
            // default texture is set at once.
            if (!string.IsNullOrEmpty(p1.FacebookID))
            {
                FacebookManager.Instance.GetUserProfileTexture(
                p1.FacebookID,
                GetUserProfileTextureP1,
                p1.IsURLTexture ? FacebookManager.FBTextureType.IngameURL : FacebookManager.FBTextureType.IngameUser);
					
            }
            else
            {
                if (m_P1Picture != null)
                    m_P1Picture.mainTexture = FacebookManager.Instance.DefaultTexture;
            }

            if (m_P1Flag != null)
            {
                // An empty or null country code falls back to Flag/DefaultFlag; otherwise
                // CommonDefine.FlagPath builds the resource path.
                if (string.IsNullOrEmpty(p1.CountryCode))
                {
                    m_P1Flag.mainTexture = (Texture2D)ResourceManager.Load("Flag/DefaultFlag", true);
                }
                else
                {
                    m_P1Flag.mainTexture = (Texture2D)ResourceManager.Load(CommonDefine.FlagPath(p1.CountryCode), true);
                }

            }

            if (!string.IsNullOrEmpty(p2.FacebookID))
            {
                FacebookManager.Instance.GetUserProfileTexture(
                p2.FacebookID,
                GetUserProfileTextureP2,
                p2.IsURLTexture ? FacebookManager.FBTextureType.IngameURL : FacebookManager.FBTextureType.IngameUser);
            }
            else
            {
                if (m_P2Picture != null)
                    m_P2Picture.mainTexture = FacebookManager.Instance.DefaultTexture;
            }

            if (m_P2Flag != null)
            {
                if (string.IsNullOrEmpty(p2.CountryCode))
                {
                    m_P2Flag.mainTexture = (Texture2D)ResourceManager.Load("Flag/DefaultFlag", true);
                }
                else
                {
                    m_P2Flag.mainTexture = (Texture2D)ResourceManager.Load(CommonDefine.FlagPath(p2.CountryCode), true);
                }

            }

            if (m_P1Name != null)
            {
                m_P1Name.text = p1.Name;
            }

            if (m_P2Name != null)
            {
                m_P2Name.text = p2.Name;
            }

            // The opponent here is p2, so p2's trophy total is kept for the P2 label and
            // StartWinAni.
            m_P2Trophy = p2.Trophy;
        }
        else
        {

            // Swapped branch: p2's picture, flag and name go to the P1 widgets, including the
            // GetUserProfileTextureP1 callback, and p1's go to the P2 widgets.
            if (!string.IsNullOrEmpty(p2.FacebookID))
            {
                FacebookManager.Instance.GetUserProfileTexture(
                p2.FacebookID,
                GetUserProfileTextureP1,
                p2.IsURLTexture ? FacebookManager.FBTextureType.IngameURL : FacebookManager.FBTextureType.IngameUser);
            }
            else
            {
                if (m_P1Picture != null)
                    m_P1Picture.mainTexture = FacebookManager.Instance.DefaultTexture;
            }

            if (m_P1Flag != null)
            {
                if (string.IsNullOrEmpty(p2.CountryCode))
                {
                    m_P1Flag.mainTexture = (Texture2D)ResourceManager.Load("Flag/DefaultFlag", true);
                }
                else
                {
                    m_P1Flag.mainTexture = (Texture2D)ResourceManager.Load(CommonDefine.FlagPath(p2.CountryCode), true);
                }

            }


            if (!string.IsNullOrEmpty(p1.FacebookID))
            {
                FacebookManager.Instance.GetUserProfileTexture(
                p1.FacebookID,
                GetUserProfileTextureP2,
                p1.IsURLTexture ? FacebookManager.FBTextureType.IngameURL : FacebookManager.FBTextureType.IngameUser);
            }
            else
            {
                if (m_P2Picture != null)
                    m_P2Picture.mainTexture = FacebookManager.Instance.DefaultTexture;
            }

            if (m_P2Flag != null)
            {
                if (string.IsNullOrEmpty(p1.CountryCode))
                {
                    m_P2Flag.mainTexture = (Texture2D)ResourceManager.Load("Flag/DefaultFlag", true);
                }
                else
                {
                    m_P2Flag.mainTexture = (Texture2D)ResourceManager.Load(CommonDefine.FlagPath(p1.CountryCode), true);
                }

            }

            if (m_P1Name != null)
            {
                m_P1Name.text = p2.Name;
            }

            if (m_P2Name != null)
            {
                m_P2Name.text = p1.Name;
            }

            m_P2Trophy = p1.Trophy;
        }

		// Because == binds tighter than &&, this reads p1.IsHoleIn && (p2.IsHoleIn == true), which
		// is true only when both players holed in.
		m_IsHolein = p1.IsHoleIn && p2.IsHoleIn == z;
        if(m_P1WinObject != null)
        {
            m_P1WinObject.SetActive(false);
        }

        if(m_P2WinObject != null)
        {
            m_P2WinObject.SetActive(false);
        }

        // The local label starts at i32Trophy minus OffsetTrophy. For example, 120 − 20 shows
        // "100", which StartWinAni then counts from.
        if(m_P1TotalTrophy != null)
        {
            m_P1TotalTrophy.text = string.Format("{0}", (int)MiniGolfAccountManager.Instance.PlayerProfileInfo.i32Trophy - GolfPlayerManager.Instance.OffsetTrophy);
        }

        if(m_P2TotalTrophy != null)
        {
            m_P2TotalTrophy.text = string.Format("{0}", (int)m_P2Trophy);
        }

        // A WinnerPID above 0 marks a decided match. A value of 0 or below skips the chest setup
        // here and takes the draw branch later.
        long _WinnerPID = GolfPlayerManager.Instance.WinnerPID;
        if (_WinnerPID > 0)
        {
            ReferenceTable.CRefTreasureChest _chestInfo = null;
            // Chest info appears only when GolfPlayerManager has ObtainVictoryChestInfo, and it
            // goes on the winner's side.
            if (GolfPlayerManager.Instance.ObtainVictoryChestInfo != null)
            {
                _chestInfo = DataManager.Instance.GetChestConfig(GolfPlayerManager.Instance.ObtainVictoryChestInfo.i32ChestID);
                if (MiniGolfAccountManager.Instance.IsMyPidCheck(_WinnerPID))
                {
                    if (_chestInfo != null)
                    {
                        if (m_P1WinnerChestImage != null)
                        {
                            m_P1WinnerChestImage.spriteName = _chestInfo.ChestIconID + "Small";
                        }

                        if (m_P1WinnerChestName != null)
                        {
                            m_P1WinnerChestName.text = _chestInfo.ChestName;
                        }
                    }

                    // Only for a local win: a chest whose slot is not NotSlotNoMagicNumber255 is
                    // added to ChestManager as a base chest, while the 255 slot value is shown but
                    // not added.
                    if (GolfPlayerManager.Instance.ObtainVictoryChestInfo.btSlot != CommonDefine.NotSlotNoMagicNumber255)
                    {
                        ChestManager.Instance.AddBaseChest(GolfPlayerManager.Instance.ObtainVictoryChestInfo);
                    }
                }
                else
                {
                    if (_chestInfo != null)
                    {
                        if (m_P2WinnerChestImage != null)
                        {
                            m_P2WinnerChestImage.spriteName = _chestInfo.ChestIconID + "Small";
                        }

                        if (m_P2WinnerChestName != null)
                        {
                            m_P2WinnerChestName.text = _chestInfo.ChestName;
                        }
                    }
                }
            }
        }

        if (m_ResultAppear != null)
        {
            AudioManager.Instance.PlayAudioClip(m_ResultAppear, AudioType.Effect);
        }

        // With no _animation, both the intro clip and the winner clip are skipped and the sequence
        // goes straight to the scores. Each clip is waited out for its full length before the next
        // step.
        if( this._animation != null )
		{
            this._animation.Stop();

            if(m_PanelAniClip != null)
            {
                this._animation.Play(m_PanelAniClip.name);
                yield return new WaitForSeconds( m_PanelAniClip.length );
            }

            this._animation.Stop();

            if(_WinnerPID > 0)
            {
                if (MiniGolfAccountManager.Instance.IsMyPidCheck(_WinnerPID))
                {
                    if(m_PanelAniClip1pWin != null)
                    {
                        animationObject.Play(m_PanelAniClip1pWin.name);
                        yield return new WaitForSeconds(m_PanelAniClip1pWin.length);
                    }
                }
                else
                {
                    if (m_PanelAniClip2pWin != null)
                    {
                        animationObject.Play(m_PanelAniClip2pWin.name);
                        yield return new WaitForSeconds(m_PanelAniClip2pWin.length);
                    }
                }
            }
        }

        // Refreshes the round count after the intro clips.
        m_TotalStrokeCount.text = GolfPlayerManager.Instance.CurrRound.ToString();

		// Both score coroutines run in parallel. Each increments m_ScoreComplete once its side's
		// result animation stops, and the counter is polled every 0.1 s.
		StartCoroutine(	ScorePlayCoroutine( p1 ) );
		StartCoroutine(	ScorePlayCoroutine( p2 ) );

        while (m_ScoreComplete < 2)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Cleared before StartWinAni starts, so the wait below is satisfied only by this run.
        m_IsResultAniCheck = false;

        if (_WinnerPID > 0)
        {
			// A local winner plays on the P1 side. Any other winner plays on the P2 side, and
			// StartWinAni is started there only when m_P2WinObject is assigned.
			if(m_P1WinObject != null && MiniGolfAccountManager.Instance.IsMyPidCheck(_WinnerPID))
			{
				m_P1WinObject.SetActive(true);

                StartCoroutine(StartWinAni(m_P1ResultParticle));
            }
			else
			{
				if(m_P2WinObject != null)
				{
					m_P2WinObject.SetActive(true);
                    StartCoroutine(StartWinAni(m_P2ResultParticle));
                }
			}

            // Waits until StartWinAni sets the flag as its last step, so the banner follows the
            // trophy count, coin transfer and chest reveal.
            while (!m_IsResultAniCheck)
            {
                yield return null;
            }

            if (MiniGolfAccountManager.Instance.IsMyPidCheck(_WinnerPID))
            {
                if (m_MultiWinObject != null)
                {
                    m_MultiWinObject.SetActive(true);
                }

                if (m_particle != null)
                {
                    m_particle.SetActive(true);
                }
            }
            else
            {
                if (m_MultiLoseObject != null)
                {
                    m_MultiLoseObject.SetActive(true);
                }
            }
        }
		// 무승부일 경우
		else
		{
            // Draw branch: StartWinAni does not run and the continue button appears at once. The
            // rank change popup opens only if IsMyPidCheck accepts the non-positive WinnerPID.
            if (MiniGolfAccountManager.Instance.IsMyPidCheck(_WinnerPID))
            {
                OpenRankChangePopup();
            }

            if (m_MultiDrawObject != null)
			{
				m_MultiDrawObject.SetActive(true);
			}
	
			if (m_btnContinue != null)
			{
				m_btnContinue.SetActive(true);
			}
		}

        // Shown only after the tutorial (steps beyond Step4). It is reached after the full win
        // sequence for decided matches and immediately for draws.
        if (MiniGolfAccountManager.Instance.TutorialStep > CommonDefine.TutorialStepTypes.Step4)
        {
            MonoSingleton<AdManager>.Instance.ShowInterstitial();
        }
    }

    /// <summary>
    /// Opens the rank change popup only when RankManager returns change info. OnClickFunction
    /// clears that info when the player leaves after the tutorial.
    /// </summary>
    public void OpenRankChangePopup()
    {
        CChangeMyRankInfo info = RankManager.Instance.GetChangeRankInfo();
        if (info != null)
        {
            UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelRankChange, false);
        }
    }

    /// <summary>
    /// Flag setters that StartWinAni polls each frame. A raise while a trophy clip plays lets the
    /// counting loop restart that clip for one more tick.
    /// </summary>
    public void OnLoseTrophyAniEvent()
    {
        m_LoseAniCheck = true;
    }

    public void OnWinTrophyAniEvent()
    {
        m_WinAniCheck = true;
    }

    /// <summary>
    /// Winner-side follow-up to the score animations: win sounds, trophy counting for the loser and
    /// then the winner, coin transfer into the winner's label, chest reveal or tutorial box, rank
    /// popup, and the continue button. It finishes by setting m_IsResultAniCheck for PlayCoroutine.
    /// </summary>
    private IEnumerator StartWinAni(ParticleSystem m_ResultParticle)
    {
        AudioManager.Instance.PlayAudioClip(m_WinAudio, AudioType.Effect);
        AudioManager.Instance.PlayAudioClip(m_WinerAudio, AudioType.Effect);
        // Counting starts only after one length of m_WinAniClip.
        yield return new WaitForSeconds(m_WinAniClip.length);

        // Clears any event raised before counting, so each restart below answers an event from the
        // current clip.
        m_WinAniCheck = false;

        m_LoseAniCheck = false;

        long _WinnerPID = GolfPlayerManager.Instance.WinnerPID;

        GameObject ChestAni = null;

        Animation _winani = null;
        Animation _loseani = null;

        UILabel _winLabel = null;
        UILabel _loselabel = null;
        int wincount = 0;
        int losecount = 0;
        // Local winner: the win side starts from the local total minus OffsetTrophy and ticks
        // OffsetTrophy times, and the lose side starts from the opponent total and ticks
        // |OpponentOffsetTrophy| times. Otherwise the roles swap, with the win ticks from
        // OpponentOffsetTrophy and the lose ticks from |OffsetTrophy|.
        if (MiniGolfAccountManager.Instance.IsMyPidCheck(_WinnerPID))
        {
            ChestAni = m_P1WinnerChestImage.gameObject;
            if (m_P1TrophyAni != null)
            {
                _winani = m_P1TrophyAni;
            }

            if (m_P2TrophyAni != null)
            {
                _loseani = m_P2TrophyAni;
            }

            if (m_P1TotalTrophy != null)
            {
                _winLabel = m_P1TotalTrophy;
            }

            if (m_P2TotalTrophy != null)
            {
                _loselabel = m_P2TotalTrophy;
            }

            wincount = MiniGolfAccountManager.Instance.PlayerProfileInfo.i32Trophy - GolfPlayerManager.Instance.OffsetTrophy;
            m_WinTrophyScore = GolfPlayerManager.Instance.OffsetTrophy;
            m_LoseTrophyScore = Mathf.Abs(GolfPlayerManager.Instance.OpponentOffsetTrophy);
            losecount = m_P2Trophy;
        }
        else
        {
            ChestAni = m_P2WinnerChestImage.gameObject;

            m_WinTrophyScore = GolfPlayerManager.Instance.OpponentOffsetTrophy;
            m_LoseTrophyScore = Mathf.Abs(GolfPlayerManager.Instance.OffsetTrophy);

            if (m_P1TrophyAni != null)
            {
                _loseani = m_P1TrophyAni;
            }

            if (m_P2TrophyAni != null)
            {
                _winani = m_P2TrophyAni;
            }

            if (m_P1TotalTrophy != null)
            {
                _loselabel = m_P1TotalTrophy;
            }

            if (m_P2TotalTrophy != null)
            {
                _winLabel = m_P2TotalTrophy;
            }

            losecount = MiniGolfAccountManager.Instance.PlayerProfileInfo.i32Trophy - GolfPlayerManager.Instance.OffsetTrophy;
            wincount = m_P2Trophy;
        }

        int _Count = 0;

        bool aniCheck = false;
        //패배 트로피 숫자 카운팅
        if (losecount > 0 && m_LoseTrophyScore > 0)
        {
            _loseani.Play(m_TrophyAniLoseClip.name);

            while (_loseani.isPlaying)
            {
                if (!aniCheck)
                {
                    _Count++;
                    _loselabel.text = string.Format("-{0}", (losecount - _Count));
                    AudioManager.Instance.PlayAudioClip(m_GetTrophyAudio, AudioType.Effect);
                    aniCheck = true;
                }

                if(losecount - _Count == 0)
                {
                    break;
                }


                if (m_LoseAniCheck && _Count < m_LoseTrophyScore)
                {
                    _loseani.Stop();
                    _loseani.Play(m_TrophyAniLoseClip.name);
                    aniCheck = false;
                    m_LoseAniCheck = false;
                }

                yield return null;
            }
        }

        _loselabel.text = string.Format("{0}", (losecount - _Count));

        _Count = 0;
        aniCheck = false;
        //승리 트로피 숫자 카운팅
        if (m_WinTrophyScore > 0)
        {
            _winani.Play(m_TrophyAniWinClip.name);

            while (_winani.isPlaying)
            {
                if (!aniCheck)
                {
                    _Count++;
                    _winLabel.text = string.Format("+{0}", (wincount + _Count));
                    AudioManager.Instance.PlayAudioClip(m_GetTrophyAudio, AudioType.Effect);
                    aniCheck = true;
                }
                

                if (m_WinAniCheck && _Count < m_WinTrophyScore)
                {
                    _winani.Stop();
                    _winani.Play(m_TrophyAniWinClip.name);
                    aniCheck = false;
                    m_WinAniCheck = false;
                }

                yield return null;
            }
        }

        _winLabel.text = string.Format("{0}", (wincount + _Count));

        // Moves the prize from the pool label to the winner's coin label over the particle's
        // duration plus lifetime. For example, 300 coins over 2 + 1 s runs at 100 coins/s.
        // Unscaled delta time keeps the pace independent of Time.timeScale. Both values are
        // clamped each frame, and the labels are snapped to exactly "0" and the full prize once
        // time or coins run out. With no particle, this whole step is skipped.
        if (m_ResultParticle != null)
        {
            m_ResultParticle.gameObject.SetActive(true);

            // Only the constant value of the start lifetime curve is read.
            float _Totaltime = m_ResultParticle.main.duration + m_ResultParticle.main.startLifetime.constant;
            float _Addcoin = (float)m_ResultCoinCount;

            float minuscoin = _Addcoin / _Totaltime;

            AudioManager.Instance.PlayAudioClip(m_CoinMoveAudio, AudioType.Effect);
            UILabel _resultCoin = null;
            Animation _resultCoinAni = null;
            // The coin label and animation are taken from the winner's side, matching the trophy
            // roles above.
            if (MiniGolfAccountManager.Instance.IsMyPidCheck(_WinnerPID))
            {
                _resultCoin = m_P1ResultCoin;
                _resultCoinAni = m_P1GetCoinAni;
            }
            else
            {
                _resultCoin = m_P2ResultCoin;
                _resultCoinAni = m_P2GetCoinAni;
            }

            float _coin = 0.0f;

            _resultCoinAni.Play(m_GetCoinAniClip.name);
            while (_Totaltime > 0 && _Addcoin > 0)
            {
                _Addcoin -= (minuscoin * Time.unscaledDeltaTime);
                _coin += (minuscoin * Time.unscaledDeltaTime);

                if(_Addcoin <= 0.0f)
                {
                    _Addcoin = 0.0f;
                }

                if(_coin >= m_ResultCoinCount)
                {
                    _coin = m_ResultCoinCount;
                }

                m_ResultCoin.text = ((int)_Addcoin).ToString("n0");
                _resultCoin.text = ((int)_coin).ToString("n0");
                _Totaltime -= Time.unscaledDeltaTime;

                yield return null;
            }

            m_ResultCoin.text = "0";
            _resultCoin.text = m_ResultCoinCount.ToString("n0");

            m_ResultParticle.gameObject.SetActive(false);
        }

        // Outside the tutorial, the winner's chest icon is revealed with a sound and the chest
        // clip length is waited out. During tutorial steps up to Step4, the tutorial text box is
        // shown instead.
        if(ChestAni != null && MiniGolfAccountManager.Instance.TutorialStep > CommonDefine.TutorialStepTypes.Step4)
        {
            AudioManager.Instance.PlayAudioClip(m_GetChestAudio, AudioType.Effect);
            ChestAni.SetActive(true);
            if (m_ChestAniClip != null)
            {
                yield return new WaitForSeconds(m_ChestAniClip.length);
            }
        }
        //튜토리얼 코드
        else if(m_tutorialTextBox != null)
        {
            m_tutorialTextBox.SetActive(true);
        }

        // Here the popup opens only for a local winner; the draw case opens it from PlayCoroutine.
        if (MiniGolfAccountManager.Instance.IsMyPidCheck(_WinnerPID))
        {
            OpenRankChangePopup();
        }

        if (m_btnContinue != null)
        {
            m_btnContinue.SetActive(true);
        }

        // Releases the wait loop in PlayCoroutine.
        m_IsResultAniCheck = true;
    }

    /// <summary>
    /// Activates the given sprite and names it from the subtype. For BallStorke: hole in one gives
    /// ResultText9; albatross, condor, ostrich and the Pnenix entry share ResultText8; eagle
    /// through triple bogey step down from ResultText7 to ResultText2; any other value gives
    /// ResultText1. For Jewel: Big gives ResultGemSmall2 and anything else ResultGemSmall1. A null
    /// sprite does nothing.
    /// </summary>
    private void SetScoreSprite(UISprite _sprholein, ScoreTypes type, int subtype)
    {
        if (_sprholein != null)
        {
            _sprholein.gameObject.SetActive(true);
            if (type == ScoreTypes.BallStorke)
            {
                switch ((CommonDefine.PointTable)subtype)
                {
                    case CommonDefine.PointTable.HoleInOne:
                        _sprholein.spriteName = "ResultText9";
                        break;
                    case CommonDefine.PointTable.Albatros:
                    case CommonDefine.PointTable.Condor:
                    case CommonDefine.PointTable.Ostrich:
                    case CommonDefine.PointTable.Pnenix:
                        _sprholein.spriteName = "ResultText8";
                        break;
                    case CommonDefine.PointTable.Eagle:
                        _sprholein.spriteName = "ResultText7";
                        break;
                    case CommonDefine.PointTable.Birdie:
                        _sprholein.spriteName = "ResultText6";
                        break;
                    case CommonDefine.PointTable.Par:
                        _sprholein.spriteName = "ResultText5";
                        break;
                    case CommonDefine.PointTable.Bogey:
                        _sprholein.spriteName = "ResultText4";
                        break;
                    case CommonDefine.PointTable.DoubleBogey:
                        _sprholein.spriteName = "ResultText3";
                        break;
                    case CommonDefine.PointTable.TripleBogey:
                        _sprholein.spriteName = "ResultText2";
                        break;
                    default:
                        _sprholein.spriteName = "ResultText1";
                        break;
                }
            }
            else
            {
                switch ((CommonDefine.WealthSizeTypes)subtype)
                {
                    case CommonDefine.WealthSizeTypes.Big:
                        _sprholein.spriteName = "ResultGemSmall2";
                        break;
                    case CommonDefine.WealthSizeTypes.Small:
                    default:
                        _sprholein.spriteName = "ResultGemSmall1";
                        break;
                }
            }
        }
    }

	/// <summary>
	/// Writes the round count into the stroke label, and writes "STROKES" into the print label only
	/// when CurrRound is above 1. A positive score shows the sprite, plays m_OriginalAniClip on the
	/// given animation and names the sprite through SetOriginalModeResult, while a score of 0 or
	/// below leaves them untouched.
	/// </summary>
	private void SetGameResult(UILabel _Stroke, UILabel _StrokePrintLabel, int _Score, Animation _ScoreAni, int point, UISprite _SpriteResult)
	{
		_Stroke.text = GolfPlayerManager.Instance.CurrRound.ToString();

		if(GolfPlayerManager.Instance.CurrRound > 1 && _StrokePrintLabel != null)
		{
			_StrokePrintLabel.text = "STROKES";
		}

		if (_Score > 0)
        {
			if (_SpriteResult != null)
			{
				_SpriteResult.gameObject.SetActive(true);
			}

            _ScoreAni.Play(m_OriginalAniClip.name);
			SetOriginalModeResult(point, _SpriteResult);
		}
	}

	/// <summary>
	/// Same stroke-to-sprite mapping as the BallStorke branch of SetScoreSprite, but it neither
	/// checks for null nor activates the sprite; the caller handles both.
	/// </summary>
	private void SetOriginalModeResult(int stroke, UISprite _spr)
	{
		switch ((CommonDefine.PointTable)stroke)
		{
			case CommonDefine.PointTable.HoleInOne:
				_spr.spriteName = "ResultText9";
				break;
			case CommonDefine.PointTable.Albatros:
		        case CommonDefine.PointTable.Condor:
		        case CommonDefine.PointTable.Ostrich:
		        case CommonDefine.PointTable.Pnenix:
				_spr.spriteName = "ResultText8";
				break;
			case CommonDefine.PointTable.Eagle:
				_spr.spriteName = "ResultText7";
				break;
			case CommonDefine.PointTable.Birdie:
				_spr.spriteName = "ResultText6";
				break;
			case CommonDefine.PointTable.Par:
				_spr.spriteName = "ResultText5";
				break;
			case CommonDefine.PointTable.Bogey:
				_spr.spriteName = "ResultText4";
				break;
			case CommonDefine.PointTable.DoubleBogey:		
				_spr.spriteName = "ResultText3";
				break;
			case CommonDefine.PointTable.TripleBogey:				
				_spr.spriteName = "ResultText2";
				break;		
			default:	
				_spr.spriteName = "ResultText1";
				break;
		}
	}

    /// <summary>
    /// Continue button handler. During the tutorial (step up to Step4), it goes to the main menu
    /// only when CheckTutorialConnect returns true, and otherwise the click has no effect. After
    /// the tutorial, it notifies the network of leaving, clears the rank change info and then
    /// changes phase.
    /// </summary>
    private void OnClickFunction(GameObject go)
    {
        if (go == m_btnContinue)
        {
            if (MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step4)
            {
                if (MiniGolfNetwork.Instance.CheckTutorialConnect())
                {
                    PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolfMainMenu, true);
                }
            }
            else
            {
                MiniGolfNetwork.Instance.NotifyLeaveResultEndMatch();
                RankManager.Instance.OnClearChangeRankInfo();
                PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolfMainMenu, true);
            }
        }
    }

    /// <summary>
    /// Plays one player's score result on the side chosen by IsMyPidCheck, then increments the
    /// shared m_ScoreComplete counter once that side's animation stops. A non-winner who left the
    /// stage gets the exit object and exit clip. Everyone else gets the result, gem and total score
    /// widgets, plus the hole-in-win or score-win clip; the score-win path also lights the win
    /// effects for the winner.
    /// </summary>
    private IEnumerator ScorePlayCoroutine(GolfPlayer player)
    {
		if (player == null) 
        {
			yield break;
		} 

        // True only for the player whose PID equals WinnerPID.
        bool _IsWinCheck = player.PID == GolfPlayerManager.Instance.WinnerPID;
        if (MiniGolfAccountManager.Instance.IsMyPidCheck(player.PID))
        {
            // The score sprite is shown only when the player's point table is not None.
            if(player.GetPointTable() != CommonDefine.PointTable.None)
            {
                SetScoreSprite(m_P1HoleInScore, ScoreTypes.BallStorke, (int)player.GetPointTable());
            }

            if (!_IsWinCheck && GolfPlayerManager.Instance.IsLeftStage)
            {
                if (m_P1EixtObject != null)
                {
                    m_P1EixtObject.SetActive(true);
                }

                if (m_P1ResuntAni != null && m_HoleinWinAniClip != null)
                {
                    m_P1ResuntAni.Play(m_ExitAniClip.name);
                }
            }
            else
            {
                if (m_P1WinResultObject != null)
                {
                    m_P1WinResultObject.SetActive(true);
                }

                if (m_P1WinGemObject != null)
                {
                    m_P1WinGemObject.SetActive(true);
                }

                if (m_P1TotalScore != null)
                {
                    m_P1TotalScore.gameObject.SetActive(true);
                    m_P1TotalScore.text = UIUtility.ConvertStringAddComma(player.TotalScore);
                }

                // Neither both holed in nor anyone left: hole-in-win clip. Otherwise: score-win
                // clip, plus the two win effects for the winner.
                if (!m_IsHolein && !GolfPlayerManager.Instance.IsLeftStage)
                {
                    OnEventScoreSound();
                    if (m_P1ResuntAni != null && m_HoleinWinAniClip != null)
                    {
                        m_P1ResuntAni.Play(m_HoleinWinAniClip.name);
                    }
                }
                else
                {
                    OnEventScoreSound();
                    if (_IsWinCheck)
                    {
                        if (m_P1ScoreWinEffect1 != null)
                        {
                            m_P1ScoreWinEffect1.SetActive(true);
                        }

                        if (m_P1ScoreWinEffect2 != null)
                        {
                            m_P1ScoreWinEffect2.SetActive(true);
                        }
                    }

                    if (m_P1ResuntAni != null && m_HoleinWinAniClip != null)
                    {
                        m_P1ResuntAni.Play(m_ScoreWinAniClip.name);
                    }
                }
            }

            // Keeps this coroutine alive until the side's clip ends, so m_ScoreComplete counts
            // finished animations, not started ones.
            while (m_P1ResuntAni.isPlaying)
            {
                yield return null;
            }
        }
        else
        {
            if (player.GetPointTable() != CommonDefine.PointTable.None)
            {
                SetScoreSprite(m_P2HoleInScore, ScoreTypes.BallStorke, (int)player.GetPointTable());
            }

            if (!_IsWinCheck && GolfPlayerManager.Instance.IsLeftStage)
            {
                if (m_P2EixtObject != null)
                {
                    m_P2EixtObject.SetActive(true);
                }

                if (m_P2ResuntAni != null && m_HoleinWinAniClip != null)
                {
                    m_P2ResuntAni.Play(m_ExitAniClip.name);
                }
            }
            else
            {
                if (m_P2WinResultObject != null)
                {
                    m_P2WinResultObject.SetActive(true);
                }

                if (m_P2WinGemObject != null)
                {
                    m_P2WinGemObject.SetActive(true);
                }

                if (m_P2TotalScore != null)
                {
                    m_P2TotalScore.gameObject.SetActive(true);
                    m_P2TotalScore.text = UIUtility.ConvertStringAddComma(player.TotalScore);
                }

                if (!m_IsHolein && !GolfPlayerManager.Instance.IsLeftStage)
                {
                    OnEventScoreSound();
                    if (m_P2ResuntAni != null && m_HoleinWinAniClip != null)
                    {
                        m_P2ResuntAni.Play(m_HoleinWinAniClip.name);
                    }
                }
                else
                {
                    OnEventScoreSound();
                    if (_IsWinCheck)
                    {
                        if (m_P2ScoreWinEffect1 != null)
                        {
                            m_P2ScoreWinEffect1.SetActive(true);
                        }

                        if (m_P2ScoreWinEffect2 != null)
                        {
                            m_P2ScoreWinEffect2.SetActive(true);
                        }
                    }

                    if (m_P2ResuntAni != null && m_HoleinWinAniClip != null)
                    {
                        m_P2ResuntAni.Play(m_ScoreWinAniClip.name);
                    }
                }
            }

            while (m_P2ResuntAni.isPlaying)
            {
                yield return null;
            }
        }

        // Shared with the other player's run. PlayCoroutine proceeds once both have incremented
        // it.
        m_ScoreComplete++;
    }

    /// <summary>
    /// Plays m_ResultScoreType as an effect, but only when m_ResultAppear is assigned.
    /// </summary>
    public void OnEventHoleinSound()
    {
        if (m_ResultAppear != null)
        {
            AudioManager.Instance.PlayAudioClip(m_ResultScoreType, AudioType.Effect);
        }
    }

    /// <summary>
    /// Plays the result point sound when it is assigned. ScorePlayCoroutine calls this before every
    /// non-exit result clip.
    /// </summary>
    public void OnEventScoreSound()
    {
        if (m_ResultPoint != null)
        {
            AudioManager.Instance.PlayAudioClip(m_ResultPoint, AudioType.Effect);
        }
    }
}
