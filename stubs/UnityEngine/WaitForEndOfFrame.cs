// Stand-in for the Unity engine: a coroutine waits for the end of the frame (after LateUpdate).
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
