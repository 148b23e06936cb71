/*
 * One slot in the ball selection list. The owned-item init fills in level, gauge and card count.
 * The table-item init shows the ball locked with the stage it drops on. The opponent init shows an
 * opponent's ball. Each init stores a slot index and the ball's table id, then SetSelectActive
 * highlights the slot if the ball spin popup's SelectIndex equals that index. Clicking passes the
 * index to m_ClickAction.
 */
using System;
using UnityEngine;

public class UIBallIngameProperty : MonoBehaviourObject
{
    public UITexture m_ItemTexture;
    public UILabel m_ItemName;
    public UILabel m_ItemLevel;
    public UISprite m_ItemGrade;
    public UISprite m_ItemGauge;
    public UILabel m_ItemCountLabel;

    public GameObject m_LockObject;
    public UILabel m_LockLabel;
    public GameObject m_InfoObject;
    public GameObject m_SelectObject;

    public UISprite m_GradeType;

    //--------------------------
    // 클릭 액션
    public Action<int> m_ClickAction = null;

    //--------------------------
    // 컨트롤 해야될 장비ID
    private int m_Itemid = 0;
    private bool m_isEquip = false;

    //--------------------------
    private EquipItemInfo m_myClubInfo;
    private ReferenceTable.CRefEquip m_ClubInfo;

    private CommonDefine.ClubTypes m_clubType;

    /// <summary>
    /// Returns the slot index given at init, not the table id; the two are equal only after
    /// InitOpponentEquipInfo.
    /// </summary>
    public int ItemID
    {
        get
        {
            return m_Itemid;
        }
    }    

    private int m_ballitemid;

    /// <summary>
    /// Table id of the ball in this slot.
    /// </summary>
    public int BallItemId
    { 
        get
        {
            return m_ballitemid;
        }
    }

    /// <summary>
    /// Looked up from PrefabManager on every access.
    /// </summary>
    private PanelPopupBallSpin panelPopupBallSpin
    {
        get
        {
            return PrefabManager.Instance.panelPopupBallSpin;
        }
    }

    void Awake()
    {
       

        // Clicks on this slot's own object go to OnClickButton.
        UIEventListener.Get(_gameObject).onClick = OnClickButton;
    }

    public void InitEquipInfo(EquipItemInfo _info, int index )
    {
        if ( _info == null )
        {
            return;
        }

        m_myClubInfo = _info;
        // The index is the caller's slot position. Selection matching and the click action both
        // use it.
        m_Itemid = index;
        m_ballitemid = _info.EquipTableInfo.ID;
        m_isEquip = _info.EquipInfo.bIsAttached;
        m_clubType = (CommonDefine.ClubTypes) _info.EquipTableInfo.EquipType;
       
        if (m_LockObject != null)
        {
            m_LockObject.SetActive(false);
        }

        if (m_InfoObject != null )
        {
            m_InfoObject.SetActive(true);
        }

        if (m_ItemTexture != null)
        {
            EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_ItemTexture);
        }
        
        if (m_ItemName != null)
        {
            m_ItemName.text = _info.EquipTableInfo.Name;
        }
        
        if (m_ItemLevel != null)
        {
            m_ItemLevel.text = _info.EquipInfo.btLevel.ToString();
        }
        
        if (m_ItemGrade != null)
        {
            m_ItemGrade.spriteName = CommonDefine.GradeToGradeBackString( (int)_info.EquipTableInfo.Grade );
        }

        if (m_GradeType != null)
        {
            m_GradeType.spriteName = string.Format( "LevelBack_{0}", CommonDefine.GradeToString( (int)_info.EquipTableInfo.Grade ));
        }
        
        if (m_ItemGauge != null)
        {
            if (_info.EquipExpInfo != null)
            {
                // The float cast avoids integer division: 6 cards with 8 needed gives 0.75 instead
                // of 0.
                m_ItemGauge.fillAmount = _info.EquipInfo.i32CardAmount / (float)_info.EquipExpInfo.NeedCardAmount;
            }
            m_ItemGauge.spriteName = string.Format("LevelGauge_{0}", CommonDefine.GradeToString((int)_info.EquipTableInfo.Grade));
        }
        
        // This count label and the gauge fill above both check EquipExpInfo for null.
        if ( _info.EquipExpInfo != null && m_ItemCountLabel != null )
        {
            m_ItemCountLabel.text = string.Format("{0}/{1}", _info.EquipInfo.i32CardAmount, _info.EquipExpInfo.NeedCardAmount);
        }
        
        // Runs last so the highlight matches the popup's current selection.
        SetSelectActive();
    }


    public void SetSelectActive()
    {
        if (m_SelectObject != null )
        {
            // Compares slot indices, not ball ids.
            if ( panelPopupBallSpin.SelectIndex == m_Itemid )
            {
                m_SelectObject.SetActive(true);
            }
            else
            {
                m_SelectObject.SetActive(false);
            }

        }
    }

    public void InitEquipInfo(ReferenceTable.CRefEquip _info,  int index )
    {
        if (_info == null)
        {
            return;
        }

        m_ClubInfo = _info;
        m_Itemid = index;
        m_ballitemid = _info.ID;
        m_clubType = (CommonDefine.ClubTypes)_info.EquipType;
        m_isEquip = false;

        if (m_SelectObject != null)
        {
            // The highlight is reset here, but SetSelectActive at the end decides its final state
            // from the index.
            m_SelectObject.SetActive(false);
        }

        if (m_LockObject != null)
        {
            m_LockObject.SetActive(true);
        }

        if (m_InfoObject != null)
        {
            m_InfoObject.SetActive(false);
        }
        

        if (m_ItemTexture != null)
        {
            EquipManager.Instance.GetEquipIconTexture(_info.AssetID, _info.EquipType, ref m_ItemTexture);
        }

        if (m_ItemName != null)
        {
            m_ItemName.text = _info.Name;
        }

        if (m_ItemGrade != null)
        {
            m_ItemGrade.spriteName = CommonDefine.GradeToGradeBackString( (int)_info.Grade );
        }

        if (m_LockLabel != null)
        {
            // A DropLocation of 5 shows "STAGE 5".
            m_LockLabel.text = string.Format("STAGE {0}", _info.DropLocation);
        }

        SetSelectActive();
    }

    public void InitOpponentEquipInfo(ReferenceTable.CRefEquip _info, bool _selectCheck)
    {
        if (_info == null)
        {
            return;
        }

        m_ClubInfo = _info;
        // Here the table id doubles as the slot index, so the popup's SelectIndex is compared with
        // the ball id. Neither the info object nor the count fields are touched.
        m_Itemid = _info.ID;
        m_ballitemid = _info.ID;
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

        if (m_ItemGrade != null)
        {
            m_ItemGrade.spriteName = CommonDefine.GradeToGradeBackString( (int)_info.Grade );
        }

        SetSelectActive();
    }

    void OnClickButton(GameObject go)
    {
        // Reacts only when the clicked object is this slot's own object.
        if (_gameObject == go)
        {
            OnClick();
        }
    }

    public void OnClick()
    {
        // Does nothing when no click action has been assigned.
        if (m_ClickAction != null)
        {
            m_ClickAction(m_Itemid);
        }
    }
}
