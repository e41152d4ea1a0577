using System.Collections;
using UnityEngine;

// A coroutine wait of seconds in Game time (stretched by its category scale) plus extra plain seconds.
public class ScaledDelay : IEnumerator
{
	float mEnd;

	public ScaledDelay(float seconds, float extra = 0f)
	{
		mEnd = Time.time + seconds * TimeCategoryHack.Scale(TimeCategory.Game) + extra;
	}

	public object Current { get { return null; } }

	public bool MoveNext()
	{
		return Time.time < mEnd;
	}

	public void Reset()
	{
		throw new System.NotSupportedException();
	}
}
