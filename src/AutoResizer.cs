/*
 * Scales this object uniformly by how far the screen's height-to-width ratio differs from 1.5, the
 * ratio of 640x960, and reruns whenever the screen size changes. Growing is allowed only with
 * isSizeUp and shrinking only with isSizeDown; otherwise the factor stays at 1.
 */
using UnityEngine;

public class AutoResizer : MonoBehaviourObject
{
    public const float DEFAULT_SCREEN_WIDTH = 640;
    public const float DEFAULT_SCREEN_HEIGHT = 960;

    private Vector3 m_defaultScale = Vector3.zero;
    public bool isSizeUp = false;
    public bool isSizeDown = false;

    int m_screenWidth;
    int m_screenHeight;

    void Update()
    {
        if (Screen.width > 0 && Screen.height > 0)
        {
            if (m_screenWidth != Screen.width || m_screenHeight != Screen.height)
            {
                UpdateSize();
                m_screenWidth = Screen.width;
                m_screenHeight = Screen.height;
            }
        }
    }

    void UpdateSize()
    {
        float _ratio = (float)Screen.height / (float)Screen.width;

        float _default = 1.5f;

        // 1080x2160 gives ratio 2 and factor 1.33, which is used only with isSizeUp. 768x1024
        // gives ratio 1.33 and factor 0.89, which is used only with isSizeDown.
        float _mach = _ratio / _default;
        if (_mach > 1 && isSizeUp == false)
            _mach = 1;

        if (_mach < 1 && isSizeDown == false)
            _mach = 1;

        Vector3 _scale = DefaultScale;
        _scale.x *= _mach;
        _scale.y *= _mach;
        _scale.z *= _mach;
        this._transform.localScale = _scale;
    }

    Vector3 DefaultScale
    {
        get
        {
            // The first scale read is kept as the base, so factors never compound; a zero scale is
            // treated as unset and read again.
            if (m_defaultScale == Vector3.zero)
            {
                m_defaultScale = this._transform.localScale;
            }

            return m_defaultScale;
        }
    }
}
