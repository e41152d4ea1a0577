using UnityEngine;

/// One-shot sounds: a temporary object at the owner plays the clip and removes itself when done.
public static class EzSoundFx {

	public static AudioSource Create(GameObject owner, AudioClip clip) {
		return Create(owner, clip, 1f, 1f, 0f);
	}

	public static AudioSource Create(GameObject owner, AudioClip clip, float volume, float pitch, float delay) {
		var go = new GameObject("EzSoundFx");
		go.transform.position = owner.transform.position;
		var source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.PlayDelayed(delay);
		if (clip) {
			Object.Destroy(go, delay + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
		}
		return source;
	}
}
