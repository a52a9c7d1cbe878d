// Stand-in for the Unity engine: a running coroutine; another coroutine can wait for it to end.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour mOwner;
		// The routine and the routines it waits on (yielded IEnumerators), innermost on top.
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		// What the innermost routine yielded last.
		internal object mWaitingOn;
		internal int mYieldFrame;
		internal int mYieldPass;
		internal float mResumeTime;
		internal bool mDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			mOwner = owner;
			mStack.Push(routine);
		}
	}
}
