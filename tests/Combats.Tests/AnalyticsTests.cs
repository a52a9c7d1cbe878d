using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// Job 24: the analytics manager, kept from the loading scene on, hands the game's events, screens
// and transactions to the analytics plug-in, a stand-in that writes each hit to the game's log.
public class AnalyticsTests
{
	static readonly int2 GOLD_MINE = new int2(-2, 1);
	static readonly string BUNDLE = "shields_01";

	#region Helpers

	// The analytics hits that the game logs while the action runs.
	static List<string> Hits(Action action)
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Error;
		Console.SetError(TextWriter.Synchronized(log));
		try
		{
			action();
		}
		finally
		{
			Console.SetError(console);
		}
		string prefix = "[Log] Analytics ";
		return log.ToString().Split('\n').Where(x => x.StartsWith(prefix)).Select(x => x.Substring(prefix.Length).TrimEnd('\r')).ToList();
	}

	// The hits expected, in their order, each once.
	static void AssertHits(string[] expected, List<string> hits)
	{
		Assert.Equal(expected, hits.Where(x => expected.Contains(x)));
	}

	static User User
	{
		get { return Singleton<Cache>.Instance.User; }
	}

	// A finger down on the gold mine, for one frame, once it has gold to collect; the gold collected.
	static int Collect(Village village)
	{
		ResourceGeneratorController mine = village.BuildingLots.Single(x => x.lotRectangle.Contains(GOLD_MINE)).GetComponent<ResourceGeneratorController>();
		Assert.True(GameHarness.Pump(() => mine.IsReadyToCollect));
		int gold = User.GoldStored;
		Vector3 world = village.transform.TransformPoint(village.Grid.CartesianToIso(GOLD_MINE));
		Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = Camera.main.WorldToScreenPoint(world) } };
		EngineLoop.Frame();
		Input.touches = new Touch[0];
		return User.GoldStored - gold;
	}

	// The bundle bought in the shop that the shields bar's button opens; a paid purchase until its
	// shields are added. Its transaction's id.
	static string Buy(bool paid)
	{
		int shields = User.Shields;
		UnityEngine.Object.FindObjectOfType<ResourceBarsController>().addShieldsButton.onClick.Invoke();
		StoreBundleSlot slot = null;
		Assert.True(GameHarness.Pump(() => (slot = UnityEngine.Object.FindObjectOfType<StoreBundleSlot>()) != null));
		UnityPurchasing.AnswersPaid = paid;
		try
		{
			slot.Button.onClick.Invoke();
		}
		finally
		{
			UnityPurchasing.AnswersPaid = false;
		}
		Assert.True(!paid || GameHarness.Pump(() => User.Shields > shields));
		return Singleton<IAPManager>.Instance.GetProduct(BUNDLE).transactionID;
	}

	static string[] Purchase(string transaction)
	{
		return new[]
		{
			"event: category=Shop Escudos action=Compra completada label=" + BUNDLE + " value=0",
			"transaction: id=" + transaction + " affiliation=Tienda de Escudos revenue=0 currency=",
			"item: transaction=" + transaction + " name=" + BUNDLE + " sku=" + BUNDLE + " price=0 currency= quantity=1"
		};
	}

	#endregion

	[Fact]
	public void TheGamesEventsScreensAndTransactionsReachTheAnalytics()
	{
		int gold = 0;
		string transaction = null;
		List<string> hits = Hits(() =>
		{
			Village village = GameHarness.StartVillage();
			gold = Collect(village);
			GameHarness.Tap(village, GOLD_MINE);
			Singleton<SubMenuController>.Instance.infoButton.onClick.Invoke();
			transaction = Buy(true);
			Singleton<HudController>.Instance.OpenMenu(MenuType.Village);
			UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Single(x => x.name == "AttackButton").OnPointerClick(null);
			Assert.True(GameHarness.Pump(() => UnityEngine.Object.FindObjectOfType<Combats.GameManager>() != null));
		});

		Assert.True(gold > 0);
		AssertHits(new[]
		{
			"session start (version 1.0)",
			"screen: 010 Villa",
			"event: category=Villa action=Recolección de oro label= value=" + gold,
			"screen: 024 Popup Info Edificios",
			"screen: 060 Compra Escudos Premium"
		}.Concat(Purchase(transaction)).Concat(new[] { "screen: 010 Villa", "event: category=Villa action=Atacar desde villa label= value=0" }).ToArray(), hits);
	}

	// The shop, kept across scenes, is listened to once however often the village is loaded; a
	// purchase that fails is logged as an error.
	[Fact]
	public void AfterTheGameReloadsAPurchaseIsLoggedOnceAndAFailedOneAsAnError()
	{
		GameHarness.StartVillage();
		SceneManager.LoadScene(Scenes.InitialLoading);
		Assert.True(GameHarness.Pump(() => UnityEngine.Object.FindObjectOfType<GameLoader>() != null));
		Assert.True(GameHarness.Pump(GameHarness.VillageShown));
		string transaction = null;

		List<string> hits = Hits(() =>
		{
			transaction = Buy(true);
			Buy(false);
			Assert.IsType<StadiumMenu>(Singleton<HudController>.Instance.OpenMenu(MenuType.Stadium)).CombatsButton.OnPointerClick(null);
		});

		AssertHits(Purchase(transaction).Concat(new[]
		{
			"event: category=Shop Escudos action=Error en compra label=" + BUNDLE + " value=0",
			"event: category=Estadio action=Atacar desde estadio label= value=0"
		}).ToArray(), hits);
	}
}
