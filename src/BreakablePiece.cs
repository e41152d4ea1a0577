using UnityEngine;

/// <summary>
/// Fragment of a breakable prop. It stays kinematic until Break, is then simulated, fades out and
/// is hidden. Rewind makes it visible and kinematic again.
/// </summary>
public class BreakablePiece : MonoBehaviour
{
	// Physics parameters are serialized, in case we need to fine-tune on a per-object basis
	public Rigidbody connectedBody; // if piece is to be attached by a breakable FixedJoint

	/// <summary>
	/// Normal flow is Idle, then Broken, FadeOut and Hidden. Rewinded is entered only through
	/// Rewind. Update acts only in Broken and FadeOut.
	/// </summary>
	enum State { Idle, Broken, FadeOut, Hidden, Rewinded };
	
	Rigidbody mBody;
	MeshRenderer mRenderer;
	Transform mTransform;
	State mState = State.Idle;
	float mFreezeTimer = 0.0f;
	float mTimer = 0.0f;
	Material mMaterial;
	int mOldLayer = 0;
	Vector3 mStartPosition;
	Quaternion mStartRotation;

	public void Rewind()
	{
		// Rewind from Hidden state back to initial position
		mState = State.Rewinded;
		mFreezeTimer = 0.0f;
		mTimer = 0.0f;
		mRenderer.material.color = Color.white;
	    mTransform.position = mStartPosition;
	    mTransform.rotation = mStartRotation;
	    mBody.isKinematic = true;
	    mRenderer.enabled = true;
	}

	/// <summary>
	/// Only the explosion arguments affect the body; position and rotation are not read here.
	/// </summary>
	public void Break(
		Vector3 position, 
		Quaternion rotation, 
		float explosionPower,
		Vector3 explosionPosition,
		float explosionRadius)
	{
		// Initialize physics mode
		mState = State.Broken;
		// The body must be non-kinematic before AddExplosionForce, because forces have no effect
		// on a kinematic rigidbody.
		mBody.isKinematic = false;
		mBody.AddExplosionForce(explosionPower, explosionPosition, explosionRadius);
		IgnoreCollisions();
	}

	/// <summary>
	/// Both tagged objects are looked up on every call. Either one may be absent and is then
	/// skipped.
	/// </summary>
	void IgnoreCollisions()
	{
		// Ignore collisions between us and both Cordies for the
		// duration of the fade-out to prevent annoying player kick-backs
		GameObject cordy = GameObject.FindWithTag("Cordy");
		if(cordy) {
			Collider piece = mBody.GetComponent<Collider>();
			foreach(Collider c in cordy.GetComponentsInChildren<Collider>()) {
				Physics.IgnoreCollision(piece, c);
			}
		}
		GameObject cordyGhost = GameObject.FindWithTag("CordyGhost");
		if(cordyGhost) {
			Collider piece = mBody.GetComponent<Collider>();
			foreach(Collider c in cordyGhost.GetComponentsInChildren<Collider>()) {
				Physics.IgnoreCollision(piece, c);
			}
		}
	}

	/// <summary>
	/// Must run before Break, Rewind or Update, since those use mBody, mRenderer and mTransform set
	/// here.
	/// </summary>
	public void Initialize()
	{
		// Initialization
		mState = State.Idle;
		mFreezeTimer = 0.0f;
		mTimer = 0.0f;
		mRenderer = GetComponent<MeshRenderer>();
		mBody = GetComponent<Rigidbody>();
		// Renderer.material returns an instance owned by this renderer, so tinting it does not
		// change other pieces sharing the asset.
		mMaterial = mRenderer.material;
		mMaterial.SetColor("_TintColor", Color.white);
		mTransform = transform;
		mTransform.position = transform.position;
		mTransform.rotation = transform.rotation;
		mStartPosition = mTransform.position;
		mStartRotation = mTransform.rotation;
		mBody.isKinematic = true;
	}

	// Update is called once per frame
	void Update ()
	{
		switch (mState)
		{
			case State.Broken:
			{
				// After 2.0 seconds of no movement, invoke fade state.
				const float kZeroLinearSqr = 0.5f * 0.5f;
				// Thresholds are squared to compare against sqrMagnitude: 0.5 units/s linear and
				// 2.5 rad/s angular.
				const float kZeroAngularSqr = 2.5f * 2.5f;
				const float kFadeTime = 2.0f;
				// This branch is taken only when both velocities are exactly zero.
				if(mBody.velocity.sqrMagnitude == 0.0f && mBody.angularVelocity.sqrMagnitude == 0.0f)
				{
					mFreezeTimer += Time.deltaTime;
					// mFreezeTimer is never reset while Broken, so still time adds up across
					// separate pauses.
					if(mFreezeTimer > kFadeTime) {
						// Start Quake-style fade-out of volume-biased rigidbody
						mBody.isKinematic = true;
						mBody.isKinematic = false;
						mState = State.FadeOut;
						mBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
						mBody.WakeUp();
						mOldLayer = gameObject.layer;
						// Children and their first 20 children move to layer 0. The object's own
						// layer is saved so the Hidden step can restore it.
						SetLayer(gameObject.layer, 0);
						SetLayer(0);
					}
				}
				else
				{
					if(mBody.velocity.sqrMagnitude < kZeroLinearSqr && mBody.angularVelocity.sqrMagnitude < kZeroAngularSqr)
					{
						// Look for linear and angular velocities that are low enough to belie actual movement
						mFreezeTimer += Time.deltaTime;
						if(mFreezeTimer > kFadeTime) {
							// Start Quake-style fade-out of volume-biased rigidbody
							mBody.isKinematic = true;
							mBody.isKinematic = false;
							mState = State.FadeOut;
							mBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
							mBody.WakeUp();
							mOldLayer = gameObject.layer;
							SetLayer(gameObject.layer, 0);
							SetLayer(0);
						}
					}
					else
					{
						// Still moving fast, so fade out immediately
						mState = State.FadeOut;
						mBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
						mBody.WakeUp();
						mOldLayer = gameObject.layer;
						SetLayer(gameObject.layer, 0);
						SetLayer(0);
					}
				}
				break;
			}

			case State.FadeOut:
			{
				// Update alpha
				float cutOffDuration = 0.2f;
				// Alpha falls from 1 to 0 over 0.2 s of mTimer; at mTimer 0.1, alpha is 0.5.
				// mTimer is zeroed in Initialize and Rewind.
				float alpha = 1.0f - (mTimer/cutOffDuration);
				if(alpha < 0.0f) {
					// Hide
					mRenderer.enabled = false;
					mBody.isKinematic = true;
					mBody.isKinematic = false;
					mState = State.Hidden;
					// Children return to the layer the piece itself had when fading began.
					SetLayer(mOldLayer);
				}
				else {
					// Fade by color.
					// The fragment is dissolving into its transform's position,
					// so it needs to follow along correctly. We'll go ahead and
					// rotate it, too.
					mRenderer.material.color = new Color(1.0f, 1.0f, 1.0f, alpha);
					// Motion is integrated by hand from the body's velocities while the fragment
					// fades.
					mTransform.position = mTransform.position + (mBody.velocity*Time.deltaTime);
					mTransform.rotation = new Quaternion(
						mTransform.rotation.x + (mBody.angularVelocity.x*Time.deltaTime),
						mTransform.rotation.y + (mBody.angularVelocity.y*Time.deltaTime), 
						mTransform.rotation.z + (mBody.angularVelocity.z*Time.deltaTime),
						mTransform.rotation.w);
				}
				mTimer += Time.deltaTime;
				break;
			}
		}
	}
	
	/// <summary>
	/// The first argument is not used. Only direct children and the first 20 children of each
	/// change; deeper levels keep their layer.
	/// </summary>
	void SetLayer(int layer, int childrenLayer)
	{
		// loop through all children and set them to the specified layer
		foreach(Transform child in transform)
		{
			int counter = 0;
			child.gameObject.layer = childrenLayer;
			while(counter < child.childCount && counter < 20)
			{
				child.GetChild(counter).gameObject.layer = childrenLayer;
				counter++;
			}
		}
	}

	/// <summary>
	/// Covers direct children and all of their immediate children, but nothing deeper.
	/// </summary>
	void SetLayer(int layer)
	{
		// loop through all children and set them to their original layer
		// (should only be triggered by the fadeout function)
		foreach(Transform child in transform)
		{
			int counter = 0;
			child.gameObject.layer = layer;
			while(counter < child.childCount)
			{
				child.GetChild(counter).gameObject.layer = layer;
				counter++;
			}
		}
	}
}
