/*
 * GetSafeComponent: the object's component of a type, added to it when it has none, so that the
 * caller always gets one.
 */
using UnityEngine;

public static class ComponentExtensions
{
	public static T GetSafeComponent<T>(this GameObject obj) where T : Component
	{
		T component = obj.GetComponent<T>();
		if (component == null)
		{
			component = obj.AddComponent<T>();
		}
		return component;
	}

	public static T GetSafeComponent<T>(this Component obj) where T : Component
	{
		return obj.gameObject.GetSafeComponent<T>();
	}
}
