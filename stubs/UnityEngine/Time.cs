// Stand-in for the Unity engine (UnityEngine): Time, advanced by Host.Step in fixed frames; realtimeSinceStartup is the wall clock.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static float scale = 1f;
		internal static float levelStart;

		public static float deltaTime { get; private set; } = Host.FrameTime;
		public static float unscaledDeltaTime { get; private set; } = Host.FrameTime;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = Host.FrameTime;
			// deltaTime is always one fixed Host.FrameTime times the scale, unlike Unity, where it
			// is the measured length of the last frame.
			deltaTime = Host.FrameTime * scale;
			time += deltaTime;
			unscaledTime += Host.FrameTime;
		}

		internal static void Reset()
		{
			time = unscaledTime = levelStart = 0f;
			scale = 1f;
			deltaTime = unscaledDeltaTime = Host.FrameTime;
		}
	}
}
