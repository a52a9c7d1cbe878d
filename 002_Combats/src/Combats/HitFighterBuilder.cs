/*
 * Builds the body of the hit request that JSONBuilder.GenerateWWW posts to the battle hit path.
 * The body carries the user, battle and fighter ids, the damage dealt, and whether the fighter
 * belongs to the opponent.
 */
using SimpleJSON;

namespace Combats
{
	public class HitFighterBuilder : JSONBuilder
	{
		private string playerId;
		private bool opponent;
		private string fighterId;
		private string battleId;
		private int damage;
		
		public HitFighterBuilder(string playerId, bool opponent, string fighterId, string battleId, int damage)
		{
			this.playerId = playerId;
			this.opponent = opponent;
			this.fighterId = fighterId;
			this.battleId = battleId;
			this.damage = damage;
		}
		
		private static string RELATIVE_URL = "/battle/hit";
		
		public override string RelativeURL
		{
			get{
				return RELATIVE_URL;
			}
		}
		
		private static string USER_ID = "uid";
		private static string BATTLE_ID = "bid";
		private static string FIGHTER_ID = "fid";
		private static string OPPONENT = "opp";
		private static string DAMAGE = "dmg";
		
		public override JSONNode Build()
		{
			JSONNode card = new JSONClass ();
			card[USER_ID] = playerId;
			card[BATTLE_ID] = battleId;
			card[FIGHTER_ID] = fighterId;
			// The flag is sent as the number 1 or 0 rather than as a JSON boolean.
			card[OPPONENT].AsInt = opponent ? 1 : 0;
			card[DAMAGE].AsInt = damage;
			
			return card;
		}
	}
}
