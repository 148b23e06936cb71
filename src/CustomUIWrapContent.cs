using UnityEngine;

/// <summary>
/// A UIWrapContent whose length is set from data: its items are recycled over a fixed number of
/// rows.
/// </summary>
public class CustomUIWrapContent : UIWrapContent
{
    /// <summary>
    /// Sets the list to count rows (real indices 0 to count - 1), moves the scroll view back to
    /// its start and fills every item again through onInitializeItem.
    /// </summary>
    public void ResetContents(int count)
    {
        maxIndex = Mathf.Max(0, count - 1);

        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }

        ResetItem();
    }
}
