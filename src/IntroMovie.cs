/*
 * Component holding an intro animation prefab, a wait-time array, private completion flags and a
 * skip-button sprite, with an Update hook Unity calls each frame while enabled.
 */
using UnityEngine;

public class IntroMovie : MonoBehaviour
{
    public Anim introPrefab;
    public float[] waitTimes;
    bool mAllDone = false;
    bool mIntroDone = false;
    Sprite mBtnSkip = null;

    void Update()
    {
    }
}
