/*
 * Asynchronous server calls for a match: checking and fetching users and opponents, potions,
 * battle start, dice rolls, hits, and battle end with loot. Most callbacks pass the result
 * followed by two strings and an int.
 */
using System;
using System.Collections.Generic;

namespace Combats
{
	public interface IServerCommunication
	{
		void CheckUser(Action<bool, string, string, int> callback);

		void GetUser(string userId,  Action<User, string, string, int> callback);

		void GetPlayer(Action<User, string, string, int> callback);

		void GetOpponent(int gold, Action<Opponent, string, string, int> callback);

		/// <summary>
		/// This overload's callback receives callbackToReturn as its last argument instead of an
		/// int, so a continuation is carried through the call.
		/// </summary>
		void GetOpponent(int gold, Action<Opponent, string, string, Action<Opponent>> callback, Action<Opponent> callbackToReturn);

		void GetPotions(string userId,  Action<List<Potion>, string, string, int> callback);

		void ConsumePotion(User user, Potion potion, Action<bool, string, string, int> callback);

		/// <summary>
		/// The callback receives a string, a PlayField.FieldSection and two strings, not the usual
		/// trailing int.
		/// </summary>
		void BattleStarts(Action<string, PlayField.FieldSection, string, string> callback);

		void RollD6(int amount, Action<List<int>, string, string, int> callback);

		void HitFighter(User user, Fighter fighter, int damage, Action<Fighter, string, string, int> callback);

		void BattleEnds(int visitorVirtualGoals, int localVirtualGoals, List<Fighter> opponentHurtFighters, List<Fighter> playerHurtFighters, Potion playerUsedPotion, Potion opponentUsedPotion, Action<Loot, string, string, int> callback);
	}
}
