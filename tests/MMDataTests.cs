/*
 * Checks the settings classes' copy constructors and the terrain-to-mesh counts. A copy made from
 * null must match a default instance field by field. A copy made from an out-of-range source must
 * clamp each number into range and trim the spaces around shader property names. The terrain
 * settings must report the expected chunk, vertex and triangle counts for a given grid.
 */
using System;
using System.Reflection;
using VacuumShaders.MeshMaterializer;
using Xunit;

namespace MMTests
{
	public class MMDataTests
	{
		[Theory]
		[InlineData(typeof(MMData_MeshDisplace))]
		[InlineData(typeof(MMData_IndirectLighting))]
		[InlineData(typeof(MMData_Lightmap))]
		[InlineData(typeof(MMData_AmbientOcclusion))]
		[InlineData(typeof(MMData_MeshTextureAndColor))]
		[InlineData(typeof(MMData_Optimize))]
		[InlineData(typeof(MMData_SurfaceInfo))]
		[InlineData(typeof(MMData_TerrainTexture))]
		[InlineData(typeof(MMData_TerrainToMesh))]
		public void CopyConstructor_FromNull_GivesTheDefaults(Type type)
		{
			// Wrapping null in an object array passes it as the single constructor argument, so
			// the one-parameter copy constructor is chosen. A bare null array would instead select
			// the parameterless constructor.
			object copy = Activator.CreateInstance(type, new object[] { null });
			// The parameterless constructor supplies the reference defaults that the copy must
			// reproduce.
			object defaults = Activator.CreateInstance(type);

			// GetFields lists only public fields, so private state is not compared. Assert.Equal
			// on the boxed values falls back to Equals.
			foreach(FieldInfo field in type.GetFields()) Assert.Equal(field.GetValue(defaults), field.GetValue(copy));
		}

		[Fact]
		public void CopyConstructors_ClampIntoRangeAndTrimNames()
		{
			// Each number sits just outside its range: mipmapBias 2 comes back as 1, blurAmount 0
			// as 1 and blurDownSample 9 as 5, while the spaces around the name are trimmed.
			var displace = new MMData_MeshDisplace(new MMData_MeshDisplace { textureName = " _Height ", mipmapBias = 2, blurAmount = 0, blurDownSample = 9 });
			Assert.Equal(("_Height", 1f, 1, 5), (displace.textureName, displace.mipmapBias, displace.blurAmount, displace.blurDownSample));

			var indirect = new MMData_IndirectLighting(new MMData_IndirectLighting { mipmapBias = 12, lightStrength = -3 });
			// mipmapBias 12 is cut down to 10, and lightStrength -3 is raised to -1.
			Assert.Equal((10f, -1f), (indirect.mipmapBias, indirect.lightStrength));

			var lightmap = new MMData_Lightmap(new MMData_Lightmap { intensity = -1, mipmapBias = 3, blurAmount = 65, blurDownSample = -1 });
			Assert.Equal((0f, 1f, 64, 0), (lightmap.intensity, lightmap.mipmapBias, lightmap.blurAmount, lightmap.blurDownSample));

			var occlusion = new MMData_AmbientOcclusion(new MMData_AmbientOcclusion { rayCount = 0, range = 0, smoothRadius = -1, intensity = -1, power = 11, blurAmount = 0, blurDownSample = 6 });
			// A zero range is raised to whatever GetMinRange returns, so the expected value is
			// read from the class instead of written as a literal.
			Assert.Equal((1, MMData_AmbientOcclusion.GetMinRange(), 0f, 0f, 10f, 1, 5), (occlusion.rayCount, occlusion.range, occlusion.smoothRadius, occlusion.intensity, occlusion.power, occlusion.blurAmount, occlusion.blurDownSample));

			var color = new MMData_MeshTextureAndColor(new MMData_MeshTextureAndColor
			{
				colorName = " _Color ", texture_1_Name = " _MainTex", texture_2_Name = "_Detail ",
				texture_1_mipmapBias = -1, texture_1_blurAmount = 70, texture_1_blurDownSample = -2,
				texture_2_mipmapBias = 2, texture_2_blurAmount = 0, texture_2_blurDownSample = 8
			});
			Assert.Equal(("_Color", "_MainTex", "_Detail"), (color.colorName, color.texture_1_Name, color.texture_2_Name));
			Assert.Equal((0f, 64, 0, 1f, 1, 5), (color.texture_1_mipmapBias, color.texture_1_blurAmount, color.texture_1_blurDownSample, color.texture_2_mipmapBias, color.texture_2_blurAmount, color.texture_2_blurDownSample));

			var terrainTexture = new MMData_TerrainTexture(new MMData_TerrainTexture { mipmapBias = -1, blurAmount = 100, blurDownSample = 7 });
			Assert.Equal((0f, 64, 5), (terrainTexture.mipmapBias, terrainTexture.blurAmount, terrainTexture.blurDownSample));

			var terrainToMesh = new MMData_TerrainToMesh(new MMData_TerrainToMesh { chunkCountHorizontal = 0, chunkCountVertical = -2, vertexCountHorizontal = 1, vertexCountVertical = 0 });
			// Chunk counts are raised to at least 1 and vertex counts to at least 2, so a vertex
			// count of 1 becomes 2 just as 0 does.
			Assert.Equal((1, 1, 2, 2), (terrainToMesh.chunkCountHorizontal, terrainToMesh.chunkCountVertical, terrainToMesh.vertexCountHorizontal, terrainToMesh.vertexCountVertical));
		}

		[Fact]
		public void TerrainToMesh_CountsChunksVerticesAndTriangles()
		{
			// Zero chunk counts check the same lower bound outside the copy constructor.
			var settings = new MMData_TerrainToMesh { chunkCountHorizontal = 0, chunkCountVertical = 0, vertexCountHorizontal = 5, vertexCountVertical = 3 };

			Assert.Equal(1, settings.GetChunkCount());
			// GetChunkCount is expected to write the raised values back, so both fields read 1
			// afterwards.
			Assert.Equal((1, 1), (settings.chunkCountHorizontal, settings.chunkCountVertical));
			Assert.Equal(15, settings.GetVertexCountPerChunk(MMData_SurfaceInfo.SURFACE_TYPE.Original));
			// A 5 by 3 vertex grid has (5-1)*(3-1)*2 = 16 triangles, the count checked below, and
			// Flat expects 48, three vertices for each of them.
			Assert.Equal(48, settings.GetVertexCountPerChunk(MMData_SurfaceInfo.SURFACE_TYPE.Flat));
			Assert.Equal(16, settings.GetTriangleCountPerChunk());

			settings.chunkCountHorizontal = 2;
			settings.chunkCountVertical = 3;
			Assert.Equal(6, settings.GetChunkCount());
			// After the split into 2 by 3 chunks, the expected per-chunk vertex counts become sums
			// of four terms, while the triangle count per chunk stays at 16.
			Assert.Equal(15 + 10 + 6 + 4, settings.GetVertexCountPerChunk(MMData_SurfaceInfo.SURFACE_TYPE.Original));
			Assert.Equal(48 + 48 + 24 + 24, settings.GetVertexCountPerChunk(MMData_SurfaceInfo.SURFACE_TYPE.Flat));
			Assert.Equal(16, settings.GetTriangleCountPerChunk());
		}
	}
}
