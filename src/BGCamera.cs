/*
 * Singleton background whose Awake hides the renderer and takes its material instance. The
 * SetActive override toggles only the renderer, never the GameObject, and SetBackGround shows it.
 */
using UnityEngine;

public class BGCamera : MonoBehaviourObject
{
    private static BGCamera s_instance = null;
    public static BGCamera Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(BGCamera)) as BGCamera;
                if (s_instance == null)
                {
                    s_instance = Utility.EditmodeCreateGameObject<BGCamera>("BGCamera");
                }
            }
            return s_instance;
        }
    }

    public Renderer m_Renderer;

    private Material m_Mat;

    void Awake()
    {
        if (m_Renderer != null)
        {
            m_Renderer.enabled = false;
            m_Mat = m_Renderer.material;
        }
    }

    public override void SetActive(bool state)
    {
        if (null != m_Renderer)
        {
            m_Renderer.enabled = state;
        }
    }

    public void SetBackGround()
    {
        SetActive(true);
    }
}
