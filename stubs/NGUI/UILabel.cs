// Stand-in for NGUI's UILabel (NGUI widget library, not available here): a text widget that holds
// its text, font and style, and measures and wraps its text through NGUIText. No glyphs are drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    [SerializeField] UIFont mFont;
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] bool mEncoding = true;
    [SerializeField] int mMaxLineCount = 0;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] Color mEffectColor = new Color(0f, 0f, 0f, 1f);
    [SerializeField] Color mGradientTop = Color.white;
    [SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f, 1f);

    string mProcessedText;

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = "";
            if (mText != value)
            {
                // Here setting the text only marks the label changed; NGUI also reprocesses it at
                // once, which can resize the widget under ResizeFreely or ResizeHeight.
                mText = value;
                mProcessedText = null;
                MarkAsChanged();
            }
        }
    }

    public UIFont bitmapFont
    {
        get { return mFont; }
        set
        {
            if (mFont != value)
            {
                mFont = value;
                mProcessedText = null;
                MarkAsChanged();
            }
        }
    }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        set
        {
            if (mAlignment != value)
            {
                mAlignment = value;
                MarkAsChanged();
            }
        }
    }

    public bool supportEncoding
    {
        get { return mEncoding; }
        set { mEncoding = value; }
    }

    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set
        {
            if (mMaxLineCount != value)
            {
                mMaxLineCount = Mathf.Max(value, 0);
                mProcessedText = null;
                MarkAsChanged();
            }
        }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set
        {
            if (mOverflow != value)
            {
                mOverflow = value;
                mProcessedText = null;
                MarkAsChanged();
            }
        }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set { mEffectColor = value; MarkAsChanged(); }
    }

    public Color gradientTop
    {
        get { return mGradientTop; }
        set { mGradientTop = value; MarkAsChanged(); }
    }

    public Color gradientBottom
    {
        get { return mGradientBottom; }
        set { mGradientBottom = value; MarkAsChanged(); }
    }

    /// <summary>Loads this label's font, size, area and line limit into NGUIText.</summary>
    public void UpdateNGUIText()
    {
        // Alignment, spacing and style are not loaded, and fontScale stays 1, where NGUI sets all
        // of these from the label.
        NGUIText.bitmapFont = mFont;
        NGUIText.fontSize = mFontSize;
        NGUIText.fontScale = 1f;
        NGUIText.rectWidth = width;
        NGUIText.rectHeight = height;
        NGUIText.regionWidth = width;
        NGUIText.regionHeight = height;
        NGUIText.maxLines = mMaxLineCount;
        NGUIText.encoding = mEncoding;
        NGUIText.Update(false);
    }

    /// <summary>Wraps the text into the label's area; with ResizeFreely the area is unbounded.</summary>
    public void ProcessText(bool legacyMode, bool full)
    {
        // legacyMode and full are ignored here; unlike NGUI, ShrinkContent never shrinks the font
        // and the widget is never resized to the wrapped text.
        UpdateNGUIText();
        if (mOverflow == Overflow.ResizeFreely)
        {
            NGUIText.rectWidth = 1000000;
            NGUIText.regionWidth = 1000000;
        }
        if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight)
        {
            NGUIText.rectHeight = 1000000;
            NGUIText.regionHeight = 1000000;
        }
        string source = mEncoding ? NGUIText.StripSymbols(mText) : mText;
        NGUIText.WrapText(source, out mProcessedText, true, false, false);
    }

    /// <summary>Number of leading characters to skip so that the rest of the text fits the width.</summary>
    public int CalculateOffsetToFit(string text)
    {
        UpdateNGUIText();
        NGUIText.encoding = false;
        return NGUIText.CalculateOffsetToFit(text);
    }

    /// <summary>
    /// Fills the caret geometry with a thin quad at character index start of the printed text,
    /// and the highlight geometry (if any) with a quad from start to end on that line.
    /// </summary>
    public void PrintOverlay(int start, int end, UIGeometry caret, UIGeometry highlight, Color caretColor, Color highlightColor)
    {
        if (caret != null) caret.Clear();
        if (highlight != null) highlight.Clear();

        UpdateNGUIText();
        // The caret is found in the raw text, split only at newlines; NGUI uses the wrapped,
        // processed text, so after a wrap the two can differ.
        string printed = mText;
        int lineStart = 0;
        int line = 0;
        start = Mathf.Clamp(start, 0, printed.Length);
        end = Mathf.Clamp(end, 0, printed.Length);
        for (int i = 0; i < start; ++i)
        {
            if (printed[i] == '\n')
            {
                ++line;
                lineStart = i + 1;
            }
        }

        Vector4 rect = drawingDimensions;
        float lineHeight = mFontSize + NGUIText.spacingY;
        float top = rect.w - line * lineHeight;
        float bottom = top - mFontSize;
        int lineEnd = printed.IndexOf('\n', lineStart);
        if (lineEnd < 0) lineEnd = printed.Length;
        float lineWidth = NGUIText.CalculatePrintedWidth(printed, lineStart, lineEnd);
        float left = rect.x;
        if (mAlignment == NGUIText.Alignment.Right) left = rect.z - lineWidth;
        else if (mAlignment == NGUIText.Alignment.Center) left = (rect.x + rect.z - lineWidth) * 0.5f;

        float caretX = left + NGUIText.CalculatePrintedWidth(printed, lineStart, start);
        if (caret != null)
        {
            AddQuad(caret, caretX - 1f, bottom, caretX + 1f, top, caretColor);
        }
        if (highlight != null && end != start)
        {
            float endX = left + NGUIText.CalculatePrintedWidth(printed, lineStart, Mathf.Min(end, lineEnd));
            AddQuad(highlight, Mathf.Min(caretX, endX), bottom, Mathf.Max(caretX, endX), top, highlightColor);
        }
    }

    static void AddQuad(UIGeometry geo, float x0, float y0, float x1, float y1, Color c)
    {
        geo.verts.Add(new Vector3(x0, y0, 0f));
        geo.verts.Add(new Vector3(x0, y1, 0f));
        geo.verts.Add(new Vector3(x1, y1, 0f));
        geo.verts.Add(new Vector3(x1, y0, 0f));
        for (int i = 0; i < 4; ++i)
        {
            geo.uvs.Add(new Vector2(0f, 0f));
            geo.cols.Add(c);
        }
    }
}
