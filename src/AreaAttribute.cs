/*
 * Area marker whose linked object is shown whenever the component is enabled. OpenWall hides that
 * object and then deactivates the marker itself.
 */
using UnityEngine;

public class AreaAttribute : MonoBehaviourObject
{
    public CommonDefine.AreaAttributeTypes m_AreaType;
    public float m_Value1;
    public float m_Value2;
    public float m_Value3;
    public GameObject m_Obj;

    void OnEnable()
    {
        if (m_Obj != null)
        {
            m_Obj.SetActive(true);
        }
    }

    public void OpenWall()
    {
        if (m_Obj == null)
        {
            return;
        }
        m_Obj.SetActive(false);
        SetActive(false);
    }
}
