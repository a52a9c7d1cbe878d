using System.Collections.Generic;
using System.Linq;
using Combats;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Jobs 27 and 28: the stadium's combats button opens the combat scene, whose state machine checks
// the user, gets the player, fills the lobby, spins the roulette on the server's section, rolls the
// dice and ends on the results; the combat tutorial replays its recorded throws.
public class CombatTests
{
	#region Helpers

	static GameManager Manager
	{
		get { return Combats.Singleton<GameManager>.Instance; }
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	// The first opponent the server offers.
	static GameServer.UserState FirstOpponent()
	{
		return GameHarness.Server.World.GetUser("bot-1");
	}

	static void Click(Button button)
	{
		if (button.gameObject.activeInHierarchy)
		{
			button.OnPointerClick(null);
		}
	}

	// On to the tutorial coach's next text, if it shows one.
	static void ClickCoach()
	{
		TutorialPanel coach = Find<TutorialPanel>();
		if (coach != null)
		{
			Click(coach.btnAccept.GetComponent<Button>());
		}
	}

	// The stadium's combats button, then the lobby.
	static LobbyGUIController EnterCombat()
	{
		StadiumMenu stadium = Assert.IsType<StadiumMenu>(Singleton<HudController>.Instance.OpenMenu(MenuType.Stadium));
		stadium.CombatsButton.OnPointerClick(null);
		return Lobby();
	}

	// Frames until the lobby offers an opponent.
	static LobbyGUIController Lobby()
	{
		LobbyGUIController lobby = null;
		Assert.True(GameHarness.Pump(() =>
		{
			ClickCoach();
			return (lobby = Find<LobbyGUIController>()) != null && lobby.acceptButton.interactable;
		}), "No opponent in the lobby.");
		return lobby;
	}

	// Accepts the opponent, then rolls whenever asked (and goes on through the coach's texts) until
	// the results are shown.
	static ResultsGUIController Fight(LobbyGUIController lobby)
	{
		lobby.acceptButton.OnPointerClick(null);
		CombatGUIController combat = Find<CombatGUIController>();
		ResultsGUIController results = Find<ResultsGUIController>();
		Assert.True(GameHarness.Pump(() =>
		{
			Click(combat.RollDiceButton.GetComponent<Button>());
			ClickCoach();
			return results.panel.gameObject.activeSelf;
		}, 120), "No results; the combat stopped in " + Manager.CurrentState);
		return results;
	}

	// The throws in turn: the side ("V" the player, "L" the opponent), then the face each die shows
	// at rest.
	static List<string> RecordThrows(CombatGUIController combat)
	{
		List<string> throws = new List<string>();
		foreach (DiceContainerController dice in new[] { combat.visitorDiceContainer, combat.localDiceContainer })
		{
			string side = (dice == combat.visitorDiceContainer) ? "V" : "L";
			dice.diceThrower.OnStartThrowing.AddListener(() => throws.Add(side));
			dice.diceThrower.OnDiceThrown.AddListener(x => x.onShowNumber.AddListener(y => throws[throws.Count - 1] += y));
		}
		return throws;
	}

	// The goals of an attack, from the throw at next on: its dice that succeed (5 and 6) less those
	// of the defense, which throws only when struck.
	static int Goals(List<string> throws, ref int next)
	{
		int strikes = throws[next++].Skip(1).Count(x => x >= '5');
		return (strikes > 0) ? System.Math.Max(strikes - throws[next++].Skip(1).Count(x => x >= '5'), 0) : 0;
	}

	// Every lined-up fighter's health; the first of each line of the four-four-two holds the whole
	// line's speed, strength and defense, so that every line gives the same sums, whichever section
	// the server picks.
	static void ArrangeLines(GameServer.UserState user, int speed, int strength, int defense, int health)
	{
		int[] lineStarts = { 0, 5, 9 };
		foreach (GameServer.FighterState fighter in user.Fighters.Where(x => x.LinedUp))
		{
			bool first = lineStarts.Contains(fighter.Position);
			fighter.Speed = first ? speed : 0;
			fighter.Attack = first ? strength : 0;
			fighter.Defense = first ? defense : 0;
			fighter.Health = health;
		}
	}

	// Drags the fighter over the slot and drops it there, as the mouse would.
	static void Drag(DraggableFighter fighter, Transform slot)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(fighter.transform.position);
		fighter.OnMouseDown();
		Input.mousePosition = Camera.main.WorldToScreenPoint(slot.position);
		fighter.OnMouseDrag();
		fighter.OnMouseUp();
	}

	#endregion

	// Each side rolls a die for every started five points of its line's strength (attacking) or
	// defense. Attack dice strike the weakest fighters while they stand, defense dice take strikes
	// back, and each strike left scores a goal and hurts its fighter. The faster side attacks first,
	// then the other. A victory wins the loot, a defeat costs half the cups the victory would have won;
	// the player may then play again.
	[Fact]
	public void ACombatFromTheStadiumEndsOnWhatItsThrowsGiveAndPlaysAgain()
	{
		GameHarness.StartVillage();
		GameServer.UserState user = ServerUser(), opponent = FirstOpponent();
		ArrangeLines(user, 3, 10, 5, 3);
		ArrangeLines(opponent, 4, 10, 10, 3);
		user.Potions.Clear();
		opponent.Potions.Clear();
		user.Cups = 100;
		int gold = user.Gold, loot = opponent.Gold / 10;

		LobbyGUIController lobby = EnterCombat();
		Assert.Equal(opponent.Name, lobby.opponentController.Name.text);
		Assert.Equal(loot.ToString(), lobby.GoldLoot.text);
		CombatGUIController combat = Find<CombatGUIController>();
		List<string> throws = RecordThrows(combat);
		ResultsGUIController results = Fight(lobby);
		// The server rolled the battle's dice: three for the player's line, four for the opponent's,
		// neither with a potion
		Assert.Equal(7, Manager.ConsumeDice(10).Count(x => x >= 1 && x <= 6));

		PlayField field = Find<PlayField>();
		Assert.All(Enumerable.Range(0, 3), x => Assert.Equal(x == (int)Manager.SelectedSection ? 0f : field.SectionShadeAlpha, field.SectionShades[x].color.a, 3));
		// The faster opponent attacks with two dice, the player defends with one; then the other way round
		int next = 0;
		int opponentGoals = Goals(throws, ref next), opponentThrows = next;
		int playerGoals = Goals(throws, ref next);
		Assert.Equal(new[] { "L2", "V1" }.Take(opponentThrows).Concat(new[] { "V2", "L2" }.Take(next - opponentThrows)),
			throws.Select(x => x[0] + (x.Length - 1).ToString()));
		Assert.Equal(new[] { playerGoals.ToString(), opponentGoals.ToString() }, new[] { results.userGoalsLabel.text, results.opponentGoalsLabel.text });
		int won = System.Math.Sign(playerGoals - opponentGoals);
		Assert.Equal(Text(won > 0 ? ResultsGUIController.VICTORY_LEGEND : won < 0 ? ResultsGUIController.DEFEAT_LEGEND : ResultsGUIController.DRAW_LEGEND),
			results.resultTitleLabel.text);
		Assert.Equal(new[] { won > 0 ? loot : 0, won > 0 ? 10 : won < 0 ? -5 : 0 }, new[] { user.Gold - gold, user.Cups - 100 });
		Assert.Equal(new[] { (user.Gold - gold).ToString(), (user.Cups - 100).ToString() }, new[] { results.GoldLabel.text, results.CupsLabel.text });
		// Two strikes at most: both on the same fighter of three health, which loses a point
		Assert.Equal(Enumerable.Repeat(2, System.Math.Sign(opponentGoals)), user.Fighters.Where(x => x.LinedUp && x.Health != 3).Select(x => x.Health));
		Assert.Equal(Enumerable.Repeat(2, System.Math.Sign(playerGoals)), opponent.Fighters.Where(x => x.LinedUp && x.Health != 3).Select(x => x.Health));

		// The scene's thrower, a few hundred dice at once: every face comes up
		DiceThrower thrower = combat.visitorDiceContainer.diceThrower;
		Coroutine<List<Transform>> roll = thrower.StartCoroutine<List<Transform>>(thrower.ThrowDice(new Dictionary<DieController3d, int> { { thrower.attackDie, 300 } }));
		Assert.True(GameHarness.Pump(() => roll.Value != null));
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, roll.Value.Select(x => x.GetComponent<DiceMaster.Dice>().GetShownNumber()).Distinct().OrderBy(x => x));

		Click(results.CombatAgainButton.GetComponent<Button>());
		LobbyGUIController again = Lobby();
		Assert.True(GameHarness.Pump(() => again.playerGoldLabel.text == user.Gold.ToString()), "The gold shown is not the user's.");
	}

	// The tutorial's opponent is weak and its throws are recorded: the player's attack is blessed
	// with two sure dice, and its defense helped with one when the opponent's strikes would match
	// the player's goals. The server keeps no trace of it but the step done; back in the village the
	// coach goes on to the mana extractor, on the empty lot above the stadium's.
	[Fact]
	public void TheCombatTutorialReplaysItsThrowsToAVictoryAndTheCoachGoesOn()
	{
		string[] steps = { Tutorial.FIRST_ATTACK, Tutorial.BUILD_MANA_EXTRACTOR, Tutorial.FINISH_MANA_EXTRACTOR, Tutorial.COLLECT_MANA,
			Tutorial.HEAL_PLAYERS, Tutorial.FINISH_TUTORIAL };
		GameHarness.StartVillage(arrange: x =>
		{
			x.Tutorials.ExceptWith(steps);
			x.Buildings.Find(y => y.Type == BuildingType.Stadium).Level = 0;
		});
		GameServer.UserState user = ServerUser();
		int gold = user.Gold, cups = user.Cups, reports = user.BattleReports.Count;
		Dictionary<string, int> health = user.Fighters.ToDictionary(x => x.Id, x => x.Health);

		LobbyGUIController lobby = EnterCombat();
		Assert.True(Manager.IsTutorial);
		Assert.False(lobby.nextButton.gameObject.activeSelf);
		List<string> throws = RecordThrows(Find<CombatGUIController>());
		ResultsGUIController results = Fight(lobby);

		// The blessed dice are thrown for real: whatever they show, they succeed
		Assert.Equal(new[] { "V52", "L15", "L66", "V23", "V2" }, throws.Where((x, i) => i != 1));
		Assert.Equal(3, throws[1].Length);
		Assert.Equal(2, Manager.PlayerGoals);
		Assert.Equal(1, Manager.OpponentGoals);
		Assert.Equal(Text(ResultsGUIController.VICTORY_LEGEND), results.resultTitleLabel.text);
		Assert.False(results.CombatAgainButton.gameObject.activeSelf);
		Assert.Equal(false, Singleton<DataPusher>.Instance.GetData(DataPusher.ACTIVATE_COMBATS_TUTORIAL));
		Assert.True(GameHarness.Pump(() => user.Tutorials.Contains(Tutorial.FIRST_ATTACK)), "The first attack was not saved.");
		Assert.Equal(steps.Skip(1), steps.Where(x => !user.Tutorials.Contains(x)));
		Assert.Equal(new[] { gold, cups, reports }, new[] { user.Gold, user.Cups, user.BattleReports.Count });
		Assert.All(user.Fighters, x => Assert.Equal(health[x.Id], x.Health));

		Click(results.panel.Find("VillageButton").GetComponent<Button>());
		Assert.True(GameHarness.Pump(GameHarness.VillageShown), "The village was not shown again.");
		TutorialPanel coach = Find<TutorialPanel>();
		Assert.True(GameHarness.Pump(() => coach.textTutorial.text == Text(Tutorial.CONSTRUCT_MANA_EXTRACTOR_0)));
		BuildingController lot = Lot(Find<Village>(), new int2(2, 4));
		Assert.True(GameHarness.Pump(() =>
		{
			ClickCoach();
			return coach.hand.activeSelf && coach.hand.transform.position == lot.transform.position;
		}), "The coach did not point at the lot.");
		Assert.Null(lot.Building);
		Assert.True(lot.Interactable);
	}

	[Fact]
	public void TheLobbySavesSwapsAndTheFormationAndChargesForTheNextOpponent()
	{
		GameHarness.StartVillage();
		GameServer.UserState user = ServerUser();
		int gold = user.Gold;
		LobbyGUIController lobby = EnterCombat();
		InitializingGUIController squad = Find<InitializingGUIController>();
		Combats.Team team = Manager.Player.team;
		foreach (global::Fighter fighter in Singleton<Cache>.Instance.Team.Fighters)
		{
			FighterSlotController[] slots = fighter.IsLinedUp ? squad.FieldSlots : squad.ReserveSlots;
			Assert.Equal(fighter.ID, slots[fighter.Position].CurrentFighter.GetComponent<FighterController>().Id);
		}

		GameServer.FighterState forward = user.Fighters.Single(x => x.LinedUp && x.Position == 10);
		GameServer.FighterState reserve = user.Fighters.Single(x => !x.LinedUp && x.Position == 0);
		DraggableFighter reserveFighter = squad.ReserveSlots[0].CurrentFighter;
		Assert.Equal("Avatar D", reserveFighter.GetComponent<FighterController>().Avatar.sprite.name);
		Drag(squad.FieldSlots[10].CurrentFighter, squad.ReserveSlots[0].transform);
		Assert.True(GameHarness.Pump(() => !forward.LinedUp && reserve.LinedUp), "The swap was not saved.");
		Assert.Equal(new[] { 10, 0 }, new[] { reserve.Position, forward.Position });
		Assert.Contains(team.GetFighters(FieldPositions.Forward), x => x.id == reserve.Id);
		Assert.Contains(team.GetFighters(FieldPositions.Reserves), x => x.id == forward.Id);
		Assert.Same(reserveFighter, squad.FieldSlots[10].CurrentFighter);

		lobby.FormationController.FormationToggles.Single(x => x.Formation == Formation.Neutral).GetComponent<Toggle>().isOn = true;
		Assert.True(GameHarness.Pump(() => user.Formation == global::Team.FormationToString(Formation.Neutral)), "The formation was not saved.");
		Assert.Equal(Formations.Neutral, team.Formation);
		Vector3[] places = squad.FormationDefinitions.Single(x => x.formation == Formation.Neutral).positions;
		Assert.True(GameHarness.Pump(() => squad.FieldSlots.All(x => x.transform.position == places[x.Position])), "The slots did not move.");

		lobby.nextButton.OnPointerClick(null);
		GameServer.UserState next = GameHarness.Server.World.GetUser("bot-2");
		Assert.True(GameHarness.Pump(() => lobby.acceptButton.interactable), "No next opponent.");
		Assert.Equal(next.Name, lobby.opponentController.Name.text);
		Assert.Equal(next.Id, Manager.CurrentOpponent.id);
		Assert.Equal(gold - Manager.goldToCharge, user.Gold);
		Assert.True(GameHarness.Pump(() => lobby.playerGoldLabel.text == user.Gold.ToString()), "The gold shown was not charged.");
	}

	// The speed panel's places are its parent's: shown, it moves from where it starts to its final
	// place; hidden, to its hidden place.
	[Fact]
	public void TheSpeedPanelMovesToThePlacesSetInItsParent()
	{
		GameHarness.StartVillage();
		EnterCombat();
		SpeedCounterGUIController panel = Find<CombatGUIController>().speedPanelController;
		panel.FinalPosition = new Vector3(0f, 2f, 0f);
		panel.HidePosition = new Vector3(0f, 9f, 0f);
		panel.displayPanel.localPosition = new Vector3(0f, -3f, 0f);

		panel.StartCoroutine(panel.ShowPanel());
		Assert.True(GameHarness.Pump(() => !panel.speedLabel.gameObject.activeSelf), "The speed panel was not shown.");
		Assert.Equal(panel.FinalPosition, panel.displayPanel.localPosition);
		panel.StartCoroutine(panel.HidePanel(0.5f, EaseType.easeInOutQuad));
		Assert.True(GameHarness.Pump(() => !panel.displayPanel.gameObject.activeSelf), "The speed panel was not hidden.");
		Assert.Equal(panel.HidePosition, panel.displayPanel.localPosition);
	}

	// A hero of the heroes' file, asked for twice before its picture arrives, is downloaded for
	// both callers (the game server stand-in has no pictures: one of its documents stands in).
	[Fact]
	public void AHeroOfTheHeroesFileAskedForTwiceReachesBothCallers()
	{
		GameHarness.Start();
		GameObject holder = new GameObject("HeroesSpriteLoader");
		holder.SetActive(false);
		HeroesSpriteLoader loader = holder.AddComponent<HeroesSpriteLoader>();
		loader.heroesXML = new TextAsset("<heroes><heroe><id>7</id><name>Hero</name><icon>hero</icon></heroe></heroes>");
		holder.SetActive(true);

		Hero hero = new Hero("7", "Hero", GameHarness.Server.BaseURL + HeroesBundleLoader.RELATIVE_URL);
		List<Texture2D> textures = new List<Texture2D>();
		loader.DownloadHero(hero, textures.Add);
		loader.DownloadHero(hero, textures.Add);
		Assert.True(GameHarness.Pump(() => textures.Count == 2), "The hero's picture did not reach both callers.");
	}

	// Without the game server the combat asks for the user again and again, and goes on once the
	// server is back.
	[Fact]
	public void TheCombatChecksTheUserUntilTheServerAnswers()
	{
		GameHarness.StartVillage();
		int port = GameHarness.Server.Port;
		GameHarness.Server.Stop();
		Assert.IsType<StadiumMenu>(Singleton<HudController>.Instance.OpenMenu(MenuType.Stadium)).CombatsButton.OnPointerClick(null);
		EngineLoop.RunFrames(50);

		Assert.Null(Find<GameLoader>());
		Assert.Equal(GameManager.State.None, Manager.CurrentState);
		GameHarness.Server.Start(port);
		Lobby();
	}
}
