using System;
using System.Linq;
using Combats;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Job 23: a row of the in-game notifications tells of a construction or a training finished in the
// village, and of an attack that failed in the combat.
public class NotificationsTests
{
	// Long enough for the village to come up before it is over
	static readonly int SECONDS_LEFT = 12;

	#region Helpers

	// A row shows the text, which its localisation has.
	static bool RowShows(string id)
	{
		return Text(id) != id && UnityEngine.Object.FindObjectsOfType<NotificationRow>().Any(x => x.Content.text == Text(id));
	}

	static void Click(Button button)
	{
		if (button.gameObject.activeInHierarchy)
		{
			button.onClick.Invoke();
		}
	}

	// Every lined-up fighter: the first of each line of the four-four-two holds the line's speed,
	// and every die of an attack strikes.
	static void ArrangeLines(UserState user, int speed)
	{
		int[] lineStarts = { 0, 5, 9 };
		foreach (FighterState fighter in user.Fighters.Where(x => x.LinedUp))
		{
			fighter.Speed = lineStarts.Contains(fighter.Position) ? speed : 0;
			fighter.Attack = 5;
			fighter.Defense = 5;
			fighter.Health = 5;
		}
	}

	// From now on each die of the side's throws comes to rest showing 1, which never succeeds.
	static void ThrowOnes(DiceContainerController dice)
	{
		DiceThrowPlayer player = dice.diceThrower.GetComponent<DiceThrowPlayer>();
		TransformHistory one = ScriptableObject.CreateInstance<TransformHistory>();
		Vector3 normal = dice.DiceProvider.Dice[0].GetComponent<DiceMaster.Dice>().faces.Single(x => x.number == 1).normal;
		one.LocalPosition = new[] { Vector3.zero };
		one.LocalRotation = new[] { normal == Vector3.up ? Quaternion.identity : normal == Vector3.down
			? Quaternion.AngleAxis(180f, Vector3.right) : Quaternion.AngleAxis(90f, Vector3.Cross(normal, Vector3.up)) };
		player.PlayBack = true;
		player.HistoryData = Enumerable.Repeat(one, 20).ToList();
	}

	#endregion

	// A new building's construction is complete; a higher level of a built one is an upgrade.
	[Theory]
	[InlineData(-1, "500.text.notification.construction.complete")]
	[InlineData(0, "500.text.notification.construction.upgraded")]
	public void AConstructionThatFinishesShowsARow(int level, string text)
	{
		GameHarness.StartVillage(arrange: user =>
		{
			user.Buildings.Find(x => x.Type == BuildingType.Stadium).Level = 0;
			user.Buildings.Add(new BuildingState { Id = user.NextBuildingId++, Type = BuildingType.ManaExtractor, Level = level, X = -3, Y = 3,
				Constructing = true, Start = World.Now(), Finish = World.Now() + SECONDS_LEFT, LastHarvest = World.Now() });
		});
		Assert.False(RowShows(text));

		Assert.True(GameHarness.Pump(() => RowShows(text)));
	}

	[Fact]
	public void ATrainingThatFinishesShowsARow()
	{
		GameHarness.StartVillage(arrange: user =>
		{
			user.Buildings.Find(x => x.Type == BuildingType.Stadium).Level = 0;
			user.Buildings.Add(new BuildingState { Id = user.NextBuildingId++, Type = BuildingType.TrainCircus, Level = 0, X = 6, Y = 0,
				Start = World.Now(), Finish = World.Now() });
			FighterState fighter = user.Fighters[0];
			fighter.Training = true;
			fighter.TrainingAttribute = global::Attribute.Attack;
			fighter.Start = World.Now();
			fighter.Finish = fighter.Start + SECONDS_LEFT;
		});
		Assert.False(RowShows(Notifications.TRAINING_FINISHED));

		Assert.True(GameHarness.Pump(() => RowShows(Notifications.TRAINING_FINISHED)));
	}

	// The faster side attacks first (the player on a tie); when none of its dice strikes, the row
	// tells whose attack failed.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AnAttackWhoseDiceAllFailShowsARow(bool playerAttacks)
	{
		GameHarness.StartVillage(arrange: user =>
		{
			ArrangeLines(user, playerAttacks ? 4 : 2);
			ArrangeLines(GameHarness.Server.World.GetUser("bot-1"), 3);
		});
		UnityEngine.Object.FindObjectOfType<Combats.SceneLoader>().LoadScene();
		LobbyGUIController lobby = null;
		Assert.True(GameHarness.Pump(() => (lobby = UnityEngine.Object.FindObjectOfType<LobbyGUIController>()) != null && lobby.acceptButton.interactable));
		CombatGUIController combat = UnityEngine.Object.FindObjectOfType<CombatGUIController>();
		ThrowOnes(playerAttacks ? combat.visitorDiceContainer : combat.localDiceContainer);

		lobby.acceptButton.OnPointerClick(null);

		string text = playerAttacks ? Notifications.ATTACK_FAILED : Notifications.OPPONENT_ATTACK_FAILED;
		Assert.True(GameHarness.Pump(() =>
		{
			Click(combat.RollDiceButton.GetComponent<Button>());
			return RowShows(text);
		}, 60));
	}
}
