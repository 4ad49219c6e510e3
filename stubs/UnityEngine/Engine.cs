// Stand-in for the Unity engine (UnityEngine), not the engine itself: logging, the host's flags,
// and the attributes and enums that the project's scripts use.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Prints to the console: warnings to standard output, errors to standard error.
	/// </summary>
	public static class Debug
	{
		public static void LogWarning(object message, Object context = null)
		{
			Console.Out.WriteLine("Warning: " + message);
		}

		public static void LogError(object message, Object context = null)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public static class Random
	{
		/// <summary>
		/// The stand-in draws no random numbers, so there is no state to seed.
		/// </summary>
		public static void InitState(int seed)
		{
		}
	}

	public static class SystemInfo
	{
		public static bool supportsRenderTextures => true;
	}

	public static class Application
	{
		/// <summary>
		/// The stand-in runs only as a running program, never as an editor.
		/// </summary>
		public static bool isPlaying => true;
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public enum HideFlags
	{
		HideAndDontSave = 61
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public enum CubemapFace
	{
		PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Nothing = 4
	}

	public enum RenderingPath
	{
		Forward = 1
	}
}
