/*
 * Plays audioClip as a sound effect through AudioManager whenever this object is hit by a collider
 * tagged checktag, "ball" by default.
 */
using UnityEngine;

public class CollisionAudio : MonoBehaviour {

    public AudioClip audioClip;
    public string checktag = "ball";

    void Awake()
    {
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision != null && collision.collider != null && collision.collider.CompareTag(checktag))
        {
            AudioManager.Instance.PlayAudioClip(audioClip, AudioType.Effect);
        }
    }
	
}
