/*
 * Checks how MMGenerator reads a terrain's layers and splatmaps, using terrains that MakeTerrain
 * assembles in memory with a fixed size and the splatmaps and layers each test passes. Layer
 * extraction is checked for per-layer tiling values, and for zero and nulls when no layer has a
 * texture. Splatmap extraction is checked for passing the terrain's own array through. Basemap
 * rendering is checked for its output size and for giving no maps without splatmaps.
 */
using UnityEngine;
using VacuumShaders.MeshMaterializer;
using Xunit;

namespace MMTests
{
	public class MMGeneratorTerrainTests
	{
		static Terrain MakeTerrain(Texture2D[] splatmaps, params SplatPrototype[] layers)
		{
			Terrain terrain = new GameObject("terrain").AddComponent<Terrain>();
			// The size is fixed because the expected UV scales are derived from its x and z.
			terrain.terrainData = new TerrainData { alphamapTextures = splatmaps, splatPrototypes = layers, size = new Vector3(1000, 300, 500) };
			return terrain;
		}

		static Texture2D Texture() => new Texture2D(8, 8, TextureFormat.ARGB32, true);

		[Fact]
		public void ExtractTerrainTexturesInfo_ScalesAndOffsetsEachLayerByItsTile()
		{
			Texture2D diffuse = Texture();
			// The middle layer is null and the last has a zero tile size, covering both fallbacks
			// beside one ordinary layer.
			Terrain terrain = MakeTerrain(null,
				new SplatPrototype { texture = diffuse, tileSize = new Vector2(50, 25), tileOffset = new Vector2(10, 5) },
				null,
				new SplatPrototype { texture = Texture(), tileSize = new Vector2(0, 0), tileOffset = new Vector2(10, 5) });

			int n = MMGenerator.ExtractTerrainTexturesInfo(terrain, out Texture2D[] diffuseTextures, out Texture2D[] normalTextures, out Vector2[] uvScale, out Vector2[] uvOffset);

			Assert.Equal(3, n);
			Assert.Same(diffuse, diffuseTextures[0]);
			Assert.Null(diffuseTextures[1]);
			// No layer has a normal map, so the whole normal array is expected to be null rather
			// than an array of nulls.
			Assert.Null(normalTextures);
			// The first scale is terrain size over tile size, 1000/50 and 500/25, both 20. Its
			// offset is tile offset over tile size, 10/50 and 5/25, both 0.2. The null layer falls
			// back to scale one and offset zero, and the zero-size tile falls back to zero for
			// both.
			Assert.Equal(new[] { new Vector2(20, 20), Vector2.one, Vector2.zero }, uvScale);
			Assert.Equal(new[] { new Vector2(0.2f, 0.2f), Vector2.zero, Vector2.zero }, uvOffset);
		}

		[Fact]
		public void ExtractTerrainTexturesInfo_WithoutLayerTextures_ReturnsZeroAndNulls()
		{
			Terrain terrain = MakeTerrain(null, new SplatPrototype { tileSize = new Vector2(10, 10) });

			int n = MMGenerator.ExtractTerrainTexturesInfo(terrain, out Texture2D[] diffuseTextures, out Texture2D[] normalTextures, out Vector2[] uvScale, out Vector2[] uvOffset);

			Assert.Equal(0, n);
			Assert.Null(diffuseTextures);
			Assert.Null(normalTextures);
			Assert.Null(uvScale);
			Assert.Null(uvOffset);
		}

		[Fact]
		public void ExtractTerrainSplatmaps_ReturnsTheTerrainsSplatmapsOrNullWithoutData()
		{
			Texture2D[] splatmaps = { Texture() };
			Terrain terrain = MakeTerrain(splatmaps);

			Assert.Same(splatmaps, MMGenerator.ExtractTerrainSplatmaps(terrain));
			// With no TerrainData left, the extractor is expected to return null.
			terrain.terrainData = null;
			Assert.Null(MMGenerator.ExtractTerrainSplatmaps(terrain));
		}

		[Fact]
		public void ExtractTerrainBasemap_RendersBothMapsAtTheAskedSizeRaisedToFour()
		{
			Terrain terrain = MakeTerrain(new[] { Texture() },
				new SplatPrototype { texture = Texture(), normalMap = Texture(), tileSize = new Vector2(10, 10) },
				new SplatPrototype { texture = Texture(), tileSize = new Vector2(10, 10) });

			// The asked width of 2 is expected to come back raised to 4, while a height of 16 is
			// kept.
			MMGenerator.ExtractTerrainBasemap(terrain, out Texture2D diffuseMap, out Texture2D normalMap, 2, 16);

			Assert.Equal((4, 16), (diffuseMap.width, diffuseMap.height));
			Assert.Equal((4, 16), (normalMap.width, normalMap.height));
		}

		[Fact]
		public void ExtractTerrainBasemap_WithoutSplatmaps_GivesNoMaps()
		{
			// An empty splatmap array still has a textured layer, so the null maps come from the
			// missing splatmaps alone.
			Terrain terrain = MakeTerrain(new Texture2D[0], new SplatPrototype { texture = Texture(), tileSize = new Vector2(10, 10) });

			MMGenerator.ExtractTerrainBasemap(terrain, out Texture2D diffuseMap, out Texture2D normalMap, 16, 16);

			Assert.Null(diffuseMap);
			Assert.Null(normalMap);
		}
	}
}
