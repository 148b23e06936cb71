/*
 * Defines the message catalogue for the game protocol. It has a class of named RmiID constants and
 * one CPacket subclass per message, whose ProtocolPacket attribute binds it to an RmiID and an
 * EPacketEncryptType. The packet classes hold only public fields and no logic, so code that sends
 * or receives them depends on the attribute for each class's ID and cipher. The IDs fall into
 * three ranges: 2000–2005 for in-match actions such as ball path, camera, arrow and chat,
 * 4000–4034 for requests, and 6000–6026 for results and notifications whose numbers match
 * constants in GS2CProtocol. Collection and nested-object fields are initialized inline, so a new
 * packet starts with empty lists and default objects rather than null.
 */
using System.Collections.Generic;
using Nettention.Proud;
using GALNEVEX.NetworkCommon;


namespace MiniGolfKing.Protocol
{
    /// <summary>
    /// Because the members are const, they can appear in switch case labels and attribute
    /// arguments. The ProtocolDirection attribute is given EServerType.Game and EServerType.None;
    /// whatever reads the attribute decides what those values mean.
    /// </summary>
    [ProtocolDirection(EServerType.Game, EServerType.None)]
    public class GS2CProtocol : IProtocol
    {
        /// <summary>
        /// Each constant is an int literal cast to RmiID. The packet classes further down carry the
        /// payload for the same numbers: for example, Pack_ResultLogin is bound to 6000 (LoginAck)
        /// and Pack_ResultJoinStage to 6002 (JoinStageAck).
        /// </summary>
        public const RmiID LoginAck = (RmiID)6000;
        public const RmiID NotifyPlayerInfo = (RmiID)6001;
        public const RmiID JoinStageAck = (RmiID)6002;
        public const RmiID ReadyToStartMatchReq = (RmiID)6003;
        public const RmiID NotifyStartPlayerTurn = (RmiID)6004;
        public const RmiID ResultOpponentPlayerTurnReq = (RmiID)6005;
        public const RmiID NotifyEndMatch = (RmiID)6006;
        public const RmiID NotifyEquipItemInfo = (RmiID)6007;
        public const RmiID AttachEquipItemAck = (RmiID)6008;
        public const RmiID LevelUpEquipItemAck = (RmiID)6009;
        public const RmiID NotifyVictoryTreasureChestInfo = (RmiID)6010;
        public const RmiID NotifyChangeOpponentAttachEquipItemInGame = (RmiID)6011;
        public const RmiID NotifyPlayerStageRecordInfo = (RmiID)6012;
        public const RmiID OpenTreasureChestAck = (RmiID)6013;
        public const RmiID NotifyDestroyMatch = (RmiID)6014;
        public const RmiID OpeningVictoryTreasureChestAck = (RmiID)6015;
        public const RmiID JoinSingleStageAck = (RmiID)6016;
        public const RmiID NotifyReadyToStartSingleMatch = (RmiID)6017;
        public const RmiID EndSingleMatchAck = (RmiID)6018;
        public const RmiID NotifyDestroySingleMatch = (RmiID)6019;
        public const RmiID CancelJoinStageAck = (RmiID)6020;
        public const RmiID NotifyPlayerMyDivisionInfo = (RmiID)6021;
        public const RmiID NotifyChangeMyRankInfo = (RmiID)6022;
        public const RmiID SearchRankAck = (RmiID)6023;
        public const RmiID NotifyRankingSeasonInfo = (RmiID)6024;
        public const RmiID NotifyEndRankingSeason = (RmiID)6025;
        public const RmiID NotifyResultPrevMyLeagueRankInfo = (RmiID)6026;
        public const RmiID NotifyPopUpGiftInfo = (RmiID)6027;
        public const RmiID NotifyOfflineOpponentPlayerInMatch = (RmiID)6028;
        public const RmiID NotifyOnlineOpponentPlayerInMatch = (RmiID)6029;
        public const RmiID RecvPopUpGiftAck = (RmiID)6030;
        public const RmiID NotifyPlayerMatchRecordInfo = (RmiID)6031;
        public const RmiID AnotherPlayerProfileAck = (RmiID)6032;
        public const RmiID InterlockFacebookAck = (RmiID)6033;
        public const RmiID NotifyPlayerGemTreasureChestInfo = (RmiID)6034;
        public const RmiID SyncShopAck = (RmiID)6035;
        public const RmiID NotifySyncShopCurationInfo = (RmiID)6036;
        public const RmiID BuyProductCheckAck = (RmiID)6037;
        public const RmiID BuyProductAck = (RmiID)6038;
        public const RmiID NotifySyncShopOfferInfo = (RmiID)6039;
        public const RmiID NotifyActiveOfferInfo = (RmiID)6040;
        public const RmiID FriendInfoAck = (RmiID)6041;
        public const RmiID OpenGiftAndSendAck = (RmiID)6042;
        public const RmiID SendGiftAndInviteAck = (RmiID)6043;
        public const RmiID NotifyFriendGiftInfo = (RmiID)6044;
        public const RmiID NotifyFriendInfo = (RmiID)6045;
        public const RmiID NotifyPlayerRewardInfo = (RmiID)6046;
        public const RmiID PlayerRewardAck = (RmiID)6047;
        public const RmiID NotifyPlayerConfigInfo = (RmiID)6049;
    }

    /// <summary>
    /// Pack_BallPath is the only 2000-range packet sent with Fast encryption. It bundles ball paths
    /// with lists of collected jewels, item box and obstacle collisions, moving obstacle paths and
    /// one CEventInfo.
    /// </summary>
    [ProtocolPacket((RmiID)2000, EPacketEncryptType.Fast)]
    public class Pack_BallPath : CPacket
    {
        public float f32AniTime;
        public float f32ElapsedTime;
        /// <summary>
        /// btRandomIdx is a byte, so it can only hold 0 to 255.
        /// </summary>
        public byte btRandomIdx;
        /// <summary>
        /// DicBallPath is keyed by long, the same type as the i64PID fields. As a Dictionary, it
        /// can hold at most one CBallPath per key, and adding the same key twice with Add throws.
        /// </summary>
        public Dictionary<long, CBallPath> DicBallPath = new Dictionary<long, CBallPath>();
        public List<CObtainJewel> listObtainJewel = new List<CObtainJewel>();
        public List<CCollisionItemBox> listCollisonItemBox = new List<CCollisionItemBox>();
        public List<CCollisionObstacle> listCollisionObstale = new List<CCollisionObstacle>();
        public List<CMoveObstaclePath> listMoveObstaclePath = new List<CMoveObstaclePath>();
        public CEventInfo cEventInfo = new CEventInfo();
    }

    /// <summary>
    /// Pack_CameraAction, like the other packets from 2001 to 2005, uses EPacketEncryptType.None.
    /// </summary>
    [ProtocolPacket((RmiID)2001, EPacketEncryptType.None)]
    public class Pack_CameraAction : CPacket
    {
        public float f32ElapsedTime;
        public float f32FieldOfView;
        public float f32RotationX;
        public CPosition cPos = new CPosition();
    }

    /// <summary>
    /// Pairs a state from CAction.EInventoryState with the clicked item's reference ID, a drag
    /// position and a list of equipment items.
    /// </summary>
    [ProtocolPacket((RmiID)2002, EPacketEncryptType.None)]
    public class Pack_EquipInventoryAction : CPacket
    {
        public CAction.EInventoryState eState;
        public int i32ClickRefItemID;

        public float f32DragPosY;
        public float f32ElapsedTime;
        public List<CEquipItemInfo> listEquipInventory = new List<CEquipItemInfo>();
    }

    [ProtocolPacket((RmiID)2003, EPacketEncryptType.None)]
    public class Pack_BallSpinAction : CPacket
    {
        public CAction.EBallSpinState eState;

        /// <summary>
        /// The spin positions are shorts, limited to -32768..32767. A larger value cast into them
        /// wraps in an unchecked context; for example, 40000 becomes -25536.
        /// </summary>
        public short i16SpinPosX;
        public short i16SpinPosY;
        public int i32BallID;

        public float f32DragPosX;
        public float f32ElapsedTime;
        public List<CEquipItemInfo> listBallEquipItem = new List<CEquipItemInfo>();
    }

    [ProtocolPacket((RmiID)2004, EPacketEncryptType.None)]
    public class Pack_ArrowAction : CPacket
    {
        public CAction.EArrowState eState;
        /// <summary>
        /// i16PosZ and i16Length have the same short range as the spin positions, while the
        /// rotation travels as a separate CRotation object.
        /// </summary>
        public short i16PosZ;
        public short i16Length;

        public float f32AnimationTime;
        public float f32ElapsedTime;
        public CRotation cRot = new CRotation();
    }

    /// <summary>
    /// Only a player ID and a byte chat ID are carried, so at most 256 chat entries can be
    /// addressed and no free text is sent.
    /// </summary>
    [ProtocolPacket((RmiID)2005, EPacketEncryptType.None)]
    public class Pack_Chat : CPacket
    {
        public long i64PID;
        public byte btChatID;
    }

    /// <summary>
    /// Login requests use Fast encryption. The four strings default to string.Empty, so unset
    /// fields read as empty rather than null. Pack_ResultLogin at 6000 returns an error code, a
    /// PID, a server time tick and an access key.
    /// </summary>
    [ProtocolPacket((RmiID)4000, EPacketEncryptType.Fast)]
    public class Pack_Login : CPacket
    {
        public long i64PID;
        public EStoreType eStoreType;
        public string strLanguageCode = string.Empty;
        public string strBuildVersion = string.Empty;
        public string strAccessKey = string.Empty;
        public string strDeviceID = string.Empty;
    }

    [ProtocolPacket((RmiID)4001, EPacketEncryptType.None)]
    public class Pack_JoinStage : CPacket
    {
        public int i32StageID;
        /// <summary>
        /// The list starts empty, so a request with no downloaded maps still has a non-null list.
        /// </summary>
        public List<CMapInfo> listDownloadedMapInfo = new List<CMapInfo>();
    }

    /// <summary>
    /// Pack_ResultPlayerTurn wraps a CResultPlayerTurn with Normal encryption.
    /// Pack_ResultOpponentPlayerTurn at 6005 carries the same type, together with an EErrorCode.
    /// </summary>
    [ProtocolPacket((RmiID)4004, EPacketEncryptType.Normal)]
    public class Pack_ResultPlayerTurn : CPacket
    {
        public CResultPlayerTurn cResultPlayerTurn = new CResultPlayerTurn();
    }

    /// <summary>
    /// Only i32RefEquipID is sent. Pack_ResultAttachEquipItem at 6008 returns that ID beside an
    /// EErrorCode, so a receiver can match the result to the item.
    /// </summary>
    [ProtocolPacket((RmiID)4007, EPacketEncryptType.None)]
    public class Pack_AttachEquipItem : CPacket
    {
        public int i32RefEquipID;
    }

    /// <summary>
    /// Same shape as Pack_AttachEquipItem. Its 6009 counterpart, Pack_ResultLevelUpEquipItem, also
    /// returns the ID with an error code.
    /// </summary>
    [ProtocolPacket((RmiID)4008, EPacketEncryptType.None)]
    public class Pack_LevelUpEquipItem : CPacket
    {
        public int i32RefEquipID;
    }

    /// <summary>
    /// btSlot is a byte, so slots range from 0 to 255. bIsDirectlyOpen is a plain flag sent next to
    /// the chest type.
    /// </summary>
    [ProtocolPacket((RmiID)4010, EPacketEncryptType.None)]
    public class Pack_OpenTreasureChest : CPacket
    {
        public ETreasureChestType eChestType;

        public byte btSlot;

        public bool bIsDirectlyOpen;
    }

    /// <summary>
    /// Only a slot is sent. Pack_ResultOpeningVictoryTreasureChest at 6015 returns the same btSlot
    /// with an EErrorCode.
    /// </summary>
    [ProtocolPacket((RmiID)4011, EPacketEncryptType.None)]
    public class Pack_OpeningVictoryTreasureChest : CPacket
    {
        public byte btSlot;
    }

    [ProtocolPacket((RmiID)4012, EPacketEncryptType.None)]
    public class Pack_JoinSingleStage : CPacket
    {
        public int i32StageID;
    }

    /// <summary>
    /// The result object is created inline. The 6018 packet, Pack_ResultEndSingleMatch, declares
    /// the same fields as Pack_EndMatch.
    /// </summary>
    [ProtocolPacket((RmiID)4014, EPacketEncryptType.None)]
    public class Pack_EndSingleMatch : CPacket
    {
        public CResultSingleMatch cResultSingleMatch = new CResultSingleMatch();
    }

    /// <summary>
    /// Only the ranking type is sent. Pack_ResultSearchRankForUser at 6023 wraps a
    /// CResultSearchRank.
    /// </summary>
    [ProtocolPacket((RmiID)4017, EPacketEncryptType.None)]
    public class Pack_SearchRankForUser : CPacket
    {
        public ERankingType eRankingType;
    }

    [ProtocolPacket((RmiID)4019, EPacketEncryptType.None)]
    public class Pack_RecvPopUpGift : CPacket
    {
        public long i64RecvGiftID;
    }

    [ProtocolPacket((RmiID)4020, EPacketEncryptType.None)]
    public class Pack_PlayerProfile : CPacket
    {
        public long i64PID;
    }

    /// <summary>
    /// All three strings default to string.Empty, so an unset name reads as empty rather than null.
    /// </summary>
    [ProtocolPacket((RmiID)4021, EPacketEncryptType.None)]
    public class Pack_InterlockFacebook : CPacket
    {
        public string strFacebookUserID = string.Empty;
        public string strFacebookFirstName = string.Empty;
        public string strFacebookLastName = string.Empty;
    }

    [ProtocolPacket((RmiID)4022, EPacketEncryptType.None)]
    public class Pack_SyncShop : CPacket
    {
        public CSyncShopInfo cSyncInfo = new CSyncShopInfo();
    }

    /// <summary>
    /// Pack_BuyProductCheck and Pack_BuyProduct share the CBuyProductInfo payload and Normal
    /// encryption. They are told apart only by their IDs, 4023 and 4024.
    /// </summary>
    [ProtocolPacket((RmiID)4023, EPacketEncryptType.Normal)]
    public class Pack_BuyProductCheck : CPacket
    {
        public CBuyProductInfo cBuyInfo = new CBuyProductInfo();
    }

    [ProtocolPacket((RmiID)4024, EPacketEncryptType.Normal)]
    public class Pack_BuyProduct : CPacket
    {
        public CBuyProductInfo cBuyInfo = new CBuyProductInfo();
    }

    [ProtocolPacket((RmiID)4025, EPacketEncryptType.None)]
    public class Pack_FriendListReq : CPacket
    {
        /// <summary>
        /// This list of Facebook user ID strings starts empty.
        /// </summary>
        public List<string> listFriendFacebookUserID = new List<string>();
    }

    [ProtocolPacket((RmiID)4026, EPacketEncryptType.None)]
    public class Pack_OpenGiftAndSendReq : CPacket
    {
        public bool bIsAll;
        public List<CFriendGiftInfo> listOpenGiftInfo = new List<CFriendGiftInfo>();
    }

    /// <summary>
    /// bIsAll sits beside two separate lists, one of long PIDs and one of Facebook user ID strings.
    /// Nothing in the class ties their lengths or order together.
    /// </summary>
    [ProtocolPacket((RmiID)4027, EPacketEncryptType.None)]
    public class Pack_SendGiftAndInviteReq : CPacket
    {
        public bool bIsAll;

        public List<long> listFriendPID = new List<long>();
        public List<string> listFriendFacebookUserID = new List<string>();
    }

    [ProtocolPacket((RmiID)4028, EPacketEncryptType.None)]
    public class Pack_PlayerRewardReq : CPacket
    {
        public int i32RewardID;
    }

    /// <summary>
    /// Pack_EndAIMultiMatch and Pack_LeaveStageForAIMatch both wrap CResultAIMultiMatch with Normal
    /// encryption, so the same result shape is sent under two IDs, 4029 and 4033.
    /// </summary>
    [ProtocolPacket((RmiID)4029, EPacketEncryptType.Normal)]
    public class Pack_EndAIMultiMatch : CPacket
    {
        public CResultAIMultiMatch cResultAIMultiMatch = new CResultAIMultiMatch();
    }

    [ProtocolPacket((RmiID)4032, EPacketEncryptType.None)]
    public class Pack_ChangePlayerConfig : CPacket
    {
        public EPlayerConfigType eConfigType;
        /// <summary>
        /// The value is a plain int, and eConfigType determines how it is read.
        /// </summary>
        public int i32ConfigValue;
    }

    [ProtocolPacket((RmiID)4033, EPacketEncryptType.Normal)]
    public class Pack_LeaveStageForAIMatch : CPacket
    {
        public CResultAIMultiMatch cResultAIMultiMatch = new CResultAIMultiMatch();
    }

    /// <summary>
    /// Pack_TutorialStep is declared after the 4033 packet but bound to 4031. The ID comes from the
    /// attribute, not from the position in the file.
    /// </summary>
    [ProtocolPacket((RmiID)4031, EPacketEncryptType.None)]
    public class Pack_TutorialStep : CPacket
    {
        public byte btTutorialStep;
    }

    /// <summary>
    /// The request sends a reward ID with three enums for ad type, result and placement.
    /// </summary>
    [ProtocolPacket((RmiID)4034, EPacketEncryptType.None)]
    public class Pack_AdsState : CPacket
    {
        public int i32RewardID;
        public EAdsType eAdsType;
        public EAdsResultType eAdsResultType;
        public EAdsPlacementType eAdsPlacementType;
    }

    [ProtocolPacket((RmiID)6000, EPacketEncryptType.Normal)]
    public class Pack_ResultLogin : CPacket
    {
        public EErrorCode eErrorCode;
        public long i64PID;
        public long i64CurServerTimeTick;
        public string strAccessKey = string.Empty;
    }

    /// <summary>
    /// Unlike the strings in Pack_Login, these four strings have no initializer, so they are null
    /// in a newly constructed Pack_PlayerInfo. Code reading such a packet must handle null.
    /// </summary>
    [ProtocolPacket((RmiID)6001, EPacketEncryptType.None)]
    public class Pack_PlayerInfo : CPacket
    {
        public long i64PID;
        public string strFacebookUserID;
        public string strFacebookFullName;
        public string strCountryCode;

        public int i32Level;

        public int i32Exp;

        /// <summary>
        /// Coin, cash and payment amount are all long, so their range far exceeds that of int.
        /// </summary>
        public long i64Coin;

        public long i64Cash;

        /// <summary>
        /// btFreeChestCnt is a byte, so the count can only hold 0 to 255.
        /// </summary>
        public byte btFreeChestCnt;

        public long i64LastChargeFreeChestTimeTick;

        public long i64PaymentAmount;
    }

    [ProtocolPacket((RmiID)6002, EPacketEncryptType.None)]
    public class Pack_ResultJoinStage : CPacket
    {
        public EErrorCode eErrorCode;
    }

    /// <summary>
    /// Uses Fast encryption, like Pack_BallPath and Pack_Login. It names the player whose turn
    /// comes first and carries the opponent's profile and attached equipment.
    /// </summary>
    [ProtocolPacket((RmiID)6003, EPacketEncryptType.Fast)]
    public class Pack_ReadyToStartMatch : CPacket
    {
        public int i32StageID;

        public int i32StageMapID;

        public int i32PresetID;
        public long i64CurTurnPlayerPID;
        public int i32OpponentPlayerTrophy;

        public EAIType eAIType;

        public int i32AIAbilityID;

        public CPlayerProfileInfo cOpponentPlayerProfileInfo = new CPlayerProfileInfo();

        /// <summary>
        /// listRandomValue holds shorts, each limited to -32768..32767.
        /// </summary>
        public List<short> listRandomValue = new List<short>();

        public List<CEquipItemInfo> listOpponentAttachEquipItemInfo = new List<CEquipItemInfo>();
    }

    /// <summary>
    /// A turn start carries the current stroke, the total turn count, the PID of the player whose
    /// turn it is, and an expiry tick.
    /// </summary>
    [ProtocolPacket((RmiID)6004, EPacketEncryptType.None)]
    public class Pack_StartPlayerTurn : CPacket
    {
        public int i32CurStroke;

        public int i32TotalTurnCnt;

        public long i64CurTurnPlayerPID;

        public long i64ExpireTurnTick;
    }

    [ProtocolPacket((RmiID)6005, EPacketEncryptType.Normal)]
    public class Pack_ResultOpponentPlayerTurn : CPacket
    {
        public EErrorCode eErrorCode;
        public CResultPlayerTurn cResultOpponentPlayerTurn = new CResultPlayerTurn();
    }

    /// <summary>
    /// Pack_EndMatch and Pack_ResultEndSingleMatch declare identical fields, so code filling one
    /// can be mirrored for the other.
    /// </summary>
    [ProtocolPacket((RmiID)6006, EPacketEncryptType.None)]
    public class Pack_EndMatch : CPacket
    {
        public EErrorCode eErrorCode;
        public EMatchResultType eResultType;

        public int i32CurStroke;

        /// <summary>
        /// The offsets are signed ints, so they can carry losses as negative values, for example
        /// -10 trophies.
        /// </summary>
        public int i32OffsetTrophy;

        public int i32OffsetCoin;

        public bool bIsLeftStage;

        public int i32OpponentOffsetTrophy;

        /// <summary>
        /// Scores are nested two levels: an outer long key, then an EJewelType. Indexing
        /// DicPlayerJewelScore[key][jewel] throws KeyNotFoundException if either key is absent, so
        /// use TryGetValue at both levels when a player or jewel may be missing.
        /// </summary>
        public Dictionary<long, Dictionary<EJewelType, int>> DicPlayerJewelScore =
            new Dictionary<long, Dictionary<EJewelType, int>>();

        /// <summary>
        /// cObtainVictoryChestInfo is always constructed, so it is non-null even when no chest is
        /// won.
        /// </summary>
        public CVictoryTreasureChest cObtainVictoryChestInfo = new CVictoryTreasureChest();
    }

    [ProtocolPacket((RmiID)6007, EPacketEncryptType.None)]
    public class Pack_EquipItem : CPacket
    {
        public List<CEquipItemInfo> listEquipItemInfo = new List<CEquipItemInfo>();
    }

    [ProtocolPacket((RmiID)6008, EPacketEncryptType.None)]
    public class Pack_ResultAttachEquipItem : CPacket
    {
        public EErrorCode eErrorCode;
        public int i32RefEquipID;
    }

    [ProtocolPacket((RmiID)6009, EPacketEncryptType.None)]
    public class Pack_ResultLevelUpEquipItem : CPacket
    {
        public EErrorCode eErrorCode;
        public int i32RefEquipID;
    }

    [ProtocolPacket((RmiID)6010, EPacketEncryptType.None)]
    public class Pack_VictoryTreasureChestInfo : CPacket
    {
        public List<CVictoryTreasureChest> listVictoryTreasureChestInfo = new List<CVictoryTreasureChest>();
    }

    [ProtocolPacket((RmiID)6011, EPacketEncryptType.None)]
    public class Pack_ChangeOpponentAttachEquipItemInGame : CPacket
    {
        public CEquipItemInfo cChangeAttachEquipItem = new CEquipItemInfo();
    }

    [ProtocolPacket((RmiID)6012, EPacketEncryptType.None)]
    public class Pack_PlayerStageRecordInfo : CPacket
    {
        /// <summary>
        /// Sends the highest unlocked stage ID along with a per-stage list of records.
        /// </summary>
        public int i32MaxUnlockStageID;
        public List<CPlayerStageRecordInfo> listPlayerStageRecordInfo = new List<CPlayerStageRecordInfo>();
    }

    [ProtocolPacket((RmiID)6013, EPacketEncryptType.None)]
    public class Pack_ResultOpenTreasureChest : CPacket
    {
        /// <summary>
        /// cReward is created inline, so it exists even when eErrorCode reports a failure.
        /// </summary>
        public EErrorCode eErrorCode;
        public CRewardTreasureChest cReward = new CRewardTreasureChest();
    }

    [ProtocolPacket((RmiID)6015, EPacketEncryptType.None)]
    public class Pack_ResultOpeningVictoryTreasureChest : CPacket
    {
        public byte btSlot;
        public EErrorCode eErrorCode;
    }

    [ProtocolPacket((RmiID)6016, EPacketEncryptType.None)]
    public class Pack_ResultJoinSingleStage : CPacket
    {
        public EErrorCode eErrorCode;
    }

    [ProtocolPacket((RmiID)6017, EPacketEncryptType.None)]
    public class Pack_ReadyToStartSingleMatch : CPacket
    {
        public int i32StageID;

        public int i32StageMapID;

        public int i32PresetID;
        public int i32AIPlayerTrophy;

        public CPlayerProfileInfo cAIPlayerProfileInfo = new CPlayerProfileInfo();
    }

    [ProtocolPacket((RmiID)6018, EPacketEncryptType.None)]
    public class Pack_ResultEndSingleMatch : CPacket
    {
        public EErrorCode eErrorCode;
        public EMatchResultType eResultType;

        public int i32CurStroke;

        public int i32OffsetTrophy;

        public int i32OffsetCoin;

        public bool bIsLeftStage;

        public int i32OpponentOffsetTrophy;

        public Dictionary<long, Dictionary<EJewelType, int>> DicPlayerJewelScore =
            new Dictionary<long, Dictionary<EJewelType, int>>();

        public CVictoryTreasureChest cObtainVictoryChestInfo = new CVictoryTreasureChest();
    }

    [ProtocolPacket((RmiID)6020, EPacketEncryptType.None)]
    public class Pack_ResultCancelJoinStage : CPacket
    {
        public EErrorCode eErrorCode;
    }

    [ProtocolPacket((RmiID)6021, EPacketEncryptType.None)]
    public class Pack_PlayerMyDivisionInfo : CPacket
    {
        public long i64PID;
        /// <summary>
        /// btDivisionID is a byte, so division IDs range from 0 to 255.
        /// </summary>
        public byte btDivisionID;
    }

    [ProtocolPacket((RmiID)6022, EPacketEncryptType.None)]
    public class Pack_ChangeMyRankInfo : CPacket
    {
        /// <summary>
        /// The whole rank change travels as one CChangeMyRankInfo object.
        /// </summary>
        public CChangeMyRankInfo cChangeMyRankInfo = new CChangeMyRankInfo();
    }

    [ProtocolPacket((RmiID)6023, EPacketEncryptType.None)]
    public class Pack_ResultSearchRankForUser : CPacket
    {
        public CResultSearchRank cResultSearchRank = new CResultSearchRank();
    }

    [ProtocolPacket((RmiID)6024, EPacketEncryptType.None)]
    public class Pack_RankingSeasonInfoForUser : CPacket
    {
        /// <summary>
        /// The list starts empty, so a packet with no seasons still has a non-null list.
        /// </summary>
        public List<CRankingSeasonInfo> listRankingSeasonInfo = new List<CRankingSeasonInfo>();
    }

    [ProtocolPacket((RmiID)6025, EPacketEncryptType.None)]
    public class Pack_EndRankingSeasonForUser : CPacket
    {
        /// <summary>
        /// Identifies the ended season by ranking type and season number.
        /// </summary>
        public ERankingType eRankingType;
        public int i32SeasonNum;
    }

    [ProtocolPacket((RmiID)6026, EPacketEncryptType.None)]
    public class Pack_ResultPrevMyLeagueRankInfo : CPacket
    {
        /// <summary>
        /// Sends the previous division and league IDs together with a list of rank history entries.
        /// </summary>
        public byte btPrevDivisionID;
        public int i32PrevMyLeagueID;
        public List<CPrevMyLeagueRankHistory> listResultPrevMyLeagueRankInfo = new List<CPrevMyLeagueRankHistory>();
    }
}
