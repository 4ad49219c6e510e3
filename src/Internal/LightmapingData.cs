/*
 * Records a lightmap assignment, index plus scale/offset, from this GameObject's Renderer or, when
 * it has none, its Terrain, and can apply the stored values back to that same component.
 */
using UnityEngine;

namespace VacuumShaders.MeshMaterializer.Internal
{
	/// <summary>
	/// An empty AddComponentMenu path hides the component from the Add Component menu.
	/// </summary>
	[AddComponentMenu("")]
	public class LightmapingData : MonoBehaviour 
	{
		[HideInInspector]
		public int lightmapIndex;
		[HideInInspector]
		public Vector4 lightmapScaleOffset;

		public void ReadLightmapData()
		{
			Renderer r = GetComponent<Renderer>();
			// With neither component present, both methods leave everything unchanged.
			if(r != null)
			{
				lightmapIndex = r.lightmapIndex;
				lightmapScaleOffset = r.lightmapScaleOffset;
			}
			else
			{
				Terrain t = GetComponent<Terrain>();
				if(t != null)
				{
					lightmapIndex = t.lightmapIndex;
					lightmapScaleOffset = t.lightmapScaleOffset;
				}
			}
		}
		
		public void WriteLightmapData()
		{
			Renderer r = GetComponent<Renderer>();
			if(r != null)
			{
				r.lightmapIndex = lightmapIndex;
				r.lightmapScaleOffset = lightmapScaleOffset;
			}
			else
			{
				Terrain t = GetComponent<Terrain>();
				if(t != null)
				{
					t.lightmapIndex = lightmapIndex;
					t.lightmapScaleOffset = lightmapScaleOffset;
				}
			}
		}
	}
}
