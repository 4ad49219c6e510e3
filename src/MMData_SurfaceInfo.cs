/*
 * Holds serializable surface options: a two-value surface type, a sub-material flag and a default
 * color. Reset gives Original, true and white, and the copy constructor copies the three fields as
 * they are or resets on a null source.
 */
using System;
using UnityEngine;

namespace VacuumShaders.MeshMaterializer
{
    [Serializable]
    public class MMData_SurfaceInfo : MMData
    {
        public enum SURFACE_TYPE
        {
            Original,
            Flat,
        }

        /// <summary>
        /// MMData_TerrainToMesh.GetVertexCountPerChunk branches on this value: Original counts
        /// shared grid vertices, and any other value counts six per grid quad.
        /// </summary>
        public SURFACE_TYPE surfaceType;

        public bool forceOneSubMaterial;
        public Color defaultColor;

        public MMData_SurfaceInfo()
        {
            Reset();
        }

        public MMData_SurfaceInfo(MMData_SurfaceInfo _right)
        {
            if (_right == null)
            {
                Reset();
                return;
            }

            surfaceType = _right.surfaceType;
            forceOneSubMaterial = _right.forceOneSubMaterial;
            defaultColor = _right.defaultColor;
        }

        public void Reset()
        {
            surfaceType = SURFACE_TYPE.Original;

            forceOneSubMaterial = true;
            defaultColor = Color.white;
        }
    }
}
