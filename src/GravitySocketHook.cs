/*
 * Passes socket forces to the IGravitySocketPullee on this object only while it reports pullable,
 * and freezes it at this transform's position.
 */
using UnityEngine;

public class GravitySocketHook : MonoBehaviour
{
	IGravitySocketPullee mPullee;

	void Awake()
	{
		mPullee = gameObject.GetInterface<IGravitySocketPullee>();
	}

	public void AccumulateForce(Vector3 force)
	{
		if(mPullee.IsPullable()) { mPullee.AddForce(force); }
	}

	public void DoFreeze()
	{
		mPullee.Freeze(transform.position, true);
	}
}
