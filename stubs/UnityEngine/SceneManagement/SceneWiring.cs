// Stand-in for the Unity engine: fills what a scene builder left unset, as the scene's data would
// have it, with missing art as blank placeholders. A field of one of the project's own scripts gets
// the scene's object of that type, when there is one; any other engine object a blank one; lists
// and arrays are empty; events, [Serializable] classes and strings are never null.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	internal static class SceneWiring
	{
		// Blank objects are wired in turn, down to this depth.
		const int MaxDepth = 3;

		internal static void Wire(IList built, SceneManager.SceneRecord scene)
		{
			foreach (Component component in built)
			{
				if (!component.mDestroyed)
				{
					WireFields(component, component.gameObject, scene, 0);
				}
			}
		}

		static void WireFields(object target, GameObject owner, SceneManager.SceneRecord scene, int depth)
		{
			foreach (FieldInfo f in SerializedFields.AllFields(target.GetType()))
			{
				if (!SerializedFields.IsSerialized(f))
				{
					continue;
				}
				object value = f.GetValue(target);
				if (value == null)
				{
					value = Blank(f.FieldType, f.Name, owner, scene, depth);
					if (value != null)
					{
						f.SetValue(target, value);
					}
				}
				else if (!(value is Object) && !f.FieldType.IsValueType && !(value is string) && !(value is IEnumerable) && depth < MaxDepth)
				{
					// A [Serializable] class the builder made: its own fields too.
					WireFields(value, owner, scene, depth + 1);
				}
			}
		}

		static object Blank(Type type, string name, GameObject owner, SceneManager.SceneRecord scene, int depth)
		{
			if (type == typeof(string))
			{
				return string.Empty;
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
			{
				return Activator.CreateInstance(type);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return BlankObject(type, name, owner, scene, depth);
			}
			if (typeof(UnityEventBase).IsAssignableFrom(type) || depth < MaxDepth)
			{
				object instance = New(type);
				if (instance != null && !(instance is UnityEventBase))
				{
					WireFields(instance, owner, scene, depth + 1);
				}
				return instance;
			}
			return null;
		}

		static object BlankObject(Type type, string name, GameObject owner, SceneManager.SceneRecord scene, int depth)
		{
			if (typeof(MonoBehaviour).IsAssignableFrom(type) && SerializedFields.IsProjectType(type))
			{
				return FindInScene(type, scene);
			}
			if (depth >= MaxDepth || type.IsAbstract || SerializedFields.IsCoreType(type) && type != typeof(Transform))
			{
				return null;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				ScriptableObject asset = ScriptableObject.CreateInstance(type);
				WireFields(asset, null, scene, depth + 1);
				return asset;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (owner == null)
				{
					return null;
				}
				GameObject child = new GameObject(name);
				child.transform.SetParent(owner.transform, false);
				if (type == typeof(GameObject))
				{
					return child;
				}
				Component component = child.AddComponent(type);
				WireFields(component, child, scene, depth + 1);
				return component;
			}
			Object blank = (Object)New(type);
			if (blank != null)
			{
				blank.name = name;
			}
			return blank;
		}

		static object FindInScene(Type type, SceneManager.SceneRecord scene)
		{
			foreach (GameObject go in SceneManager.ObjectsOf(scene))
			{
				Component found = go.GetComponent(type);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		// A new instance through a parameterless constructor, or null when there is none.
		static object New(Type type)
		{
			if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(type)
				|| type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
			{
				return null;
			}
			return Activator.CreateInstance(type, true);
		}
	}
}
