/*
 * Drives CompressedMeshLoader through the stub engine: a root holds Columns x Rows child chunks,
 * each a Width x Height grid whose every attribute encodes its chunk and grid point, and Start is
 * sent as the host would. The seam checks take each pair of vertically or horizontally adjacent
 * chunks and compare the shared edge of the lower or left chunk with that of the upper or right
 * one. Slot maps let these checks also cover flat grids, where one point has several vertices. The
 * last theory gives counts that disagree with the built meshes and expects a logged error, a
 * disabled loader and untouched vertices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using VacuumShaders.MeshMaterializer;
using Xunit;

// RenderTexture.active and the console are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MMTests
{
	public class CompressedMeshLoaderTests
	{
		/// <summary>
		/// Each chunk has Width x Height grid points: 12 vertices when indexed, and (Width - 1) x
		/// (Height - 1) = 6 quads of six vertices, 36 in all, when flat.
		/// </summary>
		const int Columns = 2, Rows = 2, Width = 3, Height = 4;

		/// <summary>
		/// The vertex indices at each grid point of a chunk: one for an indexed grid, and for a flat
		/// grid the slots of every quad that touches it (bottom-left, top-left, top-right,
		/// bottom-right, bottom-left, top-right; quads row by row).
		/// </summary>
		static Dictionary<(int x, int y), List<int>> Slots(bool flat)
		{
			var slots = new Dictionary<(int x, int y), List<int>>();
			void Add(int x, int y, int index)
			{
				if(!slots.ContainsKey((x, y))) slots[(x, y)] = new List<int>();
				slots[(x, y)].Add(index);
			}

			for(int y = 0; y < Height; y++)
			{
				for(int x = 0; x < Width; x++)
				{
					if(!flat) Add(x, y, y * Width + x);
					else if(x < Width - 1 && y < Height - 1)
					{
						// q is the first of the quad's six slots: quad (1, 2) has number 2 * 2 + 1
						// = 5, so its slots are 30 to 35.
						int q = 6 * (y * (Width - 1) + x);
						(int dx, int dy)[] corners = { (0, 0), (0, 1), (1, 1), (1, 0), (0, 0), (1, 1) };
						for(int i = 0; i < 6; i++) Add(x + corners[i].dx, y + corners[i].dy, q + i);
					}
				}
			}
			return slots;
		}

		/// <summary>
		/// Every attribute of a vertex is made from its chunk and grid point, so no two chunks agree
		/// on a seam before Start.
		/// </summary>
		static (GameObject root, CompressedMeshLoader loader, Mesh[] meshes) Build(bool flat, int chunkCountHorizontal = Columns, int vertexCountHorizontal = Width)
		{
			GameObject root = new GameObject("root");
			Mesh[] meshes = new Mesh[Columns * Rows];
			var slots = Slots(flat);
			// Sums the slot lists, so a point shared by several quads of a flat grid counts once
			// per quad: 36 rather than 12.
			int vertexCount = slots.Values.Sum(list => list.Count);

			for(int c = 0; c < meshes.Length; c++)
			{
				var vertices = new Vector3[vertexCount];
				var uv = new Vector2[vertexCount];
				var uv2 = new Vector2[vertexCount];
				var normals = new Vector3[vertexCount];
				var tangents = new Vector4[vertexCount];
				foreach(var point in slots)
				{
					// s differs for every chunk and point: chunk 1 at point (2, 3) gives 100 + 9 +
					// 2 = 111, and no point within a chunk reaches 100.
					float s = 100 * c + point.Key.y * Width + point.Key.x;
					foreach(int i in point.Value)
					{
						vertices[i] = new Vector3(point.Key.x, point.Key.y, s);
						uv[i] = new Vector2(s, -s);
						uv2[i] = new Vector2(2 * s, s);
						normals[i] = new Vector3(0, s, 1);
						tangents[i] = new Vector4(s, 0, 0, 1);
					}
				}

				// Mesh copies each array on assignment, so the arrays built above are not shared
				// with the mesh; no triangles are set.
				meshes[c] = new Mesh { vertices = vertices, uv = uv, uv2 = uv2, normals = normals, tangents = tangents };
				GameObject chunk = new GameObject("chunk" + c);
				// Children are added in chunk order, and AssertSeams reads chunk c as column c /
				// Rows, row c % Rows.
				chunk.transform.parent = root.transform;
				chunk.AddComponent<MeshFilter>().sharedMesh = meshes[c];
			}

			CompressedMeshLoader loader = root.AddComponent<CompressedMeshLoader>();
			loader.meshIsFlat = flat;
			loader.chunkCountHorizontal = chunkCountHorizontal;
			loader.chunkCountVertical = Rows;
			loader.vertexCountHorizontal = vertexCountHorizontal;
			loader.vertexCountVertical = Height;
			return (root, loader, meshes);
		}

		/// <summary>
		/// Asserts that every slot of the target at each target point holds the source's value at
		/// the matching source point, for each attribute given.
		/// </summary>
		static void AssertSeam(bool flat, Mesh source, Mesh target, Func<int, (int x, int y)> sourcePoint, Func<int, (int x, int y)> targetPoint, int length, params Func<Mesh, object[]>[] attributes)
		{
			var slots = Slots(flat);
			foreach(var attribute in attributes)
			{
				// Read after Start through the mesh getters, each a fresh copy, boxed so one
				// Assert.Equal serves every attribute type.
				object[] from = attribute(source), to = attribute(target);
				for(int i = 0; i < length; i++)
				{
					// Any slot of the source point serves as the expected value, and every slot of
					// the target point must match it, so all duplicated vertices of a flat grid
					// must agree.
					object expected = from[slots[sourcePoint(i)][0]];
					foreach(int slot in slots[targetPoint(i)]) Assert.Equal(expected, to[slot]);
				}
			}
		}

		static void AssertSeams(bool flat, Mesh[] meshes, Func<Mesh, object[]>[] bottomTop, Func<Mesh, object[]>[] leftRight)
		{
			for(int column = 0; column < Columns; column++)
			{
				for(int row = 0; row + 1 < Rows; row++)
				{
					// Top row of the chunk below against the bottom row of the chunk above it,
					// Width points each.
					AssertSeam(flat, meshes[column * Rows + row], meshes[column * Rows + row + 1], x => (x, Height - 1), x => (x, 0), Width, bottomTop);
				}
			}
			for(int column = 0; column + 1 < Columns; column++)
			{
				for(int row = 0; row < Rows; row++)
				{
					// Right column of one chunk against the left column of the chunk at the same
					// row in the next column, Height points each.
					AssertSeam(flat, meshes[column * Rows + row], meshes[(column + 1) * Rows + row], y => (Width - 1, y), y => (0, y), Height, leftRight);
				}
			}
		}

		static readonly Func<Mesh, object[]> Positions = m => m.vertices.Cast<object>().ToArray();
		static readonly Func<Mesh, object[]> UV = m => m.uv.Cast<object>().ToArray();
		static readonly Func<Mesh, object[]>[] All =
		{
			Positions, UV, m => m.uv2.Cast<object>().ToArray(), m => m.normals.Cast<object>().ToArray(), m => m.tangents.Cast<object>().ToArray()
		};

		[Fact]
		public void Start_StitchesEveryAttributeOfAnIndexedGrid()
		{
			var (root, loader, meshes) = Build(false);

			root.SendMessage("Start");

			// Start leaves the loader enabled when the counts fit the built chunks.
			Assert.True(loader.enabled);
			AssertSeams(false, meshes, All, All);
		}

		[Fact]
		public void Start_StitchesPositionsOfAFlatGridAndUVAcrossTopAndBottom()
		{
			var (root, loader, meshes) = Build(true);

			root.SendMessage("Start");

			Assert.True(loader.enabled);
			AssertSeams(true, meshes, new[] { Positions, UV }, new[] { Positions });
		}

		[Theory]
		[InlineData(false, 3, Width, "Total chunk count is not correct")]
		[InlineData(false, Columns, Width + 1, "Total vertex count is not correct")]
		[InlineData(true, 3, Width, "Total chunk count is not correct")]
		[InlineData(true, Columns, Width + 1, "Total vertex count is not correct")]
		public void Start_WithWrongCounts_LogsAnErrorDisablesAndLeavesMeshes(bool flat, int chunkCountHorizontal, int vertexCountHorizontal, string error)
		{
			// Either 3 x Rows = 6 chunks for four children, or Width + 1 vertices across for grids
			// built Width wide.
			var (root, loader, meshes) = Build(flat, chunkCountHorizontal, vertexCountHorizontal);
			Vector3[][] before = meshes.Select(m => m.vertices).ToArray();
			// The stub's Debug.LogError writes to standard error, so it is captured here and put
			// back in finally, even if Start throws, for the tests that follow.
			TextWriter console = Console.Error;
			StringWriter log = new StringWriter();
			Console.SetError(log);
			try
			{
				root.SendMessage("Start");
			}
			finally
			{
				Console.SetError(console);
			}

			Assert.Contains(error, log.ToString());
			Assert.False(loader.enabled);
			// Vertices compare by value, since each getter returns a copy.
			for(int c = 0; c < meshes.Length; c++) Assert.Equal(before[c], meshes[c].vertices);
		}
	}
}
