// Stand-in for the Unity engine: an event with one argument.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			RemoveCall(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in GetCalls())
			{
				// A persistent call of a method without arguments (UnityEventTools.AddVoidPersistentListener)
				if (call is UnityAction)
				{
					((UnityAction)call)();
				}
				else
				{
					((UnityAction<T0>)call)(arg0);
				}
			}
		}
	}
}
