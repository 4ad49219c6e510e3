/*
 * After its camera renders, reduces the active RenderTexture to one average colour in
 * vertexAOValue and clears isRendering as a completion flag.
 */
using UnityEngine;

namespace VacuumShaders.MeshMaterializer.Internal
{
	[ExecuteInEditMode]
	[AddComponentMenu("")]
	public class OcclusionRenderCamera : MonoBehaviour 
    {
		[HideInInspector]
		public bool isRendering;
		[HideInInspector]
		public Color vertexAOValue = Color.clear;

		private void OnPostRender()
		{
			Texture2D t = new Texture2D(RenderTexture.active.width, RenderTexture.active.height, TextureFormat.RGB24, true);
			t.ReadPixels(new Rect(0, 0, RenderTexture.active.width, RenderTexture.active.height), 0, 0, true);

			// The 1 × 1 last mip, rebuilt by ReadPixels, approximates the image's mean colour.
			vertexAOValue = t.GetPixels(t.mipmapCount - 1)[0];

			DestroyImmediate(t);

			isRendering = false;
		}
	}
}
