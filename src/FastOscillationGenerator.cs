using UnityEngine;

[AddComponentMenu("Signals/Fast Oscillation Generator")]
public class FastOscillationGenerator : MonoBehaviour
{
    // Number of steps/samples per second over which to calculate the sine.
    public int resolution = 256;
    
#region Publicly Exported Data

    // Sets the X in Sin(Xt). Sets the number of whole waves generated per second.
    public float oscillationsPerSecond = 1.0f;

#endregion

#region Private Data

    // Contains the unit vector representing the deltas per step to trig functions.
    Complex mDelta;

    // Represents the current phasor of our wave. Uses complex number so we only
    // have to perform a single addition per frame.
    Complex mCurrent;

    // The reciprocal of resolution so we only have to perform one division
    // when creating the delta below.
    float mTimePerStep;

    // The reciprocal of mTimePerStep, so we don't have to do any more
    // divisions during the game loop.
    float mTimePerStepInv;

    // Holds the number of seconds elapsed, so we know how many steps were
    // taken last frame etc.
    float mTimer;

    float mPrev;

    float mValue;

#endregion

    /// <summary>
    /// The wave's current value in [0,1], for a Signal's source.
    /// </summary>
    public float GetValue() { return mValue; }

    void Start()
    {
        mTimePerStep = 1.0f / (float)resolution;
    }

    void Update()
    {
        mTimePerStepInv = 1.0f / mTimePerStep;

        mTimer += Time.deltaTime;
        // Whole steps taken since the last frame; e.g. resolution 256 and 0.01 s of phase gives
        // floor(0.01*256) = 2 steps.
        int numSteps = Mathf.FloorToInt(mTimer * mTimePerStepInv);

        // Keeps only the leftover fraction of a step, so mTimer stays below mTimePerStep and no
        // phase is lost between frames.
        mTimer -= (float)numSteps * mTimePerStep;
        mDelta.angle = mTimePerStep * 2.0f * Mathf.PI * oscillationsPerSecond;
        // HACK: Since we never wrap around, we need to make sure we start at 1.0f.
        if(mCurrent.re == 0.0f && mCurrent.im == 0.0f)
            mCurrent.angle = 0.0f;

        // The do-while runs at least once, so the phasor advances one step even in a frame where
        // numSteps is 0.
        do {
            mCurrent = mCurrent + mDelta;
            // Maps sin from [-1,1] to [0,1]; e.g. sin 0 gives 0.5.
            mValue = (mCurrent.sin + 1.0f) * 0.5f;
        } while(--numSteps > 0);
    }
}
