// Stand-in for the Unity engine: facts about the device; here a plain desktop without sensors.
namespace UnityEngine
{
	public static class SystemInfo
	{
		// The device's id; a test may set another.
		public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";

		public static bool supportsGyroscope
		{
			get { return false; }
		}

		public static DeviceType deviceType
		{
			get { return DeviceType.Desktop; }
		}

		public static string deviceModel
		{
			get { return "Stand-in"; }
		}

		public static string graphicsDeviceVendor
		{
			get { return "None"; }
		}

		public static string operatingSystem
		{
			get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; }
		}
	}
}
