// The player's quality settings, kept for the whole game.
public static class QualitySettingsManager
{
	public class Settings
	{
		public RenderMode renderMode;
		public bool useButtonPressVibration;
	}

	public static Settings qualitySettings = new Settings();

	/// <summary>
	/// The full game runs in HD; the lite build in Lite.
	/// </summary>
	public static bool IsFullGameBuild()
	{
		return qualitySettings.renderMode == RenderMode.HD;
	}
}
