using UnityEngine;

/// <summary>
/// Gives every triangle of a mesh its own three vertices, so the shatter shader can move the
/// triangles apart.
/// </summary>
public static class MeshFactory
{
	public static void SplitIntoIndividualTriangles(Mesh mesh)
	{
		int[] triangles = mesh.triangles;
		Vector3[] vertices = Split(mesh.vertices, triangles);
		Vector3[] normals = Split(mesh.normals, triangles);
		Vector2[] uv = Split(mesh.uv, triangles);
		Color[] colors = Split(mesh.colors, triangles);

		int[] indices = new int[triangles.Length];
		for (int i = 0; i < indices.Length; i++)
		{
			indices[i] = i;
		}

		// The vertices grow first, so the old triangles stay valid until they are replaced.
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uv;
		mesh.colors = colors;
		mesh.triangles = indices;
	}

	// Bone weights are per vertex, so they are split along.
	public static void SplitIntoIndividualTrianglesSkinnedMesh(Mesh mesh)
	{
		BoneWeight[] weights = Split(mesh.boneWeights, mesh.triangles);
		SplitIntoIndividualTriangles(mesh);
		mesh.boneWeights = weights;
	}

	// An empty array (no such data) stays empty.
	private static T[] Split<T>(T[] values, int[] triangles)
	{
		if (values.Length == 0)
		{
			return values;
		}
		T[] result = new T[triangles.Length];
		for (int i = 0; i < triangles.Length; i++)
		{
			result[i] = values[triangles[i]];
		}
		return result;
	}
}
