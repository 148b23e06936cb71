// Stand-in for NGUI's UIDrawCall (NGUI widget library, not available here): the draw call object
// a panel renders its widgets with. Here it holds its render queue and sits in the active or
// inactive list; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    static List<UIDrawCall> mActiveList = new List<UIDrawCall>();
    static List<UIDrawCall> mInactiveList = new List<UIDrawCall>();

    int mRenderQueue = 3000;

    public static List<UIDrawCall> activeList
    {
        get { return mActiveList; }
    }

    public static List<UIDrawCall> inactiveList
    {
        get { return mInactiveList; }
    }

    public int renderQueue
    {
        get { return mRenderQueue; }
        set { mRenderQueue = value; }
    }

    /// <summary>Takes a draw call from the inactive list, or makes a new one, for the panel.</summary>
    internal static UIDrawCall Create(UIPanel panel)
    {
        UIDrawCall dc = null;
        while (mInactiveList.Count > 0 && dc == null)
        {
            dc = mInactiveList[mInactiveList.Count - 1];
            mInactiveList.RemoveAt(mInactiveList.Count - 1);
        }
        if (dc == null)
        {
            GameObject go = new GameObject("_UIDrawCall [" + panel.name + "]");
            dc = go.AddComponent<UIDrawCall>();
        }
        else
        {
            dc.gameObject.SetActive(true);
        }
        mActiveList.Add(dc);
        return dc;
    }

    /// <summary>Moves a draw call that its panel no longer uses to the inactive list.</summary>
    internal static void Release(UIDrawCall dc)
    {
        if (dc == null) return;
        if (mActiveList.Remove(dc))
        {
            mInactiveList.Add(dc);
            dc.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        mActiveList.Remove(this);
        mInactiveList.Remove(this);
    }
}
