/*
 * Bakes mesh and terrain data into per-vertex values and textures. It renders a small camera view
 * from each vertex for ambient occlusion, copies single mip levels out of textures and cubemaps,
 * composites terrain basemaps layer by layer on the GPU, and blurs textures on the GPU, falling
 * back to an unblurred copy. Static fields hold the current displacement, lightmap, indirect
 * lighting and ambient occlusion settings plus a progress callback, and GetShaderColor and
 * DecodeLightmap read them, so the lightmap and indirect lighting settings must be assigned before
 * those helpers run. ExtractTerrainBasemap gets its per-layer textures and tiling from
 * ExtractTerrainTexturesInfo.
 */
using UnityEngine;
using VacuumShaders.MeshMaterializer.Internal;

namespace VacuumShaders.MeshMaterializer
{
	public static partial class MMGenerator
	{
		/// <summary>
		/// Ok is the first member, so a default-initialized value of this type is Ok.
		/// </summary>
		public enum CONVERTION_INFO
		{
			Ok,
			Renderer_Is_Not_Valid,
			Mesh_Is_Null,
			Vertex_Count_Limit_21666_Exceeded,
			Mesh_Is_Not_Readable,
			Mesh_Has_No_UV,
			Mesh_Has_No_UV1,
			Mesh_Has_No_UV2,
			Mesh_Has_No_UV3,
			Material_Is_Null,
			Difference_Between_Submesh_And_Material_Count,
			Material_Has_No_Variable_Color,
			Material_Has_No_Variable_Texture,
			Mesh_Texture_1_Is_Null,
			Mesh_Texture_1_Is_Not_Readable,
			Mesh_Texture_1_Has_No_Mipmaps,
			Mesh_Texture_2_Is_Null,
			Mesh_Texture_2_Is_Not_Readable,
			Mesh_Texture_2_Has_No_Mipmaps,
			Displace_Texture_Is_Null,
			Displace_Texture_Is_Not_Readable,
			Displace_Texture_Has_No_Mipmaps,
			Invalid_Vertex_Color,
			Invalid_Lightmap_Index,
			Lightmap_Texture_Is_Null,
			Lightmap_Is_Not_Readable,
			Lightmap_Has_No_Mipmaps,
			Mesh_uv2_Has_Problems,
			Invalid_Cubemap,
			Cubemap_Is_Not_Readable,
			Mesh_Has_No_Normals,
			Dirt_Texture_Is_Not_Readable,
			Dirt_Texture_Is_Null,

			TerrainToMesh_Is_Not_Active,
			Terrain_Is_Not_Valid,
			Terrain_Has_No_Textures,
			Terrain_Splatmap_Is_Null,
			Terrain_Splatmap_Is_Not_Readable,
			Terrain_Splatmap_Has_No_Mipmaps,

			Terrain_Invalid_Lightmap_Index,
			Terrain_Lightmap_Is_Not_Readable,

			Procedural_Material_Is_Not_Readable,
			Procedural_Material_Has_Unsupported_Format,

			Target_Device_Has_No_Support_Of_RenderTextures,

			Missing_Ambient_Occlusion_Shader,
			Missing_Blur_Shader,
		}

		/// <summary>
		/// OK is the last member, so a default-initialized value of this type is ParentIsNull
		/// rather than OK.
		/// </summary>
		public enum COMBINE_INFO
		{
			ParentIsNull,
			NoMeshData,
			SomeMeshesAreNull,
			VertexCountLimitExceeded,
			SkinnedMeshesCannotCombine,
			OK
		}

		/// <summary>
		/// Receives a label and a progress fraction; the occlusion loop passes i/vertexCount, which
		/// stays in [0,1).
		/// </summary>
		public delegate void ProgressFunction(string _name, float _value);

		/// <summary>
		/// When enabled, occlusion rendering temporarily puts the displaced mesh on the object so
		/// the render sees displaced geometry.
		/// </summary>
		static MMData_MeshDisplace mmMeshDisplace;
		static MMData_Lightmap mmLightmap;
		static MMData_IndirectLighting mmIndirectLighting;
		static MMData_AmbientOcclusion mmAmbientOcclusion;
		/// <summary>
		/// Created and destroyed inside each occlusion pass.
		/// </summary>
		static GameObject occlusionGO;
		/// <summary>
		/// May be null; it is checked before every call.
		/// </summary>
		static ProgressFunction callback;

		#region GENERATORS

		/// <summary>
		/// Computes one occlusion value per vertex. It places a disabled camera at each world-space
		/// vertex, aims it along the normal, and renders a 32x32 view with a replacement shader. It
		/// then stores the red channel that OcclusionRenderCamera reports. The far clip equals
		/// occlusionDistance, so only geometry within that range and in layerMask can darken a
		/// vertex.
		/// </summary>
		static float[] GenerateMeshAO_OcclusionRender (Mesh _mesh, Transform _transform, MMData_AmbientOcclusion _mmAmbientOcclusion)
		{
			// A fixed seed makes Random draws during the bake repeat between runs, and the
			// generator is reseeded to the same value before returning.
			UnityEngine.Random.InitState(1);

			Mesh originalMesh = null;
			
			// The MeshFilter is checked before the SkinnedMeshRenderer, and originalMesh keeps the
			// replaced mesh so it can be put back after rendering.
			if( mmMeshDisplace != null && mmMeshDisplace.isEnabled )
			{
				if(_transform.GetComponent<MeshFilter>() != null)
				{
					originalMesh = _transform.GetComponent<MeshFilter>().sharedMesh;
					_transform.GetComponent<MeshFilter>().sharedMesh = _mesh;
				}
				else if(_transform.GetComponent<SkinnedMeshRenderer>() != null)
				{
					originalMesh = _transform.GetComponent<SkinnedMeshRenderer>().sharedMesh;
					_transform.GetComponent<SkinnedMeshRenderer>().sharedMesh = _mesh;
				}
			}

			Vector3[] verts = _mesh.vertices;
			
			bool normalsChanged = false;
			
			// Missing or mismatched normals are recalculated so each vertex has a direction to
			// face, and the flag records this so they are cleared afterwards.
			if(_mesh.normals == null || _mesh.normals.Length != _mesh.vertexCount)
			{
				_mesh.RecalculateNormals();
				normalsChanged = true;
			}
			
			Vector3[] normals = _mesh.normals;
			
			occlusionGO = new GameObject("occlusionGO");			
			Camera cam = occlusionGO.AddComponent<Camera>();
			cam.enabled = false;
			
			//Occl
			OcclusionRenderCamera occlusionRenderCamera = cam.gameObject.AddComponent<OcclusionRenderCamera>();			

			cam.clearFlags = CameraClearFlags.SolidColor;
			// Pixels where nothing is drawn within farClipPlane stay white.
			cam.backgroundColor = Color.white;
			cam.cullingMask = _mmAmbientOcclusion.layerMask;
			// A 100 degree field of view with aspect 1 gives a square view covering a wide cone
			// around the normal.
			cam.fieldOfView = 100;
			cam.nearClipPlane = .001f;
			cam.farClipPlane = _mmAmbientOcclusion.occlusionDistance;
			cam.renderingPath = RenderingPath.Forward;
			cam.aspect = 1;

			cam.SetReplacementShader(Shader.Find("Hidden/VacuumShaders/Per-Vertex Ambient Occlusion"), string.Empty);

			// The 16-bit depth buffer lets occluders hide one another in the small render.
			RenderTexture rt = new RenderTexture(32, 32, 16, RenderTextureFormat.ARGB32);
			
			// The previously active render texture is saved so it can be restored after cleanup.
			RenderTexture oldRT = RenderTexture.active;
			RenderTexture.active = rt;
			
			cam.targetTexture = rt;
			cam.pixelRect = new Rect(0,0,RenderTexture.active.width, RenderTexture.active.height);
			
			float[] ao = new float[_mesh.vertexCount];
			
			for(int i = 0; i < _mesh.vertexCount; i++)
			{
				// Progress is reported every 100 vertices, so vertex 300 of 1200 reports 0.25.
				if(callback != null && i % 100 == 0)
				{
					callback("Generating Ambient Occlusion ", (float)i/_mesh.vertexCount);
				}
				
				// The vertex and normal are taken to world space because the camera sits in the
				// scene. The normal is renormalized because TransformDirection keeps length but
				// the source normal may not be unit length.
				Vector3 position = _transform.TransformPoint(verts[i]);
				Vector3 normal = _transform.TransformDirection(normals[i]).normalized;
				
				occlusionGO.transform.position = position;
				// LookAt toward position + normal points the camera's forward axis along the
				// normal.
				occlusionGO.transform.LookAt(position + normal);
				
				//Occl
				occlusionRenderCamera.isRendering = true;
				// The flag is raised before rendering, and the following loop waits until
				// OcclusionRenderCamera clears it; after that, vertexAOValue holds this vertex's
				// result.
				cam.Render();
				
				while(occlusionRenderCamera.isRendering);
				
				ao[i] = occlusionRenderCamera.vertexAOValue.r;
			}
			
			if(normalsChanged)
			{
				_mesh.normals = null;
			}
			
			// The texture is deactivated and detached from the camera before it is released and
			// destroyed, and only then is the saved active texture restored.
			RenderTexture.active = null;
			cam.targetTexture = null;
			rt.Release();
			UnityEngine.Object.DestroyImmediate(rt);
			rt = null;
			
			RenderTexture.active = oldRT;
			
			GameObject.DestroyImmediate(occlusionGO);
			
			// The mesh swapped in for displacement is replaced by the saved one on whichever
			// component received it.
			if( originalMesh != null )
			{
				if(_transform.GetComponent<MeshFilter>() != null)
				{
					_transform.GetComponent<MeshFilter>().sharedMesh = originalMesh;
				}
				else if(_transform.GetComponent<SkinnedMeshRenderer>() != null)
				{
					_transform.GetComponent<SkinnedMeshRenderer>().sharedMesh = originalMesh;
				}
			}

			UnityEngine.Random.InitState(1);
			return ao;
		}

		/// <summary>
		/// Copies one mip level into a new uncompressed texture. Each side halves per level, so
		/// 256 wide at mip 2 gives 64 and 300 wide gives 75. Sizes below 1 clamp to 1.
		/// </summary>
		static Texture2D GetTextureByMipmap(Texture2D _srcTexture, int _mipmap)
		{
			int w = _srcTexture.width >> _mipmap;
			int h = _srcTexture.height >> _mipmap;
			
			if(w < 1) w = 1;
			if(h < 1) h = 1;
			
			Texture2D mip = new Texture2D(w, h, TextureFormat.ARGB32, false);
			mip.name = _srcTexture.name + "_mipmap_" + _mipmap;
			mip.wrapMode = TextureWrapMode.Clamp;
			// The copy is neither shown in the hierarchy nor saved with the scene.
			mip.hideFlags = HideFlags.HideAndDontSave;
			mip.SetPixels(_srcTexture.GetPixels(_mipmap)); 
			mip.Apply();
			return mip;
		}

		/// <summary>
		/// Uses the same halving rule with one square side for all six faces, so 128 at mip 3 gives
		/// 16.
		/// </summary>
		static Cubemap GetTextureByMipmap(Cubemap _srcTexture, int _mipmap)
		{			
			int s = Mathf.Max(1, _srcTexture.width >> _mipmap);
			
			Cubemap mip = new Cubemap(s, TextureFormat.ARGB32, false);
			mip.name = _srcTexture.name + "_mipmap_" + _mipmap;
			mip.hideFlags = HideFlags.HideAndDontSave;
			mip.SetPixels(_srcTexture.GetPixels(CubemapFace.PositiveX, _mipmap), CubemapFace.PositiveX); 
			mip.SetPixels(_srcTexture.GetPixels(CubemapFace.NegativeX, _mipmap), CubemapFace.NegativeX); 
			mip.SetPixels(_srcTexture.GetPixels(CubemapFace.PositiveY, _mipmap), CubemapFace.PositiveY); 
			mip.SetPixels(_srcTexture.GetPixels(CubemapFace.NegativeY, _mipmap), CubemapFace.NegativeY); 
			mip.SetPixels(_srcTexture.GetPixels(CubemapFace.PositiveZ, _mipmap), CubemapFace.PositiveZ); 
			mip.SetPixels(_srcTexture.GetPixels(CubemapFace.NegativeZ, _mipmap), CubemapFace.NegativeZ); 
			mip.Apply();
			return mip;
		}

		#endregion
		#region TERRAIN_TO_MESH

		/// <summary>
		/// Each returned control texture holds four layers' weights in its RGBA channels. The
		/// result is null when the terrain or its data is missing.
		/// </summary>
		public static Texture2D[] ExtractTerrainSplatmaps(Terrain _terrain)
		{
			if(_terrain != null && _terrain.terrainData != null)
			{
				return _terrain.terrainData.alphamapTextures;
			}
			else return null;
		}

		/// <summary>
		/// Builds diffuse and normal basemaps of the requested size, raising sizes below 4 to 4, by
		/// adding each splat layer into a render texture. Both outputs stay null if render textures
		/// are unsupported, there are no splatmaps, the shader is missing, or no layer has a
		/// texture. An output also stays null when its texture array is null.
		/// </summary>
		public static void ExtractTerrainBasemap(Terrain _terrain, out Texture2D _diffuseMap, out Texture2D _normalMap, int _width, int _height)
		{
			if(_width < 4) _width = 4;
			if(_height < 4) _height = 4;

			_diffuseMap = null;
			_normalMap = null;

			if (!SystemInfo.supportsRenderTextures)
			{
				Debug.LogWarning ("Target device has no RenderTextures support\n");
				return;
			}

			if(_terrain == null || _terrain.terrainData == null  || _terrain.terrainData.alphamapTextures == null || _terrain.terrainData.alphamapTextures.Length == 0)
			{
				Debug.LogWarning("Can not create basemap, terrain has no splatmaps\n");
				return;
			}

			Shader basemapShader = Shader.Find("Hidden/VacuumShaders/Terrain To Mesh/Basemap");
			
			if(basemapShader == null)
			{
				Debug.LogWarning("'Hidden/VacuumShaders/Terrain To Mesh/Basemap' shader not found\n");
				return;
			}
			
			Material basemapMaterial = new Material(basemapShader);
			Texture2D[] terrainSplatmaps = _terrain.terrainData.alphamapTextures;

			Texture2D[] _diffuseTextures, _normalTextures;
			Vector2[] _uvScale, _uvOffset;

			int n = ExtractTerrainTexturesInfo(_terrain, out _diffuseTextures, out _normalTextures, out _uvScale, out _uvOffset);
	
			if(n == 0)
			{
				Debug.LogWarning("Terrain has no enough data for Basemap generating\n");
				UnityEngine.Object.DestroyImmediate(basemapMaterial);
				return;
			}

			//CREATE DEFAULT STARTING TEXTURE TO CLEAR RENDERTEXTURE
			Texture2D tex = new Texture2D(2,2, TextureFormat.ARGB32, false);
			tex.SetPixels(new Color[]{Color.clear,Color.clear,
				Color.clear,Color.clear});
			tex.Apply();
			
			RenderTexture oldRT = RenderTexture.active;
			
			// RT holds the running sum. Each layer is drawn from RT into tempRT through the
			// material and then copied back, so every pass reads the previous result.
			RenderTexture RT = RenderTexture.GetTemporary(_width, _height, 24);
			RenderTexture tempRT = RenderTexture.GetTemporary(_width, _height, 24);


			if(_diffuseTextures != null)
			{
				Graphics.Blit(tex, RT);
				
				//DIFFUSE
				for(int i = 0; i < n; i++)
				{
					// Layer i takes its weights from splatmap i/4, channel i%4. The channel is
					// passed offset by 0.5, so layer 6 uses splatmap 1 with channel value 2.5.
					if(i % 4 == 0) basemapMaterial.SetTexture("_V_T2M_Control", terrainSplatmaps[i/4]);
					basemapMaterial.SetFloat("_V_T2M_ChannelIndex", 0.5f + i%4);
					
					if(_diffuseTextures[i] == null)
					{
						Debug.LogWarning("Terrain '" + _terrain.name + "' is missing diffuse texture "+i);
						basemapMaterial.SetTexture("_V_T2M_Splat_D", null);
					}
					else
					{
						basemapMaterial.SetTexture("_V_T2M_Splat_D", _diffuseTextures[i]);
						// Tiling scale goes in xy and offset in zw.
						basemapMaterial.SetVector("_V_T2M_Splat_uvScale", new Vector4(_uvScale[i].x, _uvScale[i].y, _uvOffset[i].x, _uvOffset[i].y));
					}
					
					tempRT.DiscardContents();
					Graphics.Blit(RT, tempRT, basemapMaterial, 0);
					RT.DiscardContents();
					Graphics.Blit(tempRT, RT);
					
				}
				
				// ReadPixels copies from the active render texture, so RT must be active here.
				RenderTexture.active = RT;
				//READ PIXELS
				_diffuseMap = new Texture2D(_width, _height, TextureFormat.ARGB32, true);
				_diffuseMap.ReadPixels(new Rect(0,0,_width,_height), 0, 0);
				_diffuseMap.Apply();
			}

			if(_normalTextures != null)
			{
				Graphics.Blit(tex, RT);

				//NORMAL
				for(int i = 0; i < n; i++)
				{					
					if(i % 4 == 0) basemapMaterial.SetTexture("_V_T2M_Control", terrainSplatmaps[i/4]);
					basemapMaterial.SetFloat("_V_T2M_ChannelIndex", 0.5f + i%4);
					
					if(_normalTextures[i] == null)
					{
						Debug.LogWarning("Terrain '" + _terrain.name + "' is missing normal texture "+i);
						basemapMaterial.SetTexture("_V_T2M_Splat_N", null);
						// A layer without a normal map also gets a zero tiling vector.
						basemapMaterial.SetVector("_V_T2M_Splat_uvScale", Vector4.zero);
					}
					else
					{
						basemapMaterial.SetTexture("_V_T2M_Splat_N", _normalTextures[i]);
						basemapMaterial.SetVector("_V_T2M_Splat_uvScale", new Vector4(_uvScale[i].x, _uvScale[i].y, _uvOffset[i].x, _uvOffset[i].y));
					}
					
					tempRT.DiscardContents();
					Graphics.Blit(RT, tempRT, basemapMaterial, 1);
					RT.DiscardContents();

					Graphics.Blit(tempRT, RT);
				}	
				
				// Pass 2 runs once on the accumulated normals, and tempRT then holds the image
				// that is read back.
				Graphics.Blit(RT, tempRT, basemapMaterial, 2);
				
				RenderTexture.active = tempRT;
				//READ PIXELS
				_normalMap = new Texture2D(_width, _height, TextureFormat.ARGB32, true);
				_normalMap.ReadPixels(new Rect(0,0,_width,_height), 0, 0);
				_normalMap.Apply();
			}
			

			RenderTexture.active = null;

			// The previous active texture is restored only in play mode; otherwise none is left
			// active.
			if(Application.isPlaying) RenderTexture.active = oldRT;
			
			UnityEngine.Object.DestroyImmediate(basemapMaterial);
			UnityEngine.Object.DestroyImmediate(tex);


			RenderTexture.ReleaseTemporary(RT);
			RenderTexture.ReleaseTemporary(tempRT);
		}

		/// <summary>
		/// Fills parallel per-layer arrays of diffuse and normal textures, UV scale and UV offset,
		/// and returns the layer count. The diffuse or normal array is null when none of its
		/// entries has a texture. If both are empty, every output is null and 0 is returned.
		/// </summary>
		public static int ExtractTerrainTexturesInfo(Terrain _terrain, out Texture2D[] _diffuseTextures, out Texture2D[] _normalTextures, out Vector2[] _uvScale, out Vector2[] _uvOffset)
		{
			_diffuseTextures = null;
			_normalTextures = null;
			_uvScale = null;
			_uvOffset = null;

			if(_terrain == null || _terrain.terrainData == null || 
			   _terrain.terrainData.splatPrototypes == null || _terrain.terrainData.splatPrototypes.Length == 0)
			{
				return 0;
			}
			
			int n = _terrain.terrainData.splatPrototypes.Length;
			
			_diffuseTextures = new Texture2D[n];
			_normalTextures = new Texture2D[n];
			_uvScale = new Vector2[n];
			_uvOffset = new Vector2[n];
			
			
			for(int i = 0; i < n; i++)
			{
				SplatPrototype sp = _terrain.terrainData.splatPrototypes[i];
				
				if(sp == null)
				{
					_diffuseTextures[i] = null;
					_normalTextures[i] = null;
					// A null prototype gets neutral tiling, scale 1 and offset 0.
					_uvScale[i] = Vector2.one;
					_uvOffset[i] = Vector2.zero;
				}
				else
				{
					if(sp.texture == null) _diffuseTextures[i] = null;
					else _diffuseTextures[i] = sp.texture;
					
					if(sp.normalMap == null) _normalTextures[i] = null;
					else _normalTextures[i] = sp.normalMap;
					
					// Scale is the number of repeats across the terrain, so a 500-wide terrain
					// with a 50 tile gives 10. Terrain depth (z) pairs with tile y, and a zero
					// tile size gives 0 instead of dividing.
					float sx = sp.tileSize.x == 0 ? 0 : _terrain.terrainData.size.x/sp.tileSize.x;
					float sy = sp.tileSize.y == 0 ? 0 : _terrain.terrainData.size.z/sp.tileSize.y;
					
					// Offset is in tile units, so offset 10 on a 50 tile gives 0.2.
					float ox = sp.tileSize.x == 0 ? 0 : sp.tileOffset.x/sp.tileSize.x;
					float oy = sp.tileSize.y == 0 ? 0 : sp.tileOffset.y/sp.tileSize.y;
					
					_uvScale[i] = new Vector2(sx, sy);
					_uvOffset[i] = new Vector2(ox, oy);
				}
			}
			
			bool hasTextures = false;
			for(int i = 0; i < _diffuseTextures.Length; i++)
			{
				if(_diffuseTextures[i] != null) hasTextures = true;
			}
			if(hasTextures == false) _diffuseTextures = null;
			
			
			bool hasNormalTextures = false;
			for(int i = 0; i < _normalTextures.Length; i++)
			{
				if(_normalTextures[i] != null) hasNormalTextures = true;
			}
			if(hasNormalTextures == false) _normalTextures = null;

			if(hasTextures == false && hasNormalTextures == false)
			{
				_uvScale = null;
				_uvOffset = null;
				n = 0;
			}

			return n;
		}

		#endregion

		#region HELPERS

		/// <summary>
		/// Blurs _srcTexture into _dstTexture, creating it or resizing it in place. The result has
		/// the downsampled size. Without render texture support or the shader, it copies the source
		/// unblurred at full size. A null source only logs and leaves _dstTexture untouched.
		/// </summary>
		static void BlurTexture(Texture2D _srcTexture, int _iterationCount, int _downSample, ref Texture2D _dstTexture)
		{				
			if(_srcTexture == null)
			{
				Debug.LogError("Error BlurImageGPU()\n'_srcTexture' == null");
				return;
			}


			if (!SystemInfo.supportsRenderTextures)
			{
				if(_dstTexture != null)
				{
					_dstTexture.Resize(_srcTexture.width, _srcTexture.height, TextureFormat.ARGB32, false);
				}
				else
				{
					_dstTexture = new Texture2D(_srcTexture.width, _srcTexture.height, TextureFormat.ARGB32, false);
				}
				
				_dstTexture.SetPixels(_srcTexture.GetPixels()); 	
				_dstTexture.Apply();
				Debug.LogWarning("Target device does not support RenderTextures.\n'" + _srcTexture.name + "' will not be blured.");
				return;
			}
			
			
			Shader blurShader = Shader.Find("Hidden/VacuumShaders/Mesh Materializer/Blur");
			
			if(blurShader == null)
			{
				if(_dstTexture != null)
				{
					_dstTexture.Resize(_srcTexture.width, _srcTexture.height, TextureFormat.ARGB32, false);
				}
				else
				{
					_dstTexture = new Texture2D(_srcTexture.width, _srcTexture.height, TextureFormat.ARGB32, false);
				}
				
				_dstTexture.SetPixels(_srcTexture.GetPixels());	
				_dstTexture.Apply();
				Debug.LogWarning("Shader 'Hidden/VacuumShaders/Mesh Materializer/Blur' is missing.\n'" + _srcTexture.name + "' will not be blured.");
				return;
			}
			
			
			// Iterations are clamped to 1..64 and downsampling to 0..5 halvings.
			_iterationCount = Mathf.Clamp(_iterationCount, 1, 64);
			_downSample = Mathf.Clamp(_downSample, 0, 5);
			
			Material blurMaterial = new Material(blurShader);
			RenderTexture rt1, rt2;
			
			// Each side is divided by 2^_downSample with a floor of 4, so 512 at 2 gives 128 and 8
			// at 3 gives 1, which becomes 4.
			int wDownSample = (int)(_srcTexture.width/Mathf.Pow(2, _downSample));
			int hDownSample = (int)(_srcTexture.height/Mathf.Pow(2, _downSample));
			
			if(wDownSample < 4) wDownSample = 4;
			if(hDownSample < 4) hDownSample = 4;
			
			rt1 = RenderTexture.GetTemporary(wDownSample, hDownSample);
			rt1.wrapMode = TextureWrapMode.Clamp;
			rt2 = RenderTexture.GetTemporary(wDownSample, hDownSample);
			rt2.wrapMode = TextureWrapMode.Clamp;

			Graphics.Blit(_srcTexture, rt1);
			
			// Each iteration runs pass 0 from rt1 to rt2 and pass 1 back, so the final result is
			// always in rt1.
			for(int i = 0; i < _iterationCount; i++) 
			{
				Graphics.Blit(rt1, rt2, blurMaterial, 0);
				Graphics.Blit(rt2, rt1, blurMaterial, 1);
			}
			
			RenderTexture oldRT = RenderTexture.active;
			// ReadPixels below reads from the active texture, so rt1 must be active.
			RenderTexture.active = rt1;
			
			if(_dstTexture != null)
			{
				_dstTexture.Resize(wDownSample, hDownSample, TextureFormat.ARGB32, false);
			}
			else
			{
				_dstTexture = new Texture2D(wDownSample, hDownSample, TextureFormat.ARGB32, false);
			}
			
			_dstTexture.ReadPixels (new Rect(0,0,wDownSample,hDownSample),0,0);
			_dstTexture.Apply();
			
			_dstTexture.wrapMode = TextureWrapMode.Clamp;
			
			RenderTexture.active = null;
			
			if(Application.isPlaying) RenderTexture.active = oldRT;
			
			UnityEngine.Object.DestroyImmediate(blurMaterial);
			
			RenderTexture.ReleaseTemporary(rt1);
			RenderTexture.ReleaseTemporary(rt2);
		}

		/// <summary>
		/// Combines albedo with lighting according to the enabled settings and also writes the
		/// combined values back through the refs. The lightmap alone multiplies albedo. With
		/// indirect lighting, albedo is multiplied by lightStrength plus _ibl plus the lightmap
		/// when enabled; for example, 0.5 * (0.2 + 0.3 + 0.4) = 0.45. Occlusion multiplies last.
		/// mmAmbientOcclusion may be null, but the other two settings are read without checks.
		/// </summary>
		static Color GetShaderColor(ref Color _albedo, ref Color _lm, ref Color _ibl, ref Color _ao)	
		{
			if(mmLightmap.isEnabled && !mmIndirectLighting.isEnabled)
			{
				_albedo = _albedo * _lm;
			}
			
			if(mmIndirectLighting.isEnabled)
			{
				_ibl = Color.white * mmIndirectLighting.lightStrength + _ibl;
				
				if(mmLightmap.isEnabled)
				{
					_ibl = _ibl + _lm;
				}
				_albedo = _albedo * _ibl;
			}
			
			if(mmAmbientOcclusion != null && mmAmbientOcclusion.isEnabled)
			{
				_albedo = _albedo * _ao;
			}
			
			return _albedo;
		}

		static Color DecodeLightmap(Color _src)
		{
			// Color times float scales all four channels by alpha^gamma * lightmapHDR, so alpha
			// 0.5, gamma 1 and HDR 8 give 4. Intensity 0 then yields white.
			Color newColor = _src * (Mathf.Pow(_src.a, mmLightmap.gamma) * mmLightmap.lightmapHDR);
			newColor = Color.Lerp(Color.white, newColor, mmLightmap.intensity);
			
			// Alpha mode moves the brightness into alpha and leaves rgb white, so the grayscale
			// step below keeps rgb at 1; other modes force alpha to 1.
			if(mmLightmap.saveChannel == MMData_Lightmap.SAVE_CHANNEL.Alpha)
			{
				newColor = new Color(1, 1, 1, newColor.grayscale);
			}
			else
			{
				newColor.a = 1;
			}
			
			if(mmLightmap.grayscale)
			{
				newColor.r = newColor.g = newColor.b = newColor.grayscale;
			}
			
			return newColor;
		}

		/// <summary>
		/// Returns true only when the texture is non-null, the mesh has one UV per vertex, the
		/// texture is readable, and bilinear sampling does not throw.
		/// </summary>
		static bool TextureCanBeBaked(Texture2D _texture, Mesh origMesh)
		{
			bool canBeBaked = true;
			
			if(_texture == null)
			{
				canBeBaked = false;
			}
			
			if(canBeBaked)
			{
				if(origMesh.uv == null || origMesh.uv.Length != origMesh.vertexCount)
				{
					canBeBaked = false;	 
				}
			}
			
			if(canBeBaked && !IsTextureReadable(_texture))
			{
				canBeBaked = false;	 
			}
			
			if(canBeBaked)//current Unity 3.5.1f3 has issue with texture format DXT5nm, so this check is needed
			{
				try
				{
					_texture.GetPixelBilinear(0,0);
				}
				catch
				{
					canBeBaked = false;
				}	 
			}
			
			return canBeBaked;
		}

		/// <summary>
		/// Deletes each listed punctuation mark wherever it appears and keeps spaces, hyphens,
		/// underscores and parentheses, so "Rock.01/A" becomes "Rock01A".
		/// </summary>
		public static string CorrectName(string _str)
		{
			string[] bad = {"`","~", "!","@","#","$","%","^","&","*","=","+","[","{","]","}","\\","|",";",":","'","\"",",","<",".",">","/","?"};
			
			foreach(string s in bad)
			{
				_str = _str.Replace(s, string.Empty);
			}

			return _str;
		}
		
		/// <summary>
		/// Readability is probed by sampling one pixel, and any exception counts as unreadable,
		/// including one thrown for a null texture.
		/// </summary>
		public static bool IsTextureReadable(Texture2D _texture)
		{
			bool isReadable = true;
			
			try
			{
				_texture.GetPixelBilinear(0,0);
			}
			catch
			{
				isReadable = false;
			}

			return isReadable;
		}

		/// <summary>
		/// Only the positive X face is read as the probe.
		/// </summary>
		public static bool IsTextureReadable(Cubemap _cubemap)
		{
			bool isReadable = true;
			
			try
			{
				_cubemap.GetPixels(CubemapFace.PositiveX);
			}
			catch
			{
				isReadable = false;
			}
			
			return isReadable;
		}

		#endregion
	}
}
