/*
 * Holds serializable options for a color property name and two texture slots: an enable flag, a
 * sampling mode, per-slot UV set, mipmap and blur settings, a blend mode for the second slot and
 * an alpha source. The parameterless constructor and a null copy source both go through Reset for
 * defaults. The copy constructor clones another instance field by field, trims the three names and
 * clamps the numeric settings to the ranges the Range attributes declare.
 */
using UnityEngine;
using System;

namespace VacuumShaders.MeshMaterializer
{
    /// <summary>
    /// Serializable lets Unity store the public fields when an instance sits in a serialized
    /// object.
    /// </summary>
    [Serializable]
    public class MMData_MeshTextureAndColor : MMData
    {
        /// <summary>
        /// Unity serializes enum fields by their integer value, so inserting or reordering members
        /// in any of these enums changes the meaning of settings already saved.
        /// </summary>
        public enum SAMPLING_TYPE
        {
            Smooth,
            FlatHard,
            FlatSmooth,
            FlatSmoother
        }

        public enum UV_SET
        {
            UV0,
            UV1,
            UV2,
            UV3
        }

        public enum BLEND_TYPE
        {
            Add,
            Multiply,
            Decal,
            Detail,
            MainTextureAlpha,
            MainTextureAlphaInvert,
            SecondTextureAlpha,
            SecondTextureAlphaInvert,
            VertexColorAlpha,
            VertexColorAlphaInvert,
        }

        public enum ALPHA
        {
            MainTextureAlpha,
            MainTextureAlphaInvert,
            One, 
            Zero, 
            SeconTextureAlpha,
            SeconTextureAlphaInvert,
            BlendAdd,
            BlendMultiply,
            BlendDecal,
            VertexAlpha,
            VertexAlphaInvert
        }

        public bool isEnabled;
        public SAMPLING_TYPE samplingType;

        public bool includeVertexColor;

        public string colorName; 

        public string texture_1_Name; //Texture2D or RenderTexture
        public UV_SET texture_1_UVSet;
        public bool texture_1_useMipmap; 
        /// <summary>
        /// Range only limits editing in the Inspector; a value set from script is not clamped until
        /// it passes through the copy constructor.
        /// </summary>
        [Range(0.0f, 1.0f)]
        public float texture_1_mipmapBias;
        public bool texture_1_useBlur;
        [Range(1, 64)]
        public int texture_1_blurAmount;
        [Range(0, 5)]
        public int texture_1_blurDownSample;

        public string texture_2_Name; //Texture2D or RenderTexture
        public UV_SET texture_2_UVSet;
        public BLEND_TYPE texture_2_blendType;
        public bool texture_2_useMipmap;
        [Range(0.0f, 1.0f)]
        public float texture_2_mipmapBias;
        public bool texture_2_useBlur;
        [Range(1, 64)]
        public int texture_2_blurAmount;
        [Range(0, 5)]
        public int texture_2_blurDownSample;

        public ALPHA alpha;

        public MMData_MeshTextureAndColor()
        {
            Reset();
        }

        /// <summary>
        /// All fields are copied from _right, so later edits to either instance do not affect the
        /// other.
        /// </summary>
        public MMData_MeshTextureAndColor(MMData_MeshTextureAndColor _right)
        {
            // A null source yields the same defaults as the parameterless constructor instead of
            // throwing.
            if (_right == null)
            {
                Reset();
                return;
            }

            isEnabled = _right.isEnabled;

            includeVertexColor = _right.includeVertexColor;

            samplingType = _right.samplingType;

            // Names are stored trimmed, so " _Color " from the source becomes "_Color" here.
            colorName = _right.colorName.Trim();


            texture_1_Name = _right.texture_1_Name.Trim();
            texture_1_UVSet = _right.texture_1_UVSet;
            texture_1_useMipmap = _right.texture_1_useMipmap;
            // Clamping repeats the Range limits in code, for example a bias of 1.5 becomes 1.0, a
            // blur amount of 0 becomes 1 and a down sample of 7 becomes 5.
            texture_1_mipmapBias = Mathf.Clamp(_right.texture_1_mipmapBias, 0.0f, 1.0f);
            texture_1_useBlur = _right.texture_1_useBlur;
            texture_1_blurAmount = Mathf.Clamp(_right.texture_1_blurAmount, 1, 64);
            texture_1_blurDownSample = Mathf.Clamp(_right.texture_1_blurDownSample, 0, 5);


            texture_2_Name = _right.texture_2_Name.Trim();
            texture_2_UVSet = _right.texture_2_UVSet;
            texture_2_blendType = _right.texture_2_blendType;
            texture_2_useMipmap = _right.texture_2_useMipmap;
            texture_2_mipmapBias = Mathf.Clamp(_right.texture_2_mipmapBias, 0.0f, 1.0f);
            texture_2_useBlur = _right.texture_2_useBlur;
            texture_2_blurAmount = Mathf.Clamp(_right.texture_2_blurAmount, 1, 64);
            texture_2_blurDownSample = Mathf.Clamp(_right.texture_2_blurDownSample, 0, 5);

            alpha = _right.alpha;
        }

        /// <summary>
        /// Defaults leave the option disabled with empty names, so nothing refers to a property
        /// until names are filled in.
        /// </summary>
        public void Reset()
        {
            isEnabled = false;

            samplingType = SAMPLING_TYPE.Smooth;

            includeVertexColor = false;

            colorName = string.Empty;


            texture_1_Name = string.Empty;
            texture_1_UVSet = UV_SET.UV0;
            texture_1_useMipmap = false;
            texture_1_mipmapBias = 0.0f;
            texture_1_useBlur = false;
            // Blur amount starts at 1, the lowest value its range allows.
            texture_1_blurAmount = 1;
            texture_1_blurDownSample = 0;


            texture_2_Name = string.Empty;
            texture_2_UVSet = UV_SET.UV0;
            // The second slot defaults to Multiply rather than the first enum member, Add.
            texture_2_blendType = BLEND_TYPE.Multiply;
            texture_2_useMipmap = false;
            texture_2_mipmapBias = 0.0f;
            texture_2_useBlur = false;
            texture_2_blurAmount = 1;
            texture_2_blurDownSample = 0;

            alpha = ALPHA.MainTextureAlpha;
        }
    }
}
