/*
 * Builds the request body for using a potion: a JSON object with the user id under "uid" and the
 * potion id under "id", sent to the "/powerups/use" relative path.
 */
using SimpleJSON;

namespace Combats
{
	public class ConsumePotionBuilder : JSONBuilder
	{
		private string userId;
		private string potionId;
		
		public ConsumePotionBuilder(string userId, string potionId)
		{
			this.userId = userId;
			this.potionId = potionId;
		}
		
		private static string RELATIVE_URL = "/powerups/use";
		
		public override string RelativeURL
		{
			get{
				return RELATIVE_URL;
			}
		}
		
		private static string USER_ID = "uid";
		private static string POTION_ID = "id";
		
		public override JSONNode Build()
		{
			JSONNode card = new JSONClass ();
			card[USER_ID] = userId;
			card[POTION_ID] = potionId;
			
			return card;
		}
	}
}
