/*
 * Keeps this effect one unit ahead of a golf ball along its horizontal direction of travel, turned
 * to face that way. After the first placement, coUpdate repeats this every frame.
 */
using UnityEngine;
using System.Collections;

public class SpringEffect : MonoBehaviourObject
{
    private GolfBall m_ball;
    private Vector3 vecNormal;

    public bool ignore;

    public void InitEffectData(GolfBall ball)
    {
        m_ball = ball;
        vecNormal = m_ball._rigidbody.velocity.normalized;
        // Unlike coUpdate, this first rotation also includes the vertical part of the velocity.
        _transform.localRotation = Quaternion.LookRotation(vecNormal);
        // The offset uses only the x and z of the normalized velocity, so the effect stays at the
        // ball's height.
        _localPosition = new Vector3(m_ball._localPosition.x + vecNormal.x,
            m_ball._localPosition.y,
            m_ball._localPosition.z +vecNormal.z);

        StartCoroutine("coUpdate");
    }

    public Vector3 BallVelocityNormal()
    {
        return m_ball._rigidbody.velocity.normalized;
    }
    IEnumerator coUpdate()
    {
        while (true)
        {
            // While the ball is at rest, the last pose is kept, since a zero vector has no
            // direction to face.
            if (m_ball._rigidbody.velocity != Vector3.zero)
            {
                vecNormal = m_ball._rigidbody.velocity.normalized;
                _transform.localRotation = Quaternion.LookRotation(new Vector3(vecNormal.x, 0, vecNormal.z));
                _localPosition = new Vector3(m_ball._localPosition.x + vecNormal.x,
                    m_ball._localPosition.y,
                    m_ball._localPosition.z + vecNormal.z);
            }            
            yield return null;
        }       
    }
}
