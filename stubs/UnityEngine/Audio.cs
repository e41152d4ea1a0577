// Engine stand-in (not Unity): audio data (AudioClip, AudioSource, AudioListener); play state only, no sound.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Read-only in Unity; settable here so the host can give clips a length.
        public float length { get; set; }
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 1;
        public int samples => (int)(length * frequency);
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip(name, frequency > 0 ? (float)lengthSamples / frequency : 0f) { channels = channels, frequency = frequency };
    }

    // Play state follows unscaled real time (Time.realtimeSinceStartup): a non-looping clip with a
    // length stops by itself once it has run out; a clip of length 0 (or none) plays until stopped.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, panStereo, spatialBlend;
        public bool loop, mute, playOnAwake = true, ignoreListenerPause, bypassEffects;
        public int priority = 128;
        bool mPlaying, mPaused;
        float mStart, mPausedAt, mOneShotEnd = -1f;

        static float Now => Time.realtimeSinceStartup;
        float Len => clip ? clip.length : 0f;
        float Elapsed => ((mPaused ? mPausedAt : Now) - mStart) * Math.Abs(pitch);

        public bool isPlaying
        {
            get
            {
                if (mPlaying && !mPaused && !loop && Len > 0f && Elapsed >= Len) mPlaying = false;
                return (mPlaying && !mPaused) || Now < mOneShotEnd;
            }
        }
        public float time
        {
            get { if (!isPlaying && !mPaused) return 0f; float e = Math.Max(0f, Elapsed); return Len > 0f ? (loop ? e % Len : Math.Min(e, Len)) : e; }
            set { mStart = (mPaused ? mPausedAt : Now) - value / Math.Max(Math.Abs(pitch), 1e-6f); }
        }

        public void Play() => PlayDelayed(0f);
        public void Play(ulong delaySamples) => PlayDelayed(clip && clip.frequency > 0 ? (float)delaySamples / clip.frequency : 0f);
        public void PlayDelayed(float delay) { mPlaying = true; mPaused = false; mStart = Now + Math.Max(0f, delay); }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip) mOneShotEnd = Math.Max(mOneShotEnd, Now + clip.length / Math.Max(Math.Abs(pitch), 1e-6f));
        }
        public void Stop() { mPlaying = mPaused = false; mOneShotEnd = -1f; }
        public void Pause() { if (mPlaying && !mPaused) { mPaused = true; mPausedAt = Now; } }
        public void UnPause() { if (mPaused) { mStart += Now - mPausedAt; mPaused = false; } }

        /// <summary>
        /// Both overloads are empty in this stub, so nothing is created. Unity creates a temporary
        /// object at position with an AudioSource, which plays the clip and is destroyed once it
        /// ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
