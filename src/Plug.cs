using UnityEngine;
using Play;

/// <summary>
/// Plug at the end of the cord: it points along the cord while flying, and when it connects, its
/// spin part is attached to the outlet.
/// </summary>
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
		mPlugRotationState = PlugRotationState.OrientToCord;
	}

	public void SetPosition(Vector3 origin, Vector3 position) {
		Vector3 vec = position - origin;
		// Rotation is skipped while fixed to an outlet, and when the cord is shorter than 0.1
		// (0.01 squared), where the look direction would be unstable.
		if (mPlugRotationState != PlugRotationState.FixedWhileConnected && vec.sqrMagnitude > 0.01f) {
			Vector3 eulerAngles = Quaternion.LookRotation(vec).eulerAngles;
			eulerAngles.z = mRoot.rotation.eulerAngles.z;
			Vector3 eulerAngles2 = mRoot.rotation.eulerAngles;
			// t is the vertical share of the cord. A steeper cord keeps more of the current pitch;
			// t² softens the blend.
			float t = Mathf.Abs(vec.y / vec.magnitude);
			// When the spin part faces away from +z, yaw is forced to 180 to keep the plug in the
			// view plane.
			if (mPlugSpin.forward.z <= 0.0f) {
				eulerAngles.y = 180f;
			}
			mRoot.rotation = Quaternion.Euler(Mathf.Lerp(eulerAngles.x, eulerAngles2.x, Mathf.Pow(t, 2f)), eulerAngles.y, eulerAngles.z);
		}
		wireMaterial.SetVector("_Origin", origin);
		// The wire shader draws the cord from this origin and a difference scaled by 20.
		wireMaterial.SetVector("_Difference", (position - origin) * 20f);
	}

	public void OnConnectTo(Outlet outlet) {
		if (outlet.plugSpinObject) {
			mPlugRotationState = PlugRotationState.FixedWhileConnected;
			// The plug stays in the orient-to-cord state when the outlet has no spin object.
			mPlugSpin.parent = outlet.plugSpinObject;
			mPlugSpin.localRotation = Quaternion.identity;
			mConnected = true;
		}
	}

	public void OnRetract() {
		mConnected = false;
		mPlugRotationState = PlugRotationState.OrientToCord;
		mPlugSpin.parent = mRoot;
		mPlugSpin.localRotation = Quaternion.identity;
	}

	public void NotifyUnplug() {
		OnRetract();
	}

	public void Awake() {
		// Children are found by name: Root, Head, Tail, Spin, Ground, Air and Cord must exist, or
		// the lookups below fail.
		mRoot = gameObject.ExtractChildWithName("Root");
		var plugHead = gameObject.ExtractChildWithName("Head");
		mPlugTail = gameObject.ExtractChildWithName("Tail");
		mPlugSpin = plugHead.GetChildByName("Spin");

		var plugGround = gameObject.ExtractChildWithName("Ground");
		// Textures are read before reparenting and assigned again afterwards, so each renderer
		// keeps its image under the new Model node.
		var tex0 = plugGround.GetComponent<Renderer>().material.mainTexture;
		var plugAir = gameObject.ExtractChildWithName("Air");
		var tex1 = plugAir.GetComponent<Renderer>().material.mainTexture;
		var tex2 = plugHead.GetComponent<Renderer>().material.mainTexture;
		var model = new GameObject("Model");
		model.transform.parent = transform;
		model.transform.localPosition = Vector3.zero;
		model.transform.localRotation = Quaternion.identity;
		model.transform.localScale = Vector3.one;
		var g1 = plugGround;
		g1.transform.parent = model.transform;
		g1.transform.localPosition = Vector3.zero;
		g1.transform.localRotation = Quaternion.identity;
		g1.transform.localScale = Vector3.one;
		g1.GetComponent<Renderer>().material.mainTexture = tex0;
		var g2 = plugAir;
		g2.transform.parent = model.transform;
		g2.transform.localPosition = Vector3.zero;
		g2.transform.localRotation = Quaternion.identity;
		g2.transform.localScale = Vector3.one;
		g2.GetComponent<Renderer>().material.mainTexture = tex1;
		var g3 = plugHead;
		g3.transform.parent = model.transform;
		g3.transform.localPosition = Vector3.zero;
		g3.transform.localRotation = Quaternion.identity;
		g3.transform.localScale = Vector3.one;
		g3.GetComponent<Renderer>().material.mainTexture = tex2;
		transform.ExtractChildWithName("Cord").gameObject.AddComponent<CordyCord>();
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.white;
		if (transform.parent) {
			var cam = transform.parent.GetComponent<CordyCamera>();
			if (cam) {
				// Edit-time preview: when the parent camera has a throwing field of view, it is
				// overridden with a perspective view whose distance follows that field of view;
				// otherwise the override is cleared.
				var val = cam.GetNear("ThrowingFieldOfView", "Normal");
				var val2 = cam.GetNear("PositionOffset", "ThrowingNormal") as Vector3?;
				if (val is float?) {
					var val3 = (float?)val;
					if (val3 != null) {
						float valueOrDefault = val3.GetValueOrDefault();
						CordyCamera.Attribs attribs = CordyCamera.Attribs.Create(
							0f,
							new Vector3(0f, 0f, -2f - 3f * (valueOrDefault - 24f) / 2f),
							new Vector3(10f, 0f, 0f),
							valueOrDefault,
							CameraMode.Perspective);
						if (val2 != null) {
							attribs.positionOffset = val2.GetValueOrDefault();
						}
						cam.SetOverrideAttribs(attribs);
						return;
					}
				}
				cam.ClearOverrideAttribs();
			}
		}
	}

	private void Update() {
		if (mPlugRotationState != PlugRotationState.OrientToCord) {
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
