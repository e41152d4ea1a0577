/*
 * Pools the AudioSources of one instantiated prefab among every instance naming that prefab. Start
 * creates the static map on first use, instantiates the prefab once per key, and counts each
 * instance in the shared refcount. Play picks sources in turn from the shared played count, and
 * Player reports the one used last.
 */
using UnityEngine;
using System.Collections.Generic;
public class SharedSoundFX : MonoBehaviour {
	public GameObject soundsPrefab;
	public SharedSoundFX.PlayOrder playOrder;
	SoundsData mSoundData;
	private static Dictionary<GameObject, SharedSoundFX.SoundsData> soundDataMap = null;
	/// <summary>
	/// Set in Awake, so it refers to the latest instance to wake.
	/// </summary>
	public static SharedSoundFX global;
	public AudioSource calmBlaze;

	/// <summary>
	/// The pooled source that the last Play used.
	/// </summary>
	public AudioSource Player {
		get {
			if (mSoundData == null || mSoundData.sharedSounds.Count == 0) return null;
			int n = mSoundData.sharedSounds.Count;
			// With n 3 and four plays, sources 0,1,2,0 were used and (4+2)%3 gives 0; adding n
			// keeps the index non-negative when the count is 0.
			return mSoundData.sharedSounds[(mSoundData.sharedSoundPlayedCount + n - 1) % n];
		}
	}

	private void Awake() {
		global = this;
	}

	private void Start() {
		if (soundDataMap == null) soundDataMap = new Dictionary<GameObject, SharedSoundFX.SoundsData>();
		// Later instances with the same prefab reuse its entry, so only the first one
		// instantiates.
		if (!soundDataMap.TryGetValue(soundsPrefab, out mSoundData)) {
			var sounds = Instantiate(soundsPrefab);
			// Passing true also collects sources on inactive children.
			mSoundData = new SoundsData { sharedSounds = new List<AudioSource>(sounds.GetComponentsInChildren<AudioSource>(true)) };
			soundDataMap[soundsPrefab] = mSoundData;
		}
		mSoundData.sharedSoundsRefcount++;
        }

	private void OnDestroy() {
        }

	public void Play(float pitch = 1) {
		// Returns early before Start has run or when the pool is empty.
		if (mSoundData == null || mSoundData.sharedSounds.Count == 0) return;
		// Takes the pool's sources in turn.
		var source = mSoundData.sharedSounds[mSoundData.sharedSoundPlayedCount++ % mSoundData.sharedSounds.Count];
		// A disabled AudioSource does not play, so it is enabled first.
		source.enabled = true;
		source.pitch = pitch;
		source.Play();
        }

	private class SoundsData {
		public List<AudioSource> sharedSounds;
		public int sharedSoundPlayedCount;
		public int sharedSoundsRefcount;
	}

public enum PlayOrder {
		RoundRobin,
		Seesaw,
		Random
	}
}
