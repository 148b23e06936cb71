/*
 * Handles physics contacts for a box. Touching a HoleCheck trigger or a bottom collider calls
 * SetActive(false), while ball hits and landings on Ground play a random clip from m_BoxSound.
 */
using UnityEngine;

public class BoxObstacle : MonoBehaviourObject
{
    public AudioClip[] m_BoxSound;
    /// <summary>
    /// Starts true, so the first resting contact is silent. Leaving Ground clears it, and the next
    /// Ground contact plays one clip and sets it again.
    /// </summary>
    public bool m_isOnGround = true;

    void OnTriggerEnter(Collider other)
    {
        if (other != null && other.CompareTag("HoleCheck"))
        {
            SetActive(false);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if( collision != null && collision.collider != null)
        {
            if (collision.collider.CompareTag("bottom"))
            {
                SetActive(false);
            }
            else if (collision.collider.CompareTag("ball"))
            {
                // The int overload of Random.Range excludes its upper bound, so with three clips
                // the index is 0, 1 or 2.
                AudioManager.Instance.PlayAudioClip(m_BoxSound[Random.Range(0, m_BoxSound.Length)], AudioType.Effect);
            }

            else if (collision.collider.CompareTag("Ground") && m_isOnGround == false)
            {
                m_isOnGround = true;
                AudioManager.Instance.PlayAudioClip(m_BoxSound[Random.Range(0, m_BoxSound.Length)], AudioType.Effect);
            }
        }
    }

    void OnCollisionExit( Collision collision)
    {
        if( collision != null && collision.collider != null )
        {
            if( collision.collider.CompareTag( "Ground" ) )
            {
                m_isOnGround = false;
            }
        }
    }
}
