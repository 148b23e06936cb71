using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

#if Hive_GA
using Hive.CrashReport;
#endif

public class PanelOpenChest : UIPopupPanel
{
	public UnityEngine.Animation m_ReadyAni;
	public AnimationClip	m_ReadyAniClip;
	public Transform m_ReadyChestParent;
	public UILabel m_ReadyCardCountLabel;
	public GameObject		m_OpenBtnOjbect;
	public GameObject m_ScreenOpenBtnOjbect;
	public GameObject m_ReadyActiveObject;


	public UnityEngine.Animation m_OpenAni;
	public AnimationClip	m_OpenAniClip;
	public UITexture		m_CardTexture;
	public UISprite m_MoneyImage;

	public UISprite m_ItemGradeBack;
	public UISprite m_ItemTypeBack;
	public UILabel m_OpenCardCountLabel;
	public UILabel m_OpenCardNameLabel;
	public UISprite m_SmallIconMoney;

	public UISprite m_CardGauge;
	public UILabel m_LabelCount;
	public UILabel m_LabelMoneyCount;

	public GameObject m_UnLockObject;
	public GameObject m_UpgradeObject;

	public AudioClip m_ChestAppearAudio;
	public AudioClip m_ItemAppearAudio;

	public GameObject m_AniSkipBtn;

	public GameObject m_CoinParticle;
	public GameObject m_CashParticle;

	public UISkillInfo m_SkillUI_01;
	public UISkillInfo m_SkillUI_02;
	public UISkillInfo m_SkillUI_03;
	public GameObject m_SkillGrup;
	public AnimationClip m_ChestOpenAniClip;
	public AnimationClip m_ChestOnceAniClip;
	public AnimationClip m_ChestOnceLastAniClip;
	public UnityEngine.Animation m_CardCountAni;
	public AnimationClip m_CardCountAniClip;
	GameObject m_ChestBox;
	UnityEngine.Animation m_ChestAni;

	public GameObject m_UnLockEffect;
	public UILabel	  m_ItemLevel;

	public GameObject m_JumpObject;

	public GameObject m_MoneyInfo;
	public GameObject m_GraphInfo;
	public UILabel m_TypeText;
	public UILabel m_GradeText;

	public UnityEngine.Animation m_UpgradeAni;
	public AnimationClip m_UpgradeAniClip;

	public GameObject m_UpgradeGuageObject;
	public UISprite m_SprUpgradeEffect;
	public UISprite m_SprLevelBack;

	public AudioClip m_GetCoinSound;
	public AudioClip m_GetCashSound;
	public AudioClip m_GetItemSound;
	public AudioClip m_GetEquipItemSound;
	public AudioClip m_GetUnLockSound;

	public UnityEngine.Animation m_GetMoneyAni;
	public AnimationClip m_GetMoneyAniClip;

	bool	m_IsSkip;
	bool	m_isOpenCheck;
	// Use this for initialization
	void Awake ()
	{
		if (m_ScreenOpenBtnOjbect != null)
		{
			UIEventListener.Get(m_ScreenOpenBtnOjbect).onClick = OnClickFunction;
		}
		if(m_AniSkipBtn != null)
		{
			UIEventListener.Get(m_AniSkipBtn).onClick = OnClickFunction;
		}
	}
	void OnClickFunction(GameObject go)
	{
		if(m_ScreenOpenBtnOjbect == go)
			m_isOpenCheck = true;
		else if(m_AniSkipBtn == go)
			m_IsSkip = true;
	}

	public void OnApperEvent(int index)
	{
		if(index == 0)
		{
			AudioManager.Instance.PlayAudioClip(m_ChestAppearAudio, AudioType.Effect);
		}
	}

	public void SetOpenPopup(CRewardTreasureChest cReward, string chestIcon)
	{
		if(m_ChestBox != null)
			GameObject.Destroy(m_ChestBox);
		var prefab = ResourceManager.Load("Chest/" + chestIcon, true);
		if(prefab != null)
		{
			GameObject	cObject = (GameObject)GameObject.Instantiate(prefab, m_ReadyChestParent);
			m_ChestBox = cObject;
			m_ChestAni = m_ChestBox.GetComponent<UnityEngine.Animation>();
		}

		UIUtility.InitAnimation(m_OpenAni, m_OpenAniClip.name, 0f);
		m_ReadyAni.Play(m_ReadyAniClip.name);

		int itemcount = cReward.DicRewardEquipCard.Count + System.Convert.ToInt32(cReward.i32RewardCoin > 0) + System.Convert.ToInt32(cReward.i32RewardCash > 0);
		if(m_ReadyCardCountLabel != null)
			m_ReadyCardCountLabel.text = itemcount.ToString();

		if(m_OpenBtnOjbect != null) m_OpenBtnOjbect.SetActive(true);
		if(m_ReadyActiveObject != null) m_ReadyActiveObject.SetActive(true);
		if(m_ScreenOpenBtnOjbect != null) m_ScreenOpenBtnOjbect.SetActive(false);
		if(m_AniSkipBtn != null) m_AniSkipBtn.SetActive(false);
		if(m_UnLockObject != null) m_UnLockObject.SetActive(false);
		if(m_UnLockEffect != null) m_UnLockEffect.SetActive(false);
		if(m_UpgradeObject != null) m_UpgradeObject.SetActive(false);
		if(m_CoinParticle != null) m_CoinParticle.SetActive(false);
		if(m_CashParticle != null) m_CashParticle.SetActive(false);
		if(m_SkillGrup != null) m_SkillGrup.SetActive(false);
		if(m_UpgradeGuageObject != null) m_UpgradeGuageObject.SetActive(false);
		m_isOpenCheck = false;
		m_IsSkip = false;

		StartCoroutine(StartOpen(cReward, itemcount));
	}
	void GetMoneyAni()
	{
		if(m_GetMoneyAni != null && m_GetMoneyAniClip != null)
		{
			m_GetMoneyAni.Stop();
			m_GetMoneyAni.Play(m_GetMoneyAniClip.name);
		}
	}
	IEnumerator StartOpen(CRewardTreasureChest cReward, int _itemCount)
	{
		while(m_ReadyAni.isPlaying)
		{
			yield return null;
		}
		m_ScreenOpenBtnOjbect.SetActive(true);
		while(m_isOpenCheck == false)
		{
			yield return null;
		}
		m_OpenBtnOjbect.SetActive(false);
		m_ScreenOpenBtnOjbect.SetActive(false);
		m_AniSkipBtn.SetActive(true);

		if(m_ChestAni != null)
		{
			m_ChestAni.Play(m_ChestOpenAniClip.name);
		}

		m_CardGauge.fillAmount = 0f;
		float _waitTime = 0.5f;
		float _resultWaitTime = 0.5f;
		m_IsSkip = false;
		int totalitem = _itemCount;
			MoneyActive(true);

		if(cReward.i32RewardCoin > 0)//돈
		{
			--_itemCount;
			GetMoneyAni();
			m_ReadyCardCountLabel.text = _itemCount.ToString();
			long _Coin = MiniGolfAccountManager.Instance.Coin - cReward.i32RewardCoin;
			AudioManager.Instance.PlayAudioClip(m_ItemAppearAudio, AudioType.Effect);
			m_MoneyImage.spriteName = "IconCoinBig2";
			m_ItemGradeBack.spriteName = CommonDefine.GradeToGradeBackString(0);
			m_ItemTypeBack.spriteName = CommonDefine.TypeToString(CommonDefine.ClubTypes.None);
			m_OpenCardNameLabel.text = "Coin";
			m_OpenCardCountLabel.text = string.Format("x{0}", cReward.i32RewardCoin);

			m_OpenAni.Play(m_OpenAniClip.name);
			OnChsetOnceAni(_itemCount, totalitem);
			m_SmallIconMoney.spriteName = UIUtility.GetRankRewarIcon((int)EItemType.Coin, 0, true);
			m_LabelMoneyCount.text = _Coin.ToString("n0");
			
			while(_waitTime > 0.0f && !m_IsSkip)
			{	
				_waitTime -= Time.deltaTime;
				yield return null;
			}
			if(m_CoinParticle != null)
				m_CoinParticle.SetActive(true);
			AudioManager.Instance.PlayAudioClip(m_GetCoinSound, AudioType.Effect);
			SkipCheck();
			float _plusgold = (float)(cReward.i32RewardCoin) / (m_OpenAniClip.length - 0.5f);
			float totalgold = 0f;
			float _time = m_OpenAniClip.length - 0.5f;
			while(!m_IsSkip)
			{
				_time -= Time.deltaTime;
				totalgold += _plusgold * Time.deltaTime;
				m_LabelMoneyCount.text = (_Coin+(int)totalgold).ToString("n0");
				if(_time <= 0.0f)
					break;
				yield return null;
			}
			SkipCheck(false);
			if(m_CoinParticle != null)
				m_CoinParticle.SetActive(false);
			m_LabelMoneyCount.text = MiniGolfAccountManager.Instance.Coin.ToString("n0"); 

			_waitTime = _resultWaitTime;

			while (_waitTime > 0.0f)
			{
				_waitTime -= Time.deltaTime;
				yield return null;
			}
			while(m_OpenAni.isPlaying)
			{
				yield return null;
			}
		}		

		_waitTime = 0.5f;
		m_IsSkip = false;
		UIUtility.InitAnimation(m_OpenAni, m_OpenAniClip.name, 0f);

		if(cReward.i32RewardCash > 0)//캐쉬
		{
			--_itemCount;
			GetMoneyAni();
			m_ReadyCardCountLabel.text = _itemCount.ToString();
			long _Cash = MiniGolfAccountManager.Instance.Gem - cReward.i32RewardCash;
			AudioManager.Instance.PlayAudioClip(m_ItemAppearAudio, AudioType.Effect);
			m_MoneyImage.spriteName = "IconCashBig2";
			m_ItemGradeBack.spriteName = CommonDefine.GradeToGradeBackString(0);
			m_ItemTypeBack.spriteName = CommonDefine.TypeToString(CommonDefine.ClubTypes.None);
			m_OpenCardNameLabel.text = "Gold Bar";
			m_OpenCardCountLabel.text = string.Format("x{0}", cReward.i32RewardCash);
			m_SmallIconMoney.spriteName = UIUtility.GetRankRewarIcon((int)EItemType.Cash, 0, true);
			m_OpenAni.Play(m_OpenAniClip.name);
			OnChsetOnceAni(_itemCount, totalitem);

			m_LabelMoneyCount.text = _Cash.ToString("n0");

			while(_waitTime > 0.0f && !m_IsSkip)
			{	
				_waitTime -= Time.deltaTime;
				yield return null;
			}
			if(m_CashParticle != null)
				m_CashParticle.SetActive(true);
			AudioManager.Instance.PlayAudioClip(m_GetCashSound, AudioType.Effect);
			SkipCheck();
			float _pluscash = (float)(cReward.i32RewardCash) / (m_OpenAniClip.length - 0.5f);
			float totlacash = 0f;
			float _time = m_OpenAniClip.length - 0.5f;
			while(!m_IsSkip)
			{
				_time -= Time.deltaTime;
				totlacash += _pluscash * Time.deltaTime;
				m_LabelMoneyCount.text = (_Cash+(int)totlacash).ToString("n0");
				if(_time <= 0.0f)
					break;
				yield return null;
			}
			SkipCheck(false);
			if(m_CashParticle != null)
				m_CashParticle.SetActive(false);
			m_LabelMoneyCount.text = MiniGolfAccountManager.Instance.Gem.ToString("n0"); 

			_waitTime = _resultWaitTime;
			while (_waitTime > 0.0f)
			{
				_waitTime -= Time.deltaTime;
				yield return null;
			}
			while(m_OpenAni.isPlaying)
			{
				yield return null;
			}
		}

		UIUtility.InitAnimation(m_OpenAni, m_OpenAniClip.name, 0f);
		int unlockCount = 0;
			MoneyActive(false);

		EquipItemInfo[] itemArray = new EquipItemInfo[cReward.DicRewardEquipCard.Count];
		int itemcount = 0;
		foreach(var data in cReward.DicRewardEquipCard)
		{
			bool _iswaitingCheck = false;
			_waitTime = 0.5f;
			m_IsSkip = false;
			int cardCount = data.Value;
			ReferenceTable.CRefEquip _info = DataManager.Instance.GetGolfClubData(data.Key);
			if(_info == null)
				continue;
			var myItem = EquipManager.Instance.GetMyEquipItem((CommonDefine.ClubTypes)_info.EquipType, data.Key);
			if(myItem == null)
				continue;
			itemArray[itemcount] = myItem;
			++itemcount;

			m_TypeText.text = ((CommonDefine.ClubTypes)_info.EquipType).ToString();
			m_GradeText.text = CommonDefine.GradeToString(_info.Grade);
			GradeName(_info.Grade);
			if(_info.Grade == (int)EEquipGrade.Epic)
			{
				_iswaitingCheck = true;

			}
			if(m_JumpObject != null)
			{
				if(myItem.EquipInfo.DicStats.ContainsKey(EEquipStatType.Jump))
				{
					if(myItem.EquipInfo.DicStats[EEquipStatType.Jump] > 0)
					{
						m_JumpObject.SetActive(true);
					}
					else
					{
						m_JumpObject.SetActive(false);
					}
				}
				else
				{
					m_JumpObject.SetActive(false);
				}
			}
			--_itemCount;
		
			if(m_ItemLevel != null)
			{
				m_ItemLevel.text = myItem.EquipInfo.btLevel.ToString();
			}

			int _cardCount = myItem.EquipInfo.i32CardAmount - cardCount;
			bool _isUnlockCheck = false;

			if(_cardCount < 0)
			{
				_cardCount = 0;
				_isUnlockCheck = true;
			}

			m_ReadyCardCountLabel.text = _itemCount.ToString();

			EquipManager.Instance.GetEquipIconTexture(_info.AssetID,_info.EquipType, ref m_CardTexture);
			AudioManager.Instance.PlayAudioClip(m_ItemAppearAudio, AudioType.Effect);
			if(_isUnlockCheck)
				AudioManager.Instance.PlayAudioClip(m_GetItemSound, AudioType.Effect);
			else
				AudioManager.Instance.PlayAudioClip(m_GetEquipItemSound, AudioType.Effect);

			m_OpenCardNameLabel.text = _info.Name;
			m_OpenCardCountLabel.text = string.Format("x{0}", cardCount);
			m_ItemGradeBack.spriteName = CommonDefine.GradeToGradeBackString(_info.Grade);
			m_ItemTypeBack.spriteName = CommonDefine.TypeToString((CommonDefine.ClubTypes)_info.EquipType);

			m_OpenAni.Play(m_OpenAniClip.name);
			OnChsetOnceAni(_itemCount, totalitem);
			
			
			m_CardGauge.fillAmount = 0f;
			m_LabelCount.text = string.Format("{0}/{1}", _cardCount, myItem.EquipExpInfo.NeedCardAmount);

			while(_waitTime > 0.0f && !m_IsSkip)
			{	
				_waitTime -= Time.deltaTime;
				yield return null;
			}

			UIUtility.SetBallSkillUI(m_SkillUI_01, myItem.EquipTableInfo.Skill01ID, myItem.EquipInfo.btLevel);
			UIUtility.SetBallSkillUI(m_SkillUI_02, myItem.EquipTableInfo.Skill02ID, myItem.EquipInfo.btLevel);
			UIUtility.SetBallSkillUI(m_SkillUI_03, myItem.EquipTableInfo.Skill03ID, myItem.EquipInfo.btLevel);
			if(_info.EquipType == (int)CommonDefine.ClubTypes.Ball || _info.EquipType == (int)CommonDefine.ClubTypes.Glove)
			{
				if(m_SkillGrup != null)
				{
					m_SkillGrup.SetActive(true);
					if(m_SkillUI_01.m_Icon != null)
						m_SkillUI_01.m_Icon.alpha = 1f;
					if(m_SkillUI_02.m_Icon != null)
						m_SkillUI_02.m_Icon.alpha = 1f;
					if(m_SkillUI_03.m_Icon != null)
						m_SkillUI_03.m_Icon.alpha = 1f;
				}
			}
			SkipCheck(true);

			if(myItem.EquipInfo.btLevel == 1 && _isUnlockCheck == true)
			{
				if(m_UnLockObject != null)
					m_UnLockObject.SetActive(true);
				if(m_UnLockEffect != null)
				{
					m_UnLockEffect.SetActive(false);
					m_UnLockEffect.SetActive(true);
				}

				_iswaitingCheck = true;
				++unlockCount;
				AudioManager.Instance.PlayAudioClip(m_GetUnLockSound, AudioType.Effect);
				PrefabManager.Instance.AddNewEquipItem(myItem.EquipTableInfo.ID);
				PrefabManager.Instance.panelMiniGolfMainBottom.TutorialCheck();
			}

			if(myItem.EquipInfo.i32CardAmount >= myItem.EquipExpInfo.NeedCardAmount)
			{
				m_UpgradeAni.Play(m_UpgradeAniClip.name);
				m_UpgradeObject.SetActive(true);

				if(m_UpgradeGuageObject != null)
					m_UpgradeGuageObject.SetActive(true);
			}
			if(m_CardGauge != null)
				m_CardGauge.spriteName = string.Format("LevelGauge_{0}", CommonDefine.GradeToString(_info.Grade));
				if(m_SprLevelBack != null)
				m_SprLevelBack.spriteName = string.Format("LevelBack_{0}", CommonDefine.GradeToString(_info.Grade));

			float _time = m_OpenAniClip.length - 0.5f;
			float _gauge = ((float)myItem.EquipInfo.i32CardAmount / myItem.EquipExpInfo.NeedCardAmount) / _time;
			float _countnum = (float)cardCount / _time;
			
			float totalnum = 0f;
			while(!m_IsSkip || _iswaitingCheck)
			{
				if(m_CardGauge.fillAmount < 1.0f)
				{
					m_CardGauge.fillAmount += _gauge * Time.deltaTime;
				}
				_time -= Time.deltaTime;
				totalnum += _countnum * Time.deltaTime;
				m_LabelCount.text = string.Format("{0}/{1}", (int)(_cardCount+(int)totalnum), myItem.EquipExpInfo.NeedCardAmount);
				if(_time <= 0.0f )
					break;
				yield return null;
			}
			SkipCheck(false);
			m_LabelCount.text = string.Format("{0}/{1}", myItem.EquipInfo.i32CardAmount, myItem.EquipExpInfo.NeedCardAmount); 
			m_CardGauge.fillAmount = (float)myItem.EquipInfo.i32CardAmount / myItem.EquipExpInfo.NeedCardAmount;

			_waitTime = _resultWaitTime;

			if(_iswaitingCheck)
			{
				m_IsSkip = false;
				while(m_IsSkip == false)
				{
					yield return null;
				}
			}
			else
				yield return new WaitForSeconds(0.5f); 

			if(m_UnLockEffect != null)
				m_UnLockEffect.SetActive(false);
			if(m_UnLockObject != null)
				m_UnLockObject.SetActive(false);
			if(m_UpgradeObject != null)
				m_UpgradeObject.SetActive(false);
			if(m_UpgradeGuageObject != null)
				m_UpgradeGuageObject.SetActive(false);
				if(_info.EquipType == (int)CommonDefine.ClubTypes.Ball || _info.EquipType == (int)CommonDefine.ClubTypes.Glove)
			{
				if(m_SkillGrup != null)
				{
					m_SkillGrup.SetActive(false);
				}
			}
		}

		if(unlockCount > 0)
		{
			int newunlockCount = PlayerPrefs.GetInt(string.Format("{0}NewUnlock", MiniGolfAccountManager.Instance.PID));
			PlayerPrefs.SetInt(string.Format("{0}NewUnlock",MiniGolfAccountManager.Instance.PID), newunlockCount+unlockCount);
		}
		PrefabManager.Instance.panelMiniGolfMainBottom.OnEquipNewCount(true);
		ChestManager.Instance.GetEquipItem(itemArray);

		GameObject.Destroy(m_ChestBox);
		OutNow();
		if(GiftManager.Instance.isProcess)
		{
			GiftManager.Instance.NextRecvPopUpGift();
		}
	}
	void OnChsetOnceAni(int _itemCount, int totalitem)
	{
		if(m_ChestAni != null && totalitem - _itemCount != 1)
		{
			if(_itemCount == 0)
			{
				if(m_ChestOnceLastAniClip != null)
					m_ChestAni.Play(m_ChestOnceLastAniClip.name);
			}
			else
			{
				if(m_ChestOnceAniClip != null)
					m_ChestAni.Play(m_ChestOnceAniClip.name);
			}
		}

		if(m_CardCountAni != null && m_CardCountAniClip != null)
		{
			m_CardCountAni.Play(m_CardCountAniClip.name);
		}
	}

	void SkipCheck(bool isAudio = true)
	{
		if(m_IsSkip)
		{
			UIUtility.InitAnimation(m_OpenAni, m_OpenAniClip.name, -1f);
			{
				AudioManager.Instance.StopAudioClip(m_ItemAppearAudio,AudioType.Effect);
				AudioManager.Instance.StopAudioClip(m_GetEquipItemSound,AudioType.Effect);
			}
		}
	}
	void MoneyActive(bool _isActive)
	{
		if(m_MoneyInfo != null)
			m_MoneyInfo.SetActive(_isActive);
		if(m_GraphInfo != null)
			m_GraphInfo.SetActive(!_isActive);
		if(m_CardTexture != null)
			m_CardTexture.gameObject.SetActive(!_isActive);
		if(m_MoneyImage != null)
			m_MoneyImage.gameObject.SetActive(_isActive);
		if(m_JumpObject != null)
			m_JumpObject.SetActive(!_isActive);
		if(m_TypeText != null)
			m_TypeText.gameObject.SetActive(!_isActive);
		if(m_GradeText != null)
			m_GradeText.gameObject.SetActive(!_isActive);
	}
	void GradeName(int _Grade)
	{
		if(m_GradeText != null)
		{
			switch(_Grade)
			{
				case 1: m_GradeText.color = new Color(176f / 255,255f / 255, 23f / 255);
						m_GradeText.effectColor = new Color(6f / 255, 101f / 255, 57f / 255);
						break;
				case 2: m_GradeText.color = new Color(86f / 255, 225f / 255, 245f / 255);
						m_GradeText.effectColor = new Color(1f / 255,51f / 255,143f / 255);
						break;
				case 3: m_GradeText.color = new Color(225f / 255,119f / 255,255f / 255);
						m_GradeText.effectColor = new Color(54f / 255, 13f / 255, 122f / 255);
						break;
			}
		}
	}
}
