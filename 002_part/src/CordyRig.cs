using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Animation rig for the robot: owns a per-instance screen material and a body material it restores
/// on destroy, plus one optional prop parented to the chest joint.
/// </summary>
public class CordyRig : Rig {

	public SkinnedMeshRenderer body;
	public MeshRenderer screen;
	public Transform rootJoint;
	public Transform headJoint;
	public Transform chestJoint;
	public Transform rightHandJoint;
	public Transform leftHandJoint;

	[HideInInspector]
	public Texture2D defaultScreenImage;

	private Material mScreenMaterial;
	private Material mOrigBodyMaterial;
	private Texture2D mBaseImage;
	private Texture2D mModalImage;
	private Transform mProp;

	protected override void Awake() {
		base.Awake();
		// Reading .material clones the shared material, so screen texture changes below stay on
		// this instance.
		mScreenMaterial = screen.material;
		mOrigBodyMaterial = body.material;
	}

	/// <summary>
	/// The base image shows only while no modal image is set; otherwise it is stored and shown once
	/// the modal image is cleared.
	/// </summary>
	public void SetBaseScreenImage(Texture2D image) {
		mBaseImage = image;
		if (mModalImage == null) {
			mScreenMaterial.mainTexture = mBaseImage;
		}
	}

	public void SetModalScreenImage(Texture2D image) {
		mModalImage = image;
		mScreenMaterial.mainTexture = mModalImage;
	}

	public void ClearModalScreenImage() {
		mModalImage = null;
		mScreenMaterial.mainTexture = mBaseImage;
	}
	
	void OnDestroy() {
		if (mScreenMaterial != null) {
			Destroy(mScreenMaterial);
			Destroy(body.material);
			body.material = mOrigBodyMaterial;
		}
	}

	/// <summary>
	/// Static, so the counts are shared by every rig and survive scene changes; a prefab name
	/// already present returns early without spawning another prop.
	/// </summary>
	static Dictionary<string, int> sPropUseCounts = new Dictionary<string, int>();

	public void SetCustomProp(GameObject prefab) {
		if (sPropUseCounts.ContainsKey(prefab.name)) {
			sPropUseCounts[prefab.name]++;
			return;
		}
		if (mProp != null) {
			Destroy(mProp.gameObject);
		}
		var go = (GameObject)Instantiate(prefab);
		go.transform.parent = chestJoint;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		mProp = go.transform;
		sPropUseCounts[prefab.name] = 1;
	}

	/// <summary>
	/// Every body slot and the screen get the same material; ClearCustomMaterial restores only the
	/// first body slot and the saved screen material.
	/// </summary>
	public void SetCustomMaterial(Material m) {
		var mats = body.materials;
		for (int i = 0; i < mats.Length; i++) {
			mats[i] = m;
		}
		body.materials = mats;
		screen.material = m;
	}

	public void ClearCustomProp() {
		if (mProp != null) {
			Destroy(mProp.gameObject);
		}
	}

	public void ClearCustomMaterial() {
		body.material = mOrigBodyMaterial;
		screen.material = mScreenMaterial;
	}
}
