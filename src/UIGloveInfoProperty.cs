/*
 * Fills up to three glove skill slots from an equipment row. Both SetItemInfo overloads end in the
 * table-row path, using the owned level or the default level 1. That path reads Skill01ID to
 * Skill03ID by slot position and packs the skills found into the first slots through
 * UIEquipDisplayUtility.DisplaySkillInfo. The remaining slots are shown as empty. The public
 * three-argument SetSkillInfo instead writes one chosen slot directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGloveInfoProperty : MonoBehaviour
{
	[System.Serializable]
	public class SkillInfo
	{
		public GameObject	objSelect;
		public GameObject	objSlot;
		public UILabel		labelTime;
        public UILabel       labelLevel;
        public UILabel       labelCoverNum;
		public UILabel		labelName;
		public UILabel		labelDescription;
		public UISprite		spriteIcon;
		public UISprite		spriteLock;
	}

	public SkillInfo[] m_skillInfos;

	public void SetItemInfo(EquipItemInfo _info)
	{
		SetItemInfo(_info.EquipTableInfo, _info.EquipInfo.btLevel);
	}

	public void SetItemInfo(ReferenceTable.CRefEquip _info, byte equipLevel = 1)
	{
		SetSkillInfo(_info, equipLevel);
	}

	private void SetSkillInfo(EquipItemInfo _info)
	{
		int iIndex = 0;

		foreach(KeyValuePair<EEquipSkillEffectType, int> item in _info.EquipInfo.DicSkills)
		{
			m_skillInfos[iIndex].objSelect.SetActive(true);

			if (m_skillInfos[iIndex].objSlot != null)
			{
				m_skillInfos[iIndex].objSlot.SetActive(false);
			}

            int skillId = 0;
            if (iIndex == 0) skillId = _info.EquipTableInfo.Skill01ID;
			else if (iIndex == 1) skillId = _info.EquipTableInfo.Skill02ID;
			else if (iIndex == 2) skillId = _info.EquipTableInfo.Skill03ID;

            ReferenceTable.CRefEquipSkill skill_info = DataManager.Instance.GetGolfBallSkillData(skillId);														
			
			UIEquipDisplayUtility.DisplaySkillInfo(skill_info, _info.EquipInfo.btLevel, m_skillInfos[iIndex].labelLevel, m_skillInfos[iIndex].labelTime, m_skillInfos[iIndex].labelCoverNum, m_skillInfos[iIndex].labelName, m_skillInfos[iIndex].labelDescription, m_skillInfos[iIndex].spriteIcon, m_skillInfos[iIndex].spriteLock);
			iIndex++;
		}

		for (int i = iIndex; i < m_skillInfos.Length; i++)
		{
			m_skillInfos[i].objSelect.SetActive(false);

			if (m_skillInfos[i].objSlot != null)
			{
				m_skillInfos[i].objSlot.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Slots past the third look up skill ID 0. Example: if Skill01 is found, Skill02 is missing
	/// and Skill03 is found, slots 0 and 1 are filled and slot 2 is left empty.
	/// </summary>
	private void SetSkillInfo(ReferenceTable.CRefEquip _info, byte equipLevel = 1)
	{
		int iIndex = 0;

		for (int i = 0; i < m_skillInfos.Length; i++)
		{
			int skillId = 0;
			if (i == 0) skillId = _info.Skill01ID;
			else if (i == 1) skillId = _info.Skill02ID;
			else if (i == 2) skillId = _info.Skill03ID;

            ReferenceTable.CRefEquipSkill skill_info = DataManager.Instance.GetGolfBallSkillData(skillId);
			
			if (skill_info != null)
			{
				m_skillInfos[iIndex].objSelect.SetActive(true);

				if (m_skillInfos[iIndex].objSlot != null)
				{
					m_skillInfos[iIndex].objSlot.SetActive(false);
				}

                // Arguments are passed out of name order: labelTime gets the value text, labelName
                // the unlock or next-level text, and labelDescription the tooltip.
                UIEquipDisplayUtility.DisplaySkillInfo(skill_info, equipLevel, m_skillInfos[iIndex].labelLevel, m_skillInfos[iIndex].labelTime, m_skillInfos[iIndex].labelCoverNum, m_skillInfos[iIndex].labelName, m_skillInfos[iIndex].labelDescription, m_skillInfos[iIndex].spriteIcon, m_skillInfos[iIndex].spriteLock);										
				
				iIndex++;
			}
		}

		for (int i = iIndex; i < m_skillInfos.Length; i++)
		{
			m_skillInfos[i].objSelect.SetActive(false);

			if (m_skillInfos[i].objSlot != null)
			{
				m_skillInfos[i].objSlot.SetActive(true);
			}
		}
	}

	/// <summary>
	/// skillInfoIndex must be within m_skillInfos. A missing skill leaves the slot untouched rather
	/// than showing it empty, and no other slot is changed.
	/// </summary>
	public void SetSkillInfo(int skillID, int equipLevel, int skillInfoIndex)
	{
		ReferenceTable.CRefEquipSkill skill_info = DataManager.Instance.GetGolfBallSkillData(skillID);
		
		if (skill_info != null)
		{
			m_skillInfos[skillInfoIndex].objSelect.SetActive(true);

			if (m_skillInfos[skillInfoIndex].objSlot != null)
			{
				m_skillInfos[skillInfoIndex].objSlot.SetActive(false);
			}
			UIEquipDisplayUtility.DisplaySkillInfo(skill_info, equipLevel, m_skillInfos[skillInfoIndex].labelLevel, m_skillInfos[skillInfoIndex].labelTime, m_skillInfos[skillInfoIndex].labelCoverNum, m_skillInfos[skillInfoIndex].labelName, m_skillInfos[skillInfoIndex].labelDescription, m_skillInfos[skillInfoIndex].spriteIcon, m_skillInfos[skillInfoIndex].spriteLock);				
		}
	}
}
