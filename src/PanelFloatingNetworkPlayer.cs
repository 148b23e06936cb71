/*
 * Plays an intro or outro animation for one connection indicator and counts the seconds since it
 * appeared. Hiding deactivates the object only after the outro finishes.
 */
using System.Collections;
using UnityEngine;

public class PanelFloatingNetworkPlayer : MonoBehaviourObject
{
    public UILabel m_Time;

    public Animation m_Animation;
    public AnimationClip m_IntroAniClip;
    public AnimationClip m_OutroAniClip;

    bool m_IsIntro = false;

    /// <summary>
    /// Stops any running outro or counter first, so showing again restarts the count from zero.
    /// </summary>
    public void ShowFloatingNetwork()
    {
        StopAllCoroutines();
        m_IsIntro = false;

        AnimationPlay(true);
        StartCoroutine(StartTimeCoroutine());
    }

    public void HideFloatingNetwork()
    {
        StopAllCoroutines();
        m_IsIntro = false;

        AnimationPlay(false);
    }

    void AnimationPlay(bool isIntro)
    {
        m_IsIntro = isIntro;

        // If either clip is missing nothing plays, so a hide will not deactivate the object.
        if (null == m_IntroAniClip || null == m_OutroAniClip)
            return;

        StartCoroutine(Utility.AnimationPlay(m_Animation, isIntro ? m_IntroAniClip.name : m_OutroAniClip.name, OnCompleteAnimationPlay, -1f));
    }

    /// <summary>
    /// Deactivates only after an outro; after an intro the indicator stays visible.
    /// </summary>
    void OnCompleteAnimationPlay()
    {
        if (_activeSelf == false)
            return;

        if (m_IsIntro == false)
            SetActive(false);
    }

    IEnumerator StartTimeCoroutine()
    {
        if (null == m_Time)
            yield break;

        float startTime = TimeHelper.realtimeSinceStartup;

        while (true)
        {
            // Shows whole seconds, rounded, refreshed twice a second in real time: after 2.6
            // seconds it shows "3".
            m_Time.text = string.Format("{0}", Mathf.RoundToInt(TimeHelper.realtimeSinceStartup - startTime));

            yield return new WaitForSecondsRealtime(0.5f);
        }
    }
}
