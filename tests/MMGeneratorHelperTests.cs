/*
 * Checks three MMGenerator helpers against real Unity textures. It covers readability before and
 * after a texture is made unreadable, name sanitising, and the size of a copied mip level reached
 * through reflection.
 */
using System.Reflection;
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

			// The second argument of Apply releases the CPU-side copy, which IsTextureReadable
			// must then report as false.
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

		[Fact]
		public void GetTextureByMipmap_SizesTheCopyAsTheMipLevelOfANonPowerOfTwoTexture()
		{
			Texture2D source = new Texture2D(6, 1, TextureFormat.ARGB32, true);
			// GetTextureByMipmap is static and non-public, so it is looked up by its exact
			// parameter types.
			MethodInfo getTextureByMipmap = typeof(MMGenerator).GetMethod("GetTextureByMipmap", BindingFlags.Static | BindingFlags.NonPublic, new[] { typeof(Texture2D), typeof(int) });

			Texture2D mip = (Texture2D)getTextureByMipmap.Invoke(null, new object[] { source, 1 });

			// Mip level 1 halves the width of 6 to 3, and a height of 1 cannot shrink, so the copy
			// is 3 by 1.
			Assert.Equal(3, mip.width);
			Assert.Equal(1, mip.height);
		}
	}
}
