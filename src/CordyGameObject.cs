/*
 * activePhysicsPlane reads Cordy.inst's plane on each access, so Cordy.inst must already be set.
 */
using UnityEngine;

// The robot's object settings.
public class CordyGameObject : MonoBehaviour
{
	public enum CordyRadiusType { Normal, Alternate }

	public Plane activePhysicsPlane { get { return Cordy.inst.plane; } }
}
