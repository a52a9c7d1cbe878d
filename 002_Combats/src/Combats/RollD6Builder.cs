/*
 * Builds the body of a request to roll an amount of dice in a battle. ConstructDiceList reads the
 * rolled values back from the dice array in the server's reply.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace Combats
{
	public class RollD6Builder : JSONBuilder
	{
		private string playerId;
		private string battleId;
		private int amount;
		
		public RollD6Builder(string playerId, string battleId, int amount)
		{
			this.playerId = playerId;
			this.battleId = battleId;
			this.amount = amount;
		}
		
		private static string RELATIVE_URL = "/battle/dice";
		
		public override string RelativeURL
		{
			get{
				return RELATIVE_URL;
			}
		}
		
		private static string USER_ID = "uid";
		private static string BATTLE_ID = "bid";
		private static string AMOUNT = "amt";
		private static string DICE = "dice";
		
		public override JSONNode Build()
		{
			JSONNode card = new JSONClass ();
			card[USER_ID] = playerId;
			card[BATTLE_ID] = battleId;
			card[AMOUNT].AsInt = amount;
			
			return card;
		}
		
		/// <summary>
		/// Adds one int per entry of the reply's dice array, in reply order, so an empty array
		/// gives an empty list.
		/// </summary>
		public static List<int> ConstructDiceList(JSONNode content)
		{
			List<int> dice = new List<int>();
			JSONNode values = content[DICE];
			
			for (int x = 0; x < values.Count; x++)
			{
				dice.Add(values[x].AsInt);
			}
			
			return dice;
		}
	}
}
