using UnityEngine;

/// <summary>
/// Club and skill shown for one equipped item; ClubType defaults to Driver.
/// </summary>
public class EquipInfo
{
    public CommonDefine.ClubTypes ClubType = CommonDefine.ClubTypes.Driver;
    public string m_ClubImageName = string.Empty;
    public CommonDefine.SkillTypes SkillType;
    public string m_SkillImageName = string.Empty;
    public int UseSkillPoint;
    public int ID;
}

/// <summary>
/// 장비 클래스
/// </summary>
public class EquipItemInfo
{
    /// <summary>
    /// 서버에서 받은 장착된 장비의 정보
    /// </summary>
    public CEquipItemInfo EquipInfo;

    /// <summary>
    /// CSV에 저장된 장비의 정보
    /// </summary>
    public ReferenceTable.CRefEquip EquipTableInfo;

    /// <summary>
    /// CSV에 저장된 장비의 레벨별 스텟 정보
    /// </summary>
    public ReferenceTable.CRefEquipStatLevelGroup EquipStatInfo;

    /// <summary>
    /// CSV에 저장된 장비의 레벨업에 들어가는 경험치 정보
    /// </summary>
    public ReferenceTable.CRefEquipLevelUpGroup EquipExpInfo;
}
