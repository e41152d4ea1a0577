// Engine stand-in (not Unity): WWW (file:// only), AssetBundle (contents come from Resources.Register) and TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] mBytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { mBytes = Encoding.UTF8.GetBytes(text ?? ""); }
        public TextAsset(byte[] bytes) { mBytes = bytes == null ? new byte[0] : (byte[])bytes.Clone(); }
        public string text => Encoding.UTF8.GetString(mBytes);
        public byte[] bytes => (byte[])mBytes.Clone();
        public override string ToString() => text;
    }

    // No bundle format: a bundle's main asset is what the host registered (Resources.Register) under the
    // bundle's file name, with or without its extension.
    public class AssetBundle : Object
    {
        public Object mainAsset { get; internal set; }
        internal AssetBundle(string name, Object main) { this.name = name; mainAsset = main; }
        public Object Load(string name) => Resources.Load(name);
        public Object Load(string name, Type type) { var o = Resources.Load(name); return o != null && type.IsInstanceOfType(o) ? o : null; }
        public Object LoadAsset(string name) => Load(name);
        public bool Contains(string name) => Resources.Load(name) != null;
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && mainAsset) Destroy(mainAsset);
            Destroy(this);
        }
    }

    // Done on the frame after it is made (a coroutine's yield on it waits that frame); the bundle is null
    // until then. file:// URLs read the file if it exists (text/bytes); other URLs fail with an error.
    public class WWW : IDisposable
    {
        readonly byte[] mBytes = new byte[0];
        AssetBundle mBundle;
        readonly string mFile;
        readonly int mFrame = Time.frameCount;
        public string url { get; }
        public string error { get; }
        public bool isDone => Time.frameCount > mFrame;
        public float progress => isDone ? 1f : 0f;
        public string text => Encoding.UTF8.GetString(mBytes);
        public byte[] bytes => (byte[])mBytes.Clone();

        public WWW(string url)
        {
            this.url = url;
            if (url == null || !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) { error = "No network in the engine stand-in: " + url; return; }
            string path = Uri.UnescapeDataString(url.Substring(7));
            mFile = Path.GetFileName(path);
            if (File.Exists(path)) mBytes = File.ReadAllBytes(path);
            else if (Resources.Load(mFile) == null && Resources.Load(Path.GetFileNameWithoutExtension(mFile)) == null) error = "Couldn't open file " + path;
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone) { Debug.LogError("You are trying to load data from a www stream which has not completed the download yet."); return null; }
                if (mBundle == null && mFile != null)
                {
                    var main = Resources.Load(mFile);
                    if (main == null) main = Resources.Load(Path.GetFileNameWithoutExtension(mFile));
                    if (main != null) mBundle = new AssetBundle(mFile, main);
                }
                return mBundle;
            }
        }
        public void Dispose() { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);
    }
}
