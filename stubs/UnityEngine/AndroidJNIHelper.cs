// Stand-in for the Unity engine: the JNI helper's debug switch (there is no JNI here).
namespace UnityEngine
{
	public static class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}
}
