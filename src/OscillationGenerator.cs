using UnityEngine;

[AddComponentMenu("Signals/Oscillation Generator")]
public class OscillationGenerator : MonoBehaviour
{
    public const float kTwoPi = 2.0f * Mathf.PI;

#region Publicly Exported Variables

    // Number of times the sine wave should go through a full cycle in one second.
    public float oscillationsPerSecond = 1.0f;

#endregion

#region Private Variables

    // The angular value that will be passed to sin().
    float mAngle = 0.0f;

    // The generated sine wave, which gets sent to sinks.
    float mValue = 0.0f;

#endregion

    /// <summary>
    /// The wave's current value in [0,1], for a Signal's source.
    /// </summary>
    public float GetValue() { return mValue; }

    void Update()
    {
        // Advance the angle by the amount of time that has passed, multiplied by
        // the number of oscillations per second.
        mAngle += Time.deltaTime * oscillationsPerSecond * kTwoPi;

        // Modulate angle to keep it between 0.0f and 2.0f*PI.
        mAngle = mAngle > kTwoPi ? mAngle - kTwoPi :
                 (mAngle < 0.0f ? mAngle + kTwoPi : mAngle);

        // Generate the output, and scale-and-offset it from [-1.0f,1.0f] to [0.0f,1.0f].
        mValue = 0.5f*(Mathf.Sin(mAngle) + 1.0f);
    }
}
