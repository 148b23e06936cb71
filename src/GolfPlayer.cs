/*
 * Holds one golfer's match state: identity, per-hole scoring counters and a map from club or ball
 * type to the equipment in use. Init resets the counters, creates the ball and fills the map. The
 * local player's gear comes from their own equipment, an opponent's from the opponent data, or
 * else a default built from grade-1 table records. SetChanegeClub later swaps entries, and the
 * stat getters read the entry for m_CurrClubType, so Init must run before them.
 */
using System.Collections.Generic;

public class GolfPlayer
{
	private long m_PID;
	private string m_UID = string.Empty;		
	private string m_Name = string.Empty;
	private string m_FacebookID = string.Empty;
	private string m_CountryCode = string.Empty;
	private int m_CurrBallID;
	private CommonDefine.ClubTypes m_CurrClubType;
	/// <summary>
	/// After Init this holds entries only for Ball, Driver, Iron, Wedge and Putter; lookups for
	/// other types find nothing.
	/// </summary>
	private Dictionary<CommonDefine.ClubTypes, EquipItemInfo> m_EquipInfos = new Dictionary<CommonDefine.ClubTypes, EquipItemInfo>();
	private int m_Trophy;
	private bool m_isFirst;
	private int m_BallCount;
	private int m_BallScore;	
	private int m_SmallJewelScore;	
	private int m_BigJewelScore;
	private int m_SmallCoinScroe;	
	private int m_BigCoinScore;
	private int m_SmallCoinCount;	
	private int m_BigCoinCount;
	private bool m_isHoleIn;
	private bool m_isAI;

	public GolfPlayer() {
	}

	public bool IsURLTexture {
		get{
			// True only for an AI player whose FacebookID contains the text "http"; human players
			// always get false.
			if( m_isAI && m_FacebookID != null && m_FacebookID.Contains("http") )
				return true;
			else
				return false;
		}
	}

	public CommonDefine.ClubTypes CurrClubType {
		get { return m_CurrClubType; }
		set { m_CurrClubType = value; }
	}

	public string UID {
		get { return m_UID; }
	}

	public long PID {
		get { return m_PID; }
	}

	public int CurrBallID {
		get { return m_CurrBallID; }
	}

	public int BallCount
	{
		get { return m_BallCount; }
		set { m_BallCount = value; }
	}

	public int TotalScore
	{
		// Ball score plus both jewel scores; coin scores are kept apart in TotalCoinScore.
		get { return BallScore + TotalJewelScore; }
	}

	public int BallScore
	{
		get { return m_BallScore; }
		// Assignment adds to the stored score instead of replacing it: setting 50 and then 30
		// reads back 80, and only Init puts it back to 0.
		set { m_BallScore += value; }
	}

	public int TotalCoinScore
	{
		get { return m_SmallCoinScroe + m_BigCoinScore; }
	}

	public int SmallCoinCount
	{
		get { return m_SmallCoinCount; }
		set { m_SmallCoinCount = value; }
	}

	public int SmallCoinScore
	{
		get { return m_SmallCoinScroe; }
		set { m_SmallCoinScroe = value; }
	}

	public int BigCoinCount
	{
		get { return m_BigCoinCount; }
		set { m_BigCoinCount = value; }
	}

	public int BigCoinScore
	{
		get { return m_BigCoinScore; }
		set { m_BigCoinScore = value; }
	}

	public int TotalJewelScore
	{
		get { return m_SmallJewelScore + m_BigJewelScore; }
	}

	public int SmallJewelScore
	{
		get { return m_SmallJewelScore; }
		set { m_SmallJewelScore = value; }
	}

	public int BigJewelScore
	{
		get { return m_BigJewelScore; }
		set { m_BigJewelScore = value; }
	}

	public bool IsFirst
	{
		get { return m_isFirst; }
	}

	public bool IsHoleIn {
		get { return m_isHoleIn; }
		set { m_isHoleIn = value; }
	}

	public string Name {
		get { return m_Name; }
	}

    public int Trophy {
        get { return m_Trophy; }
    }

    public string FacebookID {
        get { return m_FacebookID; }
    }

	public string CountryCode {
		get { return m_CountryCode; }
	}

	/// <summary>
	/// SetBallID runs before the equipment map is filled and creates the ball through
	/// GolfBallController.
	/// </summary>
	public void Init(long pid, int ballID, string name, bool isFirst, int trophy, string facebookid, string strCountryCode, bool ai )
	{
		m_PID = pid;
        m_Name = name;
		m_isFirst = isFirst;
		m_BallCount = 0;
		m_BallScore = 0;
		m_SmallJewelScore = 0;
		m_BigJewelScore = 0;
		m_SmallCoinScroe = 0;
		m_BigCoinScore = 0;
		m_SmallCoinCount = 0;
		m_BigCoinCount = 0;
		m_isHoleIn = false;
        m_Trophy = trophy;
        m_FacebookID = facebookid;
		m_CountryCode = strCountryCode;
		m_isAI = ai;
		SetBallID (ballID);
		// Cleared before the loop because Dictionary.Add throws on a key that is already present.
		m_EquipInfos.Clear();
		EquipItemInfo tmp = null;
		// Walks every value from None up to Max; only the five equipment cases below add an entry,
		// the rest hit default and continue.
		for(CommonDefine.ClubTypes type = CommonDefine.ClubTypes.None; type < CommonDefine.ClubTypes.Max; ++type )
		{
			switch(type) {
			case CommonDefine.ClubTypes.Ball:
			case CommonDefine.ClubTypes.Driver:
			case CommonDefine.ClubTypes.Iron:
			case CommonDefine.ClubTypes.Wedge:
			case CommonDefine.ClubTypes.Putter:
			{
				// The local player's equipment comes from their own account; anyone else is read
				// from the opponent data.
				if (MiniGolfAccountManager.Instance.IsMyPidCheck(m_PID)) {
					tmp = EquipManager.Instance.GetMyEquipClubItemToType(type);
				} else {

					tmp = EquipManager.Instance.GetOpponentEquipInfo(type);

					// No opponent data for this type, so a default is built from the first table
					// record of this type with Grade 1, using its level-1 stat row.
					if (tmp == null)
					{
						tmp = new EquipItemInfo();

						CommonDefine.ClubTypes _currentType = CommonDefine.ClubTypes.None;

						foreach (ReferenceTable.CRefEquip rec in DataManager.Instance.DicGolfClubInfos.Values)
						{
							_currentType = (CommonDefine.ClubTypes)rec.EquipType;
							if (_currentType == type && rec.Grade == 1)
							{
								tmp.EquipTableInfo = rec;
								tmp.EquipInfo = new CEquipItemInfo();
								tmp.EquipStatInfo = DataManager.Instance.GetGolfClubStatData (rec.StatLevelGroupID, 1);
								// Balls get Attack and Defense, clubs get Power, Sensitivity,
								// Jump, TopSpin and DownSpin; a missing stat row fills the same
								// keys with 0.
								if (tmp.EquipStatInfo != null)
								{
									if (_currentType == CommonDefine.ClubTypes.Ball)
									{
										tmp.EquipInfo.DicStats = new Dictionary<EEquipStatType, int>();
										tmp.EquipInfo.DicStats.Add(EEquipStatType.Attack, tmp.EquipStatInfo.Attack);
										tmp.EquipInfo.DicStats.Add(EEquipStatType.Defense, tmp.EquipStatInfo.Defense);
									}
									else
									{
										tmp.EquipInfo.DicStats = new Dictionary<EEquipStatType, int>();
										tmp.EquipInfo.DicStats.Add(EEquipStatType.Power, tmp.EquipStatInfo.Power);
										tmp.EquipInfo.DicStats.Add(EEquipStatType.Sensitivity, tmp.EquipStatInfo.Sensitivity);
										tmp.EquipInfo.DicStats.Add(EEquipStatType.Jump, tmp.EquipStatInfo.Jump);
										tmp.EquipInfo.DicStats.Add(EEquipStatType.TopSpin, tmp.EquipStatInfo.TopSpin);
										tmp.EquipInfo.DicStats.Add(EEquipStatType.DownSpin, tmp.EquipStatInfo.DownSpin);
									}
								}
								else
								{
									if (_currentType == CommonDefine.ClubTypes.Ball)
									{
										tmp.EquipInfo.DicStats = new Dictionary<EEquipStatType, int>();
										tmp.EquipInfo.DicStats.Add(EEquipStatType.Attack, 0);
										tmp.EquipInfo.DicStats.Add(EEquipStatType.Defense, 0);
									}
									else
									{
										tmp.EquipInfo.DicStats = new Dictionary<EEquipStatType, int>();
										tmp.EquipInfo.DicStats.Add(EEquipStatType.Power, 0);
										tmp.EquipInfo.DicStats.Add(EEquipStatType.Sensitivity, 0);
										tmp.EquipInfo.DicStats.Add(EEquipStatType.Jump, 0);
										tmp.EquipInfo.DicStats.Add(EEquipStatType.TopSpin, 0);
										tmp.EquipInfo.DicStats.Add(EEquipStatType.DownSpin, 0);
									}
								}
								// Stops at the first match; if no record matches, tmp stays an
								// EquipItemInfo with no table or stat data.
								break;
							}
						}
					}
					else
					{
						tmp = EquipManager.Instance.GetOpponentEquipInfo(type);
					}
				}
				m_EquipInfos.Add (type, tmp);

			}
			break;
			default :continue;
			}
		}
		// After Init the current club is always the Driver.
		m_CurrClubType = CommonDefine.ClubTypes.Driver;
	}

	public void SetChanegeClub(CommonDefine.ClubTypes _type)
	{
		// A ball change leaves m_EquipInfos alone; it refreshes the ball object, the top panel and
		// m_CurrBallID from the newly equipped ball.
		if(_type == CommonDefine.ClubTypes.Ball)
		{
			EquipItemInfo ballItem = null;
			if( MiniGolfAccountManager.Instance.IsMyPidCheck(m_PID) == true )
			{
				ballItem = EquipManager.Instance.GetEqiupBall();
			}
			else
			{
				ballItem = EquipManager.Instance.GetOpponentEquipInfo(CommonDefine.ClubTypes.Ball);
			}
			GolfBallController.Instance.GetGolfBall(m_PID).SetBallChange(m_PID, ballItem.EquipInfo.i32RefEquipID, ballItem);
			PrefabManager.Instance.panelMiniGolfTop.SetChangeBall(ballItem);
			m_CurrBallID = ballItem.EquipInfo.i32RefEquipID;
		}
		else
		{
			EquipItemInfo tmp = null;
			if( MiniGolfAccountManager.Instance.IsMyPidCheck(m_PID) == true )
			{
				tmp = EquipManager.Instance.GetMyEquipClubItemToType(_type);
			}
			else
			{
				tmp = EquipManager.Instance.GetOpponentEquipInfo(_type);
			}

			// The entry is replaced for any club type, but the panel and the ball's club info are
			// refreshed only when that type is the club in hand.
			m_EquipInfos[_type] = tmp;
			if(_type == CurrClubType)
            {
                PrefabManager.Instance.panelMiniGolfTop.SelectClub(m_EquipInfos[_type]);
				GolfBallController.Instance.GetGolfBall(m_PID).EquipClubInfo = tmp;
			}
		}
	}

	public void StealScore(int point)
	{
		// Takes the whole amount from one pool, small jewels first, never split: with small 30,
		// big 100 and point 50 the big pool drops to 50; with both under 50 nothing changes.
		if(m_SmallJewelScore >= point)
        {
            m_SmallJewelScore -= point;
        }
        else if(m_BigJewelScore >= point)
        {
            m_BigJewelScore -= point;
        }
			
	}

	public void SetBallID(int id) {
		m_CurrBallID = id;
		GolfBallController.Instance.CreateBall(m_PID, id);
	}

	public void SetIsFirst(bool isFirst) {
		m_isFirst = isFirst;
	}

	public void ThrowBall() {
		m_BallCount++;
	}

	public CommonDefine.PointTable GetPointTable() {
		if(m_isHoleIn == false) {
			return CommonDefine.PointTable.None;
		}
		// CurrRound serves as the stroke count: 1 means a hole-in-one, otherwise the par
		// difference is cast to PointTable.
		int stroke = GolfPlayerManager.Instance.CurrRound;
		if(stroke == 1) {
			return CommonDefine.PointTable.HoleInOne;
		}
		return (CommonDefine.PointTable)TotalStroke(stroke);
	}

	public int TotalStroke(int stroke) {
		// Par minus strokes: par 4 holed in 3 gives 1, in 5 gives -1.
		return RoundManager.Instance.GetCurrRoundPar() - stroke;
	}

	public EquipItemInfo GetEquipInfo(CommonDefine.ClubTypes _type)
	{
		if(m_EquipInfos.ContainsKey(_type)) {
			return m_EquipInfos[_type];
		}
		return null;
	}

	public EquipItemInfo GetEquipInfo()
	{
		if( m_EquipInfos.ContainsKey(m_CurrClubType) )
			return m_EquipInfos[m_CurrClubType];

		return null;
	}

	public float GetEquipClubJumpAngle(bool isTable = false)
	{
		float type = 0f;
		// The default path reads Jump from the equipped item's DicStats; the table path reads the
		// level stat row instead.
		if(isTable == false)
		{
			int jumpValue = GetEquipClubStatInfo(EEquipStatType.Jump);
			if(jumpValue > 0f)
			{	
				// Both paths scale by 0.9: Jump 50 gives 45, Jump 100 gives 90, which is clamped
				// to 89 below; on this path a zero or negative Jump gives 0.
				type = ((float)jumpValue * 0.9f);
			}
		}
		else
		{
			if(m_EquipInfos.ContainsKey(m_CurrClubType))
			{
				if(m_EquipInfos[m_CurrClubType].EquipStatInfo != null)
				{ 
					type = (m_EquipInfos[m_CurrClubType].EquipStatInfo.Jump * 0.9f);
				}
			}
		}
		// Keeps the angle below 90 degrees.
		if(type >= 90f)
			type = 89f;
		return type;
	}

	public int GetEquipClubStatInfo(EEquipStatType _sType)
	{
		// Yields 0 when the current club has no entry or its stats lack the requested key.
		if(m_EquipInfos.ContainsKey(m_CurrClubType))
		{
			if(m_EquipInfos[m_CurrClubType].EquipInfo.DicStats.ContainsKey(_sType) == true)
			{
				return m_EquipInfos[m_CurrClubType].EquipInfo.DicStats[_sType];
			}
			else
			{
				return 0;
			}
		}
		else
		{
			return 0;
		}
	}

	public float GetGuidLineValue(float value)
	{
		if(m_EquipInfos.ContainsKey(m_CurrClubType))
		{		
			// GuideLineValue is a percentage: value 10 with GuideLineValue 80 returns 8; zero or
			// less leaves value unchanged.
			if(m_EquipInfos[m_CurrClubType].EquipStatInfo.GuideLineValue > 0)
			{
				return (value * (m_EquipInfos[m_CurrClubType].EquipStatInfo.GuideLineValue * 0.01f));
			}
			else
			{
				return value;
			}
	
		}
		// With no entry for the current club the result is 1, not the passed value.
		return 1f;
	}
}
