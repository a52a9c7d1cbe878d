/*
 * Builds the body of the request for a new opponent. It sends the player's id along with the gold
 * and the index of the last opponent, and the two numbers go out as JSON integers rather than
 * strings.
 */
using SimpleJSON;

namespace Combats
{
	public class NewOpponentBuilder : JSONBuilder
	{
		private string playerId;
		private int gold;
		private int lastOpponentIndex;
		
		public NewOpponentBuilder(string playerId, int gold, int lastOpponentIndex)
		{
			this.playerId = playerId;
			this.gold = gold;
			this.lastOpponentIndex = lastOpponentIndex;
		}
		
		private static string RELATIVE_URL = "/battle/opponent/new";
		
		public override string RelativeURL
		{
			get{
				return RELATIVE_URL;
			}
		}
		
		private static string USER_ID = "uid";
		private static string GOLD = "gold";
		private static string LAST_INDEX = "index";
		
		public override JSONNode Build()
		{
			JSONNode card = new JSONClass ();
			card[USER_ID] = playerId;
			card[GOLD].AsInt = gold;
			card[LAST_INDEX].AsInt = lastOpponentIndex;
			
			return card;
		}
	}
}
