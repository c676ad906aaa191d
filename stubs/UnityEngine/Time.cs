// Stands in for the engine's API: Time, advanced by the host one frame at a time.
using System.Diagnostics;

namespace UnityEngine
{
	public class Time
	{
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static float s_timeScale = 1;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		internal static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		internal static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			// There is no cap on deltaTime here, unlike Unity's maximumDeltaTime.
			deltaTime = dt * s_timeScale;
			time += deltaTime;
		}
	}
}
