// Stand-in for the Unity engine: which fields Unity's serializer keeps (and so Instantiate copies
// and the scene wiring fills), and which types are the project's own rather than stand-ins.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class SerializedFields
	{
		// The assemblies built from the project's own code; every other one is a stand-in.
		static readonly HashSet<string> sProjectAssemblies = new HashSet<string> { "Combats", "AndroidPermissionGranter" };

		internal static bool IsProjectType(Type type)
		{
			return sProjectAssemblies.Contains(type.Assembly.GetName().Name);
		}

		// The engine's own classes hold the object's identity and hierarchy: no generic copy.
		internal static bool IsCoreType(Type type)
		{
			return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(Transform) || type == typeof(ScriptableObject) || type == typeof(object);
		}

		// The instance fields declared by the type and its bases below the engine's core classes.
		internal static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					yield return f;
				}
			}
		}

		// Public or [SerializeField], not [NonSerialized], not readonly, of a type Unity keeps.
		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(t.GetGenericArguments()[0]);
			}
			return t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEventBase).IsAssignableFrom(t));
		}
	}
}
