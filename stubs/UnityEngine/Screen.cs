// Stand-in for UnityEngine.Screen and Resolution: a 1024x768 window on a 1920x1080 desktop, nothing is shown.
using System;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		internal Resolution(int w, int h)
		{
			width = w;
			height = h;
			refreshRate = 60;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;

		// The desktop mode; Unity reports it while the game runs in a window.
		public static Resolution currentResolution
		{
			get { return new Resolution(1920, 1080); }
		}

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}
}
