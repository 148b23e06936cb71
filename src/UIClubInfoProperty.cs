/*
 * Draws a club's six stat bars (power, sensitivity, jump, top spin, down spin, guide line), each
 * with the current value, a max-level backdrop and, when an upgrade is ready, the next-level gain.
 * Both SetItemInfo overloads first set m_powerMax from DataManager for the club's type, then pass
 * max, current and next values for every row to SetAbilityInfo, which uses that field as the power
 * bar's scale. Sensitivity is shown inverted as 100 minus its value, and a next value of 0 hides
 * the upgrade preview.
 */
using UnityEngine;

public class UIClubInfoProperty : MonoBehaviour
{	
	/// <summary>
	/// Must hold six entries in the order of the ABILITY_ constants; only spriteMax may be null.
	/// </summary>
	public AbilityInfo[] m_abilityInfos;
	
	[System.Serializable]
	public class AbilityInfo
	{
		public UILabel labelAbilityNum;
		public UILabel labelAbilityName;
		public UILabel labelAbilityAddNum;
		public UISprite spriteAbility;
		public UISprite spriteUpgrade;
		public UISprite spriteMax;
	}
	
	const int ABILITY_POWER = 0;
	const int ABILITY_SENSITIVITY = 1;
	const int ABILITY_JUMP = 2;
	const int ABILITY_TOPSPIN = 3;
	const int ABILITY_DOWNSPIN = 4;
	const int ABILITY_GUIDELINE = 5;
	
	/// <summary>
	/// Scale for the power bar only; each SetItemInfo call replaces it before any row is drawn.
	/// </summary>
	int m_powerMax = 1000;

	public void SetItemInfo(EquipItemInfo _info )
	{
		bool isMaxLevel = EquipManager.IsMaxLevel( _info );
		// An upgrade preview needs the club below max level and holding at least the needed card
		// count.
		bool isActive = isMaxLevel ? false : ( _info.EquipInfo.i32CardAmount >= _info.EquipExpInfo.NeedCardAmount );

		ReferenceTable.CRefEquipStatLevelGroup maxStat = DataManager.Instance.GetGolfClubStatData( _info.EquipTableInfo.StatLevelGroupID , (byte)_info.EquipTableInfo.MaxLevel );
		m_powerMax = DataManager.Instance.GeMaxDisplayValue( (CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType );

		if( isActive )
		{
			byte value = _info.EquipInfo.btLevel;
			value ++;

			// If the next level has no row, the rows are drawn as if no upgrade were ready.
			ReferenceTable.CRefEquipStatLevelGroup upgradeStat = DataManager.Instance.GetGolfClubStatData( _info.EquipTableInfo.StatLevelGroupID , value );
			if( upgradeStat != null )
			{
				SetAbilityInfo( ABILITY_POWER , maxStat.Power , _info.EquipStatInfo.Power , upgradeStat.Power );
				// Inverted values: a current Sensitivity of 30 and a next of 25 become 70 and 75,
				// so the bar grows and the preview shows +5.
				SetAbilityInfo( ABILITY_SENSITIVITY , 100 - maxStat.Sensitivity , 100 - _info.EquipStatInfo.Sensitivity , 100 - upgradeStat.Sensitivity );
				SetAbilityInfo( ABILITY_JUMP , maxStat.Jump , _info.EquipStatInfo.Jump , upgradeStat.Jump );
				SetAbilityInfo( ABILITY_TOPSPIN , maxStat.TopSpin , _info.EquipStatInfo.TopSpin , upgradeStat.TopSpin );
				SetAbilityInfo( ABILITY_DOWNSPIN , maxStat.DownSpin , _info.EquipStatInfo.DownSpin , upgradeStat.DownSpin );
				SetAbilityInfo( ABILITY_GUIDELINE , maxStat.GuideLineValue , _info.EquipStatInfo.GuideLineValue , upgradeStat.GuideLineValue );				
			}
			else
			{
				SetAbilityInfo( ABILITY_POWER , maxStat.Power , _info.EquipStatInfo.Power , 0 );
				SetAbilityInfo( ABILITY_SENSITIVITY , 100 - maxStat.Sensitivity , 100 - _info.EquipStatInfo.Sensitivity , 0 );
				SetAbilityInfo( ABILITY_JUMP , maxStat.Jump , _info.EquipStatInfo.Jump , 0 );
				SetAbilityInfo( ABILITY_TOPSPIN , maxStat.TopSpin , _info.EquipStatInfo.TopSpin , 0 );
				SetAbilityInfo( ABILITY_DOWNSPIN , maxStat.DownSpin , _info.EquipStatInfo.DownSpin , 0 );
				SetAbilityInfo( ABILITY_GUIDELINE , maxStat.GuideLineValue , _info.EquipStatInfo.GuideLineValue , 0 );
			}
		}
		else
		{
			SetAbilityInfo( ABILITY_POWER , maxStat.Power , _info.EquipStatInfo.Power , 0 );
			SetAbilityInfo( ABILITY_SENSITIVITY , 100 - maxStat.Sensitivity , 100 - _info.EquipStatInfo.Sensitivity , 0 );
			SetAbilityInfo( ABILITY_JUMP , maxStat.Jump , _info.EquipStatInfo.Jump , 0 );
			SetAbilityInfo( ABILITY_TOPSPIN , maxStat.TopSpin , _info.EquipStatInfo.TopSpin , 0 );
			SetAbilityInfo( ABILITY_DOWNSPIN , maxStat.DownSpin , _info.EquipStatInfo.DownSpin , 0 );
			SetAbilityInfo( ABILITY_GUIDELINE , maxStat.GuideLineValue , _info.EquipStatInfo.GuideLineValue , 0 );
		}
	}

	public void SetItemInfo( ReferenceTable.CRefEquip _info , byte level = 1 )
	{
		// Previews a table club at the given level (1 by default); with no stat row for that level
		// every bar, backdrop and gain is drawn as zero.
		ReferenceTable.CRefEquipStatLevelGroup curStat = DataManager.Instance.GetGolfClubStatData( _info.StatLevelGroupID , level );
		m_powerMax = DataManager.Instance.GeMaxDisplayValue( (CommonDefine.ClubTypes)_info.EquipType );

		if( curStat != null )
		{
			// The max-level row is read directly, so it must exist whenever the current-level row
			// does.
			ReferenceTable.CRefEquipStatLevelGroup maxStat = DataManager.Instance.GetGolfClubStatData( _info.StatLevelGroupID , (byte)_info.MaxLevel );
			SetAbilityInfo( ABILITY_POWER , maxStat.Power , curStat.Power , 0 );
			SetAbilityInfo( ABILITY_SENSITIVITY , 100 - maxStat.Sensitivity , 100 - curStat.Sensitivity , 0 );
			SetAbilityInfo( ABILITY_JUMP , maxStat.Jump , curStat.Jump , 0 );
			SetAbilityInfo( ABILITY_TOPSPIN , maxStat.TopSpin , curStat.TopSpin , 0 );
			SetAbilityInfo( ABILITY_DOWNSPIN , maxStat.DownSpin , curStat.DownSpin , 0 );
			SetAbilityInfo( ABILITY_GUIDELINE , maxStat.GuideLineValue , curStat.GuideLineValue , 0 );
		}
		else
		{
			SetAbilityInfo( ABILITY_POWER , 0 , 0 , 0);
			SetAbilityInfo( ABILITY_SENSITIVITY , 0 , 0 , 0);
			SetAbilityInfo( ABILITY_JUMP , 0 , 0 , 0);
			SetAbilityInfo( ABILITY_TOPSPIN , 0 , 0 , 0);
			SetAbilityInfo( ABILITY_DOWNSPIN , 0 , 0 , 0);
			SetAbilityInfo( ABILITY_GUIDELINE , 0 , 0 , 0);
		}
	}

	void SetAbilityInfo( int index , int maxValue , int curValue , int nextValue )
	{
		// Every stat except power is on a 0-100 scale; power uses m_powerMax, so 500 against a max
		// display of 1000 fills half the bar.
		float standard = 100;

		//기본 드라이버엔 파워를 1000만큼 보여줘야함.
		if( index == ABILITY_POWER  )
			standard = m_powerMax;
		
		m_abilityInfos[ index ].labelAbilityNum.text = curValue.ToString();
		m_abilityInfos[ index ].spriteAbility.fillAmount = curValue / standard;
		
		// A next value of 0 hides the preview for any positive current value; an equal or lower
		// next value also hides it.
		bool isUpgrade = curValue < nextValue;
		m_abilityInfos[ index ].spriteUpgrade.gameObject.SetActive( isUpgrade );
		m_abilityInfos[ index ].labelAbilityAddNum.gameObject.SetActive( isUpgrade );
		
		if( m_abilityInfos[ index ].spriteMax != null )
			m_abilityInfos[ index ].spriteMax.fillAmount = maxValue / standard;
		
		if( isUpgrade )
		{
			m_abilityInfos[ index ].labelAbilityAddNum.text = "+" + (nextValue - curValue).ToString();
			m_abilityInfos[ index ].spriteUpgrade.fillAmount = nextValue / standard;
		}
		else
		{
			// The gain text is cleared so a hidden label keeps no old value.
			m_abilityInfos[ index ].labelAbilityAddNum.text = string.Empty;
		}
	}
}
