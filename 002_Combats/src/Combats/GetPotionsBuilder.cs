/*
 * Builds the request body that asks for a user's potions, and turns the returned JSON array into
 * Potion objects by mapping each entry's numeric type and position codes onto enums.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace Combats
{
	public class GetPotionsBuilder : JSONBuilder
	{
		private string userId;
		
		public GetPotionsBuilder(string userId)
		{
			this.userId = userId;
		}
		
		public static string RELATIVE_URL = "/powerups/get";
		
		public override string RelativeURL
		{
			get{
				return RELATIVE_URL;
			}
		}
		
		public static string USER_ID = "uid";
		
		public override JSONNode Build()
		{
			JSONNode card = new JSONClass ();
			card[USER_ID] = userId;
			
			return card;
		}
		
		/// <summary>
		/// Reads the "id", "t" and "i" fields of each element in array order, so an empty array
		/// yields an empty list.
		/// </summary>
		public static List<Potion> ConstructPotions(JSONNode potions)
		{
			List<Potion> _potions = new List<Potion>();
			
			for (int x = 0; x < potions.Count; x++)
			{
				Potion _potion = new Potion();
				_potion.id = potions[x]["id"].Value;
				_potion.type = ResolvePotionType(potions[x]["t"].AsInt);
				_potion.fieldPosition = ResolveFieldPosition(potions[x]["i"].AsInt);
				
				_potions.Add(_potion);
			}
			
			return _potions;
		}
		
		private static PotionType ResolvePotionType(int potion)
		{
			// The type code is shifted up by one, so a code of 0 becomes the PotionType whose
			// numeric value is 1.
			return (PotionType)(potion+1);
		}
		
		private static FieldPositions ResolveFieldPosition(int fieldPosition)
		{
			return (FieldPositions)fieldPosition;
		}
	}
}
