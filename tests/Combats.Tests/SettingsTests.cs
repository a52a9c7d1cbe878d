/*
 * Drives the settings menu and related user screens through the game's own UI components, then
 * checks the result on both the game server's user record and the client's cached user. Each test
 * starts a village and opens the menu by invoking the user panel's settings button. It then acts
 * by invoking button, toggle and input events directly, and waits with GameHarness.Pump, whose
 * boolean result is always asserted. The picked image and the Facebook test user are static, so
 * tests that set them reset them in finally blocks and later tests do not inherit them.
 */
using System;
using System.Linq;
using System.Reflection;
using AndroidPermissionGranter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Jobs 17 to 19, from the settings menu that the user panel's button opens: the name, language,
// audio, notifications and the debug delete (17), and the city's name; the avatar (18); the link
// to Facebook, and the migration notice that offers it (19).
public class SettingsTests
{
	/// <summary>
	/// Opens the menu the way a player would, through the HUD's user panel button. It then waits
	/// until the language flags exist, because the language test reads its toggles from that
	/// container and would find none earlier.
	/// </summary>
	static UserSettingsMenu OpenSettings()
	{
		UserPanelController panel = UnityEngine.Object.FindObjectOfType<HudController>().userPanel;
		panel.SettingsButton.onClick.Invoke();
		UserSettingsMenu settings = UnityEngine.Object.FindObjectOfType<UserSettingsMenu>();
		Assert.True(GameHarness.Pump(() => settings.LanguageFlagsContainer.childCount > 0));
		return settings;
	}

	static void Click(Component parent, string button)
	{
		// Single throws if no child button has the name, or if more than one does. A renamed or
		// duplicated button then fails the test here instead of a wrong button being clicked.
		parent.GetComponentsInChildren<Button>().Single(x => x.name == button).onClick.Invoke();
	}

	static DefaultDialogManager Dialogs
	{
		// The one shared dialog manager, whose modal panel and title show the outcome of a rename
		// or a link.
		get { return Singleton<DefaultDialogManager>.Instance; }
	}

	// The village went away and came back from the first scene.
	static void ReloadSeen(Village before)
	{
		// Waits for the passed village to be destroyed (Unity's overloaded == makes a destroyed
		// object equal null) and for a new village to be shown. Checking VillageShown alone could
		// pass on the old village before it goes.
		Assert.True(GameHarness.Pump(() => before == null && GameHarness.VillageShown()));
	}

	[Fact]
	public void TheNameIsChangedUnlessItIsTaken()
	{
		GameHarness.StartVillage();
		UserSettingsMenu settings = OpenSettings();
		UserPanelController panel = UnityEngine.Object.FindObjectOfType<UserPanelController>();

		// onEndEdit is invoked directly with the new text, as the InputField would when editing
		// ends; the field's text is not set first.
		settings.UsernameInputField.onEndEdit.Invoke("Kickoff");
		Assert.True(GameHarness.Pump(() => ServerUser().Name == "Kickoff"));
		Assert.Equal("Kickoff", panel.userName.text);

		// An existing server user's name, so the rename below asks for a name already in use.
		string taken = GameHarness.Server.World.FindUser("bot-1").Name;
		settings.UsernameInputField.onEndEdit.Invoke(taken);
		// The refusal shows a modal dialog with key 905's header. Both the server's name and the
		// field's text stay at the earlier accepted name.
		Assert.True(GameHarness.Pump(() => Dialogs.modalPanelObject.activeSelf));
		Localisation texts = Singleton<Configuration>.Instance.Localization;
		Assert.Equal(texts.GetText("905.text.header"), Dialogs.titleText.text);
		Assert.Equal("Kickoff", ServerUser().Name);
		Assert.Equal("Kickoff", settings.UsernameInputField.text);
	}

	[Fact]
	public void AnotherLanguageReloadsTheGameInIt()
	{
		Village village = GameHarness.StartVillage();
		UserSettingsMenu settings = OpenSettings();
		// The Spanish flag must start off, or setting isOn below would be no change and raise no
		// event.
		LanguageToggle spanish = settings.LanguageFlagsContainer.GetComponentsInChildren<LanguageToggle>().Single(x => x.LanguageCode == "es");
		Assert.False(spanish.GetComponent<Toggle>().isOn);

		// Setting isOn through the property fires the toggle's onValueChanged, which starts the
		// language change and the reload.
		spanish.GetComponent<Toggle>().isOn = true;

		ReloadSeen(village);
		Assert.Equal("es", ServerUser().Language);
		Assert.Equal("es", Singleton<Cache>.Instance.User.Language);
		// A translated shop title after the reload shows the localisation itself was reloaded, not
		// only the stored language code.
		Assert.Equal("Tienda de escudos", Singleton<Configuration>.Instance.Localization.GetText(ShieldsShopMenu.TITLE));
	}

	[Fact]
	public void TheAudioAndNotificationsTogglesTurnThemOff()
	{
		GameHarness.StartVillage();
		// Notifications are forced on in both the server record and the cache, so the toggle
		// starts on and turning it off is a real change.
		ServerUser().NotificationsEnabled = true;
		Singleton<Cache>.Instance.User.NotificationsEnabled = true;
		UserSettingsMenu settings = OpenSettings();
		Assert.True(settings.AudioToggle.isOn);
		Assert.True(settings.NotificationsToggle.isOn);

		settings.AudioToggle.isOn = false;
		settings.NotificationsToggle.isOn = false;

		// Audio changes within the toggle's event, with no pump. The settings singleton, the
		// listener volume and the saved preference all change at once.
		Assert.False(Singleton<Settings>.Instance.AudioEnabled);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("audioEnabled"));
		// Notifications go through the server, so they are waited for. Turning the toggle back on
		// checks the request both ways.
		Assert.True(GameHarness.Pump(() => !ServerUser().NotificationsEnabled));
		settings.NotificationsToggle.isOn = true;
		Assert.True(GameHarness.Pump(() => ServerUser().NotificationsEnabled));
	}

	// Debug: the user is deleted and the game starts again as a new one.
	[Fact]
	public void DeletingTheUserStartsTheGameAsANewOne()
	{
		Village village = GameHarness.StartVillage();
		// The server name is set directly, so the user created after deletion can be told apart by
		// name.
		ServerUser().Name = "Deleted";
		Click(OpenSettings(), "DeleteUserButton");

		ReloadSeen(village);
		Assert.NotEqual("Deleted", ServerUser().Name);
		Assert.Equal(ServerUser().Name, Singleton<Cache>.Instance.User.Name);
	}

	// The menu, gone with the village on the way to a combat, no longer follows the cached user.
	[Fact]
	public void ASettingsMenuGoneWithTheVillageNoLongerFollowsTheUser()
	{
		GameHarness.StartVillage();
		UserSettingsMenu settings = OpenSettings();
		InputField name = settings.UsernameInputField;
		// Clicking the stadium's combats button leaves the village for a combat, which destroys
		// the settings menu. The field reference is kept from before.
		Assert.IsType<StadiumMenu>(Singleton<HudController>.Instance.OpenMenu(MenuType.Stadium)).CombatsButton.OnPointerClick(null);
		Assert.True(GameHarness.Pump(() => settings == null));

		// A name set on the cache after the menu is gone must not reach the kept field's text.
		Singleton<Cache>.Instance.UserSetName("Kickoff");

		Assert.NotEqual("Kickoff", name.text);
	}

	[Fact]
	public void TheCityIsRenamed()
	{
		GameHarness.StartVillage();
		UserGUIController user = UnityEngine.Object.FindObjectOfType<UserGUIController>();
		// One frame lets the controller fill its city and name fields from the user before they
		// are read.
		EngineLoop.Frame();
		Assert.Equal(ServerUser().CityName, user.cityInputField.text);
		Assert.Equal(ServerUser().Name, user.nameInputField.text);

		user.cityInputField.onEndEdit.Invoke("Goalton");

		Assert.True(GameHarness.Pump(() => ServerUser().CityName == "Goalton"));
		Assert.Equal("Goalton", Singleton<Cache>.Instance.User.CityName);
	}

	#region Avatar

	static readonly Color RED = new Color(1f, 0f, 0f, 1f);
	static readonly Color GREEN = new Color(0f, 1f, 0f, 1f);

	/// <summary>
	/// Each pixel's colour depends only on its column. Pixels are laid out row by row, so index
	/// modulo width is x; with width 400, index 450 is column 50. Apply uploads the pixels so that
	/// encoders and readers see them.
	/// </summary>
	static Texture2D Image(int width, int height, Func<int, Color> column)
	{
		Texture2D image = new Texture2D(width, height);
		Color[] pixels = new Color[width * height];
		for (int i = 0; i < pixels.Length; i++)
		{
			pixels[i] = column(i % width);
		}
		image.SetPixels(pixels);
		image.Apply();
		return image;
	}

	/// <summary>
	/// Avatars travel as base64 of PNG bytes, the same form the server field holds and the test
	/// decodes.
	/// </summary>
	static string Png(Texture2D image)
	{
		return Convert.ToBase64String(image.EncodeToPNG());
	}

	// The picked image's middle square, scaled down to the avatar's size, is the user's avatar on
	// the game server and on the user panel.
	[Fact]
	public void APickedImageIsCroppedScaledAndUploadedAsTheAvatar()
	{
		GameHarness.StartVillage();
		UserPanelController panel = UnityEngine.Object.FindObjectOfType<UserPanelController>();
		// A 400 by 300 image with 50-pixel red bands at left and right. Its centred 300 by 300
		// square covers columns 50 to 349, all green. Any red in the 200 by 200 upload therefore
		// means the crop was off centre or too wide.
		VoxelBusters.NativePlugins.MediaLibrary.PickedImage = Image(400, 300, x => x < 50 || x >= 350 ? RED : GREEN);
		try
		{
			Click(OpenSettings(), "AvatarButton");
			Assert.True(GameHarness.Pump(() => ServerUser().Avatar.Length > 0));
		}
		finally
		{
			VoxelBusters.NativePlugins.MediaLibrary.PickedImage = null;
		}

		// The 2 by 2 size is only a start; LoadImage replaces it with the decoded PNG's size.
		Texture2D uploaded = new Texture2D(2, 2);
		uploaded.LoadImage(Convert.FromBase64String(ServerUser().Avatar));
		Assert.Equal(new[] { 200, 200 }, new[] { uploaded.width, uploaded.height });
		Assert.All(uploaded.GetPixels(0, 0, 200, 200), x => Assert.Equal(GREEN, x));
		Texture shown = panel.userAvatar.texture;
		Assert.Equal(new[] { 200, 200 }, new[] { shown.width, shown.height });
		// The HUD blocker raised for the pick and the upload must be lowered again, or the village
		// would stay unclickable.
		Assert.False(UnityEngine.Object.FindObjectOfType<HudController>().Blocker.CanvasGroup.blocksRaycasts);
	}

	// Whoever sets the avatar with a callback hears how it went.
	[Fact]
	public void SettingTheAvatarAnswersItsCallback()
	{
		GameHarness.StartVillage();
		BackendResponse answer = null;
		Texture2D avatar = null;

		// Calls the cache directly with an 8 by 8 image, without the menu. The callback gets the
		// server's response and the texture, which keeps the given size.
		Singleton<Cache>.Instance.UserSetAvatar(Image(8, 8, x => GREEN), (response, texture) => { answer = response; avatar = texture; });

		Assert.True(GameHarness.Pump(() => answer != null));
		Assert.Equal(ResponseStatus.OK, answer.Status);
		Assert.Equal(8, avatar.width);
	}

	// On the device the plug-in asks for the storage and the camera, and the pick goes on only once
	// both are answered (the stand-in device then still answers each check with "not granted").
	[Fact]
	public void OnAndroidThePickWaitsForBothPermissions()
	{
		GameHarness.StartVillage();
		// Reporting Android and turning off the granter's private static dummy flag by reflection
		// routes the pick through the recorded Java calls.
		Application.platform = RuntimePlatform.Android;
		typeof(PermissionGranter).GetField("isDummy", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// Cleared so that only this pick's calls are counted.
		AndroidJavaObject.Calls.Clear();
		Func<string, int> calls = method => AndroidJavaObject.Calls.Count(x => x.Method == method);
		// Plays the native side answering a single permission with an OnPermissionRequested
		// message whose JSON marks it granted.
		Action<string> answer = permission => GameObject.Find("PermissionGranter").SendMessage("OnPermissionRequested",
			"{\"permissions\":[{\"permission\":\"" + permission + "\",\"isGranted\":true}]}");

		Click(OpenSettings(), "AvatarButton");
		// Both permissions are requested, storage first and camera second.
		Assert.Equal(new[] { Permission.READ_EXTERNAL_STORAGE, Permission.CAMERA },
			AndroidJavaObject.Calls.Where(x => x.Method == "grantPermission").Select(x => (string)x.Args[1]));
		answer(Permission.READ_EXTERNAL_STORAGE);
		// The counts are cumulative, since Calls is not cleared between answers: two checks after
		// the storage answer, four after the camera answer.
		Assert.Equal(2, calls("checkPermission"));
		answer(Permission.CAMERA);
		Assert.Equal(4, calls("checkPermission"));
	}

	// A pick that both permissions were refused to leaves no callback behind: a later pick that
	// wants the image as text gets its own answer.
	[Fact]
	public void APickRefusedBothPermissionsLeavesTheNextPickItsAnswer()
	{
		GameHarness.StartVillage();
		Application.platform = RuntimePlatform.Android;
		typeof(PermissionGranter).GetField("isDummy", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// Answers both permissions in one message. The argument is spliced unquoted into the JSON,
		// so "true" and "false" arrive as booleans.
		Action<string> answer = granted => GameObject.Find("PermissionGranter").SendMessage("OnPermissionRequested", "{\"permissions\":[{\"permission\":\""
			+ Permission.READ_EXTERNAL_STORAGE + "\",\"isGranted\":" + granted + "},{\"permission\":\"" + Permission.CAMERA + "\",\"isGranted\":" + granted + "}]}");
		Click(OpenSettings(), "AvatarButton");
		answer("false");

		bool answered = false;
		// A second pick is started directly on the handler, with a callback that takes the image
		// as a string. It must be answered even though the refused pick before it was never
		// completed.
		Singleton<ImagePickHandler>.Instance.PickImage((string image, PickImageFinishReason reason) => answered = true);
		answer("true");

		Assert.True(GameHarness.Pump(() => answered));
	}

	// An opponent's avatar is fetched from the game server once, then read from the disk.
	[Fact]
	public void AnOpponentsAvatarIsKeptOnDisk()
	{
		GameHarness.StartVillage();
		// A new user with a unique name, so no avatar stored by an earlier test can match it.
		GameServer.UserState opponent = GameHarness.Server.World.CreateUser("avatar-" + Guid.NewGuid().ToString("N"), "en");
		opponent.Avatar = Png(Image(8, 8, x => GREEN));
		HudController hud = UnityEngine.Object.FindObjectOfType<HudController>();
		// Returns the opponent's row avatar, or null while the ranking or the row is absent, so
		// Pump can poll it.
		Func<Texture> avatar = () =>
		{
			RankingController ranking = UnityEngine.Object.FindObjectOfType<RankingController>();
			SlotRanking row = ranking == null ? null : ranking.grid.GetComponentsInChildren<SlotRanking>().SingleOrDefault(x => x.idUser == opponent.Id);
			return row == null ? null : row.Avatar.GetComponent<RawImage>().texture;
		};

		hud.userPanel.LeaguesButton.onClick.Invoke();
		Assert.True(GameHarness.Pump(() => avatar() != null));
		Assert.Equal(8, avatar().width);
		// The second press closes the ranking. The server avatar then becomes 16 by 16, so a width
		// of 8 on reopening shows the image was read from disk.
		hud.userPanel.LeaguesButton.onClick.Invoke();
		opponent.Avatar = Png(Image(16, 16, x => GREEN));
		Assert.True(GameHarness.Pump(() => UnityEngine.Object.FindObjectOfType<RankingController>() == null));

		hud.userPanel.LeaguesButton.onClick.Invoke();
		Assert.True(GameHarness.Pump(() => avatar() != null));
		Assert.Equal(8, avatar().width);
	}

	#endregion

	#region Facebook

	// The terms page's checkbox, accepted, and its button.
	static void AcceptTerms()
	{
		NotificationsController terms = null;
		// The assignment inside the lambda keeps the found controller for the checks after Pump
		// returns.
		Assert.True(GameHarness.Pump(() => (terms = UnityEngine.Object.FindObjectOfType<NotificationsController>()) != null));
		Assert.Equal("http://static.terms.example:8080/pub/web/terms/terms_mini.html?lang=en", terms.webView.URL);
		Assert.Equal(Text("950.text.continue"), terms.acceptButton.GetComponentInChildren<Text>().text);
		terms.checkboxToggle.isOn = true;
		terms.acceptButton.onClick.Invoke();
	}

	static void LinkFromSettings()
	{
		Click(OpenSettings(), "FacebookButton");
		// Confirms the dialog that the Facebook button opens, which leads on to the terms page.
		Dialogs.button1.onClick.Invoke();
		AcceptTerms();
	}

	[Fact]
	public void TheGameIsLinkedToFacebookAndReloaded()
	{
		Village village = GameHarness.StartVillage();
		// The test user id is the id that the login reports and that the server must store after
		// linking.
		Facebook.Unity.FB.TestUserId = "fb-1001";
		try
		{
			LinkFromSettings();
			Assert.True(GameHarness.Pump(() => ServerUser().FacebookLinked && Dialogs.modalPanelObject.activeSelf));
			Assert.Equal("fb-1001", ServerUser().FacebookId);
			// The terms page is gone once the link succeeds.
			Assert.Null(UnityEngine.Object.FindObjectOfType<NotificationsController>());

			// Confirming the success dialog reloads the game, after which the cache reports the
			// link.
			Dialogs.button1.onClick.Invoke();
			ReloadSeen(village);
			Assert.True(Singleton<Cache>.Instance.User.IsFacebookLinked);
		}
		finally
		{
			Facebook.Unity.FB.TestUserId = null;
			Facebook.Unity.FB.LogOut();
		}
	}

	// A Facebook session left from before is closed, and the link signs in again.
	[Fact]
	public void AnEarlierFacebookSessionDoesNotStopTheLink()
	{
		GameHarness.StartVillage();
		Facebook.Unity.FB.TestUserId = "fb-1002";
		try
		{
			// Logging in beforehand leaves an open session when the link starts.
			FacebookManager.Instance.LogInWithReadPermissions();
			Assert.True(FacebookManager.Instance.IsLoggedIn);

			LinkFromSettings();
			Assert.True(GameHarness.Pump(() => ServerUser().FacebookLinked));
			Assert.Equal("fb-1002", ServerUser().FacebookId);
		}
		finally
		{
			Facebook.Unity.FB.TestUserId = null;
			Facebook.Unity.FB.LogOut();
		}
	}

	[Fact]
	public void TheMigrationNoticeLinksTheGameToKeepIt()
	{
		GameHarness.Start();
		// Set before the loading scene loads, so the loading scene runs against this server
		// status.
		GameHarness.Server.Status.MinimumVersion = "999.999.999";
		Facebook.Unity.FB.TestUserId = "fb-1003";
		try
		{
			SceneManager.LoadScene(Player.Scenes.InitialLoading);
			LoadingPopup popup = null;
			Assert.True(GameHarness.Pump(() => (popup = UnityEngine.Object.FindObjectOfType<LoadingPopup>()) != null && popup.PopupContainer.gameObject.activeSelf));
			Localisation texts = Singleton<Configuration>.Instance.Localization;

			// The footer button is chosen by its localised label among the footer's buttons.
			popup.Footer.GetComponentsInChildren<Button>().Single(x => x.GetComponentInChildren<Text>().text == texts.GetText("1100.txt.preserve.game")).onClick.Invoke();
			AcceptTerms();

			Assert.True(GameHarness.Pump(() => popup.Body.text == texts.GetText("1100.txt.already.logged.in")));
			Assert.Equal("fb-1003", ServerUser().FacebookId);
			// After linking, the footer holds only the accept label.
			Assert.Equal(new[] { texts.GetText(Localisation.ACCEPT) }, popup.Footer.GetComponentsInChildren<Text>().Select(x => x.text));
		}
		finally
		{
			Facebook.Unity.FB.TestUserId = null;
			Facebook.Unity.FB.LogOut();
		}
	}

	#endregion
}
