/*
 * Keeps the match state for a two-player, turn-based golf game: the registered players, turn and
 * round counters, hole-in records, the turn deadline and the winner. The turn counter's parity
 * picks the active player, with even turns on index 0 and odd turns on index 1, and the round is
 * derived from it. Turns advance locally through NextPlayer or from a server packet through
 * StartPlayerTurn, and both set a deadline measured against MiniGolfNetwork's server time.
 * InitGameInfo resets everything and must run before players are registered. SetGameEnd,
 * IsGameEndCheck and SetWinnerPID settle the result, which the Get…MatchResult methods copy into
 * outgoing packets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniGolfKing.Protocol;

public class GolfPlayerManager : MonoBehaviourObject
{
	//////////////////////////////
	///네트워크 유저 정보에 관한 코드 /// Multi(Network), Single(Local)
	//////////////////////////////
	private int m_MaxRound = 10;
	
	/// <summary>
	/// Sorted so the first player sits at index 0; many methods index [0], [1] or [m_CurrTurn%2]
	/// directly and expect both players registered.
	/// </summary>
	List<GolfPlayer> m_listGamePlayers = new List<GolfPlayer>();

	/// <summary>
	/// Zero-based count of turns taken; even means the first player's turn.
	/// </summary>
	int m_CurrTurn;
	bool m_StartTurn;
	int m_CurrRound;
	
	/// <summary>
	/// PIDs that have holed in, kept free of duplicates by SetGameEnd.
	/// </summary>
	List<long> m_HoleInUID = new List<long>();
	bool m_isGameEnd;
	long m_WinnerPID;
	/// <summary>
	/// Turn length in seconds; InitGameInfo replaces it with the configured value.
	/// </summary>
	float m_PlayerTurnTime = 40f;
	
	/// <summary>
	/// Absolute deadline of the current turn in server time.
	/// </summary>
	System.DateTime m_RemainTime;	
	
	public float PlayerTurnTime
	{
		get
		{
			return m_PlayerTurnTime;
		}
	}
	
	/// <summary>
	/// Fraction of the turn left, for example 10 seconds remaining of 40 gives 0.25; it turns
	/// negative once the deadline passes.
	/// </summary>
	public float PlayerTurnTimeCheck 
	{ 
		get 
		{
			return PlayerRemainTime / PlayerTurnTime; 
		}
	} 
	public float PlayerRemainTime { get { return (float)(m_RemainTime - MiniGolfNetwork.Instance.ServerTime).TotalSeconds; } }
	
	public int MaxRound
	{
		get
		{
			return m_MaxRound;
		}
		set
		{
			m_MaxRound = value;
		}
	}
	
	public long WinnerPID
	{
		get
		{
			return m_WinnerPID;
		}
		set
		{
			m_WinnerPID = value;
		}
	}
	
	bool m_bIsLeftStage = false; // 스테이지에서 나갔는지 (퇴장패 처리를 위해)
	public bool IsLeftStage
	{
		get { return m_bIsLeftStage; }
		set { m_bIsLeftStage = value; }
	}
	
	private int			m_offsetTrophy = 0;
	public int OffsetTrophy
	{
		get { return m_offsetTrophy; }
		set { m_offsetTrophy = value; }
	}
	
	private int			m_offsetCoin = 0;
	public int OffsetCoin
	{
		get { return m_offsetCoin; }
		set { m_offsetCoin = value; }
	}
	
	private int				m_OpponentOffsetTrophy				= 0;
	private CVictoryTreasureChest	m_cObtainVictoryChestInfo		= new CVictoryTreasureChest();
	private CPlayerProfileInfo		m_RivalProfile;
	
	public int OpponentOffsetTrophy
	{
		get { return m_OpponentOffsetTrophy; }
		set { m_OpponentOffsetTrophy = value; }
	}
	
	public CVictoryTreasureChest ObtainVictoryChestInfo
	{
		get { return m_cObtainVictoryChestInfo; }
		set { m_cObtainVictoryChestInfo = value; }
	}
	
	//////////////////////////////
	///네트워크 유저 정보에 관한 코드 /// Multi(Network), Single(Local)
	//////////////////////////////
	
	//////////////////////////////
	///턴제 게임에 관한 코드 /// Multi(Network), Single(Local)
	//////////////////////////////
   	private static GolfPlayerManager s_instance = null;
	
	/// <summary>
	/// IsMultiGame and IsSingleGame each match only their own value, so any other stage type makes
	/// both false.
	/// </summary>
	CommonDefine.StageTypes m_StageType = CommonDefine.StageTypes.Single;
	
	public int CurrRound { get { return m_CurrRound; } }
	public int CurrTurn { get { return m_CurrTurn; } }
	public bool IsStartTurn { set { m_StartTurn = value; } }
	public bool IsGameEnd { get { return m_isGameEnd; } }
	
	bool m_isMyTurn = false;
	public bool IsMyTurn { get { return m_isMyTurn; } set { m_isMyTurn = value; } }
	
	/// <summary>
	/// True in single games at round m_MaxRound, and in every mode as soon as any player has holed
	/// in.
	/// </summary>
	public bool IsLastRound
	{
		get
		{
			if( IsSingleGame() && (m_MaxRound == m_CurrRound))
				return true;
			
			for( int i = 0; i < m_listGamePlayers.Count;  ++i )
			{
				if( null == m_listGamePlayers[i])
					continue;
				
				if( m_listGamePlayers[i].IsHoleIn )
					return true;
			}
			
			return false;
		}
	}

	bool m_isNextPlayPossible = false;
	public bool IsNextPlayPossible
	{
		get
		{
			return m_isNextPlayPossible;
		}
		set
		{
			m_isNextPlayPossible = value;
		}
	}
	
	///////////////////////////////
	///턴제 게임에 관한 코드 /// Multi(Network), Single(Local)
	///////////////////////////////
	
	
	///////////////////////////////
	///프로필에 관한 코드 /// Multi(Network), Single(Local)
	///////////////////////////////
	public static GolfPlayerManager Instance
	{
		get
		{
			if( null == s_instance )
			{
				s_instance = FindObjectOfType( typeof(GolfPlayerManager) ) as GolfPlayerManager;
				
				if( null == s_instance )
				{
					s_instance = Utility.EditmodeCreateGameObject<GolfPlayerManager>( "GolfPlayerManager" );
				}
			}
			
			return s_instance;
		}	
	}
	
	public CPlayerProfileInfo RivalProfile
	{
		get
		{
			return m_RivalProfile;
		}
		set
		{
			m_RivalProfile = value;
		}
	}
	
	///////////////////////////////
	///프로필에 관한 코드 /// Multi(Network), Single(Local)
	///////////////////////////////
	
	void Awake()
	{
		s_instance = this;
	}
	
	public bool IsMultiGame()
	{
		switch( m_StageType )
		{
		case CommonDefine.StageTypes.Multi:
			return true;
		}
		return false;
	}
	
	public bool IsMultiGameAndMyTurn()
	{
		if( IsMultiGame() && m_isMyTurn )
			return true;
		return false;
	}
	
	public bool IsMultiGameAndOpponent()
	{
		if( IsMultiGame() && !m_isMyTurn )
			return true;
		return false;
	}
	
	public bool IsSingleGame()
	{
		switch( m_StageType )
		{
		case CommonDefine.StageTypes.Single:
			return true;
		}
		return false;
	}
	
	public bool IsSingleGameOrMyTurn()
	{
		if(IsSingleGame() || m_isMyTurn)
			return true;
		
		return false;
	}
	
	public void SetStageType(CommonDefine.StageTypes type)
	{
		m_StageType = type;
	}
	
	/// <summary>
	/// Also clears the player list and rival profile, so RegisterPlayer must come after this call.
	/// </summary>
	public void InitGameInfo()
	{
		m_isNextPlayPossible = false;
		
		m_HoleInUID.Clear();
		m_isGameEnd = false;
		m_isMyTurn = false;
		m_CurrRound = 1;
		m_MaxRound = 10;
		m_CurrTurn = 0;
		m_StartTurn = false;
		m_WinnerPID = 0;
		
		m_listGamePlayers.Clear();
		m_RivalProfile = null;
		m_PlayerTurnTime = DataManager.Instance.GetCommonConfig<float>("PlayerTurnTime");
	}

	/// <summary>
	/// Single games end on a hole-in or on reaching m_MaxRound, multi games only on a hole-in;
	/// either way, only once IsAllTurnEnd confirms the round's closing turn.
	/// </summary>
	public bool IsGameEndCheck()
	{
		if(IsSingleGame())
		{
			if((m_isGameEnd || m_MaxRound == m_CurrRound))
				return IsAllTurnEnd();
		
			return false;
		}

		if(m_isGameEnd)
			return IsAllTurnEnd();

		return false;
	}

	/// <summary>
	/// Records the hole-in both in m_HoleInUID and on the player itself, then flags the game as
	/// ending.
	/// </summary>
	public void SetGameEnd(long pid)
	{
		if(!m_HoleInUID.Contains( pid ))
			m_HoleInUID.Add( pid );
		
		GolfPlayer player = GetPlayer( pid );
		if(null != player)
			player.IsHoleIn = true;

		m_isGameEnd = true;
	}
	
	public void SetRemainTime(float addSecond)
	{
		m_RemainTime = MiniGolfNetwork.Instance.ServerTime.AddSeconds(addSecond);
	}

	/// <summary>
	/// Tutorial steps up to Step2 advance by two, keeping the turn even so only the first player
	/// plays; otherwise by one. Round is turn/2+1: turns 0 and 1 give round 1, turn 2 gives round
	/// 2.
	/// </summary>
	public void NextPlayer()
	{
		if(MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step2)
		{
			m_CurrTurn += 2;
			m_CurrRound = (m_CurrTurn / 2 ) + 1;
		}
		else
		{
			++m_CurrTurn;
			m_CurrRound = (m_CurrTurn / 2 ) + 1;
		}

		int skillAddSecond = 0;
		EquipItemInfo itemInfo = EquipManager.Instance.GetMyEquipClubItemToType(CommonDefine.ClubTypes.Glove);
		if(null != itemInfo && null != itemInfo.EquipInfo)
		{
			// TryGetValue leaves skillAddSecond at 0 when the skill is absent.
			itemInfo.EquipInfo.DicSkills.TryGetValue(EEquipSkillEffectType.IncreaseTrunTime, out skillAddSecond );
		}
		// Integer division truncates: a skill value of 1500 adds 1 second, 999 adds none.
		SetRemainTime( m_PlayerTurnTime + (skillAddSecond/1000));

		m_isNextPlayPossible = true;
	}
	
	/// <summary>
	/// Takes the round from the stroke field and the turn as the total turn count minus one; the
	/// expiry value is read as DateTime ticks.
	/// </summary>
	public void StartPlayerTurn(MiniGolfKing.Protocol.Pack_StartPlayerTurn cNotifyPacket)
	{
		m_CurrRound = cNotifyPacket.i32CurStroke;
		m_CurrTurn = cNotifyPacket.i32TotalTurnCnt-1;
		
		m_RemainTime = new DateTime(cNotifyPacket.i64ExpireTurnTick);
		
		m_isNextPlayPossible = true;
		m_StartTurn = true;
	}
	
	/// <summary>
	/// The player other than the leaver wins; any PID that is not player 1's makes player 1 the
	/// winner.
	/// </summary>
	public void SetWinnerPID(long leftStagePid)
	{
		GolfPlayer p1 = GetPlayer(CommonDefine.PlayerTurn.Player1);
		GolfPlayer p2 = GetPlayer(CommonDefine.PlayerTurn.Player2);
		
		if(null == p1 || null == p2)
			return;
		
		if(leftStagePid == p1.PID)
			m_WinnerPID = p2.PID;
		else
			m_WinnerPID = p1.PID;
	}
	
	/// <summary>
	/// If exactly one player holed in, that player wins; otherwise the higher TotalScore wins and a
	/// tie leaves the winner at 0.
	/// </summary>
	public void SetWinnerPID()
	{
		GolfPlayer p1 = GetPlayer(CommonDefine.PlayerTurn.Player1);
		GolfPlayer p2 = GetPlayer(CommonDefine.PlayerTurn.Player2);
		
		if(null == p1 || null == p2)
			return;
		
		if((p1.IsHoleIn && p2.IsHoleIn) || ( !p1.IsHoleIn && !p2.IsHoleIn) )
		{
			if(p1.TotalScore > p2.TotalScore)
				m_WinnerPID = p1.PID;
			else if(p2.TotalScore > p1.TotalScore)
				m_WinnerPID = p2.PID;
			else
				m_WinnerPID = 0;
		}
		else if(p1.IsHoleIn)
		{
			m_WinnerPID = p1.PID;
		}
		else
		{
			m_WinnerPID = p2.PID;
		}
	}

	/// <summary>
	/// Returns an empty string when no registered player has the winner PID, as after a tie.
	/// </summary>
	public string GetWinPlayerName()
	{
		GolfPlayer p = GetPlayer( m_WinnerPID );
		return (null == p) ? string.Empty : p.Name;
	}

	public int GetPlayerBallCount(long pid)
	{
		for(int i=0; i < m_listGamePlayers.Count; ++i)
		{
			if( null == m_listGamePlayers[i] )
				continue;
		
			if(m_listGamePlayers[i].PID == pid)
				return m_listGamePlayers[i].BallCount;
		}

		return 0;
	}

	/// <summary>
	/// Checks turn against the enum range but not the list length, so a player must exist at that
	/// index.
	/// </summary>
	public long GetPlayerPID(CommonDefine.PlayerTurn turn)
	{
		if(turn < 0 || turn >= CommonDefine.PlayerTurn.Max )
			return 0;

		return m_listGamePlayers[(int)turn].PID;
	}

	public GolfPlayer GetPlayer(long pid)
	{
		for(int i=0; i < m_listGamePlayers.Count; ++i)
		{
			if( null == m_listGamePlayers[i] )
				continue;
			
			if(m_listGamePlayers[i].PID == pid)
				return m_listGamePlayers[i];
		}

		return null;
	}
	
	public int GetPlayerCurrBallID(long pid)
	{
		GolfPlayer player = GetPlayer(pid);

		return (null == player) ? 0 : player.CurrBallID;
	}

	public GolfPlayer GetPlayer(CommonDefine.PlayerTurn turn)
	{
		if( m_listGamePlayers.Count <= 0 )
			return null;

		if(turn < 0 || turn >= CommonDefine.PlayerTurn.Max )
			return null;
		
		return m_listGamePlayers[(int)turn];
	}
	
	public bool Is1PPlayer(long pid)
	{
		if( m_listGamePlayers.Count <= 0 )
			return false;
		
		return (m_listGamePlayers[0].PID == pid);
	}

	/// <summary>
	/// Returns the IsURLTexture flag of the player whose turn it is.
	/// </summary>
	public bool IsCurrentPlayerAI()
	{
		if( m_listGamePlayers.Count <= 0 )
			return false;
		
		return m_listGamePlayers[m_CurrTurn%2].IsURLTexture;
	}

	public GolfPlayer GetCurrentPlayer()
	{
		if( m_listGamePlayers.Count <= 0 )
			return null;

		return m_listGamePlayers[m_CurrTurn%2];
	}
	
	public long GetCurrentPlayerPID()
	{
		if( m_listGamePlayers.Count <= 0 )
			return 0;

		return m_listGamePlayers[m_CurrTurn%2].PID;
	}

	public bool Is1PTurn()
	{
		return (m_CurrTurn % 2 == 0); 
	}

	/// <summary>
	/// In the tutorial, the round closes on an even turn or a first-player hole-in; otherwise on an
	/// odd turn or a second-player hole-in.
	/// </summary>
	public bool IsAllTurnEnd()
	{
		if(MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step2)
			return ((m_CurrTurn % 2 == 0) || m_listGamePlayers[0].IsHoleIn);
		
		return ((m_CurrTurn % 2 == 1) || m_listGamePlayers[1].IsHoleIn);
	}
	
	/// <summary>
	/// An empty name is replaced by the PID as text; the list is re-sorted so the player flagged
	/// IsFirst moves to index 0.
	/// </summary>
	public void RegisterPlayer(long pid, int ballID, string name, bool isFirstPlayer, int trophy, string facebookid, string strCountryCode, bool ai=false)
	{
		if(string.IsNullOrEmpty(name))
			name = pid.ToString();

		GolfPlayer player = new GolfPlayer();
		player.Init( pid, ballID, name, isFirstPlayer, trophy, facebookid, strCountryCode, ai );

		m_listGamePlayers.Add( player );
		
		m_listGamePlayers.Sort( (p1, p2) =>
		{
			if( p1.IsFirst )
				return -1;
			
			return 1;
		});
	}
	
	/// <summary>
	/// The given PID receives isFirstPlayer and every other player the opposite, then the list is
	/// re-sorted.
	/// </summary>
	public void SetIsFirst(long pid, bool isFirstPlayer)
	{
		for(int i=0; i < m_listGamePlayers.Count; ++i)
		{
			if(m_listGamePlayers[i].PID == pid)
			{
				m_listGamePlayers[i].SetIsFirst(isFirstPlayer);
			}
			else
				m_listGamePlayers[i].SetIsFirst(!isFirstPlayer);
		}
		
		m_listGamePlayers.Sort( (p1, p2) =>
		{
			if( p1.IsFirst )
				return -1;
			
			return 1;
		});
	}
	
	/// <summary>
	/// Removes only the first player with that PID.
	/// </summary>
	public void UnregisterPlayer(long pid)
	{
		for(int i=0; i < m_listGamePlayers.Count; ++i)
		{
			if(m_listGamePlayers[i].PID == pid)
			{							
				m_listGamePlayers.Remove( m_listGamePlayers[i] );
				break;
			}
		}
	}	
	
	/// <summary>
	/// Consults m_HoleInUID, not the player's own IsHoleIn flag.
	/// </summary>
	public bool IsHoleInPlayer( GolfPlayer player )
	{
		if(null == player)
			return false;
			
		if(!m_HoleInUID.Contains( player.PID ))
			return false;
		
		return true;
	}
	
	/// <summary>
	/// First non-null player whose PID is not the local account's.
	/// </summary>
	public GolfPlayer GetRivalPlayer()
	{
		for(int i=0; i < m_listGamePlayers.Count; ++i)
		{
			if(null == m_listGamePlayers[i])
				continue;

			if(!MiniGolfAccountManager.Instance.IsMyPidCheck(m_listGamePlayers[i].PID))
				return m_listGamePlayers[i];
		}

		return null;
	}


	/// <summary>
	/// Stroke is the current round; each player's small and big jewel scores are keyed by PID, and
	/// Dictionary.Add throws if the packet already holds that PID, so fill each packet once.
	/// </summary>
	public void GetSingleMatchResult(ref Pack_EndAIMultiMatch packet)
	{
		packet.cResultAIMultiMatch.i32Stroke = CurrRound;
		for( int i = 0; i < m_HoleInUID.Count; ++i )
			packet.cResultAIMultiMatch.listPlayerHoleIn.Add( m_HoleInUID[i] );

		Dictionary<EJewelType, int> dicJewel= null;
		for( int i = 0; i < m_listGamePlayers.Count; ++i )
		{
			dicJewel = new Dictionary<EJewelType, int>();
			dicJewel.Add( EJewelType.Small, m_listGamePlayers[i].SmallJewelScore );
			dicJewel.Add( EJewelType.Big, m_listGamePlayers[i].BigJewelScore );
			packet.cResultAIMultiMatch.DicPlayerJewelScore.Add( m_listGamePlayers[i].PID, dicJewel );
		}
	}

	/// <summary>
	/// Same fill as GetSingleMatchResult, for the packet sent when leaving an AI match.
	/// </summary>
	public void GetLeaveSingleMatchResult(ref Pack_LeaveStageForAIMatch packet)
	{
		packet.cResultAIMultiMatch.i32Stroke = CurrRound;
		for( int i = 0; i < m_HoleInUID.Count; ++i )
			packet.cResultAIMultiMatch.listPlayerHoleIn.Add( m_HoleInUID[i] );

		Dictionary<EJewelType, int> dicJewel= null;
		for( int i = 0; i < m_listGamePlayers.Count; ++i )
		{
			dicJewel = new Dictionary<EJewelType, int>();
			dicJewel.Add( EJewelType.Small, m_listGamePlayers[i].SmallJewelScore );
			dicJewel.Add( EJewelType.Big, m_listGamePlayers[i].BigJewelScore );
			packet.cResultAIMultiMatch.DicPlayerJewelScore.Add( m_listGamePlayers[i].PID, dicJewel );
		}
	}
}
