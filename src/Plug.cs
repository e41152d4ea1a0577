/*
 * The thrown plug at the end of the cord. Awake uses ExtractChildWithName to get the Root, Head,
 * Tail, Ground, Air and Cord children, regroups the ground, air and head pieces under a new Model
 * object, and adds a CordyCord to the cord. SetPosition aims the root along the cord unless the
 * plug is fixed to an outlet, and writes the cord's origin and span into the wire material.
 * OnConnectTo parents the spin part to an outlet's spin object; OnRetract and NotifyUnplug put it
 * back under the root, and Update keeps the rotation state in agreement with the connected flag.
 */
using UnityEngine;
using Play;

public class Plug : MonoBehaviour {

	enum PlugRotationState {
		OrientToCord,  // プラグの先端が進行方向と平行になる
		FixedWhileConnected,  // プラグ回転軸がアウトレット回転軸と平行になる
	}

	public Material wireMaterial;

	private Transform mRoot;
	private Transform mPlugTail;
	private Transform mWireRoot;
	private Mesh mWireMesh;
	private PlugRotationState mPlugRotationState;
	private Transform mCam;
	private Transform mPlugSpin;
	private bool mConnected;

	public void Reset() {
		// Puts only the rotation state back to OrientToCord; the connected flag and the spin
		// part's parent are unchanged.
		mPlugRotationState = PlugRotationState.OrientToCord;
	}

	public void SetPosition(Vector3 origin, Vector3 position) {
		Vector3 vec = position - origin;
		// Aiming is skipped while fixed to an outlet or when the span is shorter than 0.1 units
		// (0.01 squared).
		if (mPlugRotationState != PlugRotationState.FixedWhileConnected && vec.sqrMagnitude > 0.01f) {
			Vector3 eulerAngles = Quaternion.LookRotation(vec).eulerAngles;
			// Roll is kept from the current rotation.
			eulerAngles.z = mRoot.rotation.eulerAngles.z;
			Vector3 currentAngles = mRoot.rotation.eulerAngles;
			// t is the vertical share of the span: 0 for a level cord, 1 for a vertical one.
			float t = Mathf.Abs(vec.y / vec.magnitude);
			// When the spin part faces -z or sideways, yaw is forced to 180°.
			if (mPlugSpin.forward.z <= 0.0f) {
				eulerAngles.y = 180f;
			}
			// Pitch blends toward the current pitch by t squared: a cord at 45° (t about 0.707)
			// takes half the new pitch and keeps half the current one.
			mRoot.rotation = Quaternion.Euler(Mathf.Lerp(eulerAngles.x, currentAngles.x, Mathf.Pow(t, 2f)), eulerAngles.y, eulerAngles.z);
		}
		// Values go onto the wireMaterial object itself, so any renderer using it shows them; the
		// span is scaled by 20.
		wireMaterial.SetVector("_Origin", origin);
		wireMaterial.SetVector("_Difference", (position - origin) * 20f);
	}

	public void OnConnectTo(Outlet outlet) {
		// An outlet without a spin object leaves the plug free and not connected.
		if (outlet.plugSpinObject) {
			mPlugRotationState = PlugRotationState.FixedWhileConnected;
			mPlugSpin.parent = outlet.plugSpinObject;
			// Identity local rotation lines the spin part up with the outlet's spin object.
			mPlugSpin.localRotation = Quaternion.identity;
			mConnected = true;
		}
	}

	public void OnRetract() {
		mConnected = false;
		mPlugRotationState = PlugRotationState.OrientToCord;
		// Undoes OnConnectTo: the spin part returns under the root with identity rotation.
		mPlugSpin.parent = mRoot;
		mPlugSpin.localRotation = Quaternion.identity;
	}

	public void NotifyUnplug() {
		OnRetract();
	}

	public void Awake() {
		// Root, Head, Tail, Ground and Air must be present, and Spin is looked up under Head.
		mRoot = gameObject.ExtractChildWithName("Root");
		var plugHead = gameObject.ExtractChildWithName("Head");
		mPlugTail = gameObject.ExtractChildWithName("Tail");
		mPlugSpin = plugHead.GetChildByName("Spin");

		var plugGround = gameObject.ExtractChildWithName("Ground");
		// Each piece's main texture is read before reparenting and set again afterwards.
		var groundTex = plugGround.GetComponent<Renderer>().material.mainTexture;
		var plugAir = gameObject.ExtractChildWithName("Air");
		var airTex = plugAir.GetComponent<Renderer>().material.mainTexture;
		var headTex = plugHead.GetComponent<Renderer>().material.mainTexture;
		// The new Model sits at the plug's origin with identity rotation and unit scale, and each
		// piece is zeroed under it the same way.
		var model = new GameObject("Model");
		model.transform.parent = transform;
		model.transform.localPosition = Vector3.zero;
		model.transform.localRotation = Quaternion.identity;
		model.transform.localScale = Vector3.one;
		plugGround.transform.parent = model.transform;
		plugGround.transform.localPosition = Vector3.zero;
		plugGround.transform.localRotation = Quaternion.identity;
		plugGround.transform.localScale = Vector3.one;
		plugGround.GetComponent<Renderer>().material.mainTexture = groundTex;
		plugAir.transform.parent = model.transform;
		plugAir.transform.localPosition = Vector3.zero;
		plugAir.transform.localRotation = Quaternion.identity;
		plugAir.transform.localScale = Vector3.one;
		plugAir.GetComponent<Renderer>().material.mainTexture = airTex;
		plugHead.transform.parent = model.transform;
		plugHead.transform.localPosition = Vector3.zero;
		plugHead.transform.localRotation = Quaternion.identity;
		plugHead.transform.localScale = Vector3.one;
		plugHead.GetComponent<Renderer>().material.mainTexture = headTex;
		transform.ExtractChildWithName("Cord").gameObject.AddComponent<CordyCord>();
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.white;
		// Only a parent carrying a CordyCamera is affected.
		if (transform.parent) {
			var cam = transform.parent.GetComponent<CordyCamera>();
			if (cam) {
				var fovSetting = cam.GetNear("ThrowingFieldOfView", "Normal");
				var offsetSetting = cam.GetNear("PositionOffset", "ThrowingNormal") as Vector3?;
				// A float field-of-view setting builds perspective attributes whose z offset moves
				// back as FOV grows: -2 at 24, -11 at 30.
				if (fovSetting is float?) {
					var fov = (float?)fovSetting;
					if (fov != null) {
						float fieldOfView = fov.GetValueOrDefault();
						CordyCamera.Attribs attribs = CordyCamera.Attribs.Create(
							0f,
							new Vector3(0f, 0f, -2f - 3f * (fieldOfView - 24f) / 2f),
							new Vector3(10f, 0f, 0f),
							fieldOfView,
							CameraMode.Perspective);
						// A Vector3 PositionOffset setting replaces the computed offset.
						if (offsetSetting != null) {
							attribs.positionOffset = offsetSetting.GetValueOrDefault();
						}
						cam.SetOverrideAttribs(attribs);
						return;
					}
				}
				// Without a usable field-of-view setting, any override is cleared.
				cam.ClearOverrideAttribs();
			}
		}
	}

	private void Update() {
		if (mPlugRotationState != PlugRotationState.OrientToCord) {
			// Fixed but no longer connected goes back to oriented and returns the spin part to the
			// root; oriented while connected switches to fixed without reparenting.
			if (mPlugRotationState == PlugRotationState.FixedWhileConnected && !mConnected) {
				mPlugRotationState = PlugRotationState.OrientToCord;
				mPlugSpin.parent = mRoot;
				mPlugSpin.localRotation = Quaternion.identity;
				mConnected = false;
			}
		} else if (mPlugRotationState == PlugRotationState.OrientToCord && mConnected) {
			mPlugRotationState = PlugRotationState.FixedWhileConnected;
			mConnected = true;
		}
	}
}
