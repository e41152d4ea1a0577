/*
 * The constructor creates an object with a MeshRenderer and a MeshFilter. CreateSweptMesh then
 * builds colours and triangles once for a grid of along rings by around vertices.
 * UpdateSweptMeshVertices can be called again to move those rings. Curve positions u from 0 to 1
 * span all control points through Segment, and P clamps indices so the end segments repeat the end
 * points.
 */
using UnityEngine;

// JackFX's tube: a Catmull-Rom curve through the control points, swept into a coloured tube mesh on its own object.
public class SweptSpline
{
	public GameObject gameObject;
	Vector3[] mPoints;
	Color[] mColors;
	Mesh mMesh;

	public SweptSpline(Vector3[] points, Color[] colors, float radius)
	{
		mPoints = points;
		mColors = colors;
		gameObject = new GameObject("SweptSpline");
		gameObject.AddComponent<MeshRenderer>();
		mMesh = gameObject.AddComponent<MeshFilter>().mesh;
	}

	public void CreateSweptMesh(int along, int around, float radius)
	{
		Color[] colors = new Color[along * around];
		// There are (along-1)×around quads with two triangles each: along 4 and around 8 give 144
		// indices.
		int[] tris = new int[(along - 1) * around * 6];
		for (int i = 0, t = 0; i < along; i++) {
			// With along 5 and 4 points, ring 2 has u = 1.5 and k = 1, so its colour is halfway
			// between colors[1] and colors[2]. colors needs at least as many entries as points.
			float u = (float)i / (along - 1) * (mPoints.Length - 1);
			int k = Mathf.Min((int)u, mPoints.Length - 2);
			for (int j = 0; j < around; j++) {
				colors[i * around + j] = Color.Lerp(mColors[k], mColors[k + 1], u - k);
				if (i == along - 1) continue;
				// The modulo joins the last column to the first, which closes the tube.
				int a = i * around + j, b = i * around + (j + 1) % around;
				tris[t++] = a; tris[t++] = b; tris[t++] = a + around;
				tris[t++] = b; tris[t++] = b + around; tris[t++] = a + around;
			}
		}
		// Vertices are set before triangles, because Unity rejects triangle indices that point
		// past the current vertex count.
		UpdateSweptMeshVertices(along, around, Vector3.zero, 0f, radius);
		mMesh.colors = colors;
		mMesh.triangles = tris;
		mMesh.RecalculateNormals();
	}

	// Sweeps the rings over the part of the curve from u to its end, the part still ahead.
	public void UpdateSweptMeshVertices(int along, int around, Vector3 offset, float u, float radius)
	{
		Vector3[] verts = new Vector3[along * around];
		for (int i = 0; i < along; i++) {
			// With u = 0.5 and along 3, the rings sit at 0.5, 0.75 and 1.
			float s = Mathf.Lerp(u, 1f, (float)i / (along - 1));
			Vector3 c = GetSolution(s), t = GetTangentAtSolution(s);
			// When the tangent is nearly vertical, the reference axis switches to right so the
			// cross product does not shrink toward zero.
			Vector3 n = Vector3.Cross(t, Mathf.Abs(t.y) > 0.99f ? Vector3.right : Vector3.up).normalized;
			Vector3 b = Vector3.Cross(n, t);
			for (int j = 0; j < around; j++) {
				float a = 2f * Mathf.PI * j / around;
				verts[i * around + j] = c + (n * Mathf.Cos(a) + b * Mathf.Sin(a)) * radius;
			}
		}
		mMesh.vertices = verts;
	}

	public Vector3 GetSolution(float u)
	{
		int k;
		float f = Segment(u, out k);
		Vector3 p0 = P(k - 1), p1 = P(k), p2 = P(k + 1), p3 = P(k + 2);
		// This is the Catmull-Rom segment between p1 and p2: f = 0 gives p1 and f = 1 gives p2.
		return 0.5f * (2f * p1 + (p2 - p0) * f + (2f * p0 - 5f * p1 + 4f * p2 - p3) * f * f + (3f * p1 - p0 - 3f * p2 + p3) * f * f * f);
	}

	public Vector3 GetTangentAtSolution(float u)
	{
		int k;
		float f = Segment(u, out k);
		Vector3 p0 = P(k - 1), p1 = P(k), p2 = P(k + 1), p3 = P(k + 2);
		// This is the derivative of the GetSolution polynomial with respect to f, normalised.
		return (0.5f * ((p2 - p0) + 2f * (2f * p0 - 5f * p1 + 4f * p2 - p3) * f + 3f * (3f * p1 - p0 - 3f * p2 + p3) * f * f)).normalized;
	}

	float Segment(float u, out int k)
	{
		// With 4 points, u = 1 gives x = 3, then k = 2 and f = 1, so the curve ends exactly at the
		// last point.
		float x = Mathf.Clamp01(u) * (mPoints.Length - 1);
		k = Mathf.Min((int)x, mPoints.Length - 2);
		return x - k;
	}

	Vector3 P(int i)
	{
		return mPoints[Mathf.Clamp(i, 0, mPoints.Length - 1)];
	}
}
