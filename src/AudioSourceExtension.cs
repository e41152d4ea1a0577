using System.Collections;
using UnityEngine;

// The game's own AudioSource helpers.
public static class AudioSourceExtension
{
	// Disables the source once it has stopped playing.
	public static void WaitTimeToDisable(this AudioSource source)
	{
		DALTETEC.EnumerableUtils.StartCoroutine(DisableWhenDone(source));
	}

	static IEnumerator DisableWhenDone(AudioSource source)
	{
		while (source && source.isPlaying) yield return null;
		if (source) source.enabled = false;
	}
}
