/*
 * Holds serializable grid settings: an enable flag, a chunk count along each axis and a vertex
 * count per chunk along each axis. The copy constructor floors the counts, and GetChunkCount also
 * floors the chunk counts itself. The two per-chunk methods derive vertex and triangle totals from
 * the stored counts, and the vertex total depends on the surface type from MMData_SurfaceInfo.
 */
using UnityEngine;
using System;

namespace VacuumShaders.MeshMaterializer
{
    [Serializable]
    public class MMData_TerrainToMesh : MMData
    {
        public bool isEnabled;
        public int chunkCountHorizontal;
        public int chunkCountVertical;
        public int vertexCountHorizontal;
        public int vertexCountVertical;

        public MMData_TerrainToMesh()
        {
            Reset();
        }

        public MMData_TerrainToMesh(MMData_TerrainToMesh _right)
        {
            if (_right == null)
            {
                Reset();
                return;
            }

            isEnabled = _right.isEnabled;
            chunkCountHorizontal = _right.chunkCountHorizontal;
            // Counts are floored rather than clamped: at least one chunk per axis, and at least
            // two vertices per axis so each chunk spans one quad.
            if (chunkCountHorizontal < 1) chunkCountHorizontal = 1;

            chunkCountVertical = _right.chunkCountVertical;
            if (chunkCountVertical < 1) chunkCountVertical = 1;

            vertexCountHorizontal = _right.vertexCountHorizontal;
            if (vertexCountHorizontal < 2) vertexCountHorizontal = 2;

            vertexCountVertical = _right.vertexCountVertical;
            if (vertexCountVertical < 2) vertexCountVertical = 2;
        }

        public void Reset()
        {
            isEnabled = false;
            chunkCountHorizontal = 1;
            chunkCountVertical = 1;
            // A 25 by 25 grid gives 24 by 24 quads per chunk.
            vertexCountHorizontal = 25;
            vertexCountVertical = 25;
        }

        /// <summary>
        /// This method writes the floored chunk counts back into the fields before multiplying, so
        /// calling it changes the stored values; for example, 0 by 3 becomes 1 by 3 and returns 3.
        /// </summary>
        public int GetChunkCount()
        {
            if (chunkCountHorizontal < 1) chunkCountHorizontal = 1;
            if (chunkCountVertical < 1) chunkCountVertical = 1;

            return chunkCountHorizontal * chunkCountVertical;
        }

        /// <summary>
        /// With the 25 by 25 default and one chunk, Original gives 625 shared vertices and Flat
        /// gives 24 × 24 × 6 = 3456 unshared ones.
        /// </summary>
        public int GetVertexCountPerChunk(MMData_SurfaceInfo.SURFACE_TYPE _surfaceType)
        {
            int vertexCount = 0;

            if (_surfaceType == MMData_SurfaceInfo.SURFACE_TYPE.Original)
            {
                vertexCount = vertexCountHorizontal * vertexCountVertical;
            }
            else
            {
                vertexCount = (vertexCountHorizontal - 1) * (vertexCountVertical - 1) * 6;
            }

            // The border term is added only when there is more than one chunk, and this check
            // reads the fields directly rather than calling GetChunkCount.
            if (chunkCountHorizontal * chunkCountVertical > 1)
            {
                if (_surfaceType == MMData_SurfaceInfo.SURFACE_TYPE.Original)
                {
                    // For 25 by 25 this adds 50 + 50 + 4 = 104, giving 729 in total.
                    vertexCount += 2 * vertexCountHorizontal + 2 * vertexCountVertical + 4; 
                }
                else
                {
                    // For 25 by 25 this adds 288 + 288 + 24 = 600, giving 4056 in total.
                    vertexCount += 12 * (vertexCountHorizontal - 1) + 12 * (vertexCountVertical - 1) + 24; //24 for cage
                }
            }

            return vertexCount;
        }

        /// <summary>
        /// There are two triangles per grid quad, so 25 by 25 gives 24 × 24 × 2 = 1152, whatever
        /// the surface type and without the extra vertices added for multiple chunks.
        /// </summary>
        public int GetTriangleCountPerChunk()
        {
            return (vertexCountHorizontal - 1) * (vertexCountVertical - 1) * 2;
        }
    }
}
