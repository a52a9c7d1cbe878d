// Stand-in for the Unity engine: the kinds of device that SystemInfo.deviceType names.
namespace UnityEngine
{
	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop
	}
}
