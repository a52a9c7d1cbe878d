using System;
using System.Collections;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

// Job 22: the promo (at most once a day) and the pages of push notifications show in the device's
// web view; a page's unity://goto?menu= link closes it and opens that menu; the scene's link
// buttons open a URL, the web view or a mail.
public class WebPagesTests
{
	static readonly string PROMO = "http://promo.example/2x1";
	static readonly string PUSH = "http://push.example/news";

	#region Helpers

	static string Today
	{
		get { return DateTime.Now.ToString("MM/dd/yyyy"); }
	}

	// The web page dialog shown, if any (one that closes is gone at the end of the frame).
	static NotificationsController Page()
	{
		NotificationsController page = UnityEngine.Object.FindObjectOfType<NotificationsDialogManager>().GetComponentInChildren<NotificationsController>();
		return page != null && page.webView.IsShowing ? page : null;
	}

	static bool Shows(string url)
	{
		return Page() != null && Page().webView.URL == url;
	}

	static void Click(string button)
	{
		GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
	}

	static void Push(string p, string u, bool launchedGame = false)
	{
		NotificationService.ReceiveRemoteNotification(new CrossPlatformNotification { UserInfo = new Hashtable { { "p", p }, { "u", u } } }, launchedGame);
	}

	static string Text(string id, params object[] args)
	{
		return Singleton<Configuration>.Instance.Localization.GetText(id, args);
	}

	#endregion

	[Fact]
	public void ThePromoShowsOnceTheGameIsReadyUntilItsCloseButton()
	{
		GameHarness.StartVillage(arrange: user => GameHarness.Server.Status.PromoUrl = PROMO);
		Assert.True(Shows(PROMO));
		Assert.Equal(Today, PlayerPrefs.GetString("lastPromo"));

		Page().transform.Find("CloseButton").GetComponent<Button>().onClick.Invoke();
		EngineLoop.Frame();
		Assert.Null(UnityEngine.Object.FindObjectOfType<NotificationsController>());
	}

	// The day the promo was last shown is kept: it shows again on another day only.
	[Theory]
	[InlineData(0, false)]
	[InlineData(-1, true)]
	public void ThePromoShowsAtMostOnceADay(int lastShown, bool shown)
	{
		GameHarness.StartVillage(arrange: user =>
		{
			GameHarness.Server.Status.PromoUrl = PROMO;
			PlayerPrefs.SetString("lastPromo", DateTime.Now.AddDays(lastShown).ToString("MM/dd/yyyy"));
		});
		Assert.Equal(shown, Shows(PROMO));
		Assert.Equal(Today, PlayerPrefs.GetString("lastPromo"));
	}

	[Fact]
	public void APushShowsItsPageAndItsGotoLinkOpensTheMenu()
	{
		GameHarness.StartVillage();
		Push(PUSH, string.Empty);
		Assert.True(Shows(PUSH));
		EngineLoop.Frame();

		Page().webView.OpenLink("unity://goto?menu=Missions");
		Assert.IsType<MissionsMenu>(Singleton<HudController>.Instance.CurrentMenu);
		Assert.Null(Page());
		EngineLoop.Frame();
		Assert.Null(UnityEngine.Object.FindObjectOfType<NotificationsController>());
	}

	// Without a page under p, the page under u is shown once it has been fetched; a page that cannot
	// be fetched, or a p that is no web address, shows nothing.
	[Theory]
	[InlineData("", "/data/Texts", true)]
	[InlineData("", "/nothing", false)]
	[InlineData("news", "", false)]
	public void APushWithoutAPageFetchesTheOneItNames(string p, string u, bool shown)
	{
		GameHarness.StartVillage();
		string url = u.Length > 0 ? GameHarness.Server.BaseURL + u : u;
		Push(p, url);
		Assert.Equal(shown, GameHarness.Pump(() => Page() != null, 3));
		if (shown)
		{
			Assert.True(Shows(url));
		}
	}

	// A push without p at all is one with an empty p: the page under u is fetched and shown, and the
	// plain notifications manager keeps it as the page waiting to be shown.
	[Fact]
	public void APushWithoutPShowsThePageUnderU()
	{
		GameHarness.StartVillage();
		string url = GameHarness.Server.BaseURL + "/data/Texts";
		NotificationService.ReceiveRemoteNotification(new CrossPlatformNotification { UserInfo = new Hashtable { { "u", url } } }, false);
		Assert.True(GameHarness.Pump(() => Shows(url), 3));

		GameHarness.Start();
		url = GameHarness.Server.BaseURL + "/data/Texts";
		new GameObject("Notifications").AddComponent<NotificationsManager>();
		NotificationService.ReceiveRemoteNotification(new CrossPlatformNotification { UserInfo = new Hashtable { { "u", url } } }, false);
		Assert.True(GameHarness.Pump(() => PlayerPrefs.GetString("urlNotif") == url, 3));
	}

	// A push that launches the game shows its page once the game is ready, instead of the promo.
	[Fact]
	public void APushThatLaunchedTheGameShowsWhenItIsReady()
	{
		GameHarness.Start();
		GameHarness.Server.Status.PromoUrl = PROMO;
		SceneManager.LoadScene(Scenes.InitialLoading);
		Assert.True(GameHarness.Pump(() => UnityEngine.Object.FindObjectOfType<NotificationsDialogManager>() != null));
		Push(PUSH, string.Empty, true);
		Assert.Null(Page());

		Assert.True(GameHarness.Pump(GameHarness.VillageShown));
		Assert.True(Shows(PUSH));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<NotificationsController>());
	}

	// The push that launched the game may come once the game is ready: its page shows at once.
	[Fact]
	public void APushThatLaunchedTheGameShowsAtOnceWhenItComesOnceTheGameIsReady()
	{
		GameHarness.StartVillage();
		Push(PUSH, string.Empty, true);
		Assert.True(Shows(PUSH));
	}

	// Once the village has made way for the combat, a push finds no village to show it in, and the
	// combat goes on.
	[Fact]
	public void APushDuringTheCombatLeavesItRunning()
	{
		GameHarness.StartVillage();
		UnityEngine.Object.FindObjectOfType<Combats.SceneLoader>().LoadScene();
		Assert.True(GameHarness.Pump(() => UnityEngine.Object.FindObjectOfType<Combats.LobbyGUIController>() != null));

		Assert.Null(Record.Exception(() => Push(PUSH, string.Empty)));
	}

	// A goto link names the menu to open (an unknown one is the village's); any other link of the
	// game's scheme does nothing, and a web link loads in the web view.
	[Theory]
	[InlineData("unity://goto?menu=Stadium", typeof(StadiumMenu), true)]
	[InlineData("unity://goto?menu=Settings", typeof(UserSettingsMenu), true)]
	[InlineData("unity://goto?menu=Nowhere", typeof(VillageMenu), true)]
	[InlineData("unity://goto?page=Stadium", typeof(VillageMenu), false)]
	[InlineData("unity://open?menu=Stadium", typeof(VillageMenu), false)]
	[InlineData("http://news.example/more", typeof(VillageMenu), false)]
	public void APagesLinkOpensTheMenuItNames(string link, Type menu, bool closes)
	{
		GameHarness.StartVillage();
		Click("NewsButton");
		WebView webView = Page().webView;
		EngineLoop.Frame();

		webView.OpenLink(link);

		Assert.IsType(menu, Singleton<HudController>.Instance.CurrentMenu);
		Assert.Equal(closes, Page() == null);
		if (link.StartsWith("http"))
		{
			Assert.Equal(link, webView.URL);
		}
	}

	[Fact]
	public void TheLinkButtonsOpenTheirAddressTheNewsInTheUsersLanguageAndAMailToTheSupport()
	{
		GameHarness.StartVillage();
		User user = Singleton<Cache>.Instance.User;

		Click("RateButton");
		Assert.Equal("http://rate.example/", Application.lastOpenedURL);

		Click("NewsButton");
		Assert.True(Shows("http://news.example/?lang=" + user.Language + "&plat=adr"));

		Click("SupportButton");
		string mail = Application.lastOpenedURL;
		string prefix = "mailto:support@game.example?subject=";
		Assert.StartsWith(prefix, mail);
		Assert.DoesNotContain(' ', mail);
		Assert.Equal(Text("text.support.subject", user.DeviceID, user.Language), Uri.UnescapeDataString(mail.Substring(prefix.Length)));
	}
}
