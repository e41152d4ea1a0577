/*
 * A music player component that keeps one static instance, an audio source, the current and
 * previous clips with a saved playback position, and a string-to-int map. Static PlayMusic and
 * StopMusic sit beside instance calls whose fade time defaults to two seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Jukebox : MonoBehaviour {
	public AudioClip[] clips;

	static Jukebox sInst;
	AudioSource mSource;
	AudioClip mCurrentClip;
	AudioClip mPrevClip;
	int mPrevClipTimeSamples;
	float mPrevClipTime;
	Dictionary<string, int> mDict;
	bool musicEnabled;
    bool mFading;
    int mHackResumeTimeSamples;
	private void Start() {
    }

	public void OnLoadedLevel(string name) {
            }

	public static void PlayMusic(AudioClip clip, float fadeTime = 2f) {
        }

	public static void StopMusic(float fadeTime = 2f) {
        }

	public void PlayMusicClip(AudioClip clip, float fadeTime = 2f) {
        }

	public void StopMusicClip(float fadeTime = 2f) {
        }

	public void DisableMusic() {
        }

	public void EnableMusic() {
        }

	void OnApplicationPause(bool paused) {
    }
}
