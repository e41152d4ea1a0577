using UnityEngine;

/// A rigidbody held on its movement plane: base of the robot and of the level's bodies.
public class PlaneBody : MonoBehaviour {

	public float gravity;
	public float coulombFriction;
	public float frictionModel;
	public Collider cuttingCollider;
	public bool isHeld;

	[HideInInspector]
	public Plane plane;
	[HideInInspector]
	public int internalPlaneChangeNumber;
	[HideInInspector]
	public int pausedUpdateCount;

	protected System.Random randomGenAfterStart;

	private Plane mStartPlane;
	private bool mPlaneConstraints = true;

	public Vector3 planeNormal {
		get { return plane.normal; }
	}

	public Vector3 velocity {
		get { return rigidbody.velocity; }
		set { rigidbody.velocity = value; }
	}

	protected virtual void Awake() {
		// The level's play plane: the xy plane through the world origin, whatever the body's depth.
		plane = new Plane(Vector3.forward, Vector3.zero);
		mStartPlane = plane;
	}

	/// Keeps the body on its plane: no velocity along the normal, position snapped onto the plane.
	protected virtual void FixedUpdate() {
		if (!mPlaneConstraints) {
			return;
		}
		var body = rigidbody;
		if (body) {
			body.velocity -= plane.normal * Vector3.Dot(body.velocity, plane.normal);
		}
		transform.position = plane.ClosestPointOnPlane(transform.position);
	}

	public virtual void SetPlane(Plane p, bool force = false) {
		plane = p;
		++internalPlaneChangeNumber;
	}

	public virtual void ResetPlane() {
		SetPlane(mStartPlane, true);
	}

	public void ToggleMovingPlane() {
		ResetPlane();
	}

	public void RemovePlaneConstraints() {
		mPlaneConstraints = false;
	}

	public void Disable() {
		enabled = false;
	}

	public void OffsetDegree(float degrees) {
		transform.rotation = Quaternion.AngleAxis(degrees, planeNormal) * transform.rotation;
	}

	public void SetColliderActive(bool active) {
		foreach (var c in GetComponentsInChildren<Collider>()) {
			if (c != cuttingCollider) {
				c.enabled = active;
			}
		}
	}
}
