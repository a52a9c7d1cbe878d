// Stand-in for the Unity engine: game time, advanced by the frame loop one step a frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }

		public static float deltaTime
		{
			get { return EngineLoop.FrameStep; }
		}

		public static float unscaledDeltaTime
		{
			get { return EngineLoop.FrameStep; }
		}

		public static int frameCount { get; internal set; }
	}
}
