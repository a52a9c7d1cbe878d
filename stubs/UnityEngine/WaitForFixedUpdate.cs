// Stand-in for the Unity engine: a coroutine waits for the next fixed step.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
