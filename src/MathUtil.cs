using UnityEngine;

// Small numeric helpers.
public static class MathUtil
{
    /// <summary>
    /// Moves value toward target by at most step, without passing it.
    /// </summary>
    public static float Approach(float value, float target, float step)
    {
        return value < target ? Mathf.Min(value + step, target) : Mathf.Max(value - step, target);
    }

    public static float Signum(float x)
    {
        return x > 0.0f ? 1.0f : (x < 0.0f ? -1.0f : 0.0f);
    }

    /// <summary>
    /// Straight line through (0, a) and (1, b), at t.
    /// </summary>
    public static float Linear(float t, float a, float b)
    {
        return a + (b - a) * t;
    }

    /// <summary>
    /// Parabola through (0, 0) and (1, b) with apex height h above the chord, at t.
    /// </summary>
    public static float Parabola(float t, float b, float h)
    {
        return Parabola(t, 0.0f, b, h);
    }

    public static float Parabola(float t, float a, float b, float h)
    {
        return Linear(t, a, b) + 4.0f * h * t * (1.0f - t);
    }

    /// <summary>
    /// Whole steps from a to b on a ring of the given size, taking the shorter way round.
    /// </summary>
    public static int WrapDiff(float a, float b, int size)
    {
        float d = Mathf.Repeat(b - a, size);
        return Mathf.RoundToInt(d > size * 0.5f ? d - size : d);
    }

    /// <summary>
    /// a + b wrapped into [0, size).
    /// </summary>
    public static float WrappedAdd(int size, float a, float b)
    {
        return Mathf.Repeat(a + b, size);
    }
}
