namespace MiniGolfKing.Protocol
{
    /// <summary>
    /// Enums carried in packets. CPacket writes every enum as a 32-bit int and reads it back with
    /// Enum.ToObject, so client and server must agree on these numbers, and a value outside the
    /// named ones still travels unchanged.
    /// </summary>
    public enum EErrorCode
    {
        // Zero, so a freshly built result (CResultResourceServer, a default packet) reads as success
        // and the resource server's "ErrorCode$0" means success.
        Success = 0,
        Invalid = 1,

        Resource_Error_TimeOut = 100,

        Match_Error_Not_Exist_Waiting_Player = 200,
        Match_Error_Turn_TimeOut,

        Shop_Error_Already_Used_Receipt = 300,
        Shop_Error_Invalid_Purchase_Info,
        Shop_Error_Can_Not_Find_CurationInfo,
        Shop_Error_Not_Exists_CurationEquip,

        Reward_Request_Count_Limit = 400,
        Reward_VideoAD_Request_Too_Faster,
    }

    /// <summary>
    /// Named by the resource server's reply and parsed with Enum.Parse, so the names are what
    /// matter; the same groups as BraveRix.eServerType.
    /// </summary>
    public enum EServerGroupType
    {
        Dev = 0,
        Real,
        Review,
        QA,
    }

    /// <summary>
    /// Sent by name (ToString) to the resource server and as a number in Pack_Login.
    /// </summary>
    public enum EStoreType
    {
        AOS = 0,
    }

    /// <summary>
    /// State of the connection to the game server, kept by CNetworkManager.
    /// </summary>
    public enum ESessionState
    {
        None = 0,
        Connecting,
        Handshake,
        Connected,
        Offline,
        DisConnect,
    }

    /// <summary>
    /// None means a match against another player; any other value (taken from the AI tables) is an
    /// AI opponent.
    /// </summary>
    public enum EAIType
    {
        None = 0,
    }

    /// <summary>
    /// Where the ball lies; the lie decides the club (UIUtility.StageTypeToClubType).
    /// </summary>
    public enum EBallState
    {
        None = 0,
        Normal,
        Tee,
        FairWay,
        Bunker,
        Green,
        Water,
        OB,
        HoleIn,
    }

    public enum EJewelType
    {
        Small = 0,
        Big,
    }

    /// <summary>
    /// The code casts to and from CommonDefine.ItemBoxTypes, so an item box's value is its
    /// ItemBoxTypes number (SizeUp = 0 ... Hurricane = 10); None marks a picked-up box with no
    /// effect.
    /// </summary>
    public enum EItemBoxType
    {
        None = -1,
    }

    public enum EMatchResultType
    {
        Win = 0,
        Lose,
        Draw,
    }

    /// <summary>
    /// The tables' ItemType column is cast to this, so the tables use these numbers (ShopManager
    /// reads a product's ItemType 3 as a chest, PanelPopupCommonMoney 1 as coins).
    /// </summary>
    public enum EItemType
    {
        None = 0,
        Coin,
        Cash,
        Chest,
        Equip,
    }

    /// <summary>
    /// Same numbers as CommonDefine.ClubTypes, which the tables' EquipType column is cast to.
    /// </summary>
    public enum EEquipType
    {
        None = 0,
        Ball,
        Driver,
        Iron,
        Wedge,
        Putter,
        Glove,
    }

    /// <summary>
    /// Same numbers as the tables' Grade column: CommonDefine.GradeToString takes 1 to 3, and 0 is
    /// the money grade of GradeToGradeBackString.
    /// </summary>
    public enum EEquipGrade
    {
        None = 0,
        Normal = 1,
        Rare = 2,
        Epic = 3,
    }

    /// <summary>
    /// Keys of CEquipItemInfo.DicStats, in the order of the stat table's columns.
    /// </summary>
    public enum EEquipStatType
    {
        Power = 0,
        Sensitivity,
        Jump,
        TopSpin,
        DownSpin,
        Attack,
        Defense,
    }

    /// <summary>
    /// Keys of CEquipItemInfo.DicSkills; GolfBall maps the table's CommonDefine.eSkillType to these
    /// by name, not by number.
    /// </summary>
    public enum EEquipSkillEffectType
    {
        None = 0,
        DecreaseWind,
        DefenseBombCount,
        DefenseOppAttackCount,
        IncreaseTrunTime,
        HorizontalSpin,
        VerticalSpin,
        IncreasePower,
    }

    public enum ETreasureChestType
    {
        Free = 0,
        Victory,
        Gem,
    }

    public enum ERankingType
    {
        None = 0,
        Global,
        League,
        Friend,
    }

    public enum EPopUpGiftType
    {
        SystemGift = 0,
        RankingReward,
        RestorePurchase,
    }

    public enum EFriendGiftType
    {
        Gift = 0,
        InviteReward,
    }

    /// <summary>
    /// Same numbers as CommonDefine.eRewardType, which the reward IDs use.
    /// </summary>
    public enum EPlayerRewardType
    {
        None = 0,
        Review,
        FanPageLink,
        FacebookLogin,
        VideoADInMainMenu,
    }

    /// <summary>
    /// Keys of the player's server-side settings; the name is also the local PlayerPrefs key.
    /// </summary>
    public enum EPlayerConfigType
    {
        Push = 0,
    }

    /// <summary>
    /// Numbers as in the shop section table's SectionType column, which starts at 1 (PanelShop
    /// indexes its section prefabs by SectionType - 1).
    /// </summary>
    public enum EShopSectionType
    {
        None = 0,
        Property,
        Special,
        Curation,
        UnlockOffer,
        Stake3Offer,
    }

    /// <summary>
    /// Numbers as in the shop tables' SalesType column. Always is 0: a section with SalesType 0
    /// shows no end-time countdown.
    /// </summary>
    public enum EShopSalesType
    {
        Always = 0,
        Once,
        RepeatWeekly,
    }

    /// <summary>
    /// The push table's PushConditionType column is cast to this.
    /// </summary>
    public enum EPushConditionType
    {
        CreateFreeChest = 0,
        ComeBack,
        EndSeason,
        StartSeason,
        OpenChest,
        UnlockableChest,
    }

    public enum EAdsType
    {
        Interstitial = 0,
        ViewVideo,
    }

    public enum EAdsResultType
    {
        Success = 0,
        Abort,
        NotSending,
    }

    public enum EAdsPlacementType
    {
        None = 0,
        GameResult,
        RewardCenter,
        ShowAgain,
    }
}
