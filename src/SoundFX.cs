/*
 * Unity adds a required AudioSource with this component; Play takes a Dispatcher.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class SoundFX : MonoBehaviour {
	AudioSource mSource;
	public void Play(Dispatcher sender) {
    }

	private void Awake() {
        }

    }
