using UnityEngine;

// Per-category clock rates: 1 runs a category normally, 0 freezes it.
public static class TimeCategoryHack
{
    static float[] sRates = { 1.0f, 1.0f, 1.0f };

    public static void SetScale(TimeCategory category, float rate)
    {
        sRates[(int)category] = rate;
    }

    /// <summary>
    /// Frame seconds that one second of the category lasts (infinite while it is frozen).
    /// </summary>
    public static float Scale(TimeCategory category)
    {
        return 1.0f / sRates[(int)category];
    }

    /// <summary>
    /// For coroutines: waits the given seconds of the category.
    /// </summary>
    public static WaitForSeconds Wait(TimeCategory category, float seconds)
    {
        return new WaitForSeconds(seconds * Scale(category));
    }

    public static Timer Cache(TimeCategory category)
    {
        return new Timer(category);
    }

    /// <summary>
    /// Counts frame time from its creation; deltaTime is the last frame in the category's time.
    /// </summary>
    public class Timer
    {
        TimeCategory mCategory;
        float mElapsed;
        public float deltaTime;

        public Timer(TimeCategory category) { mCategory = category; }

        public float Update()
        {
            deltaTime = Time.deltaTime / Scale(mCategory);
            mElapsed += Time.deltaTime;
            return mElapsed;
        }
    }
}
