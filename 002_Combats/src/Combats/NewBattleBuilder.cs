/*
 * Builds the body of the request that starts a battle between the player and an opponent, sending
 * only the two ids. ParseFieldSection reads the section that plays out of the server's reply.
 */
using SimpleJSON;

namespace Combats
{
	public class NewBattleBuilder : JSONBuilder
	{
		private string playerId;
		private string opponentId;
		
		public NewBattleBuilder(string playerId, string opponentId)
		{
			this.playerId = playerId;
			this.opponentId = opponentId;
		}
		
		private static string RELATIVE_URL = "/battle/start";
		
		public override string RelativeURL
		{
			get{
				return RELATIVE_URL;
			}
		}
		
		private static string USER_ID = "uid";
		private static string OPPONENT_ID = "oid";
		/// <summary>
		/// Only ParseFieldSection reads this key; Build does not send it.
		/// </summary>
		private static string SECTION = "sec";
		
		public override JSONNode Build()
		{
			JSONNode card = new JSONClass ();
			card[USER_ID] = playerId;
			card[OPPONENT_ID] = opponentId;
			
			return card;
		}
		
		public static PlayField.FieldSection ParseFieldSection(JSONNode content)
		{
			PlayField.FieldSection section = PlayField.FieldSection.Left;
			// Any value other than left, middle or right falls through the switch and leaves the
			// initial Left.
			switch (content[SECTION].Value)
			{
			case "left":
				section = PlayField.FieldSection.Left;
				break;
			case "middle":
				section = PlayField.FieldSection.Middle;
				break;
			case "right":
				section = PlayField.FieldSection.Right;
				break;
			}
			return section;
		}
	}
}
