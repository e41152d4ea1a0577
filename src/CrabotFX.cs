/*
 * Animation and sound for the bot, set up when Crabot broadcasts OnCrabotStarted. It subscribes to
 * stun and flip events and builds falling and landing motions for its rig. Update does nothing
 * until an idle state exists, which OnFlipped provides; after that it plays the stun loop while
 * the bot is down, stops it once up, and puts landing, moving, idle or falling motion on the rig
 * by grounded state and status.
 */
using Play;
using UnityEngine;

public class CrabotFX : CharacterFX
{
	public Transform groundRotor;

	private SharedSoundFX stunSfx;

	private Crabot mBot;

	private AnimationState mIdleState;

	private MoveState mMoveState;

	private IAnimationState mFalling;

	private IAnimationState mLanding;

	private IAnimationState mScare;

	private IAnimationState mFlip;

	private bool mWasGrounded;

    private void OnCrabotStarted()
    {
        mBot = GetComponent<Crabot>();
        mBot.onStunned += OnStunned;
        mBot.onFlipped += OnFlipped;
        mBot.onUnflipped += OnUnflipped;
        // mRig is the protected field of CharacterFX, filled here from this object's Rig.
        mRig = GetComponent<Rig>();
        stunSfx = GetComponentInChildren<SharedSoundFX>();
        mMoveState = GetComponentInChildren<MoveState>();
        mFalling = Motion.Create(mRig.name, "falling");
        mLanding = Motion.Create(mRig.name, "landing");
    }

	private void OnStunned(Dispatcher sender)
	{
	}

	private void OnFlipped(Dispatcher sender)
	{
		// The upside-down idle becomes the idle motion used by Update.
		mIdleState = mRig.SyncSpeedWithSpit(Motion.Create(mRig.name, "idle_upsidedown"));
	}

	private void OnUnflipped(Dispatcher sender)
	{
	}

	public void Hack()
	{
	}

	private void Update()
	{
		// Nothing runs until an idle state exists and Any reports content.
		if (mIdleState == null || !mIdleState.Any())
		{
			return;
		}
		bool isDown = mBot && (mBot.status == Crabot.Status.Stunned || mBot.status == Crabot.Status.FlippedOver);
		// Play and Stop are gated on isPlaying, so the loop is started and stopped once per
		// change.
		if (stunSfx && isDown && !stunSfx.Player.isPlaying)
		{
			stunSfx.Play(0f);
		}
		else if (stunSfx && !isDown && stunSfx.Player.isPlaying)
		{
			stunSfx.Player.Stop();
			stunSfx.Player.WaitTimeToDisable();
		}
		// The rotor's cap follows movingForceLimit every frame.
		GetComponentInChildren<Rotor>().cap = mBot.movingForceLimit;
		if (mBot.isGrounded)
		{
			// Landing is put only on the frame grounding begins; the moving or idle motion is put
			// in the same frame after it.
			if (!mWasGrounded)
			{
				GetComponent<Rig>().PutSync(Motion.Split(mLanding, "roll", "landing_end"));
			}
			if (mBot.status == Crabot.Status.Moving)
			{
				GetComponent<Rig>().PutSync(mMoveState);
			}
			else
			{
				GetComponent<Rig>().PutSync(mIdleState);
			}
		}
		else
		{
			GetComponent<Rig>().PutSync(mFalling);
		}
		mWasGrounded = mBot.isGrounded;
	}
}
