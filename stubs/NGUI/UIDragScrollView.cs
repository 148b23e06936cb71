// Stand-in for NGUI's UIDragScrollView (NGUI widget library, not available here): passes the
// presses and drags its object receives on to the scroll view it belongs to.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    // Found up the hierarchy when not given, as NGUI does.
    [System.NonSerialized] public UIScrollView scrollView;

    void OnEnable()
    {
        FindScrollView();
    }

    void FindScrollView()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    void OnPress(bool pressed)
    {
        FindScrollView();
        if (scrollView != null && enabled) scrollView.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        FindScrollView();
        if (scrollView != null && enabled) scrollView.Drag(delta);
    }
}
