// Stand-ins for small NGUI components (NGUI widget library, not available here): UICamera,
// UIRoot, UIViewport, UIAnchor, SpringPanel, UIProgressBar, UIScrollBar and UIInputOnGUI.
using System.Collections.Generic;
using UnityEngine;

/// <summary>NGUI's event camera: sends the touch events to the UI object under the touch.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>A touch that moves less than this many pixels in all is a click.</summary>
    public float touchClickThreshold = 40f;

    static GameObject mHoveredObject;
    GameObject mPressed;
    Vector2 mTotalDelta;
    bool mDragStarted;

    public static bool IsHighlighted(GameObject go)
    {
        return go != null && mHoveredObject == go;
    }

    /// <summary>
    /// Sends the NGUI events of the first touch to the object under it: OnPress when it begins,
    /// OnDragStart and OnDrag as it moves, OnPress(false), OnDragEnd and, for a touch that stayed
    /// put, OnClick when it ends.
    /// </summary>
    void Update()
    {
        if (Input.touchCount <= 0) return;
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            mPressed = mHoveredObject = Raycast(touch.position);
            mTotalDelta = Vector2.zero;
            mDragStarted = false;
            if (mPressed != null) mPressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        }
        else if (touch.phase == TouchPhase.Moved && mPressed != null)
        {
            mTotalDelta += touch.deltaPosition;
            if (!mDragStarted && mTotalDelta.magnitude > touchClickThreshold)
            {
                mDragStarted = true;
                mPressed.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
            }
            if (mDragStarted) mPressed.SendMessage("OnDrag", touch.deltaPosition, SendMessageOptions.DontRequireReceiver);
        }
        else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && mPressed != null)
        {
            GameObject pressed = mPressed;
            mPressed = null;
            pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (mDragStarted) pressed.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
            else if (Raycast(touch.position) == pressed) pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The active UI object whose box collider the screen point falls in, seen through this
    /// object's camera; of several, the one in the deepest panel, then the one drawn last.
    /// </summary>
    GameObject Raycast(Vector2 screen)
    {
        Camera cam = GetComponent<Camera>();
        if (cam == null) return null;
        Vector3 world = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
        GameObject best = null;
        int bestDepth = int.MinValue;
        foreach (Object o in FindObjectsOfType(typeof(BoxCollider)))
        {
            BoxCollider box = (BoxCollider)o;
            if (!box.enabled || !box.gameObject.activeInHierarchy) continue;
            UIPanel panel = NGUITools.FindInParents<UIPanel>(box.gameObject);
            if (panel == null) continue;
            Vector3 local = box.transform.InverseTransformPoint(world) - box.center;
            if (Mathf.Abs(local.x) > box.size.x * 0.5f || Mathf.Abs(local.y) > box.size.y * 0.5f) continue;
            if (panel.depth >= bestDepth)
            {
                bestDepth = panel.depth;
                best = box.gameObject;
            }
        }
        return best;
    }
}

/// <summary>The root of an NGUI hierarchy.</summary>
public class UIRoot : MonoBehaviour
{
    static List<UIRoot> mList = new List<UIRoot>();

    void OnEnable()
    {
        if (!mList.Contains(this)) mList.Add(this);
    }

    void OnDisable()
    {
        mList.Remove(this);
    }

    /// <summary>Sends the message to every active object under every enabled root.</summary>
    public static void Broadcast(string funcName)
    {
        UIRoot[] roots = mList.ToArray();
        for (int i = 0; i < roots.Length; ++i)
        {
            UIRoot root = roots[i];
            if (root == null) continue;
            Transform[] all = root.GetComponentsInChildren<Transform>();
            for (int j = 0; j < all.Length; ++j)
            {
                if (all[j] != null) all[j].gameObject.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

/// <summary>Fits a camera to a region; fullSize is the region's size in world units.</summary>
public class UIViewport : MonoBehaviour
{
    public float fullSize = 1f;
}

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }
}

/// <summary>Springs a panel toward a target position; nothing here starts one.</summary>
public class SpringPanel : MonoBehaviour
{
}

/// <summary>A bar whose value runs from 0 to 1.</summary>
public class UIProgressBar : MonoBehaviour
{
    [SerializeField] protected float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UIScrollBar : UIProgressBar
{
}

/// <summary>Forwards the GUI key events of a selected input; there is no keyboard here.</summary>
public class UIInputOnGUI : MonoBehaviour
{
}
