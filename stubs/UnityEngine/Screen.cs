// Stand-in for Unity's Screen, Resolution, Cursor and SystemInfo (engine not rebuilt): no display; the values set are kept, fixed plain values otherwise.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;

		// The desktop's mode, whatever the window size.
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }

		// The display's modes: a plain 16:9 display.
		public static Resolution[] resolutions { get; } = new Resolution[]
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 }
		};

		/// <summary>
		/// Width, height and fullScreen change at once in this stub, while Unity applies a new
		/// resolution only when the current frame ends.
		/// </summary>
		public static void SetResolution(int aWidth, int aHeight, bool aFullscreen)
		{
			width = aWidth;
			height = aHeight;
			fullScreen = aFullscreen;
		}
	}

	public enum CursorLockMode
	{
		None = 0,
		Locked = 1,
		Confined = 2
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class SystemInfo
	{
		public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string processorType { get { return Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "unknown"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		/// <summary>
		/// This stub reports, in MiB, the memory the .NET garbage collector counts as available;
		/// Unity reports the machine's installed memory.
		/// </summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}
}
