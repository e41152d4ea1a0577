/*
 * Extends Rig to swap the robot's screen texture, attach one prop prefab at the chest joint, and
 * override or restore its body and screen materials. Awake keeps the screen material instance and
 * the original body materials, so the Clear methods and OnDestroy can put things back. The screen
 * shows the modal image while one is set, else the base image. Props are tracked by prefab name,
 * and a name already counted only raises its count.
 */
using UnityEngine;
using System.Collections.Generic;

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
	private Material[] mOrigBodyMaterials;
	private Texture2D mBaseImage;
	private Texture2D mModalImage;
	private Transform mProp;

	protected override void Awake() {
		base.Awake();
		// Reading .material gives the renderer its own instance, which is why OnDestroy destroys
		// it.
		mScreenMaterial = screen.material;
		mOrigBodyMaterial = body.material;
		// sharedMaterials keeps the original assets for every slot, which ClearCustomMaterial puts
		// back.
		mOrigBodyMaterials = body.sharedMaterials;
	}

	public void SetBaseScreenImage(Texture2D image) {
		mBaseImage = image;
		// A modal image takes precedence; the base image is stored and shown once
		// ClearModalScreenImage runs.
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
		// Falls back to the base image, which is null if SetBaseScreenImage was never called.
		mScreenMaterial.mainTexture = mBaseImage;
	}
	
	void OnDestroy() {
		// Skipped when Awake never stored a screen material.
		if (mScreenMaterial != null) {
			Destroy(mScreenMaterial);
			// Destroys whatever body.material returns now, then puts back the material saved in
			// Awake.
			Destroy(body.material);
			body.material = mOrigBodyMaterial;
		}
	}

	/// <summary>
	/// Counts the uses of this rig's current prop by prefab name; setting the prop it already shows
	/// returns early without spawning another.
	/// </summary>
	Dictionary<string, int> mPropUseCounts = new Dictionary<string, int>();

	public void SetCustomProp(GameObject prefab) {
		// Same prefab name as the current prop: only the count rises. Setting prefab A twice
		// leaves one instance with a count of 2.
		if (mPropUseCounts.ContainsKey(prefab.name)) {
			mPropUseCounts[prefab.name]++;
			return;
		}
		if (mProp != null) {
			Destroy(mProp.gameObject);
		}
		// Clearing first keeps at most one name in the dictionary, the current prop's.
		mPropUseCounts.Clear();
		var go = Instantiate(prefab);
		// Parenting to the chest joint with zero local offset and identity rotation places the
		// prop exactly at the joint.
		go.transform.parent = chestJoint;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		mProp = go.transform;
		mPropUseCounts[prefab.name] = 1;
	}

	/// <summary>
	/// Every body slot and the screen get the same material; ClearCustomMaterial restores the saved
	/// body slots and screen material.
	/// </summary>
	public void SetCustomMaterial(Material m) {
		// body.materials returns a copy of the array, so it must be assigned back for the change
		// to apply.
		var mats = body.materials;
		for (int i = 0; i < mats.Length; i++) {
			mats[i] = m;
		}
		body.materials = mats;
		// Replaces the screen's material with m; mScreenMaterial still holds the earlier one for
		// ClearCustomMaterial.
		screen.material = m;
	}

	public void ClearCustomProp() {
		if (mProp != null) {
			Destroy(mProp.gameObject);
		}
		// With the counts cleared, the next SetCustomProp spawns a fresh prop whatever its name.
		mPropUseCounts.Clear();
	}

	public void ClearCustomMaterial() {
		// Restores the original shared materials, undoing the per-slot assignment.
		body.sharedMaterials = mOrigBodyMaterials;
		// Puts the saved screen material back, so the base or modal image set on it shows again.
		screen.material = mScreenMaterial;
	}
}
