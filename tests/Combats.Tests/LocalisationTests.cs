using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Job 26: the texts in the user's language: the loading screen's tip, the labels that localise
// themselves, and the settings' language list, whose choice shows the game in the new language.
public class LocalisationTests
{
	static readonly string[] TIPS_EN =
	{
		"Upgrade your stadium to store more gold and mana.",
		"Train your fighters in the training circus to raise their rank.",
		"Collect your mines often: they stop producing when they are full."
	};
	static readonly string[] TIPS_ES =
	{
		"Mejora tu estadio para guardar más oro y maná.",
		"Entrena a tus luchadores en el circo para subir su rango.",
		"Recoge tus minas a menudo: dejan de producir cuando están llenas."
	};

	#region Helpers

	static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	static Text Label(string name)
	{
		return Object.FindObjectsOfType<Text>().Single(x => x.name == name);
	}

	// The loading screen from the start of the first scene, until it shows a tip; the tip.
	static string LoadingTip()
	{
		LoadingTipsBehaviour tips = null;
		Assert.True(GameHarness.Pump(() => (tips = Find<LoadingTipsBehaviour>()) != null));
		Assert.True(GameHarness.Pump(() => tips.tipPanel.activeSelf));
		return tips.tipText.text;
	}

	#endregion

	[Fact]
	public void TheTextsShowInTheUsersLanguageAndTheLanguageListChangesIt()
	{
		GameHarness.StartVillage();
		Text attack = Label("AttackLabel");
		Text level = Label("LevelLabel");
		Assert.True(GameHarness.Pump(() => attack.text == "Attack" && level.text == "Level"));

		Find<UserPanelController>().SettingsButton.onClick.Invoke();
		UserSettingsMenu settings = Find<UserSettingsMenu>();
		LanguageToggle[] languages = null;
		Assert.True(GameHarness.Pump(() => (languages = settings.LanguageFlagsContainer.GetComponentsInChildren<LanguageToggle>()).Length > 0));
		Assert.Equal(new[] { "en", "es" }, languages.Select(x => x.LanguageLabel.text));
		Assert.Equal(new[] { true, false }, languages.Select(x => x.GetComponent<Toggle>().isOn));
		languages[1].GetComponent<Toggle>().isOn = true;

		Assert.Equal("Atacar", attack.text);
		Assert.Contains(LoadingTip(), TIPS_ES);
		Assert.True(GameHarness.Pump(GameHarness.VillageShown));
		Assert.True(GameHarness.Pump(() => Label("AttackLabel").text == "Atacar" && Label("LevelLabel").text == "Nivel"));
		lock (GameHarness.Server.World)
		{
			Assert.Equal("es", GameHarness.Server.World.GetUser(SystemInfo.deviceUniqueIdentifier).Language);
		}
	}

	// At the start, the tip waits for the texts and the user that the game loads.
	[Fact]
	public void TheFirstLoadingScreenShowsATipOnceTheTextsAndTheUserAreLoaded()
	{
		GameHarness.Start();
		SceneManager.LoadScene(Scenes.InitialLoading);

		Assert.Contains(LoadingTip(), TIPS_EN);
	}

	// A label of the loading screen, while the server is slow to answer, waits for the texts and
	// the user before it is localised.
	[Fact]
	public void ALabelIsLocalisedOnceTheTextsAndTheUserHaveLoadedHoweverLongItTakes()
	{
		GameHarness.Start();
		GameHarness.UserWithTutorialDone();
		Text label;
		lock (GameHarness.Server.World)
		{
			SceneManager.LoadScene(Scenes.InitialLoading);
			Find<GameLoader>().minTimeToWait = 30f;
			label = new GameObject("Label").AddComponent<Text>();
			label.gameObject.AddComponent<LocalizationText>().textId = "000.text.level";
			EngineLoop.RunFrames(200);
		}

		Assert.True(GameHarness.Pump(() => label.text == "Level"));
	}
}
