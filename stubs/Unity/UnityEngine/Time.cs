// Stand-in for UnityEngine.Time: follows the real clock; the engine advances it once per frame.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		internal static bool inFixedUpdate;
		internal static float frameDelta;

		public static float time { get; internal set; }
		public static float deltaTime { get { return inFixedUpdate ? fixedDeltaTime : frameDelta; } }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		internal static float levelLoadTime;
		/// <summary>
		/// Counts from this class's first initialization, unlike Unity, which counts from startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}
}
