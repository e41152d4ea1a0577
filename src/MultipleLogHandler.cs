// The game's raw log: tagged lines to the console.
public static class MultipleLogHandler
{
	public static void RawLog(string tag, string msg)
	{
		UnityEngine.Debug.Log("[" + tag + "] " + msg);
	}
}
