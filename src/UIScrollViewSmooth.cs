using UnityEngine;

/// <summary>
/// Sits beside a UIScrollView and gives the UICenterOnChild that snaps the view smoothly onto the
/// child nearest its centre when a drag ends: the one the scroll view names, or else the one on
/// its content.
/// </summary>
public class UIScrollViewSmooth : MonoBehaviour
{
    private UICenterOnChild m_CenterOnChild;

    public UICenterOnChild CenterOnChild
    {
        get
        {
            if (m_CenterOnChild == null)
            {
                UIScrollView scrollView = GetComponent<UIScrollView>();
                if (scrollView != null)
                {
                    m_CenterOnChild = scrollView.centerOnChild;
                }
                if (m_CenterOnChild == null)
                {
                    m_CenterOnChild = GetComponentInChildren<UICenterOnChild>();
                }
            }
            return m_CenterOnChild;
        }
    }
}
