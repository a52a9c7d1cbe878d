// Stand-in for the Unity engine: what Instantiate does. It copies an object with its children and
// components; a reference that pointed inside the original points at the copy's counterpart, lists
// and arrays are copied, and the copy's scripts wake once the whole copy exists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 10;

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Action<Transform> place)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			if (go == null && original is Component)
			{
				go = ((Component)original).gameObject;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (go == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			EngineLoop.BeginDefer();
			try
			{
				GameObject clone = CreateTree(go, map);
				clone.name = go.name + "(Clone)";
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				{
					if (pair.Key is Component)
					{
						CopyComponent((Component)pair.Key, (Component)pair.Value, map);
					}
				}
				if (parent != null)
				{
					if (worldSpace)
					{
						clone.transform.position = go.transform.position;
						clone.transform.rotation = go.transform.rotation;
					}
					clone.transform.SetParent(parent, worldSpace);
				}
				if (place != null)
				{
					place(clone.transform);
				}
				return (Object)map[original];
			}
			finally
			{
				EngineLoop.EndDefer();
			}
		}

		// The objects and their components, without data yet.
		static GameObject CreateTree(GameObject original, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(original.name);
			clone.SetActive(original.activeSelf);
			map[original] = clone;
			map[original.transform] = clone.transform;
			foreach (Component c in original.mComponents)
			{
				if (c is Transform || c.mDestroyed)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.mGameObject = clone;
				clone.mComponents.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in original.transform.mChildren)
			{
				GameObject childClone = CreateTree(child.gameObject, map);
				childClone.transform.mParent = clone.transform;
				clone.transform.mChildren.Add(childClone.transform);
			}
			foreach (Component c in clone.mComponents)
			{
				if (!(c is Transform))
				{
					EngineLoop.ComponentAdded(c);
				}
			}
			return clone;
		}

		static void CopyComponent(Component original, Component copy, Dictionary<object, object> map)
		{
			if (original is Transform)
			{
				Transform from = (Transform)original;
				Transform to = (Transform)copy;
				to.localPosition = from.localPosition;
				to.localRotation = from.localRotation;
				to.localScale = from.localScale;
			}
			if (original is Behaviour)
			{
				((Behaviour)copy).mEnabled = ((Behaviour)original).mEnabled;
			}
			CopyFields(original, copy, map, 0);
		}

		// A stand-in's fields are its whole state and are all copied; of the project's fields, the
		// serialized ones.
		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields.AllFields(from.GetType()))
			{
				if (f.IsStatic || (SerializedFields.IsProjectType(f.DeclaringType) && !SerializedFields.IsSerialized(f)))
				{
					continue;
				}
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			// Null is kept as null, even in a field typed as a serializable class, where Unity's
			// serializer (without SerializeReference) gives the copy a fresh instance.
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			object mapped;
			if (map.TryGetValue(value, out mapped))
			{
				return mapped;
			}
			if (value is Object)
			{
				return value;
			}
			if (value is Delegate)
			{
				return CopyDelegate((Delegate)value, map);
			}
			if (depth >= MaxDepth)
			{
				return value;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array from = (Array)value;
				Array to = Array.CreateInstance(type.GetElementType(), from.Length);
				for (int i = 0; i < from.Length; i++)
				{
					to.SetValue(CopyValue(from.GetValue(i), map, depth + 1), i);
				}
				return to;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList to = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					to.Add(CopyValue(item, map, depth + 1));
				}
				return to;
			}
			if (SerializedFields.IsSerializableType(type) && !type.IsAbstract)
			{
				object to = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: RuntimeHelpers.GetUninitializedObject(type);
				// Mapping the copy before its fields are filled keeps one shared serializable
				// object shared in the clone and ends cycles; Unity's serializer, without
				// SerializeReference, gives each reference its own separate copy.
				map[value] = to;
				CopyFields(value, to, map, depth + 1);
				return to;
			}
			return value;
		}

		// A listener on an object of the original calls the copy's counterpart.
		static Delegate CopyDelegate(Delegate value, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate d in value.GetInvocationList())
			{
				object target;
				Delegate copy = d;
				if (d.Target != null && map.TryGetValue(d.Target, out target))
				{
					copy = Delegate.CreateDelegate(d.GetType(), target, d.Method);
				}
				result = Delegate.Combine(result, copy);
			}
			return result;
		}
	}
}
