/*
 * A gatherable item that spins its Rotor child every frame while enabled. When a collider under a
 * Cordy enters its trigger, it adds one gear, plays the connect sound if the robot has a CordySFX,
 * animates the rotor through a full turn, plays its child particle systems for 0.2 s and disables
 * itself from the animation's update.
 */
using UnityEngine;
using Play;

public partial class PlugPickup : MonoBehaviour, IGatherable {

	public float rotorSpeed;
	public GatherableApp app;

	private Transform mRotor;

	void IGatherable.Gather(out Transform item) {
		item = transform;
	}

	public bool CanGather() {
		// Gatherable only while enabled; the pickup animation disables it.
		return enabled;
	}

	public GatherableApp GetApp() {
		return app;
	}

	void Start() {
		// FindChild looks up a direct child named Rotor.
		mRotor = transform.FindChild("Rotor");
	}

	void Update() {
		// rotorSpeed is in degrees per second about the rotor's local up axis.
		mRotor.Rotate(Vector3.up, rotorSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Plays the pickup's child particle systems for the spin, then stops them.
	/// </summary>
	System.Collections.IEnumerator DaoyunVFXRoutine() {
		var systems = GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in systems) {
			ps.Play();
		}
		yield return new WaitForSeconds(0.2f);
		foreach (var ps in systems) {
			ps.Stop();
		}
	}

	private void OnTriggerEnter(Collider c) {
		var cordy = c.GetComponentInParent<Cordy>();
		// Colliders not under a Cordy are ignored.
		if (!cordy) {
			return;
		}
		cordy.cordyStatus.EarnGears(1);
		var cordySFX = cordy.cordySFX;
		if (cordySFX) {
			EzSoundFx.Create(gameObject, cordySFX.connect.clip);
		}
		var master = FinAnim.Start(0.2f, 1f);
		// The rotor's world rotation is set to -90° on x and 360° times val on y, a full turn as
		// val goes from 0 to 1.
		FinAnim.Start(0.1f, master.singleComplete, this).onUpdate += 
			(val) => mRotor.rotation = Quaternion.Euler(new Vector3(-90f, 360f * val, 0f));
		// Disabling stops the idle spin in Update and makes CanGather return false.
		master.onUpdate += (val) => this.enabled = false;
		StartCoroutine(DaoyunVFXRoutine());
	}
}
