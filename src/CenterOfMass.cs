using UnityEngine;

public class CenterOfMass : MonoBehaviour
{
	public bool overrideCenterOfMass = false;	//Should we manually setup the position of the center of mass?
	public Transform center;					//If so, make sure the attribute is filled in!


	// Use this for initialization
	void Start ()
	{
		// When the override is on, center must be assigned. Its localPosition is used directly as
		// the body-space centre of mass.
		if(overrideCenterOfMass)
		{
			rigidbody.centerOfMass = center.localPosition;
		}
	}
}
