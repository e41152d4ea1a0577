using UnityEngine;

public partial class Crabot
{
	public Vector3 forward
	{
		get { return base.transform.forward; }
	}

	bool IGravitySocketPullee.IsPullable()
	{
		return !isFrozen;
	}

	PlaneBody IThrowable.AsPlaneBody()
	{
		return this;
	}

	GameObject IThrowable.GetColliderGroup()
	{
		return base.gameObject;
	}

	bool IThrowable.CanPull()
	{
		return status != Status.Moving;
	}

	bool IThrowable.BeginLift()
	{
		return status == Status.FlippedOver;
	}

	// Events go out with the bot's outlet, its dispatcher, as the sender.
	private void Stun()
	{
		if (!canBeStunned)
		{
			return;
		}
		status = Status.Stunned;
		mStunTimer = 0f;
		onStunned(mOutlet);
	}

	private void Unstun()
	{
		status = Status.Moving;
		mStunTimer = 0f;
		onUnstunned(mOutlet);
	}

	/// <summary>
	/// Turns the bot onto its back, or back onto its wheels when it already lies there; the flip
	/// cool-down restarts.
	/// </summary>
	private void FlippedOver(Component sender)
	{
		if (status == Status.FlippedOver)
		{
			status = Status.Moving;
			onUnflipped(mOutlet);
		}
		else
		{
			status = Status.FlippedOver;
			mStunTimer = 0f;
			onFlipped(mOutlet);
		}
		mFlipCoolDown = 1f;
	}

	/// <summary>
	/// The robot, when it is within reach of this bot's outlet.
	/// </summary>
	private bool FindNearbyCordy(out Cordy cordy)
	{
		cordy = Cordy.inst;
		return cordy && Vector3.Distance(cordy.transform.position, base.transform.position) <= mOutlet.inputSphere.radius;
	}

	/// <summary>
	/// The angle within one full turn, keeping its sign.
	/// </summary>
	private static float Full360Turn(float degrees)
	{
		return degrees % 360f;
	}

	private void LateUpdate()
	{
		if (mFlipCoolDown > 0f)
		{
			mFlipCoolDown -= Time.deltaTime;
		}
	}
}
