/*
 * Runs the village's fighter features end to end: buying constructors, the stadium's line-up and
 * formation, training attributes and healing. Each test arranges the server's user through a
 * callback, opens menus through HudController, invokes buttons or event triggers, and pumps frames
 * until Cache, the HUD and the server agree. ArrangeTraining gives a level 0 stadium and a
 * one-slot circus, and TrainingCard goes from the stadium to a fighter's training page. Server
 * fighters are found by their string ID on each call, so each read sees the server's latest state.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Jobs 9 to 12: buying a constructor from the workers bar; the stadium's line-up and formation;
// training a fighter's attribute and healing a fighter, through Cache, the commands and the game
// server stand-in, back to the HUD and the menus.
public class VillageFightersTests
{
	#region Helpers

	static T Open<T>(MenuType type) where T : HudMenu
	{
		// OpenMenu returns the menu it opened, and IsType fails if it is not of the type asked
		// for.
		return Assert.IsType<T>(Singleton<HudController>.Instance.OpenMenu(type));
	}

	static DefaultDialogManager Dialogs
	{
		get { return Singleton<DefaultDialogManager>.Instance; }
	}

	static Cache Cache
	{
		get { return Singleton<Cache>.Instance; }
	}

	static ResourceBarsController Bars
	{
		get { return Singleton<HudController>.Instance.resourceBarsPanel; }
	}

	// A stadium of level 0, which trains attributes up to 3, and a training circus of one slot on
	// the empty lot at (6, 0).
	static void ArrangeTraining(UserState user)
	{
		// Single fails unless the village has exactly one stadium.
		user.Buildings.Single(x => x.Type == BuildingType.Stadium).Level = 0;
		// Start equals Finish, so the circus is finished and its slot can be used.
		user.Buildings.Add(new BuildingState { Id = user.NextBuildingId++, Type = BuildingType.TrainCircus, Level = 0, X = 6, Y = 0,
			Start = World.Now(), Finish = World.Now() });
	}

	static FighterState ServerFighter(string id)
	{
		// Fetches the server user on each call, so a pump's condition sees each reply.
		return ServerUser().Fighters.Single(x => x.Id == id);
	}

	// The training page of the fighter, as a tap on its card in the stadium opens it.
	static TrainingFighterController TrainingCard(string fighterID)
	{
		StadiumMenu stadium = Open<StadiumMenu>(MenuType.Stadium);
		// OnPointerClick(null) stands for the tap on the fighter's card.
		stadium.FighterList.Single(x => x.mFighter.ID == fighterID).GetComponent<EventTrigger>().OnPointerClick(null);
		// The switch to the training menu takes frames.
		Assert.True(GameHarness.Pump(() => Singleton<HudController>.Instance.CurrentMenu is TrainingMenu));
		TrainingMenu menu = (TrainingMenu)Singleton<HudController>.Instance.CurrentMenu;
		// The card centered in the training menu must be the fighter tapped.
		Assert.Equal(fighterID, menu.CenteredFighter.Fighter.ID);
		return menu.CenteredFighter;
	}

	static TrainingAttributeBar Bar(TrainingFighterController card, global::Attribute attribute)
	{
		return card.AttributeBars.Single(x => x.Attribute == attribute);
	}

	#endregion

	#region Job 9: constructors

	[Fact]
	public void TheWorkersBarBuysAConstructorForShields()
	{
		GameHarness.StartVillage();
		VillageMenu menu = UnityEngine.Object.FindObjectOfType<VillageMenu>();
		// The user starts with one constructor, and the price of a second one is Cost[1].
		int cost = Singleton<Configuration>.Instance.Constructors.Cost[1];

		menu.workersBar.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(cost.ToString(), Dialogs.paymentText.text);
		Dialogs.paymentButton.onClick.Invoke();

		Assert.True(GameHarness.Pump(() => ServerUser().Constructors == 2));
		Assert.Equal(100 - cost, ServerUser().Shields);
		// Busy over total, now with two constructors.
		Assert.Equal("0 / 2", menu.workersBar.innerText.text);
		// The coins bar shows the shields left.
		Assert.True(GameHarness.Pump(() => Bars.coinsBar.innerText.text == (100 - cost).ToString()));
	}

	[Fact]
	public void ShortOfShieldsAConstructorLeadsToTheShopInstead()
	{
		// 10 shields are too few for a constructor, so paying leads to dialog 901.
		GameHarness.StartVillage(arrange: user => user.Shields = 10);
		VillageMenu menu = UnityEngine.Object.FindObjectOfType<VillageMenu>();

		menu.workersBar.GetComponent<Button>().onClick.Invoke();
		Dialogs.paymentButton.onClick.Invoke();
		Assert.Equal(Text(VillageMenu.DIALOG_901_TITLE), Dialogs.titleText.text);
		// The dialog's first button goes to the shop.
		Dialogs.button1.onClick.Invoke();

		Assert.IsType<ShieldsShopMenu>(Singleton<HudController>.Instance.CurrentMenu);
		// No constructor is added on either side.
		Assert.Equal(1, Cache.User.Constructors);
		Assert.Equal(1, ServerUser().Constructors);
	}

	[Fact]
	public void NoConstructorIsSoldBeyondTheMaximum()
	{
		// At three constructors, dialog 071 shows with no payment button and no charge.
		GameHarness.StartVillage(arrange: user => user.Constructors = 3);
		VillageMenu menu = UnityEngine.Object.FindObjectOfType<VillageMenu>();

		menu.workersBar.GetComponent<Button>().onClick.Invoke();

		Assert.Equal(Text("071.text.title"), Dialogs.titleText.text);
		Assert.False(Dialogs.paymentButton.gameObject.activeSelf);
		Assert.Equal(100, Cache.User.Shields);
	}

	#endregion

	#region Job 10: stadium

	static void Drag(StadiumFighter card, DraggableSoldierSlot target)
	{
		EventTrigger trigger = card.GetComponent<EventTrigger>();
		// The pointer is placed on the card, then moved to the target with a frame after each
		// step, so the drop lands on the slot under the pointer.
		Input.mousePosition = card.transform.position;
		trigger.OnBeginDrag(null);
		EngineLoop.Frame();
		Input.mousePosition = target.transform.position;
		trigger.OnDrag(null);
		EngineLoop.Frame();
		trigger.OnEndDrag(null);
	}

	// The field's first fighter dropped on the bench's second.
	[Fact]
	public void AFighterDraggedOntoAnotherSwapsPlacesWithIt()
	{
		GameHarness.StartVillage();
		StadiumMenu menu = Open<StadiumMenu>(MenuType.Stadium);
		// 50 frames let the stadium's cards settle into their slots.
		EngineLoop.RunFrames(50);
		StadiumFighter lined = menu.FighterList.Single(x => x.mFighter.IsLinedUp && x.mFighter.Position == 0);
		StadiumFighter reserve = menu.FighterList.Single(x => !x.mFighter.IsLinedUp && x.mFighter.Position == 1);
		Assert.Equal(menu.FieldSlots[0].transform, lined.transform.parent);

		Drag(lined, menu.BackupSlots[1]);

		Assert.Equal(menu.BackupSlots[1].transform, lined.transform.parent);
		Assert.Equal(menu.FieldSlots[0].transform, reserve.transform.parent);
		// The swap reaches the server as both fighters' line-up flags and positions.
		Assert.True(GameHarness.Pump(() =>
		{
			FighterState a = ServerUser().Fighters.Single(x => x.Id == lined.mFighter.ID);
			FighterState b = ServerUser().Fighters.Single(x => x.Id == reserve.mFighter.ID);
			return !a.LinedUp && a.Position == 1 && b.LinedUp && b.Position == 0;
		}));
	}

	// A squad of fourteen leaves the bench's last slot empty: a fighter dropped on it goes back.
	[Fact]
	public void AFighterDroppedOnAnEmptySlotGoesBackToItsOwn()
	{
		// Removing the bench fighter at position 3 leaves fourteen fighters and that slot empty.
		GameHarness.StartVillage(arrange: user => user.Fighters.RemoveAll(x => !x.LinedUp && x.Position == 3));
		StadiumMenu menu = Open<StadiumMenu>(MenuType.Stadium);
		EngineLoop.RunFrames(50);
		StadiumFighter lined = menu.FighterList.Single(x => x.mFighter.IsLinedUp && x.mFighter.Position == 0);
		Assert.True(menu.BackupSlots[3].isEmpty);

		Drag(lined, menu.BackupSlots[3]);

		// The dropped fighter returns to its own slot with its line-up and position unchanged.
		Assert.Equal(menu.FieldSlots[0].transform, lined.transform.parent);
		Assert.Same(lined.mDraggableSoldier, menu.FieldSlots[0].currentSoldier);
		Assert.True(lined.mFighter.IsLinedUp && lined.mFighter.Position == 0);
	}

	// The field's places of the formation: the goalkeeper's slot 0, then its lines. In 4-4-2 the
	// slots 5 to 8 form the second line; in 4-3-3 it is 5 to 7, and 8 is in the third.
	[Fact]
	public void AFormationToggleMovesTheFieldSlotsToItsPlaces()
	{
		GameHarness.StartVillage();
		StadiumMenu menu = Open<StadiumMenu>(MenuType.Stadium);
		EngineLoop.RunFrames(50);
		// Reads a field slot's anchored height, which places it on a line of the formation.
		Func<int, float> y = i => ((RectTransform)menu.FieldSlots[i].transform).anchoredPosition.y;
		// In the starting formation, slots 5 and 8 are on one line.
		Assert.Equal(y(5), y(8), 3);
		Toggle defensive = menu.FormationController.FormationToggles.Single(x => x.Formation == Formation.Defensive).GetComponent<Toggle>();
		Toggle neutral = menu.FormationController.FormationToggles.Single(x => x.Formation == Formation.Neutral).GetComponent<Toggle>();

		// Turning the neutral toggle on turns the defensive one off.
		neutral.isOn = true;
		EngineLoop.RunFrames(50);

		Assert.False(defensive.isOn);
		Assert.Equal(Formation.Neutral, Cache.Team.Formation);
		Assert.Equal(y(5), y(7), 3);
		Assert.NotEqual(y(7), y(8), 3);
		// The server stores the formation as the string from Team.FormationToString.
		Assert.True(GameHarness.Pump(() => ServerUser().Formation == Team.FormationToString(Formation.Neutral)));
	}

	#endregion

	#region Job 11: training

	// Player-1 trains its attack from 1 for 20 mana and 3 seconds, in the circus's one slot.
	[Fact]
	public void AnAttributeTrainsInTheCircusAndRisesWhenItsTimeIsUp()
	{
		GameHarness.StartVillage(arrange: ArrangeTraining);
		TrainingFighterController card = TrainingCard("player-1");
		TrainingAttributeBar attack = Bar(card, global::Attribute.Attack);
		Assert.Equal("1", attack.Value.text);

		attack.TrainButton.onClick.Invoke();

		Assert.True(card.Fighter.IsTraining);
		Assert.True(attack.TrainingMarker.gameObject.activeSelf);
		// The circus's only slot is taken.
		Assert.Equal("1 / 1", Bars.trainSlotsBar.innerText.text);
		Assert.True(GameHarness.Pump(() => ServerFighter("player-1").Training));
		// The starting 300 mana less 20 gives 280.
		Assert.Equal(280, ServerUser().Mana);
		Assert.True(GameHarness.Pump(() => Bars.manaBar.innerText.text == "280"));

		// The 3 seconds run out while frames are pumped.
		Assert.True(GameHarness.Pump(() => !card.Fighter.IsTraining, 10));
		Assert.Equal(2, card.Fighter.Attack);
		Assert.Equal("2", attack.Value.text);
		Assert.False(attack.TrainingMarker.gameObject.activeSelf);
		Assert.Equal("0 / 1", Bars.trainSlotsBar.innerText.text);
		Assert.Equal(2, ServerFighter("player-1").Attack);
	}

	[Fact]
	public void ATrainingFinishesNowForTheShieldsOfItsTimeLeft()
	{
		GameHarness.StartVillage(arrange: ArrangeTraining);
		TrainingFighterController card = TrainingCard("player-1");
		TrainingAttributeBar attack = Bar(card, global::Attribute.Attack);
		attack.TrainButton.onClick.Invoke();
		Assert.True(GameHarness.Pump(() => ServerFighter("player-1").Training));

		// A second press on an attribute in training offers to finish it, as dialog 046.
		attack.TrainButton.onClick.Invoke();
		Assert.Equal(Text("046.text.title"), Dialogs.titleText.text);
		int cost = int.Parse(Dialogs.paymentText.text);
		Assert.True(cost > 0);
		Dialogs.paymentButton.onClick.Invoke();

		Assert.False(card.Fighter.IsTraining);
		Assert.Equal("2", attack.Value.text);
		Assert.True(GameHarness.Pump(() => !ServerFighter("player-1").Training));
		Assert.Equal(2, ServerFighter("player-1").Attack);
		Assert.True(GameHarness.Pump(() => Cache.User.Shields == ServerUser().Shields));
		// The server may charge less than the dialog's price as time passes, but it charges at
		// least one shield.
		Assert.InRange(ServerUser().Shields, 100 - cost, 99);
	}

	// The server counts an hour more of the training left than the game did: its price stands.
	[Fact]
	public void TheServersPriceForFinishingATrainingNowStands()
	{
		GameHarness.StartVillage(arrange: ArrangeTraining);
		TrainingFighterController card = TrainingCard("player-1");
		TrainingAttributeBar attack = Bar(card, global::Attribute.Attack);
		attack.TrainButton.onClick.Invoke();
		Assert.True(GameHarness.Pump(() => ServerFighter("player-1").Training));
		lock (GameHarness.Server.World)
		{
			// Only the server's finish time moves an hour later, so its price for the rest is
			// higher.
			ServerFighter("player-1").Finish += 3600;
		}

		attack.TrainButton.onClick.Invoke();
		int cost = int.Parse(Dialogs.paymentText.text);
		Dialogs.paymentButton.onClick.Invoke();

		Assert.Equal(100 - cost, Cache.User.Shields);
		Assert.True(GameHarness.Pump(() => !ServerFighter("player-1").Training));
		// The server charges more than the client did, and the client then takes the server's
		// count.
		Assert.True(ServerUser().Shields < 100 - cost);
		Assert.True(GameHarness.Pump(() => Cache.User.Shields == ServerUser().Shields, 5));
	}

	// Player-1's attack trains with 64 seconds left: finishing it now costs 3 shields, and 2 once a
	// minute or less is left, which the 2 shields of the user pay.
	[Fact]
	public void ATrainingFinishesNowForThePriceTheDialogShowsLast()
	{
		GameHarness.StartVillage(arrange: user =>
		{
			ArrangeTraining(user);
			user.Shields = 2;
			FighterState fighter = user.Fighters.Single(x => x.Id == "player-1");
			fighter.Training = true;
			fighter.TrainingAttribute = global::Attribute.Attack;
			fighter.Start = World.Now();
			fighter.Finish = World.Now() + 64;
		});
		TrainingFighterController card = TrainingCard("player-1");

		Bar(card, global::Attribute.Attack).TrainButton.onClick.Invoke();
		// With 64 seconds left, the price is 3 shields.
		Assert.Equal("3", Dialogs.paymentText.text);
		// The dialog's price drops to 2 once a minute or less is left.
		Assert.True(GameHarness.Pump(() => Dialogs.paymentText.text == "2", 10));
		Dialogs.paymentButton.onClick.Invoke();

		Assert.False(card.Fighter.IsTraining);
		Assert.True(GameHarness.Pump(() => !ServerFighter("player-1").Training));
		// 2 - 2 = 0 shields left on the server.
		Assert.Equal(0, ServerUser().Shields);
	}

	// The circus's balloon goes when its last training is over, and comes back with the next one.
	[Fact]
	public void TheCircusBalloonComesBackWithTheNextTraining()
	{
		GameHarness.StartVillage(arrange: ArrangeTraining);
		// Only balloons whose name starts with TrainingBalloon are counted.
		Func<BalloonController[]> balloons = () => UnityEngine.Object.FindObjectsOfType<BalloonController>()
			.Where(x => x.name.StartsWith("TrainingBalloon")).ToArray();
		TrainingFighterController card = TrainingCard("player-1");
		Bar(card, global::Attribute.Attack).TrainButton.onClick.Invoke();
		Assert.Equal("1 / 1", balloons().Single().Occupation.text);
		Assert.True(GameHarness.Pump(() => !card.Fighter.IsTraining, 10));
		// The balloon goes once the circus has no training.
		Assert.True(GameHarness.Pump(() => balloons().Length == 0));

		Bar(card, global::Attribute.Defense).TrainButton.onClick.Invoke();

		Assert.True(card.Fighter.IsTraining);
		Assert.Equal("1 / 1", balloons().Single().Occupation.text);
	}

	// Player-1, training its attack from 3 to 4 (rank D to C), is given for Titan: its training card
	// shows the hero from then on, neither the training nor the new rank of the fighter sold.
	[Fact]
	public void AFighterGivenForAHeroLeavesItsTrainingCardToTheHero()
	{
		GameHarness.StartVillage(arrange: user =>
		{
			ArrangeTraining(user);
			// A heroes quarry on the other lot and 300 shields for the hero. The fighter's attack
			// training finishes in 8 seconds.
			user.Buildings.Add(new BuildingState { Id = user.NextBuildingId++, Type = BuildingType.HeroesQuarry, Level = 0, X = -3, Y = 3,
				Start = World.Now(), Finish = World.Now() });
			user.Shields = 300;
			FighterState fighter = user.Fighters.Single(x => x.Id == "player-1");
			fighter.Attack = 3;
			fighter.Defense = fighter.Speed = 1;
			fighter.Rank = Rank.D;
			fighter.Training = true;
			fighter.TrainingAttribute = global::Attribute.Attack;
			fighter.Start = World.Now();
			fighter.Finish = World.Now() + 8;
		});
		TrainingFighterController card = TrainingCard("player-1");
		Fighter sold = card.Fighter;
		EngineLoop.Frame(); // the card shown for a frame
		HeroesQuarryMenu quarry = Open<HeroesQuarryMenu>(MenuType.HeroesQuarry);
		// The quarry's hero slots are filled over frames.
		Assert.True(GameHarness.Pump(() => quarry.TopContainer.HeroesContainer.GetComponentInChildren<HeroSlotController>() != null));
		quarry.TopContainer.HeroesContainer.GetComponentInChildren<HeroSlotController>().OnPointerClick(null);
		HeroesQuarryScrollMenu scroll = Assert.IsType<HeroesQuarryScrollMenu>(Singleton<HudController>.Instance.CurrentMenu);
		// Recruits the hero on the scroll's current screen.
		scroll.Scroll.GetComponent<ScrollRect>().content.GetChild(scroll.Scroll.CurrentScreen()).GetComponent<HeroesScrollSlotController>()
			.RecruitButton.onClick.Invoke();
		Dialogs.paymentButton.onClick.Invoke();
		HeroFighterExchangeScrollMenu exchange = Assert.IsType<HeroFighterExchangeScrollMenu>(Singleton<HudController>.Instance.CurrentMenu);
		// Sells the fighter whose training card is open.
		exchange.Scroll.GetComponent<ScrollRect>().content.GetComponentsInChildren<FighterExchangeSlotController>()
			.Single(x => x.Fighter == sold).SellButton.onClick.Invoke();

		Assert.True(card.Fighter.IsHero);
		// The sold fighter's training keeps running after it leaves the card.
		Assert.True(sold.IsTraining);
		Assert.Equal(0, card.TrainingParticlesPosition.childCount);
		// The sold fighter's training ends within the pumped frames, raising its rank from D to C.
		Assert.True(GameHarness.Pump(() => sold.Rank == Rank.C, 15));
		Assert.True(card.HeroContainer.gameObject.activeSelf);
		Assert.False(card.Avatar.gameObject.activeSelf);
	}

	// With the one slot taken, a second training first finishes the first one for shields.
	[Fact]
	public void ABusySlotIsFreedForShieldsBeforeTheNextTraining()
	{
		GameHarness.StartVillage(arrange: ArrangeTraining);
		TrainingFighterController first = TrainingCard("player-1");
		Bar(first, global::Attribute.Attack).TrainButton.onClick.Invoke();
		// Back leaves the training menu before the second card is opened.
		Singleton<HudController>.Instance.Back();
		TrainingFighterController second = TrainingCard("player-2");

		Bar(second, global::Attribute.Speed).TrainButton.onClick.Invoke();
		// Dialog 042 offers to finish the first training for shields.
		Assert.Equal(Text("042.text.title"), Dialogs.titleText.text);
		Dialogs.paymentButton.onClick.Invoke();

		// The first training finishes at once, raising attack to 2.
		Assert.Equal(2, first.Fighter.Attack);
		Assert.True(second.Fighter.IsTraining);
		Assert.True(GameHarness.Pump(() => ServerFighter("player-2").Training));
		Assert.False(ServerFighter("player-1").Training);
		Assert.Equal(2, ServerFighter("player-1").Attack);
	}

	// A training restored at the start while its circus is being upgraded, as the server allows: no
	// circus has a slot free for it, and the village is shown with the training running.
	[Fact]
	public void ATrainingInACircusBeingUpgradedIsRestoredAtTheStart()
	{
		GameHarness.StartVillage(arrange: user =>
		{
			ArrangeTraining(user);
			// The only circus is under construction for 600 seconds while player-1 trains.
			BuildingState circus = user.Buildings.Single(x => x.Type == BuildingType.TrainCircus);
			circus.Constructing = true;
			circus.Finish = circus.Start + 600;
			FighterState fighter = user.Fighters.Single(x => x.Id == "player-1");
			fighter.Training = true;
			fighter.TrainingAttribute = global::Attribute.Attack;
			fighter.Start = World.Now();
			fighter.Finish = fighter.Start + 600;
		});

		// The training is still listed in Cache although no slot is free.
		Assert.Equal("player-1", Assert.Single(Cache.TrainingProcesses).Fighter.ID);
	}

	// No circus, no slot (047); at the stadium's cap, no more points (044): no training starts.
	[Theory]
	[InlineData(false, "player-1", "047.text.title")]
	[InlineData(true, "player-3", "044.text.title")]
	public void NoTrainingWithoutACircusOrBeyondTheStadiumsCap(bool circus, string fighterID, string dialogTitle)
	{
		GameHarness.StartVillage(arrange: user =>
		{
			ArrangeTraining(user);
			if (!circus)
			{
				// Without a circus there is no slot, so dialog 047 shows.
				user.Buildings.RemoveAll(x => x.Type == BuildingType.TrainCircus);
			}
		});
		TrainingFighterController card = TrainingCard(fighterID);

		Bar(card, global::Attribute.Attack).TrainButton.onClick.Invoke();

		Assert.Equal(Text(dialogTitle), Dialogs.titleText.text);
		Assert.False(card.Fighter.IsTraining);
		// A refused training takes no mana from the 300.
		Assert.Equal(300, Cache.User.ManaStored);
	}

	// 20 mana with 15 stored: the 5 lacking are bought for shields, as the server charges them.
	[Fact]
	public void ManaLackingForATrainingIsPaidInShields()
	{
		GameHarness.StartVillage(arrange: user =>
		{
			ArrangeTraining(user);
			user.Mana = 15;
		});
		TrainingFighterController card = TrainingCard("player-1");
		// The price of the 5 mana lacking is taken from the conversion values rather than fixed.
		int shields = Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Mana, 5);

		Bar(card, global::Attribute.Attack).TrainButton.onClick.Invoke();
		Assert.Equal("5", Dialogs.quantityText.text);
		Assert.Equal(shields.ToString(), Dialogs.paymentText.text);
		Dialogs.paymentButton.onClick.Invoke();

		Assert.True(card.Fighter.IsTraining);
		Assert.True(GameHarness.Pump(() => ServerFighter("player-1").Training));
		// The stored 15 is spent and the lacking 5 are paid in shields.
		Assert.Equal(0, ServerUser().Mana);
		Assert.Equal(100 - shields, ServerUser().Shields);
		Assert.Equal(0, Cache.User.ManaStored);
		Assert.Equal(100 - shields, Cache.User.Shields);
	}

	// A training the server refuses (its circus is gone) is undone: the mana is back, the slot free.
	[Fact]
	public void ATrainingTheServerRefusesIsUndone()
	{
		GameHarness.StartVillage(arrange: ArrangeTraining);
		lock (GameHarness.Server.World)
		{
			// Only the server loses the circus. The client still sees it and starts the training.
			ServerUser().Buildings.RemoveAll(x => x.Type == BuildingType.TrainCircus);
		}
		TrainingFighterController card = TrainingCard("player-1");
		TrainingAttributeBar attack = Bar(card, global::Attribute.Attack);

		attack.TrainButton.onClick.Invoke();
		// The client shows the training before the server replies.
		Assert.True(card.Fighter.IsTraining);

		// The refusal undoes the training, the mana and the slot.
		Assert.True(GameHarness.Pump(() => !card.Fighter.IsTraining));
		Assert.Equal(300, Cache.User.ManaStored);
		Assert.Empty(Cache.TrainingProcesses);
		Assert.False(attack.TrainingMarker.gameObject.activeSelf);
		Assert.Equal("1", attack.Value.text);
	}

	// The last point of an attribute or of health: nothing more to train or heal, and no cost is
	// looked up past it.
	[Fact]
	public void AnAttributeOrHealthAtItsMaximumCannotRise()
	{
		GameHarness.StartVillage(arrange: user =>
		{
			ArrangeTraining(user);
			// A level 3 stadium and attack 12, which is the maximum asserted below.
			user.Buildings.Single(x => x.Type == BuildingType.Stadium).Level = 3;
			user.Fighters.Single(x => x.Id == "player-1").Attack = 12;
		});
		int max = Singleton<Configuration>.Instance.FightersTrainingCost.MaxAttributeLevel(global::Attribute.Attack);
		Assert.Equal(12, max);
		TrainingFighterController card = TrainingCard("player-1");
		TrainingAttributeBar attack = Bar(card, global::Attribute.Attack);

		Assert.False(attack.TrainButton.interactable);
		Assert.Equal(Text(TrainingAttributeBar.MAX_LEVEL_REACHED), attack.Requirements.text);
		// -1 marks that there is no level past the maximum to price. 0 one level below means no
		// extra mana is needed.
		Assert.Equal(-1, Checker.ExtraManaRequired(card.Fighter, global::Attribute.Attack, max));
		Assert.Equal(0, Checker.ExtraManaRequired(card.Fighter, global::Attribute.Attack, max - 1));
		// Player-1 is at full health, so healing is off and priced -1.
		Assert.Equal(5, card.Fighter.Health);
		Assert.False(card.HealthController.HealButton.interactable);
		Assert.Equal(-1, Checker.ExtraManaRequired(card.Fighter, global::Attribute.Health, card.Fighter.Health));
	}

	#endregion

	#region Job 12: healing

	// Player-4 has 3 of 5 health; a point costs 10 mana.
	[Fact]
	public void AHurtFighterHealsAPointForMana()
	{
		GameHarness.StartVillage();
		TrainingFighterController card = TrainingCard("player-4");
		HealthSlot[] slots = card.HealthController.FighterHealth.GetComponentsInChildren<HealthSlot>();
		// 3 of the 5 health slots are filled.
		Assert.Equal(3, slots.Count(x => x.Fill.gameObject.activeSelf));

		card.HealthController.HealButton.onClick.Invoke();

		Assert.Equal(4, card.Fighter.Health);
		Assert.Equal(4, slots.Count(x => x.Fill.gameObject.activeSelf));
		Assert.True(GameHarness.Pump(() => ServerFighter("player-4").Health == 4));
		// 300 - 10 = 290 mana on the server, then on the mana bar.
		Assert.Equal(290, ServerUser().Mana);
		Assert.True(GameHarness.Pump(() => Bars.manaBar.innerText.text == "290"));
	}

	#endregion
}
