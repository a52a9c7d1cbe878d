/*
 * Keeps a team's fighters and potions per field position. The constructor gives every
 * FieldPositions value an empty fighter list and an empty potion, so those lookups never miss.
 * Changing the formation regroups the Defense, Midfield and Forward fighters by their slot numbers
 * using the per-formation counts in formationFighterQuantity, which also cap AddFighters. Potions
 * stay in place until UsePotion takes and clears them.
 */
using System;
using System.Collections.Generic;

namespace Combats
{
	[Serializable]
	public class Team
	{
		private Formations mFormation;
		private Dictionary<FieldPositions, List<Fighter>> mFighters;
		private Dictionary<FieldPositions, Potion> potions;
	
		/// <summary>
		/// Rows are indexed by formation value, columns by field position value, giving how many
		/// fighters a position holds.
		/// </summary>
		public static int[][] formationFighterQuantity = new[] { new[] { 5, 4, 2, 5 }, new[] { 5, 3, 3, 5 }, new[] { 4, 5, 2, 5 }};

		public Formations Formation {
			get { return mFormation; }
			set { SetFormation(value); }
		}
	
		public Team()
		{
			mFighters = new Dictionary<FieldPositions, List<Fighter>>();
		
			foreach (FieldPositions fieldIndex in Enum.GetValues(typeof(FieldPositions)))
			{
				mFighters.Add(fieldIndex, new List<Fighter>());
			}

			potions = new Dictionary<FieldPositions, Potion>();
			foreach (FieldPositions fieldIndex in Enum.GetValues(typeof(FieldPositions)))
			{
				potions.Add (fieldIndex, new Potion (string.Empty, PotionType.None, fieldIndex));
			}
		}

		public void SetFormation(Formations formation)
		{
			// Setting the current formation again does nothing; a new team starts at the enum's
			// default formation.
			if (formation != mFormation)
			{
				mFormation = formation;

				List<Fighter> teamFighters = new List<Fighter>();

				// Reserves are not gathered, so they keep their list through a formation change.
				teamFighters.AddRange(mFighters[FieldPositions.Defense]);
				teamFighters.AddRange(mFighters[FieldPositions.Midfield]);
				teamFighters.AddRange(mFighters[FieldPositions.Forward]);

				// mFormation is already updated, so the capacity check in AddFighters below uses
				// the new formation.
				var ranksFighters = formationFighterQuantity[(int)formation];

				int currentPosition = 0;
				foreach( FieldPositions i in Enum.GetValues( typeof( FieldPositions ) ) )
				{
					if( i == FieldPositions.Reserves )
						continue;
					List<Fighter> tmp = new List<Fighter> ();
					// Each position claims the next run of slot numbers: if the first non-Reserves
					// position's count is 5, it takes fighters with position 0 to 4 and the next
					// position starts at 5. Fighters whose slot falls in no run are dropped.
					for (int j = currentPosition+ranksFighters[(int)i]; currentPosition < j; currentPosition++) {
						var index = teamFighters.FindIndex (x =>
							x.position == currentPosition);
						if (index != -1) {
							tmp.Add (teamFighters [index]);
						}
					}
					// A fresh list replaces the old one, so lists returned earlier by GetFighters
					// keep their previous contents.
					mFighters[i] = new List<Fighter> ();
					this.AddFighters (i, tmp);
				}
			
			}
		}
	
		/// <summary>
		/// Adds without any capacity check, unlike AddFighters.
		/// </summary>
		public bool AddFighter(FieldPositions position, Fighter fighter)
		{
			bool result = false;
		
			if (mFighters.ContainsKey(position))
			{
				mFighters[position].Add(fighter);
				result = true;
			}
		
			return result;
		}
	
		public bool AddFighters(FieldPositions position, List<Fighter> fighters)
		{
			bool result = false;
			// All or nothing: the whole list is added only if it fits the position's count for the
			// current formation.
			if (mFighters.ContainsKey(position) &&
				mFighters[position].Count + fighters.Count <= formationFighterQuantity[(int)this.Formation][(int)position])
			{
				mFighters[position].AddRange(fighters);
				result = true;
			}
		
			return result;
		}
	
		/// <summary>
		/// Concatenates Defense, Midfield and Forward in that order; Reserves are left out.
		/// </summary>
		public List<Fighter> GetFighters()
		{
			var fighters = new List<Fighter>();

			fighters.AddRange(GetFighters(FieldPositions.Defense));
			fighters.AddRange(GetFighters(FieldPositions.Midfield));
			fighters.AddRange(GetFighters(FieldPositions.Forward));

			return fighters;
		}
		public List<Fighter> GetFighters(FieldPositions position)
		{
			List<Fighter> result = null;

			if (mFighters.ContainsKey(position))
			{
				// Returns the team's own list, so callers that modify it change the team.
				result = mFighters[position];
			}

			return result;
		}
	
		public void SwapFighters(string fighterAID, string fighterBID)
		{
			FieldPositions fieldPositionA, fieldPositionB;
			var fighterA = FindFighter(fighterAID, out fieldPositionA);
			var fighterB = FindFighter(fighterBID, out fieldPositionB);

			if (fighterA != null && fighterB != null)
			{
				int fighterAPos = fighterA.position;
				bool fighterALinedup = fighterA.isLinedUp;

				// Slot number and line-up flag are swapped along with the lists, so a later
				// formation change keeps both fighters where they were moved.
				fighterA.position = fighterB.position;
				fighterA.isLinedUp = fighterB.isLinedUp;

				fighterB.position = fighterAPos;
				fighterB.isLinedUp = fighterALinedup;

				mFighters[fieldPositionA].Remove(fighterA);
				mFighters[fieldPositionB].Remove(fighterB);

				// When both fighters were in the same position, they are re-added at the end of
				// that list in swapped order.
				AddFighter(fieldPositionB, fighterA);
				AddFighter(fieldPositionA, fighterB);
			}
		}

		public Potion UsePotion(FieldPositions position)
		{
			var potion = potions [position];
			// Consuming leaves an empty potion (empty id, None) in the slot.
			potions [position] = new Potion (string.Empty, PotionType.None, position);
			return potion;
		}

		public Potion CheckPotion(FieldPositions position)
		{
			return potions [position];
		}

		public void SetPotion(FieldPositions position, Potion potion)
		{
			potions [position] = potion;
		}
	
		private Fighter FindFighter(string fighterID, out FieldPositions fighterFieldPosition)
		{
			Fighter fighter = null;

			// Midfield is returned when no fighter matches; callers must check the returned
			// fighter for null.
			fighterFieldPosition = FieldPositions.Midfield;

			foreach (var fightersList in mFighters)
			{
				fighter = fightersList.Value.Find(x => x.id == fighterID);
				if (fighter != null)
				{
					fighterFieldPosition = fightersList.Key;
					break;
				}
			}

			return fighter;
		}
	}

}
