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
    /// Activates the object only when a batch is already stored. The batch argument itself is never
    /// stored, so from here mBatch stays null.
    /// </summary>
    internal void Initialize(SpriteBatch batch)
    {
        gameObject.SetActive(mBatch != null);
        mRoot = transform;
    }

    public override void EnableRendering(bool enable)
    {
 
    }
}
