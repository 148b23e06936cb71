/*
 * Controls a tutorial overlay: an input-blocking collider, a dark backdrop whose tint can switch,
 * and the time the backdrop was shown. It can also move a tutorial object under itself and later
 * return it to its original parent.
 */
using UnityEngine;

public class TutorialTouchDefence : MonoBehaviour
{
	public GameObject 				m_goCollider;
	public GameObject				m_goBlackBack;
    public UISprite                 Back;

    private bool m_isVisible = false;
    
    float m_StartTime = 0f;
    
    private string				m_CurrLabel = string.Empty;
    private Transform		m_orgTrans;
    private GameObject		m_tutoObject;

    private Color m_ColorDefault = new Color(0f, 0f, 0f, 1f);
    /// <summary>
    /// Same black as the default but with alpha 180/255 (about 0.71), so the backdrop is partly
    /// see-through.
    /// </summary>
    private Color m_ColorRewardCenterVideo = new Color(0f, 0f, 0f, 180f / 255f);


    public void Init()
    {
        m_StartTime = 0.0f;
        SetCollider(false);
        SetBlackBack(false);
    }

    public void SetRewardCenterVideo()
    {
        Back.color = m_ColorRewardCenterVideo;
    }

    public void SetDefaultColor()
    {
        Back.color = m_ColorDefault;
    }

    public void SetCollider(bool bSW)
	{
		m_goCollider.SetActive(bSW);
	}
	public void SetBlackBack(bool bSW)
	{
        m_goBlackBack.SetActive(bSW);
        // Records when the backdrop became visible, using TimeHelper.time; hiding resets the stamp
        // to 0.
        m_isVisible = bSW;
        if (m_isVisible)
        {
            m_StartTime = TimeHelper.time;
        }
        else
        {
            m_StartTime = 0.0f;
        }
	}
	
	//  튜토리얼오브젝트 넘김 
	public void PushTutorialObject( GameObject go , Transform trans )
    {
		m_tutoObject = go;
		m_orgTrans = trans;
		// Keeps the original parent so PopTutorialObject can restore it. Reparenting puts the
		// object under this overlay.
		m_tutoObject.transform.parent = transform;
		// Toggling active off and on fires OnDisable then OnEnable on the object's components
		// under their new parent.
		m_tutoObject.SetActive( false );
		m_tutoObject.SetActive(true);
		
	}

	//  튜토리얼오브젝트 복귀 
	public void PopTutorialObject()
	{
		if(	null != m_tutoObject )
        {
			// If nothing was pushed, only the stored references are cleared.
			m_tutoObject.transform.parent = m_orgTrans;
			m_tutoObject.SetActive( false );
			m_tutoObject.SetActive(true);
			
		}
		m_tutoObject = null;
		m_orgTrans = null;
		
	}
}
