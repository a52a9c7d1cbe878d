using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using EasyPooling;
using FootballImperivm;
using FootballImperivm.UI;
using GameServer;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Job 21: the village registers the dialogs of its scene once Cache and Configuration are ready, and
// DefaultDialogManager shows them by id, and the dialogs made on the spot, on its one modal panel;
// DialogTester opens popup dialogs through the popup dialog service.
public class DialogTests
{
	// The stadium's lot at the origin; a lot beside the gold mine's
	static readonly int2 STADIUM = new int2(2, 2);
	static readonly int2 EXTRACTOR_LOT = new int2(-3, 3);

	#region Helpers

	static DefaultDialogManager Dialogs
	{
		get { return Singleton<DefaultDialogManager>.Instance; }
	}

	// A rebuilt stadium of that level, and a mana extractor of level 0.
	static Village StartVillage(int stadiumLevel, Action arrange = null)
	{
		return GameHarness.StartVillage(arrange: user =>
		{
			if (arrange != null)
			{
				arrange();
			}
			long now = World.Now();
			user.Buildings.Find(x => x.Type == BuildingType.Stadium).Level = stadiumLevel;
			user.Buildings.Add(new BuildingState { Id = user.NextBuildingId++, Type = BuildingType.ManaExtractor, Level = 0,
				X = EXTRACTOR_LOT.x, Y = EXTRACTOR_LOT.y, Start = now, Finish = now, LastHarvest = now });
		});
	}

	// The buildings' document of the current version kept on disk, with the stadium's mana caps
	// halved, so that they differ from its gold caps.
	static void HalveStadiumManaCaps()
	{
		string data = Path.Combine(AppContext.BaseDirectory, "data");
		XmlDocument document = new XmlDocument();
		document.Load(Path.Combine(data, "Buildings.xml"));
		foreach (XmlElement cap in document.SelectNodes("//building[@type='Stadium']/level/storeCap[@resource='Mana']"))
		{
			cap.InnerText = (int.Parse(cap.InnerText) / 2).ToString();
		}
		Directory.CreateDirectory(Application.persistentDataPath + Configuration.RELATIVE_PATH);
		document.Save(Application.persistentDataPath + Configuration.RELATIVE_PATH + "BuildingsConfiguration.xml");
		PlayerPrefs.SetInt("BuildingsConfiguration", new Documents(data).GetVersion("Buildings"));
	}

	static Upgrade Level(BuildingType type, int level)
	{
		return Singleton<Configuration>.Instance.Buildings.GetConfiguration(type).LevelProperties[level];
	}

	static bool Shown(Component part)
	{
		return part.gameObject.activeInHierarchy;
	}

	#endregion

	[Fact]
	public void TheStadiumsInfoShowsItsManaAndGoldCapsBesideTheirStores()
	{
		Village village = StartVillage(1, HalveStadiumManaCaps);
		Tap(village, STADIUM);
		Singleton<SubMenuController>.Instance.infoButton.onClick.Invoke();

		Assert.True(Dialogs.modalPanelObject.activeSelf);
		Assert.Equal(Text("038.text.title"), Dialogs.titleText.text);
		Upgrade level = Level(BuildingType.Stadium, 1);
		Assert.NotEqual(level.GetStoreCap(Resource.Gold), level.GetStoreCap(Resource.Mana));
		User user = Singleton<Cache>.Instance.User;
		Assert.Equal(level.GetStoreCap(Resource.Mana).ToString(), Dialogs.slider2ContentText.text);
		Assert.Equal(level.GetStoreCap(Resource.Mana), Dialogs.slider2.MaximumValue);
		Assert.Equal(level.GetStoreCap(Resource.Gold).ToString(), Dialogs.slider3ContentText.text);
		Assert.Equal(level.GetStoreCap(Resource.Gold), Dialogs.slider3.MaximumValue);
		Assert.True(GameHarness.Pump(() => Dialogs.slider2.BarValue == user.ManaStored && Dialogs.slider3.BarValue == user.GoldStored));

		Assert.Equal(Text(Localisation.ACCEPT), Dialogs.button1.GetComponentInChildren<Text>().text);

		Dialogs.button1.onClick.Invoke();
		Assert.False(Dialogs.modalPanelObject.activeSelf);
		Assert.Empty(Dialogs.GetComponentsInChildren<Text>());
	}

	[Fact]
	public void TheManaExtractorsUpgradeShowsItsStorageInTheSecondBar()
	{
		Village village = StartVillage(1);
		Tap(village, EXTRACTOR_LOT);
		Singleton<SubMenuController>.Instance.upgradeButton.onClick.Invoke();

		Assert.True(Dialogs.upgradePanel.activeSelf);
		int cap = Level(BuildingType.ManaExtractor, 0).GetStoreCap(Resource.Mana), nextCap = Level(BuildingType.ManaExtractor, 1).GetStoreCap(Resource.Mana);
		Assert.True(Dialogs.bar2.activeSelf && Shown(Dialogs.sliderUpgradeBase2) && Shown(Dialogs.sliderUpgradeTop2) && Shown(Dialogs.headerUpgrade2));
		Assert.Equal(Text(DefaultDialogManager.STORAGE_CAPACITY), Dialogs.headerUpgrade2.text);
		Assert.Equal(cap + " + " + (nextCap - cap), Dialogs.contentUpgrade2.text);
		Assert.Equal(nextCap, Dialogs.sliderUpgradeBase2.value);
		Assert.Equal(cap, Dialogs.sliderUpgradeTop2.value);
		Assert.False(Dialogs.bar3.activeSelf || Shown(Dialogs.sliderUpgradeBase3) || Shown(Dialogs.headerUpgrade3));

		Dialogs.payUpgradeButton.onClick.Invoke();
		Assert.False(Dialogs.modalPanelObject.activeSelf);
		Assert.Empty(Dialogs.GetComponentsInChildren<Text>());
		Assert.True(GameHarness.Pump(() => GameHarness.Server.World.GetUser(SystemInfo.deviceUniqueIdentifier).Buildings
			.Single(x => x.Type == BuildingType.ManaExtractor).Constructing));
	}

	// Each dialog of the scene is registered once, under its id and building, and shows by them.
	[Fact]
	public void EachDialogOfTheSceneIsRegisteredOnceAndShowsByItsId()
	{
		GameHarness.StartVillage();
		DialogsRegister register = UnityEngine.Object.FindObjectOfType<DialogsRegister>();
		List<(global::Dialogs.DialogId Id, BuildingType Type, string Title)> builders = register.GetComponents<SimpleDialogBuilder>()
			.Select(x => (x.dialogId, x.buildingType, x.titleTextId))
			.Concat(register.GetComponents<InfoDialogBuilder>().Select(x => (x.dialogId, x.buildingType, x.titleTextId))).ToList();
		Assert.NotEmpty(builders);
		Assert.Equal(builders.Count, Dialogs.listOfDialogs.Count);

		foreach (var builder in builders)
		{
			Dialogs.ShowDialogId(builder.Id, builder.Type);
			Assert.True(Dialogs.modalPanelObject.activeSelf);
			Assert.Equal(Text(builder.Title), Dialogs.titleText.text);
			Dialogs.ClosePanel();
		}
	}

	// A dialog made on the spot shows its localised texts; its accept button runs the accept action
	// and its close (or decline) button the decline action, once, and either closes the panel.
	[Theory]
	[InlineData("simple", false)]
	[InlineData("simple", true)]
	[InlineData("conditional", false)]
	[InlineData("conditional", true)]
	[InlineData("cost", false)]
	[InlineData("cost", true)]
	[InlineData("constructor", false)]
	[InlineData("exchange", true)]
	public void ADialogMadeOnTheSpotRunsTheActionOfTheButtonPressedAndCloses(string kind, bool accept)
	{
		GameHarness.StartVillage();
		int accepted = 0, declined = 0;
		UnityAction onAccept = () => accepted++, onDecline = () => declined++;
		Button acceptButton = Dialogs.button1, declineButton = Dialogs.closeButton.GetComponent<Button>();
		string title;
		switch (kind)
		{
			case "simple":
				Dialogs.ShowSimpleDialog("901.text.title", "901.text.content", Localisation.ACCEPT, onAccept, onDecline);
				title = "901.text.title";
				Assert.Equal(Text("901.text.content"), Dialogs.CenteredText.text);
				break;
			case "conditional":
				Dialogs.ShowConditionalDialog("901.text.title", "901.text.content", Localisation.ACCEPT, Localisation.CANCEL, onAccept, onDecline);
				title = "901.text.title";
				declineButton = Dialogs.button2;
				Assert.Equal(Text(Localisation.CANCEL), Dialogs.button2Text.text);
				break;
			case "cost":
				Dialogs.ShowCostDialog(global::Dialogs.DialogId.Dialog_046, 12, onAccept, onDecline);
				title = Dialogs.title046Id;
				acceptButton = Dialogs.paymentButton;
				Assert.Equal("12", Dialogs.paymentText.text);
				break;
			case "constructor":
				Dialogs.ShowCostDialog(global::Dialogs.DialogId.Dialog_070, 30, onAccept, onDecline);
				title = Dialogs.title070Id;
				acceptButton = Dialogs.paymentButton;
				Assert.True(Dialogs.buyWorkPanel.activeSelf);
				break;
			default:
				Dialogs.ExchangeForShieldsDialog(Resource.Gold, 200, 7, onAccept, onDecline);
				title = Dialogs.title902Id;
				acceptButton = Dialogs.paymentButton;
				Assert.Equal("200", Dialogs.quantityText.text);
				Assert.True(Dialogs.goldIcon.gameObject.activeSelf);
				break;
		}
		Assert.True(Dialogs.modalPanelObject.activeSelf);
		Assert.Equal(Text(title), Dialogs.titleText.text);

		(accept ? acceptButton : declineButton).onClick.Invoke();

		Assert.False(Dialogs.modalPanelObject.activeSelf);
		Assert.Equal(accept ? 1 : 0, accepted);
		Assert.Equal(accept ? 0 : 1, declined);
	}

	#region DialogTester

	static Dialog[] PopupDialogs()
	{
		return UnityEngine.Object.FindObjectOfType<PopupDialogCanvas>().GetComponentsInChildren<Dialog>(true);
	}

	static bool IsShown(Dialog dialog)
	{
		return dialog.gameObject.activeInHierarchy && dialog.BackgroundShadow.GetComponent<CanvasGroup>().alpha == 1f;
	}

	[Fact]
	public void TheTesterShowsAMessageInAPopupDialog()
	{
		GameHarness.StartVillage();
		DialogTester tester = UnityEngine.Object.FindObjectOfType<DialogTester>();

		tester.ShowMessageDialog();

		Dialog dialog = Assert.Single(PopupDialogs());
		Assert.True(IsShown(dialog) && dialog.HasFocus);
		Assert.True(Guid.TryParse(dialog.Title, out _));
		Assert.StartsWith("Lorem ipsum", dialog.bodyContainer.GetComponentInChildren<MessageDialog>().Message);
		dialog.closeButton.onClick.Invoke();
		Assert.Empty(PopupDialogs());
	}

	// A message whose width was fixed has it freed when its dialog closes, for the next message
	// that the copy shows; fixed again, it takes that width back.
	[Fact]
	public void AMessagesFixedWidthIsFreedWhenItsDialogCloses()
	{
		GameHarness.StartVillage();
		DialogTester tester = UnityEngine.Object.FindObjectOfType<DialogTester>();
		tester.ShowMessageDialog();
		Dialog dialog = Assert.Single(PopupDialogs());
		MessageDialog message = dialog.bodyContainer.GetComponentInChildren<MessageDialog>();
		message.PreferredWidth = 300f;
		dialog.closeButton.onClick.Invoke();

		tester.ShowMessageDialog();

		Assert.Same(message, Assert.Single(PopupDialogs()).bodyContainer.GetComponentInChildren<MessageDialog>());
		Assert.True(message.FreeWidth);
		message.FreeWidth = false;
		Assert.Equal(300f, message.PreferredWidth);
	}

	// The info of a building not built yet, the starting village's ruined stadium, shows its ruins.
	[Fact]
	public void TheInfoOfTheRuinedStadiumShowsItsRuins()
	{
		GameHarness.StartVillage();
		DialogTester tester = UnityEngine.Object.FindObjectOfType<DialogTester>();
		Building stadium = Singleton<Cache>.Instance.Buildings.Single(x => x.Type == BuildingType.Stadium);
		Assert.Equal(-1, stadium.Level);

		BuildingInfoContent content = tester.buildingInfoContent.Spawn();
		Dialog dialog = Locator.Get<DialogService>("popupDialog").NewDialog();
		content.Setup(stadium, dialog);
		dialog.Show();

		Assert.True(IsShown(dialog));
		Assert.Equal("Stadium ruins", content.illustration.BuildingIllustration.overrideSprite.name);
	}

	// A building of a kind and level chosen at random: its name, its progress bars and the button
	// that closes the dialog. Then upgrades of buildings chosen at random, in the same body again and
	// again: the next level's price and time, and only the bars of the building shown.
	[Fact]
	public void TheTesterShowsABuildingsInfoAndUpgradeInAPopupDialog()
	{
		GameHarness.StartVillage();
		DialogTester tester = UnityEngine.Object.FindObjectOfType<DialogTester>();
		BuildingsConfiguration buildings = Singleton<Configuration>.Instance.Buildings;
		BuildingType[] types = new[] { BuildingType.Stadium, BuildingType.GoldMine, BuildingType.ManaExtractor, BuildingType.TrainCircus, BuildingType.HeroesQuarry };
		string[] names = types.Select(x => Text(buildings.GetConfiguration(x).Name)).ToArray();

		tester.ShowBuildingDialog();

		Dialog dialog = Assert.Single(PopupDialogs());
		Assert.True(IsShown(dialog));
		Assert.Contains(dialog.Title, names);
		Assert.NotEmpty(dialog.bodyContainer.GetComponentInChildren<BuildingInfoContent>().progressContainer.GetComponentsInChildren<ProgressEntryController>());
		RichButton ok = Assert.Single(dialog.buttonRow.GetComponentsInChildren<RichButton>());
		Assert.Equal(Text(Localisation.ACCEPT), ok.DefaultText);
		ok.button.onClick.Invoke();
		Assert.Empty(PopupDialogs());

		for (int i = 0; i < 5; i++)
		{
			tester.ShowUpgradeBuildingDialog();
			dialog = Assert.Single(PopupDialogs());
			BuildingUpgradeContent upgrade = dialog.bodyContainer.GetComponentInChildren<BuildingUpgradeContent>();
			// The illustration shows the next level, in its sprite's name
			Upgrade next = Level(types[Array.IndexOf(names, dialog.Title)], int.Parse(upgrade.illustration.BuildingIllustration.overrideSprite.name.Split(' ').Last()));
			Assert.Equal(next.Cost.ToString(), upgrade.footerContainer.GetComponentInChildren<IconButton>().DefaultText);
			Assert.Equal(TimeUtils.GetVerboseTime(next.ConstructionTime), upgrade.timeCostText.text);
			Assert.InRange(upgrade.progressContainer.childCount, 1, 3);
			dialog.closeButton.onClick.Invoke();
		}
	}

	// A dialog shown over another takes the focus, which goes back when it closes; an enqueued one
	// waits until no dialog is open.
	[Fact]
	public void APopupOverAnotherTakesTheFocusAndAnEnqueuedOneWaits()
	{
		GameHarness.StartVillage();
		DialogTester tester = UnityEngine.Object.FindObjectOfType<DialogTester>();
		tester.ShowMessageDialog();
		Dialog first = PopupDialogs().Single();
		tester.ShowMessageDialog();
		Dialog second = PopupDialogs().Single(x => x != first);
		tester.EnqueueMessageDialog();
		Dialog queued = PopupDialogs().Single(x => x != first && x != second);

		Assert.True(!first.HasFocus && second.HasFocus && !queued.gameObject.activeSelf);
		second.closeButton.onClick.Invoke();
		Assert.True(first.HasFocus && !queued.gameObject.activeSelf);
		first.closeButton.onClick.Invoke();
		Assert.True(IsShown(queued) && queued.HasFocus);
	}

	#endregion
}
