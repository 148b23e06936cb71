// Stand-in for NGUI's UIFont, BMFont and BMGlyph (NGUI widget library, not available here): a font
// asset that holds a bitmap font's glyphs and, when set, a dynamic font.
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour
{
    [SerializeField] BMFont mFont = new BMFont();
    [SerializeField] Font mDynamicFont;

    public BMFont bmFont
    {
        get { return mFont; }
    }

    public Font dynamicFont
    {
        get { return mDynamicFont; }
        set { mDynamicFont = value; }
    }
}

[System.Serializable]
public class BMFont
{
    [SerializeField] int mSize = 16;
    [SerializeField] List<BMGlyph> mSaved = new List<BMGlyph>();

    Dictionary<int, BMGlyph> mDict;

    internal int charSize
    {
        get { return mSize; }
    }

    /// <summary>The glyph for a character code, or null when the font has none.</summary>
    public BMGlyph GetGlyph(int index)
    {
        if (mDict == null || mDict.Count != mSaved.Count)
        {
            mDict = new Dictionary<int, BMGlyph>();
            for (int i = 0; i < mSaved.Count; ++i)
            {
                BMGlyph g = mSaved[i];
                if (g != null) mDict[g.index] = g;
            }
        }
        BMGlyph glyph;
        return mDict.TryGetValue(index, out glyph) ? glyph : null;
    }
}

[System.Serializable]
public class BMGlyph
{
    public int index;
    public int advance;
}
