// Stand-in for Unity's standard-assets MeshCombineUtility: a working combine into one mesh (triangle strips are not made; generateStrips is ignored).
using UnityEngine;

public static class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		int vertexCount = 0;
		int triangleCount = 0;
		bool anyNormals = false;
		bool anyUv = false;
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null) continue;
			vertexCount += combine.mesh.vertexCount;
			triangleCount += combine.mesh.GetTriangles(combine.subMeshIndex).Length;
			anyNormals |= combine.mesh.normals.Length == combine.mesh.vertexCount && combine.mesh.vertexCount > 0;
			anyUv |= combine.mesh.uv.Length == combine.mesh.vertexCount && combine.mesh.vertexCount > 0;
		}

		Vector3[] vertices = new Vector3[vertexCount];
		Vector3[] normals = new Vector3[vertexCount];
		Vector2[] uv = new Vector2[vertexCount];
		int[] triangles = new int[triangleCount];

		int offset = 0;
		int triangleOffset = 0;
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null) continue;
			Vector3[] meshVertices = combine.mesh.vertices;
			Vector3[] meshNormals = combine.mesh.normals;
			Vector2[] meshUv = combine.mesh.uv;
			for (int i = 0; i < meshVertices.Length; i++)
				vertices[offset + i] = combine.transform.MultiplyPoint(meshVertices[i]);
			if (meshNormals.Length == meshVertices.Length)
				for (int i = 0; i < meshNormals.Length; i++)
					normals[offset + i] = combine.transform.MultiplyVector(meshNormals[i]).normalized;
			if (meshUv.Length == meshVertices.Length)
				for (int i = 0; i < meshUv.Length; i++)
					uv[offset + i] = meshUv[i];

			int[] meshTriangles = combine.mesh.GetTriangles(combine.subMeshIndex);
			for (int i = 0; i < meshTriangles.Length; i++)
				triangles[triangleOffset + i] = meshTriangles[i] + offset;

			offset += meshVertices.Length;
			triangleOffset += meshTriangles.Length;
		}

		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices;
		if (anyNormals) mesh.normals = normals;
		if (anyUv) mesh.uv = uv;
		mesh.triangles = triangles;
		return mesh;
	}
}
