/*
 * Fills a ball's detail panel: two stat bars (attack and defense) and a row of skill slots, all
 * bound to NGUI widgets set in the inspector. Each public SetItemInfo overload fills the stat bars
 * first and then the skill slots. Stats are read from DataManager's golf club stat table by level
 * group and level. For an owned item (EquipItemInfo) the bars show current stats, the
 * maximum-level stats as a backdrop and, when enough cards are held, the next-level gain. For a
 * table entry (CRefEquip) they show a given level against the maximum with no upgrade preview, and
 * in both cases skill slots are packed from the front with unused slots switched to their empty
 * look.
 */
using UnityEngine;

public class UIBallInfoProperty : MonoBehaviour
{
	/// <summary>
	/// Indexed by ABILITY_ATTACK and ABILITY_DEFENSE, so it needs at least two entries;
	/// labelAbilityNum, spriteAbility, spriteUpgrade and labelAbilityAddNum are used without null
	/// checks, and only spriteMax is optional.
	/// </summary>
	public AbilityInfo[] m_abilityInfos;
	/// <summary>
	/// Slots are filled in order from index 0; objSlot may be null, the other fields used by the
	/// fill methods are not checked. Only positions 0 to 2 map to the table's three skill IDs,
	/// later positions look up skill ID 0.
	/// </summary>
	public SkillInfo[] m_skillInfos;	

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

	[System.Serializable]
	public class SkillInfo
	{
		public GameObject objSelect;
		public GameObject objSlot;
		public UILabel labelTime;
		public UILabel labelLevel;
		public UILabel labelCoverNum;
		public UILabel labelName;
		public UILabel labelDescription;
		public UISprite spriteIcon;
		public UISprite spriteLock;
	}	

	/// <summary>
	/// Fixed positions of the two stat rows inside m_abilityInfos.
	/// </summary>
	const int ABILITY_ATTACK = 0;
	const int ABILITY_DEFENSE = 1;

	/// <summary>
	/// Stats come from the item's own stat record and the upgrade preview from its card count;
	/// skill slots follow the item's skill dictionary.
	/// </summary>
	public void SetItemInfo( EquipItemInfo _info )
	{
		SetAbilityInfo( _info );
		SetSkillInfo( _info );
	}

	/// <summary>
	/// Previews a table entry at the given level (1 by default): current stats come from the stat
	/// table at that level, the backdrop bar from the same group at MaxLevel. Both lookups must
	/// return a row, since their fields are read directly.
	/// </summary>
	public void SetItemInfo(ReferenceTable.CRefEquip _info, byte level = 1)
	{
		ReferenceTable.CRefEquipStatLevelGroup curStat = DataManager.Instance.GetGolfClubStatData(_info.StatLevelGroupID, level);
		ReferenceTable.CRefEquipStatLevelGroup maxStat = DataManager.Instance.GetGolfClubStatData(_info.StatLevelGroupID, (byte)_info.MaxLevel);

		SetAbilityInfo(ABILITY_ATTACK, maxStat.Attack, curStat.Attack);
		SetAbilityInfo(ABILITY_DEFENSE, maxStat.Defense, curStat.Defense);

		SetSkillInfo(_info);
	}
	
	/// <summary>
	/// Stats are drawn on a 0-100 scale, so a value of 45 fills the bar to 0.45. The upgrade sprite
	/// and gain label are always hidden by this overload.
	/// </summary>
	void SetAbilityInfo( int _index,int _maxValue, int _value )
	{
		m_abilityInfos[ _index ].labelAbilityNum.text = _value.ToString();
		m_abilityInfos[ _index ].spriteAbility.fillAmount = _value / 100f;

		if( m_abilityInfos[ _index ].spriteMax != null )
			m_abilityInfos[ _index ].spriteMax.fillAmount = _maxValue / 100f;

		bool isActive = false;
		m_abilityInfos[ _index ].spriteUpgrade.gameObject.SetActive( isActive );
		m_abilityInfos[ _index ].labelAbilityAddNum.gameObject.SetActive( isActive );
	}

	void SetAbilityInfo( EquipItemInfo _info )
	{
		// Current stats fill the bars directly on the 0-100 scale; the max-level row is fetched
		// only for the optional backdrop sprites.
		m_abilityInfos[ ABILITY_ATTACK ].labelAbilityNum.text = _info.EquipStatInfo.Attack.ToString();
		m_abilityInfos[ ABILITY_ATTACK ].spriteAbility.fillAmount = _info.EquipStatInfo.Attack / 100f;
		m_abilityInfos[ ABILITY_DEFENSE ].labelAbilityNum.text = _info.EquipStatInfo.Defense.ToString();
		m_abilityInfos[ ABILITY_DEFENSE ].spriteAbility.fillAmount = _info.EquipStatInfo.Defense / 100f;

		ReferenceTable.CRefEquipStatLevelGroup maxStat = DataManager.Instance.GetGolfClubStatData( _info.EquipTableInfo.StatLevelGroupID , (byte)_info.EquipTableInfo.MaxLevel );
		if( m_abilityInfos[ ABILITY_ATTACK ].spriteMax != null )
			m_abilityInfos[ ABILITY_ATTACK ].spriteMax.fillAmount = maxStat.Attack / 100f;
		if( m_abilityInfos[ ABILITY_DEFENSE ].spriteMax != null )
			m_abilityInfos[ ABILITY_DEFENSE ].spriteMax.fillAmount = maxStat.Defense / 100f;

		// At max level the upgrade preview is hidden outright and the card count is not consulted.
		bool isMaxLevel = EquipManager.IsMaxLevel( _info );

		if( isMaxLevel )
		{
			m_abilityInfos[ ABILITY_ATTACK ].spriteUpgrade.gameObject.SetActive( false );
			m_abilityInfos[ ABILITY_ATTACK ].labelAbilityAddNum.gameObject.SetActive( false );
			m_abilityInfos[ ABILITY_DEFENSE ].spriteUpgrade.gameObject.SetActive( false );
			m_abilityInfos[ ABILITY_DEFENSE ].labelAbilityAddNum.gameObject.SetActive( false );			
		}
		else
		{
			// The preview shows once the held card count reaches the amount the current level
			// needs, e.g. 12 cards against a need of 10.
			bool isActive = _info.EquipInfo.i32CardAmount >= _info.EquipExpInfo.NeedCardAmount;
			m_abilityInfos[ ABILITY_ATTACK ].spriteUpgrade.gameObject.SetActive( isActive );
			m_abilityInfos[ ABILITY_ATTACK ].labelAbilityAddNum.gameObject.SetActive( isActive );
			m_abilityInfos[ ABILITY_DEFENSE ].spriteUpgrade.gameObject.SetActive( isActive );
			m_abilityInfos[ ABILITY_DEFENSE ].labelAbilityAddNum.gameObject.SetActive( isActive );	

			if( isActive )
			{
				// Looks up the next level's row; if the table has none, the preview objects were
				// already switched on above and keep their previous text and fill.
				byte value = _info.EquipInfo.btLevel;
				value ++;

				ReferenceTable.CRefEquipStatLevelGroup upgradeStat = DataManager.Instance.GetGolfClubStatData( _info.EquipTableInfo.StatLevelGroupID , value );
				if( upgradeStat != null )
				{
					// The label shows the gain, next minus current (e.g. 50 - 42 gives +8), while
					// the upgrade sprite is filled to the full next-level value on the same 0-100
					// scale.
					m_abilityInfos[ ABILITY_ATTACK ].labelAbilityAddNum.text = "+" + ( upgradeStat.Attack - _info.EquipStatInfo.Attack ).ToString();
					m_abilityInfos[ ABILITY_ATTACK ].spriteUpgrade.fillAmount = upgradeStat.Attack / 100f;
					m_abilityInfos[ ABILITY_DEFENSE ].labelAbilityAddNum.text = "+" + ( upgradeStat.Defense - _info.EquipStatInfo.Defense ).ToString();
					m_abilityInfos[ ABILITY_DEFENSE ].spriteUpgrade.fillAmount = upgradeStat.Defense / 100f;
				}
			}
		}
	}

	/// <summary>
	/// First fills one slot per entry in the item's skill dictionary at the item's level, taking
	/// the skill ID from the table by slot position rather than from the dictionary. Table skill
	/// IDs from the position after the last owned skill are then shown at level 1, and any slot
	/// still unfilled gets its empty look.
	/// </summary>
	void SetSkillInfo( EquipItemInfo _info )
	{
		int index = 0;

		// The dictionary's entries decide only how many slots are filled; there must be no more
		// entries than m_skillInfos has slots.
		foreach( var skill in _info.EquipInfo.DicSkills )
		{
			m_skillInfos[ index ].objSelect.SetActive( true );

			if( m_skillInfos[ index ].objSlot != null )
				m_skillInfos[ index ].objSlot.SetActive( false );			
			
			// The ID is chosen by position: slots 0, 1, 2 map to Skill01ID, Skill02ID, Skill03ID,
			// and any later slot gets 0.
			int id = 0;
			if( index == 0 )
				id = _info.EquipTableInfo.Skill01ID;
			else if( index == 1 )
				id = _info.EquipTableInfo.Skill02ID;
			else if( index == 2 )
				id = _info.EquipTableInfo.Skill03ID;			

			// The lookup result is passed on unchecked, and the skill is drawn at the item's
			// current level.
			ReferenceTable.CRefEquipSkill skillData = DataManager.Instance.GetGolfBallSkillData( id );
			UIEquipDisplayUtility.DisplaySkillInfo( 
			                                       skillData , 
			                                       _info.EquipInfo.btLevel ,
			                                       m_skillInfos[ index ].labelLevel , 
			                                       m_skillInfos[ index ].labelTime , 
			                                       m_skillInfos[ index ].labelCoverNum , 
			                                       m_skillInfos[ index ].labelName , 
			                                       m_skillInfos[ index ].labelDescription , 
			                                       m_skillInfos[ index ].spriteIcon , 
			                                       m_skillInfos[ index ].spriteLock );
			index ++;
		}

		// The loop counter temp picks the skill ID, but the slot uses index, which changes only when a
		// skill is found.
		for( int temp = index ; temp < m_skillInfos.Length ; temp ++ )
		{
			int id = 0;
			if( temp == 0 )
				id = _info.EquipTableInfo.Skill01ID;
			else if( temp == 1 )
				id = _info.EquipTableInfo.Skill02ID;
			else if( temp == 2 )
				id = _info.EquipTableInfo.Skill03ID;			
			
			// Only IDs with a table row take a slot, so a missing skill leaves no gap: with one
			// owned skill, Skill02ID missing and Skill03ID present, Skill03ID goes into slot 1.
			ReferenceTable.CRefEquipSkill skillData = DataManager.Instance.GetGolfBallSkillData( id );
			if( skillData != null )
			{
				m_skillInfos[ index ].objSelect.SetActive( true );

				if( m_skillInfos[ index ].objSlot != null )
					m_skillInfos[ index ].objSlot.SetActive( false );

				UIEquipDisplayUtility.DisplaySkillInfo( 
				                                       skillData , 
				                                       1 ,
				                                       m_skillInfos[ index ].labelLevel , 
				                                       m_skillInfos[ index ].labelTime , 
				                                       m_skillInfos[ index ].labelCoverNum , 
				                                       m_skillInfos[ index ].labelName , 
				                                       m_skillInfos[ index ].labelDescription , 
				                                       m_skillInfos[ index ].spriteIcon , 
				                                       m_skillInfos[ index ].spriteLock );
				index ++;
			}
		}

		// Slots past the last filled one show objSlot (when present) instead of objSelect.
		for( int temp = index ; temp < m_skillInfos.Length ; temp ++ )
		{
			m_skillInfos[ temp ].objSelect.SetActive( false );
			if( m_skillInfos[ temp ].objSlot != null )
				m_skillInfos[ temp ].objSlot.SetActive( true );
		}
	}
	
	/// <summary>
	/// Same packing as the owned-item version without the owned pass: each table skill with a row
	/// is shown at level 1 in the next free slot.
	/// </summary>
	void SetSkillInfo( ReferenceTable.CRefEquip _info )
	{
		int index = 0;

		for( int temp = 0 ; temp < m_skillInfos.Length ; temp ++ )
		{			
			int id = 0;			
			if( temp == 0 )
				id = _info.Skill01ID;
			else if( temp == 1 )
				id = _info.Skill02ID;
			else if( temp == 2 )
				id = _info.Skill03ID;			
			
			ReferenceTable.CRefEquipSkill skillData = DataManager.Instance.GetGolfBallSkillData( id );
			if( skillData != null )
			{
				m_skillInfos[ index ].objSelect.SetActive( true );
				
				if( m_skillInfos[ index ].objSlot != null )
					m_skillInfos[ index ].objSlot.SetActive( false );
				
				UIEquipDisplayUtility.DisplaySkillInfo( 
				                                       skillData , 
				                                       1 ,
				                                       m_skillInfos[ index ].labelLevel , 
				                                       m_skillInfos[ index ].labelTime , 
				                                       m_skillInfos[ index ].labelCoverNum , 
				                                       m_skillInfos[ index ].labelName , 
				                                       m_skillInfos[ index ].labelDescription , 
				                                       m_skillInfos[ index ].spriteIcon , 
				                                       m_skillInfos[ index ].spriteLock );
				index ++;
			}
		}
		
		for( int temp = index ; temp < m_skillInfos.Length ; temp ++ )
		{
			m_skillInfos[ temp ].objSelect.SetActive( false );
			if( m_skillInfos[ temp ].objSlot != null )
				m_skillInfos[ temp ].objSlot.SetActive( true );
		}
	}

	/// <summary>
	/// Fills one chosen slot with one skill at the given level for callers that place skills
	/// themselves; if the skill has no table row the slot is left untouched. skillInfoIndex must be
	/// within m_skillInfos.
	/// </summary>
	public void SetSkillInfo(int skillID, int equipLevel, int skillInfoIndex)
	{
		ReferenceTable.CRefEquipSkill skillData = DataManager.Instance.GetGolfBallSkillData(skillID);

		if (skillData != null)
		{
			m_skillInfos[skillInfoIndex].objSelect.SetActive(true);

			if (m_skillInfos[skillInfoIndex].objSlot != null)
				m_skillInfos[skillInfoIndex].objSlot.SetActive(false);  

			UIEquipDisplayUtility.DisplaySkillInfo(skillData,
			                                       equipLevel,
			                                       m_skillInfos[skillInfoIndex].labelLevel,
			                                       m_skillInfos[skillInfoIndex].labelTime,
			                                       m_skillInfos[skillInfoIndex].labelCoverNum,
			                                       m_skillInfos[skillInfoIndex].labelName,
			                                       m_skillInfos[skillInfoIndex].labelDescription,
			                                       m_skillInfos[skillInfoIndex].spriteIcon,
			                                       m_skillInfos[skillInfoIndex].spriteLock);
		}
	}
}
