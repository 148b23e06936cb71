/*
 * Fills a profile popup from a CPlayerProfileInfo. SetOpenPopup picks the Facebook or non-Facebook
 * layout and writes the ID, trophy count and flag. SetStats then writes the stat labels, and only
 * for the player's own profile SetProgress fills the progress bars from DataManager,
 * MiniGolfAccountManager and EquipManager. Profile pictures arrive through GetUserProfileTexture,
 * which FacebookManager calls with the texture. For its whole lifetime the popup also listens for
 * a Facebook link event from MiniGolfNetwork, and when the event belongs to the local account it
 * switches to the Facebook layout.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelPopupProfile : UIPopupPanel
{
    /// <summary>
    /// One progress row as set up in the inspector: SetProgress writes a 0..1 ratio to
    /// Bar.fillAmount, a "(current/total)" text to Total and a one-decimal percentage to
    /// Percentage.
    /// </summary>
    [System.Serializable]
    public struct Progress
    {
        public UISprite Bar;
        public UILabel Total;
        public UILabel Percentage;
    }

    public UITexture m_ProfilePicture;  //    사진
    public UILabel m_PlayerName;        //    플레이어 이름
    public UILabel m_TrophyCount;       //    트로피 수
    public UITexture m_FlagTexture;     //    국기
    public UILabel m_UID;               //    G Code

    public GameObject m_AchievementBtn;
    public UILabel m_AchievementCount;  //   업적 수치 표시

    public GameObject m_facebookLoginBtn;

    public GameObject m_okBtn;

    public GameObject m_FressBox;

    //==================================OPTION
    public UIScrollBar   m_scrollbar         = null;

    //==================================STATS
    public UILabel m_labelTotalPlayCnt = null;
    public UILabel m_labelAccrueWinningCoin = null;

    public UILabel m_labelTotalWinCnt = null;
    public UILabel m_labelWinPercentage = null;
    public UILabel m_labelLongestStreakWinCnt = null;
    public UILabel m_labelStreakWinCnt = null;

    public UILabel m_labelTotalHoleInCnt = null;
    public UILabel m_labelTotalHoleInOneCnt = null;
    public UILabel m_labelTotalAlbatrossCnt = null;
    public UILabel m_labelTotalEagleCnt = null;
    public UILabel m_labelTotalBirdieCnt = null;

    //==================================PROFRESS
    public Progress m_stageUnlock;
    public Progress m_trophies;
    public Progress m_ballsCollection;
    public Progress m_driversCollection;
    public Progress m_ironsCollection;
    public Progress m_wedgesCollection;
    public Progress m_puttersCollection;
    public Progress m_glovesCollection;

    void Awake()
    {
        if (m_AchievementBtn != null)               // 업적
        {
            // The achievement button starts hidden, but its click is still wired to the shared
            // OnClickFunction.
            m_AchievementBtn.SetActive(false);
            UIEventListener.Get(m_AchievementBtn).onClick = OnClickFunction;
        }

        if (m_facebookLoginBtn != null)             // 페이스북
        {
            UIEventListener.Get(m_facebookLoginBtn).onClick = OnClickFunction;
        }

        if (m_okBtn != null)                        // 확인
        {
            UIEventListener.Get(m_okBtn).onClick = OnClickFunction;
        }

        // Subscribed once in Awake and removed in OnDestroy, so the callback can still fire while
        // the popup is hidden.
        MiniGolfNetwork.Instance.OnInterlockFacebookDelegate += InterlockFacebookCallback;
    }

    void OnDestroy()
    {
        MiniGolfNetwork.Instance.OnInterlockFacebookDelegate -= InterlockFacebookCallback;
    }

    /// <summary>
    /// All buttons share this handler, which tells them apart by comparing the clicked object with
    /// the button fields; a click from any other object does nothing.
    /// </summary>
    void OnClickFunction(GameObject _go)
    {
        if (m_okBtn == _go)                        // Ok
        {
			OutNow();
        }
        else if (m_facebookLoginBtn == _go)        // 페이스북
        {
            // Starts the Facebook login with a null callback, so nothing in this handler reacts to
            // the login result directly.
            FacebookManager.Instance.Login(null, true);
        }
    }

    //===============================================================================================
    //  OPTION    OPTION    OPTION    OPTION    OPTION    OPTION    OPTION    OPTION    OPTION
    //===============================================================================================
    protected override void OnIn(bool isFirstCall)
    {
        // Each time the popup opens, the scroll bar goes back to its 0 position.
        m_scrollbar.value = 0;
    }

    public override void OnBackButton()
    {
        OutNow();
    }

    /// <summary>
    /// _isMine decides whether the progress section is filled from the local account and how the
    /// UID and fresh box are shown. A non-empty strFacebookUserID selects the Facebook layout: the
    /// picture is requested from Facebook, the first name is shown, and the login button and fresh
    /// box are hidden. Otherwise the default picture and the login button are shown, and the fresh
    /// box is shown only on the player's own profile.
    /// </summary>
    public void SetOpenPopup(CPlayerProfileInfo _playInfo, bool _isMine)
    {
        	bool bIsFaceBook = false;
        if (!string.IsNullOrEmpty(_playInfo.strFacebookUserID))
            bIsFaceBook = true;
        	
        if (bIsFaceBook == true)
        {
            FacebookManager.Instance.GetUserProfileTexture(_playInfo.strFacebookUserID, new FacebookManager.GetUserProfileTextureDelegate(GetUserProfileTexture), FacebookManager.FBTextureType.None);
            m_PlayerName.text = _playInfo.strFacebookFirstName;

            if (m_facebookLoginBtn != null)            m_facebookLoginBtn.SetActive(false);
            if (m_PlayerName != null)          m_PlayerName.gameObject.SetActive(true);
            if (m_FressBox != null)            m_FressBox.SetActive(false);

            // On another player's profile the game ID is hidden when they have Facebook and shown
            // when they don't; on the own profile its visibility is left as it was.
            if (!_isMine && m_UID != null)     m_UID.gameObject.SetActive(false);
        }
        else
        {
            // Without a Facebook ID the picture is set at once from the default texture and no
            // request is made.
            m_ProfilePicture.mainTexture = FacebookManager.Instance.DefaultTexture;

            if (m_facebookLoginBtn != null)            m_facebookLoginBtn.SetActive(true);
            if (m_PlayerName != null)          m_PlayerName.gameObject.SetActive(false);
            if (m_FressBox != null)
            {
                if (_isMine)
                    m_FressBox.SetActive(true);
                else
                    m_FressBox.SetActive(false);
            }

            if (!_isMine && m_UID != null)     m_UID.gameObject.SetActive(true);
        }

        m_UID.text = "Game ID: " + _playInfo.i64PID.ToString();
        m_TrophyCount.text = _playInfo.i32Trophy.ToString();

        // An empty or null country code loads the default flag; any other code gets its path from
        // CommonDefine.FlagPath.
        if (string.IsNullOrEmpty(_playInfo.strCountryCode) == true)
            m_FlagTexture.mainTexture = ResourceManager.Load("Flag/DefaultFlag", true) as Texture2D;
        else
            m_FlagTexture.mainTexture = ResourceManager.Load(CommonDefine.FlagPath(_playInfo.strCountryCode), true) as Texture2D;

        //======     STATS     STATS     STATS     STATS     STATS     STATS     STATS     STATS     STATS
        SetStats(_playInfo);

        //======     PROGRESS     PROGRESS     PROGRESS     PROGRESS     PROGRESS     PROGRESS     PROGRESS
        if (_isMine == true)
        {
            // Progress values come from the local account, not from _playInfo, so they are filled
            // only when the popup shows the player's own profile.
            SetProgress();
        }
    }

    /// <summary>
    /// Callback handed to FacebookManager.GetUserProfileTexture; the success flag is not checked,
    /// so whatever texture is passed replaces the picture.
    /// </summary>
    private void GetUserProfileTexture(bool success, Texture2D texture)
    {
        if (m_ProfilePicture != null)
            m_ProfilePicture.mainTexture = texture;
    }

    /// <summary>
    /// Writes each counter as plain integer text; the win percentage is total wins over total
    /// plays, e.g. 3 wins in 8 plays shows "37.5%" and 0 plays shows "0.0%".
    /// </summary>
    void SetStats(CPlayerProfileInfo _playInfo)
    {
        m_labelTotalPlayCnt.text = _playInfo.i32TotalPlayCnt.ToString();
        m_labelAccrueWinningCoin.text = _playInfo.i64AccrueWinningCoin.ToString();

        m_labelTotalWinCnt.text = _playInfo.i32TotalWinCnt.ToString();
        m_labelWinPercentage.text = SetPercentageFormatToString(_playInfo.i32TotalWinCnt, _playInfo.i32TotalPlayCnt);
        m_labelLongestStreakWinCnt.text = _playInfo.i32LongestStreakWinCnt.ToString();
        m_labelStreakWinCnt.text = _playInfo.i32StreakWinCnt.ToString();

        m_labelTotalHoleInCnt.text = _playInfo.i32TotalHoleInCnt.ToString();
        m_labelTotalHoleInOneCnt.text = _playInfo.i32TotalHoleInOneCnt.ToString();
        m_labelTotalAlbatrossCnt.text = _playInfo.i32TotalAlbatrossCnt.ToString();
        m_labelTotalEagleCnt.text = _playInfo.i32TotalEagleCnt.ToString();
        m_labelTotalBirdieCnt.text = _playInfo.i32TotalBirdieCnt.ToString();
    }

    /// <summary>
    /// Each row compares what the account has with the maximum from the reference data. Stages
    /// compare the last unlocked stage ID with the stage count, and trophies compare accumulated
    /// trophies with the sum of every stage's OfferTrophy. Each equipment kind compares the sum of
    /// owned item levels with DataManager's total level for that kind.
    /// </summary>
    void SetProgress()
    {
        //  DataManager으로 가져옴
        //===============================================================================================
        //  UNLOCK    UNLOCK    UNLOCK    UNLOCK    UNLOCK    UNLOCK    UNLOCK    UNLOCK    UNLOCK
        int stageMaxCount = DataManager.Instance.GetGolfStageCount();
        // The unlocked stage ID is used directly as a count of unlocked stages, e.g. ID 12 of 40
        // stages gives a fill of 0.3, "(12/40)" and "30.0%".
        int selfUnlocked = MiniGolfAccountManager.Instance.UnlockLastStageID;

        m_stageUnlock.Bar.fillAmount = SetTofillAmount(selfUnlocked, stageMaxCount);
        m_stageUnlock.Total.text        =   SetTotalFormatToString(selfUnlocked, stageMaxCount, false);
        m_stageUnlock.Percentage.text   =   SetPercentageFormatToString(selfUnlocked, stageMaxCount);

        //===============================================================================================
        //  TROPHIES    TROPHIES    TROPHIES    TROPHIES    TROPHIES    TROPHIES    TROPHIES    TROPHIES    TROPHIES
        List<ReferenceTable.CRefStage> cGolfStageInfo = DataManager.Instance.ListGolfStageInfos;

        int stagesCount = cGolfStageInfo.Count;
        int totalWinTembo = 0;
        int selfWinTembo = MiniGolfAccountManager.Instance.AccureTrophy;

        for (int i = 0; i < cGolfStageInfo.Count; i++)
        {
            // The maximum trophy count is the sum of OfferTrophy over all stage entries.
            totalWinTembo += cGolfStageInfo[i].OfferTrophy;
        }

        m_trophies.Bar.fillAmount = SetTofillAmount(selfWinTembo, totalWinTembo);
        m_trophies.Total.text       =   SetTotalFormatToString(selfWinTembo, totalWinTembo, false);
        m_trophies.Percentage.text  =   SetPercentageFormatToString(selfWinTembo, totalWinTembo);

        //===============================================================================================
        //  BALLSCOLLECTION    DRIVERSCOLLECTION    IRONSCOLLECTION    WEDGESCOLLECTION    PUTTERSCOLLECTION    GLOVESCOLLECTION
        //  BALLSCOLLECTION    DRIVERSCOLLECTION    IRONSCOLLECTION    WEDGESCOLLECTION    PUTTERSCOLLECTION    GLOVESCOLLECTION
        //  BALLSCOLLECTION    DRIVERSCOLLECTION    IRONSCOLLECTION    WEDGESCOLLECTION    PUTTERSCOLLECTION    GLOVESCOLLECTION

        //  Ball
        List<CEquipItemInfo> ballItems = new List<CEquipItemInfo>();
        // Each kind is fetched with its own ClubTypes value and the next one in this sequence
        // (Ball–Driver, Driver–Iron, and so on up to Glove–Max), and the list is filled through
        // the ref argument.
        EquipManager.Instance.GetEquipMyItems(ref ballItems, CommonDefine.ClubTypes.Ball, CommonDefine.ClubTypes.Driver);

        int ballDataTotalLevel = DataManager.Instance.GetGolfClubDataTotalLevel(CommonDefine.ClubTypes.Ball);
        int ballTotalLevel = 0;
        // Adds the level of every owned ball; e.g. two balls at levels 3 and 2 against a data
        // total of 20 give 5, a fill of 0.25, "(5/20Lv)" and "25.0%".
        for (int i = 0; i < ballItems.Count; i++)   ballTotalLevel += ballItems[i].btLevel;

        m_ballsCollection.Bar.fillAmount = SetTofillAmount(ballTotalLevel, ballDataTotalLevel);
        m_ballsCollection.Total.text            =   SetTotalFormatToString(ballTotalLevel, ballDataTotalLevel, true);
        m_ballsCollection.Percentage.text       =   SetPercentageFormatToString(ballTotalLevel, ballDataTotalLevel);

        //  Driver
        List<CEquipItemInfo> driverItems = new List<CEquipItemInfo>();
        // The driver, iron, wedge, putter and glove rows repeat the ball steps, each with its own
        // ClubTypes pair.
        EquipManager.Instance.GetEquipMyItems(ref driverItems, CommonDefine.ClubTypes.Driver, CommonDefine.ClubTypes.Iron);

        int driverDataTotalLevel = DataManager.Instance.GetGolfClubDataTotalLevel(CommonDefine.ClubTypes.Driver);
        int driverTotalLevel = 0;
        for (int i = 0; i < driverItems.Count; i++) driverTotalLevel += driverItems[i].btLevel;

        m_driversCollection.Bar.fillAmount = SetTofillAmount(driverTotalLevel, driverDataTotalLevel);
        m_driversCollection.Total.text          =   SetTotalFormatToString(driverTotalLevel, driverDataTotalLevel, true);
        m_driversCollection.Percentage.text     =   SetPercentageFormatToString(driverTotalLevel, driverDataTotalLevel);

        //  Iron
        List<CEquipItemInfo> ironItems = new List<CEquipItemInfo>();
        EquipManager.Instance.GetEquipMyItems(ref ironItems, CommonDefine.ClubTypes.Iron, CommonDefine.ClubTypes.Wedge);

        int ironDataTotalLevel = DataManager.Instance.GetGolfClubDataTotalLevel(CommonDefine.ClubTypes.Iron);
        int ironTotalLevel = 0;
        for (int i = 0; i < ironItems.Count; i++)   ironTotalLevel += ironItems[i].btLevel;

        m_ironsCollection.Bar.fillAmount = SetTofillAmount(ironTotalLevel, ironDataTotalLevel);
        m_ironsCollection.Total.text            =   SetTotalFormatToString(ironTotalLevel, ironDataTotalLevel, true);
        m_ironsCollection.Percentage.text       =   SetPercentageFormatToString(ironTotalLevel, ironDataTotalLevel);

        //  Wedge
        List<CEquipItemInfo> wedgeItems = new List<CEquipItemInfo>();
        EquipManager.Instance.GetEquipMyItems(ref wedgeItems, CommonDefine.ClubTypes.Wedge, CommonDefine.ClubTypes.Putter);

        int wedgeDataTotalLevel = DataManager.Instance.GetGolfClubDataTotalLevel(CommonDefine.ClubTypes.Wedge);
        int wedgeTotalLevel = 0;
        for (int i = 0; i < wedgeItems.Count; i++)  wedgeTotalLevel += wedgeItems[i].btLevel;

        m_wedgesCollection.Bar.fillAmount = SetTofillAmount(wedgeTotalLevel, wedgeDataTotalLevel);
        m_wedgesCollection.Total.text           =   SetTotalFormatToString(wedgeTotalLevel, wedgeDataTotalLevel, true);
        m_wedgesCollection.Percentage.text      =   SetPercentageFormatToString(wedgeTotalLevel, wedgeDataTotalLevel);

        //  Putter
        List<CEquipItemInfo> putterItems = new List<CEquipItemInfo>();
        EquipManager.Instance.GetEquipMyItems(ref putterItems, CommonDefine.ClubTypes.Putter, CommonDefine.ClubTypes.Glove);

        int putterDataTotalLevel = DataManager.Instance.GetGolfClubDataTotalLevel(CommonDefine.ClubTypes.Putter);
        int putterTotalLevel = 0;
        for (int i = 0; i < putterItems.Count; i++) putterTotalLevel += putterItems[i].btLevel;

        m_puttersCollection.Bar.fillAmount = SetTofillAmount(putterTotalLevel, putterDataTotalLevel);
        m_puttersCollection.Total.text          =   SetTotalFormatToString(putterTotalLevel, putterDataTotalLevel, true);
        m_puttersCollection.Percentage.text     =   SetPercentageFormatToString(putterTotalLevel, putterDataTotalLevel);

        //  Glove
        List<CEquipItemInfo> gloveItems = new List<CEquipItemInfo>();
        EquipManager.Instance.GetEquipMyItems(ref gloveItems, CommonDefine.ClubTypes.Glove, CommonDefine.ClubTypes.Max);

        int gloveDataTotalLevel = DataManager.Instance.GetGolfClubDataTotalLevel(CommonDefine.ClubTypes.Glove);
        int gloveTotalLevel = 0;
        for (int i = 0; i < gloveItems.Count; i++)  gloveTotalLevel += gloveItems[i].btLevel;

        m_glovesCollection.Bar.fillAmount = SetTofillAmount(gloveTotalLevel, gloveDataTotalLevel);
        m_glovesCollection.Total.text           =   SetTotalFormatToString(gloveTotalLevel, gloveDataTotalLevel, true);
        m_glovesCollection.Percentage.text      =   SetPercentageFormatToString(gloveTotalLevel, gloveDataTotalLevel);
    }

    /// <summary>
    /// Returns current over total as a float, e.g. 5 of 20 gives 0.25; the value is not clamped
    /// here.
    /// </summary>
    float SetTofillAmount(int _current, int _total)
    {
        float current = (float)_current;
        float total = (float)_total;

        float fillAmount = current / total;

        return fillAmount;
    }

    /// <summary>
    /// Builds "(current/total)" with "Lv" after the total when _isShowLevel is true, e.g.
    /// "(5/20Lv)"; the stage and trophy rows pass false and get "(12/40)".
    /// </summary>
    string SetTotalFormatToString(int _current, int _total, bool _isShowLevel = true)
    {
        string levelString = string.Empty;
        if (_isShowLevel)
            levelString = "Lv";

        string totalString = "(" + _current.ToString() + "/" + _total.ToString() + levelString + ")";

        return totalString;
    }

    /// <summary>
    /// Formats current/total as a percentage with one decimal place and a "%" sign, e.g. 1 of 3
    /// gives "33.3%"; string.Format runs without a format provider, so the decimal separator
    /// follows the current culture.
    /// </summary>
    string SetPercentageFormatToString(int _current, int _total)
    {
        float current = (float)_current;
        float total = (float)_total;

        string percentageString = string.Format("{0:F1}", (current / total) * 100)  + "%";

        // The division above runs first even for a zero or negative total; this check then
        // replaces its text with "0.0%".
        if (total <= 0)
            percentageString = string.Format("{0:F1}", (0f)) + "%";

        return percentageString;
    }

    /// <summary>
    /// Ignores events for any PID other than the local account's. For the local account it shows
    /// the Facebook name, hides the login button and the fresh box, and requests the account's own
    /// Facebook picture through the same texture callback.
    /// </summary>
    void InterlockFacebookCallback(long pid, string accesskey)
    {
        if (MiniGolfAccountManager.Instance.PID != pid)
            return;

        m_PlayerName.text = FacebookManager.Instance.FacebookName;

        if (m_facebookLoginBtn != null) m_facebookLoginBtn.SetActive(false);
        if (m_PlayerName != null)       m_PlayerName.gameObject.SetActive(true);
        if (m_FressBox != null)         m_FressBox.SetActive(false);

        FacebookManager.Instance.GetUserProfileTexture(FacebookManager.Instance.FacebookID, new FacebookManager.GetUserProfileTextureDelegate(GetUserProfileTexture), FacebookManager.FBTextureType.None);
    }

}
