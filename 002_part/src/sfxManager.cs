using UnityEngine;

// Plays the shared sound clips by name.
public class sfxManager : MonoBehaviour
{
	public static sfxManager instance;

	public AudioClip[] sounds;

	void Awake()
	{
		instance = this;
	}

	public void PlaySharedSfxAt(string sfx, Vector3 position)
	{
		foreach (var clip in sounds)
		{
			if (clip.name == sfx)
			{
				AudioSource.PlayClipAtPoint(clip, position);
			}
		}
	}
}
