/*
 * Shows one piece of equipment for comparison, either an owned item or only its table row, and
 * offers an upgrade button. SetItemInfo stores both inputs and fills the shared header through
 * m_EquipInfoProperty. For the listed types, it then activates one of the club, ball or glove
 * panels and passes that panel the item or the row. For an owned item, CheckUpgrade chooses
 * between the upgrade button with its cost and a label counting the missing cards. A click on the
 * button reads the stored item and hands its reference ID and a coin-shortfall flag to
 * actionUpgradeClick.
 */
using UnityEngine;

public class UICompareEquipInfoProperty : MonoBehaviour
{
	public UIEquipInfoProperty m_EquipInfoProperty;
	public UIClubInfoProperty m_ClubInfoProperty;
	public UIBallInfoProperty m_BallInfoProperty;
	public UIGloveInfoProperty m_GloveInfoProperty;

	public GameObject m_btnUpgrade;
	public UILabel m_labelUpgradeNeedInfo;

	private EquipItemInfo m_equipItemInfo;
	private ReferenceTable.CRefEquip m_equipTableInfo;

    public EquipItemInfo equipItemInfo
    {
        get { return m_equipItemInfo; }
    }

    public ReferenceTable.CRefEquip equipTableInfo
    {
        get { return m_equipTableInfo; }
    }

	/// <summary>
	/// Registers the click handler only when the upgrade button is assigned. Assigning onClick
	/// replaces any handler already on that listener.
	/// </summary>
	private void Awake()
	{
		if (m_btnUpgrade != null)
		{
			UIEventListener.Get(m_btnUpgrade).onClick = OnClickFunction;
		}
	}

	/// <summary>
	/// tableInfo must be non-null, because its EquipType is read in both branches. Equip types
	/// outside the listed cases leave all three panels in their previous active state.
	/// </summary>
	public void SetItemInfo(EquipItemInfo equipInfo, ReferenceTable.CRefEquip tableInfo)
	{
		m_equipItemInfo = equipInfo;
        m_equipTableInfo = tableInfo;

        m_EquipInfoProperty.SetIteminfo(tableInfo);
        
		// An owned item drives the panels with its own level and data. A null item falls back to
		// the table row and hides all upgrade UI.
		if (equipInfo != null)
		{
            CheckUpgrade(equipInfo);

			switch ((CommonDefine.ClubTypes)tableInfo.EquipType)
			{
				case CommonDefine.ClubTypes.Driver:
				case CommonDefine.ClubTypes.Iron:
				case CommonDefine.ClubTypes.Wedge:
				case CommonDefine.ClubTypes.Putter:
					m_ClubInfoProperty.gameObject.SetActive(true);
					m_BallInfoProperty.gameObject.SetActive(false);
					m_GloveInfoProperty.gameObject.SetActive(false);

					m_ClubInfoProperty.SetItemInfo(equipInfo);
					
					break;

				case CommonDefine.ClubTypes.Ball:
					m_ClubInfoProperty.gameObject.SetActive(false);
					m_BallInfoProperty.gameObject.SetActive(true);
					m_GloveInfoProperty.gameObject.SetActive(false);

					m_BallInfoProperty.SetItemInfo(equipInfo);
					break;

				case CommonDefine.ClubTypes.Glove:
					m_ClubInfoProperty.gameObject.SetActive(false);
					m_BallInfoProperty.gameObject.SetActive(false);
					m_GloveInfoProperty.gameObject.SetActive(true);

					m_GloveInfoProperty.SetItemInfo(equipInfo);
					break;
			}
		}
		else
		{
			m_btnUpgrade.SetActive(false);
			m_labelUpgradeNeedInfo.gameObject.SetActive(false);

			switch ((CommonDefine.ClubTypes)tableInfo.EquipType)
			{
				case CommonDefine.ClubTypes.Driver:
				case CommonDefine.ClubTypes.Iron:
				case CommonDefine.ClubTypes.Wedge:
				case CommonDefine.ClubTypes.Putter:
					m_ClubInfoProperty.gameObject.SetActive(true);
					m_BallInfoProperty.gameObject.SetActive(false);
					m_GloveInfoProperty.gameObject.SetActive(false);

					m_ClubInfoProperty.SetItemInfo(tableInfo);

					break;

				case CommonDefine.ClubTypes.Ball:
					m_ClubInfoProperty.gameObject.SetActive(false);
					m_BallInfoProperty.gameObject.SetActive(true);
					m_GloveInfoProperty.gameObject.SetActive(false);

					m_BallInfoProperty.SetItemInfo(tableInfo);
					break;

				case CommonDefine.ClubTypes.Glove:
					m_ClubInfoProperty.gameObject.SetActive(false);
					m_BallInfoProperty.gameObject.SetActive(false);
					m_GloveInfoProperty.gameObject.SetActive(true);

					m_GloveInfoProperty.SetItemInfo(tableInfo);
					break;
			}
		}
	}

    private void CheckUpgrade(EquipItemInfo equipItemInfo)
    {
        // At or past MaxLevel, neither the button nor the shortfall label is shown.
        if (equipItemInfo.EquipInfo.btLevel >= equipItemInfo.EquipTableInfo.MaxLevel)
        {
            m_btnUpgrade.SetActive(false);
            m_labelUpgradeNeedInfo.gameObject.SetActive(false);
        }
        else
        {
            // Exactly one of the button and the label is shown: the button when enough cards are
            // held, otherwise the label.
            var upgradable = equipItemInfo.EquipInfo.i32CardAmount >= equipItemInfo.EquipExpInfo.NeedCardAmount;
            m_btnUpgrade.SetActive(upgradable);
            m_labelUpgradeNeedInfo.gameObject.SetActive(!upgradable);

            if (upgradable == true)
            {
                // The cost comes from the row for the next level, btLevel + 1, in the item's
                // LevelUpGroupID group. It is written to a child named LabelNum, and nothing is
                // written if that child or its UILabel is missing.
                var equipLevelData = DataManager.Instance.GetGolfClubExpData(equipItemInfo.EquipTableInfo.LevelUpGroupID, (byte)(equipItemInfo.EquipInfo.btLevel + 1));
                Transform labelNumTransform = Utility.FindChildByName(m_btnUpgrade.transform, "LabelNum");

                if (labelNumTransform != null)
                {
                    UILabel labelNum = labelNumTransform.GetComponent<UILabel>();

                    if (labelNum != null)
                    {
                        labelNum.text = equipLevelData.CostAmount.ToString(string.Empty);
                    }
                }
            }
            else
            {
                // Example: 7 cards held against 10 needed gives 3, shown as COLLECT 3 MORE and TO
                // UPGRADE! on two lines.
                var iNeedMoreAmount = equipItemInfo.EquipExpInfo.NeedCardAmount - equipItemInfo.EquipInfo.i32CardAmount;
                m_labelUpgradeNeedInfo.text = string.Format("COLLECT {0} MORE\nTO UPGRADE!", iNeedMoreAmount);
            }
        }        
    }

	/// <summary>
	/// Receives the item's reference equip ID, plus true when the coin check fails.
	/// </summary>
	public System.Action<int, bool> actionUpgradeClick;

	private void OnClickFunction(GameObject go)
	{
		// Only the upgrade button leads to an upgrade; other objects routed here are ignored.
		if (m_btnUpgrade == go)
		{
			UpgradeEquipItem();
		}
	}

	/// <summary>
	/// Needs m_equipItemInfo to be set. SetItemInfo hides the button whenever it stores a null
	/// item.
	/// </summary>
	private void UpgradeEquipItem()
	{
		// True when IsCoinCheck fails for EquipExpInfo's CostAmount, the next level's row as
		// EquipManager sets it; the listener gets it together with the item's reference ID.
		bool isCoinCheck = !MiniGolfAccountManager.Instance.IsCoinCheck(m_equipItemInfo.EquipExpInfo.CostAmount);

		Utility.SafeInvoke(actionUpgradeClick, m_equipItemInfo.EquipInfo.i32RefEquipID, isCoinCheck);
	}
}
