// Stand-in for NGUI's UIWidget (NGUI widget library, not available here): a rectangle with colour,
// size, depth and pivot that fills its geometry and joins the draw call of its panel.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public delegate void OnRenderCallback(Material mat);

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    [System.NonSerialized] public OnRenderCallback onRender;
    public bool autoResizeBoxCollider = false;
    public bool fillGeometry = true;
    [System.NonSerialized] public UIGeometry geometry = new UIGeometry();
    [System.NonSerialized] public UIDrawCall drawCall;

    bool mChanged = true;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (!mColor.Equals(value))
            {
                mColor = value;
                MarkAsChanged();
            }
        }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            if (mColor.a != value)
            {
                mColor.a = value;
                MarkAsChanged();
            }
        }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            int w = Mathf.Max(2, value);
            if (mWidth != w)
            {
                mWidth = w;
                OnSizeChanged();
            }
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            int h = Mathf.Max(2, value);
            if (mHeight != h)
            {
                mHeight = h;
                OnSizeChanged();
            }
        }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                mDepth = value;
                MarkAsChanged();
            }
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                MarkAsChanged();
            }
        }
    }

    public virtual Texture mainTexture
    {
        get
        {
            Material mat = material;
            return (mat != null) ? mat.mainTexture : null;
        }
        // Assignments to these base mainTexture, material and shader setters are ignored here;
        // NGUI's base widget throws NotImplementedException for them.
        set
        {
        }
    }

    public virtual Material material
    {
        get { return null; }
        set
        {
        }
    }

    public virtual Shader shader
    {
        get
        {
            Material mat = material;
            return (mat != null) ? mat.shader : null;
        }
        set
        {
        }
    }

    public virtual Vector4 border
    {
        get { return Vector4.zero; }
        set
        {
        }
    }

    /// <summary>The rectangle the widget draws in, relative to its transform: x0, y0, x1, y1.</summary>
    public virtual Vector4 drawingDimensions
    {
        get { return localRect; }
    }

    public void MarkAsChanged()
    {
        mChanged = true;
    }

    public virtual void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
    }

    internal Vector2 pivotOffset
    {
        get
        {
            float x = 0.5f;
            float y = 0.5f;
            if (mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft) x = 0f;
            else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) x = 1f;
            if (mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight) y = 1f;
            else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) y = 0f;
            return new Vector2(x, y);
        }
    }

    /// <summary>The widget's own rectangle (pivot applied, border ignored): x0, y0, x1, y1.</summary>
    internal Vector4 localRect
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    void OnSizeChanged()
    {
        MarkAsChanged();
        if (autoResizeBoxCollider)
        {
            BoxCollider box = GetComponent<BoxCollider>();
            if (box != null)
            {
                Vector4 r = localRect;
                box.center = new Vector3((r.x + r.z) * 0.5f, (r.y + r.w) * 0.5f, box.center.z);
                box.size = new Vector3(mWidth, mHeight, box.size.z);
            }
        }
    }

    internal override void UpdateAnchors()
    {
        Transform target = anchorTarget;
        // Only a UIWidget target is followed, with no offsets, and only when it is this widget's
        // parent or sibling; NGUI anchors each side separately, with offsets, to any transform.
        if (target == null) return;
        UIWidget w = target.GetComponent<UIWidget>();
        if (w == null) return;

        // All four sides on the target's sides: same size, centres on the target's centre.
        width = w.width;
        height = w.height;
        Vector4 tr = w.localRect;
        Vector4 mr = localRect;
        Vector3 targetCenter = new Vector3((tr.x + tr.z) * 0.5f, (tr.y + tr.w) * 0.5f, 0f);
        Vector3 myCenter = new Vector3((mr.x + mr.z) * 0.5f, (mr.y + mr.w) * 0.5f, 0f);
        if (cachedTransform.parent == target)
        {
            cachedTransform.localPosition = targetCenter - myCenter;
        }
        else if (cachedTransform.parent == target.parent)
        {
            cachedTransform.localPosition = target.localPosition + targetCenter - myCenter;
        }
    }

    void LateUpdate()
    {
        if (anchorTarget != null) UpdateAnchors();

        // The widget fills its own geometry here; in NGUI the owning panel does this.
        if (mChanged)
        {
            mChanged = false;
            if (fillGeometry)
            {
                geometry.Clear();
                OnFill(geometry.verts, geometry.uvs, geometry.cols);
            }
        }

        UIPanel panel = NGUITools.FindInParents<UIPanel>(cachedGameObject);
        drawCall = (panel != null) ? panel.GetDrawCall() : null;
        // onRender runs every frame with the widget's own material, null on this base class; in
        // NGUI the draw call invokes it while rendering, with the draw call's material.
        if (drawCall != null && onRender != null)
        {
            onRender(material);
        }
    }
}
