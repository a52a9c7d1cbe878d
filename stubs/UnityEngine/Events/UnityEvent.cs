// Stand-in for the Unity engine: an event with no argument.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction call)
		{
			RemoveCall(call);
		}

		public void Invoke()
		{
			foreach (Delegate call in GetCalls())
			{
				((UnityAction)call)();
			}
		}
	}
}
