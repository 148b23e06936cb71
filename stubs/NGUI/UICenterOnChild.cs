// Stand-in for NGUI's UICenterOnChild (NGUI widget library, not available here): centres its scroll
// view on one of this object's children, on request or when a drag ends, and reports which.
using System.Collections.Generic;
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    [System.NonSerialized] public OnCenterCallback onCenter;

    UIScrollView mScrollView;
    GameObject mCenteredObject;

    void Start()
    {
        Recenter();
    }

    void OnEnable()
    {
        FindScrollView();
        if (mScrollView != null)
        {
            mScrollView.centerOnChild = this;
        }
    }

    void OnDisable()
    {
        if (mScrollView != null && mScrollView.centerOnChild == this) mScrollView.centerOnChild = null;
    }

    void FindScrollView()
    {
        if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    /// <summary>Moves the scroll view so that the target is in the centre, then reports it.</summary>
    public void CenterOn(Transform target)
    {
        FindScrollView();
        if (mScrollView == null || target == null) return;
        mScrollView.CenterOnTransform(target);
        mCenteredObject = target.gameObject;
        if (onCenter != null) onCenter(mCenteredObject);
    }

    /// <summary>Centres on the child nearest to the centre of the view.</summary>
    internal void Recenter()
    {
        FindScrollView();
        if (mScrollView == null) return;
        List<Transform> items = mScrollView.SortedItems(transform);
        if (items.Count == 0) return;
        CenterOn(items[mScrollView.IndexNearestCenter(items)]);
    }
}
