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

	/// <summary>
	/// Plays the named clip at position with the volume and a pitch picked between minPitch and maxPitch.
	/// </summary>
	public void PlaySharedSfxAt(string sfx, Vector3 position, float volume, float minPitch, float maxPitch)
	{
		foreach (var clip in sounds)
		{
			if (clip.name == sfx)
			{
				EzSoundFx.Create(gameObject, clip, volume, Random.Range(minPitch, maxPitch), 0f).transform.position = position;
			}
		}
	}

	/// <summary>
	/// Moves the child SharedSoundFX named sfx to position and plays it; returns it, or null.
	/// </summary>
	public SharedSoundFX PlaySfxAt(string sfx, Vector3 position, float volume, float minPitch, float maxPitch)
	{
		foreach (var fx in GetComponentsInChildren<SharedSoundFX>())
		{
			if (fx.name == sfx)
			{
				fx.transform.position = position;
				fx.Play(Random.Range(minPitch, maxPitch));
				if (fx.Player)
				{
					fx.Player.volume = volume;
				}
				return fx;
			}
		}
		return null;
	}
}
