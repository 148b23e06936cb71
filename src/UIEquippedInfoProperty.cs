/*
 * Drives one equipped-item slot that switches between a default look and a selected look.
 * SetIteminfo stores the item, fills the embedded card through equipInfoProperty and resets the
 * slot to unselected. Clicks from the default button, the slot itself and the upgrade and info
 * buttons share one handler. The first two report selection through actionSelect, and the others
 * raise actionUpgrade or actionInfo. Selecting shows upgrade or info depending on whether enough
 * cards are held below max level, and clears the item's new mark.
 */
using UnityEngine;

public class UIEquippedInfoProperty : MonoBehaviourObject
{
	public GameObject			btnDefault;
	public GameObject			objSelected;
	public GameObject			btnUpgradeSelected;
	public GameObject			btnInfoSelected;

	public Animation			selectAnim;
	public UILabel				labelEquipName;
	public GameObject			objNew;
	public UIEquipInfoProperty	equipInfoProperty;

	private EquipItemInfo		m_info;
	private bool				m_isSelected = false;

    public CommonDefine.ClubTypes equipType
    {
        get
        {
            // With no item stored, the raw value 7 is returned as the club type.
            int ClubType = 7;

            if (null != m_info)
            {
                ClubType = m_info.EquipTableInfo.EquipType;
            }

            return (CommonDefine.ClubTypes)ClubType;
        }   
    }

    public ReferenceTable.CRefEquip equipItemTableInfo
    {
        get { return (null != m_info) ? m_info.EquipTableInfo : null; }
    }

    public EquipItemInfo equipItemInfo
    {
        get {  return m_info; }
    }

	private void Awake()
	{
		if (btnDefault != null)
		{
			UIEventListener.Get(btnDefault).onClick = OnClickFunction;
		}

		if (btnUpgradeSelected != null)
		{
			UIEventListener.Get(btnUpgradeSelected).onClick = OnClickFunction;
		}
		if (btnInfoSelected != null)
		{
			UIEventListener.Get(btnInfoSelected).onClick = OnClickFunction;
		}
		if (_gameObject != null)
		{
			UIEventListener.Get(_gameObject).onClick = OnClickFunction;
		}
	}

	/// <summary>
	/// _info must be non-null, because its table row is dereferenced directly.
	/// </summary>
	public void SetIteminfo(EquipItemInfo _info)
	{
		m_info = _info;
		equipInfoProperty.SetIteminfo(m_info.EquipTableInfo);

		if (labelEquipName != null)
		{
			labelEquipName.text = m_info.EquipTableInfo.Name;
		}

		SelectEquip(false);

		if (objNew != null)
		{
			objNew.SetActive(PrefabManager.Instance.IsNewItemByType((CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType));
		}
	}

	public void UnSelectItem()
	{
		m_isSelected = false;

		SelectEquip(m_isSelected);
	}

	public System.Action<UIEquippedInfoProperty, bool>	actionSelect;
	public System.Action										actionUpgrade;
	public System.Action										actionInfo;

	private void OnClickFunction(GameObject go)
	{
		// The default button always selects, while a click on the slot itself toggles. In both
		// cases, listeners hear the new state before the look changes.
		if (btnDefault == go)
		{
			Utility.SafeInvoke<UIEquippedInfoProperty, bool>(actionSelect, this, true);

			SelectEquip(true);
		}
		else if (_gameObject == go)
		{
			m_isSelected = !m_isSelected;

			Utility.SafeInvoke<UIEquippedInfoProperty, bool>(actionSelect, this, m_isSelected);

			SelectEquip(m_isSelected);
		}
		else if (btnUpgradeSelected == go)
		{
			Utility.SafeInvoke(actionUpgrade);
		}
		else if (btnInfoSelected == go)
		{
			Utility.SafeInvoke(actionInfo);
		}
	}

	private void SelectEquip(bool isSelect)
	{
		// On deselect, only btnDefault and objSelected change; the upgrade and info buttons keep
		// their last state.
		m_isSelected = isSelect;

		if (btnDefault != null)
		{
			btnDefault.SetActive(!isSelect);
		}

		if (objSelected != null)
		{
			objSelected.SetActive(isSelect);
		}

		if (isSelect == true)
		{
			bool isUpgrade = IsUpgrade();

			if (btnUpgradeSelected != null)
			{
				btnUpgradeSelected.SetActive(isUpgrade);
			}

			if (btnInfoSelected != null)
			{
				btnInfoSelected.SetActive(!isUpgrade);
			}

			// Selecting removes the item's ID from PrefabManager's new items and hides the local
			// new mark.
			PrefabManager.Instance.RemoveNewEquipItem(m_info.EquipTableInfo.ID);
			
			
			if (objNew != null)
			{
				objNew.SetActive(false);
			}
		}
	}

	public void EquippedChange()
	{
		// Calling Stop before Play restarts the animation from its beginning, even if it is
		// already running.
		selectAnim.Stop();
		selectAnim.Play();
	}

	/// <summary>
	/// Returns false with no item or at max level; otherwise true when the cards held reach the
	/// needed amount.
	/// </summary>
	private bool IsUpgrade()
	{
		if (m_info != null)
		{
            bool isMaxLevel = EquipManager.IsMaxLevel(m_info);
			return (isMaxLevel) ? false : (m_info.EquipInfo.i32CardAmount >= m_info.EquipExpInfo.NeedCardAmount);
		}

		return false;
	}
}
