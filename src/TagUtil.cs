using System;
using UnityEngine;

/// Tag checks over several components.
public static class TagUtil
{
	/// <summary>
	/// True when any of the given components (missing ones skipped) passes the test.
	/// </summary>
	public static bool AnyTag(Func<Component, bool> test, params Component[] components)
	{
		foreach (var component in components)
		{
			if (component && test(component))
			{
				return true;
			}
		}
		return false;
	}
}
