/*
 * Builds the request for the battle user view: a JSON object carrying the user's ID under "uid".
 */
using SimpleJSON;

namespace Combats
{
	public class ViewUserBuilder : JSONBuilder
	{
		private string userId;
		
		public ViewUserBuilder(string userId)
		{
			this.userId = userId;
		}
		
		private static string RELATIVE_URL = "/battle/user/view";
		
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
	}
}
