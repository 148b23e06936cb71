/*
 * Static helpers for equipment screens; DisplayUpgradePrice and DisplayUpgradeNeedCardAmout have
 * empty bodies. DisplaySkillInfo turns a skill row and an equipment level into widget state. It
 * looks up the skill level reached at that equipment level, picks the matching value and
 * next-unlock text, then formats the value label by the skill's effect type.
 */
using UnityEngine;


public class UIEquipDisplayUtility
{
    public static void DisplayUpgradePrice()
    {
    }

    public static void DisplayUpgradeNeedCardAmout()
    {
    }

    /// <summary>
    /// icon, labelLevel, labelValue and labelCoverNum are used without null checks, while
    /// labelInfo, labelTooptip and lockIcon may be null. The icon is reset to full alpha and hidden
    /// lock first, so a reused widget does not keep an earlier locked look.
    /// </summary>
    public static void DisplaySkillInfo(ReferenceTable.CRefEquipSkill skillInfo, int equiplevel, UILabel labelLevel, UILabel labelValue, UILabel labelCoverNum, UILabel labelInfo, UILabel labelTooptip, UISprite icon, UISprite lockIcon)
    {
        icon.spriteName = skillInfo.AssetID;
        icon.alpha = 1f;

        if (lockIcon != null)
        {
            lockIcon.cachedGameObject.SetActive(false);
        }

        int skill_value = 0;
        int skill_level = DataManager.Instance.GetGolfBallSkillLevel(skillInfo.ID, equiplevel);

        // Level 0 means not yet unlocked: the skill is shown as level 1 with its first value, half
        // alpha and the lock icon. Levels above 3 match no branch, so skill_value stays 0 and
        // labelInfo keeps its text.
        if (skill_level == 0)
        {
            skill_level = 1;

            if (labelInfo != null)
            {
                labelInfo.text = "Unlock : Level " + skillInfo.SkillUnlockLevel1.ToString();
            }

            skill_value = skillInfo.SkillValue1;

            icon.alpha = 0.5f;

            if (lockIcon != null)
            {
                lockIcon.cachedGameObject.SetActive(true);
            }
        }
        else if (skill_level == 1)
        {
            if (labelInfo != null)
            {
                labelInfo.text = "Next : Level " + skillInfo.SkillUnlockLevel2.ToString();
            }

            skill_value = skillInfo.SkillValue1;
        }
        else if (skill_level == 2)
        {
            if (labelInfo != null)
            {
                labelInfo.text = "Next : Level " + skillInfo.SkillUnlockLevel3.ToString();
            }

            skill_value = skillInfo.SkillValue2;
        }
        else if (skill_level == 3)
        {
            if (labelInfo != null)
            {
                labelInfo.text = "Max Upgrade";
            }

            skill_value = skillInfo.SkillValue3;
        }

        // For example, a skill with Name X at level 2 shows "X 2". Description is used as a format
        // string, with the value as {0}.
        labelLevel.text = string.Format("{0} {1}", skillInfo.Name, skill_level);

        if (labelTooptip != null)
        {
            labelTooptip.text = string.Format(skillInfo.Description, skill_value);
        }

        // Effect types not listed here leave labelValue and labelCoverNum as they were.
        switch (skillInfo.SkillEffectType)
        {
            case 1: // 거리 (%)
                labelCoverNum.gameObject.SetActive(false);
                labelValue.text = string.Format("{0}%", skill_value);

                break;

            case 2: // 3클럽 숏게임 (난이도)
            case 3: // 2클럽 풀샷 (난이도)
                // These types show the number in the cover label and blank the value label.
                labelCoverNum.gameObject.SetActive(true);
                labelCoverNum.text = skill_value.ToString();
                labelValue.text = string.Empty;

                break;

            case 4: // 컨트롤 (%)
            case 5: // 스핀 성능 향상 (%)
            case 6: // winds에 대한 저항시간 (%)
                labelCoverNum.gameObject.SetActive(false);
                labelValue.text = string.Format("+{0}%", skill_value);

                break;

            case 7: // 퍼팅후 딜레이 시간 (밀리세컨)
                labelCoverNum.gameObject.SetActive(false);
                // The value is in milliseconds and uses integer division, so 1500 shows +1s and
                // 800 shows +0s. The tooltip is rewritten with the same whole seconds.
                labelValue.text = string.Format("+{0}s", skill_value / 1000);

                if (labelTooptip != null)
                {
                    labelTooptip.text = string.Format(skillInfo.Description, skill_value/1000);
                }

                break;

            case 8: // 10, 50, 100야드 방향 표시 (Onoff)
            case 9: // 농구공 샷 (Onoff)
                labelCoverNum.gameObject.SetActive(false);
                labelValue.text = string.Format("+{0}", skill_value);

                break;

            case 10: // 오디오 버프 (%)
                labelCoverNum.gameObject.SetActive(false);
                labelValue.text = string.Format("+{0}%", skill_value);

                break;
        }
    }
}
