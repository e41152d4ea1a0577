using UnityEngine;

/// Runs one ray or sphere trace and keeps what it hit; true when it hit something.
public class RaycastTrap
{
	public RaycastHit Info;

	private SpheretraceStep.Trace mTrace;
	private bool mHit;

	public RaycastTrap(SpheretraceStep.Trace trace)
	{
		mTrace = trace;
	}

	public Transform Transform
	{
		get { return Info.transform; }
	}

	/// <summary>
	/// Traces against every layer; a trace with a radius sweeps a sphere.
	/// </summary>
	public RaycastTrap Full_unfiltered()
	{
		mHit = mTrace.radius > 0f
			? Physics.SphereCast(mTrace.origin, mTrace.radius, mTrace.direction, out Info, mTrace.distance, Physics.AllLayers)
			: Physics.Raycast(mTrace.origin, mTrace.direction, out Info, mTrace.distance, Physics.AllLayers);
		return this;
	}

	public bool CheckHit<TMode>() where TMode : RayCastMode, new()
	{
		return mHit && new TMode().Accepts(Info);
	}

	public static implicit operator bool(RaycastTrap trap)
	{
		return !ReferenceEquals(trap, null) && trap.mHit;
	}
}
