// Stand-in for NGUI's UIScrollView (NGUI widget library, not available here): moves its panel's
// content against the panel's clip region (the transform one way, the clip offset the other) and
// keeps the content within view. Presses and drags arrive through UIDragScrollView.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public Movement movement = Movement.Horizontal;
    [System.NonSerialized] public UICenterOnChild centerOnChild = null;

    bool mPressed;
    bool mDragStarted;

    /// <summary>Called after every move, for the wrap contents under this view.</summary>
    internal event System.Action moved;

    public bool isDragging
    {
        get { return mPressed && mDragStarted; }
    }

    internal UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    internal bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || movement == Movement.Custom; }
    }

    internal bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || movement == Movement.Custom; }
    }

    /// <summary>Moves the content by the offset; the clip region keeps its place on screen.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            p.clipOffset = co;
        }
        if (moved != null) moved();
    }

    /// <summary>Moves the content back inside the view; returns true when it had to move.</summary>
    public bool RestrictWithinBounds(bool instant)
    {
        Vector2 min;
        Vector2 max;
        Vector2 viewMin;
        Vector2 viewMax;
        if (!GetRects(out min, out max, out viewMin, out viewMax)) return false;

        Vector2 offset = new Vector2(Constrain(min.x, max.x, viewMin.x, viewMax.x), Constrain(min.y, max.y, viewMin.y, viewMax.y));
        if (!canMoveHorizontally) offset.x = 0f;
        if (!canMoveVertically) offset.y = 0f;
        if (offset.x * offset.x + offset.y * offset.y > 0.1f)
        {
            MoveRelative(new Vector3(offset.x, offset.y, 0f));
            return true;
        }
        return false;
    }

    /// <summary>Scrolls back to the start: the view's top-left corner on the content's top-left corner.</summary>
    public void ResetPosition()
    {
        Vector2 min;
        Vector2 max;
        Vector2 viewMin;
        Vector2 viewMax;
        if (!GetRects(out min, out max, out viewMin, out viewMax)) return;

        Vector3 rel = Vector3.zero;
        if (canMoveHorizontally) rel.x = viewMin.x - min.x;
        if (canMoveVertically) rel.y = viewMax.y - max.y;
        MoveRelative(rel);
    }

    /// <summary>Scrolls one item to the right (or down), or back.</summary>
    public void OnMoveScroll(bool isRight)
    {
        OnMoveScroll(isRight ? 1 : -1);
    }

    /// <summary>Centres the item count places after (or before, when negative) the one in the centre.</summary>
    public void OnMoveScroll(int count)
    {
        Transform parent = (centerOnChild != null) ? centerOnChild.transform : ((transform.childCount > 0) ? transform.GetChild(0) : null);
        if (parent == null) return;
        List<Transform> items = SortedItems(parent);
        if (items.Count == 0) return;

        int current = IndexNearestCenter(items);
        int target = Mathf.Clamp(current + count, 0, items.Count - 1);
        if (centerOnChild != null) centerOnChild.CenterOn(items[target]);
        else CenterOnTransform(items[target]);
    }

    /// <summary>Moves the content so that the target sits in the centre of the view.</summary>
    internal void CenterOnTransform(Transform target)
    {
        UIPanel p = panel;
        if (p == null || target == null) return;
        Vector3 scale;
        Vector3 pos = NGUITools.RelativePosition(target, p.transform, out scale);
        Vector2 center = p.viewCenter;
        Vector3 rel = Vector3.zero;
        if (canMoveHorizontally) rel.x = center.x - pos.x;
        if (canMoveVertically) rel.y = center.y - pos.y;
        MoveRelative(rel);
    }

    /// <summary>The active children of parent in scroll order: left to right, or top to bottom.</summary>
    internal List<Transform> SortedItems(Transform parent)
    {
        List<Transform> items = new List<Transform>();
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform t = parent.GetChild(i);
            if (t.gameObject.activeInHierarchy) items.Add(t);
        }
        UIPanel p = panel;
        Transform root = (p != null) ? p.transform : transform;
        bool horizontal = canMoveHorizontally;
        items.Sort((a, b) =>
        {
            Vector3 s;
            Vector3 pa = NGUITools.RelativePosition(a, root, out s);
            Vector3 pb = NGUITools.RelativePosition(b, root, out s);
            return horizontal ? pa.x.CompareTo(pb.x) : pb.y.CompareTo(pa.y);
        });
        return items;
    }

    internal int IndexNearestCenter(List<Transform> items)
    {
        UIPanel p = panel;
        if (p == null) return 0;
        Vector2 center = p.viewCenter;
        int best = 0;
        float bestDist = float.MaxValue;
        for (int i = 0; i < items.Count; ++i)
        {
            Vector3 s;
            Vector3 pos = NGUITools.RelativePosition(items[i], p.transform, out s);
            float dx = pos.x - center.x;
            float dy = pos.y - center.y;
            float d = dx * dx + dy * dy;
            if (d < bestDist)
            {
                bestDist = d;
                best = i;
            }
        }
        return best;
    }

    internal void Press(bool pressed)
    {
        if (pressed)
        {
            mPressed = true;
            mDragStarted = false;
            return;
        }
        bool dragged = mPressed && mDragStarted;
        mPressed = false;
        mDragStarted = false;
        if (dragged)
        {
            RestrictWithinBounds(false);
            if (centerOnChild != null) centerOnChild.Recenter();
        }
    }

    internal void Drag(Vector2 delta)
    {
        if (!mPressed) return;
        mDragStarted = true;
        Vector3 rel = Vector3.zero;
        if (canMoveHorizontally) rel.x = delta.x;
        if (canMoveVertically) rel.y = delta.y;
        MoveRelative(rel);
    }

    /// <summary>Content and view rectangles in the panel's space.</summary>
    bool GetRects(out Vector2 min, out Vector2 max, out Vector2 viewMin, out Vector2 viewMax)
    {
        viewMin = Vector2.zero;
        viewMax = Vector2.zero;
        UIPanel p = panel;
        if (p == null || !NGUITools.CalculateWidgetRect(transform, p.transform, out min, out max))
        {
            min = Vector2.zero;
            max = Vector2.zero;
            return false;
        }
        Vector2 center = p.viewCenter;
        Vector2 half = p.GetViewSize() * 0.5f;
        viewMin = center - half;
        viewMax = center + half;
        return true;
    }

    /// <summary>Offset that keeps the content over the view (larger content) or inside it (smaller content), on one axis.</summary>
    static float Constrain(float min, float max, float viewMin, float viewMax)
    {
        float content = max - min;
        float area = viewMax - viewMin;
        if (content > area)
        {
            float diff = content - area;
            viewMin -= diff;
            viewMax += diff;
        }
        float offset = 0f;
        if (min < viewMin) offset += viewMin - min;
        if (max > viewMax) offset -= max - viewMax;
        return offset;
    }
}
