/*
 * Displays one entry of a ranking list: rank, name, profile picture, country flag, score and, for
 * league rankings, the reward icon for that rank. InitPlayerRank has two overloads, one for a
 * current ranking entry and one for a previous league result. Each hides the row when given null
 * and otherwise fills it, loading the picture asynchronously by Facebook user ID on top of a
 * default texture. Clicking the row opens the player's own profile or requests another player's.
 * Clicking the reward object opens a popup for the league reward, which works only after the first
 * overload has stored the entry.
 */
using UnityEngine;

public class UIRankProperty : MonoBehaviourObject {
	
    public UISprite m_ChestIcon;
	public UILabel m_RankNum;
	public UITexture m_ProfilePicture;	
	public UILabel m_ProfileName;
	public UITexture m_ProfileFlag;
	public UILabel m_RecordNum;

	public GameObject m_MyProfile;
	public GameObject objReward;
    public UISprite m_ProfileFrame;

	public long m_PID;
    private int m_IconSizeX;
    private int m_IconSizeY;

	/// <summary>
	/// Set only by the CRankPlayerInfo overload. The reward popup needs it, so rows filled from
	/// history data ignore reward clicks.
	/// </summary>
	CRankPlayerInfo m_rankInfo = null;

    string m_facebookId = string.Empty;

    private void Awake()
    {
        if (m_ChestIcon != null)
        {
            m_IconSizeX = m_ChestIcon.width;
            m_IconSizeY = m_ChestIcon.height;
        }

		// The row and the reward object share one handler, which tells them apart by the clicked
		// object.
		UIEventListener.Get(_gameObject).onClick = OnClickFunction;

        if (objReward != null)
		{
			UIEventListener.Get(objReward).onClick = OnClickFunction;
		}
	}

	void OnClickFunction(GameObject go)
    {
        if (_gameObject == go)
		{
			// Open Profile
			if( m_PID != 0 )
			{
				// A PID of 0 makes the click do nothing. Our own PID opens the local profile popup
				// with the account's data; any other PID sends a profile request over the network.
				if( MiniGolfAccountManager.Instance.IsMyPidCheck(m_PID) )
				{
					UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelProfile, true);
					PrefabManager.Instance.panelProfile.SetOpenPopup( MiniGolfAccountManager.Instance.PlayerProfileInfo, true);
				}else
				{
					MiniGolfNetwork.Instance.AnotherPlayerProfileReq( m_PID );
				}
			}
		} else if (objReward == go)
		{
            if (m_rankInfo != null)
            {
                OpenRewardPopUp();
            }
		}
	}

    /// <summary>
    /// Fills the row from a current ranking entry and stores it for the reward popup; null hides
    /// the row.
    /// </summary>
    public void InitPlayerRank(CRankPlayerInfo _rankinfo)
    {
        if (_rankinfo == null)
        {
            SetActive(false);
            return;
        }

        SetActive(true);

        m_rankInfo = _rankinfo;
        m_PID = _rankinfo.i64PID;
        m_facebookId = _rankinfo.strFacebookUserID;

        if (m_MyProfile != null)
        {
            string spriteName = string.Empty;

            if (MiniGolfAccountManager.Instance.IsMyPidCheck(_rankinfo.i64PID))
            {
                // For our own row after a Facebook login, missing Facebook details are written
                // into the passed entry itself. They come from the live session when logged in,
                // otherwise from the saved profile, so later users of that entry see them too.
                if(MiniGolfAccountManager.Instance.IsFacebookLogin && string.IsNullOrEmpty(_rankinfo.strFacebookUserID))
                {
                    string facebookId = FacebookManager.Instance.IsLoggedIn ? FacebookManager.Instance.FacebookID : MiniGolfAccountManager.Instance.PlayerProfileInfo.strFacebookUserID;
                    string facebookName = FacebookManager.Instance.FacebookName;
                    _rankinfo.strFacebookFirstName = facebookName;
                    _rankinfo.strFacebookUserID = facebookId;
                }

                m_MyProfile.SetActive(true);
                spriteName = "ProfileFrameMe";
            }
            else
            {
                m_MyProfile.SetActive(false);
                spriteName = "ProfileFrameRival";
            }

            if (m_ProfileFrame != null)
            {
                m_ProfileFrame.spriteName = spriteName;
            }
        }

        if (m_ProfileName != null)
        {
            // Without a Facebook first name, the numeric PID is shown as the name.
            if (string.IsNullOrEmpty(_rankinfo.strFacebookFirstName))
            {
                m_ProfileName.text = _rankinfo.i64PID.ToString();
            }
            else
            {
                m_ProfileName.text = _rankinfo.strFacebookFirstName;
            }
        }

        // Sets the default picture first, so a reused row drops the previous entry's photo while
        // the new one loads; GetUserProfileTexture replaces it on success.
        m_ProfilePicture.mainTexture = FacebookManager.Instance.DefaultTexture;

        if (!string.IsNullOrEmpty(_rankinfo.strFacebookUserID))
        {
            FacebookManager.Instance.GetUserProfileTexture(_rankinfo.strFacebookUserID, GetUserProfileTexture, FacebookManager.FBTextureType.None);
        }

        // A missing country code falls back to the default flag.
        if (!string.IsNullOrEmpty(_rankinfo.strCountryCode))
            m_ProfileFlag.mainTexture = (Texture2D) ResourceManager.Load(CommonDefine.FlagPath(_rankinfo.strCountryCode), true);
        else
            m_ProfileFlag.mainTexture = (Texture2D) ResourceManager.Load("Flag/DefaultFlag", true);

        if (m_RecordNum != null)
        {
            m_RecordNum.text = UIUtility.NumToString(_rankinfo.i64Score);
        }

        if (m_RankNum != null)
        {
            m_RankNum.text = _rankinfo.i32Rank.ToString();
        }

        // Reward icons apply only to league rankings; every other ranking type hides the chest
        // icon.
        if (_rankinfo.eRankingType == ERankingType.League)
        {
            if (m_ChestIcon != null)
            {
                ReferenceTable.CRefLeagueReward leagueReward = DataManager.Instance.GetLeagueReward(_rankinfo.i32MyLeagueID, _rankinfo.i32Rank);

                if (leagueReward != null)
                {
                    m_ChestIcon.enabled = true;

                    // A chest reward shows the icon of the first chest in its variation group,
                    // offset by 4,4; if the group is empty the previous sprite name stays. Other
                    // item types use the item key and sit at the origin.
                    if (leagueReward.ItemType == (int)EItemType.Chest)
                    {
                        var chestGroup = DataManager.Instance.GetCashVariationGroup(leagueReward.ItemKey);

						if( chestGroup != null && chestGroup.Count > 0 )
                        	m_ChestIcon.spriteName = UIUtility.GetRankRewarIcon(leagueReward.ItemType, chestGroup[0].ChestID);

                        m_ChestIcon.transform.localPosition = new Vector3(4f, 4f, 0);
                    } else
                    {
                        m_ChestIcon.spriteName = UIUtility.GetRankRewarIcon(leagueReward.ItemType, leagueReward.ItemKey);
						m_ChestIcon.transform.localPosition = Vector3.zero;
                    }

                    // Resizes the sprite to its source size after the sprite change.
                    m_ChestIcon.MakePixelPerfect();
                }
                else
                {
                    m_ChestIcon.enabled = false;
                }
            }
        }
        else
        {
            if (m_ChestIcon != null)
            {
                m_ChestIcon.enabled = false;
            }
        }
	}

    /// <summary>
    /// Receives the Facebook manager's result; on failure the default texture is restored.
    /// </summary>
    void GetUserProfileTexture(bool success, Texture2D texture)
    {
        if (m_ProfilePicture != null)
        {
            if (success)
            {
                m_ProfilePicture.mainTexture = texture;
            }
            else
            {
                m_ProfilePicture.mainTexture = FacebookManager.Instance.DefaultTexture;
            }
        }
    }


	/// <summary>
	/// Fills the row from a previous league result, showing total winning coin as the score. It
	/// always looks up a league reward with no ranking-type check, and does not store the entry, so
	/// reward clicks stay inactive.
	/// </summary>
	public void InitPlayerRank(CPrevMyLeagueRankHistory _rankinfo)
	{
		if( _rankinfo == null )
		{
			SetActive( false );
			return;
		}
		
		SetActive( true );
		
		if( m_MyProfile != null )
		{
            string spriteName = string.Empty;
            
			if( MiniGolfAccountManager.Instance.IsMyPidCheck( _rankinfo.i64PID ) )
			{
				m_MyProfile.SetActive( true );
                spriteName = "ProfileFrameMe";
            }else
			{
				m_MyProfile.SetActive( false );
                spriteName = "ProfileFrameRival";
            }

            if (m_ProfileFrame != null)
            {
                m_ProfileFrame.spriteName = spriteName;
            }
        }

		if( m_ProfileName != null )
		{
			if( string.IsNullOrEmpty(_rankinfo.strFacebookFirstName) )
			{
                m_ProfileName.text = _rankinfo.i64PID.ToString();
			}else
			{
				m_ProfileName.text = _rankinfo.strFacebookFirstName;
			}
		}

		m_ProfilePicture.mainTexture = FacebookManager.Instance.DefaultTexture;

		if (!string.IsNullOrEmpty(_rankinfo.strFacebookUserID))
		{
			FacebookManager.Instance.GetUserProfileTexture(_rankinfo.strFacebookUserID, GetUserProfileTexture, FacebookManager.FBTextureType.None);
		}

		if (m_RecordNum != null)
        {
            m_RecordNum.text = UIUtility.NumToString(_rankinfo.i64TotalWinningCoin);
        }

		if (m_RankNum != null)
		{
			m_RankNum.text = _rankinfo.i32Rank.ToString();
		}

        if (m_ChestIcon != null)
        {
            ReferenceTable.CRefLeagueReward leagueReward = DataManager.Instance.GetLeagueReward(_rankinfo.i32MyLeagueID, _rankinfo.i32Rank);

            if (leagueReward != null)
            {
                m_ChestIcon.enabled = true;

                if (leagueReward.ItemType == (int)EItemType.Chest)
                {
                    var chestGroup = DataManager.Instance.GetCashVariationGroup(leagueReward.ItemKey);

					if( chestGroup != null && chestGroup.Count > 0 )
                    	m_ChestIcon.spriteName = UIUtility.GetRankRewarIcon(leagueReward.ItemType, chestGroup[0].ChestID);

                    m_ChestIcon.transform.localPosition = new Vector3(4f, 4f, 0);
                }
                else
                {
                    // Non-chest rewards here look up the icon by type with a key of 0.
                    m_ChestIcon.spriteName = UIUtility.GetRankRewarIcon(leagueReward.ItemType, 0);
					m_ChestIcon.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                m_ChestIcon.enabled = false;
            }

            m_ChestIcon.MakePixelPerfect();
		}
	}

    /// <summary>
    /// Looks up the reward for the stored league and rank and opens a popup by item type. Coin and
    /// cash use the money popup. A chest uses the guarantee-chest popup when it promises any rare
    /// or epic cards, and the plain chest popup otherwise. Other types and empty chest groups open
    /// nothing.
    /// </summary>
    void OpenRewardPopUp()
    {
        ReferenceTable.CRefLeagueReward leagueReward = DataManager.Instance.GetLeagueReward(m_rankInfo.i32MyLeagueID, m_rankInfo.i32Rank);

        if (leagueReward == null)
            return;

        EItemType itemType = (EItemType)leagueReward.ItemType;

        switch (itemType)
        {
            case EItemType.Coin:
            case EItemType.Cash:
                UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonMoney, true);
                PrefabManager.Instance.panelPopupCommonMoney.Play(itemType, leagueReward.ItemKey);
                break;

            case EItemType.Chest:
                {
                    var chestGroup = DataManager.Instance.GetCashVariationGroup(leagueReward.ItemKey);

                    if (chestGroup != null && chestGroup.Count > 0)
                    {
                        var chestRef = DataManager.Instance.GetChestConfig(chestGroup[0].ChestID);

                        if (chestRef.MinRareCardAmount > 0 || chestRef.MinEpicCardAmount > 0)
                        {
                            UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonGuaranteeChest, true);
                            PrefabManager.Instance.panelPopupCommonGuaranteeChest.Play(chestRef, true, false, false);
                        }
                        else
                        {
                            UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCommonChest, true);
                            PrefabManager.Instance.panelPopupCommonChest.Play(chestRef, false, false, false);
                        }
                    }
                }
                break;
        }
    }
}
