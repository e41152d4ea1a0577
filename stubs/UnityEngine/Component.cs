// Engine stand-in (not Unity): Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject?.mTransform;
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
        public bool CompareTag(string tag) => mGameObject.CompareTag(tag);

        internal virtual void InitClone(GameObject go) { mGameObject = go; NewIdentity(); }
        internal virtual void Kill() { base.DestroyNow(); }

        internal override void DestroyNow()
        {
            if (mDestroyed) return;
            if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'.", this); return; }
            if (this is MonoBehaviour mb && mb.mAwoken)
            {
                if (mb.mEnabled && mGameObject.activeInHierarchy) PlayerLoop.Call(mb, "OnDisable");
                PlayerLoop.Call(mb, "OnDestroy");
            }
            mGameObject.mComponents.Remove(this);
            Kill();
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

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public Component GetComponent(Type type) => mGameObject.GetComponent(type);
        public Component GetComponent(string type) => mGameObject.GetComponent(type);
        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => mGameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => mGameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => mGameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => mGameObject.GetComponentInChildren(type);
        public T GetComponentInParent<T>() => mGameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>() => mGameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => mGameObject.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => mGameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => mGameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => mGameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => mGameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => mGameObject.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => mGameObject.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => mGameObject.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => mGameObject.BroadcastMessage(methodName, parameter, options);
        public void SendMessageUpwards(string methodName) => mGameObject.SendMessageUpwards(methodName);
        public void SendMessageUpwards(string methodName, object value) => mGameObject.SendMessageUpwards(methodName, value);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => mGameObject.SendMessageUpwards(methodName, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => mGameObject.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (this is MonoBehaviour mb && mb.mAwoken && !mDestroyed && mGameObject.activeInHierarchy)
                    PlayerLoop.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => mEnabled && !mDestroyed && mGameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mStarted;
        internal List<Coroutine> mCoroutines = new List<Coroutine>();

        internal override void InitClone(GameObject go)
        {
            base.InitClone(go);
            mAwoken = mStarted = false;
            mCoroutines = new List<Coroutine>();
            PlayerLoop.sBehaviours.Add(this);
        }
        internal override void Kill()
        {
            StopAllCoroutines();
            PlayerLoop.sBehaviours.Remove(this);
            base.Kill();
        }

        public static void print(object message) => Debug.Log(message);

        // Runs the routine up to its first yield now, like Unity.
        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = PlayerLoop.FindMethod(GetType(), methodName, value != null ? 1 : 0);
            if (m == null && value == null)
            {
                m = PlayerLoop.FindMethod(GetType(), methodName, 1);
                if (m != null && !m.GetParameters()[0].IsOptional) m = null;
                else if (m != null) value = m.GetParameters()[0].DefaultValue;
            }
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
                return null;
            }
            var r = (IEnumerator)m.Invoke(this, System.Reflection.BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { value } : null, null);
            return StartCoroutine(r, methodName);
        }
        internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var c = new Coroutine { mOwner = this, mRoutine = routine, mMethodName = methodName };
            if (mDestroyed || !mGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
                c.mDone = true;
                return c;
            }
            mCoroutines.Add(c);
            PlayerLoop.sCoroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in mCoroutines.ToArray()) if (c.mRoutine == routine) c.Stop();
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.mOwner == this) routine.Stop(); }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in mCoroutines.ToArray()) if (c.mMethodName == methodName) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in mCoroutines.ToArray()) c.Stop();
        }
    }
}
