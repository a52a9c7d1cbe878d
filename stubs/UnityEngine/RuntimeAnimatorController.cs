// Stand-in for the Unity engine: an animator controller asset.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}
}
