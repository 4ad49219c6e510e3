/*
 * Stitches the seams between chunk meshes under this object when it starts, so that neighbouring
 * chunks end up with identical edge vertices. Start checks the child MeshFilters against the
 * serialized grid sizes. It then copies each chunk's top edge onto the bottom of the chunk above,
 * and each right edge onto the left of the chunk beside it. A grid of shared vertices and a flat
 * layout with six vertices per cell use parallel sets of methods. Edits go into the shared Mesh
 * objects, and a failed check logs an error and disables the component.
 */
using UnityEngine;

namespace VacuumShaders.MeshMaterializer
{
	public class CompressedMeshLoader : MonoBehaviour 
	{
		/// <summary>
		/// Edge of a chunk; GetIndexies and GetIndexies_Flat turn each value into an ordered list
		/// of vertex indices along that edge.
		/// </summary>
		private enum SIDE 
		{
			Left, Right, Top, Bottom
		}

		/// <summary>
		/// Grid sizes of the chunk layout. The compatibility checks raise chunk counts below 1 to 1
		/// and vertex counts below 2 to 2 in place, so every later method works with the raised
		/// values.
		/// </summary>
		[HideInInspector]
		public int chunkCountHorizontal, chunkCountVertical, 
		vertexCountHorizontal, vertexCountVertical;
		/// <summary>
		/// Chooses the six-vertices-per-cell checks and stitching (the _Flat methods) over the
		/// shared-vertex grid ones.
		/// </summary>
		[HideInInspector]
		public bool meshIsFlat;

		/// <summary>
		/// The check must come first: the stitching methods index the filter array and the vertex
		/// arrays purely from the grid sizes, and the check is what ties those sizes to the actual
		/// meshes.
		/// </summary>
		private void Start() 
		{
			// GetComponentsInChildren also includes a MeshFilter on this object itself, and the
			// array order decides which chunk each slot stands for in Fix.
			MeshFilter[] childMeshFilter = transform.GetComponentsInChildren<MeshFilter>();

			if(meshIsFlat == true)
			{
				if(Checkcompatibility_Flat(childMeshFilter) == true) Fix_Flat(childMeshFilter);
			}
			else
			{
				if(Checkcompatibility(childMeshFilter) == true) Fix(childMeshFilter);
			}
		}

		/// <summary>
		/// Passes only when there is at least one filter, every filter has a mesh, and all meshes
		/// share the first one's vertex count of at least 4. The direct child count must also equal
		/// chunkCountHorizontal × chunkCountVertical, and that vertex count must equal
		/// vertexCountHorizontal × vertexCountVertical, e.g. 25 vertices for a 5 × 5 grid.
		/// </summary>
		private bool Checkcompatibility(MeshFilter[] childMeshFilter)
		{
			int totalVertexCount = 0;
			if(childMeshFilter == null || childMeshFilter.Length < 1)
			{
				Debug.LogError("CompressedMeshLoader: '" + transform.name + "' has no compressed mesh data to load\n", this);
				enabled = false;
				return false;
			}
			else if(childMeshFilter[0] == null || childMeshFilter[0].sharedMesh == null || childMeshFilter[0].sharedMesh.vertexCount < 4)
			{
				Debug.LogError("CompressedMeshLoader: '" + transform.name + "' failed to load some of compressed meshes\n", this);
				enabled = false;
				return false;
			}
			
			totalVertexCount = childMeshFilter[0].sharedMesh.vertexCount;
			for(int i = 1; i < childMeshFilter.Length; i++)
			{
				if(childMeshFilter[i] == null || childMeshFilter[i].sharedMesh == null || childMeshFilter[i].sharedMesh.vertexCount != totalVertexCount) 
				{
					Debug.LogError("CompressedMeshLoader: '" + transform.name + "' failed to load some of compressed meshes\n", this);
					enabled = false;
					return false;
				}
			}
			
			if(chunkCountHorizontal < 1) chunkCountHorizontal = 1;
			if(chunkCountVertical < 1) chunkCountVertical = 1;
			int totalChunkCount = chunkCountHorizontal * chunkCountVertical;
			
			if(transform.childCount != totalChunkCount)
			{
				Debug.LogError("CompressedMeshLoader: Total chunk count is not correct.\n", this);
				enabled = false;
				return false;
			}
			
			if(vertexCountHorizontal < 2) vertexCountHorizontal = 2;
			if(vertexCountVertical < 2) vertexCountVertical = 2;
			
			int totalVCount = vertexCountHorizontal * vertexCountVertical;
			if(totalVertexCount != totalVCount)
			{
				Debug.LogError("CompressedMeshLoader: Total vertex count is not correct.\n", this);
				enabled = false;
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// The array is read column-major, with chunk (sx, sy) at sx * chunkCountVertical + sy;
		/// with 2 × 3 chunks the first pass stitches 0→1, 1→2, 3→4, 4→5 and the second 0→3, 1→4,
		/// 2→5. The vertical pass must run first, because the corner it copies up is then carried
		/// sideways. That way the top-left of chunk (sx+1, sy) and the bottom-left of (sx+1, sy+1)
		/// both end up with the top-right of (sx, sy).
		/// </summary>
		private void Fix(MeshFilter[] _childMeshFilter)
		{
			int index = 0;
			for(int sx = 0; sx < chunkCountHorizontal; sx++)
			{
				for(int sy = 0; sy < chunkCountVertical - 1; sy++)
				{
					Combine(_childMeshFilter[index + sy].sharedMesh, _childMeshFilter[index + sy + 1].sharedMesh, true);
				}
				
				index += chunkCountVertical;
			}
			
			index = 0;
			for(int sx = 0; sx < chunkCountHorizontal - 1; sx++)
			{
				for(int sy = 0; sy < chunkCountVertical; sy++)
				{
					Combine(_childMeshFilter[index + sy].sharedMesh, _childMeshFilter[index + sy + chunkCountVertical].sharedMesh, false);
				}

				index += chunkCountVertical;
			}
		}
		
		/// <summary>
		/// Copies one edge of a mesh, attribute by attribute, in the order GetIndexies lists it. An
		/// attribute counts as present only when its array length matches the vertex count. A mesh
		/// without tangents, for which Unity returns an empty array, therefore yields a null
		/// output, and Combine leaves that attribute untouched.
		/// </summary>
		private void GetMeshData(Mesh _mesh, SIDE _side, out Vector3[] vertices, out Vector2[] uv, out Vector2[] uv2, out Vector3[] normal, out Vector4[] tangent)
		{
            int[] indexies = GetIndexies(_side);
            // Each Mesh property getter returns a new copy, so the arrays are fetched once here
            // instead of per element.
            Vector3[] vertSrc = _mesh.vertices;
            Vector2[] uvSrc = _mesh.uv;
            Vector2[] uv2Src = _mesh.uv2;
            Vector3[] normalSrc = _mesh.normals;
            Vector4[] tangentSrc = _mesh.tangents;

            bool isUV = (_mesh.uv != null && _mesh.uv.Length == _mesh.vertices.Length);
            bool isUV2 = (_mesh.uv2 != null && _mesh.uv2.Length == _mesh.vertices.Length);
            bool isNormal = (_mesh.normals != null && _mesh.normals.Length == _mesh.vertices.Length);
            bool isTangent = (_mesh.tangents != null && _mesh.tangents.Length == _mesh.vertices.Length);
            
            vertices = new Vector3[indexies.Length];
            uv = isUV ? new Vector2[indexies.Length] : null;
            uv2 = isUV2 ? new Vector2[indexies.Length] : null;
            normal = isNormal ? new Vector3[indexies.Length] : null;
            tangent = isTangent ? new Vector4[indexies.Length] : null;

            for (int i = 0; i < indexies.Length; i++)
            {
                 int index = indexies[i];
                 vertices[i] = vertSrc[index];
                 if (isUV) uv[i] = uvSrc[index];
                 if (isUV2) uv2[i] = uv2Src[index];
                 if (isNormal) normal[i] = normalSrc[index];
                 if (isTangent) tangent[i] = tangentSrc[index];

            }
		}

        /// <summary>
        /// Assumes vertices are stored row by row from the bottom, index = row *
        /// vertexCountHorizontal + column. For a 3 × 4 grid, Bottom gives 0,1,2, Top 9,10,11, Left
        /// 0,3,6,9 and Right 2,5,8,11. Opposite sides list their vertices in the same direction,
        /// which is what lets Combine pair them by position.
        /// </summary>
        private int[] GetIndexies(SIDE _side)
        {
            int[] indexies = new int[_side == SIDE.Left || _side == SIDE.Right ? vertexCountVertical : vertexCountHorizontal];

            switch (_side)
            {
                case SIDE.Bottom:
                    {
                        for (int i = 0; i < vertexCountHorizontal; i++)
                        {
                            indexies[i] = i;
                        }

                        break;
                    }

                case SIDE.Top:
                    {
                        int index = vertexCountHorizontal * (vertexCountVertical - 1);
                        for (int i = 0; i < vertexCountHorizontal; i++)
                        {
                            indexies[i] = index + i;
                        }

                        break;
                    }

                case SIDE.Left:
                    {
                        int index = 0;
                        for (int i = 0; i < vertexCountVertical; i++)
                        {
                            indexies[i] = index;
                            index += vertexCountHorizontal;
                        }

                        break;
                    }

                case SIDE.Right:
                    {
                        int index = vertexCountHorizontal - 1;
                        for (int i = 0; i < vertexCountVertical; i++)
                        {
                            indexies[i] = index;
                            index += vertexCountHorizontal;
                        }

                        break;
                    }

                default:
                    {
                        for (int i = 0; i < vertexCountHorizontal; i++)
                        {
                            indexies[i] = 0;
                        }

                        break;
                    }
            }

            return indexies;
        }
		
		/// <summary>
		/// Overwrites the Bottom edge (bottomTop true) or the Left edge of _meshTop with the Top or
		/// Right edge of _meshBottom; in the horizontal pass _meshBottom is the left chunk and
		/// _meshTop the right one.
		/// </summary>
		private void Combine(Mesh _meshBottom, Mesh _meshTop, bool bottomTop)
		{
			Vector3[] combine_vertex;
			Vector2[] combine_uv, combine_uv2;
			Vector3[] combine_normal;
			Vector4[] combine_tangent;
			GetMeshData(_meshBottom, bottomTop ? SIDE.Top : SIDE.Right, out combine_vertex, out combine_uv, out combine_uv2, out combine_normal, out combine_tangent);

			int[] indexies = GetIndexies(bottomTop ? SIDE.Bottom : SIDE.Left);

            Vector3[] vertices = _meshTop.vertices;
            Vector2[] uv = _meshTop.uv;
            Vector2[] uv2 = _meshTop.uv2;
            Vector3[] normal = _meshTop.normals;
            Vector4[] tangent = _meshTop.tangents;

            for (int i = 0; i < combine_vertex.Length; i++)
            {
                vertices[indexies[i]] = combine_vertex[i];
                if (combine_uv != null) uv[indexies[i]] = combine_uv[i];
                if (combine_uv2 != null) uv2[indexies[i]] = combine_uv2[i];
                if (combine_normal != null) normal[indexies[i]] = combine_normal[i];
                if (combine_tangent != null) tangent[indexies[i]] = combine_tangent[i];
            }

            // The getters handed out copies, so only these assignments apply the edits, and they
            // change the shared mesh that every user of it sees.
            _meshTop.vertices = vertices;
            if (combine_uv != null) _meshTop.uv = uv;
            if (combine_uv2 != null) _meshTop.uv2 = uv2;
            if (combine_normal != null) _meshTop.normals = normal;
            if (combine_tangent != null) _meshTop.tangents = tangent;
		}

		/// <summary>
		/// Same checks as Checkcompatibility except for the vertex count. Each grid cell owns two
		/// triangles with unshared vertices, so 3 × 3 grid points (2 × 2 cells) need 2 × 2 × 6 = 24
		/// vertices.
		/// </summary>
		private bool Checkcompatibility_Flat(MeshFilter[] childMeshFilter)
		{
			int totalVertexCount = 0;
			if(childMeshFilter == null || childMeshFilter.Length < 1)
			{
				Debug.LogError("CompressedMeshLoader: '" + transform.name + "' has no compressed mesh data to load\n", this);
				enabled = false;
				return false;
			}
			else if(childMeshFilter[0] == null || childMeshFilter[0].sharedMesh == null || childMeshFilter[0].sharedMesh.vertexCount < 4)
			{
				Debug.LogError("CompressedMeshLoader: '" + transform.name + "' failed to load some of compressed meshes\n", this);
				enabled = false;
				return false;
			}
			
			totalVertexCount = childMeshFilter[0].sharedMesh.vertexCount;
			for(int i = 1; i < childMeshFilter.Length; i++)
			{
				if(childMeshFilter[i] == null || childMeshFilter[i].sharedMesh == null || childMeshFilter[i].sharedMesh.vertexCount != totalVertexCount) 
				{
					Debug.LogError("CompressedMeshLoader: '" + transform.name + "' failed to load some of compressed meshes\n", this);
					enabled = false;
					return false;
				}
			}
			
			if(chunkCountHorizontal < 1) chunkCountHorizontal = 1;
			if(chunkCountVertical < 1) chunkCountVertical = 1;
			int totalChunkCount = chunkCountHorizontal * chunkCountVertical;
			
			if(transform.childCount != totalChunkCount)
			{
				Debug.LogError("CompressedMeshLoader: Total chunk count is not correct.\n", this);
				enabled = false;
				return false;
			}
			
			if(vertexCountHorizontal < 2) vertexCountHorizontal = 2;
			if(vertexCountVertical < 2) vertexCountVertical = 2;
			
			int totalVCount = (vertexCountHorizontal - 1) * (vertexCountVertical - 1) * 6;
			if(totalVertexCount != totalVCount)
			{
				Debug.LogError("CompressedMeshLoader: Total vertex count is not correct.\n", this);
				enabled = false;
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Uses the same chunk order and pass order as Fix, so corners agree for the same reason,
		/// but routes each pair to Combine_Flat.
		/// </summary>
		private void Fix_Flat(MeshFilter[] _childMeshFilter)
		{
			int index = 0;
			for(int sx = 0; sx < chunkCountHorizontal; sx++)
			{
				for(int sy = 0; sy < chunkCountVertical - 1; sy++)
				{
					Combine_Flat(_childMeshFilter[index + sy].sharedMesh, _childMeshFilter[index + sy + 1].sharedMesh, true);
				}
				
				index += chunkCountVertical;
			}
			
			index = 0;
			for(int sx = 0; sx < chunkCountHorizontal - 1; sx++)
			{
				for(int sy = 0; sy < chunkCountVertical; sy++)
				{
					Combine_Flat(_childMeshFilter[index + sy].sharedMesh, _childMeshFilter[index + sy + chunkCountVertical].sharedMesh, false);
				}
				
				index += chunkCountVertical;
			}
		}

		/// <summary>
		/// Only positions and UVs are returned, so only those are stitched.
		/// </summary>
		private void GetMeshData_Flat(Mesh _mesh, SIDE _side, out Vector3[] vertices, out Vector2[] uv, out Vector2[] uv2)
		{
            // Indices come in triples, one triple per cell along the edge, so a grid point held by
            // two vertices of a cell is read once for each of them.
            int[] indexies = GetIndexies_Flat(_side);
            Vector3[] vertSrc = _mesh.vertices;
            Vector2[] uvSrc = _mesh.uv;
            Vector2[] uv2Src = _mesh.uv2;

            bool isUV = (_mesh.uv != null && _mesh.uv.Length == _mesh.vertices.Length);
            bool isUV2 = (_mesh.uv2 != null && _mesh.uv2.Length == _mesh.vertices.Length);
            
            vertices = new Vector3[indexies.Length];
            uv = isUV ? new Vector2[indexies.Length] : null;
            uv2 = isUV2 ? new Vector2[indexies.Length] : null;

            for (int i = 0; i < indexies.Length; i++)
            {
                 int index = indexies[i];
                 vertices[i] = vertSrc[index];
                 if (isUV) uv[i] = uvSrc[index];
                 if (isUV2) uv2[i] = uv2Src[index];
            }
		}
		
		/// <summary>
		/// Cells are stored row by row from the bottom, six vertices each, with cell (row, column)
		/// starting at 6 * (row * (vertexCountHorizontal - 1) + column). Each side yields three
		/// indices per edge cell, (n - 1) * 3 in all. For a 3 × 3 grid: Bottom 0,4,3,6,10,9; Top
		/// 13,14,17,19,20,23; Left 0,1,4,12,13,16; Right 8,11,9,20,23,21.
		/// </summary>
		private int[] GetIndexies_Flat(SIDE _side)
		{
			int vertexCount = (_side == SIDE.Left || _side == SIDE.Right ? vertexCountVertical : vertexCountHorizontal);
			vertexCount = (vertexCount - 1) * 3;
			int[] indexies = new int[vertexCount];
			
			switch(_side)
			{
			case SIDE.Bottom:
			{
				int index = 0;
				for(int i = 0; i < vertexCount; i += 3)
				{
					indexies[i + 0] = index;
					indexies[i + 1] = index + 4;
					indexies[i + 2] = index + 3;
					index += 6;
				}
				
				break;
			}
			case SIDE.Top:
			{
				int index = 1 + 6 * (vertexCountHorizontal - 1) * (vertexCountVertical - 2);
				for(int i = 0; i < vertexCount; i += 3)
				{
					indexies[i + 0] = index;
					indexies[i + 1] = index + 1;
					indexies[i + 2] = index + 4;
					index += 6;
				}
				
				break;
			}
			case SIDE.Left:
			{
				int index = 0;
				for(int i = 0; i < vertexCount; i += 3)
				{
					indexies[i + 0] = index;
					indexies[i + 1] = index + 1;
					indexies[i + 2] = index + 4;
					// Left and Right step up one row of cells, 6 * (vertexCountHorizontal - 1)
					// vertices, per triple, while Bottom and Top step one cell of 6 vertices.
					index += 6 * (vertexCountHorizontal - 1);
				}
				
				break;
			}
			case SIDE.Right:
			{
				int index = 2 + (vertexCountHorizontal - 2) * 6;
				for(int i = 0; i < vertexCount; i += 3)
				{
					indexies[i + 0] = index;
					indexies[i + 1] = index + 3;
					indexies[i + 2] = index + 1;
					index += 6 * (vertexCountHorizontal - 1);
				}
				
				break;
			}
			default:
			{
				for(int i = 0; i < vertexCountHorizontal; i++) indexies[i] = 0;
				break;
			}
			}
			
			return indexies;
		}
		
		/// <summary>
		/// Each triple names slots of one cell, and two target slots at the same grid point receive
		/// the same source value. In the 3 × 3 layout, the vertical seam sends source 13 to target
		/// slots 0 and 4 and source 14 to slot 3. The horizontal seam sends source 8 to slot 1 and
		/// source 9 to slots 0 and 4.
		/// </summary>
		private void Combine_Flat(Mesh _meshBottom, Mesh _meshTop, bool bottomTop)
		{
			Vector3[] combine_vertex;
			Vector2[] combine_uv, combine_uv2;
			GetMeshData_Flat(_meshBottom, bottomTop ? SIDE.Top : SIDE.Right, out combine_vertex, out combine_uv, out combine_uv2);

			int[] indexies = GetIndexies_Flat(bottomTop ? SIDE.Bottom : SIDE.Left);

            Vector3[] vertices = _meshTop.vertices;
            Vector2[] uv = _meshTop.uv;
            Vector2[] uv2 = _meshTop.uv2;

            if (bottomTop)
            {
                for (int i = 0; i < combine_vertex.Length; i += 3)
                {
                    vertices[indexies[i + 0]] = vertices[indexies[i + 1]] = combine_vertex[i];
                    vertices[indexies[i + 2]] = combine_vertex[i + 1];

                    if (combine_uv != null)
                    {
                        uv[indexies[i + 0]] = uv[indexies[i + 1]] = combine_uv[i];
                        uv[indexies[i + 2]] = combine_uv[i + 1];
                    }

                    if (combine_uv2 != null)
                    {
                        uv2[indexies[i + 0]] = uv2[indexies[i + 1]] = combine_uv2[i];
                        uv2[indexies[i + 2]] = combine_uv2[i + 1];
                    }
                }
            }
            else
            {
                // Only positions are written across this seam; the UV arrays are assigned back
                // below as they were read.
                for (int i = 0; i < combine_vertex.Length; i += 3)
                {
                    vertices[indexies[i + 1]] = combine_vertex[i];
                    vertices[indexies[i + 0]] = vertices[indexies[i + 2]] = combine_vertex[i + 2];
                }
            }

            _meshTop.vertices = vertices;
            if (combine_uv != null) _meshTop.uv = uv;
            if (combine_uv2 != null) _meshTop.uv2 = uv2;
		}
	}
}
