/*
 * Emoticon picker panel for a two-player mini golf screen. Awake registers each EmoticonClick
 * child under the icon and text parents in its own list and wires its click handler. It also
 * records the rectangle of the open picker in this panel's parent-local space. Update closes the
 * picker when a press lands outside that rectangle. Every selection, local or received, goes
 * through OnClickEmoticon, which plays the effect on the matching player's PlayerEmoticon and, in
 * multiplayer, sends the local player's choice over the network.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelMiniGolfTopEmoticon : MonoBehaviour
{
    public GameObject m_btnEmoticon;
    public GameObject m_btnEmotionOn;
    public UIScrollView m_EmoticonScrollView;
    public UIScrollView m_EmoticonTextScrollView;
    public PlayerEmoticon m_Player1Emoticon = null;
    public PlayerEmoticon m_Player2Emoticon = null;
    public Transform m_IconParent;
    public Transform m_TextParent;
    public UISprite m_ClickArea = null;
    public Transform m_ClickAreaCheck = null;
    public AudioClip m_EmoticonClickAudioClip;

    // 플레이어 PID
    long m_Player1PID = 0;
    long m_Player2PID = 0;

    // 이모티콘 Click을 담는 리스트들
    List<EmoticonClick> m_listIcon = new List<EmoticonClick>();
    List<EmoticonClick> m_listText = new List<EmoticonClick>();

    /// <summary>
    /// Cached in Awake, and fetched again in Update if still null when first needed.
    /// </summary>
    Camera m_UICamera = null;
    /// <summary>
    /// Picker area in parent-local coordinates, computed once in Awake; stays all zero if either
    /// click-area reference is missing.
    /// </summary>
    Rect m_RectClickArea;

    void Awake()
    {
        if (m_btnEmoticon != null)
        {
            UIEventListener.Get(m_btnEmoticon).onClick = OnClickFunction;
        }

        Transform tr = null;
        EmoticonClick em = null;
        int iCnt = 0;

        if (m_IconParent != null)
        {
            iCnt = m_IconParent.childCount;
            for (int i = 0; i < iCnt; ++i)
            {
                tr = m_IconParent.GetChild(i);
                if (tr != null)
                {
                    em = tr.GetComponent<EmoticonClick>();
                    if (em != null)
                    {
                        em.SetEmoticonID(CommonDefine.EmoticonTypes.Icon);
                        m_listIcon.Add(em);

                        UIEventListener.Get(em.gameObject).onClick = OnClickIcon;
                    }
                }
            }
        }

        if (m_TextParent != null)
        {
            iCnt = m_TextParent.childCount;
            for (int i = 0; i < iCnt; ++i)
            {
                tr = m_TextParent.GetChild(i);
                if (tr != null)
                {
                    em = tr.GetComponent<EmoticonClick>();
                    if (em != null)
                    {
                        em.SetEmoticonID(CommonDefine.EmoticonTypes.Text);
                        m_listText.Add(em);

                        UIEventListener.Get(em.gameObject).onClick = OnClickText;
                    }
                }
            }
        }

        m_UICamera = PrefabManager.Instance.UI2DCamera;

        // This panel's own transform is moved to the check point so that localPosition turns the
        // world position into parent-local space. The check point becomes the lower-left corner,
        // and the rect extends by the sprite's width and height.
        if (m_ClickArea != null && m_ClickAreaCheck != null)
        {
            Vector3 worldPos = m_ClickAreaCheck.position;
            this.transform.position = worldPos;

            worldPos = this.transform.localPosition;

            m_RectClickArea.xMin = worldPos.x;
            m_RectClickArea.xMax = worldPos.x + m_ClickArea.width;

            m_RectClickArea.yMin = worldPos.y;
            m_RectClickArea.yMax = worldPos.y + m_ClickArea.height;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The transform is reused as a converter: the touch is moved into world space, then read
        // back as localPosition so it can be compared with m_RectClickArea. Rect.Contains only
        // looks at x and y.
        if (InputHelper.IsPress)
        {
            // 이모티콘 창 바깥쪽 영역 클릭을 하면 이모티콘 창을 끄도록 한다.
            if (m_ClickArea != null && m_btnEmotionOn != null && m_btnEmotionOn.activeSelf)
            {
                if (m_UICamera == null)
                {
                    m_UICamera = PrefabManager.Instance.UI2DCamera;
                }

                Vector3 touchPos = m_UICamera.ScreenToWorldPoint(InputHelper.TouchPos);

                this.transform.position = touchPos;

                touchPos = this.transform.localPosition;

                if (!m_RectClickArea.Contains(touchPos))
                {
                    // 클릭시 창이 닫힘
                    InitEmoticon();
                }
            }
        }
    }

    // 팀원들의 PID 설정
    public void SetPlayerID(long p1, long p2)
    {
        m_Player1PID = p1;
        m_Player2PID = p2;

        if (m_Player1Emoticon != null)
        {
            m_Player1Emoticon.InitPlayerEmoticon();
        }

        if (m_Player2Emoticon != null)
        {
            m_Player2Emoticon.InitPlayerEmoticon();
        }
    }

    // 이모티콘 버튼 클릭시 표시 여부에 대해 활성/비활성화 시킴
    public void SetVisibleEmoticon()
    {
        if (m_btnEmotionOn != null)
        {
            if (m_btnEmotionOn.activeSelf == false)
            {
                m_btnEmotionOn.SetActive(true);
            }
            else
            {
                InitEmoticon();
            }
        }
    }

    // 이모티콘 입력 버튼 비활성화 및 스크롤뷰 리셋
    public void InitEmoticon(bool isEmoticonBtn = true)
    {
        if (m_EmoticonScrollView != null)
        {
            m_EmoticonScrollView.ResetPosition();
        }

        if (m_EmoticonTextScrollView != null)
        {
            m_EmoticonTextScrollView.ResetPosition();
        }

        if (m_btnEmotionOn != null)
        {
            m_btnEmotionOn.SetActive(false);
        }

        if (m_btnEmoticon != null)
        {
            m_btnEmoticon.SetActive(true);
        }
    }

    // 이모티콘 클릭 처리 (이펙트 생성)
    public void OnClickEmoticon(EmoticonClick click, long pid, bool isInit = true)
    {
        // 여부에 따라 창 비활성화 처리 스킵
        if (isInit == true)
        {
            InitEmoticon();
        }

        if (m_Player1Emoticon == null || m_Player2Emoticon == null)
        {
            return;
        }

        // Any pid that does not equal m_Player1PID goes to player 2, including a zero or unknown
        // pid.
        if (m_Player1PID == pid)
        {
            m_Player1Emoticon.OnClickEmoticon(click);
        }
        else
        {
            m_Player2Emoticon.OnClickEmoticon(click);
        }

        // 멀티플레이라면 이모티콘 전송
        if (GolfPlayerManager.Instance.IsMultiGame() && MiniGolfAccountManager.Instance.IsMyPidCheck(pid) && click.ID > 0)
        {
            MiniGolfNetwork.Instance.SendChatEvent(click.ID, pid);
        }

        AudioManager.Instance.PlayAudioClip(m_EmoticonClickAudioClip, AudioType.Effect);
    }

    // 이모티콘 입력 버튼 클릭
    void OnClickFunction(GameObject go)
    {
        // 이모티콘 버튼 클릭시 on/off
        if (m_btnEmoticon == go)
        {
            SetVisibleEmoticon();

            // 이모티콘이 나타났다면 이모티콘 버튼은 숨김
            m_btnEmoticon.SetActive(false);
        }
    }

    // 아이콘 클릭
    void OnClickIcon(GameObject go)
    {
        for (int i = 0; i < m_listIcon.Count; ++i)
        {
            if (m_listIcon[i] != null && m_listIcon[i].gameObject == go)
            {
                OnClickEmoticon(m_listIcon[i], m_Player1PID);
                break;
            }
        }
    }

    // 텍스트 클릭
    void OnClickText(GameObject go)
    {
        for (int i = 0; i < m_listText.Count; ++i)
        {
            if (m_listText[i] != null && m_listText[i].gameObject == go)
            {
                OnClickEmoticon(m_listText[i], m_Player1PID);
                break;
            }
        }
    }

    // 서버로부터 받은 챗이벤트
    public void ReciveChatEvent(byte index, long pid)
    {
        if (m_Player1Emoticon == null || m_Player2Emoticon == null)
        {
            return;
        }

        if (index < 100)// 아이콘 챗임
        {
            for (int i = 0; i < m_listIcon.Count; ++i)
            {
                if (m_listIcon[i] != null && m_listIcon[i].ID == index)
                {
                    OnClickEmoticon(m_listIcon[i], pid, false);
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < m_listText.Count; ++i)
            {
                if (m_listText[i] != null && m_listText[i].ID == index)
                {
                    OnClickEmoticon(m_listText[i], pid, false);
                    break;
                }
            }
        }
    }
}
