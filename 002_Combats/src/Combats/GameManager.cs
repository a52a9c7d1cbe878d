/*
 * Runs the match flow as a singleton and holds the running battle's state. TryInitialize picks the
 * tutorial or live backend, then checks the user and loads the player; opponent requests,
 * StartBattle (section, then dice roll) and BattleEnded (loot) follow as chains of backend
 * callbacks. Every callback either stores its result and moves on or goes through
 * HandleBackendError, which retries the same call on a network error and reloads the initial scene
 * otherwise. SetState raises finish and start events around each state change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Combats
{
	public class GameManager : Singleton<GameManager>
	{
		public enum State
		{
			None,
			Initializing,
			Lobby,
			Roulette,
			Combat,
			Results
		}

		[Header("Lobby")]
		public int goldToCharge;
		public BattleResultEvent OnBattleFinished = new BattleResultEvent();
		List<Fighter> playerHurtFighters = new List<Fighter>();
		List<Fighter> opponentHurtFighters = new List<Fighter>();
		/// <summary>
		/// Only the last potion per user is kept; BattleEnded sends these to the backend.
		/// </summary>
		Dictionary<User, Potion> potionsUsed = new Dictionary<User, Potion> ();
		private IServerCommunication backend;
		private State state;
		private User player;
		private User currentOpponent;
		private List<int> dice;
		PlayField.FieldSection selectedSection;
		int playerGoals;
		int opponentGoals;
		public bool isTutorial;
		static readonly string INITIAL_SCENE_NAME = "InitialLoadingScene";

		private int mGoldLoot;
		private int mCupsLoot;

		private ApplicationFocusManager mFocusManager;
		private int mBonusGold;
		private int mBonusGems;
		private int mBonusPercentage;
		private string mBonusRanking;

		public event StateChanged OnStateStarts;
		public event StateChanged OnStateFinish;

		public User Player
		{
			get
			{
				return player;
			}
		}

		public User CurrentOpponent
		{
			get
			{
				return currentOpponent;
			}
		}

		public State CurrentState
		{
			get
			{
				return state;
			}
		}

		public List<int> RemainingDice
		{
			get
			{
				return dice;
			}
		}

		public PlayField.FieldSection SelectedSection
		{
			get
			{
				return selectedSection;
			}
		}

		public List<Fighter> PlayerHurtFighters
		{
			get
			{
				return playerHurtFighters;
			}
		}
		public List<Fighter> OpponentHurtFighters
		{
			get
			{
				return opponentHurtFighters;
			}
		}
		public int PlayerGoals
		{
			get
			{
				return playerGoals;
			}
		}
		public int OpponentGoals
		{
			get
			{
				return opponentGoals;
			}
		}
		public bool IsTutorial
		{
			get
			{
				return isTutorial;
			}
		}
		public int GoldLoot
		{
			get { return mGoldLoot; }
		}
		public int CupsLoot
		{
			get { return mCupsLoot; }
		}

		public int BonusGold
		{
			get { return mBonusGold; }
		}
		public int BonusGems
		{
			get { return mBonusGems; }
		}
		public int BonusPercentage
		{
			get { return mBonusPercentage; }
		}
		public string BonusRanking
		{
			get { return mBonusRanking; }
		}

		private void Awake()
		{
			mFocusManager = FindObjectOfType<ApplicationFocusManager>();
		}

		private void OnDestroy()
		{
			// Only the live backend's game object is destroyed; the tutorial backend is left in
			// place.
			if (backend as BackEnd != null)
				DestroyImmediate(((BackEnd)backend).gameObject);
		}

		public void TryInitialize()
		{
			var data = DataPusher.Instance.GetData(DataPusher.ACTIVATE_COMBATS_TUTORIAL);
			// Stays true if the field was already set; otherwise it turns on only when the pushed
			// tutorial data is a boolean true.
			this.isTutorial = this.isTutorial || (data != null && data.GetType() == typeof(bool) && (bool)data == true);
			if (IsTutorial)
				backend = TutorialBackend.Instance;
			else
				backend = BackEnd.Instance;

			backend.CheckUser(OnCheckUser);
		}

		public void OnCheckUser(bool success, string msg, string backendError, int errorCode)
		{
			if (success)
			{
				backend.GetPlayer(OnPlayerRetrieved);
			}
			else
			{
				HandleBackendError(backendError, () => backend.CheckUser(OnCheckUser));
			}
		}

		public void GetFirstOpponent(Action<Opponent> callback)
		{
			backend.GetOpponent(0, OnFirstOpponentRetrieved, callback);
		}

		public void GetNextOpponent(Action<Opponent> callback)
		{
			backend.GetOpponent(goldToCharge, OnNextOpponentRetrieved, callback);
		}

		public void StartBattle()
		{
			backend.BattleStarts(OnBattleStarted);
		}

		public void BattleEnded()
		{
			// Users with no recorded potion are reported with an empty id and PotionType.None.
			var playerPotion = new Potion(string.Empty, PotionType.None, FieldPositions.Midfield);
			var opponentPotion = new Potion(string.Empty, PotionType.None, FieldPositions.Midfield);
			if (this.potionsUsed.ContainsKey(player))
			{
				playerPotion = this.potionsUsed[player];
			}
			if (this.potionsUsed.ContainsKey(currentOpponent))
			{
				opponentPotion = this.potionsUsed[currentOpponent];
			}

			// Hurt lists are passed opponent's first, then player's.
			backend.BattleEnds(playerGoals, opponentGoals, opponentHurtFighters, playerHurtFighters, playerPotion, opponentPotion,OnBattleEnded);
		}

		private void OnBattleEnded(Loot loot, string msg, string backendError, int errorCode)
		{
			if (loot != null)
			{
				this.mGoldLoot = loot.Gold;
				this.mCupsLoot = loot.Cups;

				mBonusGold = loot.BonusGold;
				mBonusGems = loot.BonusGems;
				mBonusPercentage = loot.Percent;
				mBonusRanking = loot.Rank;

				if (OnBattleFinished != null)
					OnBattleFinished.Invoke(this.OpponentGoals, this.PlayerGoals);

				// Clears the pushed tutorial flag after a tutorial battle succeeds.
				if (this.isTutorial)
					DataPusher.Instance.Push(DataPusher.ACTIVATE_COMBATS_TUTORIAL, false);
			}
			else
			{
				// In the tutorial, a failed end-of-battle request is dropped with no retry or
				// scene reload.
				if (this.isTutorial)
					return;

				HandleBackendError(backendError, () => BattleEnded());
			}
		}

		private void OnBattleStarted(string battleId, PlayField.FieldSection section, string msg, string backendError)
		{
			if (!string.IsNullOrEmpty(battleId))
			{
				this.selectedSection = section;
				// Dice are rolled only after the section is stored, because CalculateNumDice
				// resolves each team's fighters from selectedSection.
				this.mFocusManager.SetStrict(false);
				backend.RollD6(CalculateNumDice(player, currentOpponent), OnDiceRetrieved);
			}
			else
			{
				HandleBackendError(backendError, () =>backend.BattleStarts(OnBattleStarted));
			}
		}

		private void OnDiceRetrieved(List<int> dice, string msg, string backendError, int errorCode)
		{
			if (dice != null)
			{
				this.dice = dice;
				SetState(State.Roulette);
			}
			else
			{
				HandleBackendError(backendError, () => backend.RollD6 (CalculateNumDice (player, currentOpponent), OnDiceRetrieved));
			}
		}


		public List<int> ConsumeDice(int amount)
		{
			var result = new List<int>();
			// Draws from the front and clamps to what remains: with dice [3,5,1] and amount 5 it
			// returns all three and leaves the list empty. A negative amount makes GetRange throw,
			// and dice is null until OnDiceRetrieved has run.
			amount = Math.Min(amount, dice.Count);

			result.AddRange(dice.GetRange(0, amount));
			dice.RemoveRange(0, amount);

			return result;
		}

		public void SetState(State newState)
		{
			// Listeners of OnStateFinish still see the old state through CurrentState;
			// OnStateStarts runs after the change.
			if (OnStateFinish != null)
				OnStateFinish(state);

			state = newState;

			if (OnStateStarts != null)
				OnStateStarts(newState);
		}

		public void AddPotionConsumed(User user, Potion potion)
		{
			if (this.potionsUsed.ContainsKey(user))
			{
				this.potionsUsed[user] = potion;
			} else
			{
				this.potionsUsed.Add(user, potion);
			}
			// The player's team always plays as Visitor and the opponent's as Local, matching
			// CalculateNumDice.
			PlayField.TeamType teamType = user == player ? PlayField.TeamType.Visitor : PlayField.TeamType.Local;
			// The potion is removed from the team slot for the selected section, so later dice
			// counts no longer include it.
			user.team.UsePotion(PlayField.ResolveFieldPosition(teamType,selectedSection));
		}

		public void SelectSection(PlayField.FieldSection section)
		{
			selectedSection = section;
		}

		public void AddPlayerGoals(int amount)
		{
			playerGoals += amount;
		}

		public void AddOpponentGoals(int amount)
		{
			opponentGoals += amount;

		}

		public void AddPlayerHurtFighter(Fighter fighter)
		{
			playerHurtFighters.Add(fighter);
		}

		public void AddOpponentHurtFighter(Fighter fighter)
		{
			opponentHurtFighters.Add(fighter);
		}

		private int CalculateNumDice(User player, User opponent)
		{
			var playerDice = GetMaxNumDice(player, PlayField.TeamType.Visitor);
			var opponentDice = GetMaxNumDice(opponent, PlayField.TeamType.Local);

			return playerDice + opponentDice;
		}

		/// <summary>
		/// Counts dice for one team in the selected section: summed strength and defense are each
		/// divided by the points per die and rounded up, so a total just one point over a multiple
		/// still adds a whole die.
		/// </summary>
		private int GetMaxNumDice(User player, PlayField.TeamType teamType)
		{
			var damageDice = 0;
			var defenseDice = 0;
			var potionDice = 0;
			FieldPositions field = PlayField.ResolveFieldPosition(teamType, selectedSection);
			List<Fighter> playerFighters = player.team.GetFighters(field);
			foreach (var playerFighter in playerFighters)
			{
				damageDice += playerFighter.attributes.strength;
				defenseDice += playerFighter.attributes.defense;
			}

			damageDice = Mathf.CeilToInt(damageDice / (float)DiceBarGUIController.POINTS_PER_DIE);
			defenseDice = Mathf.CeilToInt(defenseDice / (float)DiceBarGUIController.POINTS_PER_DIE);

			// Checks without consuming: Type1 or Type2 add one die, and Type5 adds as many dice as
			// the damage dice, doubling them.
			if (player.team.CheckPotion(field).type == PotionType.Type1 ||
				player.team.CheckPotion(field).type == PotionType.Type2)
			{
				potionDice++;
			}
			else if (player.team.CheckPotion(field).type == PotionType.Type5)
			{
				potionDice = damageDice;
			}
			return damageDice + defenseDice + potionDice;
		}

		private void OnPlayerRetrieved(User user, string msg, string backendError, int errorCode)
		{
			if (user != null)
			{
				player = user;
				SetState(State.Initializing);
			}
			else
			{
				HandleBackendError(backendError, () => backend.GetPlayer(OnPlayerRetrieved));
			}
		}

		private void OnFirstOpponentRetrieved(Opponent opponent, string msg, string backendError, Action<Opponent> callback)
		{
			if (opponent != null)
			{
				currentOpponent = opponent.OpponentUser;
				callback(opponent);
			}
			else
			{
				HandleBackendError(backendError, () => GetFirstOpponent(callback));
			}
		}


		private void OnNextOpponentRetrieved(Opponent opponent, string msg, string backendError, Action<Opponent> callback)
		{
			if (opponent != null)
			{
				currentOpponent = opponent.OpponentUser;
				callback(opponent);
			}
			else
			{
				HandleBackendError(backendError, () => GetNextOpponent(callback));
			}
		}


		private void HandleBackendError(string backendError, Action callbackOnNetworkError)
		{
			// Only the backend's network error retries the same request; any other error,
			// including null, returns to the initial loading scene.
			if (backendError != BackEnd.WWW_ERROR)
			{
				SceneManager.LoadScene(INITIAL_SCENE_NAME);
			}
			else
			{
				callbackOnNetworkError();
			}
		}
	}
}
