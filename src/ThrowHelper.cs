/*
 * Per-throw helper for an IThrowable. The constructor finds the throwable's PlaneBody and
 * CharacterController and subscribes to the main camera's eased-rotor notification, which spawns a
 * wave effect at a CordyRig's head joint when its screen is visible. OnBeganPull stretches the
 * controller 1000 units upward; OnThrow zeroes rigidbody velocity, re-enables the body's collider,
 * snaps its yaw to the camera's nearest 90° and restores the controller. Dispose unsubscribes from
 * the camera and restores the controller if it is still stretched.
 */
using System;
using UnityEngine;

public class ThrowHelper : IDisposable {

	private IThrowable mThrowable;
	private PlaneBody mBody;
	private float mAmount;
	private float mColliderHeightExtension;
	private CharacterController mController;
	public string[] collideTags;

	public ThrowHelper(IThrowable throwable) {
		mThrowable = throwable;
		// The throwable must be a Component, and Camera.main must exist when the helper is built.
		var component = mThrowable as Component;
		mBody = component.GetComponent<PlaneBody>();

		mController = component.GetComponent<CharacterController>();

		var cam = Camera.main.GetComponent<CordyCamera>();
		if (cam) {
			cam.Notify_OnEasedRotor += OnEasedRotor;
		}
	}

	public void OnBeganPull() {
		if (mController) {
			// 投擲時の障害物判定を緩くするためにキャラクターのColliderを上方拡張
			ChangeCordyColliderHeight(1000f);
		}
	}

	private void ChangeCordyColliderHeight(float change) {
		// Height is 3.5 plus change with its center at half of that, so the bottom stays at local
		// y 0: with 1000 the height is 1003.5 and the center y 501.75.
		mController.height = 3.5f + change;
		mColliderHeightExtension = change;
		mController.center = new Vector3(0f, (3.5f + change) * 0.5f, 0f);
	}

	public void OnThrow() {
		Rigidbody rigidbody = (mThrowable as Component).GetComponent<Rigidbody>();
		if (rigidbody) {
			// Velocity is cleared before realigning, so the throw starts from rest.
			rigidbody.velocity = Vector3.zero;
		}

		if (mBody) {
			mBody.SetColliderActive(true);

			// プラグの平面合わせ
			var component = mThrowable as Component;
			var cordyCam = Camera.main.GetComponent<CordyCamera>();
			Vector3 eulerAngles = component.transform.eulerAngles;
			// Yaw snaps to the nearest multiple of 90°: a camera yaw of 130° gives 90°, and 140°
			// gives 180°.
			eulerAngles.y = Mathf.Round(cordyCam.transform.rotation.eulerAngles.y / 90f) * 90f;
			component.transform.eulerAngles = eulerAngles;
		}

		var toy = mThrowable as Plug;
		if (toy) {
			// A Plug is also pitched 90° about its own local x.
			toy.transform.rotation = toy.transform.rotation * Quaternion.Euler(90f, 0f, 0f);
		}
		if (mController) {
			BackToNormal();
		}
	}

	private void BackToNormal() {
		ChangeCordyColliderHeight(0f);
		// Clearing mController means the height is restored at most once across OnThrow and
		// Dispose.
		mController = null;
	}

	public void Dispose() {
		var cordyCam = Camera.main.GetComponent<CordyCamera>();
		if (cordyCam) {
			cordyCam.Notify_OnEasedRotor -= OnEasedRotor;
		}
        if (mController) {
			BackToNormal();
		}
	}

	private void OnCordyTurn(Dispatcher d) {
	}

	private void OnEasedRotor(Rig rig) {
		// Rigs without a CordyRig are ignored.
		var cordyRig = rig.GetComponent<CordyRig>();
		if (cordyRig && cordyRig.screen.isVisible) {
			FXActor.Create("FX/RobotWaveA02", Vector3.zero, Quaternion.identity, 0f, 0f, cordyRig.headJoint);
		}
	}
}
