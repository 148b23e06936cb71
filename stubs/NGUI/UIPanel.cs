// Stand-in for NGUI's UIPanel (NGUI widget library, not available here): holds alpha, depth and
// the clip region of the widgets under it, and orders its draw call's render queue by depth.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    static List<UIPanel> mList = new List<UIPanel>();
    const int StartingRenderQueue = 3000;

    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth = 0;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    UIDrawCall mDrawCall;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    /// <summary>Clip region before the offset: centre x, y and size z, w.</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    /// <summary>The clip region's size for a clipping panel, otherwise the screen's size.</summary>
    public Vector2 GetViewSize()
    {
        if (clips) return new Vector2(mClipRange.z, mClipRange.w);
        return new Vector2(Screen.width, Screen.height);
    }

    /// <summary>A panel clips when it carries a scroll view, as scroll view panels do.</summary>
    internal bool clips
    {
        get { return GetComponent<UIScrollView>() != null; }
    }

    /// <summary>Centre of the visible region in the panel's own space.</summary>
    internal Vector2 viewCenter
    {
        get { return new Vector2(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y); }
    }

    internal UIDrawCall GetDrawCall()
    {
        if (mDrawCall == null)
        {
            mDrawCall = UIDrawCall.Create(this);
            UpdateRenderQueue();
        }
        return mDrawCall;
    }

    void OnEnable()
    {
        if (!mList.Contains(this)) mList.Add(this);
    }

    void OnDisable()
    {
        mList.Remove(this);
        if (mDrawCall != null)
        {
            UIDrawCall.Release(mDrawCall);
            mDrawCall = null;
        }
    }

    void OnDestroy()
    {
        mList.Remove(this);
        if (mDrawCall != null)
        {
            UIDrawCall.Release(mDrawCall);
            mDrawCall = null;
        }
    }

    void LateUpdate()
    {
        UpdateRenderQueue();
    }

    /// <summary>Panels draw in depth order: the render queue counts the enabled panels beneath.</summary>
    void UpdateRenderQueue()
    {
        if (mDrawCall == null) return;
        int below = 0;
        int mine = mList.IndexOf(this);
        for (int i = 0; i < mList.Count; ++i)
        {
            UIPanel p = mList[i];
            if (p == null || p == this) continue;
            if (p.mDepth < mDepth || (p.mDepth == mDepth && i < mine)) ++below;
        }
        mDrawCall.renderQueue = StartingRenderQueue + below;
    }
}
