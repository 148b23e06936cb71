/*
 * Runs the equipment level-up popup. OnLevelUp fills the panel from an EquipItemInfo whose stats
 * are at the new level, and the panels start from the previous level. A card counter then counts
 * down the cards spent, and stat gauges and skill slots animate from the previous-level values to
 * the new ones. OnLevelUp must run before OnAnimatoinEvent, OnEventCardChage or SetAbillityGauge,
 * since all of them read m_LevelUpinfo. Clubs step through six stat gauges, balls through two
 * gauges and then three skill slots, and gloves through three skill slots; each path turns the OK
 * button back on at its end. A tap sets m_isBreakDramatic in LateUpdate, which cuts the running
 * animation short while the final values are still written.
 */
using I2.Loc;
using UnityEngine;
using System.Collections;

public class PanelEquipLevelup : UIPopupPanel
{
    public UIClubInfoProperty       m_clubInfoProperty;                                         //클럽 개별 능력치
    public UIGloveInfoProperty      m_gloveInfoProperty;                                        //장갑 개별 능력치
    public UIBallInfoProperty       m_ballInfoProperty;                                         //볼 개별 능력치

    public UITexture                m_ItemIcon;                                                 //아이템 아이콘
    public UISprite                 m_GradeBG;                                                  //등급별 배경
    public UILabel                  m_ItemName;                                                 //아이템 명
    public UILabel                  m_ItemType;                                                 //아이템 타입 (드라이버, 아이언 등 정보)
    public UILabel                  m_CurrentLv;                                                //아이템 현재 레벨 (+12 등)
    public UILabel                  m_PrevLv;                                                   //아이템 이전 레벨 (Lv 10)
    public UILabel                  m_Count;                                                    //아이템 카드 갯수 (40/75 등)
    public GameObject               m_OkBtnObject;                                              //레벨업 확인 버튼
    public UISprite                 m_BGObject;                                                 //슥 아래 바
    public Animation                m_LevelUpAni;                                               //레벨업 에니메이션
    public AnimationClip            m_LevelUpAniClip;                                           //레벨업 에니메이션 클립
    public AudioClip                m_SuccessAudio;                                             //성공 사운드
    public AudioClip                m_EffectAudio;                                              //효과 사운드
    public AudioClip                m_GaugeAudio;                                               //올라가는 사운드
    public AnimationClip            m_SkillOpenClip;                                            //스킬 인디게이터 이펙트 클립

    public UISprite                 m_LevelBack;                                                //레벨 백그라운드
    public UISprite                 m_EquipGauge;                                               //장비 진행도


    private Animation               m_SkillOpenAni;                                             //스킬 인디게이터 이펙트 에니


    private int                     m_cardCount;                                                //초기 보유 카드 수
    private int                     m_LevelUpCardCount;                                         //레벨업에 필요한 카드 수
    private bool                    m_isBall;                                                   //볼 유무
    private EquipItemInfo           m_LevelUpinfo;                                              //레벨업 된 장비 정보

    private bool                    m_isDramatic        = false;                                //플레이 여부
    private bool                    m_isBreakDramatic   = false;                                //움직임 해체 여부
    private float                   m_clubPrevValue     = 0.0f;                                 //이전 Value값
    private float                   m_clubCurrValue     = 0.0f;                                 //현재 Value값
    /// <summary>
    /// Target fill, the new club value divided by the gauge maximum, written by coUpdateGauge and
    /// reapplied by coUpdateClub once the animation ends or is skipped.
    /// </summary>
    private float                   m_clubUpgradeFillAmount = 0.0f;
    private int                     m_clubDramaticIndex = -1;                                   //능력치 인덱스
    /// <summary>
    /// Ability row picked by coUpdateGauge for the current club index; coUpdateClub reads it after
    /// the gauge coroutine returns to write the final values.
    /// </summary>
    private UIClubInfoProperty.AbilityInfo m_abilityInfo;

    private float                   m_ballPrevValue     = 0.0f;                                 //이전 Value값
    private float                   m_ballCurrValue     = 0.0f;                                 //현재 Value값
    /// <summary>
    /// Ball counterpart of m_clubUpgradeFillAmount, set by coUpdateBallGauge and reapplied by
    /// coUpdateBall.
    /// </summary>
    private float                   m_ballUpgradeFillAmount = 0.0f;
    private int                     m_ballDramaticIndex = -1;                                   //볼 능력치 인덱스
    private UIBallInfoProperty.AbilityInfo m_ballAbilityInfo;

    private int                     m_gloveDramaticIndex = -1;                                  //장갑 능력치 인덱스

    void Awake()
    {
        if (m_OkBtnObject != null)
        {
            // Registers OnClickFunction as the OK button's NGUI click handler; nothing is
            // registered when the button is not assigned.
            UIEventListener.Get(m_OkBtnObject).onClick = OnClickFunction;
        }
    }
    void OnClickFunction(GameObject go)
    {
        //OKbutton
        if (go == m_OkBtnObject)
        {
            // Closes the popup and drops the item, so the next display has to start with a new
            // OnLevelUp.
            OutNow();
            m_LevelUpinfo = null;
        }
    }

    public void OnAnimatoinEvent()
    { 
        // Started by name so that OnEventCardChage can stop it with
        // StopCoroutine("StartCardCount").
        StartCoroutine("StartCardCount");
    }

    /// <summary>
    /// Counts the label down from the pre-level-up total to the cards left, one card every
    /// 1/m_LevelUpCardCount seconds, so the whole countdown takes about one second. Example: 10
    /// cards left and 75 needed starts at 85/75 and stops at 10/75 after 75 steps of about 0.013 s.
    /// </summary>
    private IEnumerator StartCardCount()
    {
        AudioManager.Instance.PlayAudioClip(m_EffectAudio, AudioType.Effect);
        int count = m_cardCount;
        while(true)
        {
            yield return new WaitForSeconds(1.0f / m_LevelUpCardCount);
            count--;
            m_Count.text = string.Format("{0}/{1}", count, m_LevelUpCardCount);
            // Stops once the label reaches the card amount stored on the leveled item.
            if (count == m_LevelUpinfo.EquipInfo.i32CardAmount)
                yield break;
        }
    }

    public void OnEventCardChage()
    {
        // Runs only when next-level experience data exists; otherwise the countdown keeps running
        // and no success sound plays.
        if(m_LevelUpinfo.EquipExpInfo != null)
        {
            // Ends any running countdown early so it cannot overwrite the label set next.
            StopCoroutine("StartCardCount");
            // Switches the denominator to the next level's requirement, e.g. 10/75 becomes 10/120
            // if the next level needs 120.
            m_Count.text = string.Format("{0}/{1}", m_LevelUpinfo.EquipInfo.i32CardAmount, m_LevelUpinfo.EquipExpInfo.NeedCardAmount);
            AudioManager.Instance.PlayAudioClip(m_SuccessAudio, AudioType.Effect);
        }
  
    }

    public void OnLevelUp(EquipItemInfo _info)
    {
        // A null item is handled like pressing OK: the popup closes and nothing is filled in.
        if(_info == null)
        {
            OnClickFunction(m_OkBtnObject);
            return;
        }
        // Stays hidden until the club, ball or glove sequence finishes and turns it back on.
        m_OkBtnObject.SetActive(false);
        m_LevelUpinfo = _info;
        // Cards needed for the level just reached, looked up with the new btLevel.
        m_LevelUpCardCount = DataManager.Instance.GetGolfClubExpData(_info.EquipTableInfo.LevelUpGroupID, _info.EquipInfo.btLevel).NeedCardAmount;
        // Rebuilds the card total before spending by adding the cost back to the remaining amount,
        // which gives the countdown its start value.
        m_cardCount = _info.EquipInfo.i32CardAmount + m_LevelUpCardCount;
        m_Count.text = string.Format("{0}/{1}", m_cardCount, m_LevelUpCardCount);
        EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_ItemIcon);
        m_ItemName.text = _info.EquipTableInfo.Name;
        m_ItemType.text = ((CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType).ToString();
        m_GradeBG.spriteName = "Grade_" + CommonDefine.GradeToString(_info.EquipTableInfo.Grade);
        m_BGObject.spriteName = "Buttom_" + ((CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType).ToString();
        m_CurrentLv.text = string.Format("{0}", _info.EquipInfo.btLevel);
        // btLevel is already the new level, so the previous level shown is btLevel - 1.
        m_PrevLv.text = string.Format("{0}", _info.EquipInfo.btLevel - 1);

        m_LevelBack.spriteName = string.Format("LevelBack_{0}", CommonDefine.GradeToString(_info.EquipTableInfo.Grade));
        if (m_EquipGauge != null)
            m_EquipGauge.spriteName = string.Format("LevelGauge_{0}", CommonDefine.GradeToString(_info.EquipTableInfo.Grade));

        // Only the property panel matching the equipment type is shown, and it is filled with
        // stats for btLevel - 1 so the gauges start from the old values. Any other type leaves all
        // three panels as they were.
        switch((CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType)
        {
            case CommonDefine.ClubTypes.Driver:
            case CommonDefine.ClubTypes.Iron:
            case CommonDefine.ClubTypes.Wedge:
            case CommonDefine.ClubTypes.Putter:
                m_clubInfoProperty.gameObject.SetActive(true);
                m_ballInfoProperty.gameObject.SetActive(false);
                m_gloveInfoProperty.gameObject.SetActive(false);
                m_clubInfoProperty.SetItemInfo(_info.EquipTableInfo, (byte)(_info.EquipInfo.btLevel - 1));
                break;
            case CommonDefine.ClubTypes.Ball:
                m_clubInfoProperty.gameObject.SetActive(false);
                m_ballInfoProperty.gameObject.SetActive(true);
                m_gloveInfoProperty.gameObject.SetActive(false);
                m_ballInfoProperty.SetItemInfo(_info.EquipTableInfo, (byte)(_info.EquipInfo.btLevel - 1));
                break;
            case CommonDefine.ClubTypes.Glove:
                m_clubInfoProperty.gameObject.SetActive(false);
                m_ballInfoProperty.gameObject.SetActive(false);
                m_gloveInfoProperty.gameObject.SetActive(true);
                m_gloveInfoProperty.SetItemInfo(_info.EquipTableInfo, (byte)(_info.EquipInfo.btLevel - 1));
                break;
        }
    }

    public void SetAbillityGauge(int _index)
    {
        // Only index 1 starts the gauge sequence; any other value does nothing.
        if( _index == 1)
        {
            switch ((CommonDefine.ClubTypes)m_LevelUpinfo.EquipTableInfo.EquipType)
            {
                case CommonDefine.ClubTypes.Driver:
                case CommonDefine.ClubTypes.Iron:
                case CommonDefine.ClubTypes.Wedge:
                case CommonDefine.ClubTypes.Putter:
                    StartCoroutine(coUpdateClub());
                    break;
                case CommonDefine.ClubTypes.Ball:
                    StartCoroutine(coUpdateBall());
                    break;
                case CommonDefine.ClubTypes.Glove:
                    StartCoroutine(coUpdateGlove());
                    break;
            }
        }
    }

    void LateUpdate()
    {
        // While a gauge or unlock animation runs, a press clears m_isDramatic and sets
        // m_isBreakDramatic to true, which the running coroutine checks so it can stop early.
        if (m_isDramatic)
            if (InputHelper.IsPressed)
            {
                m_isDramatic = false;
                m_isBreakDramatic = !m_isDramatic;
            }
    }

    private IEnumerator coUpdateClub()
    {
        // Runs the six club stat rows one at a time. Each pass waits for coUpdateGauge and then
        // snaps the bar and number to the final value, because a skipped or timed-out animation
        // stops short of it.
        m_clubDramaticIndex = 0;
        while (m_clubDramaticIndex < 6)
        {
            yield return StartCoroutine("coUpdateGauge");
            m_abilityInfo.spriteAbility.fillAmount = m_clubUpgradeFillAmount;
            m_abilityInfo.labelAbilityNum.text = m_clubCurrValue.ToString();

            // The "+ n" label stays visible only for stats that changed.
            m_abilityInfo.labelAbilityAddNum.gameObject.SetActive(m_clubPrevValue == m_clubCurrValue ? false : true) ;
            m_clubDramaticIndex++;
        }

        m_OkBtnObject.SetActive(true);
    }

    private IEnumerator coUpdateGauge()
    {
        // m_clubDramaticIndex selects the row, so m_abilityInfos must hold entries for indexes 0
        // to 5.
        UIClubInfoProperty.AbilityInfo abilityInfo = m_clubInfoProperty.m_abilityInfos[m_clubDramaticIndex];
        m_abilityInfo = abilityInfo;

        // Stats for the previous level are the start values; EquipStatInfo on the item holds the
        // new level's stats.
        ReferenceTable.CRefEquipStatLevelGroup statInfo = DataManager.Instance.GetGolfClubStatData(m_LevelUpinfo.EquipTableInfo.StatLevelGroupID, (byte)(m_LevelUpinfo.EquipInfo.btLevel - 1));
        
        // Every stat except Power is drawn against a maximum of 100; Power uses a per-type maximum
        // from DataManager.
        float maxValue = 100.0f;
        if(m_clubDramaticIndex == 0)
        {
            m_clubPrevValue = statInfo.Power;
            m_clubCurrValue = m_LevelUpinfo.EquipStatInfo.Power;
            maxValue = DataManager.Instance.GeMaxDisplayValue((CommonDefine.ClubTypes)m_LevelUpinfo.EquipTableInfo.EquipType);
        }
        else if(m_clubDramaticIndex == 1)
        {
            // Sensitivity is shown inverted, so a drop in raw sensitivity shows as a rise: raw 30
            // to 25 displays 70 to 75 with "+ 5".
            m_clubPrevValue =   100 - statInfo.Sensitivity;
            m_clubCurrValue = 100 - m_LevelUpinfo.EquipStatInfo.Sensitivity;
        }
        else if (m_clubDramaticIndex == 2)
        {
            m_clubPrevValue = statInfo.Jump;
            m_clubCurrValue = m_LevelUpinfo.EquipStatInfo.Jump;
        }
        else if (m_clubDramaticIndex == 3)
        {
            m_clubPrevValue = statInfo.TopSpin;
            m_clubCurrValue = m_LevelUpinfo.EquipStatInfo.TopSpin;
        }
        else if (m_clubDramaticIndex == 4)
        {
            m_clubPrevValue = statInfo.DownSpin;
            m_clubCurrValue = m_LevelUpinfo.EquipStatInfo.DownSpin;
        }
        else if (m_clubDramaticIndex == 5)
        {
            m_clubPrevValue = statInfo.GuideLineValue;
            m_clubCurrValue = m_LevelUpinfo.EquipStatInfo.GuideLineValue;
        }

        float _time = 0.0f;
        m_abilityInfo.spriteAbility.gameObject.SetActive(true);
        m_abilityInfo.labelAbilityAddNum.text = "+ " + (m_clubCurrValue - m_clubPrevValue);
        // Example: Power 40 to 46 with a maximum of 200 gives a fill of 0.23 and the label "+ 6".
        m_clubUpgradeFillAmount = m_clubCurrValue / maxValue;
        abilityInfo.spriteUpgrade.fillAmount = m_clubUpgradeFillAmount;

        // The bar animates from the fill SetItemInfo left on spriteAbility toward the upgrade
        // fill.
        float fillAmount = abilityInfo.spriteAbility.fillAmount;
        float rate = 0.0f;
        m_isDramatic = true;
        // Equal values set the break flag at once, so unchanged stats skip both the sound and the
        // animation.
        m_isBreakDramatic = m_clubCurrValue != m_clubPrevValue ? !m_isDramatic : true;
        if(!m_isBreakDramatic)
            AudioManager.Instance.PlayAudioClip(m_GaugeAudio, AudioType.Effect);
        while (!m_isBreakDramatic)
        {
            _time += Time.deltaTime;
            // Each animation lasts 0.5 s and rate runs from 0 to 1 over that time; e.g. 0.2 s in
            // gives a rate of 0.4. The loop breaks at 0.5 s before drawing rate 1, and the caller
            // writes the final values.
            rate = _time / 0.5f;
            if (_time >= 0.5f)
                break;

            abilityInfo.spriteAbility.fillAmount = Mathf.Lerp(fillAmount, abilityInfo.spriteUpgrade.fillAmount, rate);
            // The interpolated value is rounded to a whole number for display while it animates.
            abilityInfo.labelAbilityNum.text = System.Convert.ToInt32(Mathf.Lerp(m_clubPrevValue, m_clubCurrValue, rate)).ToString();
            yield return null;
        }
    }

    private IEnumerator coUpdateBall()
    {
        // First animates the Attack and Defense gauges, then walks three skill slots and plays an
        // unlock animation for each skill whose level rises with this level-up.
        m_ballDramaticIndex = 0;
        while(m_ballDramaticIndex < 2)
        {
            yield return StartCoroutine("coUpdateBallGauge");
             m_ballAbilityInfo.spriteAbility.fillAmount = m_ballUpgradeFillAmount;
             m_ballAbilityInfo.labelAbilityNum.text = m_ballCurrValue.ToString();

             m_ballAbilityInfo.labelAbilityAddNum.gameObject.SetActive(m_ballPrevValue == m_ballCurrValue ? false : true);
             m_ballDramaticIndex += 1;
        }
  
        m_ballDramaticIndex = 0;
        while(m_ballDramaticIndex < 3 )
        {
            int SkillID = GetSkillID(m_ballDramaticIndex);
            if(SkillID != -1)
            {
                if (IsSkillUpgrade(SkillID))
                {
                    yield return StartCoroutine(coUpdateBallSkill());
                }
                // The slot is refreshed with the new level whether or not its skill level changed.
                m_ballInfoProperty.SetSkillInfo(SkillID, m_LevelUpinfo.EquipInfo.btLevel, m_ballDramaticIndex);
            }
            m_ballDramaticIndex += 1;
        }

        m_OkBtnObject.SetActive(true);
    }

    private IEnumerator coUpdateBallGauge()
    {
        UIBallInfoProperty.AbilityInfo abilityInfo = m_ballInfoProperty.m_abilityInfos[m_ballDramaticIndex];
        m_ballAbilityInfo = abilityInfo;

        ReferenceTable.CRefEquipStatLevelGroup statInfo = DataManager.Instance.GetGolfClubStatData(m_LevelUpinfo.EquipTableInfo.StatLevelGroupID, (byte)(m_LevelUpinfo.EquipInfo.btLevel - 1));
        
        // Ball stats always use a maximum of 100, so a Defense of 35 fills 0.35 of the bar.
        float maxValue = 100.0f;
        if (m_ballDramaticIndex == 0)
        {
            m_ballPrevValue = statInfo.Attack;
            m_ballCurrValue = m_LevelUpinfo.EquipStatInfo.Attack;
        }
        else if (m_ballDramaticIndex == 1)
        {
            m_ballPrevValue = statInfo.Defense;
            m_ballCurrValue = m_LevelUpinfo.EquipStatInfo.Defense;
        }
        

        float _time = 0.0f;
        m_ballAbilityInfo.spriteAbility.gameObject.SetActive(true);
        m_ballAbilityInfo.labelAbilityAddNum.text = "+ " + (m_ballCurrValue - m_ballPrevValue);
        m_ballUpgradeFillAmount = m_ballCurrValue / maxValue;
        abilityInfo.spriteUpgrade.fillAmount = m_ballUpgradeFillAmount;

        float fillAmount = abilityInfo.spriteAbility.fillAmount;
        float rate = 0.0f;
        m_isDramatic = true;
        m_isBreakDramatic = m_ballCurrValue != m_ballPrevValue ? !m_isDramatic : true;
        if(!m_isBreakDramatic)
            AudioManager.Instance.PlayAudioClip(m_GaugeAudio, AudioType.Effect);
        while (!m_isBreakDramatic)
        {
            _time += Time.deltaTime;
            rate = _time / 0.5f;
            if (_time >= 0.5f)
                break;

            abilityInfo.spriteAbility.fillAmount = Mathf.Lerp(fillAmount, abilityInfo.spriteUpgrade.fillAmount, rate);
            abilityInfo.labelAbilityNum.text = System.Convert.ToInt32(Mathf.Lerp(m_ballPrevValue, m_ballCurrValue, rate)).ToString();
            yield return null;
        }
    }

    private IEnumerator coUpdateBallSkill()
    {
        // Clears the break flag so that a tap in LateUpdate can cut the unlock animation short.
        m_isDramatic = true;
        m_isBreakDramatic = !m_isDramatic;
        // The animation comes from the current slot's selection object; without an Animation
        // component the coroutine ends at once.
        Animation unlockAni = m_ballInfoProperty.m_skillInfos[m_ballDramaticIndex].objSelect.GetComponent<Animation>();
        
        if (unlockAni != null)
        {
            // Stopping before playing restarts the clip from the beginning if it was already
            // running.
            unlockAni.Stop();
            unlockAni.Play();
        }
        
        while (unlockAni != null && unlockAni.isPlaying && !m_isBreakDramatic)
            yield return null;


        // Stopping here also halts the clip when a tap ended the wait early.
        if (unlockAni != null)
            unlockAni.Stop();
    }

    private IEnumerator coUpdateGlove()
    {
        // Gloves walk only the three skill slots and have no stat gauges.
        m_gloveDramaticIndex = 0;
        while (m_gloveDramaticIndex < 3)
        {
            int SkillID = GetSkillID(m_gloveDramaticIndex);
            if(SkillID != -1)
            {
                if (IsSkillUpgrade(SkillID))
                {
                    yield return StartCoroutine(coUpdateGloveSkill());
                }
                m_gloveInfoProperty.SetSkillInfo(SkillID, m_LevelUpinfo.EquipInfo.btLevel, m_gloveDramaticIndex);
            }
            m_gloveDramaticIndex++;
        }
        m_OkBtnObject.SetActive(true);
    }

    private IEnumerator coUpdateGloveSkill()
    {
        m_isDramatic = true;
        m_isBreakDramatic = !m_isDramatic;
        Animation unlockAni = m_gloveInfoProperty.m_skillInfos[m_gloveDramaticIndex].objSelect.GetComponent<Animation>();

        if (unlockAni != null)
        {
            unlockAni.Stop();
            unlockAni.Play();
        }

        while (unlockAni != null && unlockAni.isPlaying && !m_isBreakDramatic)
            yield return null;


        if (unlockAni != null)
            unlockAni.Stop();

    }

    /// <summary>
    /// Maps slot 0, 1 or 2 to the table's Skill01ID, Skill02ID or Skill03ID; any other index gives
    /// 0.
    /// </summary>
    private int GetSkillID(int skillIndex)
    {
        int SkillID = 0;

        if (skillIndex == 0)
        {
            SkillID = m_LevelUpinfo.EquipTableInfo.Skill01ID;
        }
        else if (skillIndex == 1)
        {
            SkillID = m_LevelUpinfo.EquipTableInfo.Skill02ID;
        }
        else if (skillIndex == 2)
        {
            SkillID = m_LevelUpinfo.EquipTableInfo.Skill03ID;
        }
        return SkillID;
    }

    private bool IsSkillUpgrade(int skillID)
    {
        // A skill counts as upgraded when its level at the new equipment level is higher than at
        // one level lower; balls and gloves use the same lookup.
        int currSkillLevel = DataManager.Instance.GetGolfBallSkillLevel(skillID, m_LevelUpinfo.EquipInfo.btLevel);
        int prevSkillLevel = DataManager.Instance.GetGolfBallSkillLevel(skillID, (byte)(m_LevelUpinfo.EquipInfo.btLevel - 1));

        return prevSkillLevel < currSkillLevel;
    }

}
