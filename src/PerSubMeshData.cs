/*
 * Holds four per-submesh flags, and DisableAll clears every one of them at once.
 */
using UnityEngine;

namespace VacuumShaders.MeshMaterializer
{
	internal class PerSubMeshData
	{
		public bool tintColor;
		public bool mainTexture;
		public bool secondTexture;
		public bool displace;

		public PerSubMeshData(){}
		public void DisableAll()
		{
			tintColor = mainTexture = secondTexture = displace = false;
		}
	}
}
