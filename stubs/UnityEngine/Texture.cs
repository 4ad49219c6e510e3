// Stand-in for the Unity engine (UnityEngine), not the engine itself: textures keep their pixels
// in memory, one array per mip level. There is no GPU: Graphics.Blit copies pixels and runs no
// shader pass.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }

		/// <summary>
		/// The top-level pixels, row by row from the bottom, as Graphics.Blit reads them whether or
		/// not the texture is readable.
		/// </summary>
		internal Color[] texels;

		/// <summary>
		/// Bilinear sample at (u, v), pixel centres at (i + 0.5) / size.
		/// </summary>
		internal Color Sample(float u, float v)
		{
			float px = u * width - 0.5f, py = v * height - 0.5f;
			int x = (int)Math.Floor(px), y = (int)Math.Floor(py);
			float fx = px - x, fy = py - y;
			Color bottom = Color.Lerp(Texel(x, y), Texel(x + 1, y), fx);
			Color top = Color.Lerp(Texel(x, y + 1), Texel(x + 1, y + 1), fx);
			return Color.Lerp(bottom, top, fy);
		}

		private Color Texel(int x, int y)
		{
			x = wrapMode == TextureWrapMode.Clamp ? Math.Clamp(x, 0, width - 1) : (x % width + width) % width;
			y = wrapMode == TextureWrapMode.Clamp ? Math.Clamp(y, 0, height - 1) : (y % height + height) % height;
			return texels[y * width + x];
		}
	}

	public sealed class Texture2D : Texture
	{
		private Color[][] mips;
		private bool isReadable = true;

		public int mipmapCount => mips.Length;

		/// <summary>
		/// With a mip chain, the levels halve down to 1 x 1.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Resize(width, height, textureFormat, mipChain);
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			this.width = width;
			this.height = height;
			int count = hasMipMap ? (int)Math.Log2(Math.Max(width, height)) + 1 : 1;
			mips = new Color[count][];
			for(int mip = 0; mip < count; mip++) mips[mip] = new Color[MipWidth(mip) * MipHeight(mip)];
			texels = mips[0];
			return true;
		}

		public Color[] GetPixels(int miplevel = 0)
		{
			return (Color[])Level(miplevel).Clone();
		}

		public void SetPixels(Color[] colors, int miplevel = 0)
		{
			Color[] level = Level(miplevel);
			if(colors.Length != level.Length) throw new ArgumentException("SetPixels: array size is wrong");
			colors.CopyTo(level, 0);
		}

		public Color GetPixelBilinear(float u, float v)
		{
			Level(0);
			return Sample(u, v);
		}

		/// <summary>
		/// Rebuilds each mip level from the one above by averaging 2 x 2 blocks; the texture can be
		/// made unreadable, after which every read or write throws.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
			Level(0);
			if(updateMipmaps) UpdateMipmaps();
			if(makeNoLongerReadable) isReadable = false;
		}

		/// <summary>
		/// Copies the rectangle of RenderTexture.active to (destX, destY) of the top level.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			Color[] level = Level(0);
			RenderTexture active = RenderTexture.active;
			for(int y = 0; y < (int)source.height; y++)
			{
				for(int x = 0; x < (int)source.width; x++)
				{
					level[(destY + y) * width + destX + x] = active.texels[((int)source.y + y) * active.width + (int)source.x + x];
				}
			}
			if(recalculateMipMaps) UpdateMipmaps();
		}

		private Color[] Level(int mip)
		{
			if(!isReadable) throw new UnityException("Texture '" + name + "' is not readable");
			return mips[mip];
		}

		private int MipWidth(int mip) => Math.Max(1, width >> mip);
		private int MipHeight(int mip) => Math.Max(1, height >> mip);

		private void UpdateMipmaps()
		{
			for(int mip = 1; mip < mips.Length; mip++)
			{
				int w = MipWidth(mip), h = MipHeight(mip), upperW = MipWidth(mip - 1), upperH = MipHeight(mip - 1);
				for(int y = 0; y < h; y++)
				{
					for(int x = 0; x < w; x++)
					{
						int x0 = 2 * x, y0 = 2 * y, x1 = Math.Min(x0 + 1, upperW - 1), y1 = Math.Min(y0 + 1, upperH - 1);
						Color[] upper = mips[mip - 1];
						mips[mip][y * w + x] = (upper[y0 * upperW + x0] + upper[y0 * upperW + x1] + upper[y1 * upperW + x0] + upper[y1 * upperW + x1]) * 0.25f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Six faces, each kept as a Texture2D with the same storage and readability.
	/// </summary>
	public sealed class Cubemap : Texture
	{
		private readonly Texture2D[] faces = new Texture2D[6];

		public Cubemap(int width, TextureFormat textureFormat, bool mipChain)
		{
			this.width = height = width;
			for(int i = 0; i < faces.Length; i++) faces[i] = new Texture2D(width, width, textureFormat, mipChain);
		}

		public Color[] GetPixels(CubemapFace face, int miplevel = 0)
		{
			return faces[(int)face].GetPixels(miplevel);
		}

		public void SetPixels(Color[] colors, CubemapFace face, int miplevel = 0)
		{
			faces[(int)face].SetPixels(colors, miplevel);
		}

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
			foreach(Texture2D face in faces) face.Apply(updateMipmaps, makeNoLongerReadable);
		}
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			texels = new Color[width * height];
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
		{
			return new RenderTexture(width, height, depthBuffer, RenderTextureFormat.ARGB32);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			temp.Release();
		}

		/// <summary>
		/// Releasing or discarding leaves the content transparent black.
		/// </summary>
		public void Release()
		{
			Array.Clear(texels);
		}

		public void DiscardContents()
		{
			Array.Clear(texels);
		}
	}

	public static class Graphics
	{
		/// <summary>
		/// Copies the source into the destination, resampled bilinearly to its size.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
			for(int y = 0; y < dest.height; y++)
			{
				for(int x = 0; x < dest.width; x++)
				{
					dest.texels[y * dest.width + x] = source.Sample((x + 0.5f) / dest.width, (y + 0.5f) / dest.height);
				}
			}
		}

		/// <summary>
		/// The stand-in runs no shader pass: the material and pass are ignored and the source is
		/// copied as it is.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
			Blit(source, dest);
		}
	}
}
