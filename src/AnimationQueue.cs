/*
 * Plays a fixed sequence of named clips on one Animation, starting the first at once and queueing
 * the rest; this happens on every enable unless PlayAutomatically is off.
 */
using UnityEngine;

[AddComponentMenu("GALNEVEX/UTIL/Animation Queue")]
public class AnimationQueue : MonoBehaviour
{
	public Animation animationObject;
	
    public string[] animations;

    public bool PlayAutomatically = true;

    void Awake()
    {
        if (animationObject == null)
            animationObject = GetComponent<Animation>();
    }

    void OnEnable()
    {
        if (PlayAutomatically) Play();
    }

    public void Play()
    {
		if(animationObject != null && animations.Length > 0)
		{
			animationObject.Play(animations[0]);
			
		    // For a, b, c: a plays now, and b then c are queued behind it with PlayQueued.
		    for (int i = 1; i < animations.Length; i++)
		    {
		        animationObject.PlayQueued(animations[i]);
		    }
		}
    }
}
