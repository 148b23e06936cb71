/*
 * Draws one equipment card from a table row. SetIteminfo looks the row up as an owned item: in the
 * opponent's set when this is a multiplayer game as the opponent, and in the player's own set
 * otherwise. It then shows either the level, card progress and upgrade effect, or a locked state
 * with its drop stage. The skill badge is decided by the stat row at the owned level, or at level
 * 1 when locked. The stored row is what a later click passes to actionClick.
 */
using UnityEngine;

public class UIEquipInfoProperty : MonoBehaviourObject
{
	public UITexture		textureItem;

	public UILabel			labelCard;
	public UILabel			labelLevel;
	public UILabel			labelMaxLevel;
	public UILabel			labelDroplocation;
	public UILabel			labelName;
	public UILabel			labelEquipType;

	public UISprite			spriteSkillBadge;
	public UISprite			spriteGauge;
	public UISprite			spriteLevelBack;
	public UISprite			spriteEquipType;
	public UISprite			spriteEquipGrade;

	public GameObject		objUpgradeEffect;
	public GameObject		objInfoLevel;
	public GameObject		objInfoLock;
	public GameObject		objEquipped;
	public GameObject		objNew;

    public bool m_isForceShowName = false;

	public System.Action<ReferenceTable.CRefEquip> actionClick;

	private ReferenceTable.CRefEquip m_info;

    /// <summary>
    /// Returns -1 until SetIteminfo has stored a row.
    /// </summary>
    public int EquipTableId
    {
        get { return (null != m_info) ? m_info.ID : -1; }
    }

	private void Awake()
	{
		// Click handling is wired only when this object has a BoxCollider.
		if (GetComponent<BoxCollider>() != null)
		{
			UIEventListener.Get(_gameObject).onClick = OnClickFunction;
		}
	}

	public void SetIteminfo(ReferenceTable.CRefEquip _info)
	{
		// A null row changes nothing, so the card keeps its previous content and m_info.
		if (_info == null) return;

		m_info = _info;

		if (textureItem != null)
		{
            EquipManager.Instance.GetEquipIconTexture(_info.AssetID, _info.EquipType, ref textureItem);
		}

		if (spriteEquipGrade != null)
		{
			spriteEquipGrade.spriteName = string.Format("Grade_{0}", CommonDefine.GradeToString(_info.Grade));
		}
		if (spriteEquipType != null)
		{
			spriteEquipType.spriteName = string.Format("Buttom_{0}", (CommonDefine.ClubTypes)_info.EquipType);
		}
		if (labelEquipType != null)
		{
			labelEquipType.text = ((CommonDefine.ClubTypes)_info.EquipType).ToString();
		}

		if(objNew != null)
		{
			objNew.SetActive(PrefabManager.Instance.IsNewItem(_info.ID));
		}

		EquipItemInfo item_info = null;
		if(GolfPlayerManager.Instance.IsMultiGameAndOpponent())
        {
            item_info = EquipManager.Instance.GetOpponentEquipItem(_info.ID);
		}
		else
        {
            item_info = EquipManager.Instance.GetMyEquipItem((CommonDefine.ClubTypes)_info.EquipType, _info.ID);
		}

		if (item_info != null)
		{
			if (objEquipped != null)
			{
				objEquipped.SetActive(item_info.EquipInfo.bIsAttached);
			}

			if (labelLevel != null)
			{
				labelLevel.text = item_info.EquipInfo.btLevel.ToString();
			}

			if (labelName != null)
			{
				labelName.text = _info.Name;
			}

            bool istMaxLevel = EquipManager.IsMaxLevel(item_info);
			// At max level, the gauge is filled but hidden and the card count is blanked.
			// labelMaxLevel shows Starter plus the category for IDs in the NRU_Equipped list, and
			// MaxLevel for every other ID.
			if (istMaxLevel == true)
			{
				if (labelCard != null)
				{
					labelCard.text = string.Empty;
				}
				if (spriteGauge != null)
				{
					spriteGauge.fillAmount = 1;
					spriteGauge.spriteName = string.Format("LevelGauge_{0}", CommonDefine.GradeToString(_info.Grade));
					spriteGauge.cachedGameObject.SetActive(!istMaxLevel);
				}

				if (labelMaxLevel != null)
				{
					labelMaxLevel.gameObject.SetActive(istMaxLevel);

					if (IsNRU_EquipItem(_info.ID))
					{
						labelMaxLevel.text = string.Format("Starter {0}", CommonDefine.TypeToCategoryString((CommonDefine.ClubTypes)_info.EquipType));
					}
					else
					{
						labelMaxLevel.text = "MaxLevel";
					}
				}
			}
			else
			{
				if (labelMaxLevel != null)
				{
					labelMaxLevel.gameObject.SetActive(istMaxLevel);
				}

				if (labelCard != null)
				{
					labelCard.text = string.Format("{0}/{1}", item_info.EquipInfo.i32CardAmount, item_info.EquipExpInfo.NeedCardAmount);
				}
				if (spriteGauge != null)
				{
					// Example: 3 cards out of 10 needed shows 3/10 and a fill of 0.3.
					spriteGauge.fillAmount = (float)item_info.EquipInfo.i32CardAmount / (float)item_info.EquipExpInfo.NeedCardAmount;
					spriteGauge.spriteName = string.Format("LevelGauge_{0}", CommonDefine.GradeToString(_info.Grade));
					spriteGauge.cachedGameObject.SetActive(true);
				}

			}
			if (spriteLevelBack != null)
			{
				spriteLevelBack.spriteName = string.Format("LevelBack_{0}", CommonDefine.GradeToString(_info.Grade));
			}

			if (objUpgradeEffect != null)
			{
				// The glow appears only below max level with enough cards. Its first child's
				// sprite name is then set from the grade.
				if (istMaxLevel == false && item_info.EquipInfo.i32CardAmount >= item_info.EquipExpInfo.NeedCardAmount)
				{
					objUpgradeEffect.SetActive(true);
					Transform effect_transform = objUpgradeEffect.transform.GetChild(0);

					if (effect_transform != null)
					{
						UISprite effect_sprite = effect_transform.GetComponent<UISprite>();
						if (effect_sprite != null)
						{
							effect_sprite.spriteName = string.Format("AddEffectUpgrade_{0}", CommonDefine.GradeToString(_info.Grade));
						}
					}
				}
				else
				{
					objUpgradeEffect.SetActive(false);
				}
			}

			EquipItem();
            SetSkillBadge(item_info.EquipTableInfo.StatLevelGroupID, item_info.EquipInfo.btLevel);
		}
		else
		{
			if (labelName != null)
			{
				labelName.text = string.Empty;
			}

			// Without an owned item, the name is cleared and the badge is judged at level 1.
			// m_isForceShowName below can still restore the name.
			LockItem(_info.DropLocation);
            SetSkillBadge(_info.StatLevelGroupID, 1);
		}

        if (m_isForceShowName == true && labelName != null)
        {
            labelName.text = _info.Name;
        }
	}

    /// <summary>
    /// The badge shows only when a stat row exists for the group and level and its Jump is above 0;
    /// otherwise it is hidden.
    /// </summary>
    private void SetSkillBadge(int groupID, byte level)
    {
        if (spriteSkillBadge != null)
        {
            var hasSkill = false;
            var gameData = DataManager.Instance.GetGolfClubStatData(groupID, level);

            if (null != gameData && 0 < gameData.Jump)
            {
                hasSkill = true;
            }

            spriteSkillBadge.cachedGameObject.SetActive(hasSkill);
        }
    }

	/// <summary>
	/// Hides the level info and the equipped mark, and shows the lock. The drop stage text is
	/// written only when objInfoLock is assigned; for example, "3" becomes STAGE 3.
	/// </summary>
	public void LockItem(string dropLocation)
	{
		if (objInfoLevel != null)
		{
			objInfoLevel.SetActive(false);
		}

		if (objEquipped != null)
		{
			objEquipped.SetActive(false);
		}

		if (objInfoLock != null)
		{
			objInfoLock.SetActive(true);

			if (labelDroplocation != null)
			{
				labelDroplocation.text = string.Format("STAGE {0}", dropLocation);
			}
		}
	}

	private void EquipItem()
	{
		if (objInfoLevel != null)
		{
			objInfoLevel.SetActive(true);
		}

		if (objInfoLock != null)
		{
			objInfoLock.SetActive(false);
		}
	}

	private void OnClickFunction(GameObject go)
	{
		// objNew is read again after the callback, so a change the handler makes to the item's new
		// status shows at once.
		if (_gameObject == go)
		{
			Utility.SafeInvoke(actionClick, m_info);

			if (objNew != null)
			{
				objNew.SetActive(PrefabManager.Instance.IsNewItem(m_info.ID));
			}
		}
	}

	/// <summary>
	/// Compares the ID's decimal text exactly with each comma-separated entry of the NRU_Equipped
	/// config. With "101,205", ID 205 matches, while an entry written " 205" with a leading space
	/// would not.
	/// </summary>
	private bool IsNRU_EquipItem(int itemId)
	{
		string strItemId = itemId.ToString();

		string strList = DataManager.Instance.GetCommonConfig<string>("NRU_Equipped");

		string[] strSplit = strList.Split(',');

		foreach (string str in strSplit)
		{
			if (strItemId.CompareTo(str) == 0) return true;
		}

		return false;
	}
}
