using System.Collections.Generic;
using SimpleJSON;

namespace Combats
{
	public class ViewOpponentBuilder : JSONBuilder
	{
		private string playerId;
		private string opponentId;
		
		public ViewOpponentBuilder(string playerId, string opponentId)
		{
			this.playerId = playerId;
			this.opponentId = opponentId;
		}
		
		private static string RELATIVE_URL = "/battle/opponent/view";
		
		public override string RelativeURL
		{
			get{
				return RELATIVE_URL;
			}
		}
		
		private static string USER_ID = "uid";
		private static string OPPONENT_ID = "oid";
		
		public override JSONNode Build()
		{
			JSONNode card = new JSONClass ();
			card[USER_ID] = playerId;
			card[OPPONENT_ID] = opponentId;
			
			return card;
		}
		
		/// <summary>
		/// Builds a user with its team from one content: the user keys read by GetUserBuilder, the team keys
		/// read by GetTeamBuilder and the potions read by GetPotionsBuilder.
		/// </summary>
		public static User ConstructUser(JSONNode content)
		{
			List<Potion> potions = GetPotionsBuilder.ConstructPotions(content["pwu"]["spwu"]);
			Team team = GetTeamBuilder.ConstructTeam(potions, content["str"], content["pl"]);
			
			return GetUserBuilder.ConstructUser(content, team);
		}
	}
}
