// Stand-in for the Unity engine: an object of the scene, holding a transform and components.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal SceneManager.SceneRecord mScene;
		bool mActiveSelf = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform in this stub, where Unity gives a new object a
			// plain Transform unless a UI component asks for a RectTransform.
			RectTransform t = new RectTransform();
			t.mGameObject = this;
			mComponents.Add(t);
			EngineLoop.Register(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return (Transform)mComponents[0]; }
		}

		// The scene of the root object.
		internal SceneManager.SceneRecord SceneOf
		{
			get { return transform.root.gameObject.mScene; }
		}

		#region Active

		public bool activeSelf
		{
			get { return mActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return mActiveSelf && !mDestroyed && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (value == mActiveSelf)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			mActiveSelf = value;
			bool isActive = activeInHierarchy;
			if (isActive && !wasActive)
			{
				EngineLoop.Activate(this);
			}
			else if (wasActive && !isActive)
			{
				EngineLoop.Deactivate(this);
			}
		}

		#endregion

		#region Components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return transform;
			}
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in require.mTypes)
				{
					if (GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component.mGameObject = this;
			mComponents.Add(component);
			EngineLoop.ComponentAdded(component);
			return component;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
			{
				if (type.IsInstanceOfType(c) && !c.mDestroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in mComponents)
			{
				if (c is T && !c.mDestroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in mComponents)
			{
				if (c is T && !c.mDestroyed)
				{
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform.mChildren.ToArray())
			{
				child.gameObject.CollectInChildren(found, includeInactive);
			}
		}

		#endregion

		// Calls the method of that name that takes the value on every script of the object, as
		// a message from the native side arrives.
		public void SendMessage(string methodName, object value)
		{
			// Where no script has a matching method, nothing happens here; Unity by default logs
			// an error that the message has no receiver.
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
			{
				MethodInfo method = mb.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { value.GetType() }, null);
				if (method != null)
				{
					method.Invoke(mb, new object[] { value });
				}
			}
		}

		// The first active object of that name in the loaded scenes.
		public static GameObject Find(string name)
		{
			// A name holding '/' is compared whole against object names in this stub, whereas
			// Unity reads it as a path through the hierarchy.
			foreach (GameObject go in EngineLoop.AllObjects())
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		internal override void DestroyNow()
		{
			EngineLoop.DestroyGameObject(this);
		}
	}
}
