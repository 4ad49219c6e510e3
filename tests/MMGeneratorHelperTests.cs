using UnityEngine;
using VacuumShaders.MeshMaterializer;
using Xunit;

namespace MMTests
{
	public class MMGeneratorHelperTests
	{
		[Fact]
		public void IsTextureReadable_TurnsFalseOnceATextureOrCubemapIsMadeUnreadable()
		{
			Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, true);
			Cubemap cubemap = new Cubemap(4, TextureFormat.ARGB32, false);
			Assert.True(MMGenerator.IsTextureReadable(texture));
			Assert.True(MMGenerator.IsTextureReadable(cubemap));

			texture.Apply(false, true);
			cubemap.Apply(false, true);

			Assert.False(MMGenerator.IsTextureReadable(texture));
			Assert.False(MMGenerator.IsTextureReadable(cubemap));
		}

		[Fact]
		public void CorrectName_StripsPunctuationSlashesAndDotsButKeepsSpacesHyphensAndUnderscores()
		{
			Assert.Equal("My Mesh-01_final", MMGenerator.CorrectName("`~!@#$%^&*=+[{]}\\|;:'\",<.>/?My Mesh-01_final."));
		}
	}
}
