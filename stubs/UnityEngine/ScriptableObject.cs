// Stand-in for the Unity engine: a data object that lives outside the scene.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			EngineLoop.CallLifecycle(instance, "Awake");
			EngineLoop.CallLifecycle(instance, "OnEnable");
			return instance;
		}
	}
}
