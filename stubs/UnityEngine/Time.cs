// Stand-in for Unity's Time (engine not rebuilt): the clock EngineLoop.Frame advances; scaled and unscaled time.
namespace UnityEngine
{
	public static class Time
	{
		// Sums kept in double so long runs do not drift.
		static double sTime;
		static double sUnscaledTime;

		public static float time { get { return (float)sTime; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		// The host's frames, not the wall clock, so runs repeat exactly.
		public static float realtimeSinceStartup { get { return (float)sUnscaledTime; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance(float aDeltaTime)
		{
			unscaledDeltaTime = aDeltaTime;
			deltaTime = aDeltaTime * timeScale;
			sUnscaledTime += aDeltaTime;
			sTime += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			sTime = 0;
			sUnscaledTime = 0;
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
