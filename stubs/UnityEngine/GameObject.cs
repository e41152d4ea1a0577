// Engine stand-in (not Unity): GameObject (components, active state, tags, find, messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;
        internal string mTag = "Untagged";
        /// <summary>
        /// There is no range check here, while Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            mName = name;
            AddComponent(typeof(Transform));
            foreach (var t in components) AddComponent(t);
        }

        internal void InitClone() { NewIdentity(); mComponents = new List<Component>(); }

        public Transform transform => mTransform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored, even a tag the project never defined, and CompareTag only compares
        /// strings; Unity throws for a tag that is not defined.
        /// </summary>
        public string tag { get { return mTag; } set { mTag = value ?? "Untagged"; } }
        public bool CompareTag(string tag) => mTag == tag;
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveSelf && !mDestroyed && (mTransform.mParent == null || mTransform.mParent.mGameObject.activeInHierarchy);
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value || mDestroyed) return;
            bool parentActive = mTransform.mParent == null || mTransform.mParent.mGameObject.activeInHierarchy;
            mActiveSelf = value;
            if (parentActive) PropagateActive(value);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform c in mTransform) c.mGameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        // Called when this object's activeInHierarchy changes; walks the children that follow it.
        internal void PropagateActive(bool nowActive)
        {
            foreach (var c in mComponents.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.mDestroyed) continue;
                if (nowActive)
                {
                    if (!activeInHierarchy) return;
                    if (!mb.mAwoken) { mb.mAwoken = true; PlayerLoop.Call(mb, "Awake"); }
                    if (mb.mEnabled && !mb.mDestroyed && activeInHierarchy) PlayerLoop.Call(mb, "OnEnable");
                }
                else
                {
                    mb.StopAllCoroutines();
                    if (mb.mEnabled && mb.mAwoken) PlayerLoop.Call(mb, "OnDisable");
                }
            }
            foreach (var t in mTransform.mChildren.ToArray())
                if (t.mGameObject.mActiveSelf && t.mParent == mTransform) t.mGameObject.PropagateActive(nowActive);
        }

        // As Unity's serializer does for a new script: serialized strings, arrays, lists and [Serializable] class fields are never null.
        static void FillSerializedDefaults(object o, int depth)
        {
            for (var t = o.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(o) != null) continue;
                    var ft = f.FieldType;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (depth < 7 && ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        FillSerializedDefaults(v = Activator.CreateInstance(ft), depth + 1);
                    if (v != null) f.SetValue(o, v);
                }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// A second Transform is added here like any other component, whereas Unity refuses to add
        /// one to an object that already has a Transform.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (mDestroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed.");
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && req.FullName != "UnityEngine.Collider" && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is MonoBehaviour) FillSerializedDefaults(c, 0);
            c.mGameObject = this;
            mComponents.Add(c);
            if (c is Transform t) mTransform = t;
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.sBehaviours.Add(mb);
                if (activeInHierarchy)
                {
                    mb.mAwoken = true;
                    PlayerLoop.Call(mb, "Awake");
                    if (mb.mEnabled && !mb.mDestroyed && activeInHierarchy) PlayerLoop.Call(mb, "OnEnable");
                }
            }
            return c;
        }

        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public Camera camera => GetComponent<Camera>();
        public Light light => GetComponent<Light>();
        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        public GUIText guiText => GetComponent<GUIText>();

        public T GetComponent<T>()
        {
            foreach (var c in mComponents) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in mComponents) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in mComponents) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in mComponents) if (c is T t) l.Add(t);
            return l.ToArray();
        }
        public Component[] GetComponents(Type type)
        {
            var l = new List<Component>();
            foreach (var c in mComponents) if (type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive) return GetComponentInChildren<T>();
            var all = GetComponentsInChildren<T>(true);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            var r = GetComponent<T>();
            if (r != null) return r;
            foreach (var t in mTransform.mChildren)
            {
                r = t.mGameObject.GetComponentInChildren<T>();
                if (r != null) return r;
            }
            return default(T);
        }
        public Component GetComponentInChildren(Type type)
        {
            foreach (var c in GetComponentsInChildren<Component>()) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponentInParent<T>()
        {
            for (var t = mTransform; t != null; t = t.mParent)
            {
                if (!t.mGameObject.activeInHierarchy) continue;
                var r = t.mGameObject.GetComponent<T>();
                if (r != null) return r;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            CollectInChildren(l, includeInactive);
            return l.ToArray();
        }
        void CollectInChildren<T>(List<T> l, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in mComponents) if (c is T t) l.Add(t);
            foreach (var ch in mTransform.mChildren) ch.mGameObject.CollectInChildren(l, includeInactive);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!PlayerLoop.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (var t in mTransform.TreeSnapshot())
                if (t.mGameObject == this || t.mGameObject.activeInHierarchy) any |= PlayerLoop.Send(t.mGameObject, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!", this);
        }
        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (var t = mTransform; t != null; t = t.mParent) any |= PlayerLoop.Send(t.mGameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!", this);
        }

        internal override void DestroyNow()
        {
            if (mDestroyed) return;
            if (activeInHierarchy) PropagateActive(false);
            if (mTransform.mParent != null) mTransform.mParent.mChildren.Remove(mTransform);
            DestroyTree();
        }

        void DestroyTree()
        {
            foreach (var c in mComponents.ToArray())
                if (c is MonoBehaviour mb && mb.mAwoken && !mb.mDestroyed) PlayerLoop.Call(mb, "OnDestroy");
            foreach (var t in mTransform.mChildren.ToArray()) t.mGameObject.DestroyTree();
            foreach (var c in mComponents) c.Kill();
            base.DestroyNow();
        }

        static IEnumerable<GameObject> Live()
        {
            foreach (var o in sAll.ToArray()) if (o is GameObject g && !g.mDestroyed) yield return g;
        }
        // Active objects only; "a/b/c" matches a path, a leading '/' anchors it at a root.
        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var g in Live())
            {
                if (!g.activeInHierarchy) continue;
                var t = g.mTransform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.mGameObject.mName == parts[i]) { t = t.mParent; i--; }
                if (i < 0 && (!name.StartsWith("/") || t == null)) return g;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Live()) if (g.mTag == tag && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var g in Live()) if (g.mTag == tag && g.activeInHierarchy) l.Add(g);
            return l.ToArray();
        }
    }
}
