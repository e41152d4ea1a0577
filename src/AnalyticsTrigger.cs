/*
 * Logs a zone-entered analytics event with analyticsData each time a tagged collider enters.
 */
using UnityEngine;

public class AnalyticsTrigger : TagTrigger
{
	public string analyticsData;

	protected override void OnTagEnter(Collider c)
	{
		AnalyticsWrapper.LogZoneEntered(analyticsData);
	}
}
