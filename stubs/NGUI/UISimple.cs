// Stand-ins for small NGUI components (NGUI widget library, not available here): UICamera,
// UIRoot, UIViewport, UIAnchor, SpringPanel, UIProgressBar, UIScrollBar and UIInputOnGUI.
using System.Collections.Generic;
using UnityEngine;

/// <summary>NGUI's event camera. Touch input here has no hover, so only a hovered object would count.</summary>
public class UICamera : MonoBehaviour
{
    static GameObject mHoveredObject;

    public static bool IsHighlighted(GameObject go)
    {
        return go != null && mHoveredObject == go;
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
