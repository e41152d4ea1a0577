/*
 * Turns on the GravitySocket of its parent when a tagged collider enters this trigger, and turns
 * it off on exit.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class GravitySocketCordySensor : TagTrigger
{
	GravitySocket mSocket;

	// Use this for initialization
	void Start()
	{
		mSocket = transform.parent.GetComponent<GravitySocket>();
	}


	protected override void OnTagEnter(Collider c)
	{
		mSocket.SetEnable(true);
	}

	
	protected override void OnTagExit(Collider c)
	{	
		mSocket.SetEnable(false);
	}
}
