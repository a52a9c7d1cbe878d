/*
 * Builds the JSON body for the battle end request: user and battle ids, the two scores, each
 * side's used potion ID, and one object per side listing the hurt fighters.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace Combats{
	public class BattleEndsBuilder : JSONBuilder{
		private static string RELATIVE_URL = "/battle/end";
		private static string USER_ID = "uid";
		private static string BATTLE_ID = "bid";
		private static string LOCAL_SCORE = "lscr";
		private static string VISITOR_SCORE = "vscr";

		private static string OPPONENT_HURT_PLAYERS = "plo";
		private static string VISITOR_HURT_PLAYERS = "pl";

		private static string PLAYER_USED_POTION = "pw";
		private static string OPPONENT_USED_POTION = "pwo";
		
		private string userId;
		private string battleId;
		private int visitorScore;
		private int localScore;
		private List<Fighter> opponentHurtFighters;
		private List<Fighter> visitorHurtFighters;
		private Potion playerUsedPotion;
		private Potion opponentUsedPotion;

		/// <summary>
		/// Scores come from the goal counts when both are 0 or more. Otherwise each side scores the
		/// number of the other side's hurt fighters. For example, goals -1 and 3, with 2 opponent
		/// and 1 visitor hurt fighters, give visitorScore 2 and localScore 1.
		/// </summary>
		public BattleEndsBuilder(string userId, string battleId, int playerVirtualGoals, int opponentVirtualGoals, 
		                          List<Fighter> opponentHurtFighters, List<Fighter> visitorHurtFighters, 
		                         Potion playerUsedPotion, Potion opponentUsedPotion)
		{
			this.userId = userId;
			this.battleId = battleId;

			if (playerVirtualGoals >= 0 && opponentVirtualGoals >= 0)
			{
				this.visitorScore = playerVirtualGoals;
				this.localScore = opponentVirtualGoals;
			}
			else
			{
				this.visitorScore = opponentHurtFighters.Count;
				this.localScore = visitorHurtFighters.Count;
			}

			this.opponentHurtFighters = opponentHurtFighters;
			this.visitorHurtFighters = visitorHurtFighters;

			this.playerUsedPotion = playerUsedPotion;
			this.opponentUsedPotion = opponentUsedPotion;

		}

		public override string RelativeURL { get { return RELATIVE_URL; } }
		
		public override JSONNode Build()
		{
			JSONNode node = new JSONClass();

			node[USER_ID] = userId;
			node[BATTLE_ID] = battleId;
			node[VISITOR_SCORE].AsInt = visitorScore;
			node[LOCAL_SCORE].AsInt = localScore;
			// Both potions are dereferenced here, so both must be non-null when Build runs.
			node[PLAYER_USED_POTION] = playerUsedPotion.id;
			node[OPPONENT_USED_POTION] = opponentUsedPotion.id;

			node[OPPONENT_HURT_PLAYERS] = GetHurtFighters(opponentHurtFighters);
			node[VISITOR_HURT_PLAYERS] = GetHurtFighters(visitorHurtFighters);
			
			return node;
		}

		/// <summary>
		/// Returns an object keyed by fighter id, each with value 1. An empty list gives an empty
		/// object, and duplicate ids collapse into one key.
		/// </summary>
		private JSONNode GetHurtFighters(List<Fighter> fighters)
		{
			JSONNode node = new JSONClass();

			foreach (Fighter fighter in fighters)
			{
				node[fighter.id].AsInt = 1;
			}
			return node;
		}
	}
}
