/*
 * Pulls gravity hooks toward this socket while it is enabled. Each frame it takes the tracked hook
 * furthest along the socket's forward axis. If that hook lies inside the cone and beyond
 * minDistance, it gets a force toward the socket and optionally a freeze, and onSnapped fires when
 * it becomes the current hook. onUnsnapped fires when the current hook leaves the cone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class GravitySocket : Trigger<GravitySocketHook>
{
	public float power = 15f;
	public float minDistance = 0f;
	public float coneAngle = 30f;
	public bool isFreezing = false;
	public bool allowFreezeOffPlane = false;
	
	/// <summary>
	/// Set by SetEnable, which GravitySocketCordySensor drives; Update does nothing while this is
	/// false.
	/// </summary>
	bool mIsEnabled = false;

	List<GravitySocketHook> mPullees = new List<GravitySocketHook>();
	SphereCollider mCollider = null;
	/// <summary>
	/// Cosine of coneAngle, cached in Start; 30 degrees gives about 0.866.
	/// </summary>
	float mConeAngleCos = 0;
	GravitySocketHook mCurrent = null;
	System.Predicate<GravitySocketHook> gsPred;

    new public event Callback onSnapped;
    new public event Callback onUnsnapped;

    public void SetEnable(bool enable)
	{
		mIsEnabled = enable;
	}
	
	// Use this for initialization
	void Start()
	{
		mCollider = GetComponent<SphereCollider>();
		mConeAngleCos = Mathf.Cos(Mathf.Deg2Rad * coneAngle);
	}
	
	// Update is called once per frame
	void Update()
	{
		if(!mIsEnabled) { return; } // we're done here

		// Track the gravity object furthest in front of Cordy
		if(mPullees.Count > 0)
		{
			// Negating the forward projection makes ascending OrderBy put the furthest-forward
			// hook first.
			var frontHook = mPullees.OrderBy(
				item => -Vector3.Dot(item.transform.position - transform.position, transform.forward)
			).First();
			var weightVector = frontHook.transform.position - transform.position;

			// Compute movement dot product
			var weight = Vector3.Dot(transform.forward, weightVector.normalized);
			
			// Make sure we're in front of Cordy (no calls from behind)
			// Apply threshold based on distance from singularity
			if((weight > mConeAngleCos) && (weightVector.sqrMagnitude > minDistance * minDistance))
			{
				// Dividing by the cosine strengthens the pull off-axis: with power 15, a hook at
				// weight 0.9 gets about 16.7.
				frontHook.AccumulateForce((-weightVector.normalized*power) / weight);
				
				if(isFreezing)
				{
					frontHook.DoFreeze();
				}

				//We snap
				if(frontHook != mCurrent &&  
				   ((allowFreezeOffPlane) || (transform.parent.GetComponent<PlaneBody>().planeNormal == transform.root.GetComponent<CordyGameObject>().activePhysicsPlane.normal)))
                {
                    mCurrent = frontHook;
                    if (onSnapped != null) onSnapped(this);
                }
			}
			else
			{
				if(frontHook == mCurrent)
				{
					if(onUnsnapped != null) onUnsnapped(this);
					mCurrent = null;
				}
			}
		}
	}
	
	protected override void OnEnter(GravitySocketHook pullee)
	{
		int foreachlimit = 0;

		while(foreachlimit < 2)
		{
			// Collects the hooks under this socket's root, not only the one that entered.
			foreach(GravitySocketHook p in transform.root.GetComponentsInChildren<GravitySocketHook>())
			{
				mPullees.Add(p);
			}
			foreachlimit++;
		}
	}
	
	protected override void OnExit(GravitySocketHook pullee)
	{
		int foreachlimit = 0;
		
		while(foreachlimit < 2)
		{
			foreach(GravitySocketHook p in transform.root.GetComponentsInChildren<GravitySocketHook>())
			{
				mPullees.Remove(p);
			}
			foreachlimit++;
		}
	}
}
