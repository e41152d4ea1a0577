using UnityEngine;

// Named one-shot sounds, loaded from Resources and played on the SoundManager's object.
public static class Audio
{
	public const string minigame_ui_1 = "minigame_ui_1";

	public static void Play(string name)
	{
		AudioClip clip = Resources.Load<AudioClip>(name);
		if (clip != null && SoundManager.Instance != null)
			SoundManager.Instance.GetComponent<AudioSource>().PlayOneShot(clip);
	}
}
