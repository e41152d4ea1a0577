using System.Collections;
using System.Collections.Generic;

/// Sequence helpers.
public static class Enumerables
{
	public static IEnumerable<T> OfType<T>(IEnumerable items)
	{
		foreach (var item in items)
		{
			if (item is T t)
			{
				yield return t;
			}
		}
	}
}
