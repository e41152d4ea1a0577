/*
 * Holds the camera's active settings in attribs. PushProperties saves the active set on a stack
 * before replacing it, PopProperties restores the last saved set, and SetProperties replaces the
 * set without saving. A separate override Attribs can be set and cleared, and GetNear reads a
 * settings field by name through reflection.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



#pragma warning disable 0219, 0414



public class CordyCamera : MonoBehaviour {
	
	public enum TargetOptions { Cordy }
	
	[Serializable]
	public class Bound {
		public bool limit;
		public float min, max;
		
		/// <summary>
		/// Clamps in place without reading limit. min is applied before max, so with min 2 and max
		/// 1 every value ends at 1.
		/// </summary>
		public void Clamp(ref float u) {
			if (u<min) u=min;
			if (u>max) u=max;
		}
	}
	
	[Serializable]
	public class Attribs {

		public Transform overrideLocation;
		public Transform target = null;
		public float rotationEasing = 0.05f;
		public float targetSpeedEasing = 0.5f;
		public float predictionRate = 6;
		public float lookPredictionEasing = 0.05f;
		public float blendDuration = 0.5f;

		public Bound limitX = null;
		public Bound limitY = null;
		public Bound limitZ = null;
		
		public bool allowTilt = true;
		public Vector3 positionOffset, rotationOffset, lookMax;
		public float fieldOfView;
		public CameraMode mode;
		
		public static Attribs Create(float blendDuration, Vector3 positionOffset, Vector3 rotationOffset, float fieldOfView, CameraMode mode) {
			// Fields that are not passed keep their initializer values; target and the three Bound
			// limits stay null.
			return new Attribs { blendDuration = blendDuration, positionOffset = positionOffset, rotationOffset = rotationOffset, fieldOfView = fieldOfView, mode = mode };
		}
		
		public void GetPredictionVelocity(out Vector3 velocity) {
			velocity = Vector3.zero;
		}

		public void GetArmTarget(out Vector3 arm, out float pitchDegrees, Vector3 tiltOffset) {
			arm = Vector3.zero;
			pitchDegrees = 0f;
		}
	}
	
	class CameraState {
		public float blendTime;
		/// <summary>
		/// Each state can point to the state it blends from, which forms a chain.
		/// </summary>
		public CameraState previous;
		public Attribs attribs;
		public float pitchDegrees;
		bool accelerationFlipped, viewFlipped;
		
		public CameraState(Attribs attribs, CameraState previous) {
			

		}
		
		public void Cleanup () {

		}
		
		private void OnOrientationChanged (ScreenRotator.Orientation orientation) {
			
		}
		
		public void ResetEasing() {
			
		}

		public void Update(out Vector3 p, out Quaternion r) {
			p = Vector3.zero;
			r = Quaternion.identity;
		}

		private void UpdateTilt() {
						

		}

		private void ComputePosition(out Vector3 position, out Quaternion rotation) {
			position = Vector3.zero;
			rotation = Quaternion.identity;
		}
	}
	
	public Attribs attribs;
	
	Transform mCamRoot;
	List<Attribs> mAttribStack = new List<Attribs>();
	CameraState mState;
	Attribs mOverrideAttribs;
	
	public event Action<Rig> Notify_OnEasedRotor;

	public void PushProperties(Attribs a) {
		// Saves the current attribs, not a. For example, starting from A, Push(B) then Push(C)
		// leaves the stack as [A, B] with C active.
		mAttribStack.Add(attribs);
		SetAttrib(a);
	}

	public void PopProperties() {
		// Same as PopAttribs with a null sender.
		PopAttribs(null);
	}

	public void SetProperties(Attribs a) {
		SetAttrib(a);
	}

	public void SetTarget(Component target, TargetOptions options, bool snap) {
		// Changes the current Attribs object in place rather than replacing it, so any other
		// reference to that same object sees the new target.
		attribs.target = target.transform;
		if (snap) ResetEasing();
	}

	/// <summary>
	/// Value of the first named attribute field found on the current attributes, or null.
	/// </summary>
	public object GetNear(params string[] names) {
		foreach (var n in names) {
			// Matches public instance fields of Attribs without regard to case. Names are tried in
			// order, and the first existing field wins even if its value is null. For example,
			// GetNear("fov", "FieldOfView") returns fieldOfView as a boxed float.
			var f = typeof(Attribs).GetField(n, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
			if (f != null) return f.GetValue(attribs);
		}
		return null;
	}

	public void SetOverrideAttribs(Attribs a) {
		mOverrideAttribs = a;
	}

	public void ClearOverrideAttribs() {
		mOverrideAttribs = null;
	}

	public void Frame(float weight, Transform[] targets, float heightWeight) {

	}

	public void PushAttribs(Dispatcher sender) {

	}

	public void PopAttribs(Dispatcher sender) {
		// Restores the last pushed Attribs and removes it. On an empty stack the index is -1 and
		// List throws ArgumentOutOfRangeException.
		SetAttrib(mAttribStack[mAttribStack.Count - 1]);
		mAttribStack.RemoveAt(mAttribStack.Count - 1);

	}

	public void SetOverride(Transform overrideLocation, float blendTime) {

	}

	public void SetAttrib(Attribs a) {
		// Only swaps the reference; the previous Attribs is not saved here.
		attribs = a;

	}

	public void ResetEasing() {

	}
	
	public void TemporarilyOffsetBy (Vector3 diff) {

	}

	private void OnCordyStarted(Cordy c) {

	}

	private void LateUpdate() {

	}

	private void OnDestroy() {

	}


}
#pragma warning restore 0219, 0414
