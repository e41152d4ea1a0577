// The player's quality settings, kept for the whole game.
public static class QualitySettingsManager
{
	public class Settings
	{
		public RenderMode renderMode;
	}

	public static Settings qualitySettings = new Settings();
}
