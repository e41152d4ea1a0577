/*
 * Groups an atlas's sprites and the text fields under one object and draws them with one material
 * made from the atlas sheet. Awake binds the Anim and Atlas first, then makes the renderer and
 * material, collects sprites by symbol and finds the text fields. Start initializes the text
 * fields and redraws them on orientation changes, and OnDestroy unsubscribes and destroys the
 * material. Reset, Add, Set and Build swap the sprite list for an explicit one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpriteBatch : MonoBehaviour
{  
    public Shader shader;
    public int renderQueue;
    public bool autoUpdate;
    public bool isActive;
    public float canvasWidth;
    public float canvasHeight;
    [HideInInspector]
    public float alpha;

    internal Atlas mAtlas;
    private Sprite[] mSprites;
    private TextField[] mTextFields;

    private Mesh mMesh;
    private MeshRenderer mRenderer;
    /// <summary>
    /// Read by the indexer, which throws for a missing name; Reinitialize sets it to null.
    /// </summary>
    private Dictionary<string, Sprite> mSpriteDict;
    private Dictionary<string, TextField> mFieldDict;
    private Anim mAnim;
    private Material mMaterial;
    private List<Sprite> mPending = new List<Sprite>();
    /// <summary>
    /// SetMatrix replaces it; Translate applies an offset after it.
    /// </summary>
    private Matrix4x4 mMatrix = Matrix4x4.identity;

    public Sprite this[string name]
    {
        get { return mSpriteDict[name]; }
    }

    /// <summary>
    /// Collects sprites from direct children and from the children of a "spriteroot" child, ordered
    /// by symbol. Symbols outside the atlas are skipped, and a repeated symbol logs a warning and
    /// replaces the earlier sprite, so e.g. symbols 4, 1, 4 give the list [1, second 4].
    /// </summary>
    public void RefreshSpriteList() {
        // Without an atlas, the current list is kept.
        if (mAtlas == null) {
            return;
        }
        var symbolToSprite = new SortedDictionary<int, Sprite>();
        int i = 0;
        Action<Transform> addSprites = delegate(Transform t) {              
            var sprite = t.GetComponent<Sprite>();
            if (sprite != null) {
                if (sprite.symbol >= mAtlas.symbols.Length) {
                    return;
                }
                if (symbolToSprite.ContainsKey(sprite.symbol)) {
                    Debug.LogWarning("duplicate sprites added.");
                }
                // Initializing with this batch activates the sprite, even one later replaced by a
                // duplicate.
                sprite.Initialize(this);
                symbolToSprite[sprite.symbol] = sprite;
                ++i;
            }
        };
        foreach (Transform t in transform) {
            addSprites(t);
            if (t.name == "spriteroot") {
                foreach (Transform spriteInRoot in t) {
                    addSprites(spriteInRoot);
                }
            }
        }
        mSprites = new Sprite[symbolToSprite.Count];
        i = 0;
        foreach (var entry in symbolToSprite) {
            mSprites[i] = entry.Value;
            ++i;
        }
    }

    public void Activate(bool active)
    {
        // In the editor with autoUpdate on, activation requests are ignored.
        if (Application.isEditor && autoUpdate)
        {
            return;
        }
        isActive = active;
        mRenderer.enabled = active;
    }

    public void SetCanvasSize(int w, int h)
    {
        canvasWidth = (float)w;
        canvasHeight = (float)h;


        if (mTextFields != null)
        {
            foreach (TextField field in mTextFields)
            {
                field.SetCanvasSize(w, h);
            }
        }
        if (mSprites != null)
        {
            foreach (Sprite sprite in mSprites)
            {
                // Sprites are re-initialized with this batch, which activates each of them.
                sprite.Initialize(this);
            }
        }
    }

    public void Reinitialize()
    {
        mSpriteDict = null;
    }

    private void Awake()
    {
        // Runs first because it sets mAtlas, whose texture sheet the material needs.
        InitializeAnim();

        // Collect available components.
        mRenderer = GetComponent<MeshRenderer>();
        if (mRenderer == null)
        {
            mRenderer = gameObject.AddComponent<MeshRenderer>();
        }

        // Mesh material-related stuff.
        mMaterial = new Material(shader);
        mMaterial.SetTexture("_MainTex", mAtlas.textureSheet);
        mMaterial.renderQueue = renderQueue;
        // DontSave keeps the runtime material out of saved data; OnDestroy destroys it.
        mMaterial.hideFlags = HideFlags.DontSave;
        mRenderer.material = mMaterial;

        // Mesh-related stuff.
        RefreshSpriteList();
        InitializeMeshComponents();
        InitializeMesh();
    }

    private void Start()
    {
        ScreenRotator.OnOrientationSettled.Listen(OnOrientationChanged);
        if (mTextFields != null)
        {
            foreach (TextField textField in mTextFields)
            {
                // Text fields are initialized here with this batch, which gives them its render
                // queue.
                textField.Initialize(this);
            }
        }
    }

    private void OnDestroy()
    {
        ScreenRotator.OnOrientationSettled.Ignore(OnOrientationChanged);
        Destroy(mMaterial);
    }

    private void OnOrientationChanged(ScreenRotator.Orientation orientation)
    {
        if (mTextFields != null)
        {
            foreach (TextField t in mTextFields)
            {
                t.Update();
            }
        }
    }

    private void Update()
    {
        UpdateMesh();
    }

    private void InitializeSprites()
    {

    }

    private void InitializeMeshComponents()
    {
        mTextFields = GetComponentsInChildren<TextField>(true);
    }

    private void InitializeMesh()
    {

    }

    private void InitializeAnim()
    {
        mAtlas = GetComponent<Atlas>();
        mAnim = GetComponent<Anim>();
        if (mAnim != null)
        {
            mAnim.Initialize(this);
        }
    }

    /// <summary>
    /// Reset, Add and Build rebuild the batch from a given list of sprites instead of its children.
    /// </summary>
    public void Reset()
    {
        mPending.Clear();
    }

    public void Add(Sprite sprite)
    {
        mPending.Add(sprite);
    }

    /// <summary>
    /// Replaces the index-th sprite of the list (or appends it) and rebuilds.
    /// </summary>
    public void Set(int index, Sprite sprite)
    {
        // An index past the end appends: with 3 pending, Set(5, s) puts s at index 3.
        if (index < mPending.Count) mPending[index] = sprite;
        else mPending.Add(sprite);
        Build();
    }

    /// <summary>
    /// A sprite with its own texture puts it on the batch's material.
    /// </summary>
    public void Build()
    {
        mSprites = mPending.ToArray();
        foreach (Sprite sprite in mSprites)
        {
            // The last sprite with its own texture decides the material's texture; every sprite is
            // made visible.
            if (sprite.texture != null) mMaterial.SetTexture("_MainTex", sprite.texture);
            sprite.visible = true;
        }
    }

    public void SetMatrix(Matrix4x4 matrix)
    {
        mMatrix = matrix;
    }

    public void Translate(Vector3 offset)
    {
        // The offset is applied after the current matrix, as T(offset) * old.
        mMatrix = Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one) * mMatrix;
    }

    public void UpdateMesh()
    {

    }
}
