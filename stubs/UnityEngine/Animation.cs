// Engine stand-in (not Unity): legacy animation data (Animation, AnimationState, AnimationClip, AnimationCurve, Keyframe); nothing is sampled.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        // Read-only in Unity; settable here so the host can give clips a length.
        public float length { get; set; }
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode;
        public bool legacy = true;
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    // Time advances lazily from Time.time (scaled) while the state is enabled; a Once/Default state
    // that reaches its end stops and rewinds, as Unity does; Loop/PingPong/ClampForever keep running.
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f, weight;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        float mTime, mStamp;
        bool mEnabled;

        internal AnimationState(AnimationClip clip, string name, WrapMode wrapMode) { this.clip = clip; this.name = name; this.wrapMode = wrapMode; }
        internal AnimationState Copy() => (AnimationState)MemberwiseClone();

        void Sync()
        {
            float now = Time.time;
            if (mEnabled && now > mStamp)
            {
                mTime += (now - mStamp) * speed;
                if ((wrapMode == WrapMode.Once || wrapMode == WrapMode.Default) && (speed >= 0f ? mTime >= length : mTime <= 0f))
                {
                    mEnabled = false; mTime = 0f;
                }
            }
            mStamp = now;
        }
        public bool enabled { get { Sync(); return mEnabled; } set { Sync(); mEnabled = value; } }
        public float time { get { Sync(); return mTime; } set { Sync(); mTime = value; } }
        public float length => clip ? clip.length : 0f;
        public float normalizedTime
        {
            get { float l = length; return l > 0f ? time / l : 0f; }
            set { time = value * length; }
        }
        public float normalizedSpeed { get { float l = length; return l > 0f ? speed / l : 0f; } set { speed = value * length; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> mStates = new List<AnimationState>();
        AnimationClip mClip;
        /// <summary>
        /// playAutomatically and animatePhysics are stored, but nothing here reads them, so the
        /// default clip never starts by itself. Unity instead plays the default clip when the
        /// object starts if playAutomatically is set.
        /// </summary>
        public bool playAutomatically = true, animatePhysics;
        public WrapMode wrapMode;

        // Setting the default clip also adds a state for it (the inspector's clip list, for the host).
        public AnimationClip clip { get { return mClip; } set { mClip = value; if (value && this[value.name] == null) AddClip(value, value.name); } }
        public AnimationState this[string name] => mStates.Find(s => s.name == name);
        public bool isPlaying => mStates.Exists(s => s.enabled);
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
        public int GetClipCount() => mStates.Count;
        public AnimationClip GetClip(string name) => this[name]?.clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            mStates.Add(new AnimationState(clip, newName, clip && clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode));
        }
        public void RemoveClip(string clipName) => mStates.RemoveAll(s => s.name == clipName);
        public void RemoveClip(AnimationClip clip) => mStates.RemoveAll(s => s.clip == clip);

        void StopOthers(AnimationState keep, PlayMode mode)
        {
            foreach (var s in mStates)
                if (s != keep && (mode == PlayMode.StopAll || s.layer == keep.layer)) { s.enabled = false; s.time = 0f; s.weight = 0f; }
        }
        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => mClip && Play(mClip.name, mode);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        // Playing an already-playing state does not rewind it.
        public bool Play(string animation, PlayMode mode)
        {
            var s = this[animation];
            if (s == null) return false;
            StopOthers(s, mode);
            s.enabled = true; s.weight = 1f;
            return true;
        }
        // No fading over time: the target takes full weight at once and the others stop.
        public void CrossFade(string animation) => CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
        public void CrossFade(string animation, float fadeLength) => CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        public void Blend(string animation) => Blend(animation, 1f, 0.3f);
        public void Blend(string animation, float targetWeight) => Blend(animation, targetWeight, 0.3f);
        /// <summary>
        /// fadeLength is ignored here: the state is enabled and takes targetWeight at once. Unity
        /// moves the weight toward targetWeight over fadeLength seconds. As in Unity, other states
        /// are left as they are.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            var s = this[animation];
            if (s != null) { s.enabled = true; s.weight = targetWeight; }
        }
        public void Stop() { foreach (var s in mStates) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in mStates) s.time = 0f; }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }
        /// <summary>
        /// Does nothing here, unlike Unity, which immediately applies the current state of every
        /// enabled animation to the object.
        /// </summary>
        public void Sample() { }
        public IEnumerator GetEnumerator() => mStates.ToArray().GetEnumerator();

        internal override void InitClone(GameObject go)
        {
            base.InitClone(go);
            mStates = mStates.ConvertAll(s => s.Copy());
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    // Hermite evaluation between keys; outside the key range the end values hold (Loop/PingPong wrap the time).
    public class AnimationCurve
    {
        Keyframe[] mKeys;
        public WrapMode preWrapMode, postWrapMode;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys
        {
            get { return (Keyframe[])mKeys.Clone(); }
            set { mKeys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); Array.Sort(mKeys, (a, b) => a.time.CompareTo(b.time)); }
        }
        public int length => mKeys.Length;
        public Keyframe this[int index] => mKeys[index];
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            var l = new List<Keyframe>(mKeys);
            int i = l.FindIndex(k => k.time >= key.time);
            if (i >= 0 && l[i].time == key.time) return -1;
            if (i < 0) i = l.Count;
            l.Insert(i, key); mKeys = l.ToArray();
            return i;
        }
        public void RemoveKey(int index) { var l = new List<Keyframe>(mKeys); l.RemoveAt(index); mKeys = l.ToArray(); }
        public int MoveKey(int index, Keyframe key) { RemoveKey(index); return AddKey(key); }

        public float Evaluate(float t)
        {
            int n = mKeys.Length;
            if (n == 0) return 0f;
            if (n == 1) return mKeys[0].value;
            float t0 = mKeys[0].time, t1 = mKeys[n - 1].time, span = t1 - t0;
            var wrap = t < t0 ? preWrapMode : postWrapMode;
            if (span > 0f && (t < t0 || t > t1) && (wrap == WrapMode.Loop || wrap == WrapMode.PingPong))
            {
                float u = (t - t0) / span, f = u - (float)Math.Floor(u);
                if (wrap == WrapMode.PingPong && ((int)Math.Floor(u) & 1) != 0) f = 1f - f;
                t = t0 + f * span;
            }
            if (t <= t0) return mKeys[0].value;
            if (t >= t1) return mKeys[n - 1].value;
            int i = 1;
            while (mKeys[i].time < t) i++;
            Keyframe a = mKeys[i - 1], b = mKeys[i];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                 + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float k = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, k), new Keyframe(timeEnd, valueEnd, k, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
    }
}
