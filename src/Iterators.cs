using System;

// Callback chaining for sequences.
public static class Iterators
{
	/// <summary>
	/// Both callbacks in order; either may be null.
	/// </summary>
	public static Action<T> MethodAdd<T>(Action<T> first, Action<T> second)
	{
		return (Action<T>)Delegate.Combine(first, second);
	}
}
