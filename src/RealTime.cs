/*
 * Keeps a single instance that measures how fast real time runs against game time and reports
 * per-category time totals. Update sets playbackRate to the real seconds elapsed over
 * Time.deltaTime. A coroutine started in Awake runs once a frame. Once a Cordy exists, it pushes
 * each category's accumulated time to the Cordy as a global float parameter and resets that
 * category.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class RealTime : MonoBehaviour {
    private static RealTime mInst = null;

    private float mPrevious;

    private float[] mCategorizedDeltas;

    void Awake() {
        mInst = this;
        StartCoroutine(FlushTimePerCategory());
    }

    void Update()
    {
        var t = Time.realtimeSinceStartup;
        var dt = t - mPrevious;
        mPrevious = t;
        // e.g. 0.02 real seconds over a 0.01 deltaTime give 2. On the first frame mPrevious is 0,
        // so dt covers all time since startup.
        playbackRate = dt / Time.deltaTime;
    }

    IEnumerator FlushTimePerCategory() {
        while (true) {
            // Yields first, so each flush follows a frame.
            yield return null;
            if (Cordy.current == null) {
                continue;
            }
            if (mCategorizedDeltas == null) {
                // Sized by the category enum's end value; a new float array is already zero, so
                // the explicit zeroing below changes nothing.
                mCategorizedDeltas = new float[(int)AnimTimeCategory._End];
                mCategorizedDeltas[(int)AnimTimeCategory._Lv0BeforeIntro] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._Lv0Intro] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._Lv0AfterIntroBeforeCompleted] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._Lv0CompleteMotion] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._GoneToOtherLevel] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._AfterCompleteMotionUntilCutinStarted] = 0.0f;

                mCategorizedDeltas[(int)AnimTimeCategory._AxisDown] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._AxisDownCondition] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._AxisDownLevelMotion] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._CutInSaveWhenAxisDownFailed] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._SaveCommonMotion] = 0.0f;

                mCategorizedDeltas[(int)AnimTimeCategory._KneelDown] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._AutumnAxe] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._AttractorAppear] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._AtmosphereSet] = 0.0f;

                mCategorizedDeltas[(int)AnimTimeCategory._InputForConversation] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._Iris] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._CutInNormal] = 0.0f;
                mCategorizedDeltas[(int)AnimTimeCategory._CutInSprite] = 0.0f;

                mCategorizedDeltas[(int)AnimTimeCategory._MotionCut] = 0.0f;

                mCategorizedDeltas[(int)AnimTimeCategory._Necklace] = 0.0f;
            }
            for (var i = 0; i < mCategorizedDeltas.Length; ++i) {
                // Parameter names are the category prefix plus the index, e.g. index 3 appends
                // "3".
                Cordy.current.SetGlobalFloatParam(DALTETEC.Cordy.ParamName.TimePerCategory + i.ToString(), mCategorizedDeltas[i]);
                // Reset after each push, so every pushed value holds only what was added since the
                // previous flush.
                mCategorizedDeltas[i] = 0.0f;
            }
        }
    }
}
