/*
 * Serializable groups of NGUI widget references that Unity inspectors fill in: one stat row, a
 * skill slot, and sets of these for ability and ball screens. None of these classes has any
 * behavior.
 */
using UnityEngine;

[System.Serializable]
public class UIAbilityInfo
{
	public GameObject AbilityObject = null;
	public UILabel Name = null;
	public UISprite CurrentGauge = null;
	public UISprite NextGauge = null;
	public UISprite MaxGauge = null;
	public UILabel CurrentAbility = null;
	public UILabel AddAbility = null;
}

[System.Serializable]
public class UIAbilityListInfo {
	public UIAbilityInfo LineUI = null;
	public UIAbilityInfo PowerUI = null;
	public UIAbilityInfo LuckUI = null;
	public UIAbilityInfo TopSpinUI = null;
	public UIAbilityInfo LeftSpinUI = null;
	public UIAbilityInfo SensitivityUI = null;
}

[System.Serializable]
public class UIBallAbilityListInfo {
	public UIAbilityInfo AttackUI = null;
	public UIAbilityInfo DefenseUI = null;
	public UISkillInfo SkillUI_01 = null;
	public UISkillInfo SkillUI_02 = null;
	public UISkillInfo SkillUI_03 = null;
}

[System.Serializable]
public class UISkillInfo {
	public GameObject m_Object = null;
	public UISprite m_Icon = null;
	public UILabel m_Name = null;
	public UILabel m_Value = null;
	public UILabel m_Value2 = null;
	public UILabel m_UnLockLv = null;
	public UILabel m_InfoText = null;
}
