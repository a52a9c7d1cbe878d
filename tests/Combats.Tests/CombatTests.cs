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

	// The throws in turn: the side ("V" the player, "L" the opponent) and its number of dice.
	static List<string> RecordThrows(CombatGUIController combat)
	{
		List<string> throws = new List<string>();
		foreach (DiceContainerController dice in new[] { combat.visitorDiceContainer, combat.localDiceContainer })
		{
			string side = (dice == combat.visitorDiceContainer) ? "V" : "L";
			dice.diceThrower.OnStartThrowing.AddListener(() => throws.Add(side + 0));
			dice.diceThrower.OnDiceThrown.AddListener(x => throws[throws.Count - 1] = side + (int.Parse(throws[throws.Count - 1].Substring(1)) + 1));
		}
		return throws;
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

	// From now on the first dice of each of the side's throws replay these faces.
	static void Replay(DiceContainerController dice, params int[] faces)
	{
		DiceThrowPlayer player = dice.diceThrower.GetComponent<DiceThrowPlayer>();
		player.PlayBack = true;
		player.HistoryData = faces.Select(x => RecordedThrow(dice, x)).ToList();
	}

	// A throw of one frame: the die at rest with the face up.
	static TransformHistory RecordedThrow(DiceContainerController dice, int face)
	{
		Vector3 normal = dice.DiceProvider.Dice[0].GetComponent<DiceMaster.Dice>().faces.Single(x => x.number == face).normal;
		TransformHistory history = ScriptableObject.CreateInstance<TransformHistory>();
		history.LocalPosition = new[] { Vector3.zero };
		history.LocalRotation = new[] { normal == Vector3.up ? Quaternion.identity : normal == Vector3.down
			? Quaternion.AngleAxis(180f, Vector3.right) : Quaternion.AngleAxis(90f, Vector3.Cross(normal, Vector3.up)) };
		return history;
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

	[Fact]
	public void ACombatFromTheStadiumEndsOnItsLootAndGoesBackToTheVillage()
	{
		GameHarness.StartVillage();
		GameServer.UserState user = ServerUser(), opponent = FirstOpponent();
		int gold = user.Gold, loot = opponent.Gold / 10;
		Dictionary<string, int> health = user.Fighters.ToDictionary(x => x.Id, x => x.Health);

		LobbyGUIController lobby = EnterCombat();
		Assert.Equal(opponent.Name, lobby.opponentController.Name.text);
		Assert.Equal(loot.ToString(), lobby.GoldLoot.text);
		ResultsGUIController results = Fight(lobby);

		PlayField field = Find<PlayField>();
		Assert.All(Enumerable.Range(0, 3), x => Assert.Equal(x == (int)Manager.SelectedSection ? 0f : field.SectionShadeAlpha, field.SectionShades[x].color.a, 3));
		int playerGoals = Manager.PlayerGoals, opponentGoals = Manager.OpponentGoals;
		Assert.Equal(playerGoals.ToString(), results.userGoalsLabel.text);
		Assert.Equal(opponentGoals.ToString(), results.opponentGoalsLabel.text);
		Assert.Equal(Text(playerGoals > opponentGoals ? ResultsGUIController.VICTORY_LEGEND
			: playerGoals < opponentGoals ? ResultsGUIController.DEFEAT_LEGEND : ResultsGUIController.DRAW_LEGEND), results.resultTitleLabel.text);
		Assert.Equal(playerGoals > opponentGoals ? loot : 0, user.Gold - gold);
		Assert.Equal((user.Gold - gold).ToString(), results.GoldLabel.text);
		Assert.All(user.Fighters, x => Assert.Equal(health[x.Id] - (Manager.PlayerHurtFighters.Any(y => y.id == x.Id) ? 1 : 0), x.Health));

		Click(results.panel.Find("VillageButton").GetComponent<Button>());
		Assert.True(GameHarness.Pump(GameHarness.VillageShown), "The village was not shown again.");
		Assert.Equal(user.Gold, Singleton<Cache>.Instance.User.GoldStored);
	}

	// The tutorial's opponent is weak and its throws are recorded: the player's attack is blessed
	// with two sure dice, and its defense helped with one when the opponent's strikes would match
	// the player's goals. The server keeps no trace of it.
	[Fact]
	public void TheCombatTutorialReplaysItsThrowsToAVictory()
	{
		GameHarness.StartVillage();
		GameServer.UserState user = ServerUser();
		int gold = user.Gold, cups = user.Cups, reports = user.BattleReports.Count;
		Dictionary<string, int> health = user.Fighters.ToDictionary(x => x.Id, x => x.Health);
		Singleton<DataPusher>.Instance.Push(DataPusher.ACTIVATE_COMBATS_TUTORIAL, true);

		LobbyGUIController lobby = EnterCombat();
		Assert.True(Manager.IsTutorial);
		Assert.False(lobby.nextButton.gameObject.activeSelf);
		List<string> throws = RecordThrows(Find<CombatGUIController>());
		ResultsGUIController results = Fight(lobby);

		Assert.Equal(new[] { "V2", "V2", "L2", "L2", "V2", "V1" }, throws);
		Assert.Equal(2, Manager.PlayerGoals);
		Assert.Equal(1, Manager.OpponentGoals);
		Assert.Equal(Text(ResultsGUIController.VICTORY_LEGEND), results.resultTitleLabel.text);
		Assert.False(results.CombatAgainButton.gameObject.activeSelf);
		Assert.Equal(false, Singleton<DataPusher>.Instance.GetData(DataPusher.ACTIVATE_COMBATS_TUTORIAL));
		Assert.Equal(new[] { gold, cups, reports }, new[] { user.Gold, user.Cups, user.BattleReports.Count });
		Assert.All(user.Fighters, x => Assert.Equal(health[x.Id], x.Health));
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

	// Each side rolls a die for every started five points of its line's strength (attacking) or
	// defense. Attack dice strike the weakest fighters while they stand, defense dice take strikes
	// back, and each strike left scores a goal and hurts its fighter. A tie in speed lets the player
	// attack first.
	[Fact]
	public void AsFastAsItsOpponentThePlayerAttacksFirstAndWinsTheLoot()
	{
		GameHarness.StartVillage();
		GameServer.UserState user = ServerUser(), opponent = FirstOpponent();
		ArrangeLines(user, 3, 14, 5, 2);
		ArrangeLines(opponent, 3, 10, 10, 2);
		int gold = user.Gold, cups = user.Cups, loot = opponent.Gold / 10;
		LobbyGUIController lobby = EnterCombat();
		CombatGUIController combat = Find<CombatGUIController>();
		Replay(combat.visitorDiceContainer, 6, 6, 6);
		Replay(combat.localDiceContainer, 6, 1);
		List<string> throws = RecordThrows(combat);

		ResultsGUIController results = Fight(lobby);

		Assert.Equal(new[] { "V3", "L2", "L2", "V1" }, throws);
		Assert.Equal(new[] { "2", "0" }, new[] { combat.ScorePanel.PlayerGoals.text, combat.ScorePanel.OpponentGoals.text });
		Assert.Empty(Manager.PlayerHurtFighters);
		Assert.Equal(2, Manager.OpponentHurtFighters.Select(x => x.id).Distinct().Count());
		Assert.All(opponent.Fighters.Where(x => x.LinedUp), x => Assert.Equal(Manager.OpponentHurtFighters.Any(y => y.id == x.Id) ? 1 : 2, x.Health));
		Assert.All(user.Fighters.Where(x => x.LinedUp), x => Assert.Equal(2, x.Health));
		Assert.Equal(Text(ResultsGUIController.VICTORY_LEGEND), results.resultTitleLabel.text);
		Assert.Equal(new[] { loot.ToString(), "10" }, new[] { results.GoldLabel.text, results.CupsLabel.text });
		Assert.Equal(new[] { gold + loot, cups + 10 }, new[] { user.Gold, user.Cups });
	}

	// A defeat costs half the cups the victory would have won; the player may then play again.
	[Fact]
	public void AFasterOpponentAttacksFirstAndWinsHalfThePlayersCups()
	{
		GameHarness.StartVillage();
		GameServer.UserState user = ServerUser();
		ArrangeLines(user, 3, 4, 5, 3);
		ArrangeLines(FirstOpponent(), 4, 10, 5, 2);
		user.Cups = 100;
		int gold = user.Gold;
		LobbyGUIController lobby = EnterCombat();
		CombatGUIController combat = Find<CombatGUIController>();
		Replay(combat.visitorDiceContainer, 1);
		Replay(combat.localDiceContainer, 6, 6);
		List<string> throws = RecordThrows(combat);

		ResultsGUIController results = Fight(lobby);

		Assert.Equal(new[] { "L2", "V1", "V1" }, throws);
		Assert.Equal(new[] { 0, 2 }, new[] { Manager.PlayerGoals, Manager.OpponentGoals });
		string hurt = Manager.PlayerHurtFighters.Select(x => x.id).Distinct().Single();
		Assert.Equal(2, user.Fighters.Single(x => x.Id == hurt).Health);
		Assert.Equal(Text(ResultsGUIController.DEFEAT_LEGEND), results.resultTitleLabel.text);
		Assert.Equal(Text(ResultsGUIController.LOOT_LOST), results.lootLabel.text);
		Assert.Equal(new[] { "0", "-5" }, new[] { results.GoldLabel.text, results.CupsLabel.text });
		Assert.Equal(new[] { gold, 95 }, new[] { user.Gold, user.Cups });

		Click(results.CombatAgainButton.GetComponent<Button>());
		Lobby();
		Assert.Equal(GameManager.State.Lobby, Manager.CurrentState);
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
