/*
 * Tests drive the village HUD frame by frame and check that the battle dialogs show what the game
 * server's world holds. Each test starts a fresh village through GameHarness and uses Pump to wait
 * for a dialog to appear. It then reads the dialog's rows and presses its buttons by name. A
 * chosen row is checked by asking the combat backend for its next opponent or by reading
 * PlayerPrefs. Reload goes back to the first scene so that the dialogs shown on arrival are raised
 * again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Job 15: the battle dialogs, which the HUD's buttons and the cache's arrival open: the ranking,
// the battle log, the offline attacks, the failed battle and the league change. A row of the
// ranking or of a log chooses the opponent of the next fight.
public class BattleDialogsTests
{
	static T Shown<T>() where T : Component
	{
		T found = null;
		// Pump runs frames until the lookup finds an object, since a dialog can open some frames
		// after the click; the message names the type that never came.
		Assert.True(GameHarness.Pump(() => (found = Object.FindObjectOfType<T>()) != null), typeof(T).Name + " was not shown.");
		return found;
	}

	static void Click(Component parent, string button)
	{
		// Single fails on zero or on several buttons of that name, so each button name must be
		// unique within the parent.
		parent.GetComponentsInChildren<Button>().Single(x => x.name == button).onClick.Invoke();
	}

	// The combat's backend asks for the next opponent.
	static Combats.Opponent NextOpponent()
	{
		Combats.Opponent next = null;
		Combats.BackEnd.Instance.GetOpponent(0, (opponent, message, error, code) => next = opponent);
		// The answer can arrive on a later frame, so Pump waits until the callback has set it.
		Assert.True(GameHarness.Pump(() => next != null));
		return next;
	}

	[Fact]
	public void TheRankingListsTheLeagueAndItsRowChoosesTheNextOpponent()
	{
		GameHarness.StartVillage();
		HudController hud = Object.FindObjectOfType<HudController>();
		GameServer.UserState offline = GameHarness.Server.World.FindUser("bot-3");
		// The user is marked inactive before the ranking opens, so that its row shows the state of
		// a user who is not online.
		offline.Active = false;

		hud.userPanel.LeaguesButton.onClick.Invoke();
		// The blocker takes input while the ranking loads and is lifted once the dialog is shown.
		Assert.True(hud.Blocker.CanvasGroup.blocksRaycasts);
		RankingController ranking = Shown<RankingController>();

		Assert.False(hud.Blocker.CanvasGroup.blocksRaycasts);
		GameServer.World world = GameHarness.Server.World;
		string league = world.LeagueId(ServerUser().Cups);
		// Rows are expected by cups, highest first, with ties ordered by name, and numbered from
		// 1.
		string[] expected = world.Users.Where(x => world.LeagueId(x.Cups) == league).OrderByDescending(x => x.Cups).ThenBy(x => x.Name)
			.Select(x => x.Name).ToArray();
		SlotRanking[] rows = ranking.grid.GetComponentsInChildren<SlotRanking>();
		Assert.Equal(expected, rows.Select(x => x.username.text));
		Assert.Equal(Enumerable.Range(1, expected.Length).Select(x => x.ToString()), rows.Select(x => x.positionNumber.text));
		Assert.Equal("Bronze I", ranking.title.text);

		// An opponent who is not online can be fought
		SlotRanking row = rows.Single(x => x.idUser == offline.Id);
		EngineLoop.Frame();
		row.userToggle.isOn = true;
		Assert.True(row.combatState.activeSelf);
		Click(row, "FightButton");

		Assert.Equal(row.idUser, NextOpponent().OpponentUser.id);
		Assert.Equal(0, PlayerPrefs.GetInt("force"));
		// Pressing the leagues button again closes the ranking.
		hud.userPanel.LeaguesButton.onClick.Invoke();
		Assert.True(GameHarness.Pump(() => Object.FindObjectOfType<RankingController>() == null));
	}

	[Fact]
	public void TheOfflineAttacksShowOnArrivalAndTheBattleLogListsTheReports()
	{
		GameHarness.StartVillage();
		Localisation texts = Singleton<Configuration>.Instance.Localization;

		BattleOfflineAttacksLogController attacks = Shown<BattleOfflineAttacksLogController>();
		EngineLoop.Frame();
		SlotBattle attack = attacks.grid.GetComponentsInChildren<SlotBattle>().Single();
		Assert.Equal(GameHarness.Server.World.FindUser("bot-1").Name, attack.userName.text);
		Assert.Equal(texts.GetText("207.text.lose"), attack.result.text);
		Click(attacks, "AcceptButton");
		Assert.True(GameHarness.Pump(() => Object.FindObjectOfType<BattleOfflineAttacksLogController>() == null));

		Click(Object.FindObjectOfType<HudController>(), "BattleLogButton");
		BattleLogController log = Shown<BattleLogController>();
		EngineLoop.RunFrames(2);
		SlotBattle report = log.grid.GetComponentsInChildren<SlotBattle>().Single();
		GameServer.UserState opponent = GameHarness.Server.World.FindUser("bot-2");
		Assert.Equal(opponent.Name, report.userName.text);
		Assert.Equal(texts.GetText("207.text.ago", "1 M "), report.time.text);
		report.userToggle.isOn = true;
		// Selecting a report stores that opponent's id as the next fighter.
		Assert.Equal(opponent.Id, PlayerPrefs.GetString("fighterID"));
		Assert.True(report.onlineState.activeSelf);
		Click(log, "CloseButton");
		Assert.True(GameHarness.Pump(() => Object.FindObjectOfType<BattleLogController>() == null));
	}

	// The game again from its first scene, as the settings do after a change.
	static void Reload()
	{
		SceneManager.LoadScene(Player.Scenes.InitialLoading);
		Assert.True(GameHarness.Pump(GameHarness.VillageShown));
	}

	[Fact]
	public void AFailedBattleShowsBeforeTheOfflineAttacks()
	{
		GameServer.UserState opponent = null;
		GameHarness.StartVillage(arrange: user =>
		{
			opponent = GameHarness.Server.World.FindUser("bot-4");
			// The arrange step runs before the village starts, so the failed report is already
			// there on arrival.
			user.ErrorBattles.Add(GameHarness.Server.World.Report(opponent, 0, 0, 0, false, 0, 0));
		});

		ErrorBattleDialogController failed = Shown<ErrorBattleDialogController>();
		Assert.Equal(opponent.Name, failed.OpponentName.text);
		// The offline attacks wait until the failed battle has been accepted.
		Assert.Null(Object.FindObjectOfType<BattleOfflineAttacksLogController>());
		Click(failed, "AcceptButton");
		Shown<BattleOfflineAttacksLogController>();
		Assert.True(GameHarness.Pump(() => Object.FindObjectOfType<ErrorBattleDialogController>() == null));
	}

	[Fact]
	public void ANewLeagueShowsItsChangeOnce()
	{
		GameHarness.StartVillage();
		// The server's cups change after the start, so only the reload's arrival sees the new
		// league.
		ServerUser().Cups = 150;
		Reload();

		RankingChangeController change = Shown<RankingChangeController>();
		Assert.Equal("II", change.LeagueLevel.text);
		change.CloseButton.onClick.Invoke();
		Assert.True(GameHarness.Pump(() => Object.FindObjectOfType<RankingChangeController>() == null));

		Reload();
		// Ten frames give the dialog time to open if it were going to, so its absence shows the
		// change is shown only once.
		EngineLoop.RunFrames(10);
		Assert.Null(Object.FindObjectOfType<RankingChangeController>());
	}
}
