// Stand-in for the Unity editor: adds to an event the persistent calls that a scene's data holds.
using UnityEngine.Events;

namespace UnityEditor.Events
{
	public static class UnityEventTools
	{
		// A call of a method without arguments, whatever arguments the event carries.
		public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
		{
			unityEvent.AddCall(call);
		}
	}
}
