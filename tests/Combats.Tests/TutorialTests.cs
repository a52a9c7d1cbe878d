using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Job 20: a new user's village starts the tutorial, whose coach goes on when its accept button is
// pressed; each step done is saved on the server, the first attack starts the combat's tutorial,
// and the hints come after the tutorial.
public class TutorialTests
{
	// The starting village: a ruined stadium on the lot at the origin, a gold mine beside it
	static readonly int2 STADIUM = new int2(2, 2);
	static readonly int2 GOLD_MINE = new int2(-2, 1);
	// The empty lot above the stadium's, where the coach has the mana extractor built
	static readonly int2 EXTRACTOR = new int2(2, 4);
	// An empty lot where a training circus may stand
	static readonly int2 CIRCUS = new int2(7, 1);

	// The main tutorial's steps, in order
	static readonly string[] STEPS = { Tutorial.PRESENTATION, Tutorial.COLLECT_GOLD, Tutorial.REBUILD_STADIUM, Tutorial.FINISH_STADIUM,
		Tutorial.OPEN_STADIUM, Tutorial.DEPLOY_PLAYER_IN_FIELD, Tutorial.CHANGE_ALINEATION, Tutorial.FIRST_ATTACK, Tutorial.BUILD_MANA_EXTRACTOR,
		Tutorial.FINISH_MANA_EXTRACTOR, Tutorial.COLLECT_MANA, Tutorial.HEAL_PLAYERS, Tutorial.FINISH_TUTORIAL };

	#region Helpers

	static TutorialPanel Coach
	{
		get { return Singleton<TutorialPanel>.Instance; }
	}

	// The coach shows the text and waits on its accept button.
	static bool Shows(string id)
	{
		return Coach.btnAccept.activeInHierarchy && Coach.textTutorial.text == Text(id);
	}

	static void Accept()
	{
		Coach.btnAccept.GetComponent<Button>().onClick.Invoke();
	}

	static bool Saved(string step)
	{
		return ServerUser().Tutorials.Contains(step);
	}

	// The village of a user who has done the first steps of the tutorial (and, when the stadium's
	// steps are done, rebuilt it), arranged further if asked.
	static Village StartAfter(int steps, Action<GameServer.UserState> arrange = null)
	{
		return GameHarness.StartVillage(arrange: user =>
		{
			user.Tutorials.Clear();
			user.Tutorials.UnionWith(STEPS.Take(steps));
			if (steps > Array.IndexOf(STEPS, Tutorial.FINISH_STADIUM))
			{
				user.Buildings.Find(x => x.Type == BuildingType.Stadium).Level = 0;
			}
			if (arrange != null)
			{
				arrange(user);
			}
		});
	}

	static bool HandOn(Vector3 position)
	{
		return Coach.hand.activeSelf && Coach.hand.transform.position == position;
	}

	// A training circus of level 0 on the lot at (6, 0), being upgraded for an hour if asked.
	static void AddCircus(GameServer.UserState user, bool upgrading)
	{
		long now = GameServer.World.Now();
		user.Buildings.Add(new GameServer.BuildingState { Id = user.NextBuildingId++, Type = BuildingType.TrainCircus, Level = 0, X = 6, Y = 0,
			Constructing = upgrading, Start = now, Finish = upgrading ? now + 3600 : now });
	}

	// The offline attacks, shown on arrival, accepted.
	static void AcceptOfflineAttacks()
	{
		UnityEngine.Object.FindObjectOfType<BattleOfflineAttacksLogController>().GetComponentsInChildren<Button>().Single(x => x.name == "AcceptButton").onClick.Invoke();
	}

	#endregion

	[Fact]
	public void ANewUserIsWelcomedAndLedToCollectGoldEachStepSavedOnTheServer()
	{
		Village village = GameHarness.StartVillage(tutorial: true);
		Assert.IsType<TutorialMenu>(Singleton<HudController>.Instance.CurrentMenu);
		Assert.True(Shows(Tutorial.PRESENTATION_STEP));

		Accept();
		Assert.True(GameHarness.Pump(() => Saved(Tutorial.PRESENTATION) && Shows(Tutorial.COLLECT_GOLD_STEP)));
		BuildingController mine = Lot(village, GOLD_MINE);
		Assert.Equal(new[] { mine }, village.BuildingLots.Where(x => x.Interactable));
		Accept();
		Assert.True(GameHarness.Pump(() => HandOn(mine.transform.position)));

		Assert.True(GameHarness.Pump(() => mine.GetComponent<ResourceGeneratorController>().IsReadyToCollect));
		Tap(village, GOLD_MINE);
		Assert.False(Coach.hand.activeSelf);
		Assert.True(GameHarness.Pump(() => Saved(Tutorial.COLLECT_GOLD) && Shows(Tutorial.STADIUM_REBUILD_STEP)));
		Accept();
		Assert.True(GameHarness.Pump(() => HandOn(Lot(village, STADIUM).transform.position)));
		Assert.Equal(new[] { Lot(village, STADIUM) }, village.BuildingLots.Where(x => x.Interactable));
	}

	[Fact]
	public void TheFirstAttackStartsTheCombatsTutorial()
	{
		Village village = StartAfter(Array.IndexOf(STEPS, Tutorial.FIRST_ATTACK));
		Assert.True(Shows(Tutorial.OPEN_STADIUM_STRING));
		Accept();
		Assert.True(GameHarness.Pump(() => HandOn(Lot(village, STADIUM).transform.position)));

		Tap(village, STADIUM);
		SubMenuController subMenu = Singleton<SubMenuController>.Instance;
		subMenu.buildingButton.onClick.Invoke();
		StadiumMenu stadium = Assert.IsType<StadiumMenu>(Singleton<HudController>.Instance.CurrentMenu);
		Assert.True(Shows(Tutorial.GO_TO_BATTLE));
		Assert.True(stadium.CombatsButton.gameObject.activeSelf);
		Assert.True(GameHarness.Pump(() => HandOn(stadium.CombatsButton.transform.position)));

		stadium.CombatsButton.onClick.Invoke();
		Assert.Equal(true, Singleton<DataPusher>.Instance.GetData(DataPusher.ACTIVATE_COMBATS_TUTORIAL));
		Assert.True(GameHarness.Pump(() => Combats.Singleton<Combats.GameManager>.Instance.IsTutorial
			&& UnityEngine.Object.FindObjectOfType<Combats.LobbyGUIController>() != null));
	}

	// After the first attack the coach has a mana extractor built on an empty lot, finished for
	// shields and collected, then the knocked out fighter healed, and the tutorial ends.
	[Fact]
	public void AfterTheFirstAttackTheCoachLeadsToTheTutorialsEnd()
	{
		Village village = StartAfter(Array.IndexOf(STEPS, Tutorial.BUILD_MANA_EXTRACTOR));
		BuildingController lot = Lot(village, EXTRACTOR);
		Assert.True(GameHarness.Pump(() => Shows(Tutorial.CONSTRUCT_MANA_EXTRACTOR_0)));
		Accept();
		Assert.True(GameHarness.Pump(() => Shows(Tutorial.CONSTRUCT_MANA_EXTRACTOR_1)));
		Accept();
		Assert.True(GameHarness.Pump(() => HandOn(lot.transform.position)));
		Assert.Null(lot.Building);

		Tap(village, EXTRACTOR);
		ConstructionMenu menu = Assert.IsType<ConstructionMenu>(Singleton<HudController>.Instance.CurrentMenu);
		NewBuildingSlotGUI slot = menu.BuildingSlotContainer.GetComponentsInChildren<NewBuildingSlotGUI>().Single(x => x.BuildingType == BuildingType.ManaExtractor);
		slot.GetComponent<Button>().onClick.Invoke();
		Assert.True(GameHarness.Pump(() => Saved(Tutorial.BUILD_MANA_EXTRACTOR) && Shows(Tutorial.FINISH_MANA_EXTRACTOR_STEP)));
		Accept();
		SubMenuController subMenu = Singleton<SubMenuController>.Instance;
		Assert.True(GameHarness.Pump(() => HandOn(subMenu.finishButton.transform.position)));
		subMenu.finishButton.onClick.Invoke();
		Singleton<DefaultDialogManager>.Instance.paymentButton.onClick.Invoke();
		Assert.True(GameHarness.Pump(() => Saved(Tutorial.FINISH_MANA_EXTRACTOR) && Shows(Tutorial.COLLECT_MANA_STEP)));
		Accept();
		Assert.True(GameHarness.Pump(() => HandOn(lot.transform.position)));
		Assert.True(GameHarness.Pump(() => lot.GetComponent<ResourceGeneratorController>().IsReadyToCollect));
		Tap(village, EXTRACTOR);
		Assert.True(GameHarness.Pump(() => Saved(Tutorial.COLLECT_MANA) && Shows(Tutorial.HEAL_FIGHTERS_STRING)));
		Accept();
		Assert.True(GameHarness.Pump(() => HandOn(Lot(village, STADIUM).transform.position)));
		Tap(village, STADIUM);
		subMenu.buildingButton.onClick.Invoke();
		StadiumMenu stadium = Assert.IsType<StadiumMenu>(Singleton<HudController>.Instance.CurrentMenu);
		StadiumFighter hurt = stadium.FighterList.Single(x => x.mFighter.Health == 0);
		Assert.True(GameHarness.Pump(() => HandOn(hurt.transform.position)));
		hurt.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerClick(null);
		Assert.True(GameHarness.Pump(() => Singleton<HudController>.Instance.CurrentMenu is TrainingMenu));
		Button heal = ((TrainingMenu)Singleton<HudController>.Instance.CurrentMenu).CenteredFighter.HealthController.HealButton;
		Assert.True(GameHarness.Pump(() => HandOn(heal.transform.position)));
		heal.onClick.Invoke();
		Assert.True(GameHarness.Pump(() => Saved(Tutorial.HEAL_PLAYERS) && Shows(Tutorial.FINISH_TUTORIAL_STRING)));
		Accept();
		Assert.True(GameHarness.Pump(() => Saved(Tutorial.FINISH_TUTORIAL)));
		Assert.Equal(STEPS, STEPS.Where(Saved));
	}

	// Back from the first attack in a new league, the coach waits until the league's change is
	// closed before it has the mana extractor built; the empty lots stay open meanwhile.
	[Fact]
	public void AfterTheFirstAttackANewLeaguesChangeComesBeforeTheExtractor()
	{
		Village village = StartAfter(Array.IndexOf(STEPS, Tutorial.BUILD_MANA_EXTRACTOR), user =>
		{
			user.Cups = 150;
			PlayerPrefs.SetString("league", Ranking.RankingToString(RankingClass.Bronze, 1));
		});
		RankingChangeController change = UnityEngine.Object.FindObjectOfType<RankingChangeController>();
		Assert.True(Lot(village, EXTRACTOR).Interactable);

		change.CloseButton.onClick.Invoke();
		Assert.True(GameHarness.Pump(() => Shows(Tutorial.CONSTRUCT_MANA_EXTRACTOR_0)));
	}

	// The hint waits until the offline attacks, shown on arrival, are accepted.
	[Fact]
	public void AfterTheTutorialTheCoachHintsAtTheUpgradedStadiumOnce()
	{
		GameHarness.StartVillage(arrange: user =>
		{
			user.Tutorials.Remove(Tutorial.STADIUM_UPGRADED);
			user.Buildings.Find(x => x.Type == BuildingType.Stadium).Level = 1;
		});
		Assert.IsType<VillageMenu>(Singleton<HudController>.Instance.CurrentMenu);
		Assert.False(Shows(TutorialSandbox.STADIUM_UPGRADED_STRING));
		AcceptOfflineAttacks();
		Assert.True(GameHarness.Pump(() => Shows(TutorialSandbox.STADIUM_UPGRADED_STRING)));

		Accept();
		Assert.True(GameHarness.Pump(() => Saved(Tutorial.STADIUM_UPGRADED) && !Coach.btnAccept.activeInHierarchy));
		Assert.False(UnityEngine.Object.FindObjectOfType<TutorialSandbox>().enabled);
	}

	// A training circus still being upgraded leaves the village free; opening its training tells
	// how fighters train there.
	[Fact]
	public void ATrainingCircusBeingUpgradedLeavesTheVillageFree()
	{
		Village village = GameHarness.StartVillage(arrange: user =>
		{
			user.Tutorials.Remove(Tutorial.TRAINING_CIRCUS_BUILT);
			AddCircus(user, true);
		});
		AcceptOfflineAttacks();
		EngineLoop.RunFrames(10);
		Assert.True(UnityEngine.Object.FindObjectOfType<VillageMenu>().workersBar.GetComponent<Button>().interactable);
		Assert.False(Coach.btnAccept.activeInHierarchy);

		Tap(village, CIRCUS);
		Singleton<SubMenuController>.Instance.buildingButton.onClick.Invoke();
		Assert.IsType<TrainingMenu>(Singleton<HudController>.Instance.CurrentMenu);
		Assert.True(Shows(TutorialSandbox.TRAINING_CIRCUS_FINISHED_PART_2));
		Accept();
		Assert.True(GameHarness.Pump(() => Saved(Tutorial.TRAINING_CIRCUS_BUILT)));
	}

	// The hints' object switched off gives no hint: neither the built circus's, once the offline
	// attacks are accepted, nor the workers bar's, on a tap on an empty lot with no constructor
	// free; each would lock the HUD's buttons.
	[Fact]
	public void TheHintsSwitchedOffGiveNoHint()
	{
		Village village = GameHarness.StartVillage(arrange: user =>
		{
			user.Tutorials.Remove(Tutorial.TRAINING_CIRCUS_BUILT);
			user.Tutorials.Remove(Tutorial.BUY_CONSTRUCTORS);
			AddCircus(user, false);
			GameServer.BuildingState mine = user.Buildings.Find(x => x.Type == BuildingType.GoldMine);
			mine.Constructing = true;
			mine.Start = GameServer.World.Now();
			mine.Finish = mine.Start + 3600;
		});
		UnityEngine.Object.FindObjectOfType<TutorialSandbox>().gameObject.SetActive(false);
		AcceptOfflineAttacks();
		Tap(village, EXTRACTOR);

		Assert.IsType<ConstructionMenu>(Singleton<HudController>.Instance.CurrentMenu);
		Assert.True(Singleton<HudController>.Instance.userPanel.GetComponentsInChildren<Button>().All(x => x.interactable));
	}

	// The village resumes the tutorial at the first step not done, with only the lots of that step
	// to tap.
	[Theory]
	[InlineData(0, "700.text.tutorial.01", new[] { BuildingType.GoldMine })]
	[InlineData(1, "700.text.tutorial.02", new[] { BuildingType.GoldMine })]
	[InlineData(2, "700.text.tutorial.03", new[] { BuildingType.Stadium })]
	[InlineData(7, "700.text.tutorial.05", new[] { BuildingType.Stadium })]
	public void TheTutorialResumesAtTheFirstStepNotDone(int steps, string text, BuildingType[] interactable)
	{
		Village village = StartAfter(steps);
		Assert.True(GameHarness.Pump(() => Shows(text)));
		Assert.Equal(interactable, village.BuildingLots.Where(x => x.Interactable).Select(x => x.Building.Type));
		Assert.Equal(STEPS.Take(steps), STEPS.Where(Saved));
	}

	// The server keeps the steps by name; each step has its own.
	[Fact]
	public void EachStepIsSavedUnderItsOwnName()
	{
		TutorialStep[] steps = ((TutorialStep[])Enum.GetValues(typeof(TutorialStep))).Where(x => x != TutorialStep.Unknown).ToArray();
		Assert.Equal(steps, steps.Select(x => Tutorial.ParseTutorialStep(Tutorial.ToString(x))));
		Assert.Equal(steps.Length, steps.Select(Tutorial.ToString).Distinct().Count());
	}
}
