// The game's debug switches and log.
public static class DBG
{
    public static bool debugMode = false;

    public static void Debug(string message)
    {
        if (UnityEngine.Debug.isDebugBuild) UnityEngine.Debug.Log(message);
    }

    public static void Error(string message)
    {
        UnityEngine.Debug.LogError(message);
    }
}
