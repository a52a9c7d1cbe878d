// Stand-in for the Unity engine: the platforms that Application.platform names.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}
}
