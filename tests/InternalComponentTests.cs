/*
 * Checks two internal components through the stub engine: LightmapingData, which copies the
 * lightmap index and scale-offset to and from the renderer or terrain on its object, and
 * OcclusionRenderCamera, which takes the average colour of its camera's render.
 */
using System.Linq;
using UnityEngine;
using VacuumShaders.MeshMaterializer.Internal;
using Xunit;

namespace MMTests
{
	public class InternalComponentTests
	{
		[Fact]
		public void LightmapingData_ReadsAndWritesTheRendererFirstThenTheTerrain()
		{
			var offset = new Vector4(0.5f, 0.25f, 0.1f, 0.2f);
			GameObject both = new GameObject("both");
			Renderer renderer = both.AddComponent<SkinnedMeshRenderer>();
			renderer.lightmapIndex = 3;
			renderer.lightmapScaleOffset = offset;
			// Added beside the renderer, the terrain must be neither read nor written: its index
			// stays at the default 0.
			Terrain shadowed = both.AddComponent<Terrain>();
			LightmapingData fromRenderer = both.AddComponent<LightmapingData>();

			fromRenderer.ReadLightmapData();
			Assert.Equal((3, offset), (fromRenderer.lightmapIndex, fromRenderer.lightmapScaleOffset));
			fromRenderer.lightmapIndex = 4;
			fromRenderer.WriteLightmapData();
			Assert.Equal(4, renderer.lightmapIndex);
			Assert.Equal(0, shadowed.lightmapIndex);

			GameObject terrainObject = new GameObject("terrain");
			Terrain terrain = terrainObject.AddComponent<Terrain>();
			terrain.lightmapIndex = 7;
			terrain.lightmapScaleOffset = offset;
			LightmapingData fromTerrain = terrainObject.AddComponent<LightmapingData>();
			fromTerrain.ReadLightmapData();
			Assert.Equal((7, offset), (fromTerrain.lightmapIndex, fromTerrain.lightmapScaleOffset));
			fromTerrain.lightmapIndex = 8;
			fromTerrain.WriteLightmapData();
			Assert.Equal(8, terrain.lightmapIndex);

			// With neither a renderer nor a terrain, reading and writing leave the component's own
			// value of 5 as it was.
			LightmapingData alone = new GameObject("alone").AddComponent<LightmapingData>();
			alone.lightmapIndex = 5;
			alone.ReadLightmapData();
			alone.WriteLightmapData();
			Assert.Equal(5, alone.lightmapIndex);
		}

		[Theory]
		[InlineData(CameraClearFlags.Nothing, 0.46875f)]
		[InlineData(CameraClearFlags.SolidColor, 0.25f)]
		public void OcclusionRenderCamera_TakesTheAverageOfTheRender(CameraClearFlags clearFlags, float expected)
		{
			// 16 pixels of 0, 1/16, ..., 15/16 in red: their average is 0.46875.
			Texture2D content = new Texture2D(4, 4, TextureFormat.ARGB32, false);
			content.SetPixels(Enumerable.Range(0, 16).Select(i => new Color(i / 16f, 0, 0, 1)).ToArray());
			RenderTexture target = new RenderTexture(4, 4, 16, RenderTextureFormat.ARGB32);
			// Each pixel centre samples exactly its own texel, so the 4 x 4 target gets the ramp
			// unchanged.
			Graphics.Blit(content, target);

			GameObject cameraObject = new GameObject("camera");
			Camera camera = cameraObject.AddComponent<Camera>();
			OcclusionRenderCamera occlusion = cameraObject.AddComponent<OcclusionRenderCamera>();
			camera.clearFlags = clearFlags;
			camera.backgroundColor = new Color(0.25f, 0, 0, 1);
			camera.targetTexture = RenderTexture.active = target;
			// The test expects this flag to be cleared once the render has been read.
			occlusion.isRendering = true;

			// The stub camera clears to backgroundColor only with SolidColor, so Nothing keeps the
			// ramp's average and SolidColor gives the background's red of 0.25.
			camera.Render();

			Assert.False(occlusion.isRendering);
			Assert.Equal(expected, occlusion.vertexAOValue.r, 5);
			// RenderTexture.active is static and shared by every test, so it is cleared after use.
			RenderTexture.active = null;
		}
	}
}
