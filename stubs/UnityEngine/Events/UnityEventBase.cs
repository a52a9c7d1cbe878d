// Stand-in for the Unity engine: the listener list behind every UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> mListeners = new List<Delegate>();

		protected internal void AddCall(Delegate call)
		{
			if (call != null)
			{
				mListeners.Add(call);
			}
		}

		protected void RemoveCall(Delegate call)
		{
			mListeners.RemoveAll(d => d.Equals(call));
		}

		public void RemoveAllListeners()
		{
			mListeners.Clear();
		}

		// A copy: listeners added or removed while the event runs take effect next time. As in Unity,
		// a listener on an object that has been destroyed is not called.
		protected Delegate[] GetCalls()
		{
			return mListeners.FindAll(d => !(d.Target is Object) || (Object)d.Target != null).ToArray();
		}
	}
}
