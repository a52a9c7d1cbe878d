// Stand-in for the Unity engine: the base of every script; its lifecycle methods are found by name
// and called by the frame loop (EngineLoop).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mEnableCalled;
		internal bool mStarted;
		// Added while a scene builds or a clone is made: Awake waits until that is over.
		internal bool mDeferred;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvoke(this, methodName);
		}
	}
}
