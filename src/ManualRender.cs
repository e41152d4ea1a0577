/*
 * Draws one mesh under a root itself each frame from a coroutine, instead of leaving it to its
 * renderer. The first enabled MeshRenderer with a MeshFilter is chosen, its mesh bounds are
 * cleared and the renderer is disabled. After that the renderer is switched on, the mesh is drawn
 * with DBG.DrawMeshNow, and the renderer is switched off again unless paused. Stop and Disable end
 * the coroutine; Pause counts nested pauses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ManualRender {
    
    private bool mStop = false;
    private int mPause = 0;
    private bool mDisabled = false;
    private MeshRenderer[] mRenderers;

    public void Start(Transform root) {
        DALTETEC.EnumerableUtils.StartCoroutine(RenderManual(root));
    }

    private IEnumerator RenderManual(Transform root) {
        MeshFilter filter = null;
        MeshRenderer renderer = null;
        mRenderers = root.GetComponentsInChildren<MeshRenderer>(true);
        foreach (var r in mRenderers) {
            if (!r.enabled) {
                continue;
            }
            filter = r.GetComponent<MeshFilter>();
            if (filter == null) {
                continue;
            }
            filter.mesh.bounds = default(Bounds);
            yield return null;
            r.enabled = false;
            renderer = r;
            break;
        }
        if (renderer == null) {
            yield break;
        }
        yield return null;
        while (true) {
            // Disable takes effect only here, between draws, while Stop is checked before each
            // draw.
            if (mDisabled) {
                yield break;
            }
            var mesh = filter.mesh;
            if (mesh == null) {
                DBG.Error("mesh is null");
                yield break;
            }
            renderer.enabled = true;
            // While paused, the renderer stays on and drawing repeats every frame; otherwise each
            // draw is followed by a frame gap. A failed draw leaves this loop.
            while (renderer.enabled) {
                if (mStop) {
                    yield break;
                }
                if (!DBG.DrawMeshNow(mesh, root.localToWorldMatrix, renderer.sharedMaterial, 0, null, 0, Color.white, null, null)) {
                    break;
                }
                yield return null;
                if (mPause <= 0) {
                    renderer.enabled = false;
                }
            }
            yield return null;
        }
    }
    
    public void Stop() {
        mStop = true;
    }

    public void Disable(bool disable) {
        mDisabled = disable;
    }

    public void Pause(bool pause) {
        if (pause) {
            ++mPause;
        } else {
            // e.g. two pauses and one unpause leave it paused; going below zero only logs an
            // error.
            --mPause;
        }
        if (mPause < 0) {
            DBG.Error("one more unpause call. mPause = " + mPause);
        }

        if (mRenderers != null)
        {
            // Every renderer found under the root is enabled, including ones that were disabled at
            // start.
            foreach (var mr in mRenderers)
            {
                mr.enabled = true;
            }
        }
    }

}
