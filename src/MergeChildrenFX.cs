/*
 * A mesh component that the menu lists as merging children and removing internal faces. Options
 * strip vertex colors, secondary UVs, tangents or normals, and epsilons and an angle set coplanar
 * and vertex tolerances. The Copy helpers share a ref offset into the destination array, and
 * MeshInstance ties one submesh to its matrix.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Mesh/Merge And Remove Internal Faces")]
public class MergeChildrenFX : MonoBehaviour {
	public const float mergeCollisionFudgeDist = 0.01f;
	public const string MERGED_BOXES_PREFIX = "MergedBoxes";

	public bool generateTriangleStrips;

	public bool stripVertexColors;

	public bool stripSecondaryUVs;

	public bool stripTangents;

	public bool stripNormals;

	public bool mergeAlignedBoxCollision;

	public float coplanarDistanceEpsilon;

	public float coplanarAngle;

	public float vertexPositionEpsilon;

	/// <summary>
	/// HideInInspector keeps mIsMerged out of the inspector while it stays public and serialized.
	/// </summary>
	[HideInInspector]
	public bool mIsMerged;
	float mCosCoplanarAngle;
	float mCoplanarMinFailedDistance;
	float mCoplanarFailedAngle;
	float mVertexPositionMinFailedDistance;
	int mRemovedTriangles;
	public void SetMerged(bool merged) {
	}

	public void Merge() {
	}


	private void GetBoxFaceCenters(BoxCollider box, Transform boxT, Vector3[] faceCenters, float extrudeDist) {
	}


	private void RemoveInternalFaces(List<MergeChildrenFX.MeshInstance> meshList) {
	}

	/// <summary>
	/// This overload applies a Matrix4x4 to Vector3 data; the Vector2 overload below takes no
	/// matrix.
	/// </summary>
	private void Copy(int vertexcount, Vector3[] src, Vector3[] dst, ref int offset, Matrix4x4 transform) {
	}


	private void CopyNormal(int vertexcount, Vector3[] src, Vector3[] dst, ref int offset, Matrix4x4 transform) {
	}


	private void Copy(int vertexcount, Vector2[] src, Vector2[] dst, ref int offset) {
	}


	private void CopyColors(int vertexcount, Color[] src, Color[] dst, ref int offset) {
	}


	private void CopyTangents(int vertexcount, Vector4[] src, Vector4[] dst, ref int offset, Matrix4x4 transform) {
	}
	/// <summary>
	/// Pairs a transform with its BoxCollider.
	/// </summary>
	private class BoxConverter {
		public Transform t;
		public BoxCollider c;
	}

	/// <summary>
	/// Runs from Unknown through NotAligned and Aligned to AlignedAndAdjacent, the last also
	/// requiring adjacency.
	/// </summary>
	private enum BoxesAlignedResult {
		Unknown,
		NotAligned,
		Aligned,
		AlignedAndAdjacent
	}

	/// <summary>
	/// One submesh of a mesh with its transform matrix and a triangle work array.
	/// </summary>
	public struct MeshInstance {
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
		public int[] triWorkSpace;
	}
}
