// Stand-ins for UnityEngine.Time (simulated game time: every frame lasts 0.02 s) and
// UnityEngine.Debug (log lines go to standard output).
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal const float frameStep = 0.02f;
		internal static float gameTime;
		internal static int frames;
		private static float scale = 1f;

		public static float time { get { return gameTime; } }
		/// <summary>
		/// deltaTime here is always the fixed 0.02 s step times timeScale, unlike Unity, where it
		/// follows the measured length of each frame.
		/// </summary>
		public static float deltaTime { get { return frameStep * scale; } }
		public static float timeScale { get { return scale; } set { scale = value; } }
		public static int frameCount { get { return frames; } }
	}

	public static class Debug
	{
		private static readonly object gate = new object();

		private static void Write(string line)
		{
			lock (gate) Console.WriteLine(line);
		}

		public static void Log(object message)
		{
			Write(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			Write("Warning: " + (message == null ? "Null" : message.ToString()));
		}

		public static void LogError(object message)
		{
			Write("Error: " + (message == null ? "Null" : message.ToString()));
		}

		public static void LogException(Exception e)
		{
			Write("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}
	}
}
