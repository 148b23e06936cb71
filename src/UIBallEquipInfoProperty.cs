/*
 * Public fields hold an item entry's texture, labels, sprites, selection object and equip
 * animation.
 */
using UnityEngine;


public class UIBallEquipInfoProperty : MonoBehaviourObject
{
    public UITexture m_ItemTexture;
    public UILabel m_ItemName;

    public UISprite m_ItemCountGauge;
    
    public UISprite m_ItemGrade;
    public UILabel m_ItemCountLabel;

    public GameObject m_SelectObject;
    public Animation m_EquipAnimation;
}
