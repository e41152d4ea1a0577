// Engine stand-in (not Unity): Object base (null rules for destroyed objects, Destroy, Instantiate, Find*), HideFlags, SendMessageOptions, Space, MissingReferenceException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum Space { World = 0, Self = 1 }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
        public MissingReferenceException(string message, Exception inner) : base(message, inner) { }
    }

    public class Object
    {
        static int sNextId;
        internal static readonly List<Object> sAll = new List<Object>();
        internal static readonly List<KeyValuePair<Object, float>> sPendingDestroy = new List<KeyValuePair<Object, float>>();
        internal bool mDestroyed;
        internal string mName = "";
        int mId;
        public HideFlags hideFlags;

        public Object() { mId = ++sNextId; sAll.Add(this); }

        internal bool IsDestroyed => mDestroyed;

        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.mGameObject, null) ? c.mGameObject.mName : mName; }
            set { if (this is Component c && !ReferenceEquals(c.mGameObject, null)) c.mGameObject.mName = value; else mName = value; }
        }

        public int GetInstanceID() => mId;
        public override int GetHashCode() => mId;
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && mDestroyed);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.mDestroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // Destroy takes effect at the end of the frame (or after t seconds of game time).
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            sPendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
        /// <summary>
        /// allowDestroyingAssets is ignored here, and the object is destroyed either way; Unity
        /// refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyImmediate(obj);
        /// <summary>
        /// Does nothing in this stub, whereas Unity keeps the target alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        internal static void FlushDestroyed(bool all)
        {
            for (int i = 0; i < sPendingDestroy.Count; i++)
            {
                var p = sPendingDestroy[i];
                if (!all && p.Value > Time.time) continue;
                sPendingDestroy.RemoveAt(i--);
                if (!IsNull(p.Key)) p.Key.DestroyNow();
            }
        }

        internal virtual void DestroyNow() { mDestroyed = true; sAll.Remove(this); }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        // Scene objects only: GameObjects and components of active GameObjects (enabled or not), as Unity does.
        public static Object[] FindObjectsOfType(Type type) => Collect(type, false);
        public static Object[] FindObjectsOfTypeIncludingAssets(Type type) => Collect(type, true);

        static Object[] Collect(Type type, bool assets)
        {
            var found = new List<Object>();
            foreach (var o in sAll)
            {
                if (o.mDestroyed || !type.IsInstanceOfType(o)) continue;
                if (!assets)
                {
                    var go = o as GameObject ?? (o as Component)?.mGameObject;
                    if (ReferenceEquals(go, null) || !go.activeInHierarchy) continue;
                }
                found.Add(o);
            }
            var arr = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < arr.Length; i++) arr[i] = found[i];
            return arr;
        }

        public static Object Instantiate(Object original) => Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);

        static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.mGameObject;
            if (ReferenceEquals(srcGo, null))
            {
                var copy = (Object)original.MemberwiseClone();
                copy.mId = ++sNextId;
                copy.mName = original.mName + "(Clone)";
                sAll.Add(copy);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var order = new List<GameObject>();
            var root = CloneTree(srcGo, map, order);
            foreach (var go in order)
                foreach (var c in go.mComponents) RemapFields(c, map);
            root.mName = srcGo.mName + "(Clone)";
            var t = root.transform;
            t.mParent = null;
            t.mLocalPosition = pos ?? srcGo.transform.position;
            t.mLocalRotation = rot ?? srcGo.transform.rotation;
            if (root.activeInHierarchy) root.PropagateActive(true);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> order)
        {
            var go = (GameObject)src.MemberwiseClone();
            go.InitClone();
            map[src] = go;
            order.Add(go);
            foreach (var c in src.mComponents)
            {
                var cc = (Component)c.MemberwiseClone();
                cc.InitClone(go);
                map[c] = cc;
                go.mComponents.Add(cc);
                if (cc is Transform tr) go.mTransform = tr;
            }
            foreach (var child in src.mTransform.mChildren)
            {
                var cgo = CloneTree(child.mGameObject, map, order);
                cgo.mTransform.mParent = go.mTransform;
                go.mTransform.mChildren.Add(cgo.mTransform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] GameFields(Type t)
        {
            if (sFields.TryGetValue(t, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var b = t; b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component) && b != typeof(Object); b = b.BaseType)
                list.AddRange(b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return sFields[t] = list.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            foreach (var f in GameFields(c.GetType()))
            {
                var v = f.GetValue(c);
                if (v == null) continue;
                if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
                else if (v is Array a)
                {
                    var copy = (Array)a.Clone();
                    if (a.Rank == 1)
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var n)) copy.SetValue(n, i);
                    f.SetValue(c, copy);
                }
                else if (IsList(v.GetType()))
                {
                    var copy = (IList)Activator.CreateInstance(v.GetType(), v);
                    for (int i = 0; i < copy.Count; i++)
                        if (copy[i] is Object e && map.TryGetValue(e, out var n)) copy[i] = n;
                    f.SetValue(c, copy);
                }
            }
        }

        internal void NewIdentity() { mId = ++sNextId; mDestroyed = false; sAll.Add(this); }
    }
}
