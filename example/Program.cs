using System;
using System.Linq;
using UnityEngine;
using VacuumShaders.MeshMaterializer;

namespace MMExample
{
	/// <summary>
	/// Plays the host's part: builds 2 x 2 chunks of 3 x 3 vertices whose seams do not meet, starts
	/// CompressedMeshLoader as Unity would, and prints the seams before and after.
	/// </summary>
	static class Program
	{
		const int Chunks = 2, Size = 3;

		static void Main()
		{
			GameObject root = new GameObject("Terrain");
			Mesh[] meshes = new Mesh[Chunks * Chunks];

			// Children in the order the loader expects: index = column * chunkCountVertical + row.
			for(int column = 0; column < Chunks; column++)
			{
				for(int row = 0; row < Chunks; row++)
				{
					GameObject chunk = new GameObject("Chunk " + column + "," + row);
					chunk.transform.parent = root.transform;
					meshes[column * Chunks + row] = chunk.AddComponent<MeshFilter>().sharedMesh = MakeGrid(column, row);
				}
			}

			CompressedMeshLoader loader = root.AddComponent<CompressedMeshLoader>();
			loader.chunkCountHorizontal = loader.chunkCountVertical = Chunks;
			loader.vertexCountHorizontal = loader.vertexCountVertical = Size;

			PrintSeams("Before Start", meshes);
			root.SendMessage("Start");
			PrintSeams("After Start", meshes);
		}

		/// <summary>
		/// A row-major grid of one-unit quads; each chunk is raised by its own height, so no seam
		/// matches its neighbour.
		/// </summary>
		static Mesh MakeGrid(int column, int row)
		{
			Vector3[] vertices = new Vector3[Size * Size];
			for(int i = 0; i < vertices.Length; i++)
			{
				vertices[i] = new Vector3(column * (Size - 1) + i % Size, row * (Size - 1) + i / Size, 0.1f * (1 + column * Chunks + row));
			}

			int[] triangles = Enumerable.Range(0, (Size - 1) * (Size - 1)).SelectMany(quad =>
			{
				int corner = quad / (Size - 1) * Size + quad % (Size - 1);
				return new[] { corner, corner + Size, corner + Size + 1, corner, corner + Size + 1, corner + 1 };
			}).ToArray();

			Mesh mesh = new Mesh();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.RecalculateNormals();
			return mesh;
		}

		static void PrintSeams(string title, Mesh[] meshes)
		{
			Console.WriteLine(title + ":");
			Print("  chunk 0,0 top row      ", meshes[0], Enumerable.Range(Size * (Size - 1), Size));
			Print("  chunk 0,1 bottom row   ", meshes[1], Enumerable.Range(0, Size));
			Print("  chunk 0,0 right column ", meshes[0], Enumerable.Range(0, Size).Select(i => i * Size + Size - 1));
			Print("  chunk 1,0 left column  ", meshes[2], Enumerable.Range(0, Size).Select(i => i * Size));
		}

		static void Print(string label, Mesh mesh, System.Collections.Generic.IEnumerable<int> indices)
		{
			Vector3[] vertices = mesh.vertices;
			Console.WriteLine(label + string.Join(" ", indices.Select(i => vertices[i])));
		}
	}
}
