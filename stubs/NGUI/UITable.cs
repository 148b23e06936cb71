// Stand-in for NGUI's UITable (NGUI widget library, not available here): lays its active children
// out by the size of their widgets, columns to a row (0: one row), each column as wide as its
// widest child and each row as tall as its tallest.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public enum Direction
    {
        Down,
        Up,
    }

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;

    bool mReposition;

    /// <summary>Asks for a layout at the end of this frame.</summary>
    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    void Start()
    {
        Reposition();
    }

    void LateUpdate()
    {
        if (mReposition) Reposition();
    }

    void Reposition()
    {
        mReposition = false;
        Transform myTrans = transform;
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (t.gameObject.activeSelf) children.Add(t);
        }
        if (children.Count == 0) return;

        int count = children.Count;
        Vector2[] mins = new Vector2[count];
        Vector2[] maxs = new Vector2[count];
        int cols = (columns > 0) ? columns : count;
        int rows = (count + cols - 1) / cols;
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];

        for (int i = 0; i < count; ++i)
        {
            NGUITools.CalculateWidgetRect(children[i], children[i], out mins[i], out maxs[i]);
            int c = i % cols;
            int r = i / cols;
            colWidth[c] = Mathf.Max(colWidth[c], maxs[i].x - mins[i].x);
            rowHeight[r] = Mathf.Max(rowHeight[r], maxs[i].y - mins[i].y);
        }

        float yOffset = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float xOffset = 0f;
            for (int c = 0; c < cols; ++c)
            {
                int i = r * cols + c;
                if (i >= count) break;
                Transform t = children[i];
                Vector3 pos = t.localPosition;
                // The child's left edge on xOffset; its top (down) or bottom (up) edge on yOffset.
                pos.x = xOffset - mins[i].x + padding.x;
                if (direction == Direction.Down) pos.y = -yOffset - maxs[i].y - padding.y;
                else pos.y = yOffset - mins[i].y + padding.y;
                t.localPosition = pos;
                xOffset += colWidth[c] + padding.x * 2f;
            }
            yOffset += rowHeight[r] + padding.y * 2f;
        }
    }
}
