using System.Collections.Generic;

/// String and glyph helpers for laying out text with a FontAtlas.
public static class TextExtension
{
    /// <summary>
    /// Width of the text in font pixels: the sum of its glyphs' advance widths.
    /// </summary>
    public static float MeasureWidth(this string text, FontAtlas font)
    {
        float width = 0f;
        foreach (char c in text)
        {
            Glyph glyph = font.glyphs.GetValue<Glyph>(c);
            if (glyph != null) width += glyph.actualWidth;
        }
        return width;
    }

    /// <summary>
    /// Splits on separator, then wraps every line longer than limit characters at the last
    /// lineBreak that keeps it within the limit (dropping that lineBreak), or cuts it at the limit.
    /// </summary>
    public static string[] SplitWidthLimit(this string text, char separator, string lineBreak, int limit)
    {
        List<string> lines = new List<string>();
        foreach (string part in text.Split(separator))
        {
            string rest = part;
            while (rest.Length > limit)
            {
                int cut = rest.LastIndexOf(lineBreak, limit, limit + 1);
                if (cut > 0)
                {
                    lines.Add(rest.Substring(0, cut));
                    rest = rest.Substring(cut + lineBreak.Length);
                }
                else
                {
                    lines.Add(rest.Substring(0, limit));
                    rest = rest.Substring(limit);
                }
            }
            lines.Add(rest);
        }
        return lines.ToArray();
    }

    /// <summary>
    /// The glyph for a letter, by binary search over glyphs sorted as FontAtlas.SortGlyphs sorts
    /// them; null when the font lacks it.
    /// </summary>
    public static T GetValue<T>(this T[] glyphs, char letter) where T : Glyph
    {
        string key = letter.ToString();
        int lo = 0, hi = glyphs.Length - 1;
        while (lo <= hi)
        {
            int mid = (lo + hi) / 2;
            int cmp = glyphs[mid].letter.CompareTo(key);
            if (cmp == 0) return glyphs[mid];
            if (cmp < 0) lo = mid + 1;
            else hi = mid - 1;
        }
        return null;
    }
}
