// Stand-in for NGUI's UIBasicSprite (NGUI widget library, not available here): the shared part of
// sprites and textures: draw type, fill amount and the quad fill.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced,
    }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected float mFillAmount = 1f;

    public virtual Type type
    {
        get { return mType; }
        set
        {
            if (mType != value)
            {
                mType = value;
                MarkAsChanged();
            }
        }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mFillAmount != val)
            {
                mFillAmount = val;
                MarkAsChanged();
            }
        }
    }

    public virtual bool premultipliedAlpha
    {
        get { return false; }
    }

    /// <summary>
    /// Fills one quad over the drawing dimensions with the outer UV rectangle. A filled sprite is
    /// cut from the left edge to fillAmount of its width.
    /// </summary>
    protected void Fill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols, Rect outer, Rect inner)
    {
        Vector4 v = drawingDimensions;
        float x1 = v.z;
        float u1 = outer.xMax;
        if (mType == Type.Filled)
        {
            if (mFillAmount < 0.001f) return;
            x1 = v.x + (v.z - v.x) * mFillAmount;
            u1 = outer.xMin + (outer.xMax - outer.xMin) * mFillAmount;
        }

        Color c = color;
        c.a = finalAlpha;
        if (premultipliedAlpha)
        {
            c = new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a);
        }

        verts.Add(new Vector3(v.x, v.y, 0f));
        verts.Add(new Vector3(v.x, v.w, 0f));
        verts.Add(new Vector3(x1, v.w, 0f));
        verts.Add(new Vector3(x1, v.y, 0f));
        uvs.Add(new Vector2(outer.xMin, outer.yMin));
        uvs.Add(new Vector2(outer.xMin, outer.yMax));
        uvs.Add(new Vector2(u1, outer.yMax));
        uvs.Add(new Vector2(u1, outer.yMin));
        for (int i = 0; i < 4; ++i)
        {
            cols.Add(c);
        }
    }
}
