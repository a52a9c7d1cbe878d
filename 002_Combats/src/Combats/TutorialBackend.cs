/*
 * Every call builds or reads its answer at once and hands the callback to Answer, which starts a
 * coroutine on the singleton's object that calls it one frame later. The player and the opponent
 * users are each built on first request and then reused. BattleEnds marks the tutorial step before
 * its answer is queued. Every answer passes empty strings for the two text arguments and -1 for
 * the int.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Combats
{
	/// <summary>
	/// The combat tutorial's backend: it answers every call from its own script, without the server.
	/// The player is the village's user and team; the opponent is a weak scripted squad. Answers come a
	/// frame later, as the server's would. The battle's end completes the tutorial's first attack, which
	/// the village's cache saves as it saves every step.
	/// </summary>
	public class TutorialBackend : MonoBehaviour, IServerCommunication
	{
		#region Script

		/// <summary>
		/// This is both the opponent user's identifier, which GetUser compares against, and the
		/// prefix of its fighters' IDs, e.g. "tutorial0".
		/// </summary>
		private static readonly string OPPONENT_ID = "tutorial";
		private static readonly string OPPONENT_NAME = "Rival";
		private static readonly string BATTLE_ID = "tutorial";
		private static readonly PlayField.FieldSection SECTION = PlayField.FieldSection.Middle;
		private static readonly Formations OPPONENT_FORMATION = Formations.Neutral;
		/// <summary>
		/// All of them are lined up with positions 0 to 10, so ConstructTeam spreads them over the
		/// opponent formation's lines.
		/// </summary>
		private static readonly int OPPONENT_FIGHTERS = 11;
		private static readonly int OPPONENT_HEALTH = 2;
		private static readonly int OPPONENT_SPEED = 1;
		private static readonly int OPPONENT_STRENGTH = 3;
		private static readonly int OPPONENT_DEFENSE = 2;
		// The tutorial's combat changes nothing on the server but its step, so it promises and gives no loot
		private static readonly int GOLD_LOOT = 0;
		private static readonly int CUPS_LOOT = 0;

		#endregion

		private static TutorialBackend instance;

		private User player;
		private User opponent;

		/// <summary>
		/// This creates its own GameObject on first use. Answer's coroutines run on that object, so
		/// the callbacks only arrive while the object is active and not destroyed.
		/// </summary>
		public static TutorialBackend Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("Tutorial Backend");
					instance = go.AddComponent<TutorialBackend>();
				}
				return instance;
			}
		}

		#region IServerCommunication

		public void CheckUser(Action<bool, string, string, int> callback)
		{
			Answer(() => callback(true, string.Empty, string.Empty, -1));
		}

		public void GetUser(string userId, Action<User, string, string, int> callback)
		{
			// Any userId other than OPPONENT_ID, including null, gets the player.
			Answer(() => callback(userId == OPPONENT_ID ? GetOpponentUser() : GetPlayerUser(), string.Empty, string.Empty, -1));
		}

		public void GetPlayer(Action<User, string, string, int> callback)
		{
			Answer(() => callback(GetPlayerUser(), string.Empty, string.Empty, -1));
		}

		public void GetOpponent(int gold, Action<Opponent, string, string, int> callback)
		{
			// Adapts the four-argument overload: the pass-through callback it receives is dropped,
			// and -1 fills the int slot.
			GetOpponent(gold, delegate(Opponent user, string msg, string backendError, Action<Opponent> callbackToIgnore) {
				callback(user, msg, backendError, -1);
			}, delegate(Opponent opponent) {});
		}

		public void GetOpponent(int gold, Action<Opponent, string, string, Action<Opponent>> callback, Action<Opponent> callbackToReturn)
		{
			// callbackToReturn is only handed on to callback, never called here. The opponent is
			// offered with zero gold and zero cups.
			Answer(() => callback(new Opponent(GetOpponentUser(), GOLD_LOOT, CUPS_LOOT), string.Empty, string.Empty, callbackToReturn));
		}

		public void GetPotions(string userId, Action<List<Potion>, string, string, int> callback)
		{
			Answer(() => callback(new List<Potion>(), string.Empty, string.Empty, -1));
		}

		public void ConsumePotion(User user, Potion potion, Action<bool, string, string, int> callback)
		{
			Answer(() => callback(true, string.Empty, string.Empty, -1));
		}

		public void BattleStarts(Action<string, PlayField.FieldSection, string, string> callback)
		{
			Answer(() => callback(BATTLE_ID, SECTION, string.Empty, string.Empty));
		}

		public void RollD6(int amount, Action<List<int>, string, string, int> callback)
		{
			// The dice are rolled now, not when the answer arrives. Range's int upper bound is
			// exclusive, so each value is 1 to 6. An amount of 0 or less gives an empty list.
			var dice = new List<int>();
			for (int i = 0; i < amount; i++)
			{
				dice.Add(UnityEngine.Random.Range(1, 7));
			}
			Answer(() => callback(dice, string.Empty, string.Empty, -1));
		}

		public void HitFighter(User user, Fighter fighter, int damage, Action<Fighter, string, string, int> callback)
		{
			// The given fighter is changed at once, before the callback's frame. Health stops at
			// zero: health 2 hit for 3 gives 0.
			fighter.attributes.health = Mathf.Max(0, fighter.attributes.health - damage);
			Answer(() => callback(fighter, string.Empty, string.Empty, -1));
		}

		public void BattleEnds(int visitorVirtualGoals, int localVirtualGoals, List<Fighter> opponentHurtFighters, List<Fighter> playerHurtFighters,
		                       Potion playerUsedPotion, Potion opponentUsedPotion, Action<Loot, string, string, int> callback)
		{
			// Only the step is recorded; the goals, hurt fighters and potions are not read.
			Cache.Instance.CompleteTutorial(TutorialStep.FirstAttack);
			Answer(() => callback(new Loot(GOLD_LOOT, CUPS_LOOT, 0, 0, 0, string.Empty), string.Empty, string.Empty, -1));
		}

		#endregion

		#region Script Methods

		private void Answer(Action answer)
		{
			StartCoroutine(AnswerNextFrame(answer));
		}

		private IEnumerator AnswerNextFrame(Action answer)
		{
			// Yielding null resumes the coroutine on the next frame.
			yield return null;
			answer();
		}

		/// <summary>
		/// The village's user with the village's team.
		/// </summary>
		private User GetPlayerUser()
		{
			// The player is built from Cache once. Later changes to the cached team do not reach
			// this User.
			if (player == null)
			{
				global::User villageUser = Cache.Instance.User;
				global::Team villageTeam = Cache.Instance.Team;

				// Each village fighter keeps its position and lined-up flag; heroes also get a
				// Hero built from their ID and name.
				var fighters = villageTeam.Fighters.ConvertAll(x => new Fighter(x.Name, x.ID, x.Position, x.IsLinedUp,
					new Attributes(x.IsTraining, x.IsHero, ConvertRank(x.Rank), x.Health, x.Speed, x.Attack, x.Defense,
					               x.IsHero ? new Hero(x.ID, x.Name, string.Empty) : null)));
				Team team = ConstructTeam(ConvertFormation(villageTeam.Formation), fighters);

				player = new User(villageUser.DeviceID, villageUser.Name, 0, 0, 0, villageUser.GoldStored, villageUser.Cups,
				                  villageUser.RankingClass, villageUser.RankingLevel, team);
			}
			return player;
		}

		private User GetOpponentUser()
		{
			if (opponent == null)
			{
				var fighters = new List<Fighter>();
				for (int i = 0; i < OPPONENT_FIGHTERS; i++)
				{
					// Names run "1" to "11", IDs "tutorial0" to "tutorial10", and position equals
					// i.
					fighters.Add(new Fighter((i + 1).ToString(), OPPONENT_ID + i, i, true,
						new Attributes(false, false, Attributes.Rank.D, OPPONENT_HEALTH, OPPONENT_SPEED, OPPONENT_STRENGTH, OPPONENT_DEFENSE, null)));
				}

				opponent = new User(OPPONENT_ID, OPPONENT_NAME, 0, 0, 0, 0, 0, RankingClass.Unknown, 0,
				                    ConstructTeam(OPPONENT_FORMATION, fighters));
			}
			return opponent;
		}

		/// <summary>
		/// Places the lined up fighters on the formation's lines by position, the others in reserve.
		/// </summary>
		private static Team ConstructTeam(Formations formation, List<Fighter> fighters)
		{
			var team = new Team();
			team.Formation = formation;

			int startingPosition = 0;
			// The lines take consecutive ranges of positions in this order. For example, with
			// counts of 4, 3 and 3, Defense takes 0–3, Midfield 4–6 and Forward 7–9. A lined-up
			// fighter whose position lies past the last range goes on no line.
			foreach (FieldPositions position in new[] { FieldPositions.Defense, FieldPositions.Midfield, FieldPositions.Forward })
			{
				int finalPosition = startingPosition + Team.formationFighterQuantity[(int)formation][(int)position];
				team.AddFighters(position, fighters.FindAll(x => x.isLinedUp && x.position >= startingPosition && x.position < finalPosition));
				startingPosition = finalPosition;
			}
			team.AddFighters(FieldPositions.Reserves, fighters.FindAll(x => !x.isLinedUp));

			return team;
		}

		private static Formations ConvertFormation(Formation formation)
		{
			// Any formation other than Neutral or Offensive maps to Defensive.
			Formations result = Formations.Defensive;
			switch (formation)
			{
			case Formation.Neutral:
				result = Formations.Neutral;
				break;
			case Formation.Offensive:
				result = Formations.Offensive;
				break;
			}
			return result;
		}

		private static Attributes.Rank ConvertRank(Rank rank)
		{
			// Any rank other than A, B or C maps to D.
			Attributes.Rank result = Attributes.Rank.D;
			switch (rank)
			{
			case Rank.A:
				result = Attributes.Rank.A;
				break;
			case Rank.B:
				result = Attributes.Rank.B;
				break;
			case Rank.C:
				result = Attributes.Rank.C;
				break;
			}
			return result;
		}

		#endregion
	}
}
