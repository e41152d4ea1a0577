namespace DALTETEC.Debug
{
    // Log helper of the DALTETEC libraries.
    public static class LDebug
    {
        public static void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
