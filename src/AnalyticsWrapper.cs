using System.Collections.Generic;

// Short calls from level objects to the analytics events.
public static class AnalyticsWrapper
{
	public static void LogZoneEntered(string zone)
	{
		Analytics.CustomEvent("ZoneEntered", new Dictionary<string, object>
		{
			{ "Zone", zone },
		});
	}
}
