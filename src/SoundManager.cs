using UnityEngine;

// Plays the menu sounds: one AudioSource per UiSfx, in the enum's order.
public class SoundManager : MonoBehaviour
{
	public AudioSource[] sounds;

	public static SoundManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public void Play(UiSfx sfx)
	{
		sounds[(int)sfx].Play();
	}
}
