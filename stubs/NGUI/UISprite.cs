// Stand-in for NGUI's UISprite (NGUI widget library, not available here): a sprite widget that
// holds the name of its atlas sprite. There are no atlases here, so the sprite is a plain quad.
using System.Collections.Generic;
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName = "";

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (value == null) value = "";
            if (mSpriteName != value)
            {
                mSpriteName = value;
                MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// Snaps the widget to whole pixels: an even size and a whole-number position. The sprite's
    /// own pixel size would come from its atlas, which does not exist here.
    /// </summary>
    public void MakePixelPerfect()
    {
        Transform t = cachedTransform;
        Vector3 pos = t.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        t.localPosition = pos;
        width = Mathf.RoundToInt(width / 2f) * 2;
        height = Mathf.RoundToInt(height / 2f) * 2;
    }

    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
        Rect full = new Rect(0f, 0f, 1f, 1f);
        Fill(verts, uvs, cols, full, full);
    }
}
