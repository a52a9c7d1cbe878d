/*
 * Each test starts a fresh GameHarness, sets up the server's game status or the device's user,
 * loads the first scene and pumps frames until a popup or the village shows. It then checks texts,
 * buttons and state. A popup counts as shown only while its container is active. Failed requests
 * are counted by capturing Console.Error and counting the lines that begin with "[Error]". Tests
 * that change shared statics (Console.Error, Application.version,
 * SystemInfo.deviceUniqueIdentifier) put them back in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Job 3: the game starts in GameLoader, which asks the game status; then Cache and Configuration
// load under the progress bar and the game comes up in the village.
public class GameLoaderTests
{
	static void LoadFirstScene()
	{
		SceneManager.LoadScene(Scenes.InitialLoading);
	}

	/// <summary>
	/// Several LoadingPopup objects can exist at once, so the shown one is the first whose
	/// container is active; the result is null when none is.
	/// </summary>
	static LoadingPopup ShownPopup()
	{
		return UnityEngine.Object.FindObjectsOfType<LoadingPopup>().FirstOrDefault(x => x.PopupContainer.gameObject.activeSelf);
	}

	/// <summary>
	/// The labels of every Text under the footer, compared with the expected button texts; the
	/// array is empty when the footer holds no Text.
	/// </summary>
	static string[] Buttons(LoadingPopup popup)
	{
		return popup.Footer.GetComponentsInChildren<Text>().Select(x => x.text).ToArray();
	}

	static void Click(LoadingPopup popup)
	{
		// Only the first Button under the footer is invoked, so this fits the one-button popups
		// these tests click.
		popup.Footer.GetComponentInChildren<Button>().onClick.Invoke();
	}

	// LoadGame has started Cache.
	static bool Loading()
	{
		// Also true after the load has finished, so false means the loader never reached the Cache
		// load.
		return Singleton<Cache>.Instance.IsInitializing || Singleton<Cache>.Instance.IsInitialized;
	}

	[Fact]
	public void TheGameLoadsIntoTheVillageOfTheUsersBuildings()
	{
		GameHarness.Start();
		// The user is made before the first scene so the game finds one whose tutorial is done, as
		// StartVillage does.
		GameHarness.UserWithTutorialDone();
		LoadFirstScene();
		GameLoader loader = UnityEngine.Object.FindObjectOfType<GameLoader>();
		Slider progressBar = loader.mProgressBar;
		CanvasGroup loadingScreen = loader.CanvasGroup;
		float progress = 0f;

		Assert.True(GameHarness.Pump(() =>
		{
			// The maximum is kept over every pumped frame, so a later drop of the bar's value does
			// not hide that it reached 3.
			progress = Math.Max(progress, progressBar.value);
			return GameHarness.VillageShown();
		}));

		Assert.Equal(3f, progress);
		Assert.True(loadingScreen.alpha <= 0f);
		Village village = UnityEngine.Object.FindObjectOfType<Village>();
		Cache cache = Singleton<Cache>.Instance;
		Assert.Equal(25, village.BuildingLots.Count);
		List<Building> buildings = cache.Buildings;
		// Both sides are sorted by ID: every building the cache loaded stands on a lot, and no lot
		// holds a building the cache lacks.
		Assert.Equal(buildings.OrderBy(x => x.ID), village.BuildingLots.Where(x => x.Building != null).Select(x => x.Building).OrderBy(x => x.ID));
		foreach (Building building in buildings)
		{
			// Single also fails if two lots hold the same building.
			Assert.True(village.BuildingLots.Single(x => x.Building == building).lotRectangle.Contains(building.Position));
		}
		ResourceBarsController bars = UnityEngine.Object.FindObjectOfType<ResourceBarsController>();
		// These checks are pumped rather than asserted at once because the bars may update on a
		// later frame; the coins bar shows the user's Shields.
		Assert.True(GameHarness.Pump(() => bars.goldBar.innerText.text == cache.User.GoldStored.ToString()
			&& bars.manaBar.innerText.text == cache.User.ManaStored.ToString() && bars.coinsBar.innerText.text == cache.User.Shields.ToString()));
		// Each configuration document must be recorded in PlayerPrefs and written as name.xml
		// under the data folder.
		foreach (string document in new[] { "Localisation", "BuildingsConfiguration", "ConversionValues", "HeroesBundle", "TrainHeroes",
			"TrainPlayers", "SellFighters", "Rankings", "Constructors" })
		{
			Assert.True(PlayerPrefs.HasKey(document));
			Assert.True(File.Exists(Application.persistentDataPath + Configuration.RELATIVE_PATH + document + ".xml"));
		}
	}

	[Fact]
	public void ADisabledGameShowsThePopupWhoseButtonTriesAgain()
	{
		GameHarness.Start();
		GameServer.GameStatusSettings status = GameHarness.Server.Status;
		// Status is the server's settings object, so the next status request sees this change.
		status.Enabled = false;
		LoadFirstScene();

		Assert.True(GameHarness.Pump(() => ShownPopup() != null));
		// The click hides the popup and asks again; the server still says disabled, so the same
		// popup comes back.
		Click(ShownPopup());
		Assert.Null(ShownPopup());
		Assert.True(GameHarness.Pump(() => ShownPopup() != null));

		LoadingPopup popup = ShownPopup();
		Assert.Equal(status.EnabledTitle, popup.Title.text);
		Assert.Equal(status.EnabledMessage, popup.Body.text);
		Assert.Equal(new[] { status.EnabledButton }, Buttons(popup));
		Assert.False(Loading());

		status.Enabled = true;
		Click(popup);
		Assert.True(GameHarness.Pump(GameHarness.VillageShown));
	}

	[Fact]
	public void ABannedPlayerStaysOnAPopupWithoutButtons()
	{
		GameHarness.Start();
		GameServer.GameStatusSettings status = GameHarness.Server.Status;
		status.Banned = true;
		LoadFirstScene();

		Assert.True(GameHarness.Pump(() => ShownPopup() != null));
		// A hundred more frames show that the banned popup stays up and no load begins.
		EngineLoop.RunFrames(100);

		LoadingPopup popup = ShownPopup();
		Assert.Equal(status.BannedTitle, popup.Title.text);
		Assert.Equal(status.BannedMessage, popup.Body.text);
		Assert.Empty(Buttons(popup));
		Assert.False(Loading());
	}

	[Fact]
	public void TheMigrationVersionLeadsToTheMigrationNotice()
	{
		GameHarness.Start();
		// No build can meet this minimum version; the asserts expect MigrationManager in place of
		// GameLoader.
		GameHarness.Server.Status.MinimumVersion = "999.999.999";
		LoadFirstScene();

		Assert.True(GameHarness.Pump(() => ShownPopup() != null));

		Assert.NotNull(UnityEngine.Object.FindObjectOfType<MigrationManager>());
		Assert.Null(UnityEngine.Object.FindObjectOfType<GameLoader>());
		Localisation texts = Singleton<Configuration>.Instance.Localization;
		LoadingPopup popup = ShownPopup();
		Assert.Equal(texts.GetText("1100.txt.not.logged.in"), popup.Body.text);
		Assert.Equal(new[] { texts.GetText(Localisation.ACCEPT), texts.GetText("1100.txt.preserve.game") }, Buttons(popup));
	}

	// The versions compare part by part, as numbers, and the first part that differs decides.
	[Theory]
	[InlineData("1.10", true)]
	[InlineData("0.12", false)]
	public void AnOutdatedVersionShowsThePopupThatOpensTheStore(string minimumVersion, bool outdated)
	{
		string version = Application.version;
		// For "1.10", 9 is less than 10, so the game is outdated. For "0.12", the first part
		// decides (1 is greater than 0), even though 12 is greater than 9.
		Application.version = "1.9";
		try
		{
			GameHarness.Start();
			GameServer.GameStatusSettings status = GameHarness.Server.Status;
			status.MinimumVersion = minimumVersion;
			LoadFirstScene();

			// The pump ends on whichever comes first, a popup or the start of the Cache load.
			Assert.True(GameHarness.Pump(() => ShownPopup() != null || Loading()));
			Assert.Equal(outdated, !Loading());
			if (outdated)
			{
				LoadingPopup popup = ShownPopup();
				Assert.Equal(status.VersionTitle, popup.Title.text);
				Click(popup);
				// The Android URL is the one expected here.
				Assert.Equal(status.AndroidUrl, Application.lastOpenedURL);
			}
		}
		finally
		{
			Application.version = version;
		}
	}

	[Fact]
	public void FourFailedStatusChecksShowTheReloadPopupWhoseButtonTriesAgain()
	{
		GameHarness.Start();
		// The port is kept so the server can restart on the address already in
		// JSONBuilder.BaseURL.
		int port = GameHarness.Server.Port;
		GameHarness.Server.Stop();
		TextWriter log = Console.Error;
		StringWriter errors = new StringWriter();
		// The failed requests' log lines are captured in a StringWriter so they can be counted.
		Console.SetError(errors);
		try
		{
			LoadFirstScene();
			Assert.True(GameHarness.Pump(() => ShownPopup() != null));
		}
		finally
		{
			Console.SetError(log);
		}

		// Four failed status requests, each logging one "[Error]" line, come before the reload
		// popup.
		Assert.Equal(4, errors.ToString().Split('\n').Count(x => x.StartsWith("[Error]")));
		LoadingPopup popup = ShownPopup();
		// The reload popup's texts are the first entry of the loader's localization list.
		LoadingPopupTexts texts = UnityEngine.Object.FindObjectOfType<GameLoader>().localization[0];
		Assert.Equal(texts.Title, popup.Title.text);
		Assert.Equal(new[] { texts.Button }, Buttons(popup));

		GameHarness.Server.Start(port);
		Click(popup);
		Assert.Null(ShownPopup());
		Assert.True(GameHarness.Pump(GameHarness.VillageShown));
	}

	// A cache start that found no server is started again by the village, the next scene that asks.
	[Fact]
	public void AFailedCacheStartIsTakenUpAgainByTheVillage()
	{
		GameHarness.Start();
		GameHarness.UserWithTutorialDone();
		int port = GameHarness.Server.Port;
		GameHarness.Server.Stop();
		bool failed = false;
		Singleton<Cache>.Instance.OnErrorDuringInitialization.AddListener(x => failed = true);
		// Cache is started directly, with no scene loaded, against the stopped server until its
		// error event fires.
		Singleton<Cache>.Instance.Initialize();
		Assert.True(GameHarness.Pump(() => failed));

		GameHarness.Server.Start(port);
		// Loading the Village scene on its own must start the Cache again.
		SceneManager.LoadScene(Scenes.Village);
		Assert.True(GameHarness.Pump(GameHarness.VillageShown));
	}

	// The server refuses a blank device id, so the cache cannot load: after four attempts the
	// reload popup's button starts the load again, with four attempts more, and then the village.
	[Fact]
	public void FourFailedCacheLoadsShowTheReloadPopupWhoseButtonLoadsAgain()
	{
		GameHarness.Start();
		GameHarness.UserWithTutorialDone();
		string device = SystemInfo.deviceUniqueIdentifier;
		// The blank id makes every cache request fail until the id is restored in finally.
		SystemInfo.deviceUniqueIdentifier = string.Empty;
		TextWriter log = Console.Error;
		StringWriter errors = new StringWriter();
		Console.SetError(errors);
		try
		{
			LoadFirstScene();
			Assert.True(GameHarness.Pump(() => ShownPopup() != null));
			// The first reload popup's button starts a second round of attempts, which ends on the
			// same popup.
			Click(ShownPopup());
			Assert.True(GameHarness.Pump(() => ShownPopup() != null));
		}
		finally
		{
			Console.SetError(log);
			SystemInfo.deviceUniqueIdentifier = device;
		}

		// Two rounds of four failed attempts give eight "[Error]" lines.
		Assert.Equal(8, errors.ToString().Split('\n').Count(x => x.StartsWith("[Error]")));
		LoadingPopup popup = ShownPopup();
		Assert.Equal(new[] { UnityEngine.Object.FindObjectOfType<GameLoader>().localization[0].Button }, Buttons(popup));

		// With the real id back, this load reaches the village.
		Click(popup);
		Assert.True(GameHarness.Pump(GameHarness.VillageShown));
	}

	[Fact]
	public void AConfigurationDocumentOfTheCurrentVersionIsReadFromDisk()
	{
		GameHarness.Start();
		// The Texts version is read from the same data folder the server uses; storing it under
		// the Localisation key marks the disk copy as current.
		int version = new GameServer.Documents(Path.Combine(AppContext.BaseDirectory, "data")).GetVersion("Texts");
		Directory.CreateDirectory(Application.persistentDataPath + Configuration.RELATIVE_PATH);
		File.WriteAllText(Application.persistentDataPath + Configuration.RELATIVE_PATH + "Localisation.xml",
			"<texts><text id=\"test.disk\"><en>Read from disk</en></text></texts>");
		PlayerPrefs.SetInt("Localisation", version);
		LoadFirstScene();

		Assert.True(GameHarness.Pump(GameHarness.VillageShown));

		// Only the file written above holds this id, so the text shows that the disk copy was
		// used.
		Assert.Equal("Read from disk", Singleton<Configuration>.Instance.Localization.GetText("test.disk"));
	}
}
