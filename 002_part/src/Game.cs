// Game-wide state.
public class Game
{
	public static bool paused;
}
