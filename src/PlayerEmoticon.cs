/*
 * Shows a player's emoticon above them for three seconds of real time, either as an icon or as
 * text copied from the clicked EmoticonClick. Update hides it once the stored end time passes. An
 * end time of -1 means nothing is showing.
 */
using UnityEngine;

public class PlayerEmoticon : MonoBehaviour
{
    public GameObject m_IconEmoticon;
    public GameObject m_TextEmoticon;

    public UISprite m_Sprite;
    public UILabel m_Label;

    private float m_EndTime = -1f;

    void Update()
    {
        if (m_EndTime > 0 && TimeHelper.realtimeSinceStartup > m_EndTime)
        {
            InitPlayerEmoticon();
        }
    }

    public void OnClickEmoticon( EmoticonClick click )
    {
        // The current emoticon is cleared first, so even a null or incomplete click hides what was
        // shown.
        if (m_EndTime > 0)
        {
            InitPlayerEmoticon();
        }

        if (click == null)
        {
            return;
        }

        if (click.m_EmoticonType == CommonDefine.EmoticonTypes.Icon)
        {
            if (click.m_Icon == null)
            {
                return;
            }

            m_Sprite.spriteName = click.m_Icon.spriteName;

            m_IconEmoticon.SetActive(true);
            m_TextEmoticon.SetActive(false);
        }
        else
        {
            if (click.m_Label == null)
            {
                return;
            }

            m_Label.text = click.m_Label.text;

            m_TextEmoticon.SetActive(true);
            m_IconEmoticon.SetActive(false);
        }

        // A click at 10.0 seconds sets the end time to 13.0, after which Update hides the
        // emoticon.
        m_EndTime = TimeHelper.realtimeSinceStartup + 3f;
    }

    public void InitPlayerEmoticon()
    {
        m_IconEmoticon.SetActive(false);
        m_TextEmoticon.SetActive(false);

        m_EndTime = -1f;
    }
}
