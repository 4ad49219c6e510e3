// Stand-in for the Unity engine (UnityEngine), not the engine itself: mesh data and the mesh,
// renderer and terrain components that the project's scripts use. Nothing here is drawn.
namespace UnityEngine
{
	/// <summary>
	/// As in Unity, each array getter returns a copy (empty when unset) and each setter stores a
	/// copy, so a change to a returned array reaches the mesh only when it is assigned back.
	/// </summary>
	public sealed class Mesh : Object
	{
		private Vector3[] meshVertices = new Vector3[0];
		private int[] meshTriangles = new int[0];
		private Vector2[] meshUV = new Vector2[0];
		private Vector2[] meshUV2 = new Vector2[0];
		private Vector3[] meshNormals = new Vector3[0];
		private Vector4[] meshTangents = new Vector4[0];

		public Vector3[] vertices { get => Copy(meshVertices); set => meshVertices = Copy(value); }
		public int[] triangles { get => Copy(meshTriangles); set => meshTriangles = Copy(value); }
		public Vector2[] uv { get => Copy(meshUV); set => meshUV = Copy(value); }
		public Vector2[] uv2 { get => Copy(meshUV2); set => meshUV2 = Copy(value); }
		public Vector3[] normals { get => Copy(meshNormals); set => meshNormals = Copy(value); }
		public Vector4[] tangents { get => Copy(meshTangents); set => meshTangents = Copy(value); }
		public int vertexCount => meshVertices.Length;

		/// <summary>
		/// Each vertex gets the normalized sum of the face normals of the triangles that use it.
		/// </summary>
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[meshVertices.Length];
			for(int i = 0; i + 2 < meshTriangles.Length; i += 3)
			{
				Vector3 a = meshVertices[meshTriangles[i]];
				Vector3 ab = meshVertices[meshTriangles[i + 1]] - a;
				Vector3 ac = meshVertices[meshTriangles[i + 2]] - a;
				Vector3 face = new Vector3(ab.y * ac.z - ab.z * ac.y, ab.z * ac.x - ab.x * ac.z, ab.x * ac.y - ab.y * ac.x);
				for(int j = 0; j < 3; j++) sums[meshTriangles[i + j]] += face;
			}
			for(int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
			meshNormals = sums;
		}

		private static T[] Copy<T>(T[] array)
		{
			return array == null ? new T[0] : (T[])array.Clone();
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Renderer : Component
	{
		public int lightmapIndex { get; set; }
		public Vector4 lightmapScaleOffset { get; set; }
	}

	public sealed class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public sealed class Terrain : Behaviour
	{
		public TerrainData terrainData { get; set; }
		public int lightmapIndex { get; set; }
		public Vector4 lightmapScaleOffset { get; set; }
	}

	public sealed class TerrainData : Object
	{
		/// <summary>
		/// Set directly by the host: the stand-in does not paint or store alphamaps of its own.
		/// </summary>
		public Texture2D[] alphamapTextures { get; set; }
		public SplatPrototype[] splatPrototypes { get; set; }
		public Vector3 size { get; set; }
	}

	public sealed class SplatPrototype
	{
		public Texture2D texture { get; set; }
		public Texture2D normalMap { get; set; }
		public Vector2 tileSize { get; set; }
		public Vector2 tileOffset { get; set; }
	}
}
