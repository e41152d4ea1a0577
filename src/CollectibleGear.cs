using UnityEngine;

[AddComponentMenu("Gameplay/Collectible Gear")]
public class CollectibleGear : MonoBehaviour
{
	const float particleSpawnTime = 0.15f;

	public float magnetRadius = 3.0f;
	public float radius = 2.0f;
	public SharedParticleFX collectionPFX;
	public float rotationSpeed = 0f;
	public float rotationSpeedRandomness = 0f;
	public bool forceRotate = false;
	
	//item collection		
	Transform mCordyTransform;	//We're only pushing the item towards cordy, so we can't supply a Rigidbody!
	bool mCollected = false;
	float mAngle = 0;
	
	//internals
	Transform mTransform;
	Rigidbody mCollector;
	Transform mCollectorTransform;
	float mAttraction;	
	bool mMagnetActive = false;
	
	MeshRenderer mRenderer = null;
	SharedSoundFX sfx;

	/// <summary>
	/// Read once in Start; later changes to lite mode are not seen by this gear.
	/// </summary>
	bool mIsLiteMode = false;

	// Use this for initialization
	void Start()
	{
		mTransform = transform;
		mRenderer = GetComponent<MeshRenderer>();

		// We use different collector driven motion
		// based on lite mode
		mIsLiteMode = LevelDatabase.IsLiteMode();
	}
	
	/// <summary>
	/// Emits the collect particles, hides the geometry and plays the gear sound. Setting mCollected
	/// makes later triggers return at once.
	/// </summary>
	void GetCollected()
	{
		ParticleEmitter pEmitter = mTransform.GetChildTransform(PFX.Collectible.Collect).particleEmitter;
		if(pEmitter) {
			pEmitter.Emit();
		}
		// tear down sphere collider a frame or so after we make splash
		mCollected = true;
		mTransform.GetChildTransform(PrefabProp.Geom).renderer.enabled = false;
		sfx = sfxManager.instance.PlaySfxAt(DTC.instance.allowGearsSfx, transform.position, 0.5f, 0.6f, 1.4f);
	}

	void OnTriggerEnter(Collider c)
	{
		if(mCollected) { return; } // we're done here

		// keep track of the collector body.
		if (mIsLiteMode) {
			mCollector = c.attachedRigidbody;
			if (mCollector != null) {
				mCollectorTransform = mCollector.transform;
			}
		} else {
			mCordyTransform = c.gameObject.transform;
		}
		GetCollected();
	}

	void Update()
	{
		//Move towards collector
		float beat = (Mathf.Cos((Time.time - mAngle) * 1.5f)+1.0f) * 0.4f;

		// Without a collector body we follow the Cordy transform instead.
		bool hasTarget = false;
		Vector3 tween = Vector3.zero;
		if (mIsLiteMode) {
			if(mCollector != null) {
				tween = (new Vector3(mCollectorTransform.position.x + beat, mCollectorTransform.position.y + 1.2f + beat, mCollectorTransform.position.z + beat));
				hasTarget = true;
			}
		} else if (mCordyTransform != null) {
			tween = (mCordyTransform.position + (mCordyTransform.up * 1.2f) + (mCordyTransform.up * beat));
			hasTarget = true;
		}
		if (hasTarget) {
			Vector3 position = Vector3.Lerp(mTransform.position, tween, mAttraction);
			mTransform.position = position;
			mAttraction += 0.075f;
		}

		// mAngle drives the spin and also shifts the phase of beat.
		mAngle += Time.deltaTime * rotationSpeed;
		Vector3 euler = new Vector3(0f, mAngle, 0f);
		mTransform.localEulerAngles = euler;
	}
}
