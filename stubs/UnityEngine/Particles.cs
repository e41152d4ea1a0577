// Engine stand-in (not Unity): particle components (legacy ParticleEmitter/ParticleRenderer, ParticleSystem); they count particles, nothing moves.
using System;

namespace UnityEngine
{
    public class ParticleEmitter : Behaviour
    {
        public bool emit = true, useWorldSpace = true, rndRotation;
        public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f, emitterVelocityScale = 0.05f;
        public Vector3 worldVelocity, localVelocity, rndVelocity;
        int mCount;
        public int particleCount => mCount;
        // Emit(): a burst of the mean emission count, as the stand-in has no random per-call rate.
        public void Emit() => Emit((int)Math.Round((minEmission + maxEmission) * 0.5f));
        public void Emit(int count) { if (count > 0) mCount += count; }
        public void ClearParticles() => mCount = 0;
    }

    public class ParticleRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool loop = true, playOnAwake = true, enableEmission = true;
        public float duration = 5f, startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation, emissionRate = 10f, playbackSpeed = 1f, gravityModifier;
        public Color startColor = Color.white;
        public int maxParticles = 1000;
        bool mPlaying, mPaused;
        int mCount;
        float mStart;

        public bool isPlaying => mPlaying && !mPaused;
        public bool isPaused => mPaused;
        public bool isStopped => !mPlaying && !mPaused;
        public bool isEmitting => isPlaying && enableEmission;
        public int particleCount => mCount;
        public float time { get { return isStopped ? 0f : Math.Max(0f, Time.time - mStart) * playbackSpeed; } set { mStart = Time.time - value / Math.Max(playbackSpeed, 1e-6f); } }

        // The *withChildren* forms also act on every ParticleSystem below, as Unity does.
        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => { if (!p.mPlaying || p.mPaused) { if (!p.mPaused) p.mStart = Time.time; p.mPlaying = true; p.mPaused = false; } });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Each(withChildren, p => { p.mPlaying = p.mPaused = false; });
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) => Each(withChildren, p => { if (p.mPlaying) p.mPaused = true; });
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) => Each(withChildren, p => p.mCount = 0);
        /// <summary>
        /// An empty body: nothing changes, whereas Unity advances the system by t seconds.
        /// </summary>
        public void Simulate(float t) { }
        public void Emit(int count) { if (count > 0) mCount = Math.Min(maxParticles, mCount + count); }
        /// <summary>
        /// Only this system is checked; Unity's IsAlive() also counts child systems as alive.
        /// </summary>
        public bool IsAlive() => isPlaying || mCount > 0;

        void Each(bool withChildren, Action<ParticleSystem> f)
        {
            if (!withChildren) { f(this); return; }
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) f(p);
        }
    }
}
