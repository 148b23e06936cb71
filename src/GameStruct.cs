/*
 * Plain data holders with public, mutable fields and no methods, so nothing here checks values or
 * keeps them consistent; that is left to the code that fills and reads them. Nested objects, lists
 * and dictionaries are created with each instance, and strings start as string.Empty, so a newly
 * built object can be read without null checks until someone assigns null. Several of the small
 * path, collision and score classes are composed into CResultPlayerTurn, while the rest stand
 * alone.
 */
using UnityEngine;
using System.Collections.Generic;

public class CResultResourceServer
{
	public EErrorCode eErrorCode;
	public EServerGroupType eServerGroupType;
	public string strMarketURL = string.Empty;
    public string strRefsFileName = string.Empty;
	public string strBaseAssetURL = string.Empty;
	public string strAvFileName = string.Empty;
	public string strLocalFileName = string.Empty;
	public int i32ResourceVersion;
	public bool bRecommendUpdate;
	public string strGameServerIP = string.Empty;
	public int i32GameServerPort;
}

/// <summary>
/// Coordinates are kept as three plain floats rather than a Vector3; a new instance starts at 0, 0,
/// 0.
/// </summary>
public class CPosition
{
	public float f32X;
	public float f32Y;
	public float f32Z;
}

/// <summary>
/// Same shape as CPosition but a separate type, so a rotation cannot be passed where a position is
/// expected; the angle convention of the three floats is not fixed here.
/// </summary>
public class CRotation
{
	public float f32X;
	public float f32Y;
	public float f32Z;
}

public class CBallPath
{
	public EBallState eBallState;
	/// <summary>
	/// cPos and cRot are built with the object, so a new ball path holds both even when only
	/// eBallState is set.
	/// </summary>
	public CPosition cPos = new CPosition();
	public CRotation cRot = new CRotation();
}

public class CMoveObstaclePath
{
    /// <summary>
    /// Short IDs span -32768 to 32767, a narrower range than the int IDs used by other classes
    /// here.
    /// </summary>
    public short		i16ID;
    /// <summary>
    /// A byte counter holds 0 to 255; incrementing it past 255 wraps to 0 in unchecked code.
    /// </summary>
    public byte			btCollisionCnt;
    public CPosition    cPos = new CPosition();
	public CRotation	cRot = new CRotation();
}

public class CCreateJewelPath
{
    public short i16ID;
    public EJewelType            eJewelType;
    public CPosition cPos = new CPosition();
}

public class CCreateItemBoxPath
{
    public short i16ID;
    public EItemBoxType eItemBoxType;
    public CPosition cPos = new CPosition();
}

public class CCreateObstaclePath
{
    public short		i16ID;
    public byte			btObstacleType;
    public CPosition    cPos = new CPosition();
	public CRotation    cRot = new CRotation();
}

public class CDropJewel
{
	public short		i16JewelID;
	public EJewelType	eJewelType;
	public CPosition    cPos = new CPosition();
}

public class CJewelScore
{
    public long			i64PlayerPID;
    public EJewelType   eJewelType;
    public int			i32Score;
}

public class CCollisionObstacle
{
    /// <summary>
    /// Identifies the player by a byte index, while classes such as CCollisionItemBox use a long
    /// PID.
    /// </summary>
    public byte     btPlayerIndex;
	public short	i16ID;
    public byte      btStep;
    public byte      btCollisionCnt;
}

public class CCollisionItemBox
{
	public long		i64PID;
	public short	ItemBoxID;
	public EItemBoxType eItemBoxType;
	public int		i32EndEffectTurn;
}

public class CObtainJewel
{   
	public long	i64PID;
    public short    i16JewelGroupID;
    public short    i16JewelID;
}

public class CEventInfo
{
    public byte btEventType;
    public bool bEnable;
	public float f32Value1;
	public float f32Value2;
    public CPosition cPos = new CPosition();
}

public class CItemSkillInfo
{
    public int i32ItemID;
    /// <summary>
    /// Keyed by effect type, so an item holds at most one short value per effect; Add with an
    /// existing key throws, while the indexer overwrites.
    /// </summary>
    public Dictionary<EEquipSkillEffectType, short> DicSkillEffectType = new Dictionary<EEquipSkillEffectType, short>();
}

public class CResultPlayerTurn
{
	public byte btRandomIdx;
	/// <summary>
	/// Keyed by a long, so each key holds one CBallPath; a second Add for the same key throws.
	/// </summary>
	public Dictionary<long, CBallPath> DicBallPath			= new Dictionary<long, CBallPath>();
	/// <summary>
	/// Holds only short IDs, unlike CObtainJewel, which also carries a PID and a group ID.
	/// </summary>
	public List<short> listObtainJewel						= new List<short>();
	public List<CCollisionItemBox> listObtainItemBox		= new List<CCollisionItemBox>();
	/// <summary>
	/// Despite its name this is a Dictionary from short to byte, so each short key appears once and
	/// entries are found by key, not by position.
	/// </summary>
	public Dictionary<short, byte> listCollisionFixedObstacle            = new Dictionary<short, byte>();
	public List<CMoveObstaclePath> listMoveObstaclePath     = new List<CMoveObstaclePath>();
	public List<CCreateJewelPath> listCreateJewelPath       = new List<CCreateJewelPath>();
	public List<CCreateObstaclePath> listCreateObstaclePath = new List<CCreateObstaclePath>();
	public List<CCreateItemBoxPath> listCreateItemBoxPath	= new List<CCreateItemBoxPath>();
	public List<CJewelScore> listJewelScore            		= new List<CJewelScore>();
    /// <summary>
    /// Keyed by long; each CItemSkillInfo value already holds its own dictionary.
    /// </summary>
    public Dictionary<long, CItemSkillInfo> DicItemSkillInfo = new Dictionary<long, CItemSkillInfo>();
}

public class CEquipItemInfo
{
	public int i32RefEquipID;
	public byte btLevel;
	public int i32CardAmount;
    public bool bIsAttached;
	/// <summary>
	/// Stats and skills both map an enum key to an int, whereas CItemSkillInfo stores skill effects
	/// as short.
	/// </summary>
	public Dictionary<EEquipStatType, int> DicStats = new Dictionary<EEquipStatType, int>();
	public Dictionary<EEquipSkillEffectType, int> DicSkills = new Dictionary<EEquipSkillEffectType, int>();
}

public class CRewardTreasureChest
{
	public int i32ChestID;
	public ETreasureChestType eTreasureChestType;
	public int i32RewardCoin;
	public int i32RewardCash;
	/// <summary>
	/// One int value per int key; assigning an existing key through the indexer replaces the old
	/// amount rather than adding to it.
	/// </summary>
	public Dictionary<int, int> DicRewardEquipCard = new Dictionary<int, int>();
}

public class CVictoryTreasureChest
{
	public int i32ChestID;
	public byte btSlot;
	public int i32StageID;
	public long i64OpenTimeTick;
}

public class CPlayerStageRecordInfo
{
	public long i64PID;
	public int i32StageID;
	public int i32AccrueTrophy;
	public int i32Trophy;
	public int i32PlayCnt;
	public int i32WinCnt;
	public int i32LoseCnt;
	public int i32HoleInCnt;
	public int i32TotalHoleInOneCnt;
	public int i32TotalAlbatrossCnt;
	public int i32TotalEagleCnt;
	public int i32TotalBirdieCnt;
}

public class CResultSingleMatch
{
	public int i32Stroke;
    public List<long> listPlayerHoleIn = new List<long>();
	/// <summary>
	/// Only the outer dictionary is created here; a player's inner Dictionary&lt;EJewelType,
	/// int&gt; must be created and added before that player's scores can be stored.
	/// </summary>
	public Dictionary<long, Dictionary<EJewelType, int>> DicPlayerJewelScore = new Dictionary<long, Dictionary<EJewelType, int>>();
}

/// <summary>
/// Has the same fields as CResultSingleMatch but is a separate type, so one cannot be passed where
/// the other is expected.
/// </summary>
public class CResultAIMultiMatch
{
	public int i32Stroke;
	public List<long> listPlayerHoleIn = new List<long>();
	public Dictionary<long, Dictionary<EJewelType, int>> DicPlayerJewelScore = new Dictionary<long, Dictionary<EJewelType, int>>();
}

public class CRankPlayerInfo
{
	public ERankingType eRankingType;
	public long i64PID;
	public int i32Level;
	public string strFacebookUserID = string.Empty;
    public string strFacebookFirstName = string.Empty;
    public string strCountryCode = string.Empty;
    public byte btDivisionID;
	public int i32MyLeagueID;
	public int i32Rank;
	/// <summary>
	/// The score is a long, while the rank and the play count are ints.
	/// </summary>
	public long i64Score;
	public int i32PlayCnt;
	public long i64LatestUpdateTimeTick;
}

public class CPrevMyLeagueRankHistory
{
	public byte btDivisionID;
	public int i32MyLeagueID;
	public int i32Rank;
	public long i64PID;
	public int i32Level;
	public string strFacebookUserID = string.Empty;
    public string strFacebookFirstName = string.Empty;
    public string strCountryCode = string.Empty;
	public long i64TotalWinningCoin;
	public int i32PlayCnt;
}

public class CPlayerMyDivisionInfo
{
	public EErrorCode eErrorCode;
	public long i64PlayerPID;
	public byte btDivisionID;
	public byte btPrevDivisionID;
	public int i32PrevRank;
}

public class CRankingSeasonInfo
{
	public ERankingType eRankingType;
	public int i32SeasonNum;
	public long i64StartSeasonTimeTick;
	public long i64EndSeasonTimeTick;
}

public class CChangeMyRankInfo
{
	public ERankingType eRankingType;
	public long i64PID;
	public List<CRankPlayerInfo> listRankPlayerInfo = new List<CRankPlayerInfo>();
}

public class CResultSearchRank
{
	public EErrorCode eErrorCode;
	public ERankingType eRankingType;
	public long i64PID;
	public List<CRankPlayerInfo> listRankPlayerInfo = new List<CRankPlayerInfo>();
}

public class CPopUpGiftInfo
{
	public long i64GiftID;
	public long i64PID;
	public EPopUpGiftType ePopUpGiftType;
	public EItemType eItemType;
	public int i32ItemID;
	public int i32ItemValue;
	public long i64CreateTimeTick;
	public long i64ExpireTimeTick;
}

public class CPlayerMatchRecordInfo
{
	public long i64PID;
	public long i64AccrueWinningCoin;
	public int i32StreakWinCnt;
	public int i32LongestStreakWinCnt;
	public int i32StreakLoseCnt;
	public int i32LongestStreakLoseCnt;
}

public class CPlayerProfileInfo
{
	public long i64PID;
	public string strFacebookUserID = string.Empty;
	public string strFacebookFirstName = string.Empty;
    public string strCountryCode = string.Empty;
    public long i64AccrueWinningCoin;
	public int i32Trophy;
	public int i32TotalPlayCnt;
	public int i32TotalWinCnt;
	public int i32LongestStreakWinCnt;
	public int i32StreakWinCnt;
	public int i32TotalHoleInCnt;
	public int i32TotalHoleInOneCnt;
	public int i32TotalAlbatrossCnt;
	public int i32TotalEagleCnt;
	public int i32TotalBirdieCnt;
}

public class CGemTreasureChestInfo
{
	public long i64PID;
	public byte btRemainChestCnt;
	public int i32GemAmount;
	public int i32StageID;
	public long i64RefreshChestCntTimeTick;
}

public class CInterlockFacebookPlayerInfo
{
	public long i64PID;
	public string strFacebookUserID = string.Empty;
	public string strFacebookFirstName = string.Empty;
	public string strFacebookLastName = string.Empty;
}

public class CSyncShopInfo
{
	public long i64NextCurationTimeTick;
}

public class CShopCurationInfo
{
	public EEquipGrade eEquipGrade;
	public EEquipType eEquipType;
	public int i32RefEquipID;
	public int i32PurchaseCount;
}

public class CBuyProductInfo
{
    public int i32RefShopProductID;
    public int i32RefShopSectionID;
	public EEquipGrade eCurationEquipGrade;
	public int i32CurationEquipID;
    /// <summary>
    /// The purchase token is a long, while the order ID and the purchase info are strings.
    /// </summary>
    public long i64PurchaseToken;
    public bool bIsRestore;
    public string strPurchaseInfo = string.Empty;
    public string strOrderID = string.Empty;
}
