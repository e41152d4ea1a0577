// Game-wide state.
public class Game
{
	public static bool paused;
	public static void Break(UnityEngine.Component c) { UnityEngine.Object.Destroy(c.gameObject); }
}
