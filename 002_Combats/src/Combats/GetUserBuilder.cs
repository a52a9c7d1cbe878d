/*
 * Builds the request body for fetching a user, and assembles a User from the response fields
 * together with a Team built beforehand.
 */
using System;
using SimpleJSON;

namespace Combats
{
	public class GetUserBuilder : JSONBuilder
	{
		private string userId;
		
		public GetUserBuilder(string userId)
		{
			this.userId = userId;
		}
		
		private static string RELATIVE_URL = "/user/get";
		
		public override string RelativeURL
		{
			get{
				return RELATIVE_URL;
			}
		}
		
		private static string USER_ID = "uid";
		
		public override JSONNode Build()
		{
			JSONNode card = new JSONClass ();
			card[USER_ID] = userId;
			
			return card;
		}
		
		public static User ConstructUser( JSONNode userNode, Team team)
		{
			RankingClass rankingClass = RankingClass.Unknown;
			int rankingValue = 0;
			// The rank is parsed only when it is present and non-empty; otherwise the class stays
			// Unknown and the value stays 0.
			if (!String.IsNullOrEmpty(userNode["rank"].Value)) 
			{
				Ranking.ParseClass( userNode["rank"], out rankingClass, out rankingValue);

			}
			
			// Experience, gold and cups are read from the "cnt" fields of nested objects, and the
			// experience limit is read from "lim".
			User user = new User( userNode["uid"].Value, 
			    userNode["usn"].Value, 
				userNode["lvl"].AsInt, 
				userNode["exp"]["cnt"].AsInt, 
				userNode["exp"]["lim"].AsInt, 
				userNode["gold"]["cnt"].AsInt,
				userNode["cups"]["cnt"].AsInt,
				rankingClass, rankingValue,
				team
			 );
			
			return user;
		}
	}
}
