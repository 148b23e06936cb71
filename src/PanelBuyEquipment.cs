/*
 * Plays the reveal of one equipment reward card. SetOpenPopup hides the unlock, upgrade and skill
 * widgets, then starts the StartOpen coroutine. StartOpen waits for the ready animation, fills in
 * the card's name, grade, level and icon, and animates the card-count gauge from the count held
 * before this reward up to the current count. A level 1 card with no cards held before shows the
 * unlock state and is registered as new; a held count that reaches the needed amount shows the
 * upgrade state. The coroutine then shows the end button and waits for its click before adding
 * unlocks to a per-player PlayerPrefs counter and closing the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniGolfKing.Protocol;

public class PanelBuyEquipment : UIPopupPanel
{
    public Animation m_ReadyAni;
    public UITexture m_GetEquipTexture;
    public Animation m_OpenAni;
    public AnimationClip m_OpenAniClip;

    public UISkillInfo m_Skill1;
    public UISkillInfo m_Skill2;
    public UISkillInfo m_Skill3;

    public UITexture m_CardTexture;
    public UISprite m_ItemGradeBack;
    public UISprite m_ItemTypeBack;

    public UILabel m_OpenCardCountLabel;
    public UILabel m_OpenCardNameLabel;

    public UISprite m_CardGauge;
    public UILabel m_LabelCount;

    public GameObject m_UnLockObject;
    public GameObject m_UpgradeObject;
    public GameObject m_UpgradeGuageObject;

    public AudioClip m_ChestAppearAudio;
    public AudioClip m_ItemAppearAudio;

    public GameObject m_SkillGrup;


    public GameObject m_UnLockEffect;
    public UILabel m_ItemLevel;

    public GameObject m_JumpObject;

    public UILabel m_TypeText;
    public UILabel m_GradeText;

    public Animation m_UpgradeAni;
    public AnimationClip m_UpgradeAniClip;

    public GameObject m_EndBtn;

    public UISprite m_SprUpgradeEffect;
    public UISprite m_SprLevelBack;

    public AudioClip m_GetItemSound;
    public AudioClip m_GetUnLockSound;
    
    /// <summary>
    /// Cleared by SetOpenPopup and set only by the end button click; StartOpen polls it to know
    /// when it may finish and close.
    /// </summary>
    bool m_isEndCheck = false;
	
    void Awake()
    {
        if (m_EndBtn != null)
        {
            UIEventListener.Get(m_EndBtn).onClick = OnClickFunction;
        }
    }

    /// <summary>
    /// Clicks from any other object are ignored; only the end button releases the waiting
    /// coroutine.
    /// </summary>
    void OnClickFunction(GameObject go)
    {
        if (m_EndBtn == go)
        {
            m_isEndCheck = true;
        }
    }

    public void SetOpenPopup(EquipItemInfo cReward, int count)
    {
        if (cReward == null)
        {
            // A null reward closes the popup at once, without starting the coroutine.
            OutNow();
            return;
        }

        UIUtility.InitAnimation(m_OpenAni, m_OpenAniClip.name);
        EquipManager.Instance.GetEquipIconTexture(cReward.EquipTableInfo.AssetID, cReward.EquipTableInfo.EquipType, ref m_GetEquipTexture);

        // This reset must happen before the coroutine starts, or a flag left set by an earlier
        // popup would let it close as soon as the gauge animation ends.
        m_isEndCheck = false;
        if (m_EndBtn != null)
        {
            m_EndBtn.SetActive(false);
        }
        if (m_UnLockObject != null)
        {
            m_UnLockObject.SetActive(false);
        }
        if (m_UnLockEffect != null)
        {
            m_UnLockEffect.SetActive(false);
        }
        if (m_UpgradeObject != null)
        {
            m_UpgradeObject.SetActive(false);
        }
        if (m_UpgradeGuageObject != null)
        {
            m_UpgradeGuageObject.SetActive(false);
        }
        if (m_SkillGrup != null)
        {
            m_SkillGrup.SetActive(false);
        }
        StartCoroutine(StartOpen(cReward, count));
    }

    public void OnApperEvent(int index)
    {
        // Only index 1 plays the get-item sound; every other index does nothing.
        if (index == 1)
        {
            AudioManager.Instance.PlayAudioClip(m_GetItemSound, AudioType.Effect);
        }
    }

    IEnumerator StartOpen(EquipItemInfo _myinfo, int _itemCount)
    {
        // Nothing on the card is filled in until the ready animation has stopped playing.
        while (m_ReadyAni.isPlaying)
        {
            yield return null;
        }
        if (null != m_OpenAni && null != m_OpenAniClip)
        {
            m_OpenAni.Play(m_OpenAniClip.name);
        }

        int unlockCount = 0;
        float _waitTime = 0.5f;
        int cardCount = _itemCount;

        // 장비 테이블에서 장비 정보를 가져옴
        ReferenceTable.CRefEquip _info = _myinfo.EquipTableInfo;
        if (_info == null)
            yield break;


        if (_myinfo == null)
        {
            yield break;
        }
        
        EquipItemInfo[] itemArray = new EquipItemInfo[1];
        itemArray[0] = _myinfo;

        m_TypeText.text = ((CommonDefine.ClubTypes)_info.EquipType).ToString();
        m_GradeText.text = CommonDefine.GradeToString(_info.Grade);
        GradeName(_info.Grade);

        if (m_JumpObject != null)
        {
            // The jump marker shows only when the stat exists and is above zero.
            if (_myinfo.EquipInfo.DicStats.ContainsKey(EEquipStatType.Jump))
            {
                if (_myinfo.EquipInfo.DicStats[EEquipStatType.Jump] > 0)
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

        if (m_ItemLevel != null)
        {
            m_ItemLevel.text = _myinfo.EquipInfo.btLevel.ToString();
        }


        EquipManager.Instance.GetEquipIconTexture(_info.AssetID, _info.EquipType, ref m_CardTexture);

        AudioManager.Instance.PlayAudioClip(m_ItemAppearAudio, AudioType.Effect);

        m_OpenCardNameLabel.text = _info.Name;
        m_OpenCardCountLabel.text = string.Format("x{0}", cardCount);
        m_ItemGradeBack.spriteName = CommonDefine.GradeToGradeBackString(_info.Grade);
        m_ItemTypeBack.spriteName = CommonDefine.TypeToString((CommonDefine.ClubTypes)_info.EquipType);

        m_OpenAni.Play(m_OpenAniClip.name);

        // This is the count held before this reward, because i32CardAmount already includes the
        // new cards. For example, 12 held with 4 received gives 8. A negative result is clamped to
        // 0.
        int _cardCount = _myinfo.EquipInfo.i32CardAmount - cardCount;
        if (_cardCount < 0)
            _cardCount = 0;

        m_CardGauge.fillAmount = 0f;
        m_LabelCount.text = string.Format("{0}/{1}", _cardCount, _myinfo.EquipExpInfo.NeedCardAmount);

        // This half-second pause uses scaled time, while the gauge loop below uses unscaled time.
        while (_waitTime > 0f)
        {
            _waitTime -= Time.deltaTime;
            yield return null;
        }

        UIUtility.SetBallSkillUI(m_Skill1, _myinfo.EquipTableInfo.Skill01ID, _myinfo.EquipInfo.btLevel);
        UIUtility.SetBallSkillUI(m_Skill2, _myinfo.EquipTableInfo.Skill02ID, _myinfo.EquipInfo.btLevel);
        UIUtility.SetBallSkillUI(m_Skill3, _myinfo.EquipTableInfo.Skill03ID, _myinfo.EquipInfo.btLevel);

        // 퍼터, 드라이버타입이면 스킬보여줌
        if (_info.EquipType == 1 || _info.EquipType == 6)
        {
            if (m_SkillGrup != null)
            {
                m_SkillGrup.SetActive(true);

                if (m_Skill1.m_Icon != null)
                {
                    m_Skill1.m_Icon.alpha = 1;
                }
                if (m_Skill2.m_Icon != null)
                {
                    m_Skill2.m_Icon.alpha = 1;
                }
                if (m_Skill3.m_Icon != null)
                {
                    m_Skill3.m_Icon.alpha = 1;
                }
            }
        }

        
        // A level 1 card with no cards held before counts as a fresh unlock. unlockCount carries
        // this into the PlayerPrefs update that runs after the end button is pressed.
        if (1 == _myinfo.EquipInfo.btLevel && _cardCount == 0)
        {
            AudioManager.Instance.PlayAudioClip(m_GetUnLockSound, AudioType.Effect);

            if (m_UnLockObject != null)
            {
                m_UnLockObject.SetActive(true);
            }
            if (m_UnLockEffect != null)
            {
                m_UnLockEffect.SetActive(true);
            }
            unlockCount++;


            PrefabManager.Instance.AddNewEquipItem(_myinfo.EquipTableInfo.ID);
            PrefabManager.Instance.panelMiniGolfMainBottom.TutorialCheck();
        }

        // This compares the new total, not the earlier count, so the upgrade state shows whenever
        // the total reaches the requirement.
        if (_myinfo.EquipInfo.i32CardAmount >= _myinfo.EquipExpInfo.NeedCardAmount)
        {
            m_UpgradeAni.Play(m_UpgradeAniClip.name);
            m_UpgradeObject.SetActive(true);
            m_UpgradeGuageObject.SetActive(true);
        }
        if (m_SprLevelBack != null)
        {
            m_SprLevelBack.spriteName = "LevelBack_" + CommonDefine.GradeToString(_info.Grade);
		}

        // The gauge animation runs for the open clip length minus the half-second pause. Example:
        // a 2.5 s clip gives _time 2. With 12 of 20 cards held and 4 received, the gauge grows 0.3
        // per second to 0.6, and the count label rises 2 per second from 8 to 12.
        float _time = m_OpenAniClip.length - 0.5f;
        float _gauge = ((float)_myinfo.EquipInfo.i32CardAmount / (float)_myinfo.EquipExpInfo.NeedCardAmount) / _time;
        float _countnum = cardCount / _time;
        float totalnum = 0f;
     
        while (_time > 0f)
        {
            // Fill is no longer added once it reaches 1, so a total above the requirement does not
            // push it further inside this loop.
            if (m_CardGauge.fillAmount < 1f)
            {
                m_CardGauge.fillAmount += _gauge * Time.unscaledDeltaTime;
            }


            _time -= Time.unscaledDeltaTime;
            totalnum += _countnum * Time.unscaledDeltaTime;
            m_LabelCount.text = string.Format("{0}/{1}", _cardCount + (int)totalnum, _myinfo.EquipExpInfo.NeedCardAmount);
            yield return null;
        }
        // Frame-sized steps and the int truncation of totalnum can leave the label and gauge
        // short, so the exact final count and ratio are set after the loop.
        m_LabelCount.text = string.Format("{0}/{1}", _myinfo.EquipInfo.i32CardAmount, _myinfo.EquipExpInfo.NeedCardAmount);
        m_CardGauge.fillAmount = (float)_myinfo.EquipInfo.i32CardAmount / (float)_myinfo.EquipExpInfo.NeedCardAmount;
        if (m_EndBtn != null)
        {
            m_EndBtn.SetActive(true);
        }
        // The panel stays open here until OnClickFunction sees the end button.
        while (!m_isEndCheck)
        {
            yield return null;
        }

        if (unlockCount > 0)
        {
            // The counter is keyed by the player's PID plus a fixed suffix and grows by the
            // unlocks from this reveal.
            int val = PlayerPrefs.GetInt(MiniGolfAccountManager.Instance.PID + "NewUnlock");
            PlayerPrefs.SetInt(MiniGolfAccountManager.Instance.PID + "NewUnlock", val + unlockCount);
        }

        // This runs for every reveal, whether or not anything was unlocked.
        PrefabManager.Instance.panelMiniGolfMainBottom.OnEquipNewCount(true);

       

        OutNow();
    }

    /// <summary>
    /// Sets the grade label's text and outline colors for grades 1 to 3; any other grade leaves
    /// both colors as they were.
    /// </summary>
    private void GradeName(int _Grade)
    {
        if (m_GradeText != null)
        {
            switch (_Grade)
            {
                case 1:
                    m_GradeText.color = new Color(176 / 255f, 255 / 255f, 23 / 255f);
                    m_GradeText.effectColor = new Color(6 / 255f, 101 / 255f, 57 / 255f);
					break;
                case 2:
                    m_GradeText.color = new Color(86 / 255f, 225 / 255f, 245 / 255f);
                    m_GradeText.effectColor = new Color(1 / 255f, 51 / 255f, 143 / 255f);
					break;
                case 3:
                    m_GradeText.color = new Color(225 / 255f, 119 / 255f, 255 / 255f);
                    m_GradeText.effectColor = new Color(54 / 255f, 13 / 255f, 122 / 255f);
					break;
            }
        }
    }
}
