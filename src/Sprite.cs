using System;
using System.Collections;
using UnityEngine;

public class Sprite : FlashElement
{
    /// <summary>
    /// A squared threshold, equal to 0.075 squared.
    /// </summary>
    public const float kMinimumScaleSq = 0.005625f;

    public int symbol;
    public int zOrder;
    public float alpha;
    public bool visible;
    [HideInInspector]
    public bool clickEnabled;

    public bool DBG_DrawRect;

    private SpriteBatch mBatch;

    internal Transform mRoot;
    /// <summary>
    /// Set by Toggle(false): the layer's track shows the sprite again only after Toggle(true).
    /// </summary>
    internal bool mToggledOff;

    /// <summary>
    /// Stores the batch; the object is active only while it has one.
    /// </summary>
    internal void Initialize(SpriteBatch batch)
    {
        mBatch = batch;
        gameObject.SetActive(mBatch != null);
        mRoot = transform;
    }

    public override void EnableRendering(bool enable)
    {
 
    }

    /// <summary>
    /// Size in canvas pixels before scaling.
    /// </summary>
    public float width;
    public float height;
    public float BorderLeft, BorderRight, BorderUp, BorderDown;
    /// <summary>
    /// Replaces the atlas sheet when set (e.g. a loading background).
    /// </summary>
    [NonSerialized]
    public Texture2D texture;

    public float Width { get { return width * Mathf.Abs(transform.lossyScale.x); } }
    public float Height { get { return height * Mathf.Abs(transform.lossyScale.y); } }

    public Anim anim { get { return GetComponentInParent<Anim>(); } }

    /// <summary>
    /// The track its anim plays now.
    /// </summary>
    public int track { get { return anim.currentTrackIndex; } }

    public bool toggle
    {
        get { return visible; }
        set { Toggle(value); }
    }

    public void Toggle(bool show)
    {
        mToggledOff = !show;
        visible = show;
    }

    /// <summary>
    /// Zero while hidden.
    /// </summary>
    public float GetAlpha()
    {
        return visible ? alpha : 0f;
    }

    /// <summary>
    /// Takes on another sprite's symbol and name, as a text slot shows a glyph sprite.
    /// </summary>
    public void Display(Sprite other)
    {
        symbol = other.symbol;
        name = other.name;
    }

    /// <summary>
    /// Steps the named track of this sprite's layer, one step a frame, onto frame.renderer (or this
    /// sprite): visibility and alpha, and the transform unless spriteOnly, then loop more times.
    /// </summary>
    public IEnumerator Play(AnimFrame frame)
    {
        AnimLayer layer = GetComponentInParent<AnimLayer>();
        AnimTrack track = layer == null ? null : Array.Find(layer.tracks, t => t.name == frame.track);
        if (track == null) yield break;
        Sprite target = frame.renderer != null ? frame.renderer : this;
        if (target != this) target.Display(this);
        for (int pass = 0; pass <= frame.loop; ++pass)
        {
            for (float t = 0f; t <= track.length; t += Time.deltaTime)
            {
                AnimNode node = track.nodes.GetValue(t);
                target.visible = node != null;
                if (node != null)
                {
                    target.alpha = node.color.a;
                    if (!frame.spriteOnly)
                    {
                        target.transform.localPosition = node.position;
                        target.transform.localScale = node.scale;
                    }
                }
                yield return null;
            }
        }
    }
}
