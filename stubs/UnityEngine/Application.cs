// Stand-in for the Unity engine: the running application. Its platform is not Android unless a test
// sets it; its data folder is the one the host sets.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "combats-data");

		public static string version { get; set; } = "1.0";

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		// The last URL the game asked to open.
		public static string lastOpenedURL { get; private set; }

		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
		}

		// Nothing is drawn, so there is nothing to capture.
		public static void CaptureScreenshot(string filename)
		{
		}
	}
}
