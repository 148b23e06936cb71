/*
 * Each frame, scales this object by interpolating between targetScale and farScale according to
 * its distance from targetTransform, clamped between minDistance and maxDistance. Whenever the
 * screen size changes, UpdateSize recomputes a base scale from the object's first-captured scale
 * and the screen's height-to-width ratio relative to 1.5. That ratio is applied only if isSizeUp
 * or isSizeDown allows that direction. The z component always keeps the base scale's z.
 */
using UnityEngine;

public class ScaleObjectFromDistance : MonoBehaviourObject
{
    public float targetScale = 1f;
    public float farScale = 1f;

    public Transform targetTransform;
    public bool isParentTarget = false;

    public float maxDistance = 100.0f;
    public float minDistance = 0f;

    public bool isAutoResizer = true;

    public const float DEFAULT_SCREEN_WIDTH = 640f;
    public const float DEFAULT_SCREEN_HEIGHT = 960f;

    public bool isSizeUp = false;
    public bool isSizeDown = false;

    /// <summary>
    /// Captured lazily on the first DefaultScale read; a zero vector means it has not been captured
    /// yet.
    /// </summary>
    private Vector3 m_defaultScale = Vector3.zero;
    private Vector3 m_fixedScale = Vector3.zero;

    private int m_screenWidth;
    private int m_screenHeight;

    // Update is called once per frame
    void Update()
    {
        if (Screen.width > 0 && Screen.height > 0)
        {
            // The stored size starts at zero, so the first frame with a valid screen size always
            // runs UpdateSize.
            if (m_screenWidth != UnityEngine.Screen.width || m_screenHeight != UnityEngine.Screen.height)
            {
                UpdateSize();

                m_screenWidth = Screen.width;
                m_screenHeight = Screen.height;
            }
        }

        // 타겟이 부모가 타겟이라면, 부모기준으로 거리계산을 할필요가 있음 (위치이동에 영향을 줌)
        float fDistance = isParentTarget ? Vector3.Distance(-targetTransform.localPosition, _localPosition) : Vector3.Distance(targetTransform.position, _position);
        float progress = Mathf.Clamp01((fDistance - minDistance) / (maxDistance - minDistance));

        // A progress of 0 gives targetScale and 1 gives farScale; for example, target 1, far 0.5
        // and progress 0.4 give 0.8.
        float currentScale = (farScale - targetScale) * progress + targetScale;

        Vector3 scale = m_fixedScale * currentScale;
        // Depth is never scaled by distance.
        scale.z = m_fixedScale.z;
        _transform.localScale = scale;
    }

    void UpdateSize()
    {
        float width = Screen.width;
        float height = Screen.height;

        float sizeRate = height / width; // default 1.5

        float SetScreenSizeRate = 1.5f;
        float rate = sizeRate / SetScreenSizeRate;

        // Example: a 640x1136 screen gives a ratio of 1.775 and a rate of about 1.18; without
        // isSizeUp the default scale is kept, and with it the scale grows by 1.18.
        if ((rate > 1f && isSizeUp == false) || (rate < 1f && isSizeDown == false))
        {
            m_fixedScale = DefaultScale;
        }
        else
        {
            m_fixedScale = DefaultScale * rate;
        }
    }

    private Vector3 DefaultScale
    {
        get
        {
            // If the object's real initial scale is zero, it is re-read on every access.
            if (m_defaultScale == Vector3.zero)
            {
                m_defaultScale = _transform.localScale;
            }

            return m_defaultScale;
        }
    }
}
