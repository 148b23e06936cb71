/*
 * Decides when to offer a rate-the-game popup and shows it with or without a reward.
 * ValidPopupRate runs only after the static PlayPopupRate flag is set and clears that flag. It
 * then requires enough sessions, no earlier show on the same day of the month, an allowed OS
 * setting, a win count that lands exactly on the start-plus-interval schedule, and reward uses
 * left. OnIn picks the reward or no-reward layout from the Review reward entry, advances the
 * schedule counter and records the day, and the rate button opens the store URL and requests the
 * reward.
 */
using UnityEngine;
using System;
using I2.Loc;

public class PanelPopupRate : UIPopupPanel
{
    /// <summary>
    /// Static so other code can arm the check, which ValidPopupRate consumes.
    /// </summary>
    public static bool PlayPopupRate = false;
    /// <summary>
    /// Compared with the reward entry's RewardCount, or with 1 when there is no entry; nothing in
    /// this class changes it.
    /// </summary>
    public static int GetRewardCount = 0;

    public GameObject m_btnRate;
    public GameObject m_btnNoRate;

    public GameObject m_Reward;
    public GameObject m_NoReward;

    public UILabel m_labelReward;
    public UILabel m_labelRewardNum;
    public UISprite m_sprReward;
    
	public UILabel m_labelNoReward;

    int m_PopupStart = 0;
    int m_PopupContinue = 0;
    /// <summary>
    /// Number of schedule steps already passed; it goes up both when the popup opens and when
    /// ValidPopupRate skips past steps.
    /// </summary>
    int m_PopupCount = 0;
    int m_PopupStartSession = 0;
    ReferenceTable.CRefReward m_RefReward = null;

    void Awake()
    {
        if (m_btnRate != null)
            UIEventListener.Get(m_btnRate).onClick = OnClickFunction;

        if (m_btnNoRate != null)
            UIEventListener.Get(m_btnNoRate).onClick = OnClickFunction;
    }

    // Virtual default method for back button or ESC key on the keyboard.
    public override void OnBackButton()
    {
        OutNow();
    }

    protected override void OnIn(bool isFirstCall)
    {
        if (m_RefReward == null)
        {
            m_RefReward = DataManager.Instance.GetRewardInfoByRewardType(CommonDefine.eRewardType.Review);
        }

        bool showReward = false;
        if (m_RefReward != null)
        {
            // Only the Google and All OS types show the reward layout; IOS and any other value
            // leave showReward false.
            switch ((CommonDefine.PopupReviewRateOsType)m_RefReward.OSType)
            {
                case CommonDefine.PopupReviewRateOsType.IOS: break;
                case CommonDefine.PopupReviewRateOsType.Google: showReward = true; break;
                case CommonDefine.PopupReviewRateOsType.All: showReward = true; break;
            }
        }

        if (m_Reward != null)
            m_Reward.SetActive(showReward);
        if (m_NoReward != null)
            m_NoReward.SetActive(!showReward);

        string strReviewPopupContents = LocalizationManager.GetTermTranslation("Review_PopUP_Contents");
        string strGooglePlay = LocalizationManager.GetTermTranslation("Google_Play");
        // The contents term is a format string whose {0} takes the translated store name; if the
        // term is empty, only the store name is shown.
        if (!string.IsNullOrEmpty(strReviewPopupContents))
            strReviewPopupContents = string.Format(strReviewPopupContents, strGooglePlay);
        else
            strReviewPopupContents = strGooglePlay;

        if (showReward && m_RefReward != null)
        {

            if (m_labelReward != null)
                m_labelReward.text = strReviewPopupContents;
            if (m_sprReward != null)
            {

                switch ((EItemType)m_RefReward.ItemType)
                {
                    case EItemType.Coin:
                        m_sprReward.spriteName = "IconCoinReward";
                        if (m_labelRewardNum != null)
                            m_labelRewardNum.text = m_RefReward.ItemAmount.ToString();
                        break;
                    case EItemType.Cash:
                        m_sprReward.spriteName = "IconCashReward";
                        if (m_labelRewardNum != null)
                            m_labelRewardNum.text = m_RefReward.ItemAmount.ToString();
                        break;
                    case EItemType.Chest:
                        // For a chest reward, ItemAmount is used as the chest config key and the
                        // count label always shows 1.
                        ReferenceTable.CRefTreasureChest chestConfig = DataManager.Instance.GetChestConfig(m_RefReward.ItemAmount);
                        if (chestConfig != null)
                        {
                            m_sprReward.spriteName = string.Format("{0}Small", chestConfig.ChestIconID);
                        }
                        if (m_labelRewardNum != null)
                            m_labelRewardNum.text = "1";
                        break;
                    case EItemType.Equip:
                        m_sprReward.spriteName = "IconCashReward";
                        if (m_labelRewardNum != null)
                            m_labelRewardNum.text = "1";
                        break;
                }

                m_sprReward.MakePixelPerfect();
            }
        }
        else if (m_labelNoReward != null)
        {
            m_labelNoReward.text = strReviewPopupContents;
		}
		
        // Moving to the next step here means the next popup needs ConnectWinCnt to reach the
        // following target on the schedule.
        m_PopupCount++;

        // Only the day of the month is stored, and ValidPopupRate compares it with today's day.
        PlayerPrefs.SetInt("popuprewardrate", DateTime.Now.Day);
    }

    public bool ValidPopupRate()
    {
        if (!PlayPopupRate)
            return false;

        // Cleared before every other test, so a check that fails also uses up the request.
        PlayPopupRate = false;

        // Config values are read lazily and read again while they are 0 or less.
        if (m_PopupStartSession <= 0)
        {
            m_PopupStartSession = DataManager.Instance.GetCommonConfig<int>("Review_Popup_Start_Session");
        }

        if (MiniGolfAccountManager.Instance.GameConnectCount < m_PopupStartSession)
        {
            return false;
        }

        int popupDay = PlayerPrefs.GetInt("popuprewardrate", -1);
        if (popupDay >= 0)
        {
            if (popupDay == DateTime.Now.Day)
                return false;
        }

        int optionOS = DataManager.Instance.GetCommonConfig<int>("Review_Popup_OS");
        switch ((CommonDefine.PopupReviewRateOsType)optionOS)
        {
            case CommonDefine.PopupReviewRateOsType.IOS: return false;
            case CommonDefine.PopupReviewRateOsType.Google:
                break;
            case CommonDefine.PopupReviewRateOsType.All:
                break;
            case CommonDefine.PopupReviewRateOsType.Off: return false;
            default: return false;
        }

        if (m_PopupStart <= 0)
        {
            m_PopupStart = DataManager.Instance.GetCommonConfig<int>("Review_Popup_Start");
        }
        if (m_PopupContinue <= 0)
        {
            m_PopupContinue = DataManager.Instance.GetCommonConfig<int>("Review_Popup_Continue");
        }

        // Worked schedule: Start 5 and Continue 10 give targets 5, 15, 25 and so on. With count 0
        // and ConnectWinCnt 17 the loop moves the count to 2 (target 25), so 17 fails. At exactly
        // 25 the check passes, and OnIn then moves the count to 3, making 35 the next target.
        int nextCount = m_PopupStart + m_PopupContinue * m_PopupCount;

        // If Review_Popup_Continue is 0 or less, nextCount cannot grow, so the loop is skipped
        // and only the start value matches.
        while (m_PopupContinue > 0 && MiniGolfAccountManager.Instance.ConnectWinCnt > nextCount)
        {
            m_PopupCount++;
            nextCount = m_PopupStart + m_PopupContinue * m_PopupCount;
        }

        if (MiniGolfAccountManager.Instance.ConnectWinCnt != nextCount)
            return false;

        // The reward entry is fetched again on every check that gets this far, replacing the one
        // cached in OnIn.
        m_RefReward = DataManager.Instance.GetRewardInfoByRewardType(CommonDefine.eRewardType.Review);
        if (m_RefReward != null)
        {
            if (GetRewardCount >= m_RefReward.RewardCount)
                return false;
        }
        else
        {
            if (GetRewardCount >= 1)
                return false;
        }

        return true;
    }

    void OnClickFunction(GameObject go)
    {
        if (m_btnRate == go)
        {
            // The store is opened and the reward requested only when a Review reward entry exists;
            // either way the popup closes.
            if (m_RefReward != null)
            {
                string url = DataManager.Instance.GetCommonConfig<string>("GooglePlay_URL");
                if (!string.IsNullOrEmpty(url))
                {
                    Application.OpenURL(url);
                }

                MiniGolfNetwork.Instance.PlayerRewardRequest(m_RefReward.ID);
            }

            OutNow();
        }
        else if (m_btnNoRate == go)
        {
            OutNow();
        }
	}
}
