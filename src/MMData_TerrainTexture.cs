/*
 * Holds serializable settings for a single texture slot: an enable flag, a sampling mode, an alpha
 * source, and mipmap and blur options, with no texture name or UV set. The parameterless
 * constructor and a null copy source both use Reset. The copy constructor clamps the bias, blur
 * amount and down sample to the ranges their Range attributes declare.
 */
using UnityEngine;
using System;

namespace VacuumShaders.MeshMaterializer
{
    [Serializable]
    public class MMData_TerrainTexture : MMData
    {
        public bool isEnabled;

        /// <summary>
        /// This enum has the same members as MMData_MeshTextureAndColor.SAMPLING_TYPE but is a
        /// separate type, so moving a value between the two needs a cast or mapping.
        /// </summary>
        public enum SAMPLING_TYPE
        {
            Smooth,
            FlatHard,
            FlatSmooth,
            FlatSmoother
        }
        public SAMPLING_TYPE samplingType;

        /// <summary>
        /// Only four alpha sources are offered here, against eleven in the mesh texture settings,
        /// because there is no second texture and no vertex color to draw on.
        /// </summary>
        public enum ALPHA
        {
            TextureAlpha,
            TextureAlphaInvert,
            One,
            Zero,
        }

        public ALPHA alpha;

        public bool useMipmap;
        [Range(0.0f, 1.0f)]
        public float mipmapBias;
        public bool useBlur;
        [Range(1, 64)]
        public int blurAmount;
        [Range(0, 5)]
        public int blurDownSample;

        public MMData_TerrainTexture()
        {
            Reset();
        }

        public MMData_TerrainTexture(MMData_TerrainTexture _right)
        {
            if (_right == null)
            {
                Reset();
                return;
            }

            isEnabled = _right.isEnabled;

            samplingType = _right.samplingType;

            alpha = _right.alpha;

            useMipmap = _right.useMipmap;
            // For example, a source bias of -0.2 becomes 0.0, a blur amount of 100 becomes 64 and
            // a down sample of -1 becomes 0.
            mipmapBias = Mathf.Clamp(_right.mipmapBias, 0.0f, 1.0f);
            useBlur = _right.useBlur;
            blurAmount = Mathf.Clamp(_right.blurAmount, 1, 64);
            blurDownSample = Mathf.Clamp(_right.blurDownSample, 0, 5);
        }

        public void Reset()
        {
            isEnabled = false;

            samplingType = SAMPLING_TYPE.Smooth;

            alpha = ALPHA.TextureAlpha;

            useMipmap = false;
            mipmapBias = 0.0f;
            useBlur = false;
            blurAmount = 1;
            blurDownSample = 0;
        }
    }
}
