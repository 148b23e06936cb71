/*
 * Fills one equipment slot in a list. The slot can show an owned item with its level, a locked
 * item labelled with the stage it drops on, an opponent's item, or a narrowed empty slot. Awake
 * records the background width and collider size as the full-size layout, and each fill either
 * restores that layout or shrinks it. Clicks on this object are routed to OnClick.
 */
using UnityEngine;

public class UIEquipItemProperty : MonoBehaviourObject
{
    public UITexture m_ItemTexture;
    public UILabel m_ItemName;
    public UILabel m_ItemLevel;
    public GameObject m_LockObject;
    public UILabel m_LockLabel;

    public GameObject m_ActiveObj;
    public UISprite m_BackUI;
    public BoxCollider m_BackUIColider;

    private int m_WidthSize;

    private int m_Itemid;
    private bool m_isEquip;
    private Vector3 m_BoxSize = Vector3.zero;

    private EquipItemInfo m_myClubInfo;
    private ReferenceTable.CRefEquip m_ClubInfo;
    private CommonDefine.ClubTypes m_clubType;

    /// <summary>
    /// Runs before any fill call, so the recorded width and size are the prefab's full layout.
    /// Without a background sprite the width stays 0.
    /// </summary>
    void Awake()
    {
        UIEventListener.Get(this._gameObject).onClick = OnClickButton;

        if (m_BackUI != null) {
            m_WidthSize = m_BackUI.width;
        }
        if (m_BackUIColider != null ) {
            m_BoxSize = m_BackUIColider.size;
        }
    }

    /// <summary>
    /// A null item returns with nothing changed. The layout is restored first because a reused slot
    /// may still be narrowed from an empty fill.
    /// </summary>
    public void InitEquipInfo(EquipItemInfo _info)
    {
        if (_info == null)
            return;

        if (m_ActiveObj != null)
        {
            m_ActiveObj.SetActive(true);
        }
        if (m_BackUI != null)
        {
            m_BackUI.width = m_WidthSize;
        }
        if (m_BackUIColider != null)
        {
            m_BackUIColider.size = m_BoxSize;
        }

        m_myClubInfo = _info;
        m_Itemid = _info.EquipInfo.i32RefEquipID;
        m_isEquip = _info.EquipInfo.bIsAttached;
        m_clubType = (CommonDefine.ClubTypes)_info.EquipTableInfo.EquipType;

        if (m_LockObject != null) {
            m_LockObject.SetActive(false);
        }

        if (m_ItemTexture != null)
        {
            EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_ItemTexture);
        }

       if(m_ItemName != null)
        {
            m_ItemName.text = _info.EquipTableInfo.Name;
        }

        if (m_ItemLevel != null)
        {
            m_ItemLevel.text = _info.EquipInfo.btLevel.ToString();
        }
    }

    /// <summary>
    /// A null entry means an empty slot. Its contents are hidden, and the background and collider x
    /// are narrowed to the width over 1.8, truncated, so 360 becomes 200. The collider's y and z
    /// are kept.
    /// </summary>
    public void InitEquipInfo(ReferenceTable.CRefEquip _info)
    {
        if(_info == null)
        {
            if(m_ActiveObj != null)
            {
                m_ActiveObj.SetActive(false);
            }

            if(m_BackUI != null)
            {
                m_BackUI.width = (int)(m_WidthSize / 1.8f);
            }

            Vector3 tempSize = m_BoxSize;
            tempSize.x = (int)(m_WidthSize / 1.8f);
            if (m_BackUIColider != null)
            {
                m_BackUIColider.size = tempSize;
            }
            return;
        }

        if(m_BackUI != null)
        {
            m_BackUI.width = m_WidthSize;
        }
        if (m_ActiveObj != null)
        {
            m_ActiveObj.SetActive(true);
        }
        if (m_BackUIColider != null)
        {
            m_BackUIColider.size = m_BoxSize;
        }

        m_ClubInfo = _info;
        m_Itemid = _info.ID;
        m_clubType = (CommonDefine.ClubTypes)_info.EquipType;

        // Reference entries are never equipped; this path shows the lock with the entry's drop
        // stage.
        m_isEquip = false;

        if (m_LockObject != null) {
            m_LockObject.SetActive(true);
        }

        if (m_LockLabel != null)
        {
            m_LockLabel.text = "Stage " + _info.DropLocation;
        }

        if (m_ItemTexture != null) {
            EquipManager.Instance.GetEquipIconTexture(_info.AssetID, _info.EquipType, ref m_ItemTexture);
        }
        if (m_ItemName != null)
        {
            m_ItemName.text = _info.Name;
        }
    }

    /// <summary>
    /// Unlike the other fills, this one never touches the active object, width or collider, so a
    /// slot narrowed earlier stays narrowed. The lock is hidden.
    /// </summary>
    public void InitOpponentEquipInfo(ReferenceTable.CRefEquip _info, bool _selectCheck)
    {
        if (_info == null)
            return;

        m_ClubInfo = _info;
        m_Itemid = _info.ID;
        m_clubType = (CommonDefine.ClubTypes)_info.EquipType;
        m_isEquip = false;

        if (m_LockObject != null)
        {
            m_LockObject.SetActive(false);
        }

        if (m_ItemTexture != null)
        {
            EquipManager.Instance.GetEquipIconTexture(_info.AssetID, _info.EquipType, ref m_ItemTexture);
        }

        if (m_ItemName != null)
        {
            m_ItemName.text = _info.Name;
        }
    }

    public void SetEquipInfo()
    {

    }

    void OnClickButton(GameObject go)
    {
        if(this._gameObject == go)
        {
            OnClick();
        }
    }

    public void OnClick()
    {
    }
}
