// Stand-in for Unity's standard-assets MeshCombineUtility: a working combine of vertices and triangles into one mesh (generateStrips is ignored).
using System.Collections.Generic;
using UnityEngine;

public static class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	// The instances' vertices moved by their matrices, and their sub-meshes' triangles offset to match.
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null) continue;
			int offset = vertices.Count;
			foreach (Vector3 v in combine.mesh.vertices)
				vertices.Add(combine.transform.MultiplyPoint(v));
			foreach (int t in combine.mesh.GetTriangles(combine.subMeshIndex))
				triangles.Add(t + offset);
		}

		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}
