/*
 * Runs once, on Awake. It stretches the NGUI panel's clip height by the amount a 960-unit-tall
 * layout gains at the current screen ratio, then moves child grids and tables by half of that.
 */
using UnityEngine;

public class ClipPanelResizer : MonoBehaviour
{
    public const float DEFAULT_SCREEN_WIDTH = 640;
    public const float DEFAULT_SCREEN_HEIGHT = 960;

    void Awake()
    {
        UpdateResize();
    }
        
    private void UpdateResize()
    {
        UIPanel p = GetComponent<UIPanel>();
        Vector4 clipRegion = p.baseClipRegion;

        float width = Screen.width;
        float height = Screen.height;

        float ratio = (height / width);
        float dest = 1.5f;

        // At 1080x2160 the ratio is 2, so moveY is 960*(2/1.5)-960 = 320; wider screens give a
        // negative value and shrink the region.
        float moveY = (DEFAULT_SCREEN_HEIGHT * (ratio / dest)) - DEFAULT_SCREEN_HEIGHT;

        clipRegion.w += moveY;

        p.baseClipRegion = clipRegion;
        
        // The clip region grows about its centre, so its top edge moves by half of moveY; shifting
        // grids and tables by the same half keeps them in place under that edge.
        UpdateGridAndTable(moveY/2f);
    }

    private void UpdateGridAndTable(float move)
    {
        // GetComponentsInChildren skips inactive children here, so grids or tables disabled at
        // Awake are not moved.
        UIGrid[] gs = GetComponentsInChildren<UIGrid>();

        foreach (UIGrid g in gs)
        {
            Vector3 pos = g.transform.localPosition;

            pos.y += move;

            g.transform.localPosition = pos;
        }

        UITable[] ts = GetComponentsInChildren<UITable>();

        foreach (UITable t in ts)
        {
            Vector3 pos = t.transform.localPosition;

            pos.y += move;

            t.transform.localPosition = pos;
        }
    }
}
