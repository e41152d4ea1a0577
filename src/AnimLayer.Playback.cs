using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class AnimLayer
{
    /// <summary>
    /// Multiplies the alpha of the layer's sprites.
    /// </summary>
    public float alpha = 1f;

    /// <summary>
    /// Frame mode: a sprite sequence stepped by specialUpdate instead of tracks.
    /// </summary>
    public Frame[] animFrames;
    public float FrameDelay;
    public int frameIndex;
    public bool loopAnim;
    public bool paused;
    public bool startondemand;
    public Action<AnimLayer> specialUpdate;
    private float mFrameTime;

    private Dictionary<string, Action> mMarkerHooks;

    public Anim anim
    {
        get { return mAnim; }
    }

    internal float layerTime
    {
        get { return timeOverride.HasValue ? timeOverride.Value : mAnim.currentTime; }
    }

    internal AnimTrack currentTrack
    {
        get { return tracks[trackOverride.HasValue ? trackOverride.Value : mAnim.currentTrackIndex]; }
    }

    /// <summary>
    /// The sprite the layer shows now, else its first one.
    /// </summary>
    public Sprite sprite
    {
        get
        {
            if (mSprites == null || mSprites.Length == 0) return null;
            return Array.Find(mSprites, s => s.visible) ?? mSprites[0];
        }
    }

    public bool visible
    {
        get { return gameObject.activeSelf; }
        set { if (gameObject != null) gameObject.SetActive(value); } // SelectionFX's cursor layer is made with new, without an object
    }

    /// <summary>
    /// Runs once a frame from the layer's Anim: only the sprite of the current key stays shown.
    /// </summary>
    internal void UpdateLayer()
    {
        if (specialUpdate != null) specialUpdate(this);
        int track = trackOverride.HasValue ? trackOverride.Value : mAnim.currentTrackIndex;
        float time = layerTime;
        if (track != mPrevTrack || time < mPrevTime) mPrevTime = 0f;
        foreach (Sprite s in mSprites) s.visible = false;
        UpdateNode(track);
        foreach (Sprite s in mSprites) { s.alpha *= alpha; s.visible &= !s.mToggledOff; }
        if (mMarkerHooks != null && tracks[track].commands != null)
        {
            AnimCommand[] passed = tracks[track].commands.GetValues(mPrevTime, time);
            for (int i = 0; passed != null && i < passed.Length; ++i)
            {
                Action hook;
                if (mMarkerHooks.TryGetValue(passed[i].param, out hook)) hook();
            }
        }
        mPrevTrack = track;
        mPrevTime = time;
    }

    /// <summary>
    /// Plays the named track once on this layer, from its start.
    /// </summary>
    public void Play(string trackName)
    {
        int index = Array.FindIndex(tracks, t => t.name == trackName);
        if (index < 0)
        {
            UnityEngine.Debug.LogWarning("[AnimLayer] " + name + " has no track " + trackName);
            return;
        }
        OverridePlayAtRate(1f);
        trackOverride = new FastNullable<int>(index);
        timeOverride = new FastNullable<float>(0f);
    }

    /// <summary>
    /// Plays frame.track; each marker hook runs when the track passes a command whose param names it.
    /// </summary>
    public IEnumerator LayerAnim(AnimFrame frame)
    {
        mMarkerHooks = frame.markerHooks;
        Play(frame.track);
        return WaitForTrackEnd();
    }

    private IEnumerator WaitForTrackEnd()
    {
        while (layerTime < currentTrack.length) yield return null;
    }

    public void SetText(string text)
    {
        foreach (TextField field in mTextFields)
        {
            if (field == null) continue;
            field.Root.gameObject.SetActive(true);
            field.DrawText(text);
        }
    }

    public void Toggle(bool show)
    {
        visible = show;
    }

    public IEnumerator Show()
    {
        Unhide();
        foreach (TextField field in mTextFields)
        {
            if (field != null) field.Root.gameObject.SetActive(true);
        }
        return null;
    }

    public IEnumerator Erase()
    {
        ResetNode(0f);
        return null;
    }

    public float GetAlpha()
    {
        Sprite s = sprite;
        return s != null ? s.GetAlpha() : 0f;
    }

    public void SetAlpha(float a)
    {
        alpha = a;
        Sprite s = sprite;
        if (s != null) s.alpha = a;
    }

    public Sprite GetSpriteRenderer()
    {
        return sprite;
    }

    /// <summary>
    /// Whether the touch lies on the layer's sprite, its size grown by the given fraction.
    /// </summary>
    public bool Contains(TouchRef touch, float extraRange)
    {
        Sprite s = sprite;
        if (s == null) return false;
        Vector3 d = (Vector3)touch.position - s.transform.position;
        return Mathf.Abs(d.x) <= s.Width * 0.5f * (1f + extraRange) && Mathf.Abs(d.y) <= s.Height * 0.5f * (1f + extraRange);
    }

    /// <summary>
    /// Frame mode: steps frameIndex every FrameDelay seconds unless paused, wrapping when loopAnim.
    /// </summary>
    public static void DefaultSpecialUpdate(AnimLayer me)
    {
        if (me.paused || me.animFrames == null || me.animFrames.Length == 0) return;
        me.mFrameTime += Time.deltaTime;
        if (me.mFrameTime < me.FrameDelay) return;
        me.mFrameTime = 0f;
        if (me.frameIndex + 1 < me.animFrames.Length) me.frameIndex++;
        else if (me.loopAnim) me.frameIndex = 0;
    }
}
