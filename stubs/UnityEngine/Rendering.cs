// Engine stand-in (not Unity): rendering data (Shader, Material, textures, Mesh, renderers, Camera, Light, Graphics); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();
        public int renderQueue = 2000;
        public bool isSupported => true;
        Shader(string name) { this.name = name; }
        // Every shader name is "in the build": one Shader per name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // In Unity, Find gives null for a shader it does not know. Here any non-null name gets
            // a Shader, and later calls with that name return the same instance unless it has been
            // destroyed.
            if (!sShaders.TryGetValue(name, out var s) || !s) sShaders[name] = s = new Shader(name);
            return s;
        }
        static readonly Dictionary<string, float> sGlobalFloats = new Dictionary<string, float>();
        public static void SetGlobalFloat(string name, float value) { sGlobalFloats[name] = value; }
        public static float GetGlobalFloat(string name) => sGlobalFloats.TryGetValue(name, out var v) ? v : 0f;
    }

    public class Material : Object
    {
        sealed class Props
        {
            public Dictionary<string, Color> colors = new Dictionary<string, Color>();
            public Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
            public Props Clone() => new Props
            {
                colors = new Dictionary<string, Color>(colors), vectors = new Dictionary<string, Vector4>(vectors),
                floats = new Dictionary<string, float>(floats), textures = new Dictionary<string, Texture>(textures)
            };
        }
        Props mProps = new Props();
        Material mPropsOwner;   // copy-on-write, so a MemberwiseClone (Instantiate) never shares the tables
        internal object mInstanceOwner; // the renderer that made (or was given) this instance
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { mPropsOwner = this; this.shader = shader; if (shader) renderQueue = shader.renderQueue; }
        public Material(Material source) { mPropsOwner = this; CopyPropertiesFromMaterial(source); name = source.name; }

        Props W() { if (mPropsOwner != this) { mProps = mProps.Clone(); mPropsOwner = this; } return mProps; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader; renderQueue = mat.renderQueue;
            mProps = mat.mProps.Clone(); mPropsOwner = this;
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public void SetColor(string name, Color value) => W().colors[name] = value;
        // An unset colour reads as white (most shaders' default tint).
        public Color GetColor(string name) => mProps.colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetVector(string name, Vector4 value) => W().vectors[name] = value;
        public Vector4 GetVector(string name) => mProps.vectors.TryGetValue(name, out var v) ? v : default(Vector4);
        public void SetFloat(string name, float value) => W().floats[name] = value;
        public float GetFloat(string name) => mProps.floats.TryGetValue(name, out var f) ? f : 0f;
        public void SetInt(string name, int value) => SetFloat(name, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetTexture(string name, Texture value) => W().textures[name] = value;
        public Texture GetTexture(string name) => mProps.textures.TryGetValue(name, out var t) ? t : null;
        public void SetTextureOffset(string name, Vector2 v) { var s = GetVector(name + "_ST"); SetVector(name + "_ST", new Vector4(s.x, s.y, v.x, v.y)); }
        public Vector2 GetTextureOffset(string name) { var s = GetVector(name + "_ST"); return new Vector2(s.z, s.w); }
        public void SetTextureScale(string name, Vector2 v) { var s = GetTextureOffset(name); SetVector(name + "_ST", new Vector4(v.x, v.y, s.x, s.y)); }
        public Vector2 GetTextureScale(string name) => mProps.vectors.TryGetValue(name + "_ST", out var v) ? new Vector2(v.x, v.y) : Vector2.one;
        // No renderer: a pass can be set when the material has a supported shader.
        public bool SetPass(int pass) => shader != null && shader.isSupported && pass >= 0;
        /// <summary>
        /// True only for names that have been set on this material. Unity instead checks whether
        /// the material's shader declares the property, even when the property was never set.
        /// </summary>
        public bool HasProperty(string name) => mProps.colors.ContainsKey(name) || mProps.vectors.ContainsKey(name) || mProps.floats.ContainsKey(name) || mProps.textures.ContainsKey(name);
    }

    public sealed class MaterialPropertyBlock { }

    // No renderer: immediate draws do nothing.
    public static class Graphics
    {
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex) { }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] mPixels;
        Texture2D mPixelsOwner;
        public Texture2D(int width, int height) { this.width = width; this.height = height; mPixels = new Color[width * height]; mPixelsOwner = this; }
        /// <summary>
        /// Out-of-range coordinates are always clamped to the nearest edge pixel here. Unity clamps
        /// or repeats them according to the texture's wrap mode, which is Repeat by default.
        /// </summary>
        public Color GetPixel(int x, int y) => mPixels.Length == 0 ? default(Color) : mPixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            if (mPixelsOwner != this) { mPixels = (Color[])mPixels.Clone(); mPixelsOwner = this; }
            mPixels[y * width + x] = c;
        }
        public Color[] GetPixels() => (Color[])mPixels.Clone();
        public void SetPixels(Color[] colors) { mPixels = (Color[])colors.Clone(); mPixelsOwner = this; }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        bool mCreated;
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        /// <summary>
        /// Create only raises a flag and always returns true. Unlike Unity, it allocates no GPU
        /// storage.
        /// </summary>
        public bool Create() => mCreated = true;
        public void Release() => mCreated = false;
        public bool IsCreated() => mCreated;
    }

    public class Mesh : Object
    {
        // Arrays are copied in and out, as Unity does, so no two meshes share them.
        Vector3[] mVertices = new Vector3[0], mNormals = new Vector3[0];
        Vector2[] mUv = new Vector2[0], mUv2 = new Vector2[0];
        Color[] mColors = new Color[0];
        Vector4[] mTangents = new Vector4[0];
        int[] mTriangles = new int[0];
        public Bounds bounds;

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
        /// <summary>
        /// Bounds are refreshed here when vertices are assigned and not when triangles are, and
        /// they cover every vertex, referenced or not. Unity recalculates bounds when the triangle
        /// array is assigned.
        /// </summary>
        public Vector3[] vertices { get { return Copy(mVertices); } set { mVertices = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get { return Copy(mNormals); } set { mNormals = Copy(value); } }
        public Vector2[] uv { get { return Copy(mUv); } set { mUv = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(mUv2); } set { mUv2 = Copy(value); } }
        public Color[] colors { get { return Copy(mColors); } set { mColors = Copy(value); } }
        public Vector4[] tangents { get { return Copy(mTangents); } set { mTangents = Copy(value); } }
        public int[] triangles { get { return Copy(mTriangles); } set { mTriangles = Copy(value); } }
        public int vertexCount => mVertices.Length;

        public void Clear() => Clear(true);
        public void Clear(bool keepVertexLayout)
        {
            mVertices = new Vector3[0]; mNormals = new Vector3[0]; mUv = new Vector2[0]; mUv2 = new Vector2[0];
            mColors = new Color[0]; mTangents = new Vector4[0]; mTriangles = new int[0]; bounds = default(Bounds);
        }
        public void RecalculateBounds()
        {
            if (mVertices.Length == 0) { bounds = default(Bounds); return; }
            Vector3 mn = mVertices[0], mx = mVertices[0];
            foreach (var v in mVertices) { mn = Vector3.Min(mn, v); mx = Vector3.Max(mx, v); }
            bounds = new Bounds((mn + mx) * 0.5f, mx - mn);
        }
        // Area-weighted face normals summed per vertex.
        public void RecalculateNormals()
        {
            var n = new Vector3[mVertices.Length];
            for (int i = 0; i + 2 < mTriangles.Length; i += 3)
            {
                int a = mTriangles[i], b = mTriangles[i + 1], c = mTriangles[i + 2];
                var f = Vector3.Cross(mVertices[b] - mVertices[a], mVertices[c] - mVertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            mNormals = n;
        }
        public void MarkDynamic() { }
        public void Optimize() { }
    }

    public class MeshFilter : Component
    {
        Mesh mMesh;
        bool mOwned;
        public Mesh sharedMesh { get { return mMesh; } set { mMesh = value; mOwned = false; } }
        // Like Unity: the first read copies a shared mesh (or makes an empty one); assigning marks it as this filter's.
        public Mesh mesh
        {
            get
            {
                if (!mMesh) { mMesh = new Mesh(); mOwned = true; }
                else if (!mOwned) { mMesh = (Mesh)Instantiate(mMesh); mOwned = true; }
                return mMesh;
            }
            set { mMesh = value; mOwned = true; }
        }
        internal override void InitClone(GameObject go) { base.InitClone(go); mOwned = false; }
    }

    public class Renderer : Component
    {
        Material[] mMaterials = new Material[0]; // replaced, never written in place
        public bool enabled = true, castShadows = true, receiveShadows = true;
        public int sortingOrder, lightmapIndex = -1;
        public string sortingLayerName = "Default";

        public Material sharedMaterial
        {
            get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
            set { SetSlot0(value); }
        }
        public Material[] sharedMaterials { get { return (Material[])mMaterials.Clone(); } set { mMaterials = value == null ? new Material[0] : (Material[])value.Clone(); } }

        Material Own(Material m)
        {
            if (m == null || ReferenceEquals(m.mInstanceOwner, this)) return m;
            var c = new Material(m) { name = m.name + " (Instance)" };
            c.mInstanceOwner = this;
            return c;
        }
        void SetSlot0(Material m)
        {
            var a = mMaterials.Length > 0 ? (Material[])mMaterials.Clone() : new Material[1];
            a[0] = m;
            mMaterials = a;
        }
        // Like Unity: the first read copies the shared material for this renderer; with none, a default one is made.
        public Material material
        {
            get
            {
                var m = sharedMaterial;
                if (m == null) { m = new Material(Shader.Find("Diffuse")) { name = "Default-Material (Instance)" }; m.mInstanceOwner = this; SetSlot0(m); }
                else if (!ReferenceEquals(m.mInstanceOwner, this)) SetSlot0(m = Own(m));
                return m;
            }
            set { if (value != null) value.mInstanceOwner = this; SetSlot0(value); }
        }
        public Material[] materials
        {
            get
            {
                var a = new Material[mMaterials.Length];
                for (int i = 0; i < a.Length; i++) a[i] = Own(mMaterials[i]);
                mMaterials = a;
                return (Material[])a.Clone();
            }
            set
            {
                mMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                foreach (var m in mMaterials) if (m != null) m.mInstanceOwner = this;
            }
        }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        // No cameras render here: visible means enabled on an active object.
        public bool isVisible => enabled && gameObject.activeInHierarchy;

        internal static Bounds MeshBounds(Transform t, Mesh m)
        {
            if (!m) return new Bounds(t.position, Vector3.zero);
            var b = m.bounds;
            return Collider.WorldBox(t, b.center, b.extents);
        }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds { get { var f = GetComponent<MeshFilter>(); return MeshBounds(transform, f ? f.sharedMesh : null); } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public override Bounds bounds => MeshBounds(transform, sharedMesh);
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] mPositions = new Vector3[0];
        public bool useWorldSpace = true;
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public void SetVertexCount(int count) => Array.Resize(ref mPositions, Math.Max(0, count));
        public int GetVertexCount() => mPositions.Length;
        public void SetPosition(int index, Vector3 position) { var a = (Vector3[])mPositions.Clone(); a[index] = position; mPositions = a; }
        public Vector3 GetPosition(int index) => mPositions[index];
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f, range = 10f, spotAngle = 30f;
        public int cullingMask = -1;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        float mAspect = -1f;

        // The first enabled camera (on an active object) tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public static Camera[] allCameras => Array.FindAll(FindObjectsOfType<Camera>(), c => c.isActiveAndEnabled);

        public int pixelWidth => (int)(rect.width * (targetTexture ? targetTexture.width : Screen.width));
        public int pixelHeight => (int)(rect.height * (targetTexture ? targetTexture.height : Screen.height));
        public Rect pixelRect
        {
            get { float w = targetTexture ? targetTexture.width : Screen.width, h = targetTexture ? targetTexture.height : Screen.height; return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h); }
        }
        public float aspect
        {
            get { return mAspect > 0f ? mAspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
            set { mAspect = value; }
        }
        public void ResetAspect() => mAspect = -1f;
        public void Render() { }

        // Half extents of the view at distance z (camera space, +z forward).
        Vector2 Half(float z)
        {
            float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var h = Half(l.z);
            return new Vector3(0.5f + 0.5f * l.x / h.x, 0.5f + 0.5f * l.y / h.y, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var h = Half(v.z);
            var l = new Vector3((v.x * 2f - 1f) * h.x, (v.y * 2f - 1f) * h.y, v.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p); var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var r = pixelRect;
            return ViewportToWorldPoint(new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z));
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
    }
}
