using UnityEngine;

/// Which hits of a trace count: solid colliders, not triggers.
public class RayCastMode
{
	public virtual bool Accepts(RaycastHit hit)
	{
		return hit.collider != null && !hit.collider.isTrigger;
	}
}
