/*
 * Look-ups in a transform's hierarchy: a child by name, made when missing, and the nearest
 * component of a type on the transform or on one of its parents.
 */
using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// The direct child of that name; a new empty one when there is none.
	/// </summary>
	public static Transform FindOrCreate(this Transform parent, string name)
	{
		Transform child = parent.Find(name);
		if (child == null)
		{
			child = new GameObject(name).transform;
			child.SetParent(parent, false);
		}
		return child;
	}

	/// <summary>
	/// The component of type T on this transform or, failing that, on the nearest parent that
	/// has one; null when none has.
	/// </summary>
	public static T FindComponentTowardsRoot<T>(this Transform transform) where T : Component
	{
		for (Transform current = transform; current != null; current = current.parent)
		{
			T component = current.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}
}
