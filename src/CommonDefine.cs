/// <summary>
/// Gathers the game's shared constants and enums (PlayerPrefs keys, tags and layers, asset name
/// prefixes, ID bases, stat caps) and static helpers that turn numbers, grades and club types into
/// display text or sprite keys. The helpers keep no state of their own. The only shared state is
/// PlayerPrefs: IsAudioPlayable and GetLocalConfig read it by enum name and write 1 on the first
/// read, so every setting starts on. NumberToString(long) forwards to the float overload, which
/// picks a localized B, M or K key by magnitude. The serializable sLocalInfo class that follows
/// loads a font by index and hands it to a set of UI fonts.
/// </summary>
public class CommonDefine
{
    #region ### PLAYER PREFS ###
    /// <summary>
    /// PlayerPrefs entries are found by these exact strings, so changing a value leaves any data
    /// saved under the old key unreachable.
    /// </summary>
    public const string playerprefs_gameconnectcount   = "gameconnectcount";
    public const string playerprefs_popuprate          = "popuprewardrate";
    public const string playerprefs_popupupdateapp     = "popupupdateapp";

    /// <summary>
    /// IOS is pinned to 1, so Google, All and Off become 2, 3 and 4. Inserting or reordering
    /// members shifts those numbers.
    /// </summary>
    public enum PopupReviewRateOsType
    {
        IOS = 1,
        Google,
        All,
        Off,
    }
    #endregion

	#region ### HASH KEY ###
    #endregion

    #region ### TABLE DEFINE ###
    public const string                     Refs_Path                          = "Data/";
	#endregion

	#region ### SCENE NAME ###
	#endregion

	#region ### RESOURCE PATH ###
	#endregion

    #region ### PREFAB NAME ###
    #endregion

    #region ### TEXTURE NAME ###
    #endregion

    #region ### STRING ID ###
    #endregion

	#region ### APP DEFINE ###
	public const int                          applicationFrameLate          = 60;
	public const string					      app_bundleid				    = "com.example.puttapp";
	/// <summary>
	/// Has three positional placeholders, {0} to {2}, that are filled with string.Format; any
	/// caller must supply all three.
	/// </summary>
	public const string					      qna_url					    = "mailto:support%40helpdesk.example?subject=%5B{0}%5D%5B{1}%5D%5B{2}%5D";
	public const string					      store_url					    = "market://details?id=com.example.puttapp";
	public const string						  mopub_interstitial_id			= "YOUR_MOPUB_INTERSTITIAL_ID";	
	/// <summary>
	/// Always returns the same member, and IsValidOsType compares entries against its integer
	/// value.
	/// </summary>
	public static BraveRix.eStoreType       StoreType                      { get{ return BraveRix.eStoreType.eStoreType_Android; } }
	public static string                      StoreTypeString                 { get{ return "AOS"; } }
	/// <summary>
	/// Splits a comma list and returns true if any entry equals StoreType as an int. Empty entries
	/// from ",," or a trailing comma are dropped. An empty string gives no entries and returns
	/// false, and a null osType throws on the Split call.
	/// </summary>
	public static bool IsValidOsType( string osType )
	{
		string[] arrOsType = osType.Split( new char[]{ ',' }, System.StringSplitOptions.RemoveEmptyEntries );
		
		foreach( string os in arrOsType )
		{
			// Convert.ToInt32 throws FormatException on a non-numeric entry such as "a", and the
			// exception stops the whole check before later entries are read.
			if( System.Convert.ToInt32(os) == (int)StoreType )
				return true;
		}

		return false;
	}
	/// <summary>
	/// Caps a count at 999, so 1500 becomes 999. Values at or below 999, including negatives, pass
	/// through unchanged.
	/// </summary>
	public static int                         MaxBageView                     ( int count )
	{
		if ( count > 999 )
			count = 999;
		return count;
	}
	/// <summary>
	/// Widens to float with flooring off. A float holds about seven significant digits, so very
	/// large longs are rounded before they are scaled.
	/// </summary>
	public static string NumberToString( long number )
	{
		return NumberToString( (float)number, false );
	}
	/// <summary>
	/// Picks a tier by magnitude: at least 1e9 divides by 1e9 for the B keys, at least 1e6 divides
	/// by 1e6 for the M keys, at least 10000 divides by 1000 for NumberK, and anything smaller is
	/// passed raw to "Number". Only the B and M tiers read bBelowDecimalPoint. For example,
	/// 2,500,000 passes 2.5 to "NumberM", or 2 if floorUnderPoint is set.
	/// </summary>
	public static string NumberToString( float number, bool floorUnderPoint, bool bBelowDecimalPoint = false )
	{
		string numberStr;
		if ( number >= 1000000000 )
		{
			float setValue = number / 1000000000;
            if (bBelowDecimalPoint == true)
            {
                numberStr = Localization.Get("NumberB_BelowDecimalPoint", floorUnderPoint ? UnityEngine.Mathf.Floor(setValue) : setValue);
            }
            else
            {
                numberStr = Localization.Get("NumberB", floorUnderPoint ? UnityEngine.Mathf.Floor(setValue) : setValue);
            }
            
		}
		else if ( number >= 1000000 )
		{
			float setValue = number / 1000000;

            if (bBelowDecimalPoint == true)
            {
                numberStr = Localization.Get("NumberM_BelowDecimalPoint", floorUnderPoint ? UnityEngine.Mathf.Floor(setValue) : setValue);
            }
            else
            {
                numberStr = Localization.Get("NumberM", floorUnderPoint ? UnityEngine.Mathf.Floor(setValue) : setValue);
            }
		}
		else if ( number >= 10000 )
		{
			// The tier starts at 10000 but divides by 1000. So 12,345 becomes 12.345 (12 when
			// floored), while 9,999 falls through unscaled to "Number".
			float setValue = number / 1000;
			numberStr = Localization.Get( "NumberK", floorUnderPoint ? UnityEngine.Mathf.Floor(setValue) : setValue );
		}
		else
		{
			numberStr = Localization.Get( "Number", number );
		}
		return numberStr;
	}
	/// <summary>
	/// 1, 2 and 3 get their fixed suffixes. Every other value, including 0 and negatives, gets "th"
	/// appended, so 4 gives "4th" and -1 gives "-1th".
	/// </summary>
	public static string NumberToOrdinalString( int number )
	{
		string numberStr;
		switch( number )
		{
		case 1: numberStr = "1st"; break;
		case 2: numberStr = "2nd"; break;
		case 3: numberStr = "3rd"; break;
		default: numberStr = string.Format( "{0}th" , number ); break;
		}
		return numberStr;
	}
    /// <summary>
    /// Ranks 1 to 3 use their own localized keys with true as the argument. Any other rank passes
    /// the number itself to "RankNumber".
    /// </summary>
    public static string NumberToRankString(int number)
    {
        string numberStr;
        switch (number)
        {
            case 1: numberStr = Localization.Get("Rank1", true); break;
            case 2: numberStr = Localization.Get("Rank2", true); break;
            case 3: numberStr = Localization.Get("Rank3", true); break;
            default: numberStr = Localization.Get("RankNumber", number); break;
        }
        return numberStr;
    }
    /// <summary>
    /// Adds 9999 and zero-pads to nine digits, so pid 1 gives "000010000". Results past nine digits
    /// print in full, and a pid below -9999 comes out with a leading minus sign.
    /// </summary>
    public static string				                        PIDToUID				                        ( long pid )
	{
		return string.Format( "{0:000000000}" , pid + 9999 );
	}
    #endregion

    #region ### AchievementType_Old ###
    /// <summary>
    /// Values are positional from None = 0, so inserting a member renumbers every member after it.
    /// </summary>
    public enum eRewardType
    {
        None = 0,
        Review,
        FanPageLink,
        FacebookLogin,
        VideoADInMainMenu,
    }
    #endregion

    #region ### AchievementType ###
    /// <summary>
    /// Invalid is -1, so Strike is 0 and every later member's number comes from its position.
    /// Members such as PlayAtStage8 and later stages are placed after newer entries rather than
    /// next to the other stages. Adding a member anywhere but the end renumbers everything after
    /// it.
    /// </summary>
    public enum AchievementType
    {
		Invalid = -1, 
        Strike,
        Spare,
        StrikeStreak,
        Score,
        Win,
        WinStreak,
        Gutter,
        RemainGold,
        RemainChip,
        RemainTicket,
        TotalWinning,
        FallenPin,
        OwnedBall,
        UseCSItem,
        PlayAtStage1,
        PlayAtStage2,
        PlayAtStage3,
        PlayAtStage4,
        PlayAtStage5,
        PlayAtStage6,
        PlayAtStage7,
        LevelUp,
        Continuousattendance,
        PlayTime,
        SM_BigWin,
        SM_MegaWin,
        SwitchAccount,
        TouchProfile,
        TouchOpponentProfile,
        EnterShop,
        TouchAchievement,
        CollectChip,
        CollectChipBeforeCoolTime,
        TouchCredits,
        Defeat,
        Rematch,
        PlayWithFriend,
        PlayWithFriend_Win,
        PlayAtStage8,
        RemainChip_LessThen,
        PlayAtStage9,
        PlayAtStage10,
        RemainDiamond,
        PlayAtStage22,
        PlayAtStage51,
        PlayAtStage52,
        PlayAtStage53,
        PlayTournamentMatch,    // 토너먼트 매치 플레이할 때 마다 횟수 증가
        WinTournamentMatch,     // 토너먼트 매치에서 승리했을 경우 횟수 증가
    }    
    #endregion
        
    #region ### Login Reward ###
	#endregion

	#region ### CUSTOMER SERVICE ###
    #endregion

	#region ### SHOP DEFINE ###
	public enum ShopTagType
	{
		None = 0,
		New,
		Hot,
		Sale,
		
	}
	#endregion
	
	#region ### MAINMENU ###
    #endregion

	#region ### ACCOUNT ###
	#endregion

	#region ### SEND MESSAGE ###
	#endregion

	#region ### GOLFPROJECT ###
	
	public enum MiniGolfSoundTypes
	{
		BallHit=0,
		ChuteRoll,
		BallUITouch,
		BallOut,
		BallSizeUp,
		BallSizeDown,
		NuclearFly,
		NuclearLaunch,
		NearHole,
		HolePass,
		StealJewel,
		AirStrike,
		BallDrop,
		BallDropBunker,
		BallDropRock,
		BallHitDropJewel,
	}
	
	public enum WealthSizeTypes
	{
		Small=0,
		Big,
	}
	
	public enum WealthTypes
	{
		Jewel=0,
		SkillPoint,
		Pin,
	}

	#region ### ITEMBOX ###

	/// <summary>
	/// Max equals the count of the real box types: SizeUp 0 through Hurricane 10, so Max is 11.
	/// </summary>
	public enum ItemBoxTypes
	{
		SizeUp=0,
		PullJewel,
		Lightning,
		UFO,
		Nuclear,
		WindMagic,
		SizeDown,
		ForceField,
		AirDynamite,
		BlackHole,
		Hurricane,
		Max,
	}

	/// <summary>
	/// Max is 3, the count of concrete types. Random comes after Max (4), so it is outside any loop
	/// that runs up to Max.
	/// </summary>
	public enum RandomObstacleTypes
	{
		ItemBox=0,
		SpringUp,
		Dynamite,
		Max,
		Random,
	}

	public enum WindTypes
	{
		Default=0,
		Leaf,
		Sand,
		Snow,
	}
	#endregion

	public enum ShadowTypes
	{
		None=0,
		Fix,
		Dynamic,
	}
	
	public enum HolePositionTypes
	{
		
		Flatland=0,
		Uphill,
		Downhill,
	}

	public enum EmoticonTypes
	{
		Icon=0,
		Text,
		Max,
	}

	/// <summary>
	/// Player2 is Player1 + 1, which is 1, so Max is 2, the number of players.
	/// </summary>
	public enum PlayerTurn
	{
		Player1=0,
		Player2=Player1+1,
		Max,
	}

	/// <summary>
	/// The aliases share values with real steps (Complete and CompleteMsg are 4, Ban is 1), so a
	/// switch over this enum cannot have case labels for both an alias and the step it equals,
	/// because C# rejects duplicate case values.
	/// </summary>
	public enum TutorialStepTypes
	{
		Step1=1,
		Step2,
		Step3,
		Step4,
		Step5,
		Max,
		// Step1 and Step2 are solo lessons and Step3 the lesson match; from Step4 the tutorial and
		// its messages are over.
		CompleteMsg=Step4,
		Complete=Step4,
		// The start for a player with no stored step: the first lesson.
		Ban=Step1,
	}
	
	public enum ObjectTypes
	{
		None=0,
		Wealth=1,
		Obstacle=2,
		MoveObstacle=3,
		ItemBox=4,
		Wall=5,
		NotMoveWealte=6,
		All=7,
	}

	#region ### FollowCameraState ###
	public enum FollowCameraState
	{
		None = 0,
		CurrentBall     = 1,
		RoundStart      = 2,
		ArcMovePos      = 3,
		CameraTopViewMove = 4,
		CameraTopView     = 5,
		HoleIn          = 6,
		ServerMove      = 7,

		Seagull         = 8,
		UFO             = 9,
		LIGHTING        = 10,
		SIZEDOWN        = 11,
		SIZEUP          = 12,
		NUCLEAR         = 13,

	}
	#endregion
	
	#region ### TrafficTypes ###
	public enum TrafficTypes
	{	
		Red=0,
		Yellow,
		Green,
		Max,
	}
	#endregion


	public enum BridgeAnimationState
	{
        DownWaitingStart,
        DownWaiting,
        UpAnimation,
        UpWaitingStart,
        UpWaiting,
        DownAnimation,
        EndGame
	}
	
	public enum SkillTypes
	{
		None=0,
		Nuclear,
		UFO,
		Jump,

		Lightning,
	}

	public enum GolfEventTypes
	{
		None=0,
		WallCollision,
		BallDrop,
		SpringWallCollisiion,
		HoleIn,
		WaterPass,
		WaterPassStop,
	  	WaterFallStart,
		WaterFallEnd,
		BottomBall,
		HitBallShield,
		HitBall,
		StealWealthBomb,
		StartBall,
		BallDropBunker,
		BallDropRock,
		SandPass,
		SandPassBallDrop,
	}

	public enum DragStates
	{
		None=0,
		BallReady,
		BallCatch,
		BallThrowReady,
		BallThrow,
	}

	/// <summary>
	/// Values run from HoleInOne 7 down to NiceTry -4, with Par at 0. None is 99, well outside that
	/// range, so it can't equal any real result.
	/// </summary>
	public enum PointTable
	{
		None=99,
		HoleInOne=7,
		 
		Pnenix=6,
		Ostrich=5,
		Condor=4,
		Albatros=3,
		Eagle=2, 
		Birdie=1,
		Par=0,
		 
		Bogey=-1,
		DoubleBogey=-2,
		TripleBogey=-3,
		
		NiceTry=-4,
		
		
	}

	#region ### skill asset ###
	/// <summary>
	/// The members before IncreaseTrunTime count up from None 0 to IncreaseGemInGemChest 6. So the
	/// explicit 7 continues the sequence, 8 and 9 follow, and MorePower becomes 10.
	/// </summary>
	public enum eSkillType
	{
		None = 0,
		WindResistan,    // 바람 저항력 높임
		BombDefence,     // 폭발 데미지 감소
		BallDefence,     // 볼 충돌 시 데미지 감소
		IncreaseWinningCoin,    // 우승 시 획득 칩 증가
		ReturnEntryFeeForDefeat,    // 패배 시 참가 비용 환불
		IncreaseGemInGemChest,  // 아이템 상자 획득 시 다이아몬드 증가
		IncreaseTrunTime = 7,       // 플레이 시간 증가   
		HorizontalSpin = 8,
		VerticalSpin = 9,
		MorePower,
	}
	#endregion
	#endregion

	#region ## Locat oper ##

	/// <summary>
	/// IsAudioPlayable uses each member's name as its PlayerPrefs key, so renaming a member loses
	/// its saved setting.
	/// </summary>
	public enum ePlayerPrefType
	{
		None = 0,
		SoundSfx,				// 사운드 효과
		SoundBGMLobby,			// BGM 로비
		SoundBGMRounding,		// BGM 라운드
	}

	// 로컬로 읽고 쓰고 할 거
	public static bool IsAudioPlayable( ePlayerPrefType type )
	{
        // A missing key reads as -1. It is then saved as 1 and reported as playable, so sound
        // starts on. A stored 0 returns false, and any positive value returns true.
        int nData = UnityEngine.PlayerPrefs.GetInt(type.ToString(), -1);
        if (nData < 0)
        {
            UnityEngine.PlayerPrefs.SetInt(type.ToString(), 1);
            nData = 1;
        }
		return nData > 0 ;
	}
	#endregion

	#region ### A.I. ###
	public enum AILevel
	{
		Stupid=0,
		Normal,
	}
	#endregion
	
	#region ### Define Grade Item ###
	public enum ClubTypes
	{
		None=0,
		Ball,
		Driver,
		Iron,
		Wedge,
		Putter,
		Glove,
		Max,
	}

    // 쇼핑디테일 그레이드연출 백그라운드
    // 프로필 그레이드연출 백그라운드
    // 아이템 카드 전시
    public static string GradeToGradeString(int _grade)
    {
        // 1 to 3 map to item background keys. Any other grade, 0 included, returns an empty
        // string.
        string GradeString = string.Empty;
        switch (_grade)
        {
            case 1:
                GradeString = "ItemBackNormal";
                break;
            case 2:
                GradeString = "ItemBackRare";
                break;
            case 3:
                GradeString = "ItemBackEpic";
                break;
        }
        return GradeString;
    }
    // 연출 글자용
    public static string GradeToString(int _grade)
    {
        // Plain grade names for 1 to 3. Other values give an empty string.
        string GradeString = string.Empty;
        switch (_grade)
        {
            case 1:
                GradeString = "Normal";
                break;
            case 2:
                GradeString = "Rare";
                break;
            case 3:
                GradeString = "Epic";
                break;
        }
        return GradeString;
    }
    // 쇼핑-> 인게임 머니 리스트, 쇼핑 아이템 구매 연출 등배경용
    public static string GradeToGradeBackString(int _grade)
    {
        // Unlike the two grade helpers above, this one also maps 0 to the money background. Values
        // outside 0 to 3 give an empty string.
        string GradeString = string.Empty;
        switch (_grade)
        {
            case 0:
                GradeString = "Grade_Money";
                break;
            case 1:
                GradeString = "Grade_Normal";
                break;
            case 2:
                GradeString = "Grade_Rare";
                break;
            case 3:
                GradeString = "Grade_Epic";
                break;
        }
        return GradeString;
    }

    /// <summary>
    /// Every club type gets its own key, and None maps to the money key. Max has no case and
    /// returns an empty string.
    /// </summary>
    public static string TypeToString(ClubTypes _Type)
	{
		string sTypeC = string.Empty;
		switch (_Type)
		{
		case ClubTypes.Ball:
			sTypeC = "Buttom_Ball";
			break;
		case ClubTypes.Driver:
			sTypeC = "Buttom_Driver";
			break;
		case ClubTypes.Iron:
			sTypeC = "Buttom_Iron";
			break;
		case ClubTypes.Putter:
			sTypeC = "Buttom_Putter";
			break;
		case ClubTypes.Wedge:
			sTypeC = "Buttom_Wedge";
			break;
		case ClubTypes.Glove:
			sTypeC = "Buttom_Glove";
			break;
		case ClubTypes.None:
			sTypeC = "Buttom_Money";
			break;
		}

		return sTypeC;
	}
	/// <summary>
	/// Ball reuses Layer_Ball, so this category text changes if that layer constant changes. The
	/// four club kinds share "Club", and None or Max return an empty string.
	/// </summary>
	public static string TypeToCategoryString(ClubTypes _Type)
	{
		string stype = string.Empty;
		switch (_Type)
		{
		case ClubTypes.Ball:
			stype = Layer_Ball;
			break;
		case ClubTypes.Glove:
			stype = "Glove";
			break;
		case ClubTypes.Driver:
		case ClubTypes.Iron:
		case ClubTypes.Wedge:
		case ClubTypes.Putter:
			stype = "Club";
			break;
		}

		return stype;
	}
	#endregion
	
	#region ### Path & Name ###
	public const string						  EquipItem_Texture			= "Tex_";
	public const string						  EquipItem_Trail			= "Trail_";
	public const string						  EquipItem_Icon			= "Icon_";
	public const string						  StageEmblem_Small			= "Small_";
	public const string						  Default_Ball				= "DefaultBall";


    public const string CardNeed = "Collect {0} more \n to upgrade!";

    public const string DefaultProfilePath = "UI/Textures/DefaultProfile";
	public const string DefaultProfileTutorialPath = "UI/Textures/DefaultProfileTutorial";
	public const string DefaultFlagPath = "Flag/DefaultFlag";
	
    
    /// <summary>
    /// Lowercases and trims before prefixing, so " KR " becomes "Flag/kr". A null flag throws on
    /// the ToLower call.
    /// </summary>
    public static string FlagPath ( string _flag )
	{
		return "Flag/" + _flag.ToLower().Trim();
	}

	
	#endregion
	
	#region ### Tag & Layer ###
	/// <summary>
	/// Tags and layers are matched as exact, case-sensitive strings. tag_wall and Layer_Wall share
	/// the text "Wall" but name a tag and a layer, which Unity keeps separate.
	/// </summary>
	public const string						  tag_ai					= "AI";
	public const string						  tag_bottom				= "bottom";
	public const string						  tag_OB					= "OB";
	public const string						  tag_ball					= "ball";
	public const string						  tag_wall					= "Wall";
	public const string						  tag_hole					= "Hole";
	public const string						  tag_holecheck				= "HoleCheck";
	public const string						  tag_Ground				= "Ground";
	public const string						  tag_Water					= "Water";
	public const string						  tag_Obstacle				= "Obstacle";
	public const string						  tag_Wealth				= "Jewel";
	public const string						  tag_AreaAttribute			= "AreaAttribute";
	public const string						  tag_BoxObstacle			= "BoxObstacle";
	public const string						  tag_ItemBox				= "ItemBox";
	public const string						  tag_SpringWall			= "SpringWall";
	public const string						  tag_Sand					= "Sand";
	public const string						  tag_Rough					= "Rough";
	public const string						  tag_Green					= "Green";
	public const string						  tag_TeeZone				= "TeeZone";
	public const string						  tag_Guide					= "ObstacleGuide";
	public const string						  tag_RoundObstacle			= "RoundObstacle";
	public const string						  tag_WealthsParent 		= "WealthsParent";
	public const string						  tag_ItemBoxsParent 		= "ItemBoxsParent";
	public const string						  tag_WallsParent 			= "WallsParent";
	public const string						  tag_ObstaclesParent 		= "ObstaclesParent";
	public const string						  tag_Chute					= "Chute";
	public const string						  tag_Bridge				= "Bridge";
	public const string						  Layer_Wall				= "Wall";
	public const string						  Layer_GuideObject			= "GuideObject";
	public const string						  Layer_GroundObject		= "GroundObject";
	public const string						  Layer_GroundObjectHide	= "GroundObjectHide";
	public const string						  Layer_HoleCheck			= "HoleCheck";
	public const string						  Layer_GUI					= "GUI";
	public const string						  Layer_Transparent			= "TransparentBall";
	public const string						  Layer_Ball				= "Ball";
	public const string						  Layer_Wealth				= "Wealth";
	public const string						  Layer_Default				= "Default";
	public const string						  Layer_IgnoreBall			= "IgnoreBall";
	#endregion

	#region ### 1.0 GolfAreaAttribute ###
	public enum AreaAttributeTypes
	{
		None=0,			// 해당 없음
		NeedBallStop,	// 고속 공 정지 체크
		NoAddDrag,		// 고속 공 마찰력 증가 없음
		OpenWall,		// 벽 열기
		NoAddDragAndWind,	// 마찰력 증가 + 바람 없음
		NoWind,			// 바람 없음
	}
	#endregion


	/// <summary>
	/// Max is 16, one past StageTextureIntro, and it counts the None slot as well.
	/// </summary>
	public enum	AssetBundleObjectTypes
	{
		None= 0,
		BallIcon,
		BallTexture,
		BallEffect,
		ObstacleModel,
		Coin,
		Cash,
		Driver,
		Iron,
		Wedge,
		Putter,
		Glove,

		StageEmblemObject,
		StageEmblemSmall,
		StageTextureVs,
		StageTextureIntro,
		Max
	}

	/// <summary>
	/// Max is 27, one past SandPass, which equals the number of effect kinds.
	/// </summary>
	public enum EffectTypes
	{
		HoleIn=0,
		Hit,
		WallBounce,
		Drop,
		Lightning,
		NuClear,
		NuClearBoom,
		NuClearTarget,
		UFO,
		PassWater,
		FallWater,
		Cloud,
		ForceField,
		Seagull,
		BlackHole,
		Hurricane,
		HitBunker,
		HitGreen,
		BallHit,
		DynamiteBoom,
		MoveBombSpark,
		HitTee,
		Shield,
		Debuff,
		Magnet,
		JewelShine,
		SandPass,
		Max
	}

	public enum ChuteTypes
	{
		None=0,
		Start,
		End,
	}

	/// <summary>
	/// MaxCount is 23 and includes the None slot at 0.
	/// </summary>
	public enum ObstacleTypes
	{
		None=0,
		Dynamite,
		Fan,
		Spring,
		SpringUp,
		Magnet,
		Dash,
		Banana,
		SpringEffect,
		GlassWall,
		QuickSand,
		BigStone,
		Catapult,
		Cannon,
		ArcPosMove,
		MoleWall,
		MoveWall,
		MoveDash,
		Tornado,
		MoveBomb,
		CandyBigStone,
		CandySpringUp,
		DashNoModel,
		MaxCount,
	}	

	// 스테이지 타입
	public enum StageTypes
	{
		None=0,
		Single,
		Multi,
	}

	/// <summary>
	/// Every member has an explicit value, so reordering them changes no numbers.
	/// </summary>
	public enum GoogleErrorType
	{
		BILLING_RESPONSE_RESULT_OK								= 0,
		BILLING_RESPONSE_RESULT_USER_CANCELED					= 1,
		BILLING_RESPONSE_RESULT_SERVICE_UNAVAILABLE				= 2,
		BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE				= 3,
		BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE				= 4,
		BILLING_RESPONSE_RESULT_DEVELOPER_ERROR					= 5,
		BILLING_RESPONSE_RESULT_ERROR							= 6,
		BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED				= 7,
		BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED					= 8,
	}
    /// <summary>
    /// None is -1, so Initialize is 0 and the later phases count up from there.
    /// </summary>
    public enum Phase
    {
        None = -1,
        Initialize,
        MiniGolfTitle,
        MiniGolfMainMenu,
        MiniGolf,
        MiniGolfResult,
    };
	#region GUIDELINE
	public const int                          GuideLineMax = 100;
	#endregion

	#region Luck & SpinLevel
	public const int                          LuckMax = 100;
	
	public const int                          TopSpinMax = 6;			// offset 0부터 시작이니까 실제 입력 최대값은 * OffSet 1 해줘야 함
	public const int                          BackSpinMax = 6;
	public const int                          LeftSpinMax = 6;
	public const int                          RightSpinMax = 6;
	#endregion
	
	#region Sensitivity & Acuuracy
	public const int                          SensitivityMax = 100;
	#endregion

	#region ui skill
	public const int						  SkillPointMax = 100;
	public const int						  SKillPointTurnAdd = 10;
	public const int						  SKillPointOBAdd = 20;
	public const float						  UISkillOnePoint = 1.2f;
	#endregion

	#region Power & Distance & Force
	public const float                        DefaultMaxPower = 30;
	public const float                        DefaultTopographyMaxForce = 18;
	public const float                        DefaultGreenMaxPower = 10;
	public const float                        DefaultFairwayMaxForce = 30;
	#endregion

	public const float FinishTime = 2f;
	
	public const int SkillLevelMax = 3;

	#region #### JEWEL SHINE ####
	public const int					JewelShineMaxCount = 10;
	public const float					JewelShineUpdateTime = 5f;				//Jewel Shine Occurrence Time (sec)
	#endregion

	public const int ShadowMaxCount = 100;

	#region ### ATTACK, DEFENCE, DRAG, WEIGHT ###
	public const int						  AttackMax			= 100;
	public const int						  DefenseMax		= 100;
	public const float						  DragMax			= 0.6f;
	#endregion
	
	public const int JewelStandardPoint = 1000;

	/// <summary>
	/// obstacle number table key plus.
	/// </summary>
	public const int TableKeyPlus = 1000;
	/// <summary>
	/// Base IDs rise through 100, 200, 1000, 5000, 10000 and 15000. The gap to the next base is how
	/// many IDs a band holds before it reaches the next one; for example, the static item box band
	/// holds 100.
	/// </summary>
	public const int ItemBoxStartID = 100;
	public const int ItemBoxDynamicStartID = 200;
	public const int WealthStartID = 1000;
	public const int WealthDynamicStartID = 5000;
	public const int ObstacleStartID = 10000;
	public const int ObstacleDynamicStartID = 15000;

	/// <summary>
	/// These three are static fields, not constants, so any code can change them at runtime and the
	/// change is seen everywhere.
	/// </summary>
	public static float P2PPacketCountTime = 1f;
	public static float P2PPacketWaittingTime = 1.5f;
	public static float PathUpdateTime = 0.04f;
	public const byte StartTextChat = 100;
	// Chest slot number meaning "no slot": the chest is shown but not kept.
	public const byte NotSlotNoMagicNumber255 = 255;
	public const int facebookLoginAdDelayPlayCount = 10;

    /// <summary>
    /// Same first-read rule as IsAudioPlayable, but the default is written through
    /// UpdateLocalConfig. A missing key becomes 1 and returns true.
    /// </summary>
    public static bool		GetLocalConfig		( EPlayerConfigType type )
	{
        int value = UnityEngine.PlayerPrefs.GetInt(type.ToString(), -1);
        if (value < 0)
        {
            UpdateLocalConfig(type, 1);
            value = 1;
        }
		
		return value > 0 ;
	}
	public static void		UpdateLocalConfig	( EPlayerConfigType type, int arg )
	{
        UnityEngine.PlayerPrefs.SetInt(type.ToString(), arg);
	}
}

#region ## LOCAL SETTING ##

[System.Serializable]
public class sLocalInfo
{
    /// <summary>
    /// arrFontName and arrFontScaleRev are read with the same index in SetLocal, so they must be
    /// the same length. arrSpace is not read here.
    /// </summary>
    public UIFont[] arrUiFont;
    public string[] arrFontName;
    public UnityEngine.Vector2[] arrSpace;
    public float[] arrFontScaleRev;

    /// <summary>
    /// Loads "Fonts/" plus the indexed name and gives that one font to every UIFont in arrUiFont.
    /// If the load returns null, nothing changes. An index past either array throws.
    /// </summary>
    public void SetLocal(int iIndex)
    {
        UnityEngine.Font trFont = (UnityEngine.Font)UnityEngine.Resources.Load("Fonts/" + arrFontName[iIndex]);
        if (null == trFont)
            return;
        
        for (int i = 0, iMax = arrUiFont.Length; i < iMax; ++i)
        {
            UIFont uiFont = arrUiFont[i];
            uiFont.dynamicFont = trFont as UnityEngine.Font;
            // The scale is static and the same on each pass, so the last value wins. If arrUiFont
            // is empty, the scale is never set.
            UILabelScale.ms_scaleFactor = arrFontScaleRev[iIndex];
        }

    }
}

#endregion
