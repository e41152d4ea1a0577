using UnityEngine;

/// <summary>
/// Ticks a 0.1 s interval timer; the time past the interval is dropped on each reset.
/// </summary>
public class BreakableManager : MonoBehaviour {

    const float BREAKABLE_INTERVAL = 0.1f;
    private float mTimer = 0.0f;

    private static BreakableManager mInst = null;

    void Update() {
        mTimer += Time.deltaTime;
        if (mTimer > BREAKABLE_INTERVAL) {
            mTimer = 0.0f;
        }
    }
}
