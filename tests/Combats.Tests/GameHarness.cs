using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;

// The game as the Player runs it, for the job tests: a fresh engine, a fresh game server stand-in
// in-process and a fresh data folder; then the first scene, pumped until the village is shown.
public static class GameHarness
{
	public static GameServer.Server Server { get; private set; }

	// Everything fresh, the Player's scenes registered; no scene loaded yet.
	public static void Start()
	{
		if (Server != null)
		{
			Server.Stop();
		}
		Server = new GameServer.Server();
		Server.Start();
		Combats.JSONBuilder.BaseURL = Server.BaseURL;

		EngineLoop.Reset();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "combats-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		Scenes.RegisterAll();
	}

	// Start, then the game from its first scene until the village is up and the loading screen gone.
	// Unless the tutorial is asked for, the device's user has already completed it; arrange may then
	// change that user on the server before the game asks for it.
	public static Village StartVillage(bool tutorial = false, Action<GameServer.UserState> arrange = null)
	{
		Start();
		if (!tutorial)
		{
			GameServer.UserState user = UserWithTutorialDone();
			if (arrange != null)
			{
				arrange(user);
			}
		}
		SceneManager.LoadScene(Scenes.InitialLoading);
		Xunit.Assert.True(Pump(VillageShown), "The village was not shown.");
		return UnityEngine.Object.FindObjectOfType<Village>();
	}

	// The device's user on the server, made before the game asks for it, with the tutorial done.
	public static GameServer.UserState UserWithTutorialDone()
	{
		GameServer.UserState user = Server.World.CreateUser(SystemInfo.deviceUniqueIdentifier, "en");
		foreach (TutorialStep step in Enum.GetValues(typeof(TutorialStep)))
		{
			if (step != TutorialStep.Unknown)
			{
				user.Tutorials.Add(Tutorial.ToString(step));
			}
		}
		return user;
	}

	// The device's user as the server keeps it, brought up to date; null once it is deleted.
	public static GameServer.UserState ServerUser()
	{
		lock (Server.World)
		{
			return Server.World.FindUser(SystemInfo.deviceUniqueIdentifier);
		}
	}

	public static string Text(string id)
	{
		return Singleton<Configuration>.Instance.Localization.GetText(id);
	}

	// A finger down on the tile, for one frame, where the camera shows it.
	public static void Tap(Village village, int2 tile)
	{
		Vector3 world = village.transform.TransformPoint(village.Grid.CartesianToIso(tile));
		Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = Camera.main.WorldToScreenPoint(world) } };
		EngineLoop.Frame();
		Input.touches = new Touch[0];
	}

	public static BuildingController Lot(Village village, int2 tile)
	{
		return village.BuildingLots.Single(x => x.lotRectangle.Contains(tile));
	}

	public static bool VillageShown()
	{
		Village village = UnityEngine.Object.FindObjectOfType<Village>();
		return village != null && village.IsInitialized && UnityEngine.Object.FindObjectOfType<GameLoader>() == null;
	}

	// Frames until the condition holds (true), or the seconds run out (false). The game's requests
	// run meanwhile on other threads.
	public static bool Pump(Func<bool> condition, double seconds = 30)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition())
		{
			if (watch.Elapsed.TotalSeconds > seconds)
			{
				return false;
			}
			EngineLoop.Frame();
			Thread.Sleep(1);
		}
		return true;
	}
}
