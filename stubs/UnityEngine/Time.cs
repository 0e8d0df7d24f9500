// Stand-in for the game engine's Time (UnityEngine): advanced by Engine.Frame() by Engine.FrameTime, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		private static float s_DeltaTime;
		private static float s_Time;
		private static int s_FrameCount;
		private static float s_TimeScale = 1f;
		private static float s_FixedDeltaTime = 0.02f;

		public static float deltaTime { get { return s_DeltaTime; } }
		public static float time { get { return s_Time; } }
		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		internal static void Advance()
		{
			s_FrameCount++;
			// deltaTime here is Engine.FrameTime times timeScale for every frame, where Unity
			// measures the real time each frame took.
			s_DeltaTime = Engine.FrameTime * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_DeltaTime = 0f;
			s_Time = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
		}
	}
}
