using System.Collections.Generic;
using UnityEngine;

// Planes of the level's planar containers.
public static class Closet
{
	public interface IPlaneContainer {}

	public interface IDeactivatablePlanarContainer { bool deactivated { get; } }

	public class PlaneModificationHistoryTriple { public PlaneBody obj; public Plane oldPlane, newPlane; public bool isFall; }

	public class PlaneModificationTriple { public PlaneBody obj; public Plane newPlane; public bool isFall; }

	/// Every plane change of the level's bodies, and the changes still to apply.
	public static List<PlaneModificationHistoryTriple> planeModificationHistory = new List<PlaneModificationHistoryTriple>();
	public static List<PlaneModificationTriple> planeModificationList = new List<PlaneModificationTriple>();

	/// A container holding bodies on its planes; each body joins once.
	public class PlanarContainer : MonoBehaviour, IPlaneContainer, IDeactivatablePlanarContainer
	{
		public Transform[] planes;
		public bool deactivated { get; set; }
		public List<GameObject> planarObjects = new List<GameObject>();

		/// The container's plane at index, on the side of the body's current plane.
		public Plane GetPlaneTransform(Plane current, int index)
		{
			return BuildPlane(planes[index].gameObject, current.normal, true);
		}
	}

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
