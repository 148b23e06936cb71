/*
 * Runs one mini-golf match from entry to result, for single games against AI and for networked
 * two-player games. OnEnter binds both players to their balls, registers the network callbacks for
 * the mode and starts StartGameCoroutine, which plays the camera intro and then starts
 * UpdateCoroutine and CheckHideBallCoroutine. UpdateCoroutine starts ProcessingTurnCoroutine once
 * the ball has rolled and fallen or the turn has timed out; that coroutine either ends the game or
 * sets m_isNextPlayer, and the loop then calls PlayRound to set up the next turn. In multiplayer,
 * the opponent's turns arrive as packets, are applied to both balls and go through the same
 * processing. Match results come from the server or from tutorial rules, and every path ends in
 * GameEnd, which stops all coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniGolfKing.Protocol;

public class PhaseMiniGolf : PhaseBase
{
    /// <summary>
    /// Only colliders on these layers are found by the camera-to-ball raycast in
    /// CheckHideBallCoroutine, so only they can be faded.
    /// </summary>
    public LayerMask m_Checklayer;

    private string m_szPlayResult = string.Empty; //For Log !!!
    private string m_szBallPos = string.Empty; //For Log !!!

    /// <summary>
    /// Set by NextRoundProcess after a turn is processed. UpdateCoroutine then advances play, and
    /// PlayRound or OnNotifyPlayTurnTimeOut clears it again.
    /// </summary>
    private bool m_isNextPlayer = false;
    /// <summary>
    /// While true, UpdateCoroutine only refreshes the hole UI and skips all turn handling. In
    /// multiplayer it is set locally, and the match is actually closed by the server's end-match
    /// notice.
    /// </summary>
    private bool m_isGameEnd = false;
    /// <summary>
    /// Set by TimeOut(false). It lets UpdateCoroutine start turn processing without the ball having
    /// rolled, and it makes ProcessingTurnCoroutine skip sending the score and showing the stage
    /// type.
    /// </summary>
    private bool m_isTimeOut = false;

    /// <summary>
    /// Written on pause and read back on resume, only while the current player is AI. A stored
    /// value of zero or less is not restored.
    /// </summary>
    private float m_PausePlayerTurnRemainTime = 0f;

    /// <summary>
    /// Returned by IsBackButton. It stays false from OnEnter until the intro finishes, and stays
    /// false after that for tutorial steps below 3.
    /// </summary>
    private bool m_availablePausePopup = true;

    /// <summary>
    /// PID of the player whose turn is set up, assigned in PlayRound and 0 before the first round.
    /// If it matches neither ball, CheckHideBallCoroutine keeps the last ball position it used,
    /// which starts at Vector3.zero.
    /// </summary>
    private long m_CurrPID = 0;

    private GolfPlayer m_Player1;
    private GolfPlayer m_Player2;

    private GolfBall m_GolfBall1;
    private GolfBall m_GolfBall2;

    /// <summary>
    /// Holds one faded occluder and its original shaders, indexed by material slot, so the object
    /// can be restored slot by slot. m_Shader stays null when the renderer had no materials, and
    /// restore skips such entries.
    /// </summary>
    private class HideInfo
    {
        public GameObject m_GameObject = null;
        public Shader[] m_Shader = null;
    }

    /// <summary>
    /// Looked up once in OnEnter. If Shader.Find returns null, occluders are still recorded but
    /// keep their own shader.
    /// </summary>
    private Shader m_TransparentShader = null;

    /// <summary>
    /// Keyed by the hit collider's GameObject, so an object that is already faded is not saved a
    /// second time; saving it again would overwrite its original shaders with the transparent one.
    /// </summary>
    private Dictionary<GameObject, HideInfo> m_CollisionObjects = new Dictionary<GameObject, HideInfo>();

    /// <summary>
    /// Handles are kept so these coroutines can be stopped by reference. A non-null
    /// m_ProcessingTurnCoroutine means a turn end is being processed, and UpdateCoroutine will not
    /// start another.
    /// </summary>
    private IEnumerator m_PlyerTurnTimeCheckCoroutine;
    private IEnumerator m_PlyerTimeOutAniCoroutine;

	private IEnumerator m_ProcessingTurnCoroutine;

    #region Properties
    /// <summary>
    /// These properties forward to the PrefabManager singleton and keep no reference of their own.
    /// </summary>
    public PanelInGameUI panelInGameUI
    {
        get { return PrefabManager.Instance.panelInGameUI; }
    }

    public PanelPopupBallSpin panelPopupBallSpin
    {
        get { return PrefabManager.Instance.panelPopupBallSpin; }
    }

    public PanelMiniGolfTop panelMiniGolfTop
    {
        get { return PrefabManager.Instance.panelMiniGolfTop; }
    }
    #endregion

    protected override void OnInit()
    {
    }

    /// <summary>
    /// Players are fetched before balls because balls are looked up by player PID. IsFirst is
    /// copied to each ball before its start point is chosen from it.
    /// </summary>
    protected override void OnEnter()
    {
		GolfBallController.Instance.IsGameEnd = false;
        GolfEffectManager.Instance.PreLoadEffect();

        InputManager.Instance.SetActive(true);

        m_Player1 = GolfPlayerManager.Instance.GetPlayer(CommonDefine.PlayerTurn.Player1);
        m_Player2 = GolfPlayerManager.Instance.GetPlayer(CommonDefine.PlayerTurn.Player2);

        m_GolfBall1 = GolfBallController.Instance.GetGolfBall(m_Player1.PID);
        m_GolfBall2 = GolfBallController.Instance.GetGolfBall(m_Player2.PID);
        m_GolfBall1.IsFirst = m_Player1.IsFirst;
        m_GolfBall2.IsFirst = m_Player2.IsFirst;

        m_GolfBall1.SetStartPosition(RoundManager.Instance.GetStartPoint(m_GolfBall1.IsFirst));
        m_GolfBall2.SetStartPosition(RoundManager.Instance.GetStartPoint(m_GolfBall2.IsFirst));

        bool isSingleGame = GolfPlayerManager.Instance.IsSingleGame();

        // The local player is always passed first to both panels: if Player1 is the local PID the
        // order is (1, 2), otherwise (2, 1).
        if (MiniGolfAccountManager.Instance.IsMyPidCheck(m_Player1.PID))
        {
            panelMiniGolfTop.SetGolfPlayer(m_Player1, m_Player2);
            panelInGameUI.SetGolfBall(m_Player1.Name, m_Player2.Name, m_GolfBall1, m_GolfBall2, RoundManager.Instance.GetHoleCheckPosition());
        }
        else
        {
            panelMiniGolfTop.SetGolfPlayer(m_Player2, m_Player1);
            panelInGameUI.SetGolfBall(m_Player2.Name, m_Player1.Name, m_GolfBall2, m_GolfBall1, RoundManager.Instance.GetHoleCheckPosition());
        }
        panelMiniGolfTop.SetRoundPreset();

        // The end-match callback is set in both modes. Single games add the single end-match
        // reply, and multiplayer adds the opponent-turn and timeout handlers. OnLeave clears all
        // four.
        MiniGolfNetwork.Instance.NotifyEndMatchEvent = OnNotifyEndMatchEvent;

        if (isSingleGame)
        {
            MiniGolfNetwork.Instance.NotifySingleEndMatchEvent = OnNotifySingleEndMatchEvent;
        }
        else
        {
            MiniGolfNetwork.Instance.ResultOpponentPlayerTurnReq = OnResultOpponentPlayerTurnReq;
            MiniGolfNetwork.Instance.NotifyTurnTimeOutDelegate = OnNotifyPlayTurnTimeOut;
            GameNetworkManager.Instance.SetNetworkPlay();
        }

        UIPopupPanelManager.Play(panelInGameUI, new UIPopupPanel[] { panelMiniGolfTop, PrefabManager.Instance.panelFloatingNetwork });

        // Stops any coroutine left from an earlier entry of this phase, so two game loops never
        // run at once.
        StopAllCoroutines();
        StartCoroutine(StartGameCoroutine());

        if (m_TransparentShader == null)
        {
            m_TransparentShader = Shader.Find("Unlit/TransparentAlpha");
        }

        // The back button stays off until StartGameCoroutine decides it from the tutorial step
        // after the intro.
        m_availablePausePopup = false;
	}

	/// <summary>
	/// Unity pause callback. Saving and restoring the remaining time only for an AI turn keeps the
	/// AI's turn clock from running down while the app is in the background.
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			if (GolfPlayerManager.Instance.IsCurrentPlayerAI())
			{
                m_PausePlayerTurnRemainTime = GolfPlayerManager.Instance.PlayerRemainTime;
			}
		}
        else
        {
            if (GolfPlayerManager.Instance.IsCurrentPlayerAI() && m_PausePlayerTurnRemainTime > 0)
            {
                GolfPlayerManager.Instance.SetRemainTime(m_PausePlayerTurnRemainTime);
            }
        }
	}

	public override bool IsBackButton()
	{
        return m_availablePausePopup;
    }

	protected override void OnLeave()
	{
        // All four callbacks set in OnEnter are cleared, so packets arriving after leaving do not
        // reach this phase.
        MiniGolfNetwork.Instance.NotifySingleEndMatchEvent = null;
        MiniGolfNetwork.Instance.NotifyEndMatchEvent = null;
        MiniGolfNetwork.Instance.ResultOpponentPlayerTurnReq = null;
        MiniGolfNetwork.Instance.NotifyTurnTimeOutDelegate = null;

		AudioManager.Instance.StopAudioClip(AudioType.Effect);

        // No interstitial ad is played when leaving a tutorial game.
        if (!MiniGolfAccountManager.Instance.IsTutorialIngame)
        {
            MonoSingleton<AdManager>.Instance.PlayInterstitial();
        }
    }

    #region Game Step
    /// <summary>
    /// Waits until the top panel is active, since it is opened by UIPopupPanelManager.Play in
    /// OnEnter. The panel is then hidden for the camera intro, which lasts `delay` seconds, and
    /// shown again afterwards.
    /// </summary>
    IEnumerator StartGameCoroutine()
    {
        while (!panelMiniGolfTop._activeSelf)
        {
            yield return null;
        }

        GolfFollowCamera.Instance.InitTouchInfo(false);
        float delay = GolfFollowCamera.Instance.StartCameraAnimation();
        
        panelMiniGolfTop.SetActive(false);

        panelInGameUI.OnIntroAni();
        panelInGameUI.SetVisibleHoleUI(GolfFollowCamera.Instance.IsHoleVisible);
        StartCoroutine(panelInGameUI.DisableIntro(delay));

        yield return new WaitForSeconds(delay);

        // Tutorial steps 0 to 2 get no pause popup. Step 3 gets a tutorial pause popup whose
        // callback ends the game with Player2 as winner. Later steps get the normal popup.
        if ((int)MiniGolfAccountManager.Instance.TutorialStep < 3)
        {
            m_availablePausePopup = false;
        }
        else if (MiniGolfAccountManager.Instance.TutorialStep == CommonDefine.TutorialStepTypes.Step3)
        {
            PrefabManager.Instance.panelPopupMiniGolfPause.SetTutorial(true, delegate
            {
                m_isGameEnd = true;
                GolfPlayerManager.Instance.WinnerPID = m_Player2.PID;
                GameEnd(false);
            });

            m_availablePausePopup = true;
        }
        else
        {
            PrefabManager.Instance.panelPopupMiniGolfPause.SetTutorial(false);
            m_availablePausePopup = true;
        }

        panelMiniGolfTop.SetActive(true);

        GolfFollowCamera.Instance.StartGame();

        // Per-match state is reset here, after the intro, rather than in OnEnter, so the reset
        // happens just before the first round.
        m_isGameEnd = false;
        m_szPlayResult = string.Empty; //For Log !!!
        m_szBallPos = string.Empty; //For Log !!!
		m_CurrPID = 0;
        m_CollisionObjects.Clear();

        // In a single game the turn clock is filled to the full turn time and next play is allowed
        // at once; in multiplayer these are left to the network flow.
        if (GolfPlayerManager.Instance.IsSingleGame())
        {            
            GolfPlayerManager.Instance.IsNextPlayPossible = true;
            GolfPlayerManager.Instance.SetRemainTime(GolfPlayerManager.Instance.PlayerTurnTime);
        }

        panelMiniGolfTop.PlayTunrIntro(GolfPlayerManager.Instance.CurrTurn);

        // true marks the first round, so PlayRound skips its early PlayerTurn(..., false) call.
        PlayRound(true);

        StartCoroutine(UpdateCoroutine());
        StartCoroutine(CheckHideBallCoroutine());

        panelInGameUI.StartTutorial();
    }

	/// <summary>
	/// Every 0.2 s, casts a ray from the camera to the current ball and fades each hit object that
	/// has a renderer to the transparent shader with _Alpha 0.5. Restoring is all or nothing: faded
	/// objects get back their alpha of 1 and original shaders only when the ray hits nothing or the
	/// ball is in the current stage's OB, and then the dictionary is emptied.
	/// </summary>
	IEnumerator CheckHideBallCoroutine()
	{
		Vector3 player_position = Vector3.zero;
		Vector3 dir = Vector3.zero;
		Vector3 cam_pos = Vector3.zero;
		float distance = 0;
		RaycastHit[] hits = null;
		Renderer renderer = null;
		bool isRecovery = true;

		while (true)
		{
			// Reset on each pass: it becomes true only through the ball's OB state or through an
			// empty raycast.
			isRecovery = false;

			//Player position
			if (m_CurrPID == m_GolfBall1.PID)
			{
				isRecovery = m_GolfBall1.IsInCurrStageOB;
				player_position = m_GolfBall1._position;
			}
			else if (m_CurrPID == m_GolfBall2.PID)
			{
				isRecovery = m_GolfBall2.IsInCurrStageOB;
				player_position = m_GolfBall2._position;
			}

			cam_pos = GolfFollowCamera.Instance._position;

			//Direction vector from camera to player
			dir = player_position - cam_pos;
			distance = Vector3.Distance(player_position, cam_pos);

			if (!isRecovery)
			{
				// The ray length is the camera-to-ball distance, so objects behind the ball are
				// not hit.
				hits = Physics.RaycastAll(cam_pos, dir, distance, m_Checklayer);

				if (hits != null && hits.Length > 0)
				{
					for (int i = 0; i < hits.Length; i++)
					{
						renderer = hits[i].collider.GetComponent(typeof(Renderer)) as Renderer;

						if (renderer == null)
							continue;

						if (m_CollisionObjects.ContainsKey(hits[i].collider.gameObject))
							continue;

						HideInfo info = new HideInfo();
						info.m_GameObject = hits[i].collider.gameObject;

						if (renderer.materials.Length > 0)
						{
							info.m_Shader = new Shader[renderer.materials.Length];

							for (int j = 0; j < renderer.materials.Length; j++)
							{
								if (renderer.materials[j] == null)
									continue;

								// The original shader is stored at the same index j, so restore
								// can put it back per slot. Null material slots leave a null entry
								// and are skipped on restore.
								info.m_Shader[j] = renderer.materials[j].shader;

								if (m_TransparentShader)
								{
									renderer.materials[j].shader = m_TransparentShader;
									renderer.materials[j].SetFloat("_Alpha", 0.5f);
								}
							}
						}

						m_CollisionObjects.Add(hits[i].collider.gameObject, info);
					}
				}
				else
				{
					isRecovery = true;
				}
			}

			// Runs only if something was faded. While at least one occluder is still hit, none of
			// the earlier faded objects are restored.
			if (isRecovery && m_CollisionObjects.Count > 0)
			{
				foreach (KeyValuePair<GameObject, HideInfo> pair in m_CollisionObjects)
				{
					HideInfo info = pair.Value;

					if (info.m_GameObject == null || info.m_Shader == null)
						continue;

					renderer = info.m_GameObject.GetComponent(typeof(Renderer)) as Renderer;
					if (renderer == null)
						continue;

					if (renderer.materials.Length > 0)
					{
						for (int j = 0; j < renderer.materials.Length; j++)
						{
							if (renderer.materials[j] == null)
								continue;

							// The alpha is reset only if the material has _Alpha, because a slot
							// left on its own shader may not have that property.
							if (renderer.materials[j].HasProperty("_Alpha"))
							{
								renderer.materials[j].SetFloat("_Alpha", 1f);
							}

							if (info.m_Shader[j] != null)
							{
								renderer.materials[j].shader = info.m_Shader[j];
							}
						}
					}
				}

                m_CollisionObjects.Clear();
			}

			yield return new WaitForSeconds(0.2f);
		}

    }

	/// <summary>
	/// Loops for the whole match. The hole UI updates every pass; in the tutorial it is shown
	/// unless the current club is the putter or the game has ended. After the game ends, the loop
	/// idles one frame at a time.
	/// </summary>
	IEnumerator UpdateCoroutine()
	{
		while (true)
		{
            if (MiniGolfAccountManager.Instance.IsTutorialIngame)
            {
                panelInGameUI.SetVisibleHoleUI(GolfPlayerManager.Instance.GetCurrentPlayer().CurrClubType != CommonDefine.ClubTypes.Putter && !GolfPlayerManager.Instance.IsGameEnd);
            }
            else
            {
                panelInGameUI.SetVisibleHoleUI(GolfFollowCamera.Instance.IsHoleVisible);
            }            

            if (m_isGameEnd)
            {
                yield return null;
                continue;
            }

            // In a single game both players run on this device, so NextPlayer switches the player
            // before the stroke. In multiplayer only NextStroke runs, and only once the server
            // allows next play; until then the loop retries on every frame.
            if (m_isNextPlayer)
            {
                if (GolfPlayerManager.Instance.IsSingleGame())
                {
                    NextPlayer();
                }
                else
                {
                    if (GolfPlayerManager.Instance.IsNextPlayPossible)
                    {
                        NextStroke();
                    }
                }

				yield return null;
				continue;
    		}

            // Waiting for the physics step before checking the ball lets the roll-and-fall state
            // reflect the latest physics update. Only single games or the local player's
            // multiplayer turn are finished here; opponent turns start from the network.
            yield return new WaitForFixedUpdate();

            if (GolfPlayerManager.Instance.IsSingleGameOrMyTurn())
            {
                if (GolfBallController.Instance.IsRollAndFall() || m_isTimeOut)
                {
                    if (m_ProcessingTurnCoroutine == null)
                    {
                        m_ProcessingTurnCoroutine = ProcessingTurnCoroutine();
                        StartCoroutine(m_ProcessingTurnCoroutine);
                    }
                }
            }
		}
    }
    #endregion Game Step

	/// <summary>
	/// Finishes one turn. For the local multiplayer turn it flushes the last path packet, blocks
	/// next play and reports either the score or a timeout. It then shows the stage type, plays the
	/// hole-in result if the game is over, and either ends the game or queues the next round. It
	/// clears its own handle at the end so the next turn can start it again.
	/// </summary>
	IEnumerator ProcessingTurnCoroutine()
	{
        // An opponent turn reaches here through PlayResultCoroutine or TimeOut, with IsMyTurn
        // already false, so it only closes the opponent-turn UI.
        if (!GolfPlayerManager.Instance.IsMyTurn)
        {
            panelInGameUI.SetVisibleOppentTurn(false);
        }
        else
        {
            if (GolfPlayerManager.Instance.IsMultiGame())
            {
                if (GameNetworkManager.Instance.IsSendObjectPath)
                {
                    GameNetworkManager.Instance.LastSendObjectPath();
                }

                GolfPlayerManager.Instance.IsNextPlayPossible = false;

                //制限時間切れではない場合
                if (!m_isTimeOut)
                {
                    SendScroe();
                }
                else
                {
                    //自分のターンで制限時間切れの場合
                    if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
                    {
                        MiniGolfNetwork.Instance.NotifyMatchPlayerTimeOut();
                    }
                }
            }
        }

        if (!m_isTimeOut)
        {
            // The wait is the duration returned by ShowStageType, so the stage-type banner
            // finishes before it is hidden.
            yield return new WaitForSeconds(UIPopupPanelManager.Instance.ShowStageType());
            panelMiniGolfTop.HideStageType();
        }

        if (GolfPlayerManager.Instance.IsGameEnd)
        {
            GolfPlayer currPlayer = GolfPlayerManager.Instance.GetCurrentPlayer();

            if (currPlayer != null && GolfPlayerManager.Instance.IsHoleInPlayer(currPlayer))
            {
                yield return new WaitForSeconds(panelMiniGolfTop.PlayResult(currPlayer));
            }
        }
		
		panelMiniGolfTop.OnPlayerTurnEnd();

        // In multiplayer only the flag is set here, and the end screen waits for
        // OnNotifyEndMatchEvent. In single games the tutorial steps end locally, and later steps
        // ask the server for the result.
        if (GolfPlayerManager.Instance.IsGameEndCheck())
        {
            m_isGameEnd = true;

            if (!GolfPlayerManager.Instance.IsMultiGame())
            {
                if ((int)MiniGolfAccountManager.Instance.TutorialStep <= 2)
                {
                    GameEnd(false);
                    panelMiniGolfTop.SetNextButtonCallback(TutorialNextButton);
                }
                else if (MiniGolfAccountManager.Instance.TutorialStep == CommonDefine.TutorialStepTypes.Step3)
                {
                    // The winner is decided by hole-in first, then by total jewel score, and 0
                    // means a draw. Example: both holed in with jewel totals of 12 and 9 gives
                    // Player1; totals of 7 and 7 give 0.
                    if (m_Player1.IsHoleIn && !m_Player2.IsHoleIn)
                    {
                        GolfPlayerManager.Instance.WinnerPID = m_Player1.PID;
                    }
                    else if (!m_Player1.IsHoleIn && m_Player2.IsHoleIn)
                    {
                        GolfPlayerManager.Instance.WinnerPID = m_Player2.PID;
                    }
                    else
                    {
                        if (m_Player1.TotalJewelScore > m_Player2.TotalJewelScore)
                        {
                            GolfPlayerManager.Instance.WinnerPID = m_Player1.PID;
                        }
                        else if (m_Player2.TotalJewelScore > m_Player1.TotalJewelScore)
                        {
                            GolfPlayerManager.Instance.WinnerPID = m_Player2.PID;
                        }
                        else
                        {
                            GolfPlayerManager.Instance.WinnerPID = 0;
                        }
                    }

                    GameEnd(false);
                }
                else
                {
                    SendResultSingleMatch();
                }
            }

        }
        else
        {
            NextRoundProcess();
        }

        // After a timeout, the current player's drag is ended and the flag is cleared so the next
        // turn starts clean.
        if (m_isTimeOut)
        {
            panelInGameUI.EndDrag(GolfPlayerManager.Instance.GetCurrentPlayerPID(), true);
            m_isTimeOut = false;
        }

        // Acknowledges the opponent's turn result to the server once it has been processed
        // locally.
        if (GolfPlayerManager.Instance.IsMultiGameAndOpponent())
        {
            MiniGolfNetwork.Instance.ResultOpponentPlayerTurnAck();
        }

		m_ProcessingTurnCoroutine = null;
	}

    #region Next Player
	/// <summary>
	/// Sets the flag that UpdateCoroutine acts on. After the local multiplayer turn, the camera
	/// turns to the rival ball and the intro shows CurrTurn + 1, because NextStroke plays no intro
	/// when the local player just played.
	/// </summary>
	void NextRoundProcess()
    {
        m_isNextPlayer = true;

        if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
        {
			GolfFollowCamera.Instance.SetTarget(GolfBallController.Instance.GetRivalBall(m_CurrPID));

            panelMiniGolfTop.PlayTunrIntro(GolfPlayerManager.Instance.CurrTurn + 1);
        }
    }

    /// <summary>
    /// Used only by single games, where switching the current player happens locally before the
    /// stroke.
    /// </summary>
    void NextPlayer()
    {
        GolfPlayerManager.Instance.NextPlayer();

        NextStroke();
    }

    void NextStroke()
    {
        // The item box appears only when the turn counter is 1.
        if (GolfPlayerManager.Instance.CurrTurn == 1)
        {
            RoundManager.Instance.ShowItemBox();
        }

        UIPopupPanelManager.Instance.CloseTouchDefence();

        if (GolfPlayerManager.Instance.IsSingleGame() || GolfPlayerManager.Instance.IsMultiGameAndOpponent())
        {
            panelMiniGolfTop.PlayTunrIntro(GolfPlayerManager.Instance.CurrTurn);
        }
        PlayRound(false);
    }
    #endregion

    #region Round Set
    /// <summary>
    /// Sets up a turn. It stops any leftover turn processing, resets per-turn flags and input,
    /// restarts the turn clock, hides a ball whose owner has no balls left, and advances every
    /// manager to the new turn number. It then hands the ready step to PlayRoundCoroutine after the
    /// outro delay.
    /// </summary>
    void PlayRound(bool isResetFrame)
    {
        if (m_ProcessingTurnCoroutine != null)
        {
            StopCoroutine(m_ProcessingTurnCoroutine);
        }
        m_ProcessingTurnCoroutine = null;

        GameNetworkManager.Instance.StartPlayerTurn();

        GolfPlayerManager.Instance.IsStartTurn = false;
        panelInGameUI.IsPlayerTimeOut = false;
        panelPopupBallSpin.InitSpin();
        UIPopupPanelManager.Instance.CloseIngameUIPopup();
        InputManager.Instance.Reset();

        TimeHelper.NormalTime();
        m_isNextPlayer = false;
        m_isTimeOut = false;
        GolfBallController.Instance.IsBallThrow = false;
        panelMiniGolfTop.IsTurnChangeUISet = false;
        StopPlayerTurnTimeCheck();

        //튜토리얼 마지막 단계에서만 플레이어 턴 타임을 체크하는 코루틴 수행
        if ((int)MiniGolfAccountManager.Instance.TutorialStep >= 3)
        {
            m_PlyerTurnTimeCheckCoroutine = PlyerTurnTimeCheck();
            StartCoroutine(m_PlyerTurnTimeCheckCoroutine);
        }

        var currPlayer = GolfPlayerManager.Instance.GetCurrentPlayer();

        m_CurrPID = currPlayer.PID;

        // Only the ball of the player not taking this turn can be hidden, and because of the
        // else-if at most one ball is hidden per call.
        if (m_GolfBall1.PID != m_CurrPID && GolfPlayerManager.Instance.GetPlayerBallCount(m_GolfBall1.PID) <= 0)
        {
            m_GolfBall1.SetActive(false);
        }
        else if (m_GolfBall2.PID != m_CurrPID && GolfPlayerManager.Instance.GetPlayerBallCount(m_GolfBall2.PID) <= 0)
        {
            m_GolfBall2.SetActive(false);
        }

        // Must be set before the panels and managers below are updated, since later checks such as
        // IsMultiGameAndMyTurn read it.
        GolfPlayerManager.Instance.IsMyTurn = MiniGolfAccountManager.Instance.IsMyPidCheck(m_CurrPID);

        int CurrTurn = GolfPlayerManager.Instance.CurrTurn;

        ItemBoxManager.Instance.NextPlayRound(CurrTurn);
        RoundManager.Instance.NextPlayRound(CurrTurn);

        // The ball returned for the current PID becomes the camera target and is the one readied
        // in PlayRoundCoroutine.
        var currBall = GolfBallController.Instance.NextPlayRound(m_CurrPID);

        GolfFollowCamera.Instance.NextPlayRound(currBall);
        
        GolfBallController.Instance.PlayRound();

        panelInGameUI.PlayRound(m_CurrPID);

        // PlayTurnOuttro returns the outro length, which PlayRoundCoroutine waits out before the
        // ball is readied.
        float episode3Delay = panelMiniGolfTop.PlayTurnOuttro();

        if (!isResetFrame)
        {
            panelMiniGolfTop.PlayerTurn(m_CurrPID, false);
        }

		StartCoroutine(PlayRoundCoroutine(episode3Delay, currBall, currPlayer));
    }

    /// <summary>
    /// Tutorial steps 0 and 1 skip the outro wait. The club is chosen from the stage type where the
    /// ball lies, and the ball's stage type is refreshed only after ClubChange has read both the
    /// previous and the current type. Only then is the ball readied.
    /// </summary>
    IEnumerator PlayRoundCoroutine(float delay, GolfBall ball, GolfPlayer curr_player)
    {
        if ((int)MiniGolfAccountManager.Instance.TutorialStep >= 2)
        {
            yield return new WaitForSeconds(delay);
        }

        panelInGameUI.ClubChange(ball.InPrevStageType, ball.InCheckStageType());

        EquipItemInfo _info = curr_player.GetEquipInfo(UIUtility.StageTypeToClubType(ball.InCheckStageType()));
        PrefabManager.Instance.panelMiniGolfTop.SelectClub(_info);
        ball.InStageTypeRefresh();

        panelMiniGolfTop.PlayerTurn(m_CurrPID, true);

		GolfBallController.Instance.ReadyBall(ball);

		// Only the active multiplayer player sends the camera path, so the opponent's client can
		// follow it.
		if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
		{
			GameNetworkManager.Instance.SendCameraPath();
		}
	}
    #endregion Round Set

    #region Multi Game
    /// <summary>
    /// Builds the local player's turn result: position, rotation and stage state for both balls,
    /// each ball's equip ID with bomb and attack defence counts, and four jewel entries, small and
    /// big for each player. Item box and round data are filled in by ref. Path streaming is stopped
    /// before sending, so the result packet follows the last path packet.
    /// </summary>
    void SendScroe()
    {
        Pack_ResultPlayerTurn packet = new Pack_ResultPlayerTurn();
        var Turn = packet.cResultPlayerTurn;

        // The random index goes with the result so the receiver can match it through
        // Utility.SetRandomIndex in PlayResultCoroutine.
        Turn.btRandomIdx = (byte)Utility.GetRandomIndex();

        CBallPath _path;

        _path = new CBallPath();
        Utility.Vector3toServerPos(m_GolfBall1._position, ref _path.cPos);
        Utility.Vector3toServerRot(m_GolfBall1._transform.eulerAngles, ref _path.cRot);
        _path.eBallState = m_GolfBall1.InCurrStageType;
        Turn.DicBallPath.Add(m_GolfBall1.PID, _path);

        _path = new CBallPath();
        Utility.Vector3toServerPos(m_GolfBall2._position, ref _path.cPos);
        Utility.Vector3toServerRot(m_GolfBall2._transform.eulerAngles, ref _path.cRot);
        _path.eBallState = m_GolfBall2.InCurrStageType;
        Turn.DicBallPath.Add(m_GolfBall2.PID, _path);

		CItemSkillInfo _item;
		_item = new CItemSkillInfo();
		_item.i32ItemID = m_GolfBall1.EquipBallInfo.EquipInfo.i32RefEquipID;
		_item.DicSkillEffectType.Add(EEquipSkillEffectType.DefenseBombCount, (short)m_GolfBall1.BombDefense);
		_item.DicSkillEffectType.Add(EEquipSkillEffectType.DefenseOppAttackCount, (short)m_GolfBall1.BallDefense);
		packet.cResultPlayerTurn.DicItemSkillInfo.Add(m_GolfBall1.PID, _item);

		_item = new CItemSkillInfo();
		_item.i32ItemID = m_GolfBall2.EquipBallInfo.EquipInfo.i32RefEquipID;
		_item.DicSkillEffectType.Add(EEquipSkillEffectType.DefenseBombCount, (short)m_GolfBall2.BombDefense);
		_item.DicSkillEffectType.Add(EEquipSkillEffectType.DefenseOppAttackCount, (short)m_GolfBall2.BallDefense);
		packet.cResultPlayerTurn.DicItemSkillInfo.Add(m_GolfBall2.PID, _item);

		CJewelScore _jewel;
        _jewel = new CJewelScore();
        _jewel.eJewelType = EJewelType.Small;
        _jewel.i64PlayerPID = m_Player1.PID;
        _jewel.i32Score = m_Player1.SmallJewelScore;
        Turn.listJewelScore.Add(_jewel);

        _jewel = new CJewelScore();
        _jewel.eJewelType = EJewelType.Big;
        _jewel.i64PlayerPID = m_Player1.PID;
        _jewel.i32Score = m_Player1.BigJewelScore;
        Turn.listJewelScore.Add(_jewel);

        _jewel = new CJewelScore();
        _jewel.eJewelType = EJewelType.Small;
        _jewel.i64PlayerPID = m_Player2.PID;
        _jewel.i32Score = m_Player2.SmallJewelScore;
        Turn.listJewelScore.Add(_jewel);

        _jewel = new CJewelScore();
        _jewel.eJewelType = EJewelType.Big;
        _jewel.i64PlayerPID = m_Player2.PID;
        _jewel.i32Score = m_Player2.BigJewelScore;
        Turn.listJewelScore.Add(_jewel);

        ItemBoxManager.Instance.GetItemBoxEffect(ref Turn.listObtainItemBox);

        RoundManager.Instance.GetServerSendInfo(ref Turn);

        GameNetworkManager.Instance.StopSendObjectPathCoroutine();

        MiniGolfNetwork.Instance.NotifyResultPlayerTurn(packet);
    }

    void OnResultOpponentPlayerTurnReq(Pack_ResultOpponentPlayerTurn packet)
    {
        StartCoroutine(PlayResultCoroutine(packet));
    }

    /// <summary>
    /// Waits until the streamed ball path has finished playing, then applies the opponent's result.
    /// Entries are applied per PID only when present, and jewel entries with a null value or an
    /// unknown PID are skipped. The score refresh and the applied flag happen even when the packet
    /// carries an error code.
    /// </summary>
    IEnumerator PlayResultCoroutine(Pack_ResultOpponentPlayerTurn packet)
    {
		while (!GameNetworkManager.Instance.IsPacketBallPathComplete)
		{
			yield return null;
		}

		GameNetworkManager.Instance.StopPathCoroutine();

        panelInGameUI.OppenentTurnEndHideUI();

        //not error
		if ((int)packet.eErrorCode == 0)
		{
			var receivedType = packet.cResultOpponentPlayerTurn;

			if (receivedType.DicBallPath.ContainsKey(m_GolfBall1.PID))
			{
				m_GolfBall1.SetPlayResult(receivedType.DicBallPath[m_GolfBall1.PID]);
			}

			if (receivedType.DicBallPath.ContainsKey(m_GolfBall2.PID))
			{
				m_GolfBall2.SetPlayResult(receivedType.DicBallPath[m_GolfBall2.PID]);
			}

			if (receivedType.DicItemSkillInfo.ContainsKey(m_GolfBall1.PID))
			{
				m_GolfBall1.SetPlayResultItemSkillInfo(receivedType.DicItemSkillInfo[m_GolfBall1.PID]);
			}

			if (receivedType.DicItemSkillInfo.ContainsKey(m_GolfBall2.PID))
			{
				m_GolfBall2.SetPlayResultItemSkillInfo(receivedType.DicItemSkillInfo[m_GolfBall2.PID]);
			}

			// ThrowBall is called on whichever player is not the local account, that is, the
			// opponent who sent this result.
			if (!MiniGolfAccountManager.Instance.IsMyPidCheck(m_Player1.PID))
			{
				m_Player1.ThrowBall();
			}
			else
			{
				m_Player2.ThrowBall();
			}

			int jewelCount = receivedType.listJewelScore.Count;
			GolfPlayer _player = null;

			for (int i = 0; i < jewelCount; i++)
			{
				if (receivedType.listJewelScore[i] == null)
					continue;

				if (receivedType.listJewelScore[i].i64PlayerPID == m_Player1.PID)
				{
					_player = m_Player1;
				}
				else if (receivedType.listJewelScore[i].i64PlayerPID == m_Player2.PID)
				{
					_player = m_Player2;
				}
				else
					continue;

				switch (receivedType.listJewelScore[i].eJewelType)
				{
					case EJewelType.Small:
						_player.SmallJewelScore = receivedType.listJewelScore[i].i32Score;
						break;
					case EJewelType.Big:
						_player.BigJewelScore = receivedType.listJewelScore[i].i32Score;
						break;
				}
			}

			ItemBoxManager.Instance.SetItemBoxEffect(ref receivedType.listObtainItemBox);

			RoundManager.Instance.SetServerSendInfo(ref receivedType);

            Utility.SetRandomIndex(receivedType.btRandomIdx);
		}

		panelMiniGolfTop.RefreshScore();

		GameNetworkManager.Instance.IsPacketResultOpponentPlayerTurnApply = true;

        // After one frame, IsMyTurn is forced false so that the restarted ProcessingTurnCoroutine
        // takes its opponent-turn branch.
        yield return null;

		GolfPlayerManager.Instance.IsMyTurn = false;

        if (m_ProcessingTurnCoroutine != null)
        {
            StopCoroutine(m_ProcessingTurnCoroutine);
        }

        m_ProcessingTurnCoroutine = ProcessingTurnCoroutine();

		StartCoroutine(m_ProcessingTurnCoroutine);
    }
    #endregion Multi Game

    #region Tutorial
    /// <summary>
    /// Hooked to the finish screen's next button for tutorial steps 0 to 2. It starts building the
    /// next tutorial round instead of leaving the phase.
    /// </summary>
    void TutorialNextButton()
    {
        panelMiniGolfTop.HideFinshObject();
        panelInGameUI.DeactiveTutorialBalloon();

        StartCoroutine(RoundManager.Instance.CreateTutorialRoundCoroutine());
    }
    #endregion End Tutorial

    #region Notify Event
    void OnNotifyEndMatchEvent(Pack_EndMatch packet)
    {
    	panelInGameUI.QuitStage();

		UIPopupPanelManager.Instance.CloseIngameUIPopup();
		UIPopupPanelManager.Instance.CloseTouchDefence();

        // eResultType is relative to the local account: Win gives the local PID, Lose gives the
        // other player's PID, and Draw gives 0.
        switch (packet.eResultType)
        {
            case EMatchResultType.Win:
                GolfPlayerManager.Instance.WinnerPID = MiniGolfAccountManager.Instance.PID;
                break;
            case EMatchResultType.Lose:
                if (m_Player1.PID == MiniGolfAccountManager.Instance.PID)
                {
                    GolfPlayerManager.Instance.WinnerPID = m_Player2.PID;
                }
                else
                {
                    GolfPlayerManager.Instance.WinnerPID = m_Player1.PID;
                }
                break;
            case EMatchResultType.Draw:
                GolfPlayerManager.Instance.WinnerPID = 0;
                break;

        }

        GolfPlayerManager.Instance.OffsetTrophy = packet.i32OffsetTrophy;
		GolfPlayerManager.Instance.OffsetCoin = packet.i32OffsetCoin;
        GolfPlayerManager.Instance.ObtainVictoryChestInfo = packet.cObtainVictoryChestInfo;
        GolfPlayerManager.Instance.OpponentOffsetTrophy = packet.i32OpponentOffsetTrophy;
        GolfPlayerManager.Instance.IsLeftStage = packet.bIsLeftStage;

		// Jewel scores are overwritten only for the players and types present in the packet;
		// missing entries keep their local values.
		if (packet.DicPlayerJewelScore.ContainsKey(m_Player1.PID))
		{
			if (packet.DicPlayerJewelScore[m_Player1.PID].ContainsKey(EJewelType.Big))
			{
				m_Player1.BigJewelScore = packet.DicPlayerJewelScore[m_Player1.PID][EJewelType.Big];
			}

			if (packet.DicPlayerJewelScore[m_Player1.PID].ContainsKey(EJewelType.Small))
			{
				m_Player1.SmallJewelScore = packet.DicPlayerJewelScore[m_Player1.PID][EJewelType.Small];
			}
		}

		if (packet.DicPlayerJewelScore.ContainsKey(m_Player2.PID))
		{
			if (packet.DicPlayerJewelScore[m_Player2.PID].ContainsKey(EJewelType.Big))
			{
				m_Player2.BigJewelScore = packet.DicPlayerJewelScore[m_Player2.PID][EJewelType.Big];
			}

			if (packet.DicPlayerJewelScore[m_Player2.PID].ContainsKey(EJewelType.Small))
			{
				m_Player2.SmallJewelScore = packet.DicPlayerJewelScore[m_Player2.PID][EJewelType.Small];
			}
		}

		// Both ball counts are set to the same current stroke sent by the server.
		m_Player1.BallCount = packet.i32CurStroke;
		m_Player2.BallCount = packet.i32CurStroke;

		GameEnd(packet.bIsLeftStage);
    }

    /// <summary>
    /// Tutorial progress is reported with the step as it stands, and the step is then incremented
    /// on every game end, inside or outside the tutorial. StopAllCoroutines halts the update,
    /// hide-ball and turn-clock loops, so no further turn logic runs after the finish screen
    /// starts.
    /// </summary>
    void GameEnd(bool leftStage)
    {
        if (MiniGolfAccountManager.Instance.IsTutorialIngame)
        {
            AdJustManager.Instance.AJTutorial_Step((int)MiniGolfAccountManager.Instance.TutorialStep);
            MiniGolfNetwork.Instance.SendTutorialStep((int)MiniGolfAccountManager.Instance.TutorialStep);
        }

        MiniGolfAccountManager.Instance.TutorialStep++;
        MiniGolfAccountManager.Instance.GameEnd();

        StopAllCoroutines();

        if (leftStage)
        {
            panelInGameUI.QuitStage();
        }

        panelMiniGolfTop.OnGameFinish(2f, leftStage);
    }

    /// <summary>
    /// Timeout announced by the server. The local clock and any pending next turn are stopped, and
    /// the timeout animation runs as an opponent timeout, which resolves in TimeOut(true).
    /// </summary>
    public void OnNotifyPlayTurnTimeOut()
    {
        GameNetworkManager.Instance.OnTimeOut();

        StopPlayerTurnTimeCheck();
        m_isNextPlayer = false;
        m_PlyerTimeOutAniCoroutine = PlayerTimeOutAniCoroutine(true);
        StartCoroutine(m_PlyerTimeOutAniCoroutine);
    }

    /// <summary>
    /// true finishes the opponent's timed-out turn directly: it checks for game end or queues the
    /// next round, then acknowledges the server. false sets m_isTimeOut, so UpdateCoroutine
    /// processes a single-game or local turn; an opponent turn is processed here because
    /// UpdateCoroutine skips opponent turns.
    /// </summary>
    public void TimeOut(bool isOppentTimeout)
    {
        if (isOppentTimeout)
        {
            panelInGameUI.SetVisibleOppentTurn(false);
			panelMiniGolfTop.OnPlayerTurnEnd();

            if (GolfPlayerManager.Instance.IsGameEndCheck())
            {
                m_isGameEnd = true;
            }
            else
            {
                NextRoundProcess();
            }

			panelInGameUI.EndDrag(GolfPlayerManager.Instance.GetCurrentPlayerPID(), true);
            m_isTimeOut = false;
            MiniGolfNetwork.Instance.ResultOpponentPlayerTurnAck();
        }
        else
        {
            m_isTimeOut = true;
            panelInGameUI.StopTimeOutCoroutine();

            if (GolfPlayerManager.Instance.IsMultiGameAndOpponent())
            {
                if (m_ProcessingTurnCoroutine != null)
                {
                    StopCoroutine(m_ProcessingTurnCoroutine);
                }
                m_ProcessingTurnCoroutine = ProcessingTurnCoroutine();

				StartCoroutine(m_ProcessingTurnCoroutine);
            }
        }
    }

    /// <summary>
    /// m_isTimeOut is cleared first so the loop runs. It then polls each frame until the panel
    /// reports the timeout animation done, and calls TimeOut exactly once. It also exits without
    /// calling TimeOut if m_isTimeOut becomes true elsewhere.
    /// </summary>
    IEnumerator PlayerTimeOutAniCoroutine(bool isOppentTimeout)
    {
        panelInGameUI.OnTimeOutUI();

        m_isTimeOut = false;

        while (!m_isTimeOut)
        {
            yield return null;

            if (panelInGameUI.IsPlayerTimeOut)
            {
                TimeOut(isOppentTimeout);
                break;
            }
        }

        m_PlyerTimeOutAniCoroutine = null;
    }
    #endregion

    #region Player Turn Time Check
    /// <summary>
    /// Stops both the turn clock and the timeout animation. It runs when each turn is set up and
    /// when the server announces a timeout.
    /// </summary>
    void StopPlayerTurnTimeCheck()
    {
        if (m_PlyerTurnTimeCheckCoroutine != null)
        {
            StopCoroutine(m_PlyerTurnTimeCheckCoroutine);
            m_PlyerTurnTimeCheckCoroutine = null;
        }

        if (m_PlyerTimeOutAniCoroutine != null)
        {
            StopCoroutine(m_PlyerTimeOutAniCoroutine);
            m_PlyerTimeOutAniCoroutine = null;
        }
    }

    /// <summary>
    /// Starts only after the turn-change UI is set and next play is allowed, and consumes the UI
    /// flag. Each frame it updates the timer display and ends when the ball is thrown. The warning
    /// animation plays once at 5 s or less, so a value of 4.8 triggers it; at 0 or below the
    /// timeout animation starts.
    /// </summary>
    IEnumerator PlyerTurnTimeCheck()
    {
        while (!panelMiniGolfTop.IsTurnChangeUISet || !GolfPlayerManager.Instance.IsNextPlayPossible)
        {
            yield return null;
        }

        panelMiniGolfTop.IsTurnChangeUISet = false;

        panelMiniGolfTop.OnPlayerTurnChange();

		bool timecheck = false;
		bool isMyTurn = GolfPlayerManager.Instance.IsMyTurn;

		while (true)
		{
			panelMiniGolfTop.OnPlayerTurnTimeCheck();

			if (GolfBallController.Instance.IsBallThrow)
			{
				panelInGameUI.EndPlayeTimeAni();
				break;
			}

			if (GolfPlayerManager.Instance.PlayerRemainTime <= 0)
			{
				// Only single games and the local turn start the timeout animation here; an
				// opponent's timeout arrives from the server through OnNotifyPlayTurnTimeOut.
				if (GolfPlayerManager.Instance.IsSingleGameOrMyTurn())
				{
					if (m_PlyerTimeOutAniCoroutine != null)
					{
						StopCoroutine(m_PlyerTimeOutAniCoroutine);
					}

					m_PlyerTimeOutAniCoroutine = PlayerTimeOutAniCoroutine(false);
					StartCoroutine(m_PlyerTimeOutAniCoroutine);
				}
				break;
			}
			else
			{
				if (!timecheck && GolfPlayerManager.Instance.PlayerRemainTime <= 5f)
				{
					panelInGameUI.OnPlayTimeAni();
					panelMiniGolfTop.SetTimeBarSprite();
					timecheck = true;
				}
			}

			yield return null;
		}

        m_PlyerTurnTimeCheckCoroutine = null;
    }
    #endregion

    #region Send Result Single Match
    /// <summary>
    /// Used for single games after the tutorial. GolfPlayerManager fills in the packet, and the
    /// server's reply arrives at OnNotifySingleEndMatchEvent.
    /// </summary>
    private void SendResultSingleMatch()
    {
        var _packet = new Pack_EndAIMultiMatch();

        GolfPlayerManager.Instance.GetSingleMatchResult(ref _packet);

        MiniGolfNetwork.Instance.SendResultSingleMatch(_packet);
    }

    /// <summary>
    /// Maps the result to WinnerPID and copies rewards the same way as the multiplayer handler.
    /// Unlike that handler, it neither quits the stage first nor sets the players' ball counts.
    /// </summary>
    void OnNotifySingleEndMatchEvent(Pack_ResultEndSingleMatch packet)
    {
        UIPopupPanelManager.Instance.CloseIngameUIPopup();
        UIPopupPanelManager.Instance.CloseTouchDefence();

        switch (packet.eResultType)
        {
            case EMatchResultType.Win:
                GolfPlayerManager.Instance.WinnerPID = MiniGolfAccountManager.Instance.PID;
                break;
            case EMatchResultType.Lose:
                if (m_Player1.PID == MiniGolfAccountManager.Instance.PID)
                {
                    GolfPlayerManager.Instance.WinnerPID = m_Player2.PID;
                }
                else
                {
                    GolfPlayerManager.Instance.WinnerPID = m_Player1.PID;
                }
                break;
            case EMatchResultType.Draw:
                GolfPlayerManager.Instance.WinnerPID = 0;
                break;

        }

        GolfPlayerManager.Instance.OffsetTrophy = packet.i32OffsetTrophy;
        GolfPlayerManager.Instance.OffsetCoin = packet.i32OffsetCoin;
        GolfPlayerManager.Instance.ObtainVictoryChestInfo = packet.cObtainVictoryChestInfo;
        GolfPlayerManager.Instance.OpponentOffsetTrophy = packet.i32OpponentOffsetTrophy;
        GolfPlayerManager.Instance.IsLeftStage = packet.bIsLeftStage;

        if (packet.DicPlayerJewelScore.ContainsKey(m_Player1.PID))
        {
            if (packet.DicPlayerJewelScore[m_Player1.PID].ContainsKey(EJewelType.Big))
            {
                m_Player1.BigJewelScore = packet.DicPlayerJewelScore[m_Player1.PID][EJewelType.Big];
            }

            if (packet.DicPlayerJewelScore[m_Player1.PID].ContainsKey(EJewelType.Small))
            {
                m_Player1.SmallJewelScore = packet.DicPlayerJewelScore[m_Player1.PID][EJewelType.Small];
            }
        }

        if (packet.DicPlayerJewelScore.ContainsKey(m_Player2.PID))
        {
            if (packet.DicPlayerJewelScore[m_Player2.PID].ContainsKey(EJewelType.Big))
            {
                m_Player2.BigJewelScore = packet.DicPlayerJewelScore[m_Player2.PID][EJewelType.Big];
            }

            if (packet.DicPlayerJewelScore[m_Player2.PID].ContainsKey(EJewelType.Small))
            {
                m_Player2.SmallJewelScore = packet.DicPlayerJewelScore[m_Player2.PID][EJewelType.Small];
            }
        }

        GameEnd(packet.bIsLeftStage);
    }
    #endregion
}
