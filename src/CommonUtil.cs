/*
 * Each calls the action once per item in enumeration order, and a throw stops the rest.
 */
using System;
using System.Collections.Generic;

/// Small shared helpers.
public static class CommonUtil
{
	public static void Each<T>(IEnumerable<T> items, Action<T> action)
	{
		foreach (var item in items)
		{
			action(item);
		}
	}
}
