// Build-wide switches.
public static class CompileOptions
{
    /// <summary>
    /// Both switches are mutable statics, off by default, so they can change at runtime.
    /// </summary>
    public static bool touchEmulationWithMouse = false;
    public static bool groundedBlockGetPushedByCordy = false;
}
