/*
 * The combat scene: its state machine and the screens of its states. The results screen goes back
 * through the loading scene to the village, or plays again.
 */
using Combats;
using UnityEngine;

namespace Player
{
	public static class CombatSceneBuilder
	{
		public static void Build()
		{
			Scenes.Add<Camera>("Main Camera");
			Scenes.Add<GameManager>("GameManager");
			AddScreens();
		}

		static void AddScreens()
		{
			Scenes.Add<InitializingGUIController>("Initializing");
			LobbyGUIController lobby = Scenes.Add<LobbyGUIController>("Lobby");
			lobby.FormationController = Scenes.Add<FormationController>("FormationController", lobby.transform);
			Scenes.Add<RouletteGUIController>("Roulette");
			CombatGUIController combat = Scenes.Add<CombatGUIController>("Combat");
			combat.SkillManager = Scenes.Add<SkillManager>("SkillManager", combat.transform);
			combat.RollDiceButton = Scenes.Add<RollButtonGUIController>("RollDiceButton", combat.transform);
			ResultsGUIController results = Scenes.Add<ResultsGUIController>("Results");
			results.sceneToLoadOnReturnToVillage = Scenes.InitialLoading;
			results.sceneToLoadOnPlayAgain = Scenes.Combat;
		}
	}
}
