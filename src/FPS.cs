/*
 * Averages the per-frame rate, scaled by Time.timeScale, over each updateInterval seconds and
 * shows it with two decimals in this object's GUIText.
 */
using System;
using UnityEngine;
[Serializable]
public class FPS : MonoBehaviour
{
    public float updateInterval;
    float accum = 0f;
    int frames = 0;
    float timeleft;
    public virtual void Start()
    {
        timeleft = updateInterval;
    }

    public virtual void Update()
    {
        // A paused frame (no time passed) has no rate to add.
        if (Time.deltaTime == 0f)
        {
            return;
        }
        timeleft -= Time.deltaTime;
        // The rate for one frame is timeScale divided by deltaTime, so 0.02 seconds at timeScale 1
        // adds 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        if (0 < timeleft)
        {
            return;
        }

        // This is the mean of the per-frame rates, not the frame count divided by elapsed time.
        float fps = accum / frames;
        GetComponent<GUIText>().text = $"{fps:F2} FPS";
        timeleft = updateInterval;
        accum = 0f;
        frames = 0;
    }

    public virtual void Main()
    {
    }
}
