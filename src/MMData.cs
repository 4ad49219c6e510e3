/*
 * Four serializable option sets share the empty MMData base, and each follows one pattern. The
 * parameterless constructor calls Reset for defaults. The copy constructor falls back to Reset on
 * a null source and otherwise copies field by field, clamping numeric fields into their allowed
 * ranges. The nested enums supply the choices that each set's mode fields can take.
 */
using UnityEngine;

namespace VacuumShaders.MeshMaterializer
{
	/// <summary>
	/// Empty base, so that the option sets can be held or passed as one type.
	/// </summary>
	public abstract class MMData
	{
	}

    #region MeshDisplace
    /// <summary>
    /// Serializable lets Unity store these fields inline inside the component that holds the
    /// object.
    /// </summary>
    [System.Serializable]
    public class MMData_MeshDisplace : MMData
    {
		public bool isEnabled;
		public string textureName;
		public UV_SET uvSet;
		public READ_FROM readFrom;
		public float strength;
		public float power;
		public bool useMipmap;
		/// <summary>
		/// Range only bounds the Inspector slider; values that arrive any other way are clamped by
		/// the copy constructor instead.
		/// </summary>
		[Range(0f, 1f)]
		public float mipmapBias;
		public bool useBlur;
		[Range(1, 64)]
		public int blurAmount;
		[Range(0, 5)]
		public int blurDownSample;
		public SAVE_TYPE saveType;
		public SAVE_CHANNEL saveChannel;
		public bool recalculateNormals;
		public bool recalculateTangents;

        public MMData_MeshDisplace()
        {
            Reset();
        }

        /// <summary>
        /// A null source gives defaults. Otherwise textureName is trimmed of surrounding
        /// whitespace, and mipmapBias, blurAmount and blurDownSample are clamped to the bounds of
        /// their Range attributes, e.g. blurAmount 0 becomes 1 and 100 becomes 64.
        /// </summary>
        public MMData_MeshDisplace(MMData_MeshDisplace _right)
        {
            
            if (_right == null)
            {
                Reset();
                return;
            }

			isEnabled = _right.isEnabled;
			textureName = _right.textureName.Trim();
			uvSet = _right.uvSet;
			readFrom = _right.readFrom;
			strength = _right.strength;
			power = _right.power;

			useMipmap = _right.useMipmap;
			mipmapBias = Mathf.Clamp(_right.mipmapBias, 0f, 1f);

			useBlur = _right.useBlur;
			blurAmount = Mathf.Clamp(_right.blurAmount, 1, 64);
			blurDownSample = Mathf.Clamp(_right.blurDownSample, 0, 5);

			saveType = _right.saveType;
			saveChannel = _right.saveChannel;

			recalculateNormals = _right.recalculateNormals;
			recalculateTangents = _right.recalculateTangents;
        }

		/// <summary>
		/// Shared with the parameterless constructor, so a new instance and a reset one are
		/// identical; normals and tangents are flagged for recalculation by default.
		/// </summary>
		public void Reset()
		{
			isEnabled = false;
			textureName = string.Empty;
			uvSet = UV_SET.UV0;
			readFrom = READ_FROM.A;
			strength = 1f;
			power = 1f;

			useMipmap = false;
			mipmapBias = 0;

			useBlur = false;
			blurAmount = 1;
			blurDownSample = 0;

			saveType = SAVE_TYPE.DisplaceVertex;
			
			saveChannel = SAVE_CHANNEL.RGB;

			recalculateNormals = true;
			recalculateTangents = true;
		}
		
		/// <summary>
		/// Selects one of four UV channels, UV0 to UV3.
		/// </summary>
		public enum UV_SET
        {
            UV0,
            UV1,
            UV2,
            UV3
        }

        public enum READ_FROM
        {
            R,
            G,
            B,
            A,
            Grayscale
        }

		public enum SAVE_TYPE
		{
			DisplaceVertex,
			SaveToColor,
			DisplaceVertexAndSaveToColor
		}

		public enum SAVE_CHANNEL
		{
			RGB,
			Alpha
		}
    }
    #endregion

    #region Indirect Lighting
	[System.Serializable]
    public class MMData_IndirectLighting : MMData
    {
		public bool isEnabled;
		public SAMPLING_TYPE samplingType;
		public SOLVER solver;
		public Color skyColor;
		public Cubemap cubeMap;
		public float intensity;
		public float contrast;
		public bool useMipMps;
		[Range(0f, 1f)]
		public float mipmapBias;
		[Range(-1f, 1f)]
		public float lightStrength;

        public MMData_IndirectLighting()
        {
            Reset();
        }

        /// <summary>
        /// A null source gives defaults; lightStrength is clamped to its Range of -1 to 1, while
        /// intensity and contrast are copied unchecked.
        /// </summary>
        public MMData_IndirectLighting(MMData_IndirectLighting _right)
        {
            if (_right == null)
            {
                Reset();
                return;
            }

			isEnabled = _right.isEnabled;
			samplingType = _right.samplingType;
			solver = _right.solver;
			skyColor = _right.skyColor;
			// The copy shares the same Cubemap reference rather than duplicating the texture.
			cubeMap = _right.cubeMap;
			intensity = _right.intensity;
			contrast = _right.contrast;

			useMipMps = _right.useMipMps;
			mipmapBias = Mathf.Clamp(_right.mipmapBias, 0f, 10f);
			lightStrength = Mathf.Clamp(_right.lightStrength, -1f, 1f);
        }

		public void Reset()
		{
			isEnabled = false;
			samplingType = SAMPLING_TYPE.Smooth;
			solver = SOLVER.SolidColor;
			skyColor = Color.white;
			cubeMap = null;
			intensity = 1f;
			contrast = 1f;
			useMipMps = false;
			mipmapBias = 0f;
			lightStrength = 0f;
		}

		public enum SAMPLING_TYPE
        {
            Smooth,
            Flat
        }

        public enum SOLVER
        {
            SolidColor,
            CubeMap,
            SceneSkybox
        }
    }
    #endregion

    #region Lightmap
    [System.Serializable]
    public class MMData_Lightmap : MMData
    {
		public bool isEnabled;
		public SAMPLING_TYPE samplingType;
		public SAVE_CHANNEL saveChannel;
		public float gamma;
		public float lightmapHDR;
		[Range(0f, 1f)]
		public float intensity;
		public bool grayscale;
		public bool useMipmap;
		[Range(0f, 1f)]
		public float mipmapBias;
		public bool useBlur;
		[Range(1, 64)]
		public int blurAmount;
		[Range(0, 5)]
		public int blurDownSample;
		public bool readLightmapUsingUV1;

        public MMData_Lightmap()
        {
            Reset();
        }

        /// <summary>
        /// A null source gives defaults. Intensity and mipmapBias are clamped to 0–1 and the blur
        /// settings to 1–64 and 0–5, while gamma and lightmapHDR are copied as they are, including
        /// zero or negative values.
        /// </summary>
        public MMData_Lightmap(MMData_Lightmap _right)
        {
            if (_right == null)
            {
                Reset();
                return;
            }

			isEnabled = _right.isEnabled;
			samplingType = _right.samplingType;
			saveChannel = _right.saveChannel;

			gamma = _right.gamma;
			lightmapHDR = _right.lightmapHDR;
			intensity = Mathf.Clamp(_right.intensity, 0f, 1f);
			grayscale = _right.grayscale;

			useMipmap = _right.useMipmap;
			mipmapBias = Mathf.Clamp(_right.mipmapBias, 0f, 1f);

			useBlur = _right.useBlur;
			blurAmount = Mathf.Clamp(_right.blurAmount, 1, 64);
			blurDownSample = Mathf.Clamp(_right.blurDownSample, 0, 5);

			readLightmapUsingUV1 = _right.readLightmapUsingUV1;
        }

		/// <summary>
		/// Unlike the other sets, the defaults turn readLightmapUsingUV1 on; lightmapHDR starts at
		/// 5 and gamma at 1.
		/// </summary>
		public void Reset()
		{
			isEnabled = false;
			samplingType = SAMPLING_TYPE.Smooth;
			saveChannel = SAVE_CHANNEL.RGB;

			gamma = 1f;
			lightmapHDR = 5f;
			intensity = 1f;
			grayscale = false;

			useMipmap = false;
			mipmapBias = 0f;

			useBlur = false;
			blurAmount = 1;
			blurDownSample = 0;

			readLightmapUsingUV1 = true;
		}

		public enum SAMPLING_TYPE
        {
            Smooth, FlatHard, FlatSmooth, FlatSmoother
        }

		
		public enum SAVE_CHANNEL
		{
			RGB,
			Alpha
		}
    }
    #endregion

    #region Ambient Occlusion
    [System.Serializable]
    public class MMData_AmbientOcclusion : MMData
    {
		public bool isEnabled;
		public SAMPLING_TYPE samplingType;
		public SAVE_CHANNEL saveChannel;
		public SOLVER solver;
		public int rayCount;
		public float range;
		public bool useSmooth;
		public float smoothRadius;
		public float occlusionDistance;
		public LayerMask layerMask;
		public Color shadowColor;
		public bool useDirtTexture;
		public Texture2D dirtTexture;
		public float dirtTextureUVScale;
		public bool dirtTextureMaskWithAlpha;
		public float intensity;
		[Range(1f, 10f)]
		public float power;
		public bool useBlur;
		[Range(1, 64)]
		public int blurAmount;
		[Range(0, 5)]
		public int blurDownSample;
		public bool exportResults;

        public MMData_AmbientOcclusion()
        {
            Reset();
        }

        /// <summary>
        /// A null source gives defaults. Otherwise rayCount is raised to at least 1, range to at
        /// least GetMinRange(), and smoothRadius and intensity to at least 0, while power is
        /// clamped to 1–10. For example, rayCount 0 becomes 1, range 0 becomes 0.0001 and power 12
        /// becomes 10. Other fields, including occlusionDistance and the dirt texture reference,
        /// are copied unchanged.
        /// </summary>
        public MMData_AmbientOcclusion(MMData_AmbientOcclusion _right)
        {
            if (_right == null)
            {
                Reset();
                return;
            }

			isEnabled = _right.isEnabled;
			samplingType = _right.samplingType;

			saveChannel = _right.saveChannel;

			solver = _right.solver;
			rayCount = _right.rayCount;

			if(rayCount < 1) rayCount = 1;

			range = _right.range;
			if(range < MMData_AmbientOcclusion.GetMinRange()) range = MMData_AmbientOcclusion.GetMinRange();

			useSmooth = _right.useSmooth;
			smoothRadius = _right.smoothRadius;

			if(smoothRadius < 0) smoothRadius = 0;

			occlusionDistance = _right.occlusionDistance;
			layerMask = _right.layerMask;
			shadowColor = _right.shadowColor;

			useDirtTexture = _right.useDirtTexture;
			dirtTexture = _right.dirtTexture;
			dirtTextureUVScale = _right.dirtTextureUVScale;
			dirtTextureMaskWithAlpha = _right.dirtTextureMaskWithAlpha;

			intensity = _right.intensity;
			if(intensity < 0) intensity = 0;

			power = Mathf.Clamp(_right.power, 1, 10);
			
			useBlur = _right.useBlur;
			blurAmount = Mathf.Clamp(_right.blurAmount, 1, 64);
			blurDownSample = Mathf.Clamp(_right.blurDownSample, 0, 5);

			exportResults = _right.exportResults;
        }

		public void Reset()
		{
			isEnabled = false;
			samplingType = SAMPLING_TYPE.Smooth;

			saveChannel = SAVE_CHANNEL.RGB;

			solver = SOLVER.Raycast;
			rayCount = 64;
			range = 1f;

			useSmooth = false;
			smoothRadius = 0f;
			
			occlusionDistance = 10f;
			// -1 has every bit set, so the mask includes all layers.
			layerMask = -1;
			shadowColor = Color.black;

			useDirtTexture = false;
			dirtTexture = null;
			dirtTextureUVScale = 1f;
			dirtTextureMaskWithAlpha = false;

			intensity = 1;
			power = 1;

			useBlur = false;
			blurAmount = 1;
			blurDownSample = 0;

			exportResults = false;
		}

		public enum SAMPLING_TYPE
		{
			Smooth, Flat
		}

		public enum SAVE_CHANNEL
		{
			RGB,
			Alpha
		}

		public enum SOLVER
		{
			Raycast, OcclusionRender
		}

		/// <summary>
		/// Smallest accepted range; the copy constructor lifts zero, negative or smaller values to
		/// it, so range is never zero after a copy.
		/// </summary>
		public static float GetMinRange()
		{
			return 0.0001f;
		}
    }
    #endregion


}
