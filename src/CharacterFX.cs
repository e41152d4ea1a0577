/*
 * Base component for character animation effects that requires a PlaneBody on the same GameObject;
 * Start and LateUpdate are virtual so subclasses such as CrabotFX can extend them.
 */
using UnityEngine;

[RequireComponent(typeof(PlaneBody))]
public class CharacterFX : MonoBehaviour
{
	public float moveSpeedEaseRatio;

	/// <summary>
	/// Protected so subclasses can fill it; CrabotFX sets it from its own Rig component.
	/// </summary>
	protected Rig mRig;

	private PlaneBody mPlaneBody;

	private float mIdleWeight;

	protected float mEasedSpeed;

	private float mRigSignOverride;

	private bool mOverrideRigSign;

	private float mTwistSign;

	protected float mNonOverrideVelocityThreshold;

	protected virtual void Start()
	{
	}

	protected virtual void LateUpdate()
	{
	}

	public void LockTurnLeft()
	{
	}

	public void LockTurnRight()
	{
	}

	public void LockTurnForward()
	{
	}

	public void UnlockTurn(float threshold = 0.01f)
	{
	}

	[NotSignal]
	public void SetIdleWeight(float iw)
	{
	}
}
