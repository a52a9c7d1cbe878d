/*
 * Runs the village scene end to end for building lots. Each test starts the harness with the
 * server's user arranged by a callback, then taps lots and invokes HUD and dialog buttons as the
 * player would. It pumps engine frames until the client's Cache, the HUD and the server's
 * UserState agree. The helpers tap a lot and choose a card or an upgrade, and they look up a
 * server BuildingState by the client building's ID. Where a test changes server state from its own
 * thread, it holds the lock on the server's World. A dialog's button is invoked only after the tap
 * or click that opened it, so the order of steps in each test matters.
 */
using System;
using System.Linq;
using GameServer;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Jobs 4 to 8: a tap on a lot opens the construction menu or the sub-menu; building, upgrading and
// finishing a building, and collecting from a generator, through Cache, the commands and the game
// server stand-in, back to the lots and the HUD.
public class VillageBuildingTests
{
	// Tiles of the lots: the game server's starting village has a ruined stadium on the lot at the
	// origin and a gold mine on the lot at (-3, 0); the lots at (6, 0) and (-3, 3) are empty.
	static readonly int2 STADIUM = new int2(2, 2);
	static readonly int2 GOLD_MINE = new int2(-2, 1);
	static readonly int2 EMPTY_LOT = new int2(7, 1);
	static readonly int2 OTHER_LOT = new int2(-2, 4);

	#region Helpers

	// The construction menu's card of that building, chosen.
	static void Build(Village village, int2 tile, BuildingType type)
	{
		// The tap must open the ConstructionMenu, or IsType fails, so this helper only works on an
		// empty lot.
		Tap(village, tile);
		ConstructionMenu menu = Assert.IsType<ConstructionMenu>(Singleton<HudController>.Instance.CurrentMenu);
		// Single fails unless exactly one card has the type. Invoking the Button's onClick stands
		// for the player's click on the card.
		menu.BuildingSlotContainer.GetComponentsInChildren<NewBuildingSlotGUI>().Single(x => x.BuildingType == type)
			.GetComponent<Button>().onClick.Invoke();
	}

	// The sub-menu's upgrade of the building on the tile, accepted in the upgrade dialog.
	static void Upgrade(Village village, int2 tile)
	{
		// The tap must open the sub-menu of a built lot. The upgrade button opens the upgrade
		// dialog, and its pay button accepts it. Tests that expect a refusal read the title of the
		// dialog shown after the accept.
		Tap(village, tile);
		SubMenu.upgradeButton.onClick.Invoke();
		Dialogs.payUpgradeButton.onClick.Invoke();
	}

	/// <summary>
	/// Read through Singleton on every access rather than kept, so each test sees the instance of
	/// its own scene.
	/// </summary>
	static SubMenuController SubMenu
	{
		get { return Singleton<SubMenuController>.Instance; }
	}

	static DefaultDialogManager Dialogs
	{
		get { return Singleton<DefaultDialogManager>.Instance; }
	}

	static User User
	{
		get { return Singleton<Cache>.Instance.User; }
	}

	/// <summary>
	/// Single throws unless exactly one server state has the client's ID. Callers wait until the
	/// building's ID is no longer Building.VIRTUAL_ID before using it.
	/// </summary>
	static BuildingState Find(UserState user, Building building)
	{
		return user.Buildings.Single(x => x.Id == building.ID);
	}

	/// <summary>
	/// Fetches the server user anew on each call, so changes the server made since the last read
	/// are seen.
	/// </summary>
	static BuildingState ServerBuilding(Building building)
	{
		return Find(ServerUser(), building);
	}

	// A building of the user's village on the server, being built for a while yet when the
	// construction is given.
	static void Arrange(UserState user, BuildingType type, int level, int2 lot, int constructionSeconds = 0)
	{
		// One timestamp is used for the harvest time, Start and Finish, so a building with no
		// construction has Finish equal to Start.
		long now = World.Now();
		// Reuses a building of the same type on the same lot, so the starting stadium at (0, 0) is
		// changed in place rather than duplicated. Otherwise a new state takes the user's next ID.
		BuildingState building = user.Buildings.Find(x => x.Type == type && x.X == lot.x && x.Y == lot.y);
		if (building == null)
		{
			building = new BuildingState { Id = user.NextBuildingId++, Type = type, X = lot.x, Y = lot.y };
			// Only generators get a harvest time, and it starts at now.
			if (type == BuildingType.GoldMine || type == BuildingType.ManaExtractor)
			{
				building.LastHarvest = now;
			}
			user.Buildings.Add(building);
		}
		// Tests pass level -1 with a construction time to stand for a first build under way, for
		// example the stadium with 600 seconds.
		building.Level = level;
		// With 0 seconds the building is finished and Finish equals Start. With 600 seconds,
		// Constructing is true and Finish is now + 600.
		building.Constructing = constructionSeconds > 0;
		building.Start = now;
		building.Finish = now + constructionSeconds;
	}

	// The starting village with its stadium rebuilt, which new buildings need.
	static Village StartRebuiltVillage(Action<UserState> arrange = null)
	{
		return GameHarness.StartVillage(arrange: user =>
		{
			// The caller's arrange runs after this line, so it can set the stadium's level again,
			// as the tests that call Arrange on (0, 0) do.
			user.Buildings.Find(x => x.Type == BuildingType.Stadium).Level = 0;
			if (arrange != null)
			{
				arrange(user);
			}
		});
	}

	// Frames until the user on the server is as the condition says.
	static bool OnServer(Func<UserState, bool> condition)
	{
		// Re-reads the server user on every frame, so the condition sees each reply as it is
		// applied.
		return GameHarness.Pump(() => condition(ServerUser()));
	}

	static string Workers()
	{
		// The workers bar reads as busy over total, for example "1 / 1" while the one constructor
		// builds.
		return UnityEngine.Object.FindObjectOfType<VillageMenu>().workersBar.innerText.text;
	}

	static bool GoldShown()
	{
		// The bar is refreshed over frames, so callers pump until this holds rather than checking
		// it once.
		return UnityEngine.Object.FindObjectOfType<ResourceBarsController>().goldBar.innerText.text == User.GoldStored.ToString();
	}

	#endregion

	// Cache and Configuration become ready after the village's Awake but before its Start (its
	// component is off until then): the lots are laid out once.
	[Fact]
	public void TheLotsAreLaidOutOnceWhenTheDataIsReadyBetweenAwakeAndStart()
	{
		GameHarness.Start();
		UserWithTutorialDone();
		UnityEngine.SceneManagement.SceneManager.LoadScene(Player.Scenes.Village);
		Village village = UnityEngine.Object.FindObjectOfType<Village>();
		// Disabling the component holds back its Start until the test has waited for the data.
		village.enabled = false;

		// Waits for Cache and Configuration to be ready while Start is still held back.
		Assert.True(GameHarness.Pump(() => village.IsInitialized));
		// Re-enabling the component and running one frame lets Start run with the data already
		// there.
		village.enabled = true;
		EngineLoop.Frame();

		// The count of lot controllers shows that the layout ran exactly once.
		Assert.Equal(25, village.GetComponentsInChildren<BuildingController>().Length);
	}

	[Fact]
	public void ATapOnAnEmptyLotOpensTheConstructionMenuAndOnABuiltOneTheSubMenu()
	{
		Village village = GameHarness.StartVillage();
		HudController hud = Singleton<HudController>.Instance;

		Tap(village, EMPTY_LOT);

		ConstructionMenu menu = Assert.IsType<ConstructionMenu>(hud.CurrentMenu);
		// Only these three cards are offered for an empty lot, in this order.
		Assert.Equal(new[] { "Gold Mine", "Mana Extractor", "Training Circus" },
			menu.BuildingSlotContainer.GetComponentsInChildren<NewBuildingSlotGUI>().Select(x => x.Title.text));
		// The construction menu and the sub-menu are not shown together.
		Assert.False(SubMenu.subMenuObject.activeSelf);

		// Going back to the village menu first makes the next tap a fresh selection.
		hud.backButton.onClick.Invoke();
		Tap(village, GOLD_MINE);

		Assert.IsType<VillageMenu>(hud.CurrentMenu);
		Assert.True(SubMenu.subMenuObject.activeSelf);
		Assert.Equal("Gold Mine (Level 1)", SubMenu.subMenuTitleText.text);
		// The finish button stays hidden because the mine is not under construction.
		Assert.False(SubMenu.finishButton.gameObject.activeSelf);
		// The info button closes the sub-menu and opens the modal dialog. Its third slider shows
		// 500, the cap the mine's store reaches in the collection tests.
		SubMenu.infoButton.onClick.Invoke();
		Assert.False(SubMenu.subMenuObject.activeSelf);
		Assert.True(Dialogs.modalPanelObject.activeSelf);
		Assert.Equal("3600 /H", Dialogs.slider1ContentText.text);
		Assert.Equal("500", Dialogs.slider3ContentText.text);
	}

	[Fact]
	public void ABuildingChosenInTheConstructionMenuIsBuiltOnItsLot()
	{
		Village village = StartRebuiltVillage();

		Build(village, EMPTY_LOT, BuildingType.GoldMine);

		BuildingController lot = Lot(village, EMPTY_LOT);
		Assert.IsType<VillageMenu>(Singleton<HudController>.Instance.CurrentMenu);
		Assert.Equal(BuildingType.GoldMine, lot.Building.Type);
		Assert.Equal("GoldMine under construction", lot.BuildingSprite.sprite.name);
		// The client's bar spans the same 3 seconds that the server later records between Start
		// and Finish.
		Assert.Equal(3, Assert.Single(UnityEngine.Object.FindObjectsOfType<ConstructionBarController>()).mBar.MaximumValue);
		// The single constructor is busy while the mine is built.
		Assert.Equal("1 / 1", Workers());
		// The server's reply replaces the virtual ID, after which ServerBuilding can find the
		// state.
		Assert.True(GameHarness.Pump(() => lot.Building.ID != Building.VIRTUAL_ID && GoldShown()));
		BuildingState built = ServerBuilding(lot.Building);
		Assert.Equal(3, built.Finish - built.Start);
		Assert.Equal(lot.TilePosition.x, built.X);
		// 500 starting gold less the mine's 50 gives 450. The exchange test below shows the same
		// 50 as 20 stored plus 30 lacking.
		Assert.Equal(450, User.GoldStored);
		Assert.Equal(450, ServerUser().Gold);
	}

	[Fact]
	public void TheSubMenusUpgradeStartsTheNextLevel()
	{
		Village village = GameHarness.StartVillage();
		BuildingController lot = Lot(village, STADIUM);

		Tap(village, STADIUM);
		Assert.True(SubMenu.upgradeButton.gameObject.activeSelf);
		SubMenu.upgradeButton.onClick.Invoke();
		// The rebuilt stadium's next level costs 100 gold.
		Assert.Equal("100", Dialogs.payUpgradeQuantity.text);
		Dialogs.payUpgradeButton.onClick.Invoke();

		Assert.True(lot.Building.IsBeingBuilt);
		Assert.Equal("Stadium under construction", lot.BuildingSprite.sprite.name);
		Assert.True(GameHarness.Pump(GoldShown));
		// 500 - 100 = 400, already in Cache before the server replies.
		Assert.Equal(400, User.GoldStored);
		Assert.True(OnServer(user => user.Gold == 400));
		BuildingState stadium = ServerBuilding(lot.Building);
		// The stadium's next level takes 5 seconds on the server.
		Assert.Equal(5, stadium.Finish - stadium.Start);
	}

	[Fact]
	public void AConstructionFinishedNowForShieldsTakesItsLevel()
	{
		// The stadium is arranged as a first build with 600 seconds left, so the finish button
		// shows.
		Village village = GameHarness.StartVillage(arrange: user => Arrange(user, BuildingType.Stadium, -1, new int2(0, 0), 600));
		BuildingController lot = Lot(village, STADIUM);

		Tap(village, STADIUM);
		Assert.True(SubMenu.finishButton.gameObject.activeSelf);
		SubMenu.finishButton.onClick.Invoke();
		// The price depends on the time left, so it is read from the dialog rather than fixed.
		int cost = int.Parse(Dialogs.paymentText.text);
		Assert.Equal(Text(SubMenuController.DIALOG_029_TITLE), Dialogs.titleText.text);
		Dialogs.paymentButton.onClick.Invoke();

		Assert.False(lot.Building.IsBeingBuilt);
		Assert.Equal(0, lot.Building.Level);
		Assert.Equal("Stadium level 0", lot.BuildingSprite.sprite.name);
		// Finishing removes the construction process from Cache at once.
		Assert.Empty(Singleton<Cache>.Instance.ConstructionProcesses);
		Assert.True(OnServer(user => Find(user, lot.Building).Level == 0));
		Assert.False(ServerBuilding(lot.Building).Constructing);
		// The user starts with 100 shields, and both sides charge the price the dialog showed.
		Assert.Equal(100 - cost, User.Shields);
		Assert.Equal(100 - cost, ServerUser().Shields);
	}

	// The server counts an hour more of the construction left than the game did: its price stands.
	[Fact]
	public void TheServersPriceForFinishingAConstructionNowStands()
	{
		Village village = GameHarness.StartVillage(arrange: user => Arrange(user, BuildingType.Stadium, -1, new int2(0, 0), 600));
		// The server's World is locked while the test thread changes it.
		lock (GameHarness.Server.World)
		{
			// Only the server's finish time moves an hour later, so its price is higher than the
			// client's.
			ServerBuilding(Lot(village, STADIUM).Building).Finish += 3600;
		}

		Tap(village, STADIUM);
		SubMenu.finishButton.onClick.Invoke();
		int cost = int.Parse(Dialogs.paymentText.text);
		Dialogs.paymentButton.onClick.Invoke();

		// The client charges its own price at once.
		Assert.Equal(100 - cost, User.Shields);
		Assert.True(OnServer(user => !Find(user, Lot(village, STADIUM).Building).Constructing));
		// The server charges more than the client did.
		Assert.True(ServerUser().Shields < 100 - cost);
		// The client takes the server's shield count once the reply arrives.
		Assert.True(GameHarness.Pump(() => User.Shields == ServerUser().Shields, 5));
	}

	[Fact]
	public void AConstructionWhoseTimeIsUpTakesItsLevelOnBothSides()
	{
		Village village = StartRebuiltVillage();
		Build(village, EMPTY_LOT, BuildingType.GoldMine);
		BuildingController lot = Lot(village, EMPTY_LOT);
		Building mine = lot.Building;

		// The mine's 3 seconds run out while frames are pumped, with no button pressed.
		Assert.True(GameHarness.Pump(() => !mine.IsBeingBuilt));

		Assert.Equal(0, mine.Level);
		Assert.Equal("GoldMine level 0", lot.BuildingSprite.sprite.name);
		Assert.Empty(Singleton<Cache>.Instance.ConstructionProcesses);
		// The construction bar goes away over the following frames, not in the same frame.
		Assert.True(GameHarness.Pump(() => UnityEngine.Object.FindObjectsOfType<ConstructionBarController>().Length == 0));
		// The finished construction frees the constructor.
		Assert.Equal("0 / 1", Workers());
		BuildingState built = ServerBuilding(mine);
		Assert.False(built.Constructing);
		Assert.Equal(0, built.Level);
	}

	[Fact]
	public void ATapOnAGeneratorCollectsWhatItHolds()
	{
		Village village = GameHarness.StartVillage();
		ResourceGeneratorController mine = Lot(village, GOLD_MINE).GetComponent<ResourceGeneratorController>();
		// The mine's store fills over frames until it is ready to collect.
		Assert.True(GameHarness.Pump(() => mine.IsReadyToCollect));
		int gold = User.GoldStored;

		Tap(village, GOLD_MINE);

		Assert.False(mine.IsReadyToCollect);
		// The amount depends on the time elapsed, so only a lower bound is checked.
		Assert.True(User.GoldStored >= gold + 120);
		Assert.True(OnServer(user => user.Gold == User.GoldStored));
		Assert.True(GameHarness.Pump(GoldShown));
		// The server's generator is emptied by the collection.
		Assert.Equal(0, ServerBuilding(mine.Generator).Stored);
	}

	// The construction panel shows what the generator selected holds, though the one selected
	// before it held more; a new one being built holds nothing to collect yet.
	[Fact]
	public void TheConstructionPanelShowsWhatTheSelectedGeneratorHolds()
	{
		Village village = StartRebuiltVillage(user =>
		{
			// A harvest time 10000 seconds in the past fills the mine up to its cap.
			user.Buildings.Find(x => x.Type == BuildingType.GoldMine).LastHarvest = World.Now() - 10000;
			// A finished mana extractor on the other lot, with a fresh harvest time.
			Arrange(user, BuildingType.ManaExtractor, 0, new int2(-3, 3));
		});
		// The panel is built and its fields wired by hand before it is used.
		ConstructionPanelGUIController panel = Scenes.Add<ConstructionPanelGUIController>("ConstructionPanel");
		panel.buildingSelected = Scenes.Add<Text>("Building", panel.transform);
		panel.resourceAmount = Scenes.Add<Text>("Amount", panel.transform);
		panel.constructionButton = Scenes.Add<Button>("Build", panel.transform);
		panel.upgradeButton = Scenes.Add<Button>("Upgrade", panel.transform);
		panel.terminateButton = Scenes.Add<Button>("Finish", panel.transform);
		panel.collectResourceButton = Scenes.Add<Button>("Collect", panel.transform);
		panel.OnBuildingLotSelected(Lot(village, GOLD_MINE));
		EngineLoop.Frame();
		// The mine shows its cap of 500 one frame after it is selected.
		Assert.Equal("500", panel.resourceAmount.text);

		panel.OnBuildingLotSelected(Lot(village, OTHER_LOT));

		ResourceGeneratorController extractor = Lot(village, OTHER_LOT).GetComponent<ResourceGeneratorController>();
		// The text changes from the mine's 500 to the extractor's amount over frames.
		Assert.True(GameHarness.Pump(() => panel.resourceAmount.text == extractor.ResourceStored.ToString(), 5));

		Build(village, EMPTY_LOT, BuildingType.GoldMine);
		panel.OnBuildingLotSelected(Lot(village, EMPTY_LOT));
		Assert.Equal("GoldMine", panel.buildingSelected.text);
		// A building under construction can be finished but has nothing to collect.
		Assert.True(panel.terminateButton.interactable && !panel.collectResourceButton.interactable);
	}

	#region The checks of a new building

	// The construction under way is finished; without the shields for it, the server refuses the
	// finish, and it and the new building are undone.
	[Theory]
	[InlineData(100, true)]
	[InlineData(2, false)]
	public void WithNoFreeWorkerTheEarliestConstructionIsFinishedForShieldsFirst(int shields, bool finished)
	{
		Village village = StartRebuiltVillage(user =>
		{
			user.Shields = shields;
			// The extractor under construction takes the only constructor, so the mine must wait
			// on it.
			Arrange(user, BuildingType.ManaExtractor, -1, new int2(-3, 3), 600);
		});
		Building extractor = Lot(village, OTHER_LOT).Building;

		Build(village, EMPTY_LOT, BuildingType.GoldMine);
		Assert.Equal(Text("027.text.title"), Dialogs.titleText.text);
		int cost = int.Parse(Dialogs.paymentText.text);
		// The new mine is not placed until the dialog is answered.
		Assert.Null(Lot(village, EMPTY_LOT).Building);
		Dialogs.paymentButton.onClick.Invoke();

		if (!finished)
		{
			// With 2 shields, the server refuses the finish. Both the finish and the mine are
			// undone, and the extractor stays at level -1 and under construction.
			Assert.True(GameHarness.Pump(() => Lot(village, EMPTY_LOT).Building == null));
			Assert.True(extractor.IsBeingBuilt);
			Assert.Equal(-1, extractor.Level);
			Assert.Same(extractor, Assert.Single(Singleton<Cache>.Instance.ConstructionProcesses).Building);
			Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<ConstructionBarController>());
			Assert.Equal(shields, User.Shields);
			Assert.Equal(shields, ServerUser().Shields);
			return;
		}

		// The finish raises the extractor to level 0 at once on the client.
		Assert.Equal(0, extractor.Level);
		Assert.True(Lot(village, EMPTY_LOT).Building.IsBeingBuilt);
		Assert.True(GameHarness.Pump(() => Lot(village, EMPTY_LOT).Building.ID != Building.VIRTUAL_ID));
		UserState user = ServerUser();
		Assert.Equal(0, ServerBuilding(extractor).Level);
		BuildingState mine = ServerBuilding(Lot(village, EMPTY_LOT).Building);
		// Once the constructor is free, the mine is built with its usual 3 seconds.
		Assert.Equal(3, mine.Finish - mine.Start);
		Assert.Equal(100 - cost, User.Shields);
		Assert.Equal(100 - cost, user.Shields);
	}

	// The gold lacking is bought with shields; without the shields for it, the shop opens.
	[Theory]
	[InlineData(100, true)]
	[InlineData(2, false)]
	public void GoldLackingIsExchangedForShieldsOrTheShopOpens(int shields, bool built)
	{
		Village village = StartRebuiltVillage(user =>
		{
			// 20 gold against the mine's 50 leaves 30 lacking, which the dialog prices at 3
			// shields.
			user.Gold = 20;
			user.Shields = shields;
		});

		Build(village, EMPTY_LOT, BuildingType.GoldMine);
		Assert.Equal(Text("902.text.title"), Dialogs.titleText.text);
		Assert.Equal("30", Dialogs.quantityText.text);
		Assert.Equal("3", Dialogs.paymentText.text);
		Dialogs.paymentButton.onClick.Invoke();

		Assert.Equal(built, Lot(village, EMPTY_LOT).Building != null);
		Assert.Equal(built ? MenuType.Village : MenuType.ShieldsShop, Singleton<HudController>.Instance.CurrentMenu.GetMenuType());
		// The starting village's two buildings, plus the mine when it is built.
		Assert.True(OnServer(x => x.Buildings.Count == (built ? 3 : 2)));
		UserState user = ServerUser();
		Assert.Equal(built ? 0 : 20, User.GoldStored);
		Assert.Equal(built ? 0 : 20, user.Gold);
		// 100 - 3 = 97 when the exchange is paid. Otherwise the shop opens and nothing is charged.
		Assert.Equal(built ? 97 : 2, User.Shields);
		Assert.Equal(built ? 97 : 2, user.Shields);
	}

	#endregion

	#region The checks of an upgrade

	// The upgrade shows while the requirements of the building's level are met; the next level's
	// are checked when it is accepted.
	[Fact]
	public void AnUpgradeNeedsTheStadiumLevelThatItsLevelRequires()
	{
		Village village = StartRebuiltVillage(user =>
		{
			// A level 0 circus on the empty lot and a level 1 circus on the other lot, with the
			// stadium at level 0.
			Arrange(user, BuildingType.TrainCircus, 0, new int2(6, 0));
			Arrange(user, BuildingType.TrainCircus, 1, new int2(-3, 3));
		});

		Tap(village, OTHER_LOT);
		// The level 1 circus shows no upgrade with the stadium at level 0.
		Assert.False(SubMenu.upgradeButton.gameObject.activeSelf);

		// The level 0 circus's upgrade shows, but accepting it opens dialog 025 instead.
		Upgrade(village, EMPTY_LOT);

		Assert.Equal(Text(Localisation.TITLE_025), Dialogs.titleText.text);
		Assert.Equal(Singleton<Configuration>.Instance.Localization.GetText(Localisation.BODY_025, "2"), Dialogs.CenteredText.text);
		// A refused upgrade starts no construction.
		Assert.False(Lot(village, EMPTY_LOT).Building.IsBeingBuilt);
		Assert.Empty(Singleton<Cache>.Instance.ConstructionProcesses);
	}

	[Fact]
	public void ATrainingCircusIsNotUpgradedWhileAFighterTrainsInIt()
	{
		Village village = StartRebuiltVillage(user =>
		{
			// The stadium is raised to level 1, so the circus's upgrade is refused for the
			// training and not for the stadium.
			user.Buildings.Find(x => x.Type == BuildingType.Stadium).Level = 1;
			Arrange(user, BuildingType.TrainCircus, 0, new int2(6, 0));
			// The first fighter trains its attack for 600 seconds.
			FighterState fighter = user.Fighters[0];
			fighter.Training = true;
			fighter.TrainingAttribute = global::Attribute.Attack;
			fighter.Start = World.Now();
			fighter.Finish = fighter.Start + 600;
		});

		Upgrade(village, EMPTY_LOT);

		// Dialog 903 tells of the training, and nothing is started.
		Assert.Equal(Text(Localisation.TITLE_903), Dialogs.titleText.text);
		Assert.False(Lot(village, EMPTY_LOT).Building.IsBeingBuilt);
		Assert.Empty(Singleton<Cache>.Instance.ConstructionProcesses);
	}

	[Fact]
	public void AnUpgradeFreesAWorkerAndBuysTheGoldLackingWithShields()
	{
		Village village = GameHarness.StartVillage(arrange: user =>
		{
			user.Gold = 40;
			// The extractor under construction takes the only constructor, and 40 gold is too
			// little for the stadium's 100.
			Arrange(user, BuildingType.ManaExtractor, -1, new int2(-3, 3), 600);
		});
		Building extractor = Lot(village, OTHER_LOT).Building;
		Building stadium = Lot(village, STADIUM).Building;

		Upgrade(village, STADIUM);
		// The first dialog offers to finish the extractor so the constructor is free.
		Assert.Equal(Text("027.text.title"), Dialogs.titleText.text);
		int workerCost = int.Parse(Dialogs.paymentText.text);
		Dialogs.paymentButton.onClick.Invoke();
		Assert.Equal(0, extractor.Level);
		Assert.Equal(Text("902.text.title"), Dialogs.titleText.text);
		// 100 - 40 = 60 gold lacking, bought for 4 shields.
		Assert.Equal("60", Dialogs.quantityText.text);
		Assert.Equal("4", Dialogs.paymentText.text);
		Dialogs.paymentButton.onClick.Invoke();

		Assert.True(stadium.IsBeingBuilt);
		Assert.True(OnServer(x => Find(x, stadium).Finish - Find(x, stadium).Start == 5));
		UserState user = ServerUser();
		Assert.Equal(0, ServerBuilding(extractor).Level);
		Assert.Equal(0, User.GoldStored);
		Assert.Equal(0, user.Gold);
		// Both payments come out of the starting 100 shields.
		Assert.Equal(100 - workerCost - 4, User.Shields);
		Assert.Equal(100 - workerCost - 4, user.Shields);
	}

	#endregion

	#region The caps of a collection

	// Nothing is collected while the stadium is being built, or when its store is full.
	[Theory]
	[InlineData(true, 500, "052.text.title")]
	[InlineData(false, 1000, "051.text.title")]
	public void NothingIsCollectedWhileTheStadiumCannotStoreIt(bool stadiumBeingBuilt, int gold, string dialogTitle)
	{
		Village village = StartRebuiltVillage(user =>
		{
			user.Gold = gold;
			// With a stadium under construction, dialog 052 shows. With a level 0 stadium already
			// holding 1000, its cap, dialog 051 shows.
			Arrange(user, BuildingType.Stadium, stadiumBeingBuilt ? -1 : 0, new int2(0, 0), stadiumBeingBuilt ? 600 : 0);
		});
		ResourceGeneratorController mine = Lot(village, GOLD_MINE).GetComponent<ResourceGeneratorController>();
		Assert.True(GameHarness.Pump(() => mine.IsReadyToCollect));
		DateTime collected = mine.Generator.LastCollectTime;

		Tap(village, GOLD_MINE);

		Assert.Equal(Text(dialogTitle), Dialogs.titleText.text);
		Assert.True(mine.IsReadyToCollect);
		// A refused collection leaves the collect time as it was.
		Assert.Equal(collected, mine.Generator.LastCollectTime);
		Assert.Equal(gold, User.GoldStored);
	}

	// A generator holds what it produced up to its own store; the stadium takes what it has room
	// for, and the rest stays in the generator.
	[Fact]
	public void ACollectionTakesWhatTheStadiumHasRoomForOfWhatTheGeneratorStores()
	{
		Village village = StartRebuiltVillage(user =>
		{
			user.Gold = 800;
			// 800 gold stored and a mine filled to its cap.
			user.Buildings.Find(x => x.Type == BuildingType.GoldMine).LastHarvest = World.Now() - 10000;
		});
		ResourceGeneratorController mine = Lot(village, GOLD_MINE).GetComponent<ResourceGeneratorController>();
		Assert.True(GameHarness.Pump(() => mine.IsReadyToCollect));
		Assert.Equal(500, mine.ResourceStored);

		Tap(village, GOLD_MINE);

		// The stadium's cap of 1000 leaves room for 200, so 800 + 200 = 1000.
		Assert.Equal(1000, User.GoldStored);
		// 500 - 200 = 300 stays in the mine.
		Assert.Equal(300, mine.Generator.StoredQuantity);
		Assert.True(OnServer(user => user.Gold == 1000));
		Assert.Equal(300, ServerBuilding(mine.Generator).Stored);
		// Checked again after the server's reply, so the client still holds 300 once the reply has
		// been applied.
		Assert.Equal(300, mine.Generator.StoredQuantity);
	}

	#endregion

	// The server refuses the construction: it and the collection sent after it are undone.
	[Fact]
	public void TheCommandsWaitingBehindOneThatTheServerRefusesAreUndoneWithIt()
	{
		Village village = StartRebuiltVillage();
		lock (GameHarness.Server.World)
		{
			// A server user with no constructors refuses the construction.
			GameHarness.Server.World.GetUser(SystemInfo.deviceUniqueIdentifier).Constructors = 0;
		}
		ResourceGeneratorController mine = Lot(village, GOLD_MINE).GetComponent<ResourceGeneratorController>();
		Assert.True(GameHarness.Pump(() => mine.IsReadyToCollect));
		DateTime collected = mine.Generator.LastCollectTime;

		Build(village, EMPTY_LOT, BuildingType.GoldMine);
		// The collection is sent after the construction and waits behind it.
		village.SelectBuildingLot(mine.Generator);
		// The collection is applied on the client before the refusal, so gold is above 500 - 50 =
		// 450.
		Assert.True(User.GoldStored > 450);
		Assert.NotNull(Lot(village, EMPTY_LOT).Building);

		Assert.True(GameHarness.Pump(() => Lot(village, EMPTY_LOT).Building == null));
		// Both commands are undone, so gold is back to 500 and the collect time is unchanged.
		Assert.Equal(500, User.GoldStored);
		Assert.Equal(collected, mine.Generator.LastCollectTime);
		// Only the starting village's two buildings remain.
		Assert.Equal(2, Singleton<Cache>.Instance.Buildings.Count);
		Assert.Empty(Singleton<Cache>.Instance.ConstructionProcesses);
		Assert.True(GameHarness.Pump(() => mine.IsReadyToCollect && GoldShown()));
		Assert.Equal(500, ServerUser().Gold);
	}

	// A power-up bar counts down the time set on it, and says it is finished only once that is up.
	[Fact]
	public void APowerUpBarCountsDownTheTimeSetOnIt()
	{
		GameHarness.Start();
		GameObject holder = new GameObject("PowerUpBar");
		// The object is kept inactive while its fields are set, so the component starts only at
		// SetActive(true) with them in place.
		holder.SetActive(false);
		PowerUpBarController bar = holder.AddComponent<PowerUpBarController>();
		bar.bc = Player.Scenes.Add<BarController>("Bar", holder.transform);
		bar.bc.barSlider = Player.Scenes.Add<Slider>("Slider", bar.bc.transform);
		bar.totalTime = 60f;
		bar.timeLeft = 30f;
		bar.barEvent = new PowerUpCountDownFinished();
		int finished = 0;
		bar.barEvent.AddListener(x => finished++);
		holder.SetActive(true);

		// 15 seconds of frames bring the 30 seconds left down to 15.
		EngineLoop.RunFrames((int)(15f / EngineLoop.FrameStep));
		Assert.Equal(0, finished);
		Assert.Equal(new[] { 60f, 15f }, new[] { bar.bc.barSlider.maxValue, bar.bc.barSlider.value });
		// 16 more seconds pass zero, and the finished event fires once.
		EngineLoop.RunFrames((int)(16f / EngineLoop.FrameStep));
		Assert.Equal(1, finished);
	}
}
