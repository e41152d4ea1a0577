// RealTime's playback rate.
public partial class RealTime
{
    /// <summary>
    /// Wall-clock seconds per scaled second over the last frame (1 at normal speed).
    /// </summary>
    public static float playbackRate = 1.0f;
}
