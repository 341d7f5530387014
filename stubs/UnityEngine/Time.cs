// Stand-in for Unity's Time: the clock the host's frames advance.
namespace UnityEngine
{
	public static class Time
	{
		static float s_DeltaTime, s_UnscaledDeltaTime, s_Time, s_Realtime;
		internal static float s_FixedTime;
		internal static bool s_InFixedStep;

		public static float timeScale = 1f;
		internal static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
		/// <summary>
		/// This sums the host's frame steps instead of reading a real clock as Unity does.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_Realtime; } }
		internal static int frameCount;

		internal static void Advance(float dt)
		{
			frameCount++;
			s_UnscaledDeltaTime = dt;
			s_DeltaTime = dt * timeScale;
			s_Time += s_DeltaTime;
			s_Realtime += dt;
		}
		internal static void Reset()
		{
			s_DeltaTime = s_UnscaledDeltaTime = s_Time = s_Realtime = s_FixedTime = 0f;
			s_InFixedStep = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
