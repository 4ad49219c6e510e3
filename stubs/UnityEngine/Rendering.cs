// Stand-in for the Unity engine (UnityEngine), not the engine itself: it renders nothing. A camera
// keeps its settings and only clears its target; shaders are found by name and never run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; }
		public int cullingMask { get; set; }
		public float fieldOfView { get; set; }
		public float nearClipPlane { get; set; }
		public float farClipPlane { get; set; }
		public RenderingPath renderingPath { get; set; }
		public float aspect { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Rect pixelRect { get; set; }

		/// <summary>
		/// There is no scene to draw with a replacement shader, so the request is not kept.
		/// </summary>
		public void SetReplacementShader(Shader shader, string replacementTag)
		{
		}

		/// <summary>
		/// Draws no geometry: clears the target to the background colour when clearFlags is
		/// SolidColor, then sends OnPostRender to the object's MonoBehaviours.
		/// </summary>
		public void Render()
		{
			if(clearFlags == CameraClearFlags.SolidColor && targetTexture != null)
			{
				Array.Fill(targetTexture.texels, backgroundColor);
			}
			gameObject.SendMessage("OnPostRender");
		}
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Finds a shader as Unity finds a project's shaders: by the name that a .shader file
		/// shipped beside the program declares; null when none does.
		/// </summary>
		public static Shader Find(string name)
		{
			foreach(string file in Directory.EnumerateFiles(AppContext.BaseDirectory, "*.shader", SearchOption.AllDirectories))
			{
				Match declaration = Regex.Match(File.ReadAllText(file), "^\\s*Shader\\s+\"([^\"]*)\"", RegexOptions.Multiline);
				if(declaration.Success && declaration.Groups[1].Value == name) return new Shader { name = name };
			}
			return null;
		}
	}

	/// <summary>
	/// Keeps what its Set* calls are given; the stand-in has no shader to hand them to.
	/// </summary>
	public sealed class Material : Object
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
		}

		public void SetTexture(string name, Texture value)
		{
			properties[name] = value;
		}

		public void SetFloat(string name, float value)
		{
			properties[name] = value;
		}

		public void SetVector(string name, Vector4 value)
		{
			properties[name] = value;
		}
	}
}
