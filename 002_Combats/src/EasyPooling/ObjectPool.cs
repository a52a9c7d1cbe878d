/*
 * Pools of copies of prefabs, so that objects that come and go often are reused rather than made
 * anew. Spawn takes a copy from the prefab's pool, or makes one when the pool is empty, and puts
 * it under the given parent, active. Recycle puts a copy back in its pool, inactive and detached;
 * an object that was not spawned is destroyed instead. CreatePool makes some copies ahead.
 * A copy spawned with no position or rotation takes the prefab's local ones.
 *
 * The game's scripts call these from every namespace, most with no using of this one: the global
 * using below brings it into every file.
 */
global using EasyPooling;

using System.Collections.Generic;
using UnityEngine;

namespace EasyPooling
{
	public static class ObjectPool
	{
		// The copies waiting in each prefab's pool, and the prefab of each spawned copy.
		private static Dictionary<GameObject, List<GameObject>> mPools = new Dictionary<GameObject, List<GameObject>>();
		private static Dictionary<GameObject, GameObject> mSpawned = new Dictionary<GameObject, GameObject>();

		#region CreatePool
		public static void CreatePool<T>(this T prefab, int initialSize = 0) where T : Component
		{
			prefab.gameObject.CreatePool(initialSize);
		}

		/// <summary>
		/// Fills the prefab's pool up to the given number of waiting copies.
		/// </summary>
		public static void CreatePool(this GameObject prefab, int initialSize)
		{
			List<GameObject> pool = GetPool(prefab);
			while (pool.Count < initialSize)
			{
				GameObject copy = Object.Instantiate(prefab);
				copy.SetActive(false);
				pool.Add(copy);
			}
		}
		#endregion

		#region Spawn
		public static T Spawn<T>(this T prefab) where T : Component
		{
			return prefab.gameObject.Spawn().GetComponent<T>();
		}

		public static T Spawn<T>(this T prefab, Transform parent) where T : Component
		{
			return prefab.gameObject.Spawn(parent).GetComponent<T>();
		}

		public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
		{
			return prefab.gameObject.Spawn(position).GetComponent<T>();
		}

		public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
		{
			return prefab.gameObject.Spawn(position, rotation).GetComponent<T>();
		}

		public static T Spawn<T>(this T prefab, Transform parent, Vector3 position) where T : Component
		{
			return prefab.gameObject.Spawn(parent, position, prefab.transform.localRotation).GetComponent<T>();
		}

		public static T Spawn<T>(this T prefab, Transform parent, Vector3 position, Quaternion rotation) where T : Component
		{
			return prefab.gameObject.Spawn(parent, position, rotation).GetComponent<T>();
		}

		public static GameObject Spawn(this GameObject prefab)
		{
			return prefab.Spawn(null, prefab.transform.localPosition, prefab.transform.localRotation);
		}

		public static GameObject Spawn(this GameObject prefab, Transform parent)
		{
			return prefab.Spawn(parent, prefab.transform.localPosition, prefab.transform.localRotation);
		}

		public static GameObject Spawn(this GameObject prefab, Vector3 position)
		{
			return prefab.Spawn(null, position, prefab.transform.localRotation);
		}

		public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
		{
			return prefab.Spawn(null, position, rotation);
		}

		/// <summary>
		/// Spawns a copy under the parent (none for the scene's root) at the local position and
		/// rotation given, with the prefab's scale.
		/// </summary>
		public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
		{
			List<GameObject> pool = GetPool(prefab);
			GameObject copy = null;

			// Copies destroyed while waiting (with their scene) are dropped.
			while (copy == null && pool.Count > 0)
			{
				copy = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
			}

			if (copy == null)
			{
				copy = (GameObject)Object.Instantiate(prefab, parent, false);
			}
			else
			{
				copy.transform.SetParent(parent, false);
			}

			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			copy.transform.localScale = prefab.transform.localScale;
			mSpawned[copy] = prefab;
			copy.SetActive(true);
			return copy;
		}
		#endregion

		#region Recycle
		public static void Recycle<T>(this T obj) where T : Component
		{
			obj.gameObject.Recycle();
		}

		public static void Recycle(this GameObject obj)
		{
			GameObject prefab;
			if (mSpawned.TryGetValue(obj, out prefab))
			{
				mSpawned.Remove(obj);
				obj.SetActive(false);
				obj.transform.SetParent(null, false);
				GetPool(prefab).Add(obj);
			}
			else
			{
				Object.Destroy(obj);
			}
		}
		#endregion

		private static List<GameObject> GetPool(GameObject prefab)
		{
			List<GameObject> pool;
			if (!mPools.TryGetValue(prefab, out pool))
			{
				pool = new List<GameObject>();
				mPools.Add(prefab, pool);
			}
			return pool;
		}
	}
}
