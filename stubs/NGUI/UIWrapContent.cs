// Stand-in for NGUI's UIWrapContent (NGUI widget library, not available here): lays its children
// out itemSize apart along its scroll view and, as the view moves, moves the children that fall
// off one end to the other, telling onInitializeItem which item each one now shows.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public int minIndex = 0;
    public int maxIndex = 0;
    [System.NonSerialized] public OnInitializeItem onInitializeItem;

    List<Transform> mChildren = new List<Transform>();
    UIScrollView mScroll;
    bool mHorizontal = true;

    protected virtual void Start()
    {
        CacheScrollView();
        SortBasedOnScrollMovement();
        WrapContent();
    }

    void OnDestroy()
    {
        if (mScroll != null) mScroll.moved -= WrapContent;
    }

    /// <summary>Orders all children by name and lays them out from the start.</summary>
    public void SortAlphabetically()
    {
        CacheScrollView();
        CollectChildren(false);
        mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        ResetChildPositions();
    }

    /// <summary>Orders the active children by name and lays them out from the start, size apart.</summary>
    public void SortSymmetryAlphabetically(int size)
    {
        CacheScrollView();
        itemSize = size;
        CollectChildren(true);
        mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        ResetChildPositions();
    }

    /// <summary>Wraps the children to the view's current position, then re-initializes every item.</summary>
    public void ResetItem()
    {
        CacheScrollView();
        CollectChildren(false);
        WrapContent();
        for (int i = 0; i < mChildren.Count; ++i)
        {
            UpdateItem(mChildren[i], i);
        }
    }

    /// <summary>Moves each child that is more than half the content's length from the view's centre to the other end.</summary>
    public virtual void WrapContent()
    {
        CacheScrollView();
        if (mChildren.Count == 0 || itemSize == 0) return;
        UIPanel panel = (mScroll != null) ? mScroll.panel : NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel == null) return;

        Vector3 scale;
        Vector3 myPos = NGUITools.RelativePosition(transform, panel.transform, out scale);
        Vector2 center = panel.viewCenter;
        float centerLocal = mHorizontal ? center.x - myPos.x : center.y - myPos.y;
        float extents = itemSize * mChildren.Count * 0.5f;
        float ext2 = extents * 2f;

        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            if (t == null) continue;
            Vector3 pos = t.localPosition;
            float along = mHorizontal ? pos.x : pos.y;
            bool movedItem = false;
            for (int guard = 0; guard < 1000; ++guard)
            {
                float distance = along - centerLocal;
                float next;
                if (distance < -extents) next = along + ext2;
                else if (distance > extents) next = along - ext2;
                else break;

                int realIndex = Mathf.RoundToInt(next / itemSize);
                if (minIndex != maxIndex && (realIndex < minIndex || realIndex > maxIndex)) break;
                along = next;
                movedItem = true;
            }
            if (movedItem)
            {
                if (mHorizontal) pos.x = along;
                else pos.y = along;
                t.localPosition = pos;
                UpdateItem(t, i);
            }
        }
    }

    void CacheScrollView()
    {
        if (mScroll == null)
        {
            mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (mScroll != null) mScroll.moved += WrapContent;
        }
        if (mScroll != null) mHorizontal = mScroll.movement != UIScrollView.Movement.Vertical;
    }

    void CollectChildren(bool activeOnly)
    {
        mChildren.Clear();
        Transform myTrans = transform;
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (activeOnly && !t.gameObject.activeSelf) continue;
            mChildren.Add(t);
        }
    }

    /// <summary>Orders the children along the scroll direction by their present positions.</summary>
    void SortBasedOnScrollMovement()
    {
        CollectChildren(false);
        if (mHorizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        ResetChildPositions();
    }

    void ResetChildPositions()
    {
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    /// <summary>Tells onInitializeItem the item a child shows: its position divided by itemSize.</summary>
    void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null || itemSize == 0) return;
        int realIndex = mHorizontal
            ? Mathf.RoundToInt(item.localPosition.x / itemSize)
            : Mathf.RoundToInt(item.localPosition.y / itemSize);
        onInitializeItem(item.gameObject, index, realIndex);
    }
}
