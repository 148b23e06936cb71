// Stand-in for NGUI's NGUITools (NGUI widget library, not available here): helpers for adding
// widgets, finding components up the hierarchy and random numbers; plus the internal geometry
// helpers the layout stand-ins share.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Random integer from min to max, both included.</summary>
    public static int RandomRange(int min, int max)
    {
        if (min == max) return min;
        return Random.Range(min, max + 1);
    }

    /// <summary>The component on the object or the nearest of its parents that has one.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        Transform t = go.transform;
        while (t != null)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
            t = t.parent;
        }
        return null;
    }

    /// <summary>Adds a child object (named after the type, without "UI") carrying a new widget of the given depth.</summary>
    public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
    {
        string name = typeof(T).Name;
        if (name.StartsWith("UI")) name = name.Substring(2);
        GameObject child = new GameObject(name);
        if (go != null)
        {
            Transform t = child.transform;
            t.parent = go.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            child.layer = go.layer;
        }
        T widget = child.AddComponent<T>();
        widget.width = 100;
        widget.height = 100;
        widget.depth = depth;
        return widget;
    }

    /// <summary>Position of t in the space of root (an ancestor), through the local positions and scales between them.</summary>
    internal static Vector3 RelativePosition(Transform t, Transform root, out Vector3 scale)
    {
        Vector3 pos = Vector3.zero;
        scale = Vector3.one;
        while (t != null && t != root)
        {
            Vector3 s = t.localScale;
            pos = new Vector3(pos.x * s.x, pos.y * s.y, pos.z * s.z) + t.localPosition;
            scale = new Vector3(scale.x * s.x, scale.y * s.y, scale.z * s.z);
            t = t.parent;
        }
        return pos;
    }

    /// <summary>
    /// The rectangle covered by the active widgets under (and on) t, in root's space. Returns false
    /// when there is no widget.
    /// </summary>
    internal static bool CalculateWidgetRect(Transform t, Transform root, out Vector2 min, out Vector2 max)
    {
        min = Vector2.zero;
        max = Vector2.zero;
        bool any = false;
        UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; ++i)
        {
            UIWidget w = widgets[i];
            if (w == null || !w.enabled) continue;
            Vector3 scale;
            Vector3 pos = RelativePosition(w.transform, root, out scale);
            Vector4 r = w.localRect;
            float x0 = pos.x + r.x * scale.x;
            float x1 = pos.x + r.z * scale.x;
            float y0 = pos.y + r.y * scale.y;
            float y1 = pos.y + r.w * scale.y;
            if (!any)
            {
                min = new Vector2(Mathf.Min(x0, x1), Mathf.Min(y0, y1));
                max = new Vector2(Mathf.Max(x0, x1), Mathf.Max(y0, y1));
                any = true;
            }
            else
            {
                min = new Vector2(Mathf.Min(min.x, Mathf.Min(x0, x1)), Mathf.Min(min.y, Mathf.Min(y0, y1)));
                max = new Vector2(Mathf.Max(max.x, Mathf.Max(x0, x1)), Mathf.Max(max.y, Mathf.Max(y0, y1)));
            }
        }
        return any;
    }
}
