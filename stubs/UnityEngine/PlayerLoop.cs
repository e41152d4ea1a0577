// Engine stand-in (not Unity): the host entry (Host), the frame loop, magic-method dispatch and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Stand-in only: what the host program calls to drive the engine.
    public static class Host
    {
        public static float frameDeltaTime = 1f / 60f;
        public static bool echoToConsole = true;
        public static readonly List<string> Log = new List<string>();

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) PlayerLoop.Frame(); }

        public static void Reset()
        {
            foreach (var o in Object.sAll.ToArray())
                if (o is GameObject g && !g.mDestroyed && g.mTransform.mParent == null) g.DestroyNow();
            foreach (var o in Object.sAll.ToArray()) o.mDestroyed = true;
            Object.sAll.Clear();
            Object.sPendingDestroy.Clear();
            PlayerLoop.sBehaviours.Clear();
            PlayerLoop.sCoroutines.Clear();
            frameDeltaTime = 1f / 60f;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Resources.Reset();
            Screen.width = 1280;
            Screen.height = 720;
            Application.Reset();
            Debug.isDebugBuild = true;
            Log.Clear();
            Physics.ResetState();
            Random.InitState(0);
            GUI.clicked.Clear();
            AudioListener.volume = 1f;
            AudioListener.pause = false;
        }

        internal static void Write(string line)
        {
            Log.Add(line);
            if (echoToConsole) Console.WriteLine(line);
        }
    }

    internal static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Frame()
        {
            Input.BeginFrame();
            Time.BeginFrame(Time.captureFramerate > 0 ? 1f / Time.captureFramerate : Host.frameDeltaTime);
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (var mb in sBehaviours.ToArray())
                    if (!mb.mStarted && mb.isActiveAndEnabled) { any = true; EnsureStarted(mb); }
                if (!any) break;
            }
            while (Time.fixedDeltaTime > 0 && Time.sFixedTime + Time.fixedDeltaTime <= Time.sTime + 1e-6)
            {
                Time.sFixedTime += Time.fixedDeltaTime;
                Time.sInFixed = true;
                try { Run("FixedUpdate"); }
                finally { Time.sInFixed = false; }
            }
            Run("Update");
            foreach (var c in sCoroutines.ToArray())
                if (!c.mDone && c.mFrame != Time.frameCount && c.mWaitFor == null && Time.sTime + 1e-5 >= c.mResumeAt) c.Advance();
            sCoroutines.RemoveAll(c => c.mDone);
            Run("LateUpdate");
            // OnGUI runs exactly once per frame here, after LateUpdate. Unity calls OnGUI once for
            // each GUI event, so a frame there gets at least a layout call and a repaint call.
            Run("OnGUI");
            Object.FlushDestroyed(false);
        }

        static void Run(string method)
        {
            foreach (var mb in sBehaviours.ToArray())
            {
                if (!mb.isActiveAndEnabled) continue;
                EnsureStarted(mb);
                if (mb.isActiveAndEnabled) Call(mb, method);
            }
        }

        static void EnsureStarted(MonoBehaviour mb)
        {
            if (mb.mStarted) return;
            mb.mStarted = true;
            Call(mb, "Start");
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (sMethods.TryGetValue(key, out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.ContainsGenericParameters) { found = m; break; }
            return sMethods[key] = found;
        }

        // Calls a parameterless magic method if the behaviour declares it; an IEnumerator result runs as a coroutine.
        internal static bool Call(MonoBehaviour mb, string method)
        {
            var m = FindMethod(mb.GetType(), method, 0);
            if (m == null) return false;
            Invoke(mb, m, null);
            return true;
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                if (m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator e && !mb.mDestroyed) mb.StartCoroutine(e, null);
            }
            catch (Exception ex) { Debug.LogException(ex, mb); }
        }

        // SendMessage to every MonoBehaviour of one object (disabled ones too, as Unity does).
        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (var c in go.mComponents.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.mDestroyed) continue;
                var m1 = FindMethod(mb.GetType(), name, 1);
                var m0 = FindMethod(mb.GetType(), name, 0);
                if (m1 != null && arg != null && !m1.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m1 = null;
                var m = arg != null ? m1 ?? m0 : m0 ?? m1;
                if (m == null) continue;
                any = true;
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    var pt = m.GetParameters()[0].ParameterType;
                    args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                }
                Invoke(mb, m, args);
            }
            return any;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    // A running coroutine: null/unknown yields wait one frame, WaitForSeconds waits game time, a nested routine waits for its end.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        internal string mMethodName;
        internal bool mDone;
        internal Coroutine mWaitFor, mWaiter;
        internal double mResumeAt;
        internal int mFrame;

        internal void Advance()
        {
            if (mDone) return;
            mFrame = Time.frameCount;
            mWaitFor = null;
            mResumeAt = 0;
            bool more;
            try { more = mRoutine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e, mOwner); more = false; }
            if (mDone) return;
            if (!more) { Finish(); return; }
            var y = mRoutine.Current;
            if (y is WaitForSeconds w) mResumeAt = Time.sTime + w.mSeconds;
            else if (y is IEnumerator e2) WaitOn(mOwner.StartCoroutine(e2, null));
            else if (y is Coroutine c) WaitOn(c);
        }

        void WaitOn(Coroutine c)
        {
            if (c == null || c.mDone) return;
            mWaitFor = c;
            c.mWaiter = this;
        }

        void Finish()
        {
            Stop();
            var w = mWaiter;
            if (w != null && !w.mDone && w.mWaitFor == this) w.Advance();
        }

        internal void Stop()
        {
            mDone = true;
            mOwner.mCoroutines.Remove(this);
        }
    }
}
