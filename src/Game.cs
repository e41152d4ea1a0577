// Game-wide state.
public class Game
{
	public static bool paused;

	public static readonly Game Instance = new Game();

	/// <summary>
	/// What the game shows; a filter drops some of them.
	/// </summary>
	[System.Flags]
	public enum Layers { Nothing = 0, World = 1, HUD = 2, Menus = 4, Everything = World | HUD | Menus }

	public static Layers VisibleLayers = Layers.Everything;

	public class ProgressData
	{
		public bool outsideOfPhysicalPhoneMode;
	}

	public ProgressData Progress = new ProgressData();
	public bool MenuPaused;
	public bool WindowActive;
	public bool EditingLoadout;

	public static void Break(IBreaker breaker)
	{
		breaker.OnBreak();
	}
}
