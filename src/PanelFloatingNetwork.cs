/*
 * Shows a lost-connection indicator for the local player or the opponent, but only after a
 * configured delay. Each side has its own pending coroutine. A visible request starts the delay
 * once, and a hidden request cancels it or plays the hide animation. Opening the panel cancels
 * both sides and hides both indicators.
 */
using UnityEngine;
using System.Collections;

public class PanelFloatingNetwork : UIPopupPanel
{
    public PanelFloatingNetworkPlayer m_PlayerMe;
    public PanelFloatingNetworkPlayer m_PlayerOppenent;

    /// <summary>
    /// A non-null handle means a delayed show is pending for that side; it is cleared once shown or
    /// cancelled.
    /// </summary>
    IEnumerator m_MeNetworkCoroutine = null;
    IEnumerator m_OppenentNetworkCoroutine = null;

    /// <summary>
    /// Negative until the delay is first read from config; it is read once and reused.
    /// </summary>
    float m_WaitingTime = -1f;

    protected override void OnIn(bool isFirstCall)
    {
        if (m_MeNetworkCoroutine != null)
            StopCoroutine(m_MeNetworkCoroutine);
        if (m_OppenentNetworkCoroutine != null)
            StopCoroutine(m_OppenentNetworkCoroutine);
        m_MeNetworkCoroutine = null;
        m_OppenentNetworkCoroutine = null;

        if (m_PlayerMe != null)
        {
            m_PlayerMe.SetActive(false);
        }

        if (m_PlayerOppenent != null)
        {
            m_PlayerOppenent.SetActive(false);
        }
    }

    /// <summary>
    /// Ignored while the panel itself is inactive. A visible request does nothing if that side is
    /// already shown or a delay is already pending, so repeated calls do not restart the timer.
    /// </summary>
    public void SetVisibleNetwork(bool isMine, bool isVisible)
    {
        if (_activeSelf == false)
            return;

        if (m_WaitingTime < 0f)
            m_WaitingTime = DataManager.Instance.GetCommonConfig<float>("NetworkWarring_WaitingTime");

        if (isMine == true)
        {
            if (m_PlayerMe != null)
            {
                if (isVisible == true)
                {
                    if (m_PlayerMe._activeSelf == false && m_MeNetworkCoroutine == null)
                    {
                        m_MeNetworkCoroutine = LostNetWorkCorotine(isMine);
                        StartCoroutine(m_MeNetworkCoroutine);
                    }
                }
                else
                {
                    // Cancelling before the delay ends means a short outage never shows the
                    // indicator.
                    if (m_MeNetworkCoroutine != null)
                    {
                        StopCoroutine(m_MeNetworkCoroutine);
                        m_MeNetworkCoroutine = null;
                    }

                    if (m_PlayerMe._activeSelf == true)
                        m_PlayerMe.HideFloatingNetwork();
                }
            }
        }
        else
        {
            if (m_PlayerOppenent != null)
            {
                if (isVisible == true)
                {
                    if (m_PlayerOppenent._activeSelf == false && m_OppenentNetworkCoroutine == null)
                    {
                        m_OppenentNetworkCoroutine = LostNetWorkCorotine(isMine);
                        StartCoroutine(m_OppenentNetworkCoroutine);
                    }
                }
                else
                {
                    if (m_OppenentNetworkCoroutine != null)
                    {
                        StopCoroutine(m_OppenentNetworkCoroutine);
                        m_OppenentNetworkCoroutine = null;
                    }

                    if (m_PlayerOppenent._activeSelf == true)
                        m_PlayerOppenent.HideFloatingNetwork();
                }
            }
        }
    }

    /// <summary>
    /// Waits in real time, so a paused or scaled time scale does not stretch the delay. It then
    /// activates the indicator and waits until it reports active before playing the show animation.
    /// </summary>
    IEnumerator LostNetWorkCorotine( bool isMine )
    {
        yield return new WaitForSecondsRealtime(m_WaitingTime);

        if (isMine == true)
        {
            if (m_PlayerMe != null)
            {
                m_PlayerMe.SetActive(true);

                while (m_PlayerMe._activeSelf == false)
                    yield return null;

                m_PlayerMe.ShowFloatingNetwork();
                // Clearing the handle lets a later visible request start a new delay after a hide.
                m_MeNetworkCoroutine = null;
            }
        }
        else
        {
            if (m_PlayerOppenent != null)
            {
                m_PlayerOppenent.SetActive(true);

                while (m_PlayerOppenent._activeSelf == false)
                    yield return null;

                m_PlayerOppenent.ShowFloatingNetwork();
                m_OppenentNetworkCoroutine = null;
            }
        }
    }
}
