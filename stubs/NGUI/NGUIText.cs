// Stand-in for NGUI's NGUIText (NGUI widget library, not available here): the shared text settings
// a label loads before measuring, and plain width-based measuring and wrapping. A character is
// as wide as its bitmap glyph's advance, otherwise half the font size (a whole font size for wide
// East Asian characters).
using System.Text;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }

    public static float fontScale = 1f;
    public static int rectWidth = 1000000;
    public static int rectHeight = 1000000;
    public static int regionWidth = 1000000;
    public static int regionHeight = 1000000;

    internal static int fontSize = 16;
    internal static int maxLines = 0;
    internal static float spacingX = 0f;
    internal static float spacingY = 0f;
    internal static UIFont bitmapFont;
    internal static bool encoding = true;
    static float finalSize = 16f;

    /// <summary>Recomputes the final font size from the size and scale that were loaded.</summary>
    public static void Update(bool request)
    {
        finalSize = fontSize * fontScale;
    }

    /// <summary>Removes NGUI's markup: colours [rrggbb]/[rrggbbaa], [-], [b], [i], [u], [s], [c], [sub], [sup], [url=...] and their ends.</summary>
    public static string StripSymbols(string text)
    {
        if (text == null) return null;
        StringBuilder sb = new StringBuilder(text.Length);
        int i = 0;
        while (i < text.Length)
        {
            if (text[i] == '[')
            {
                int close = text.IndexOf(']', i + 1);
                if (close > i && IsSymbol(text.Substring(i + 1, close - i - 1)))
                {
                    i = close + 1;
                    continue;
                }
            }
            sb.Append(text[i]);
            ++i;
        }
        return sb.ToString();
    }

    static bool IsSymbol(string inner)
    {
        switch (inner)
        {
            case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
            case "c": case "/c": case "sub": case "/sub": case "sup": case "/sup": case "/url":
                return true;
        }
        if (inner.StartsWith("url=")) return true;
        if (inner.Length == 6 || inner.Length == 8)
        {
            for (int i = 0; i < inner.Length; ++i)
            {
                if (System.Uri.IsHexDigit(inner[i]) == false) return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wraps the text at word boundaries to regionWidth (a word longer than a line is cut). Lines
    /// past maxLines or past regionHeight are dropped; returns true when the whole text fits.
    /// </summary>
    public static bool WrapText(string text, out string finalText, bool keepCharCount, bool wrapLineColors, bool useEllipsis = false)
    {
        if (string.IsNullOrEmpty(text))
        {
            finalText = "";
            return true;
        }

        Update(false);
        float lineHeight = finalSize + spacingY;
        int heightLines = (lineHeight > 0f) ? Mathf.Max(1, (int)((regionHeight + spacingY) / lineHeight)) : int.MaxValue;
        int allowedLines = (maxLines > 0) ? Mathf.Min(maxLines, heightLines) : heightLines;

        StringBuilder sb = new StringBuilder(text.Length + 16);
        int lines = 1;
        float lineWidth = 0f;
        int lineStart = 0;
        int lastSpace = -1;
        bool fits = true;

        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];
            if (ch == '\n')
            {
                if (lines >= allowedLines) { fits = false; break; }
                sb.Append(ch);
                ++lines;
                lineWidth = 0f;
                lineStart = sb.Length;
                lastSpace = -1;
                continue;
            }

            float w = GetGlyphWidth(ch);
            if (lineWidth + w > regionWidth && sb.Length > lineStart)
            {
                if (lines >= allowedLines) { fits = false; break; }
                ++lines;
                if (ch == ' ')
                {
                    // The space that would overflow becomes the line break.
                    sb.Append('\n');
                    lineWidth = 0f;
                    lineStart = sb.Length;
                    lastSpace = -1;
                    continue;
                }
                if (lastSpace >= lineStart)
                {
                    // Break at the last space of the line; the word after it moves down.
                    sb[lastSpace] = '\n';
                    lineStart = lastSpace + 1;
                    lineWidth = MeasureRange(sb, lineStart, sb.Length);
                }
                else
                {
                    sb.Append('\n');
                    lineStart = sb.Length;
                    lineWidth = 0f;
                }
                lastSpace = -1;
            }
            if (ch == ' ') lastSpace = sb.Length;
            sb.Append(ch);
            lineWidth += w;
        }

        finalText = sb.ToString();
        if (!fits && useEllipsis && finalText.Length > 0)
        {
            finalText = finalText.Substring(0, Mathf.Max(0, finalText.Length - 3)) + "...";
        }
        return fits;
    }

    static float MeasureRange(StringBuilder sb, int start, int end)
    {
        float w = 0f;
        for (int i = start; i < end; ++i) w += GetGlyphWidth(sb[i]);
        return w;
    }

    internal static float GetGlyphWidth(char ch)
    {
        if (bitmapFont != null && bitmapFont.bmFont != null)
        {
            BMGlyph glyph = bitmapFont.bmFont.GetGlyph(ch);
            if (glyph != null)
            {
                int size = Mathf.Max(1, bitmapFont.bmFont.charSize);
                return glyph.advance * finalSize / size + spacingX;
            }
        }
        bool wide = ch >= 0x1100 && (ch <= 0x115F || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3) || (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFF00 && ch <= 0xFF60));
        return (wide ? finalSize : finalSize * 0.5f) + spacingX;
    }

    internal static float CalculatePrintedWidth(string text, int start, int end)
    {
        float w = 0f;
        for (int i = start; i < end && i < text.Length; ++i) w += GetGlyphWidth(text[i]);
        return w;
    }

    /// <summary>How many leading characters must be skipped for the rest to fit in rectWidth.</summary>
    internal static int CalculateOffsetToFit(string text)
    {
        if (string.IsNullOrEmpty(text) || rectWidth < 1) return 0;
        Update(false);
        int index = text.Length - 1;
        float remaining = rectWidth;
        while (index > 0 && remaining > 0f)
        {
            remaining -= GetGlyphWidth(text[index--]);
        }
        if (remaining < 0f) ++index;
        return index;
    }
}
