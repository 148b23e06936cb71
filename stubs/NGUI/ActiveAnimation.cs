// Stand-in for NGUI's ActiveAnimation (NGUI widget library, not available here): plays a clip of
// an Animation forward or in reverse and reports whether it is still playing. The clip's length
// is timed in unscaled time, as NGUI does.
using UnityEngine;
using AnimationOrTween;

public class ActiveAnimation : MonoBehaviour
{
    Animation mAnim;
    float mLength;
    float mElapsed;
    bool mPlaying;

    public bool isPlaying
    {
        get { return mAnim != null && mPlaying; }
    }

    /// <summary>
    /// Plays the clip on the animation's object. An inactive object is not played and null is
    /// returned, as NGUI does when it is not told to enable the object first.
    /// </summary>
    public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection)
    {
        if (anim == null || !anim.gameObject.activeInHierarchy) return null;
        ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
        if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
        aa.mAnim = anim;
        aa.Play(clipName, playDirection);
        return aa;
    }

    void Play(string clipName, Direction playDirection)
    {
        AnimationState state = string.IsNullOrEmpty(clipName) ? null : mAnim[clipName];
        float speed = 1f;
        if (state != null)
        {
            speed = Mathf.Abs(state.speed);
            if (speed == 0f) speed = 1f;
            state.speed = (playDirection == Direction.Reverse) ? -speed : speed;
            if (playDirection == Direction.Reverse && state.time == 0f) state.time = state.length;
            else if (playDirection == Direction.Forward && state.time == state.length) state.time = 0f;
        }
        if (string.IsNullOrEmpty(clipName))
        {
            if (!mAnim.isPlaying) mAnim.Play();
        }
        else if (!mAnim.IsPlaying(clipName))
        {
            mAnim.Play(clipName);
        }

        mLength = (state != null) ? state.length / speed : 0f;
        mElapsed = 0f;
        mPlaying = mLength > 0f;
        enabled = true;
    }

    void Update()
    {
        if (!mPlaying) return;
        mElapsed += Time.unscaledDeltaTime;
        if (mElapsed >= mLength) mPlaying = false;
    }
}
