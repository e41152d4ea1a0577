/*
 * One layer of a keyed 2D animation: it holds tracks of nodes, binds the Sprite and TextField
 * children it animates, and drives them from a time value. Initialize must run first, since it
 * fills mSprites, mTextFields and mRoot, which UpdateNode, ResetNode and EnableRendering read.
 * Each UpdateNode call samples the chosen track at the current time, using timeOverride when set.
 * It applies the node to mRoot, adds live overlays, sets sprite alpha and visibility, and starts
 * commands keyed on the track. The Override methods keep at most one playback coroutine running
 * through UpdateMgr, each replacing the previous one.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public partial class AnimLayer : FlashElement
{
    private const float epsilon = 0.00001f;
    
    public AnimTrack[] tracks;

    public static bool hackyPause = false;
    
    /// <summary>
    /// When HasValue is set, UpdateNode uses Value as the time instead of anim.currentTime;
    /// DeactivateOverrides clears it.
    /// </summary>
    [HideInInspector]
    public FastNullable<float> timeOverride;
    [HideInInspector]
    public FastNullable<int> trackOverride;
    /// <summary>
    /// Count of leading children of the sprite root that Initialize skips.
    /// </summary>
    [HideInInspector]
    public int childCountForLoading;

    internal Anim mAnim;
    /// <summary>
    /// Node and pattern sprite numbers are 1-based indexes into mSprites; 0 means no sprite.
    /// </summary>
    internal Sprite[] mSprites;
    internal TextField[] mTextFields;
    internal Transform mRoot;

    private float mPrevTime;
    private int mPrevTrack;
    /// <summary>
    /// Handle of the one running override coroutine, stopped by DeactivateOverrides before any new
    /// one starts.
    /// </summary>
    private CoroutineHandle mActiveOverride;

    private bool mRenderingEnabled;
    private List<OverlayInfo> mOverlays;

    public void Hide()
    {
        mRoot.gameObject.SetActive(false);
    }

    public void Unhide()
    {
        mRoot.gameObject.SetActive(true);
    }

    public void OverridePlay()
    {
        DeactivateOverrides();
    }

    public void OverrideRewind()
    {
        DeactivateOverrides();
        mActiveOverride = UpdateMgr.inst.StartSequence(gameObject, AnimLayerCoro.LowerRoutine(this, null));
    }
           
    public void OverrideSeesaw()
    {
        DeactivateOverrides();
        mActiveOverride = UpdateMgr.inst.StartSequence(gameObject, AnimLayerCoro.SeesawRoutine(this, null));
    }

    public void OverrideLoopForever(float rate = 1f)
    {
        DeactivateOverrides();
        mActiveOverride = UpdateMgr.inst.StartSequence(gameObject, AnimLayerCoro.LoopRoutine(this, rate, null));
    }

    public void OverridePlayAtRate(float rate)
    {
        DeactivateOverrides();
        mActiveOverride = UpdateMgr.inst.StartSequence(gameObject, AnimLayerCoro.PlayRoutine(this, rate, null));
    }

    public void OverrideFreeze()
    {
        DeactivateOverrides();
        mActiveOverride = UpdateMgr.inst.StartSequence(gameObject, AnimLayerCoro.PlayRoutine(this, 0f, null));
    }

    public void DeactivateOverrides()
    {
        // StopSequence returns at once on a null or already stopped handle, so this works even
        // before any override has run.
        UpdateMgr.inst.StopSequence(mActiveOverride);
        timeOverride.HasValue = false;
    }

    /// <summary>
    /// The overlay stays in mOverlays, marked done so UpdateNode skips it, and its coroutine is stopped.
    /// </summary>
    public void RemoveOverlay(OverlayInfo info)
    {
        info.done = true;
        UpdateMgr.inst.StopSequence(info.coroutine);
    }

    public void RemoveOverlays()
    {
        if (mOverlays != null)
        {
            foreach (OverlayInfo info in mOverlays)
            {
                RemoveOverlay(info);
            }
        }
    }

    /// <summary>
    /// Unlike RemoveOverlay, this stops the coroutines without marking the overlays done, so
    /// UpdateNode still blends each one at its last time.
    /// </summary>
    private void OnDisable()
    {
        if (mOverlays != null)
        {
            foreach (OverlayInfo info in mOverlays)
            {
                UpdateMgr.inst.StopSequence(info.coroutine);
            }
        }
    }

    internal void Initialize()
    {
        // Validate.
        if (tracks == null || tracks.Length < 1)
        {
            DBG.Error("[AnimLayer] has no tracks!");
            return;
        }

        // Connect objects & fetch Initial values.
        int spriteCount = 0;
        int textCount = 0;
        // Nodes that share a sprite or text are each counted, so the arrays are trimmed afterwards.
        foreach (AnimTrack track in tracks) foreach (AnimNode node in track.nodes)
            {
                if (node.sprite != 0) spriteCount++;
                if (node.text != null) textCount++;
            }
        mSprites = new Sprite[spriteCount];
        mTextFields = new TextField[textCount];
        int spriteIndex = 0;
        int textIndex = 0;

        Transform root = transform;
        // When a child named "alnks" exists, the elements are read from its children instead.
        if (root.childCount > 0 && root.FindChild("alnks") != null)
        {
            root = root.FindChild("alnks").transform;
        }
        // The first childCountForLoading children are skipped. At least one remaining child is
        // required, otherwise nothing is set up and mRoot stays null.
        if ((root.childCount - childCountForLoading) < 1)
        {
            UnityEngine.Debug.LogError("no sprite attached to animation : " + name);
            return;
        }
        // A child that no node keys, such as a text field filled by SetText, still takes a slot.
        Array.Resize(ref mSprites, Math.Max(spriteCount, root.childCount));
        Array.Resize(ref mTextFields, Math.Max(textCount, root.childCount));
        for (int i = childCountForLoading; i < root.childCount; ++i)
        {
            FlashElement element = root.GetChild(i).GetComponent<FlashElement>();
            // Elements whose names start with '_' stay enabled; all others are disabled here.
            if (element != null && element.name[0] != '_')
            {
                element.enabled = false;
            }
            // Children that are neither Sprite nor TextField take no slot.
            if (element is Sprite)
            {
                ((Sprite)element).Initialize(null);
                mSprites[spriteIndex++] = (Sprite)element;
            }
            else if (element is TextField)
            {
                ((TextField)element).Initialize(null);
                mTextFields[textIndex++] = (TextField)element;
            }
        }
        // Trims to what was bound: e.g. 3 counted sprite nodes and 5 children, 4 of them sprites,
        // give length 5 after the resize above, then 4.
        if (mSprites.Length != spriteIndex)
        {
            Array.Resize(ref mSprites, spriteIndex);
        }
        if (mTextFields.Length != textIndex)
        {
            Array.Resize(ref mTextFields, textIndex);
        }

        // Others.
        mRoot = transform;
        // mRenderingEnabled starts false, so this first call goes through and enables every bound
        // element.
        EnableRendering(true);
    }

    internal void UpdateNode(int currentTrack)
    {
        // Cache tracks.
        AnimTrack track = tracks[currentTrack];

        // Calculate time.
        float time = (timeOverride.HasValue) ? timeOverride.Value : anim.currentTime;

        // Apply local position/rotation/scale.
        Vector3 position = Vector3.zero;
        float rotationAngle = 0;
        Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
        Color color = Color.white;

        // Offset of time from mAnim.currentTime, scaled by the track rate: override 2.0, current
        // 1.5 and rate 2 give 1.0.
        float localTime = (time - mAnim.currentTime) * track.rate;
        AnimNode node = track.nodes.GetValuePrecise(localTime, time);
        // Without a node, mRoot keeps its last transform, and the identity values above are what
        // overlays are added to.
        if (node != null)
        {
            position = node.position;
            rotationAngle = node.rotationAngle;
            scale = node.scale;
            color = node.color;
            mRoot.localPosition = node.position;
            mRoot.localEulerAngles = node.rotation;
            mRoot.localScale = node.scale;
        }

        // Additive overlay - exists animation in a separate track
        if (mOverlays != null)
        {
            // Overlays are blended in list order: positions and angles add, while x and y scale
            // and all color channels multiply. E.g. position (1,0,0) plus overlay (0,2,0) gives
            // (1,2,0), and scale (2,2,1) with overlay (0.5,1,1) gives (1,2,1).
            int overlayIndex;            
            for (overlayIndex = 0; overlayIndex < mOverlays.Count ; ++overlayIndex )
            {
                if (mOverlays[overlayIndex].done == false)
                {
                    ApplyAdditiveOverlay(mOverlays[overlayIndex], ref position, ref rotationAngle, ref scale, ref color);
                    AnimNode overlayNode = tracks[mOverlays[overlayIndex].track].nodes.GetValue(mOverlays[overlayIndex].time);
                    if (overlayNode != null)
                    {
                        overlayNode.Set(mRoot, mSprites);
                        overlayNode.Set(this, mTextFields);
                    }
                }
            }
            mRoot.localPosition = position;
            // With any overlay list present, even an empty one, the root's rotation becomes z-only
            // from the summed rotationAngle, replacing the node.rotation set above.
            mRoot.localEulerAngles = new Vector3(0f, 0f, rotationAngle);
            mRoot.localScale = scale;
        }

        // Apply sprite index.
        if (node != null && node.sprite != 0)
        {
            Sprite sprite = mSprites[node.sprite - 1];
            sprite.visible = true;
            // Alpha comes from the blended color, so overlays scale it.
            sprite.alpha = color.a;
        }

        // Make alpha pattern.
        foreach (AnimPattern pattern in track.patterns)
        {
            // Patterns run after the node, so a pattern's alpha wins over the node's for the same
            // sprite.
            mSprites[pattern.sprite - 1].alpha = pattern.Evaluate(time);
        }

        // Activate available animations.
        if (track.commands != null)
        {
            AnimCommand[] commands = track.commands.GetValues(mPrevTime, time);
            for (int i = 0; commands != null && i < commands.Length; ++i)
            {
                AnimCommand command = commands[i];
                // Dispatch is on the first character: 's' starts an animation and 'q' sends a
                // command to anim.commandReceiver, each as a new sequence; other commands are
                // ignored.
                switch (command.command[0])
                {
                    case 's':
                        UpdateMgr.inst.StartSequence(gameObject, anim.commandReceiver.StartAnimation(command.param));
                        break;

                    case 'q':
                        UpdateMgr.inst.StartSequence(gameObject, anim.commandReceiver.ReceiveCommand(command.param));
                        break;
                }
            }
        }
    }


    /// <summary>
    /// Only x and y scale are multiplied; z scale is left as is, and a missing node leaves every
    /// value unchanged.
    /// </summary>
    void ApplyAdditiveOverlay(OverlayInfo info, ref Vector3 position, ref float rotationAngle, ref Vector3 scale, ref Color color)
    {
        AnimNode node = tracks[info.track].nodes.GetValue(info.time);
        if (node != null)
        {
            position += node.position;
            rotationAngle += node.rotationAngle;
            scale.x *= node.scale.x;
            scale.y *= node.scale.y;
            color.r *= node.color.r;
            color.g *= node.color.g;
            color.b *= node.color.b;
            color.a *= node.color.a;
        }
    }

    /// <summary>
    /// Hides every bound sprite and deactivates every text field's Root.
    /// </summary>
    public void ResetNode(float t)
    {
        foreach (Sprite element in mSprites)
        {
            element.visible = false;
        }
        foreach (TextField element in mTextFields)
        {
            element.Root.gameObject.SetActive(false);
        }
    }

    public override void EnableRendering(bool enable)
    {

        // Repeated calls with the same value return without touching the elements.
        if (mRenderingEnabled == enable)
        {
            return;
        }
        mRenderingEnabled = enable;

        foreach (Sprite sprite in mSprites)
        {
            sprite.enabled = enable;
        }
        foreach (TextField field in mTextFields)
        {
            field.enabled = enable;
        }
    }

    public class OverlayInfo
    {
        public int track;
        /// <summary>
        /// Sample time on the overlay's own track, read directly by ApplyAdditiveOverlay and
        /// UpdateNode and unaffected by timeOverride.
        /// </summary>
        public float time;
        public float baseRotationAngle;
        public bool done = false;

        internal CoroutineHandle coroutine;
    }
}
