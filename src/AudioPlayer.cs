using UnityEngine;

// Plays one-shot sounds on their sources.
public static class AudioPlayer
{
	/// <summary>
	/// Plays clip on source, or the source's own clip when clip is null.
	/// </summary>
	public static void PlayOneShot(AudioSource source, AudioClip clip)
	{
		source.PlayOneShot(clip != null ? clip : source.clip);
	}
}
