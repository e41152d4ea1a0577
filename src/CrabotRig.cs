/*
 * Bot-specific Rig that adds an eye joint reference.
 */
using UnityEngine;

public class CrabotRig : Rig
{
	public Transform eyeJoint;
}
