/*
 * Plays named clips on an Animation according to time windows, driven by a clock the caller passes
 * to UpdateTime rather than by Unity's own time. Windows are registered with AddAnimationEvent,
 * and at most one is current at a time. When the current window ends, the end delegate fires and
 * the default clip cross-fades in. When the time falls inside a window, the start delegate fires
 * and that window's clip cross-fades in. Pausing freezes both the timeline and the current clip's
 * speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationTimeLine : MonoBehaviour
{
    public delegate void AnimationDelegate(string animationName, float startTime, float endTime);

    private class AnimationEvent
    {
        public string animaionName;
        public float fStartTime;
        public float fEndTime;
    }
    List<AnimationEvent> m_vAnimationEvents = new List<AnimationEvent>();
    AnimationEvent m_currentAnimationEvent;

    public Animation animationObject;

    public string defaultAnimationName;

    public float blendTime = 0.2f;

    public AnimationDelegate animationStartDelegate;
    public AnimationDelegate animationEndDelegate;
    bool m_isPause = false;

    void Awake()
    {
        if (animationObject == null)
            animationObject = GetComponent<Animation>();
    }

    public void SetAnimationStartDelegate(AnimationDelegate _animationStartDelegate)
    {
        animationStartDelegate = _animationStartDelegate;
    }

    public void SetAnimationEndDelegate(AnimationDelegate _animationEndDelegate)
    {
        animationEndDelegate = _animationEndDelegate;
    }

    #region OnCommand
    public void PauseAnimationTimeLine()
    {
        m_isPause = true;

        PauseAnimation();
    }

    public void ResumeAnimationTimeLine()
    {
        m_isPause = false;

        ResumeAnimation();
    }

	/// <summary>
	/// Ending is checked before starting, so windows that meet play back to back in one call. With
	/// A [0,2) and B [2,5), time 2 ends A, starts a cross-fade to the default clip, then picks B,
	/// which replaces it.
	/// </summary>
	public void UpdateTime(float currentTime)
	{
        if (m_isPause != false)
            return;

		if (m_currentAnimationEvent != null)
			UpdateCurrentAnimation(currentTime);

		if (m_currentAnimationEvent == null)
			UpdateAnimationEvent(currentTime);
	}
    #endregion

    public void AddAnimationEvent(string animationName, float startTime, float endTime)
    {
        AnimationEvent evt = new AnimationEvent();
        evt.animaionName = animationName;
        evt.fStartTime = startTime;
        evt.fEndTime = endTime;

        m_vAnimationEvents.Add(evt);
    }

    #region Animation Timeline
    void UpdateCurrentAnimation(float currentTime)
    {
        // The end test uses <=, so at exactly fEndTime the window is over, matching the half-open
        // range used when a window is picked.
        if (m_currentAnimationEvent.fEndTime <= currentTime)
        {
            CallAnimationDelegate(animationEndDelegate, m_currentAnimationEvent);

            m_currentAnimationEvent = null;

            PlayAnimation(defaultAnimationName);
        }
    }

    void UpdateAnimationEvent(float currentTime)
    {
        if(m_currentAnimationEvent != null)
            return;

        // The first window in insertion order that contains the time wins, so overlapping windows
        // favour the one added first. A window whose whole span falls between two UpdateTime calls
        // is never found and never plays.
        foreach (AnimationEvent evt in m_vAnimationEvents)
        {
            if ( (evt.fStartTime <= currentTime) && (currentTime < evt.fEndTime) )
            {
                m_currentAnimationEvent = evt;

                CallAnimationDelegate(animationStartDelegate, m_currentAnimationEvent);

                PlayAnimation(m_currentAnimationEvent.animaionName);

                break;
            }
        }
    }

    void PlayAnimation(string animationName)
    {
        if(animationObject != null && string.IsNullOrEmpty(animationName) == false)
        {
            animationObject.CrossFade(animationName, blendTime);
        }
    }

    void PauseAnimation()
    {
        if (m_currentAnimationEvent != null && animationObject != null)
        {
            AnimationState animationState = animationObject[m_currentAnimationEvent.animaionName];
            if (animationState != null)
            {
                // Speed 0 holds the clip on its current frame; ResumeAnimation sets it back to 1,
                // not to any earlier speed.
                animationState.speed = 0;
            }
        }
    }

    void ResumeAnimation()
    {
        if (m_currentAnimationEvent != null && animationObject != null)
        {
            AnimationState animationState = animationObject[m_currentAnimationEvent.animaionName];
            if (animationState != null)
            {
                animationState.speed = 1;
            }
        }
    }
    #endregion

    void CallAnimationDelegate(AnimationDelegate animDelegate, AnimationEvent evt)
    {
        if (animDelegate != null)
        {
            animDelegate(evt.animaionName, evt.fStartTime, evt.fEndTime);
        }
    }
}
