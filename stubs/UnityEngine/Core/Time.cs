// Stand-in for the Unity engine (not rebuilt): UnityEngine.Time, stepped by EngineLoop one fixed frame at a time
// (real time included), so that a run of N frames is the same every time.
namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; } = EngineLoop.FrameTime;
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; } = EngineLoop.FrameTime;
		public static float fixedDeltaTime { get; set; } = EngineLoop.FrameTime;
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * s_TimeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = unscaledTime = 0f;
			deltaTime = unscaledDeltaTime = fixedDeltaTime = EngineLoop.FrameTime;
			frameCount = 0;
			s_TimeScale = 1f;
		}
	}
}
