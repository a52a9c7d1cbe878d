// Stand-in for the Unity engine: the screen's size and settings, which the host or a test may set.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
