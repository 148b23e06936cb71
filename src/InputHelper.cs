using UnityEngine;

/// <summary>
/// One pointer over UnityEngine.Input: the first touch when a finger is down, otherwise the left
/// mouse button; plus the back key (Escape, which is Android's back button).
/// </summary>
public static class InputHelper
{
    /// <summary>
    /// True while the pointer is held down, the frame it goes down included.
    /// </summary>
    public static bool IsPress
    {
        get
        {
            if (Input.touchCount > 0)
            {
                TouchPhase phase = Input.GetTouch(0).phase;
                return phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
            }
            return Input.GetMouseButton(0);
        }
    }

    /// <summary>
    /// True only on the frame the pointer goes down.
    /// </summary>
    public static bool IsPressed
    {
        get
        {
            if (Input.touchCount > 0)
            {
                return Input.GetTouch(0).phase == TouchPhase.Began;
            }
            return Input.GetMouseButtonDown(0);
        }
    }

    /// <summary>
    /// True only on the frame the pointer is released.
    /// </summary>
    public static bool IsPressUp
    {
        get
        {
            if (Input.touchCount > 0)
            {
                TouchPhase phase = Input.GetTouch(0).phase;
                return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
            }
            return Input.GetMouseButtonUp(0);
        }
    }

    /// <summary>
    /// True only on the frame the back key is pressed.
    /// </summary>
    public static bool IsPressedBackButton
    {
        get { return Input.GetKeyDown(KeyCode.Escape); }
    }

    /// <summary>
    /// The pointer's screen position in pixels (z = 0).
    /// </summary>
    public static Vector3 TouchPos
    {
        get
        {
            if (Input.touchCount > 0)
            {
                Vector2 pos = Input.GetTouch(0).position;
                return new Vector3(pos.x, pos.y, 0f);
            }
            return Input.mousePosition;
        }
    }
}
