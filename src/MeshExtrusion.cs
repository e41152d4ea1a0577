/*
 * Declares two static ExtrudeMesh overloads that take a source mesh, a target mesh, a matrix array
 * and a face-inversion flag, the second also taking an Edge array.
 */
using UnityEngine;

public class MeshExtrusion
{
	public static void ExtrudeMesh (
        Mesh srcMesh, 
        Mesh extrudedMesh, 
        Matrix4x4[] extrusion, 
        bool invertFaces)
	{
		
	}

	public static void ExtrudeMesh (
        Mesh srcMesh, 
        Mesh extrudedMesh, 
        Matrix4x4[] extrusion, 
        Edge[] edges, 
        bool invertFaces)
	{
		
	}

	/// <summary>
	/// Each Edge allocates exactly two vertex indices and two face indices at construction.
	/// </summary>
	public class Edge
	{
		public int[] vertexIndex = new int[2];
		public int[] faceIndex = new int[2];
	}

}
