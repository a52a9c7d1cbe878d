// Stand-in for the Unity engine: the host's side (not Unity's API). The host registers each scene's
// builder and drives the frame loop, one Frame() a frame; the loop calls the scripts' lifecycle
// methods, resumes coroutines, runs Invokes and does the pending Destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		// Rate 0: once.
		static readonly List<(MonoBehaviour Owner, string Method, float Due, float Rate)> sInvokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<(Object Target, float Due)> sDestroys = new List<(Object, float)>();
		static readonly List<MonoBehaviour> sDeferred = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
		static int sDeferDepth;
		static int sPass;

		// Game seconds that one frame lasts (Time.deltaTime).
		public static float FrameStep { get; set; } = 0.02f;

		internal static bool InFrame { get; private set; }

		#region Host API

		public static void RegisterScene(string sceneName, Action builder)
		{
			SceneManager.sBuilders[sceneName] = builder;
		}

		public static void Frame()
		{
			InFrame = true;
			try
			{
				Time.frameCount++;
				// Game time and deltaTime advance by the fixed FrameStep each frame; Unity
				// measures the real length of each frame instead.
				Time.time += FrameStep;

				foreach (MonoBehaviour mb in sBehaviours.ToArray())
				{
					if (!mb.mStarted && mb.mAwoken && IsRunning(mb))
					{
						mb.mStarted = true;
						IEnumerator routine = CallLifecycle(mb, "Start") as IEnumerator;
						if (routine != null)
						{
							StartCoroutine(mb, routine);
						}
					}
				}

				// Physics and FixedUpdate run exactly once per frame with that same step; Unity
				// runs them zero or more times a frame on its own fixed timestep.
				Rigidbody.StepAll(FrameStep);
				CallOnStarted("FixedUpdate");
				CallOnStarted("Update");
				ResumeCoroutines(null);
				RunInvokes();
				CallOnStarted("LateUpdate");
				ResumeCoroutines(typeof(WaitForEndOfFrame));
				RunDestroys();
				SceneManager.EndOfFrame();
			}
			finally
			{
				InFrame = false;
			}
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		// Destroys every object and forgets the loaded scenes, PlayerPrefs and time (for tests).
		public static void Reset()
		{
			// Again while an OnDestroy on the way has made new objects
			while (sObjects.Exists(go => !go.mDestroyed && go.transform.parent == null))
			{
				foreach (GameObject go in sObjects.ToArray())
				{
					if (!go.mDestroyed && go.transform.parent == null)
					{
						DestroyGameObject(go);
					}
				}
			}
			sObjects.Clear();
			sBehaviours.Clear();
			sCoroutines.Clear();
			sInvokes.Clear();
			sDestroys.Clear();
			sDeferred.Clear();
			sDeferDepth = 0;
			SceneManager.Reset();
			PlayerPrefs.Clear();
			Time.time = 0f;
			Time.frameCount = 0;
		}

		#endregion

		#region Objects

		internal static void Register(GameObject go)
		{
			sObjects.Add(go);
			go.mScene = SceneManager.SceneForNewObject;
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			return sObjects.ToArray();
		}

		// The live components (or objects) of a type on active objects.
		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.mDestroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
				}
				foreach (Component c in go.mComponents.ToArray())
				{
					if (!c.mDestroyed && type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}

		#endregion

		#region Lifecycle

		internal static void ComponentAdded(Component component)
		{
			SceneManager.ComponentAdded(component);
			MonoBehaviour mb = component as MonoBehaviour;
			if (mb == null)
			{
				return;
			}
			sBehaviours.Add(mb);
			if (sDeferDepth > 0)
			{
				mb.mDeferred = true;
				sDeferred.Add(mb);
			}
			else if (mb.gameObject.activeInHierarchy)
			{
				Awake(mb);
			}
		}

		// While deferred (a scene building, a clone being made), added scripts wait for Awake.
		internal static void BeginDefer()
		{
			sDeferDepth++;
		}

		internal static void EndDefer()
		{
			if (--sDeferDepth > 0)
			{
				return;
			}
			MonoBehaviour[] deferred = sDeferred.ToArray();
			sDeferred.Clear();
			foreach (MonoBehaviour mb in deferred)
			{
				mb.mDeferred = false;
			}
			foreach (MonoBehaviour mb in deferred)
			{
				if (!mb.mDestroyed && !mb.mAwoken && mb.gameObject.activeInHierarchy)
				{
					Awake(mb);
				}
			}
		}

		static void Awake(MonoBehaviour mb)
		{
			mb.mAwoken = true;
			CallLifecycle(mb, "Awake");
			if (!mb.mDestroyed && mb.enabled && !mb.mEnableCalled && mb.gameObject.activeInHierarchy)
			{
				mb.mEnableCalled = true;
				CallLifecycle(mb, "OnEnable");
			}
		}

		// The object has become active in the hierarchy: Awake and OnEnable where due, down the tree.
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.mDestroyed || mb.mDeferred || !go.activeInHierarchy)
				{
					continue;
				}
				if (!mb.mAwoken)
				{
					Awake(mb);
				}
				else
				{
					Enable(mb);
				}
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
			{
				if (child.gameObject.activeSelf && go.activeInHierarchy)
				{
					Activate(child.gameObject);
				}
			}
		}

		// The object is no longer active in the hierarchy: OnDisable, and its coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Disable(mb);
					StopCoroutines(mb);
				}
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (mb.mAwoken && mb.enabled && !mb.mEnableCalled)
			{
				mb.mEnableCalled = true;
				CallLifecycle(mb, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (mb.mEnableCalled)
			{
				mb.mEnableCalled = false;
				CallLifecycle(mb, "OnDisable");
			}
		}

		static bool IsRunning(MonoBehaviour mb)
		{
			return !mb.mDestroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Scripts are called in the order they were added; Unity orders scripts by Script
		/// Execution Order and otherwise gives no fixed order.
		/// </summary>
		static void CallOnStarted(string method)
		{
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (mb.mStarted && IsRunning(mb))
				{
					CallLifecycle(mb, method);
				}
			}
		}

		// Calls a parameterless method by name, private ones and those of base classes too; an
		// exception is logged, as Unity does, and the loop goes on.
		internal static object CallLifecycle(object target, string name)
		{
			MethodInfo method = FindMethod(target.GetType(), name);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
				return null;
			}
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo method;
			if (sMethods.TryGetValue((type, name), out method))
			{
				return method;
			}
			for (Type t = type; t != null && method == null; t = t.BaseType)
			{
				method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			sMethods[(type, name)] = method;
			return method;
		}

		static void LogException(Exception e)
		{
			Debug.LogError(e);
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(owner, routine);
			sCoroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		// Runs the coroutine until it yields something to wait on, or ends.
		static void Step(Coroutine c)
		{
			while (c.mStack.Count > 0)
			{
				IEnumerator top = c.mStack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					c.mStack.Clear();
					break;
				}
				if (c.mDone)
				{
					// Stopped while it ran: its object was destroyed.
					return;
				}
				if (!more)
				{
					c.mStack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator)
				{
					// A nested routine runs inside this coroutine at once; a CustomYieldInstruction (a web
					// request, WaitUntil) is asked from the next frame on, as the engine does.
					c.mStack.Push((IEnumerator)yielded);
					if (!(yielded is CustomYieldInstruction))
					{
						continue;
					}
					yielded = null;
				}
				if (yielded is Coroutine && ((Coroutine)yielded).mDone)
				{
					continue;
				}
				c.mWaitingOn = yielded;
				c.mYieldFrame = Time.frameCount;
				c.mYieldPass = sPass;
				if (yielded is WaitForSeconds)
				{
					c.mResumeTime = Time.time + ((WaitForSeconds)yielded).mSeconds;
				}
				return;
			}
			c.mDone = true;
			sCoroutines.Remove(c);
			// Whoever waits on this coroutine goes on at once.
			foreach (Coroutine waiter in sCoroutines.ToArray())
			{
				if (ReferenceEquals(waiter.mWaitingOn, c))
				{
					waiter.mWaitingOn = null;
					Step(waiter);
				}
			}
		}

		// Resumes the coroutines whose wait is over; phase is WaitForEndOfFrame, or null for the pass
		// after Update.
		static void ResumeCoroutines(Type phase)
		{
			int pass = ++sPass;
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (c.mDone)
				{
					continue;
				}
				if (c.mOwner.mDestroyed || !c.mOwner.gameObject.activeInHierarchy)
				{
					Stop(c);
					continue;
				}
				object w = c.mWaitingOn;
				bool ready;
				if (w is WaitForEndOfFrame)
				{
					ready = phase == typeof(WaitForEndOfFrame) && c.mYieldPass < pass;
				}
				else if (phase != null || c.mYieldFrame >= Time.frameCount)
				{
					ready = false;
				}
				else if (w is WaitForSeconds)
				{
					ready = IsDue(c.mResumeTime);
				}
				else if (w is AsyncOperation)
				{
					ready = ((AsyncOperation)w).isDone;
				}
				else if (w is Coroutine)
				{
					ready = ((Coroutine)w).mDone;
				}
				else
				{
					ready = true;
				}
				if (ready)
				{
					Step(c);
				}
			}
		}

		// Game time has reached the moment (give or take the rounding of the sum of steps).
		static bool IsDue(float moment)
		{
			return Time.time + 0.0001f >= moment;
		}

		static void Stop(Coroutine c)
		{
			c.mStack.Clear();
			c.mDone = true;
			sCoroutines.Remove(c);
		}

		static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (ReferenceEquals(c.mOwner, owner))
				{
					Stop(c);
				}
			}
		}

		#endregion

		#region Invoke

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			sInvokes.Add((owner, method, Time.time + time, rate));
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			sInvokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && i.Method == method);
		}

		static void RunInvokes()
		{
			foreach (var invoke in sInvokes.ToArray())
			{
				if (invoke.Owner.mDestroyed)
				{
					sInvokes.Remove(invoke);
				}
				else if (IsDue(invoke.Due))
				{
					sInvokes.Remove(invoke);
					if (invoke.Rate > 0f)
					{
						sInvokes.Add((invoke.Owner, invoke.Method, invoke.Due + invoke.Rate, invoke.Rate));
					}
					if (FindMethod(invoke.Owner.GetType(), invoke.Method) == null)
					{
						Debug.LogError("Trying to Invoke method: " + invoke.Owner.GetType().Name + "." + invoke.Method + " couldn't be called.");
					}
					CallLifecycle(invoke.Owner, invoke.Method);
				}
			}
		}

		#endregion

		#region Destroy

		internal static void ScheduleDestroy(Object target, float delay)
		{
			sDestroys.Add((target, Time.time + delay));
		}

		static void RunDestroys()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (var pending in sDestroys.ToArray())
				{
					if (IsDue(pending.Due))
					{
						sDestroys.Remove(pending);
						any = true;
						if (!pending.Target.mDestroyed)
						{
							pending.Target.DestroyNow();
						}
					}
				}
			}
		}

		// OnDisable down the tree, then OnDestroy of every script that woke, then all is dead.
		internal static void DestroyGameObject(GameObject go)
		{
			if (go.mDestroyed)
			{
				return;
			}
			if (go.activeInHierarchy)
			{
				Deactivate(go);
			}
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject member in tree)
			{
				foreach (Component c in member.mComponents.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						StopCoroutines(mb);
						if (mb.mAwoken && !mb.mDestroyed)
						{
							CallLifecycle(mb, "OnDestroy");
						}
					}
				}
			}
			Transform parent = go.transform.parent;
			if (parent != null)
			{
				parent.mChildren.Remove(go.transform);
			}
			foreach (GameObject member in tree)
			{
				foreach (Component c in member.mComponents)
				{
					c.mDestroyed = true;
					if (c is MonoBehaviour)
					{
						sBehaviours.Remove((MonoBehaviour)c);
					}
				}
				member.mDestroyed = true;
				sObjects.Remove(member);
			}
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.mChildren)
			{
				CollectTree(child.gameObject, tree);
			}
		}

		internal static void DestroyComponent(Component component)
		{
			// A Transform is silently left in place here; Unity instead logs an error saying a
			// Transform cannot be destroyed and the GameObject should be destroyed.
			if (component.mDestroyed || component is Transform)
			{
				return;
			}
			MonoBehaviour mb = component as MonoBehaviour;
			if (mb != null)
			{
				Disable(mb);
				StopCoroutines(mb);
				if (mb.mAwoken)
				{
					CallLifecycle(mb, "OnDestroy");
				}
				sBehaviours.Remove(mb);
			}
			component.gameObject.mComponents.Remove(component);
			component.mDestroyed = true;
		}

		#endregion
	}
}
