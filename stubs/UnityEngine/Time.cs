// Stand-in for Unity's Time (UnityEngine): simulated frames of 1/60 s advanced by the engine loop.
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameSeconds = 1f / 60f;

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = FrameSeconds;
			// Fixed at 1/60 s; Unity measures real frames and applies timeScale.
			deltaTime = FrameSeconds;
			unscaledTime += FrameSeconds;
			realtimeSinceStartup += FrameSeconds;
			time += deltaTime;
		}

		internal static void Clear()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
