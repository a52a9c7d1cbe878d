// Stand-in for the Unity engine: the base of every engine object, with Unity's null for destroyed
// objects, Destroy at the end of the frame, Instantiate (a clone of the whole object) and the finds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int sNextInstanceId;

		int mInstanceId = ++sNextInstanceId;
		string mName = string.Empty;
		internal bool mDestroyed;

		public virtual string name
		{
			get { return mName; }
			set { mName = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && mDestroyed);
		}

		public override int GetHashCode()
		{
			return mInstanceId;
		}

		#region Unity's null

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.mDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		#endregion

		#region Destroy

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				EngineLoop.ScheduleDestroy(obj, t);
			}
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				obj.DestroyNow();
			}
		}

		// Marks the object dead; GameObject and Component also take it out of the world.
		internal virtual void DestroyNow()
		{
			mDestroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// A child object is passed over silently in this stub, whereas Unity logs a warning
			// that only root objects are kept.
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			// Like Unity, only a root object is kept across scene loads.
			if (go != null && go.transform.parent == null)
			{
				go.mScene = SceneManagement.SceneManager.DontDestroyOnLoadScene;
			}
		}

		#endregion

		#region Instantiate

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Cloner.Clone(original, null, false, t =>
			{
				t.position = position;
				t.rotation = rotation;
			});
			return clone;
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Cloner.Clone(original, parent, instantiateInWorldSpace, null);
		}

		#endregion

		#region Find

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineLoop.FindAll(type))
			{
				return o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in EngineLoop.FindAll(typeof(T)))
			{
				found.Add((T)o);
			}
			return found.ToArray();
		}

		#endregion
	}
}
