// Stand-in for the Unity engine: an animator that keeps its controller; nothing is animated.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
	}
}
