using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Jobs 13 and 14: the heroes quarry's rows and the recruitment of a hero in exchange for a fighter;
// the missions and the claim of their rewards, through Cache, the commands and the game server
// stand-in, back to the menus and the HUD.
public class VillageHeroesMissionsTests
{
	#region Helpers

	static HudMenu CurrentMenu
	{
		get { return Singleton<HudController>.Instance.CurrentMenu; }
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

	#endregion

	#region Job 13: heroes quarry

	// The game server offers Titan (top tier, 150 shields, from the quarry's first level), Falcon
	// (middle, 1500 gold, second level) and Rock (bottom, 800 gold, third level).
	static void ArrangeQuarry(UserState user, int level)
	{
		user.Buildings.Add(new BuildingState { Id = user.NextBuildingId++, Type = BuildingType.HeroesQuarry, Level = level, X = -3, Y = 3,
			Start = World.Now(), Finish = World.Now() });
	}

	static HeroSlotController[] Heroes(HeroesRowController row)
	{
		return row.HeroesContainer.GetComponentsInChildren<HeroSlotController>();
	}

	// The quarry's rows filled; the hero tapped, and its card recruited in the scroll of heroes.
	static HeroesQuarryMenu OpenQuarry()
	{
		HeroesQuarryMenu quarry = Assert.IsType<HeroesQuarryMenu>(Singleton<HudController>.Instance.OpenMenu(MenuType.HeroesQuarry));
		Assert.True(GameHarness.Pump(() => Heroes(quarry.TopContainer).Length > 0));
		return quarry;
	}

	static void Recruit(HeroSlotController hero)
	{
		hero.OnPointerClick(null);
		HeroesQuarryScrollMenu scroll = Assert.IsType<HeroesQuarryScrollMenu>(CurrentMenu);
		HeroesScrollSlotController card = scroll.Scroll.GetComponent<ScrollRect>().content.GetChild(scroll.Scroll.CurrentScreen())
			.GetComponent<HeroesScrollSlotController>();
		Assert.Equal(hero.Hero, card.Hero);
		card.RecruitButton.onClick.Invoke();
	}

	// The fighter given for the hero, in the exchange menu; the hero's welcome accepted once the
	// server has the exchange, as a user reading it would.
	static void Give(string fighterID)
	{
		HeroFighterExchangeScrollMenu exchange = Assert.IsType<HeroFighterExchangeScrollMenu>(CurrentMenu);
		Assert.Equal(Text("083.text.title"), Dialogs.titleText.text);
		exchange.Scroll.GetComponent<ScrollRect>().content.GetComponentsInChildren<FighterExchangeSlotController>()
			.Single(x => x.Fighter.ID == fighterID).SellButton.onClick.Invoke();
		Assert.Equal(Text("084.text.title"), Dialogs.titleText.text);
		Assert.True(GameHarness.Pump(() => !ServerUser().Fighters.Exists(x => x.Id == fighterID)));
		Dialogs.button1.onClick.Invoke();
	}

	[Fact]
	public void AHeroOfTheQuarryIsRecruitedInExchangeForAFighter()
	{
		GameHarness.StartVillage(arrange: user =>
		{
			ArrangeQuarry(user, 0);
			user.Shields = 300;
		});
		HeroesQuarryMenu quarry = OpenQuarry();
		HeroSlotController titan = Heroes(quarry.TopContainer).Single();
		Assert.Equal("Titan", titan.Name.text);
		Assert.Empty(Heroes(quarry.MiddleContainer));
		Assert.Equal(Singleton<Configuration>.Instance.Localization.GetText("210.text.available.on.level.x", "2"), quarry.MiddleContainer.RequirementText.text);
		Assert.True(quarry.BottomContainer.LockIcon.gameObject.activeSelf);
		Fighter sold = Cache.Team.Fighters.Single(x => x.ID == "player-1");
		int price = Singleton<Configuration>.Instance.SellFighters.GetPrice(sold.Rank);

		Recruit(titan);
		Assert.Equal(Text("081.text.title"), Dialogs.titleText.text);
		Assert.Equal("150", Dialogs.paymentText.text);
		Dialogs.paymentButton.onClick.Invoke();
		Give("player-1");

		Assert.Same(quarry, CurrentMenu);
		Fighter hero = Cache.Team.Fighters[0];
		Assert.Equal("hero_01", hero.ID);
		Assert.True(hero.IsHero && hero.IsLinedUp && hero.Position == 0);
		Assert.True(GameHarness.Pump(() => ServerUser().Fighters.Exists(x => x.Id == "hero_01")));
		Assert.DoesNotContain(ServerUser().Fighters, x => x.Id == "player-1");
		Assert.Equal(150, ServerUser().Shields);
		Assert.Equal(500 + price, ServerUser().Gold);
		Assert.True(GameHarness.Pump(() => Heroes(quarry.TopContainer).Length == 0));
		Assert.True(GameHarness.Pump(() => Bars.coinsBar.innerText.text == "150" && Bars.goldBar.innerText.text == (500 + price).ToString()));
	}

	// Falcon's 1500 gold with 500 stored: the 1000 lacking are bought for shields, as the server charges them.
	[Fact]
	public void GoldLackingForAHeroIsPaidInShields()
	{
		GameHarness.StartVillage(arrange: user => ArrangeQuarry(user, 1));
		HeroesQuarryMenu quarry = OpenQuarry();
		int shields = Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Gold, 1000);
		int price = Singleton<Configuration>.Instance.SellFighters.GetPrice(Cache.Team.Fighters.Single(x => x.ID == "player-2").Rank);

		Recruit(Heroes(quarry.MiddleContainer).Single());
		Assert.Equal("1000", Dialogs.quantityText.text);
		Assert.Equal(shields.ToString(), Dialogs.paymentText.text);
		Dialogs.paymentButton.onClick.Invoke();
		Give("player-2");

		Assert.True(GameHarness.Pump(() => ServerUser().Fighters.Exists(x => x.Id == "hero_02")));
		Assert.Equal(100 - shields, ServerUser().Shields);
		Assert.Equal(price, ServerUser().Gold);
		Assert.True(GameHarness.Pump(() => Cache.User.Shields == 100 - shields && Cache.User.GoldStored == price));
	}

	// The server holds 500 gold more than the game knows: of Falcon's 1500 it takes 1000 in gold and
	// the shields of 500, and the game's gold and shields go down by what it took.
	[Fact]
	public void TheServersCostOfAHeroCorrectsTheGamesEstimate()
	{
		GameHarness.StartVillage(arrange: user => ArrangeQuarry(user, 1));
		lock (GameHarness.Server.World)
		{
			ServerUser().Gold = 1000;
		}
		HeroesQuarryMenu quarry = OpenQuarry();
		int shields = Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Gold, 500);
		int price = Singleton<Configuration>.Instance.SellFighters.GetPrice(Cache.Team.Fighters.Single(x => x.ID == "player-2").Rank);

		Recruit(Heroes(quarry.MiddleContainer).Single());
		Dialogs.paymentButton.onClick.Invoke();
		Give("player-2");

		Assert.True(GameHarness.Pump(() => ServerUser().Fighters.Exists(x => x.Id == "hero_02")));
		Assert.Equal(100 - shields, ServerUser().Shields);
		Assert.True(GameHarness.Pump(() => Cache.User.Shields == 100 - shields && Cache.User.GoldStored == 500 - 1000 + price));
	}

	[Fact]
	public void ShortOfShieldsAHeroLeadsToTheShopInstead()
	{
		GameHarness.StartVillage(arrange: user => ArrangeQuarry(user, 0));
		HeroesQuarryMenu quarry = OpenQuarry();

		Recruit(Heroes(quarry.TopContainer).Single());
		Assert.Equal(Text(Localisation.TITLE_901), Dialogs.titleText.text);
		Dialogs.button1.onClick.Invoke();

		Assert.IsType<ShieldsShopMenu>(CurrentMenu);
		Assert.DoesNotContain(Cache.Team.Fighters, x => x.IsHero);
		Assert.Equal(100, Cache.User.Shields);
	}

	#endregion

	#region Job 14: missions

	static MissionsRow[] Rows(MissionsMenu menu)
	{
		return menu.rowContent.GetComponentsInChildren<MissionsRow>();
	}

	// The missions, as the village's missions button opens them.
	static MissionsMenu OpenMissions(int rows)
	{
		GameObject.Find("MissionsButton").GetComponent<Button>().onClick.Invoke();
		MissionsMenu menu = Assert.IsType<MissionsMenu>(CurrentMenu);
		Assert.True(GameHarness.Pump(() => Rows(menu).Length == rows));
		return menu;
	}

	// One resource collected: the first mission of the collector (100 gold) can be claimed; the
	// builder's first mission asks for a construction.
	[Fact]
	public void AMissionsRewardIsClaimedAndItsNextMissionShown()
	{
		GameHarness.StartVillage(arrange: user => user.Counters["collect"] = 1);
		VillageMenu village = Object.FindObjectOfType<VillageMenu>();
		Assert.Equal("1", village.UnclaimedMissionsHint.GetComponent<Text>().text);
		MissionsMenu menu = OpenMissions(4);
		MissionsRow collector = Rows(menu).Single(x => x.TitleText.text == "Collector");
		MissionsRow builder = Rows(menu).Single(x => x.TitleText.text == "Builder");
		Assert.False(builder.ClaimRewardButton.gameObject.activeSelf);
		Assert.Equal("0 / 1", builder.StateBarController.innerText.text);
		Assert.True(collector.ClaimRewardButton.gameObject.activeSelf);
		Assert.Equal("100", collector.RewardAmountText.text);

		collector.ClaimRewardButton.onClick.Invoke();

		Assert.True(GameHarness.Pump(() => collector.LevelText.text == Text(MissionsRow.MISSION_LEVEL) + " 2"));
		Assert.False(collector.ClaimRewardButton.gameObject.activeSelf);
		Assert.Equal("1 / 5", collector.StateBarController.innerText.text);
		Assert.Equal(600, ServerUser().Gold);
		Assert.Equal(600, Cache.User.GoldStored);
		Assert.True(GameHarness.Pump(() => Bars.goldBar.innerText.text == "600"));
		Assert.Equal("1 / 5", collector.StateBarController.innerText.text);
		Assert.False(village.UnclaimedMissionsHint.gameObject.activeSelf);
	}

	// The coach's last mission (25 shields): claimed, its chain is over and its row goes.
	[Fact]
	public void TheLastMissionOfAChainLeavesTheListWhenClaimed()
	{
		GameHarness.StartVillage(arrange: user =>
		{
			user.MissionLevels["train"] = 2;
			user.Counters["train"] = 15;
		});
		MissionsMenu menu = OpenMissions(4);
		MissionsRow coach = Rows(menu).Single(x => x.TitleText.text == "Coach");

		coach.ClaimRewardButton.onClick.Invoke();

		Assert.True(GameHarness.Pump(() => Rows(menu).Length == 3));
		Assert.DoesNotContain(Rows(menu), x => x.TitleText.text == "Coach");
		Assert.Equal(125, ServerUser().Shields);
		Assert.Equal(125, Cache.User.Shields);
		Assert.DoesNotContain(Cache.Missions, x => x.ID == "train-3");
	}

	#endregion
}
