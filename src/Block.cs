/*
 * A pushable block on a plane. Pushers are counted through AddPusher and RemovePusher, and each
 * physics step refreshes a grounded flag from a downward raycast. On a trigger it plays its sound
 * at most once per AUDIO_PLAY_MIN_INTERVAL seconds. A Closet.PlanarContainer it enters records a
 * plane change for it in Closet's history and modification lists, once per container. Unless a
 * compile option allows the push, colliding with a grounded block stops that block.
 */
using UnityEngine;

public class Block : PlaneBody {
    protected const float AUDIO_PLAY_MIN_INTERVAL = 2.0f;
    public float restorationPower;
    public float fallingRestorationPower;
    public float fallingThreshold;
    public float restorationElevationRate; // the higher, the faster upheaval becomes due to using isotropic randomness.
    protected int mPusherCount = 0;
    protected Transform mRotor;
    protected bool mGrounded = false;
    protected float mWarmUp = 0.0f;
    protected float mTimeSinceLastAudioPlay;
    protected float mFallPowerExtra = 0.0f;
    
    public void AddPusher() {
        ++mPusherCount;
    }

    public void RemovePusher() {
        --mPusherCount;
    }

    public override void SetPlane(Plane p, bool force = false) {
        base.SetPlane(p, force);
    }

    // MonoBehaviour override.
    protected virtual void Start() {
        mRotor = transform.FindChild("rotor");
        randomGenAfterStart = new System.Random();
    }
    
    protected override void FixedUpdate() {
        // Capped at the interval: after 3 seconds it reads 2, and a played sound subtracts 2,
        // leaving 0.
        mTimeSinceLastAudioPlay = Mathf.Min(mTimeSinceLastAudioPlay + Time.fixedDeltaTime, AUDIO_PLAY_MIN_INTERVAL);
        ComputeGrounded();

        // Inherited action.
        base.FixedUpdate();
    }

    void OnTriggerEnter(Collider c) {
        if (mTimeSinceLastAudioPlay >= AUDIO_PLAY_MIN_INTERVAL && GetComponentInChildren<AudioSource>() != null && GetComponentInChildren<AudioSource>().enabled) {
            mTimeSinceLastAudioPlay -= AUDIO_PLAY_MIN_INTERVAL;
            audio.Play();
        }

        // Closet action.
        var p = c.GetComponent<Closet.PlanarContainer>();
        if (p == null || p.deactivated) {
            return;
        }
        var planarObjectsList = p.planarObjects;
        // A block is handled once per container; adding it to the list below makes later triggers
        // return here.
        if (planarObjectsList.Contains(gameObject)) {
            return;
        }
        Closet.planeModificationHistory.Add(new Closet.PlaneModificationHistoryTriple { obj = this, oldPlane = plane, newPlane = p.GetPlaneTransform(plane, 4), isFall = false });
        Closet.planeModificationList.Add(new Closet.PlaneModificationTriple { obj = this, newPlane = p.GetPlaneTransform(plane, 3), isFall = false });
        planarObjectsList.Add(gameObject);
    }
    
    protected virtual void ComputeGrounded() {
        // Any hit within half the collider's height plus 0.334 below the centre counts as
        // grounded.
        mGrounded = Physics.Raycast(transform.position, Vector3.down, transform.GetComponent<Collider>().bounds.extents.y + 0.334f);
    }

    void OnCollisionEnter(Collision collision) {
        if (!CompileOptions.groundedBlockGetPushedByCordy) {
            var otherPlaneBody = collision.collider.rigidbody == null ? null : collision.collider.rigidbody.GetComponent<PlaneBody>();
            if (otherPlaneBody != null) {
                var otherBlock = otherPlaneBody.GetComponent<Block>();
                // The other block counts as grounded by its flag or by its own ray with a 0.25
                // margin; only its velocity is zeroed.
                if (otherBlock != null && (otherBlock.mGrounded || Physics.Raycast(otherBlock.transform.position, Vector3.down, otherBlock.GetComponent<Collider>().bounds.extents.y + 0.25f))) {
                    otherBlock.rigidbody.velocity = Vector3.zero;
                }
            }
        }
    }
}
