/*
 * Slides an on-screen effect toward a destination using unscaled time, then turns it off on
 * arrival. SetEffectMove places and aims it, and Update moves it each frame. In move-up mode, the
 * effect also turns off once it passes the top UI anchor.
 */
using UnityEngine;

public class ScreenEffectMove : MonoBehaviourObject
{
    private Camera m_UICamera = null;

    private Vector3 m_DestPos = Vector3.zero;
    private Vector3 m_TopPos = Vector3.zero;
    private bool m_isMoveUp;

    public float m_Speed = 1f;
    public float m_OriSpeed = 3.5f;

    private PanelInGameUI panelInGameUI {
        get { return PrefabManager.Instance.panelInGameUI; }
    }

    void Start()
    {
        m_TopPos = panelInGameUI.m_tfAnchorTop.transform.position;
        m_UICamera = PrefabManager.Instance.UI2DCamera;   
    }

    void Update()
    {
        if (m_isMoveUp)
        {
            _position = Vector3.MoveTowards(_position, m_DestPos, Time.unscaledDeltaTime * m_Speed);
            // The converted position is compared with the top anchor cached in Start, so the
            // effect can stop before it reaches m_DestPos.
            if (UIUtility.Get3DPostoWorldPoint(m_UICamera, _position).y > m_TopPos.y ||
                Vector3.Distance(_position, m_DestPos) < 0.1f)
            {
                SetActive(false);
            }
        }
        else
        {
            _position = Vector3.MoveTowards(_position, m_DestPos, Time.unscaledDeltaTime * m_Speed * 1.5f);
            if (Vector3.Distance(_position, m_DestPos) < 0.1f)
            {
                SetActive(false);
            }
        }
    }

    public void SetEffectMove(bool isMoveUp, float speedrate, Vector3 start_pos, Vector3 dest_pos)
    {
        m_isMoveUp = isMoveUp;
        _position = start_pos;
        m_DestPos = dest_pos;
        // Example: a speedrate of 2 with the default m_OriSpeed of 3.5 gives 7 units per second.
        // The non-move-up branch goes 1.5 times faster.
        m_Speed = speedrate * m_OriSpeed;
        SetActive(true);
        _transform.LookAt(dest_pos);
    }
}
