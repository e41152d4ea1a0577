using UnityEngine;

// The music source of a scene, driven through static calls.
public class MusicPlayer : MonoBehaviour
{
	static AudioSource sSource;

	void Awake()
	{
		sSource = GetComponent<AudioSource>();
	}

	public static float volume
	{
		get { return sSource.volume; }
		set { sSource.volume = value; }
	}

	public static void SetClip(AudioClip clip)
	{
		sSource.clip = clip;
	}

	public static void Play()
	{
		sSource.Play();
	}
}
