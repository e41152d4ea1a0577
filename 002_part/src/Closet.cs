using UnityEngine;

// Planes of the level's planar containers.
public static class Closet
{
	public interface IPlaneContainer {}

	/// <summary>
	/// The plane through planeObj along its up axis, turned to the side of normal when alignToNormal.
	/// </summary>
	public static Plane BuildPlane(GameObject planeObj, Vector3 normal, bool alignToNormal)
	{
		var up = planeObj.transform.up;
		if (alignToNormal && Vector3.Dot(up, normal) < 0f)
		{
			up = -up;
		}
		return new Plane(up, planeObj.transform.position);
	}
}
