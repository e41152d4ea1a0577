using UnityEngine;

/// One step of a trace: where it starts, which way it goes, how far, and the sphere's size (x is the radius).
public class SpheretraceStep
{
	public struct Trace
	{
		public Vector3 origin;
		public Vector3 direction;
		public float distance;
		public float radius;
	}

	public Vector3 c_trace_pos;
	public Vector3 v_direction;
	public float f_distance = Mathf.Infinity;
	public Vector3 v_spherecast_size;

	public Trace MakeRayInfo()
	{
		return new Trace { origin = c_trace_pos, direction = v_direction.normalized, distance = f_distance };
	}

	public Trace MakeSphereInfo()
	{
		return new Trace { origin = c_trace_pos, direction = v_direction.normalized, distance = f_distance, radius = v_spherecast_size.x };
	}
}
