/*
 * Runs Breakable.BreakPieces in batches: breakables register themselves, and once more than
 * BREAKABLE_INTERVAL seconds have passed, each registered one that still exists is ticked and the
 * list is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakableManager : MonoBehaviour {

    const float BREAKABLE_INTERVAL = 0.1f;
    private float mTimer = 0.0f;

    private static BreakableManager mInst = null;
    private List<Breakable> mBreakables = new List<Breakable>();

    public static BreakableManager inst { get { return mInst; } }

    /// <summary>
    /// Registers a breakable for the next tick.
    /// </summary>
    public void AddBreakable(Breakable breakable) {
        if (!mBreakables.Contains(breakable)) {
            mBreakables.Add(breakable);
        }
    }

    void Awake() {
        mInst = this;
    }

    void Update() {
        mTimer += Time.deltaTime;
        if (mTimer > BREAKABLE_INTERVAL) {
            // The timer restarts at zero, so any excess time is dropped.
            mTimer = 0.0f;
            foreach (var breakable in mBreakables) {
                // Destroyed breakables compare false and are skipped.
                if (breakable) {
                    breakable.BreakPieces();
                }
            }
            mBreakables.Clear();
        }
    }
}
