/*
 * A prop made of BreakablePiece children that breaks in two stages. A Break call only marks it,
 * storing an explosion power and radius. Every physics step it registers with BreakableManager,
 * whose tick calls BreakPieces to break each piece and set Broken. Rewind restores the pieces and
 * returns the prop to Idle.
 */
using System;
using UnityEngine;

public class Breakable : MonoBehaviour, IBreaker {

    [Serializable]
    public class BrokenPiece {
        public GameObject source;
        public PhysicMaterial physicsMaterial;
        public Material renderMaterial;
        public float mass, drag;
    }
    public BrokenPiece pieceImportParam;
    public float selfBreakPower = 0.4f;
    public float cordyBreakPower = 0.5f;
    public float otherBreakPower = 1.0f;

    private BreakablePiece[] mPieces;
    private Whole mWhole;
    private enum State { Idle, Break, Broken, Rewind };
    private State mState = State.Idle;
    private bool mUrgent;
    private float mExplosionPower = 3.0f;
    private float mExplosionRadius = 3.0f;

    private SharedSoundFX sfx;
    private BreakableManager mBreakableManager;

    public void Rewind(Dispatcher sender) {
        if (mState != State.Broken) {
            return;
        }
        Rewind();
    }

    public void Break(Dispatcher sender) {
        // Break requests are honoured only from Idle, so repeats before a rewind are ignored.
        if (mState != State.Idle) {
            return;
        }
        mState = State.Break;
        mUrgent = false;
        // A dispatched break has no explosion force.
        mExplosionPower = 0.0f;
        mExplosionRadius = 0.0f;
    }

    public void Break(float explosionPower, Vector3 explosionPosition, float explosionRadius) {
        if (mState != State.Idle) {
            return;
        }
        mState = State.Break;
        mUrgent = true;
        mExplosionPower = explosionPower;
        mExplosionRadius = explosionRadius; 
    }

    /// <summary>
    /// A breaker (the robot) breaks the prop with the robot's power.
    /// </summary>
    public void OnBreak() {
        // Its radius is whatever is stored: 3 at first, 0 after a dispatched break.
        Break(cordyBreakPower, transform.position, mExplosionRadius);
    }

    /// <summary>
    /// The manager's tick: a breaking prop breaks its pieces with its explosion.
    /// </summary>
    public void BreakPieces() {
        if (mState != State.Break) {
            return;
        }
        foreach (var piece in mPieces) {
            // Every piece is pushed from the prop's own position.
            piece.Break(piece.transform.position, piece.transform.rotation, mExplosionPower, transform.position, mExplosionRadius);
        }
        mState = State.Broken;
    }

    /// <summary>
    /// Resets from any state; the dispatcher overload acts only when Broken.
    /// </summary>
    public void Rewind() {
        mState = State.Idle;
        foreach (var piece in mPieces) {
            piece.Rewind();
        }
    }
    
    private void FixedUpdate() {
        // The manager ignores repeats, so each breakable is listed once per tick.
        mBreakableManager.AddBreakable(this);
    }

    private void Start() {
        // BreakableManager.inst must be set by then, since FixedUpdate calls it.
        mBreakableManager = BreakableManager.inst;
        mPieces = GetComponentsInChildren<BreakablePiece>();
        foreach (var piece in mPieces) {
            piece.Initialize();
        }
        foreach (var sensor in GetComponentsInChildren<BreakableSensor>()) {
            sensor.Initialize(this);
        }
    }
}
