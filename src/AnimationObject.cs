/*
 * Restarts a group of Animation components on request, turning this object on first if needed, and
 * can turn it off again once none of them is playing. The list comes from the inspector or, if
 * left empty, from the child Animation components found on the first play.
 */
using UnityEngine;

public class AnimationObject : MonoBehaviourObject
{
    public bool deactiveWhenAnimationEnd = false;
    bool m_isInitAnimation = false;

    public Animation[] animationObjects;

    void Update()
    {
        // This check runs from the first frame, so an inspector-filled list with the flag set
        // switches the object off as soon as nothing plays, even before PlayAnimation; an empty
        // list counts as not playing.
        if (deactiveWhenAnimationEnd && animationObjects != null && !IsPlaying)
        {
            SetActive(false);
        }
    }

    public void PlayAnimation()
    {
        if(m_isInitAnimation == false)
        {
            InitAnimation();
        }

        if (animationObjects != null)
        {
            if (_activeSelf == false)
            {
                SetActive(true);
            }

            for(int i=0; i<animationObjects.Length; ++i)
            {
                // Stop before Play rewinds each clip, so repeated calls restart it from the
                // beginning.
                animationObjects[i].Stop();
                animationObjects[i].Play();
            }
        }
    }

    void InitAnimation()
    {
        if (animationObjects == null || animationObjects.Length == 0)
        {
            animationObjects = GetComponentsInChildren<Animation>();
        }

        m_isInitAnimation = true;
    }

    bool IsPlaying
    {
        get
        {
            for(int i=0; i<animationObjects.Length; ++i)
            {
                if (animationObjects[i] == null)
                    continue;

                if (animationObjects[i].isPlaying)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
