/*
 * Runs the options popup. It holds the sound and push toggles and the version and server labels.
 * It links to the language, credits and terms popups and to a support mail, and it shows a
 * Facebook login or fan-page reward unit. The nested toggle classes keep the sprite and the stored
 * setting in step, with sound toggles in PlayerPrefs and the push toggle in local config, and
 * report clicks to OnClickToggle. Two network callbacks rerun CheckFacebookState, which sets
 * m_activatedState, and the Facebook button reads that field to choose between login and the
 * reward request.
 */
using UnityEngine;
using ReferenceTable;
using MiniGolfKing.Protocol;

public class PanelPopupOption : UIPopupPanel
{
	/// <summary>
	/// SetEnable here only swaps the sprite between the on and off names, and IsEnabled reports
	/// false until a subclass overrides it.
	/// </summary>
	private class ToggleBtn
	{
		#region Constants

		private static readonly string TOGGLE_ON = "ToggleOn";
		private static readonly string TOGGLE_OFF = "ToggleOff";

		#endregion

		public UISprite sprite;

		private System.Action<ToggleBtn> m_callback;

		public virtual void SetEnable(bool set_on)
		{
			if (set_on)
				sprite.spriteName = TOGGLE_ON;
			else
				sprite.spriteName = TOGGLE_OFF;
		}

		public virtual bool IsEnabled()
		{
			return false;
		}

		/// <summary>
		/// Must run before clicks do anything, since it attaches the click listener to the sprite's
		/// object. The callback receives the toggle itself, so one handler can serve all toggles.
		/// </summary>
		public void SetCallback(System.Action<ToggleBtn> callback)
		{
			m_callback = callback;
			UIEventListener.Get(sprite.gameObject).onClick = OnClicked;
		}

		private void OnClicked(GameObject obj)
		{
			Utility.SafeInvoke(m_callback, this);
		}
	}

	[System.Serializable]
	private class SoundToggleBtn : ToggleBtn
	{
		private CommonDefine.ePlayerPrefType m_keyword;

		/// <summary>
		/// Applies what IsEnabled reports and, through SetEnable, writes it back as 1 or 0, so the
		/// sprite matches the setting each time the panel comes in.
		/// </summary>
		public void Initialize(CommonDefine.ePlayerPrefType keyword)
		{
			m_keyword = keyword;
			SetEnable(IsEnabled());
		}

		public override bool IsEnabled()
		{
			return CommonDefine.IsAudioPlayable(m_keyword);
		}

		/// <summary>
		/// Stores 1 or 0 under the keyword's enum name, so every sprite change also persists the
		/// setting.
		/// </summary>
		public override void SetEnable(bool set_on)
		{
			base.SetEnable(set_on);

			if (set_on)
				PlayerPrefs.SetInt(m_keyword.ToString(), 1);
			else
				PlayerPrefs.SetInt(m_keyword.ToString(), 0);
		}
	}

	[System.Serializable]
	private class PushToggleBtn : ToggleBtn
	{
		private EPlayerConfigType m_keyword;

		public void Initialize(EPlayerConfigType keyword)
		{
			m_keyword = keyword;
			SetEnable(IsEnabled());
		}

		public override bool IsEnabled()
		{
			return CommonDefine.GetLocalConfig(m_keyword);
		}

		/// <summary>
		/// Stores 1 or 0 in local config through UpdateLocalConfig; the server is told separately
		/// in OnClickToggle.
		/// </summary>
		public override void SetEnable(bool set_on)
		{
			base.SetEnable(set_on);
			CommonDefine.UpdateLocalConfig(m_keyword, (set_on ? 1 : 0));
		}
	}

	private enum FacebookState
	{
		NotLogIn = 0,
		AbleToGetReward,
		AlreadyRewarded
	}

	/// <summary>
	/// One Facebook unit per state; CheckFacebookState shows only the units whose state matches the
	/// current one.
	/// </summary>
	[System.Serializable]
	private class AdUnit
	{
		public FacebookState state;
		public GameObject root;
		public UISprite sprIcon;
		public UILabel labelAmount;
	}

	[SerializeField] private GameObject btnClose;
	[SerializeField] private GameObject btnLanguage;
	[SerializeField] private GameObject btnFAQ;
	[SerializeField] private GameObject btnCredit;
    [SerializeField] private GameObject btnTerms;

	[SerializeField] private UILabel labelVersion;
	[SerializeField] private UILabel labelServerType;
		
	[SerializeField] private GameObject btnFacebookLink;

	[SerializeField] private AdUnit[] adUnits;

	[SerializeField] private SoundToggleBtn toggleSoundSFX;
	[SerializeField] private SoundToggleBtn toggleSoundBGMLobby;
	[SerializeField] private SoundToggleBtn toggleSoundBGMRounding;

	[SerializeField] private PushToggleBtn toggleGCM;

	FacebookState m_activatedState = FacebookState.NotLogIn;
        
    private void Awake()
	{
		UIEventListener.Get(btnClose).onClick = OnClickButton;		
		UIEventListener.Get(btnLanguage).onClick = OnClickButton;
		UIEventListener.Get(btnFAQ).onClick = OnClickButton;
		UIEventListener.Get(btnCredit).onClick = OnClickButton;
        UIEventListener.Get(btnTerms).onClick = OnClickButton;
        UIEventListener.Get(btnFacebookLink).onClick = OnClickButton;

		// The delegates are subscribed in Awake and unsubscribed in OnDestroy.
		MiniGolfNetwork.Instance.OnInterlockFacebookDelegate += new MiniGolfNetwork.OnInterlockFacebook(InterlockFacebookCallback);
		MiniGolfNetwork.Instance.OnFacebookLikeDelegate += new MiniGolfNetwork.OnFacebookLikeReward(OnFacebookLikeCallback);

		toggleSoundSFX.SetCallback(OnClickToggle);
		toggleSoundBGMLobby.SetCallback(OnClickToggle);
		toggleSoundBGMRounding.SetCallback(OnClickToggle);
		toggleGCM.SetCallback(OnClickToggle);
	}

	private void OnDestroy()
	{
		MiniGolfNetwork.Instance.OnInterlockFacebookDelegate -= new MiniGolfNetwork.OnInterlockFacebook(InterlockFacebookCallback);
		MiniGolfNetwork.Instance.OnFacebookLikeDelegate -= new MiniGolfNetwork.OnFacebookLikeReward(OnFacebookLikeCallback);
	}

	public override void OnBackButton ()
	{
		base.OnBackButton ();
		
		Out();
	}

	#region Override Method
	
	protected override void OnIn(bool isFirstCall)
	{
		base.OnIn (isFirstCall);

		CheckFacebookState();
		CheckTogglesState();

		if (labelVersion != null)
		{
			labelVersion.text = string.Format("{0}.{1}"
				, Version.AOS.BuildVersionDetailString, ClientVersion.AttachABVersion);
		}

		if (labelServerType != null)
		{
			labelServerType.text = ClientVersion.CurrServer.ToString();
		}
	}
	
	protected override void OnOut()
	{
		base.OnOut ();

		// Reset so that CheckFacebookState recomputes the Facebook state from scratch on the next
		// OnIn.
		m_activatedState = FacebookState.NotLogIn;
	}
	
	#endregion
	
	/// <summary>
	/// A logged-out player gives NotLogIn, a logged-in player with the like flag gives
	/// AlreadyRewarded, and any other logged-in player gives AbleToGetReward.
	/// </summary>
	private void CheckFacebookState()
	{
		if (!FacebookManager.Instance.IsLoggedIn)
		{
			m_activatedState = FacebookState.NotLogIn;
		}
		else
		{
			if(MiniGolfAccountManager.Instance.IsFacebookLike)
			{
				m_activatedState = FacebookState.AlreadyRewarded;
			}
			else
			{
				m_activatedState = FacebookState.AbleToGetReward;
			}
		}

		// target ends as the last unit whose state matches; the switch below fills its icon and
		// amount.
		AdUnit target = null;
		for (int i=0,cnt=adUnits.Length; i<cnt; ++i)
		{
			bool is_on = (adUnits[i].state == m_activatedState);
			adUnits[i].root.SetActive(is_on);

			if (is_on)
			{
				target = adUnits[i];
			}
		}

		// AlreadyRewarded has no case, so its unit is shown as set up in the scene. For the other
		// two states a missing reward entry hides the whole unit, and an empty sprite name hides
		// only the icon.
		switch (m_activatedState)
		{
			case FacebookState.NotLogIn:
			{
				ReferenceTable.CRefReward reward = DataManager.Instance.GetRewardInfoByRewardType(CommonDefine.eRewardType.FacebookLogin);
				if (reward != null)
				{
					string spriteName = UIUtility.GetRankRewarIcon(reward.ItemType, reward.ItemKey, false);
					if (!string.IsNullOrEmpty(spriteName))
					{
						target.sprIcon.gameObject.SetActive(true);
						target.sprIcon.spriteName = spriteName;
					}
					else
					{
						target.sprIcon.gameObject.SetActive(false);
					}
				}
				else
				{
					target.root.SetActive(false);
				}

				break;
			}
			case FacebookState.AbleToGetReward:
			{
				ReferenceTable.CRefReward reward = DataManager.Instance.GetRewardInfoByRewardType(CommonDefine.eRewardType.FanPageLink);
				if (reward != null)
				{
					target.labelAmount.text = reward.ItemAmount.ToString();

					string spriteName = UIUtility.GetRankRewarIcon(reward.ItemType, reward.ItemKey, true);
					if (!string.IsNullOrEmpty(spriteName))
					{
						target.sprIcon.gameObject.SetActive(true);
						target.sprIcon.spriteName = spriteName;
					}
					else
					{
						target.sprIcon.gameObject.SetActive(false);
					}
				}
				else
				{
					target.root.SetActive(false);
				}

				break;
			}
		}
	}

	private void CheckTogglesState()
	{
		toggleSoundSFX.Initialize(CommonDefine.ePlayerPrefType.SoundSfx);
		toggleSoundBGMLobby.Initialize(CommonDefine.ePlayerPrefType.SoundBGMLobby);
		toggleSoundBGMRounding.Initialize(CommonDefine.ePlayerPrefType.SoundBGMRounding);
		toggleGCM.Initialize(EPlayerConfigType.Push);
	}

	private void UpdateToggleState(ToggleBtn target)
	{
		int isOn = PlayerPrefs.GetInt(target.ToString(), -1);
		if (isOn == -1)
		{
			isOn = 1;
			PlayerPrefs.SetInt(target.ToString(), isOn);
		}

		target.SetEnable(isOn > 0);
	}
	
	private void OnClickButton(GameObject obj)
	{
		if (obj == btnClose)
		{
			Out();
		}
		else if (obj == btnLanguage)
		{
			UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupLanguage, true);
		}
		else if (obj == btnFAQ)
		{
			string versionCode = string.Empty;
			versionCode = string.Format("v.{0}", Version.AOS.BuildVersionDetailString);

			if (!string.IsNullOrEmpty(versionCode))
			{
				// Opens a mail draft whose URL-encoded subject holds the store type, the version
				// string and the player's PID, each in square brackets.
				string URI = string.Format("mailto:support%40helpdesk.example?subject=%5B{0}%5D%5B{1}%5D%5B{2}%5D",
				                      CommonDefine.StoreTypeString, versionCode, MiniGolfAccountManager.Instance.PID);
				                       
				Application.OpenURL(URI);
			}
		}
		else if (obj == btnCredit)
		{
			UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupCredits, true);
		}
		else if (obj == btnTerms)
		{
			UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupTerms, false);
		}
		else if (obj == btnFacebookLink)
		{
			// A logged-out player starts a login and nothing else. A player who can claim the
			// reward sends the reward request first. In both logged-in states the fan page opens
			// when its URL is configured.
			if (m_activatedState == FacebookState.NotLogIn)
			{
				FacebookManager.Instance.Login(null, true);
				return;
			}

			if (m_activatedState == FacebookState.AbleToGetReward)
			{
				MiniGolfNetwork.Instance.PlayerRewardRequest(2);
			}

			string url = DataManager.Instance.GetCommonConfig<string>("FanPage_URL");
			if (!string.IsNullOrEmpty(url))
				Application.OpenURL(url);
		}
	}

	private void OnClickToggle(ToggleBtn toggle)
	{
		if (toggle == toggleSoundSFX)
		{
			// Each branch flips the state read through IsEnabled, so the new value is the negation
			// of the saved one.
			bool isOn = !toggleSoundSFX.IsEnabled();
			AudioManager.Instance.EffectOnOff(isOn);
			toggleSoundSFX.SetEnable(isOn);
		}
		else if (toggle == toggleSoundBGMLobby)
		{
			bool isOn = !toggleSoundBGMLobby.IsEnabled();
			toggleSoundBGMLobby.SetEnable(isOn);

			// The lobby BGM switch only changes playing audio outside the MiniGolf phase, and the
			// rounding switch only inside it. Otherwise just the stored setting changes.
			if(PhaseManager.Instance.CurrentPhase != CommonDefine.Phase.MiniGolf)
				AudioManager.Instance.BGMOnOff(isOn);			
		}
		else if (toggle == toggleSoundBGMRounding)
		{
			bool isOn = !toggleSoundBGMRounding.IsEnabled();
			toggleSoundBGMRounding.SetEnable(isOn);
			
			if(PhaseManager.Instance.CurrentPhase == CommonDefine.Phase.MiniGolf)
				AudioManager.Instance.BGMOnOff(isOn);			
		}
		else if (toggle == toggleGCM)
		{
			bool isOn = !toggleGCM.IsEnabled();
			toggleGCM.SetEnable(isOn);			

			// The push setting is also sent to the server with the new value.
			MiniGolfNetwork.Instance.SendPlayerConfigInfo(EPlayerConfigType.Push, isOn);
		}
	}

	private void InterlockFacebookCallback(long pid, string accesskey)
	{
		// Only an interlock for the current player's PID refreshes the Facebook unit.
		if (MiniGolfAccountManager.Instance.PID == pid)
		{
			CheckFacebookState();
		}
	}

	private void OnFacebookLikeCallback(Pack_ResultPlayerReward pack)
	{
		// Sets the like flag before recomputing, which moves a logged-in player's state to
		// AlreadyRewarded.
		MiniGolfAccountManager.Instance.IsFacebookLike = true;
		CheckFacebookState();
	}
}
