using UnityEngine;

namespace Play
{
	/// Component lookups callable as plain statics.
	public static class PubliclyExtension
	{
		public static T[] GetComponentsInChildren<T>(this Component component, bool includeInactive)
		{
			return component.GetComponentsInChildren<T>(includeInactive);
		}
	}
}
