/*
 * Holds the logged-in player's account state as a lazily created singleton. Credentials, tutorial
 * progress and a connect counter are stored in PlayerPrefs. Currencies and level come from the
 * player-info packet, and stage records are summed into the profile totals. Login arrives as
 * several packets; each handler sets its own flag, and IsLoggedIn needs five of them. Login
 * subscribes to network events for Facebook linking and rewards. Logout removes the two Facebook
 * delegates, resets session fields, reloads the saved credentials, clears other managers and
 * returns to the title phase. GameClear and GameEnd tear down the in-game managers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniGolfKing.Protocol;
using MiniGolfKing.Client;

// 로그인 된 계정에 대한 관리 매니저
public class MiniGolfAccountManager
{
    private static MiniGolfAccountManager s_instance;

    /// <summary>
    /// The first access creates the instance and runs Initialize, which raises the stored connect
    /// count and loads the saved credentials and tutorial step.
    /// </summary>
    public static MiniGolfAccountManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new MiniGolfAccountManager();
                s_instance.Initialize();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Each flag is set only by its own handler and cleared together in Logout.
    /// </summary>
    bool m_isLoggedIn = false;
    bool m_isPlayerInfo = false;
    bool m_isEquipInfo = false;
    bool m_isChestInfo = false;
    bool m_isStageInfo = false;
	bool m_isRankInfo = false;

    /// <summary>
    /// PlayerPrefs keys; renaming one makes values saved under the old key unreadable.
    /// </summary>
    private const string playerpref_account_unity5 = "atunity5";
    private const string playerpref_account_accesskey = "ataccesskey";
    private const string playerpref_tutorialstep = "tutorialstep";
    private const string playerpref_tutorialEquip = "tutorialequip";
    private const string playerpref_tutorialEquipIngame = "tutorialequipingame";
    private const string playerpref_tutorialSpinIngame = "tutorialspiningame";

    public static readonly string playerpref_tutorialStageSelect = "tutorialstageselect";

    private string m_name = string.Empty;
    
    private long m_Coin;
    private long m_Gem;
    private int m_AccureTrophy;

    private int m_Level;
    private int m_Exp;

    private int m_GemChestCount;
    private int m_FreeChestCount;
    private long m_FreeChestChargeTick;

    private int m_UnlockLastStageID = 0;
    private ReferenceTable.CRefStage m_UnlockLastStageInfo = null;
    private int m_UnlockLastStageViewOrder = 0;


    private CPlayerProfileInfo m_PlayerProfileInfo = new CPlayerProfileInfo();
    private string m_AccessKey = string.Empty;
    private List<CPlayerStageRecordInfo> m_listPlayerStageRecordInfo = new List<CPlayerStageRecordInfo>();

    /// <summary>
    /// Max serves as the value before Load, which replaces it with the saved step or Ban.
    /// </summary>
    private CommonDefine.TutorialStepTypes m_TutorialStep = CommonDefine.TutorialStepTypes.Max;

    public Action SetPlayerInfoEvent = null;

    private bool m_isFacebookLike = false;
    private bool m_isFacebookChestBadge = false;

    private bool m_isUpdateApp = false;

    private int m_GameConnectCount = 0;

#region GameConnect
    /// <summary>
    /// The cache reloads from PlayerPrefs (default 1) whenever it is 0 or less, and the setter
    /// writes through. Example: on first launch Initialize reads 1 and stores 2.
    /// </summary>
    public int GameConnectCount
    {
        get
        {
            if (m_GameConnectCount <= 0)
            {
                m_GameConnectCount = PlayerPrefs.GetInt("gameconnectcount", 1);
            }

            return m_GameConnectCount;
        }
        set
        {
            m_GameConnectCount = value;

            PlayerPrefs.SetInt("gameconnectcount", m_GameConnectCount);
        }
    }
#endregion

    public bool IsUpdateApp
    {
        get { return m_isUpdateApp; }
        set { m_isUpdateApp = value; }
    }


    public string AccessKey { get { return m_AccessKey; } }
    public ReferenceTable.CRefStage UnlockLastStageInfo { get { return m_UnlockLastStageInfo; } }
    public int UnlockLastStageID { get { return m_UnlockLastStageID; } }

    public int Level { get { return m_Level; } }
    public int Exp { get { return m_Exp; } }
    public int GemChestCount
    {
        get { return m_GemChestCount; }
        set { m_GemChestCount = value; }
    }
    public long Gem
    {
        get { return m_Gem; }
        set { m_Gem = value; }
    }
    public long Coin
    {
        get { return m_Coin; }
        set { m_Coin = value; }
    }


    public int FreeChestCount
    {
        get { return m_FreeChestCount; }
        set { m_FreeChestCount = value; }
    }
    public long FreeChestChargeTick
    {
        get { return m_FreeChestChargeTick; }
        set { m_FreeChestChargeTick = value; }
    }
    public int AccureTrophy
    {
        get { return m_AccureTrophy; }
    }

    public bool IsLoggedIn
    {
        // m_isRankInfo is not part of this check.
        get { return m_isLoggedIn && m_isPlayerInfo && m_isEquipInfo && m_isChestInfo && m_isStageInfo; }
    }

    public long PID
    {
        get { return m_PlayerProfileInfo.i64PID; }
    }

    public string FacebookID
    {
        get { return m_PlayerProfileInfo.strFacebookUserID; }
    }

    /// <summary>
    /// Returns the first-name field, which SetPlayerInfo fills from the packet's full name and the
    /// Facebook callback fills from FacebookName.
    /// </summary>
    public string FacebookLastName
    {
        get { return m_PlayerProfileInfo.strFacebookFirstName; }
    }

    public bool IsFacebookLogin
    {
        get { return string.IsNullOrEmpty(m_PlayerProfileInfo.strFacebookUserID) == false; }
    }

    public string Name
    {
        get { return m_name; }
    }

    public string CountryCode
    {
        get { return m_PlayerProfileInfo.strCountryCode; }
    }

    public int StageCount
    {
        get { return m_listPlayerStageRecordInfo.Count; }
    }

    public CPlayerProfileInfo PlayerProfileInfo { get { return m_PlayerProfileInfo; } }

    public bool IsFacebookLike { get { return m_isFacebookLike; } set { m_isFacebookLike = value; } }
    public bool IsFacebookChestBadge { get { return m_isFacebookChestBadge; } set { m_isFacebookChestBadge = value; } }

    public int TotalPlayCnt { get { return m_PlayerProfileInfo.i32TotalPlayCnt; } }
    public int TotalWinCnt { get { return m_PlayerProfileInfo.i32TotalWinCnt; } }
    /// <summary>
    /// A value of -1 means no baseline yet. SumPlayerProfileInfo captures the totals the first
    /// time, and ConnectWinCnt and ConnectPlayCnt return total minus baseline. Example: baseline 10
    /// and total 13 give 3; before capture the result is total + 1.
    /// </summary>
    private int m_ConnectWinCount = -1;
    private int m_ConnectPlayCount = -1;

    public int ConnectWinCnt { get { return m_PlayerProfileInfo.i32TotalWinCnt - m_ConnectWinCount; } }
    public int ConnectPlayCnt { get { return m_PlayerProfileInfo.i32TotalPlayCnt - m_ConnectPlayCount; } }


    public CommonDefine.TutorialStepTypes TutorialStep
    {
        get { return m_TutorialStep; }
        set
        {
            // Values at or above Max are ignored and not saved.
            if ((int)value < (int)CommonDefine.TutorialStepTypes.Max)
            {
                m_TutorialStep = value;
                PlayerPrefs.SetInt(playerpref_tutorialstep, (int)m_TutorialStep);
            }
        }
    }

    public bool IsTutorialEquip
    {
        get
        {
            // True only when the flag was never stored, at least 2 games were played, and
            // PrefabManager reports a new equip name. Assigning false stores nothing, so the flag
            // can't be cleared here.
            int value = PlayerPrefs.GetInt(playerpref_tutorialEquip, 0);
            if (value == 0)
                return 2 <= m_PlayerProfileInfo.i32TotalPlayCnt && PrefabManager.Instance.IsExistNewEquipName();
            return false;
        }
        set { if( value) PlayerPrefs.SetInt(playerpref_tutorialEquip, 1); }
    }

    public bool IsTutorialEquipIngame
    {
        get
        {
            int value = PlayerPrefs.GetInt(playerpref_tutorialEquipIngame, 0);
            if( value == 0 )
                return 2 <= m_PlayerProfileInfo.i32TotalPlayCnt;
            return false;
        }
        set { if (value) PlayerPrefs.SetInt(playerpref_tutorialEquipIngame, 1); }
    }

    public bool IsTutorialSpinIngame
    {
		set { if (value) PlayerPrefs.SetInt(playerpref_tutorialSpinIngame, 1); }
        get
		{
            // The getter returns false whatever was saved.
            return false;
        }
    }

    public bool IsTutorialIngame
    {
        get
        {
            return m_TutorialStep < CommonDefine.TutorialStepTypes.Complete;
        }
    }

#region PlayerInfo
    /// <summary>
    /// 유저 정보료 로그인에 필요한 정보 세팅
    /// </summary>
    public void SetPlayerInfo(Pack_PlayerInfo cNotifyPacket)
    {
        m_PlayerProfileInfo.i64PID = cNotifyPacket.i64PID;
        m_PlayerProfileInfo.strFacebookUserID = cNotifyPacket.strFacebookUserID;
        m_PlayerProfileInfo.strFacebookFirstName = cNotifyPacket.strFacebookFullName;
        m_PlayerProfileInfo.strCountryCode = cNotifyPacket.strCountryCode;

        m_Level = cNotifyPacket.i32Level;
        m_Exp = cNotifyPacket.i32Exp;
        m_Coin = cNotifyPacket.i64Coin;
        m_Gem = cNotifyPacket.i64Cash;

        m_FreeChestCount = (int)cNotifyPacket.btFreeChestCnt;
        m_FreeChestChargeTick = cNotifyPacket.i64LastChargeFreeChestTimeTick;

        // Chest and ad resets run before the flag is set and SetPlayerInfoEvent fires, so
        // listeners see the new values.
        ChestManager.Instance.OnFreeChestReset();
        // 광고 초기화
        AdManager.Instance.Init( cNotifyPacket.i64PaymentAmount );
        m_isPlayerInfo = true;
		Utility.SafeInvoke(SetPlayerInfoEvent);
    }
#endregion

    public void Login(MiniGolfKing.Protocol.Pack_ResultLogin packet)
    {
        m_isLoggedIn = true;
        Save(packet.i64PID, packet.strAccessKey);
        GCMManager.Setup(packet.i64PID.ToString());

        // The server tick is read as DateTime ticks. The span is server minus local UTC: a server
        // 2 seconds ahead gives +2 s.
        System.DateTime dateTimeFromServer = new System.DateTime(packet.i64CurServerTimeTick);
        MiniGolfNetwork.Instance.ServerClientTimeSpan = dateTimeFromServer - DateTime.UtcNow;

		// 임시 이름
		m_name = packet.i64PID.ToString();
		
		ChestManager.Instance.InitOpenChestInfo();
        ShopManager.Instance.InAppInit();

        // Each Login adds these handlers again; Logout removes only the two MiniGolfNetwork ones.
        MiniGolfNetwork.Instance.OnInterlockFacebookDelegate += InterlockFacebookCallback;
        MiniGolfNetwork.Instance.OnFacebookRewardDelegate += OnFacebookRewardCallback;
        MiniGolfKing.Client.CNetworkManager.Instance.NotifyPlayerRewardInfoEvent += NotifyPlayerRewardInfo;
    }

    public void OnLoginEquipItem()
    {
        m_isEquipInfo = true;
    }

    public void OnLoginChestInfo()
    {
        m_isChestInfo = true;
    }

    public void OnLoginRankInfo()
    {
        m_isRankInfo = true;
    }

    /// <summary>
    /// The comparison is inclusive: 100 gems against a price of 100 passes. IsCoinCheck works the
    /// same way for coins.
    /// </summary>
    public bool IsJewelCheck(int _price)
    {
        if (m_Gem >= _price)
            return true;

        return false;
    }

    public bool IsCoinCheck(int _price)
    {
        if (m_Coin >= _price)
            return true;

        return false;
    }

    public void Logout()
    {
        MiniGolfNetwork.Instance.OnInterlockFacebookDelegate -= InterlockFacebookCallback;
        MiniGolfNetwork.Instance.OnFacebookRewardDelegate -= OnFacebookRewardCallback;

        m_isLoggedIn = false;
        m_isPlayerInfo = false;
        m_isEquipInfo = false;
        m_isChestInfo = false;
        m_isStageInfo = false;
		m_isRankInfo = false;

        m_Coin = 0;
        m_Gem = 0;
		m_AccureTrophy = 0;

        m_Level = 0;
        m_Exp = 0;

        m_GemChestCount = 0;
        m_FreeChestCount = 0;
        m_FreeChestChargeTick = 0;

        m_ConnectWinCount = -1;
        m_ConnectPlayCount = -1;

        m_name = string.Empty;

        // A new profile object replaces the old one, so references taken earlier keep the old
        // data.
        m_PlayerProfileInfo = new CPlayerProfileInfo();
        m_listPlayerStageRecordInfo.Clear();

        m_UnlockLastStageID = 0;
        m_UnlockLastStageInfo = null;
        m_UnlockLastStageViewOrder = 0;

        // Load brings back the saved PID and access key. ChangeAccount saves before Logout so that
        // this reload picks up the new account.
        Load();

        ShopManager.Instance.ClearShopInfo();
		RankManager.Instance.RankDataClear();
		UIPopupPanelManager.Instance.CloseTutorialPopup();
		UIPopupPanelManager.CloseAll();
		GameClear();
        // The title phase change comes last, after every manager is cleared.
        PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolfTitle, true);
    }

    public void ChangeAccount(long pid, string accesskey)
    {
        Save(pid, accesskey);

        Logout();
    }

    public void Initialize()
    {
        GameConnectCount++;

        Load();
    }


    /// <summary>
    /// Stores the values both in memory and in PlayerPrefs.
    /// </summary>
    public void Save(long pid, string accesskey)
    {
        m_PlayerProfileInfo.i64PID = pid;
        m_AccessKey = accesskey;

        PlayerPrefs.SetString(playerpref_account_unity5, pid.ToString());
        PlayerPrefs.SetString(playerpref_account_accesskey, accesskey);
    }

    private void Load()
    {
        // If parsing fails, TryParse leaves the PID at 0. The access key falls back to "0" and the
        // tutorial step to Ban.
        long.TryParse(PlayerPrefs.GetString(playerpref_account_unity5, "0"), out m_PlayerProfileInfo.i64PID);
        m_AccessKey = PlayerPrefs.GetString(playerpref_account_accesskey, "0");
        m_TutorialStep = (CommonDefine.TutorialStepTypes)PlayerPrefs.GetInt(playerpref_tutorialstep, (int)CommonDefine.TutorialStepTypes.Ban);
    }

    public bool IsMyPidCheck(long _pid)
    {
        return _pid == m_PlayerProfileInfo.i64PID;
    }

    public CPlayerStageRecordInfo GetStageInfo(int _id)
    {
        // Linear search by stage ID; returns null when the stage is absent.
        for (int i = 0; i < m_listPlayerStageRecordInfo.Count; i++)
        {
            if (m_listPlayerStageRecordInfo[i].i32StageID == _id)
                return m_listPlayerStageRecordInfo[i];
        }

        return null;
    }

    // 유저 가지고 있는 스테이지 정보 세팅
    public void SetStageInfo(Pack_PlayerStageRecordInfo cNotifyPacket)
    {
        List<CPlayerStageRecordInfo> list = cNotifyPacket.listPlayerStageRecordInfo;

        // The first packet's list is assigned by reference. Later packets merge by stage ID,
        // replacing a match or appending. In both paths the totals are then rebuilt from the whole
        // list.
        if (m_listPlayerStageRecordInfo.Count == 0)
        {
            m_listPlayerStageRecordInfo = list;

            SumPlayerProfileInfo();
        }
        else
        {
            bool isExists = true;

            for (int i = 0; i < list.Count; i++)
            {
                // isExists stays true when no stored record has this ID, and the record is then
                // appended.
                isExists = true;

                for (int j = 0; j < m_listPlayerStageRecordInfo.Count; j++)
                {
                    if (m_listPlayerStageRecordInfo[j].i32StageID == list[i].i32StageID)
                    {
                        isExists = false;
                        m_listPlayerStageRecordInfo[j] = list[i];
                        break;
                    }
                }

                if (isExists == true)
                    m_listPlayerStageRecordInfo.Add(list[i]);
            }

            SumPlayerProfileInfo();
        }

        m_isStageInfo = true;

        // Stage data, gem chest cost and scene preload are refreshed only when the unlocked stage
        // ID changes. The stage lookup result is used without a null check.
        if (m_UnlockLastStageID != cNotifyPacket.i32MaxUnlockStageID)
        {
            m_UnlockLastStageID = cNotifyPacket.i32MaxUnlockStageID;

            m_UnlockLastStageInfo = DataManager.Instance.GetGolfStageData(m_UnlockLastStageID, false);
            // 오픈된 인덱스 최대값
            m_UnlockLastStageViewOrder = m_UnlockLastStageInfo.ViewOrder;

            ChestManager.Instance.SetGemChestStageCost(m_UnlockLastStageInfo);

            AssetManager.Instance.PreloadSceneData(DataManager.Instance.GetGolfStageGroupMapAssetNames(m_UnlockLastStageViewOrder));
        }
        // Play 5회 이상 해라!
        if (m_PlayerProfileInfo.i32TotalPlayCnt >= 5)
        {
            AdJustManager.Instance.AJPlayCount();
        }
    }

    private void SumPlayerProfileInfo()
    {
        // Totals are zeroed first so that repeated packets don't add twice.
        m_AccureTrophy = 0;                   // 누적 트로피
        m_PlayerProfileInfo.i32Trophy = 0;                       // 현재 트로피 (랭킹)

        m_PlayerProfileInfo.i32TotalPlayCnt = 0;  // 플레이 수
        m_PlayerProfileInfo.i32TotalWinCnt = 0;      // 승리 수

        // 이밖에 기타 기록
        m_PlayerProfileInfo.i32TotalHoleInCnt = 0;       // 홀인 수(그레이트 캐디 수)
        m_PlayerProfileInfo.i32TotalHoleInOneCnt = 0;    // 홀인원 수
        m_PlayerProfileInfo.i32TotalAlbatrossCnt = 0;    // 앨버트로스 수
        m_PlayerProfileInfo.i32TotalEagleCnt = 0;        // 이글 수
        m_PlayerProfileInfo.i32TotalBirdieCnt = 0;       // 버디 수

        for (int i = 0; i < m_listPlayerStageRecordInfo.Count; i++)
        {
            SetPlayerProfile(m_listPlayerStageRecordInfo[i]);
        }
        // Baselines are captured once per session, after the first sum. Logout sets them back to
        // -1.
        if (m_ConnectWinCount < 0)
        {
            m_ConnectWinCount = m_PlayerProfileInfo.i32TotalWinCnt;
        }
        if (m_ConnectPlayCount < 0)
        {
            m_ConnectPlayCount = m_PlayerProfileInfo.i32TotalPlayCnt;
        }
    }

    private void SetPlayerProfile(CPlayerStageRecordInfo info)
    {
        m_AccureTrophy += info.i32AccrueTrophy;                 // 누적 트로피
        m_PlayerProfileInfo.i32Trophy += info.i32Trophy;                       // 현재 트로피 (랭킹)

        m_PlayerProfileInfo.i32TotalPlayCnt += info.i32PlayCnt;  // 플레이 수
        m_PlayerProfileInfo.i32TotalWinCnt += info.i32WinCnt;      // 승리 수

        // 이밖에 기타 기록
        m_PlayerProfileInfo.i32TotalHoleInCnt += info.i32HoleInCnt;       // 홀인 수(그레이트 캐디 수)
        m_PlayerProfileInfo.i32TotalHoleInOneCnt += info.i32TotalHoleInOneCnt;    // 홀인원 수
        m_PlayerProfileInfo.i32TotalAlbatrossCnt += info.i32TotalAlbatrossCnt;    // 알바트로스 수
        m_PlayerProfileInfo.i32TotalEagleCnt += info.i32TotalEagleCnt;        // 이글 수
        m_PlayerProfileInfo.i32TotalBirdieCnt += info.i32TotalBirdieCnt;       // 버디 수
    }

    public void SetPlayerMatchRecordInfo(CPlayerMatchRecordInfo _info)
    {
        m_PlayerProfileInfo.i64AccrueWinningCoin = _info.i64AccrueWinningCoin;
        m_PlayerProfileInfo.i32LongestStreakWinCnt = _info.i32LongestStreakWinCnt;
        m_PlayerProfileInfo.i32StreakWinCnt = _info.i32StreakWinCnt;
    }

    #region Facebook Method

    public void SwitchAccount()
    {
        // Linking is requested only when all login flags are set and Facebook is logged in.
        if (IsLoggedIn && FacebookManager.Instance.IsLoggedIn)
        {
            MiniGolfNetwork.Instance.InterlockFacebookReq(FacebookManager.Instance.FacebookID, FacebookManager.Instance.FacebookName, FacebookManager.Instance.FacebookLastName);
        }
    }

    private void InterlockFacebookCallback(long pid, string accesskey)
    {
        // A different PID from the server switches to that account through ChangeAccount. The same
        // PID stores the Facebook ID and name, requests the FacebookLogin reward, and sends the
        // friend list whatever the success argument is.
        if (m_PlayerProfileInfo.i64PID != pid)
        {
            ChangeAccount(pid, accesskey);
        }
        else
        {
            AdJustManager.Instance.AJFacebookConnect();// 페북 연동!

            m_PlayerProfileInfo.strFacebookUserID = FacebookManager.Instance.FacebookID;
            m_PlayerProfileInfo.strFacebookFirstName = FacebookManager.Instance.FacebookName;

            MiniGolfNetwork.Instance.PlayerRewardRequest((int)CommonDefine.eRewardType.FacebookLogin);

            FacebookManager.Instance.GetFriendList((success) =>
            {
                MiniGolfNetwork.Instance.FriendInfoRequest(FacebookManager.Instance.AppFriendList);
            });
        }
    }

    private void OnFacebookRewardCallback(Pack_ResultPlayerReward pack)
    {
    }

    private void NotifyPlayerRewardInfo(MiniGolfKing.Protocol.Pack_PlayerRewardInfo cAckPacket)
    {
        // Stops at the first FanPageLink reward. Nothing here clears the flag, and Logout doesn't
        // reset it either.
        for (int i = 0; i < cAckPacket.listPlayerRewardInfo.Count; i++)
        {
            // The fan-page reward sets the like flag, not the FacebookLogin reward requested
            // in the callback.
            if (cAckPacket.listPlayerRewardInfo[i].i32RewardID == (int)CommonDefine.eRewardType.FanPageLink)
            {
                m_isFacebookLike = true;
                break;
            }
        }
    }

    #endregion


    public void GameClear()
    {
        // MiniGolfNetwork is cleared last, after every scene and game manager.
        UIPopupPanelManager.Instance.HideLoadingTip(false);

        InputManager.Instance.SetActive(false);

        EquipManager.Instance.ClearOpponentEquipInfo();
        GolfFollowCamera.Instance.GameEnd();
        GolfEffectManager.Instance.Clear();
        GolfBallController.Instance.Clear();
        RoundManager.Instance.Clear();
        GameNetworkManager.Instance.Clear();
        GolfPlayerManager.Instance.InitGameInfo();
        GolfPlayerManager.Instance.SetStageType(CommonDefine.StageTypes.None);
        BGCamera.Instance.SetActive(false);

        FacebookManager.Instance.ClearInagleTexture();

        // 시작시 초기화 필요.
        MiniGolfNetwork.Instance.GameClear();
    }

    public void GameEnd()
    {
        // Unlike GameClear, this resets item-box effects and calls GameEnd and EndGame on the ball
        // and round managers instead of Clear. It also leaves the player manager and stage type as
        // they are.
        ItemBoxManager.Instance.InitPlayEffect();
        InputManager.Instance.SetActive(false);
        GolfFollowCamera.Instance.GameEnd();
        GolfBallController.Instance.GameEnd();
        RoundManager.Instance.EndGame();
        GolfEffectManager.Instance.Clear();
        GameNetworkManager.Instance.Clear();
    }

    private void CheckNewEquip()
    {
        List<CEquipItemInfo> equipMyItems = new List<CEquipItemInfo>();
        
        EquipManager.Instance.GetEquipMyItems(ref equipMyItems, CommonDefine.ClubTypes.Driver, CommonDefine.ClubTypes.Max);
        string saveString = string.Empty;


        foreach (var info in equipMyItems)
        {
            saveString += info.i32RefEquipID.ToString();
        }
    }

}
