/*
 * Glyph holds a letter, its UV rectangle and drawn width; FontAtlas holds the glyphs together with
 * the font's texture, size and ascent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Glyph
{
    public string letter;
    public float u0;
    public float u1;
    public float v0;
    public float v1;
    public float actualWidth;
}

public class FontAtlas : MonoBehaviour
{
    private const int kAsciiStart = 32;
    private const int kAsciiEnd = 127;

    public int fontSize;
    public float ascent;
    public Glyph[] glyphs;
    public Texture2D image;
    private Dictionary<char, Glyph> mDict;

    public void SortGlyphs()
    {
        // Sorts the glyphs in place by their letter string.
        Array.Sort(glyphs, (x, y) => x.letter.CompareTo(y.letter));
    }
}
