// Game-wide counters.
public static class GameStatics
{
	/// <summary>
	/// How many charge steps the HUD has shown.
	/// </summary>
	public static int hudChargeUpdates;

	public static void UpdateHUDOnCharge()
	{
		++hudChargeUpdates;
	}
}
