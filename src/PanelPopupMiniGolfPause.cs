/*
 * Pause popup during a mini-golf round. Resume just hides it. Quit tells the network layer the
 * player is leaving, using the AI-match call when the game is single, then hides. In tutorials,
 * SetTutorial swaps Quit for a Skip button whose stored callback runs once when pressed.
 */
using System;
using UnityEngine;

public class PanelPopupMiniGolfPause : UIPopupPanel
{
    public GameObject m_BtnQuit;
    public GameObject m_BtnRusume;

    public GameObject m_BtnTutorialSkip;

    private System.Action tutorialSkipCallback;

    void Awake()
    {
        if (m_BtnQuit != null)
        {
            UIEventListener.Get(m_BtnQuit).onClick = OnClickFunction;
        }

        if (m_BtnRusume != null)
        {
            UIEventListener.Get(m_BtnRusume).onClick = OnClickFunction;
        }

        if (m_BtnTutorialSkip != null)
        {
            UIEventListener.Get(m_BtnTutorialSkip).onClick = OnClickFunction;
            // The Skip button stays hidden until SetTutorial(true) is called.
            m_BtnTutorialSkip.SetActive(false);
        }
    }

    void OnClickFunction(GameObject go)
    {
        if (m_BtnRusume == go)
        {
            SetActive(false);
        }
        else if (m_BtnQuit == go)
        {
            if (GolfPlayerManager.Instance.IsSingleGame())
            {
                MiniGolfNetwork.Instance.NotifyLeaveStageForAIMatch();
            }
            else
            {
                MiniGolfNetwork.Instance.NotifyLeaveStage();
            }

            SetActive(false);
        }
        else if (m_BtnTutorialSkip == go)
        {
            Utility.SafeInvoke(tutorialSkipCallback);
            // Calling SetTutorial(false) drops the callback and brings Quit back, so the skip
            // cannot run twice.
            SetTutorial(false);

            SetActive(false);
        }
    }

    public override void OnBackButton()
    {
        SetActive(false);
    }

    public void SetTutorial(bool isTutorial, Action callback = null)
    {
        tutorialSkipCallback = callback;

        if (null != m_BtnQuit)
        {
            m_BtnQuit.SetActive(!isTutorial);
        }

        if (null != m_BtnTutorialSkip)
        {
            m_BtnTutorialSkip.SetActive(isTutorial);
        }
    }
}
