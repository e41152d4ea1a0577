// Shared steps for bodies that ride moving platforms.
public static class PlatformingUtilities
{
	/// <summary>
	/// MoveWithPlatforms keeps no platform state yet, so there is nothing in the chain to bring up to date.
	/// </summary>
	public static void UpdateMWPsInParentChain(MoveWithPlatforms mwp)
	{
	}
}
