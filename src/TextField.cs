/*
 * Draws a string as a mesh with one textured quad per character, taken from a FontAtlas. Awake
 * makes sure a renderer and a filter exist. Initialize, called by the owner, builds a new material
 * and mesh and disables the component. DrawText then splits the text into lines, rebuilds the
 * triangle list when the character count or lines change, and lays out vertices and UVs for the
 * chosen alignment. An orientation change redraws the stored text. Lines sit 2 × ascent apart,
 * scaled by fontSize over font.fontSize.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class TextField : FlashElement
{
    public enum Alignment
    {
        Left,
        Right,
        Center
    }

    private const string kFixedWidthString = "0";
    private const char kFixedWidthChar = '0';

    public Alignment alignment;
    public string text;
    public float width;
    /// <summary>
    /// Above zero, lines wrap through SplitWidthLimit with this limit; otherwise text splits only
    /// at '\n'.
    /// </summary>
    public int multilineLimit;
    public FontAtlas font;
    /// <summary>
    /// Drawn size; vertices are scaled by fontSize / font.fontSize, e.g. 24 on a 48 font gives 0.5.
    /// </summary>
    public int fontSize;
    public Shader shader;
    public float canvasWidth;
    public float canvasHeight;
    /// <summary>
    /// Each character takes font.fontSize units instead of the glyph's width.
    /// </summary>
    public bool fixedWidth;

    [System.NonSerialized]
    public Transform Root;

    private float mFontScale;
    private Material mMaterial;
    private MeshRenderer mRenderer;
    private MeshFilter mFilter;
    private Mesh mMesh;
    /// <summary>
    /// Character count the triangle list was built for; the vertex arrays are sized from it.
    /// </summary>
    private int mTextLength;
    /// <summary>
    /// Lines of the last rebuild, compared against new text.
    /// </summary>
    private string[] mLines;
    private int[] mTris;

    /// <summary>
    /// The character slot sprites of a sprite-drawn field, in child order.
    /// </summary>
    public Sprite[] chars
    {
        // Fetched anew on each read, inactive children included.
        get { return GetComponentsInChildren<Sprite>(true); }
    }

    public override void EnableRendering(bool enable)
    {

    }

    private void Awake()
    {
        mRenderer = GetComponent<MeshRenderer>();
        if (mRenderer == null)
        {
            mRenderer = gameObject.AddComponent<MeshRenderer>();
        }
        mFilter = GetComponent<MeshFilter>();
        if (mFilter == null)
        {
            // Added when missing, so Initialize always has a renderer and a filter to assign to.
            mFilter = gameObject.AddComponent<MeshFilter>();
        }
    }

    private void Start()
    {
        ScreenRotator.OnOrientationSettled.Listen(OnOrientationChanged);
    }

    private void OnDestroy()
    {
        ScreenRotator.OnOrientationSettled.Ignore(OnOrientationChanged);
        Destroy(mMaterial);
        // The material and mesh are made per field in Initialize, so the field destroys them.
        Destroy(mMesh);
    }

    private void OnOrientationChanged(ScreenRotator.Orientation orientation)
    {
        Update();
    }

    /// <summary>
    /// Unity would call this every frame while the component is enabled, but Initialize disables
    /// it, so redraws come from explicit calls such as the orientation handlers.
    /// </summary>
    internal void Update()
    {
        DrawText(text);
    }

    /// <summary>
    /// Builds a fresh material and mesh on every call, destroying the previous ones. A null font
    /// aborts after Root is set, leaving the field undrawn.
    /// </summary>
    internal void Initialize(SpriteBatch spriteBatch)
    {
        Root = transform;
        if (font == null)
        {
            DBG.Error("[TextField] " + name + " has no font!!");
            return;
        }

        // Mesh material-related stuff.
        Destroy(mMaterial);
        mMaterial = new Material(shader);
        mMaterial.SetTexture("_MainTex", font.image);
        mMaterial.hideFlags = HideFlags.DontSave;
        mRenderer.material = mMaterial;

        // Mesh initialization.
        Destroy(mMesh);
        mMesh = new Mesh();
        mMesh.hideFlags = HideFlags.DontSave;
        mFilter.mesh = mMesh;
        UnityEngine.Debug.Log("fixwidth = " + fixedWidth);

        // Component diabled by default.
        enabled = false;

        // Set render queue to sprite root
        if (spriteBatch != null)
        {
            // Without a batch, the material keeps the shader's own render queue.
            mMaterial.renderQueue = spriteBatch.renderQueue;
        }
    }

    public void SetCanvasSize(int w, int h)
    {
        canvasWidth = (float)w;
        canvasHeight = (float)h;
    }

    public void DrawText(string atext)
    {
        // Root doubles as the initialized flag: it is set first thing in Initialize.
        if (Root == null)
        {
            DBG.Error("[TextField] " + name + ": Initialize() should be called before DrawText()");
            return;
        }
        else if (font == null)
        {
            DBG.Error("[TextField] " + name + ": font is missing!");
            return;
        }
        // Stored so later redraws repeat the same text.
        text = atext;

        // Split text into lines.
        string[] lines;
        if (multilineLimit > 0)
        {
            lines = text.SplitWidthLimit('\n', LanguagePack.MULTILINE_BREAK, multilineLimit);
        }
        else
        {
            lines = text.Split('\n');
        }
        int numLines = lines.Length;
        mFontScale = (float)fontSize / (float)font.fontSize;

        // Compute element count in boundary planes (besides the static sprite for alignment).
        int planesCount = 0;
        foreach (string s in lines)
        {
            // Counts characters across lines, with line breaks excluded: "ab\ncd" gives 2 lines
            // and 4 quads.
            planesCount += s.Length;
        }


        // fill triangles - totalcount * 6.
        if (mTris == null)
        {
            _FillTriangles(planesCount);
            mLines = lines;
        }

        // When mesh should be redrawn.
        else if (mTextLength != planesCount || mLines.Length != lines.Length ||
            (lines.Length > 0 && mLines[0] != lines[0]))
        {
            // Clearing the mesh first lets the new vertex count differ from the old triangle list.
            // Changing only later lines, e.g. "ab\ncd" to "ab\nce", keeps the triangles, which
            // depend only on the count.
            mFilter.mesh.Clear();
            _FillTriangles(planesCount);
            mLines = lines;
        }

        // Vertices and UVs are laid out on every draw.
        {
            switch (alignment)
            {
                case Alignment.Center:
                    _RecalculateMeshCenter(lines);
                    break;
                case Alignment.Left:
                    _RecalculateMeshLeft(lines);
                    break;
                case Alignment.Right:
                    _RecalculateMeshRight(lines);
                    break;
            }
            // Triangles are assigned after the vertices, so every index is within the new vertex
            // array.
            mMesh.triangles = mTris;
        }      
    }

    private void _FillTriangles(int length)
    {
        mTextLength = length;
        mTris = new int[mTextLength * 6];
        for (int i = 0; i < mTextLength; ++i)
        {
            // Quad vertices come as top-left, top-right, bottom-left, bottom-right; the third
            // character (i = 2) gets indices 8, 9, 11, 9, 10, 11.
            mTris[6 * i] = 4 * i;
            mTris[6 * i + 1] = 4 * i + 1;
            mTris[6 * i + 2] = 4 * i + 3;
            mTris[6 * i + 3] = 4 * i + 1;
            mTris[6 * i + 4] = 4 * i + 2;
            mTris[6 * i + 5] = 4 * i + 3;
        }
    }

    private void _RecalculateMeshCenter(string[] lines)
    {
        int index = 0;
        Vector3[] vertices = new Vector3[4 * mTextLength]; // 4 vertices on each letter.
        Vector2[] uv = new Vector2[4 * mTextLength];
        char[] codes = new char[mTextLength];

        // Calculate left start position of sentence.
        float y0 = -font.ascent * (lines.Length - 1);
        // y0 starts at -ascent × (lines − 1) and rises by 2 × ascent a line, so with ascent 10 two
        // lines start at -10 and 10, each quad spanning y0 to y0 + ascent.
        foreach (string line in lines)
        {
            // Calculate the left start position of line.   
            var sum = (fixedWidth ? line.Length * font.fontSize : line.MeasureWidth(font));
            // Each line is centred on x = 0: a fixed-width "abc" on a 32 font is 96 wide and
            // starts at -48.
            float x0 = -sum * 0.5f;

            // Boundary-calculation for each letter
            for (int j = 0; j < line.Length; ++j)
            {
                char letter = line[j];
                Glyph glyph = font.glyphs.GetValue<Glyph>(letter);

                float w = fixedWidth ? font.fontSize : glyph.actualWidth;
                float x1 = x0 + w;

                vertices[4 * index] = new Vector3(x0, font.ascent + y0) * mFontScale;
                vertices[4 * index + 1] = new Vector3(x1, font.ascent + y0) * mFontScale;
                vertices[4 * index + 2] = new Vector3(x0, y0) * mFontScale;
                vertices[4 * index + 3] = new Vector3(x1, y0) * mFontScale;

                // UVs widen by the width's excess over the font size, half on each side: w 40 on a
                // 32 font adds 0.125 per side, and fixed width adds nothing.
                float deltaX = (w - font.fontSize) * 0.5f / font.fontSize;

                uv[4 * index] = new Vector2(glyph.u0 - deltaX, glyph.v0);
                uv[4 * index + 1] = new Vector2(glyph.u1 + deltaX, glyph.v0);
                uv[4 * index + 2] = new Vector2(glyph.u0 - deltaX, glyph.v1);
                uv[4 * index + 3] = new Vector2(glyph.u1 + deltaX, glyph.v1);

                codes[index] = letter;
                x0 = x1;
                index++;
            }

            y0 += font.ascent * 2;
        }
        // No Clear here: once triangles exist, a changed character count has already made DrawText
        // clear the mesh.
        mMesh.vertices = vertices;
        mMesh.uv = uv;
    }

    private void _RecalculateMeshLeft(string[] lines)
    {
        int index = 0;
        Vector3[] vertices = new Vector3[4 * mTextLength]; // 4 vertices on each letter.
        Vector2[] uv = new Vector2[4 * mTextLength];
        char[] codes = new char[mTextLength];

        // Calculate the reference line.
        float x0max = 0.0f;
        foreach (string line in lines)
        {
            var sum = (fixedWidth ? line.Length * font.fontSize : line.MeasureWidth(font));
            // For non-negative widths x0max stays 0, so each line starts at x = 0.
            x0max = Mathf.Max(x0max, -sum);
        }

        // Calculate left start position of sentence.
        float y0 = -font.ascent * lines.Length + font.ascent;
        // y0 starts at -ascent × (lines − 1), as in the centred layout: three lines with ascent 10
        // sit at -20, 0 and 20.
        foreach (string line in lines)
        {
            // Calculate the left start position of line.
            float x0 = x0max;

            // Boundary-calculation for each letter
            for (int j = 0; j < line.Length; ++j)
            {
                char letter = line[j];
                Glyph glyph = font.glyphs.GetValue<Glyph>(letter);

                float w = fixedWidth ? font.fontSize : glyph.actualWidth;
                float x1 = x0 + w;

                vertices[4 * index] = new Vector3(x0, font.ascent + y0) * mFontScale;
                vertices[4 * index + 1] = new Vector3(x1, font.ascent + y0) * mFontScale;
                vertices[4 * index + 2] = new Vector3(x0, y0) * mFontScale;
                vertices[4 * index + 3] = new Vector3(x1, y0) * mFontScale;

                float deltaX = (w - font.fontSize) * 0.5f / font.fontSize;

                uv[4 * index] = new Vector2(glyph.u0 - deltaX, glyph.v0);
                uv[4 * index + 1] = new Vector2(glyph.u1 + deltaX, glyph.v0);
                uv[4 * index + 2] = new Vector2(glyph.u0 - deltaX, glyph.v1);
                uv[4 * index + 3] = new Vector2(glyph.u1 + deltaX, glyph.v1);

                codes[index] = letter;
                x0 = x1;
                index++;
            }

            y0 += font.ascent * 2;
        }

        // Call before vertices / uv update.
        mMesh.Clear();
        // Clearing first drops the old triangles, so vertex arrays of any size can be set;
        // DrawText reassigns the triangles afterwards.
        mMesh.vertices = vertices;
        mMesh.uv = uv;
    }

    /// <summary>
    /// Like _RecalculateMeshLeft, but each line ends at x = 0.
    /// </summary>
    private void _RecalculateMeshRight(string[] lines)
    {
        int index = 0;
        Vector3[] vertices = new Vector3[4 * mTextLength];
        Vector2[] uv = new Vector2[4 * mTextLength];

        float y0 = -font.ascent * lines.Length + font.ascent;
        foreach (string line in lines)
        {
            // Each line ends at x = 0: "ab" measuring 30 spans -30 to 0.
            float x0 = -(fixedWidth ? line.Length * font.fontSize : line.MeasureWidth(font));
            for (int j = 0; j < line.Length; ++j)
            {
                Glyph glyph = font.glyphs.GetValue<Glyph>(line[j]);

                float w = fixedWidth ? font.fontSize : glyph.actualWidth;
                float x1 = x0 + w;

                vertices[4 * index] = new Vector3(x0, font.ascent + y0) * mFontScale;
                vertices[4 * index + 1] = new Vector3(x1, font.ascent + y0) * mFontScale;
                vertices[4 * index + 2] = new Vector3(x0, y0) * mFontScale;
                vertices[4 * index + 3] = new Vector3(x1, y0) * mFontScale;

                float deltaX = (w - font.fontSize) * 0.5f / font.fontSize;

                uv[4 * index] = new Vector2(glyph.u0 - deltaX, glyph.v0);
                uv[4 * index + 1] = new Vector2(glyph.u1 + deltaX, glyph.v0);
                uv[4 * index + 2] = new Vector2(glyph.u0 - deltaX, glyph.v1);
                uv[4 * index + 3] = new Vector2(glyph.u1 + deltaX, glyph.v1);

                x0 = x1;
                index++;
            }

            y0 += font.ascent * 2;
        }

        // Cleared for the same reason as in the left layout.
        mMesh.Clear();
        mMesh.vertices = vertices;
        mMesh.uv = uv;
    }
}
