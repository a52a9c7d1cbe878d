// Stand-in for the Unity engine: the device languages.
namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Portuguese = 28,
		Spanish = 34,
		Unknown = 42
	}
}
