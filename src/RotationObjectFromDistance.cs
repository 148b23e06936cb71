/*
 * Each frame, measures the horizontal distance between this object and the negated local position
 * of the target. It maps that distance to a 0–1 progress between minDistance and maxDistance, then
 * raises m_MoveObject by m_yPos times progress and tilts it around z by m_zRotate times progress.
 * The direction of the tilt flips depending on which side of world x = 0 the moved object is on.
 */
using UnityEngine;

public class RotationObjectFromDistance : MonoBehaviourObject
{
    public float maxDistance = 100.0f;
    public Transform targetTransform;
    public Transform m_MoveObject;
    public float minDistance = 0f;

    public float m_yPos = 0f;
    public float m_zRotate = 0f;

    void Awake()
    {
        // Replaces the inspector value with the screen width plus 150, so the range depends on
        // resolution.
        maxDistance = Screen.width + 150;
    }

    // Update is called once per frame
    void Update()
    {
        if (targetTransform != null && m_MoveObject != null)
        {
            Vector3 diff = -targetTransform.localPosition;
            Vector3 from = this._localPosition;

            // Zeroing y makes the distance purely horizontal.
            diff.y = 0; from.y = 0;

            float fDistance = Vector3.Distance(diff, from);
            // Example: min 0 and max 790 (screen width 640) with a distance of 395 give a progress
            // of 0.5.
            float progress = Mathf.Clamp01((fDistance - minDistance) / (maxDistance - minDistance));

            Vector3 pos = m_MoveObject.localPosition;
            pos.y = m_yPos * progress;
            m_MoveObject.localPosition = pos;

            Vector3 rot = m_MoveObject.localEulerAngles;

            // Objects left of x = 0 tilt by +m_zRotate times progress and objects on the right by
            // the negative, so the two sides mirror each other.
            if (m_MoveObject.position.x < 0f)
            {
                rot.z = m_zRotate * progress;
            }
            else
            {
                rot.z = -m_zRotate * progress;
            }

            m_MoveObject.localEulerAngles = rot;
        }
    }
}
