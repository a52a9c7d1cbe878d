/*
 * The start: the Unity player's part. It points the game at the game server given on the command
 * line (or starts the game server stand-in on a free port), builds the scenes as the game loads
 * them, loads the first one and drives the frame loop in real time. It prints what the screen
 * would show: the loading progress, a popup, and once the loading screen is gone the village's
 * lots and the HUD's resource values; then it exits. The log goes to the error stream.
 *
 * Usage: Player [SERVER_URL]
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	public static class Program
	{
		// A minute of frames at most; the bars' fill lasts up to 2.5 s after the loading screen.
		static readonly int MAX_FRAMES = 3000;
		static readonly int SETTLE_FRAMES = 150;

		static string sProgress;

		public static int Main(string[] args)
		{
			GameServer.Server server = null;
			if (args.Length > 0)
			{
				Combats.JSONBuilder.BaseURL = args[0];
			}
			else
			{
				server = new GameServer.Server();
				server.Start();
				Combats.JSONBuilder.BaseURL = server.BaseURL;
			}
			// The chat server runs beside the Player, on this machine (README).
			ChatController.serverip = "127.0.0.1";
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "combats-player-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Application.persistentDataPath);

			Scenes.RegisterAll();
			SceneManager.LoadScene(Scenes.InitialLoading);
			int result = Run();

			if (server != null)
			{
				server.Stop();
			}
			return result;
		}

		// Frames until the village is shown, or a popup waits on the player.
		static int Run()
		{
			int settle = SETTLE_FRAMES;
			for (int frame = 0; frame < MAX_FRAMES; frame++)
			{
				EngineLoop.Frame();
				Thread.Sleep(TimeSpan.FromSeconds(EngineLoop.FrameStep));
				PrintProgress();
				if (PrintPopup())
				{
					return 1;
				}
				if (VillageShown() && --settle == 0)
				{
					PrintVillage();
					PrintHud();
					return 0;
				}
			}
			Console.WriteLine("The village did not come up.");
			return 1;
		}

		static bool VillageShown()
		{
			Village village = UnityEngine.Object.FindObjectOfType<Village>();
			return village != null && village.IsInitialized && UnityEngine.Object.FindObjectOfType<GameLoader>() == null;
		}

		static void PrintProgress()
		{
			GameLoader loader = UnityEngine.Object.FindObjectOfType<GameLoader>();
			if (loader != null && loader.mProgresAmount.text != sProgress && loader.mProgresAmount.text != string.Empty)
			{
				sProgress = loader.mProgresAmount.text;
				Console.WriteLine("Loading " + sProgress + "%");
			}
		}

		static bool PrintPopup()
		{
			foreach (LoadingPopup popup in UnityEngine.Object.FindObjectsOfType<LoadingPopup>())
			{
				if (popup.PopupContainer.gameObject.activeSelf)
				{
					Console.WriteLine("Popup: " + popup.Title.text + " / " + popup.Body.text);
					foreach (UnityEngine.UI.Text button in popup.Footer.GetComponentsInChildren<UnityEngine.UI.Text>())
					{
						Console.WriteLine("  [" + button.text + "]");
					}
					return true;
				}
			}
			return false;
		}

		static void PrintVillage()
		{
			Village village = UnityEngine.Object.FindObjectOfType<Village>();
			int empty = 0;
			Console.WriteLine("Village " + village.VillageDimensions.x + "x" + village.VillageDimensions.y + ", " + village.BuildingLots.Count + " lots:");
			foreach (BuildingController lot in village.BuildingLots)
			{
				if (lot.Building == null)
				{
					empty++;
					continue;
				}
				Rect rect = lot.lotRectangle;
				Console.WriteLine("  (" + rect.x + ", " + rect.y + ") " + rect.width + "x" + rect.height + ": " + lot.Building.Type
					+ " level " + lot.Building.Level + (lot.BuildingSprite.sprite != null ? ", showing " + lot.BuildingSprite.sprite.name : string.Empty));
			}
			Console.WriteLine("  " + empty + " empty lots");
		}

		// The bars that the HUD shows.
		static void PrintHud()
		{
			ResourceBarsController bars = UnityEngine.Object.FindObjectOfType<ResourceBarsController>();
			List<string> shown = new List<string>();
			Bar(shown, "gold ", bars.goldBar, true);
			Bar(shown, "mana ", bars.manaBar, true);
			Bar(shown, "shields ", bars.coinsBar, false);
			Bar(shown, "training slots ", bars.trainSlotsBar, false);
			Console.WriteLine("HUD: " + string.Join(", ", shown));
		}

		static void Bar(List<string> shown, string name, BarController bar, bool maximum)
		{
			if (bar.gameObject.activeSelf)
			{
				shown.Add(name + bar.innerText.text + (maximum ? " / " + bar.MaximumValue : string.Empty));
			}
		}
	}
}
