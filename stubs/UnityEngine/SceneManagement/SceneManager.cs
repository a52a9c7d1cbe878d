// Stand-in for the Unity engine: loads and unloads scenes. A scene's objects come from the builder
// that the host registered under its name (EngineLoop.RegisterScene); what the builder leaves unset
// is wired as a scene would have it (SceneWiring).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Keeps the loaded scenes as records, one of them active, and builds a scene by running its
	/// registered builder. While it runs, new objects take that scene and each added component is
	/// gathered into a list, which the wiring step then fills. Loads queued during a frame and
	/// asynchronous operations are run from EndOfFrame.
	/// </summary>
	public static class SceneManager
	{
		internal sealed class SceneRecord
		{
			internal readonly string Name;

			internal SceneRecord(string name)
			{
				Name = name;
			}
		}

		internal static readonly SceneRecord DontDestroyOnLoadScene = new SceneRecord("DontDestroyOnLoad");
		internal static readonly Dictionary<string, Action> sBuilders = new Dictionary<string, Action>();
		static readonly List<SceneRecord> sLoaded = new List<SceneRecord>();
		static readonly List<Action> sPendingLoads = new List<Action>();
		static readonly List<AsyncOperation> sOperations = new List<AsyncOperation>();
		static SceneRecord sActive;
		static SceneRecord sBuilding;
		static List<Component> sBuilt;

		// Done at the end of the frame (at once when no frame is running).
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (EngineLoop.InFrame)
			{
				sPendingLoads.Add(() => Load(sceneName, mode));
			}
			else
			{
				Load(sceneName, mode);
			}
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation operation = new AsyncOperation();
			operation.mComplete = () => Load(sceneName, mode);
			sOperations.Add(operation);
			return operation;
		}

		public static bool UnloadScene(string sceneName)
		{
			SceneRecord record = sLoaded.Find(s => s.Name == sceneName);
			if (record == null)
			{
				return false;
			}
			Unload(record);
			return true;
		}

		public static Scene GetActiveScene()
		{
			return new Scene(Active);
		}

		#region Engine side

		static SceneRecord Active
		{
			get
			{
				if (sActive == null)
				{
					sActive = new SceneRecord("Untitled");
					sLoaded.Add(sActive);
				}
				return sActive;
			}
		}

		internal static SceneRecord SceneForNewObject
		{
			get { return sBuilding ?? Active; }
		}

		internal static void ComponentAdded(Component component)
		{
			if (sBuilding != null)
			{
				sBuilt.Add(component);
			}
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			Action builder;
			if (!sBuilders.TryGetValue(sceneName, out builder))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneRecord loaded in sLoaded.ToArray())
				{
					Unload(loaded);
				}
			}
			SceneRecord record = new SceneRecord(sceneName);
			sLoaded.Add(record);
			if (mode == LoadSceneMode.Single || sActive == null)
			{
				sActive = record;
			}
			SceneRecord previous = sBuilding;
			List<Component> previousBuilt = sBuilt;
			EngineLoop.BeginDefer();
			try
			{
				sBuilding = record;
				sBuilt = new List<Component>();
				builder();
				List<Component> built = sBuilt;
				sBuilding = previous;
				sBuilt = previousBuilt;
				SceneWiring.Wire(built, record);
			}
			finally
			{
				sBuilding = previous;
				sBuilt = previousBuilt;
				EngineLoop.EndDefer();
			}
		}

		static void Unload(SceneRecord record)
		{
			foreach (GameObject go in EngineLoop.AllObjects())
			{
				if (!go.mDestroyed && go.transform.parent == null && go.mScene == record)
				{
					EngineLoop.DestroyGameObject(go);
				}
			}
			sLoaded.Remove(record);
			if (sActive == record)
			{
				sActive = sLoaded.Count > 0 ? sLoaded[0] : null;
			}
		}

		internal static IEnumerable<GameObject> ObjectsOf(SceneRecord record)
		{
			foreach (GameObject go in EngineLoop.AllObjects())
			{
				if (!go.mDestroyed && go.SceneOf == record)
				{
					yield return go;
				}
			}
		}

		// Pending loads, then a step of each asynchronous load.
		internal static void EndOfFrame()
		{
			Action[] loads = sPendingLoads.ToArray();
			sPendingLoads.Clear();
			foreach (Action load in loads)
			{
				load();
			}
			foreach (AsyncOperation operation in sOperations.ToArray())
			{
				if (operation.Advance())
				{
					sOperations.Remove(operation);
				}
			}
		}

		internal static void Reset()
		{
			sLoaded.Clear();
			sPendingLoads.Clear();
			sOperations.Clear();
			sActive = null;
			sBuilding = null;
			sBuilt = null;
		}

		#endregion
	}
}
