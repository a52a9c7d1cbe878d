/*
 * Requests a user's team and rebuilds it from the response. The formation string selects a
 * Formations value, and the fighters are parsed and sorted. They are then split into defense,
 * midfield, forward and reserves, and each potion is attached under its own field position. A
 * lined-up fighter's line is found by comparing its position with running totals of
 * Team.formationFighterQuantity for the chosen formation, taken in the numeric order of
 * FieldPositions.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;

namespace Combats
{
	public class GetTeamBuilder : JSONBuilder
	{
		private string userId;
		
		public GetTeamBuilder(string userId)
		{
			this.userId = userId;
		}
		
		private static string RELATIVE_URL = "/players/get";
		
		public override string RelativeURL{
			
			get{
				return RELATIVE_URL;
			}
		}
		
		private static string USER_ID = "uid";
		
		/// <summary>
		/// Joins the two strings with no separator, so a base URL that ends in "/" produces a
		/// doubled slash.
		/// </summary>
		public string GetURL( string baseURL ){
			return baseURL + RELATIVE_URL;
		}
		
		public override JSONNode Build()
		{
			JSONNode card = new JSONClass ();
			card[USER_ID] = userId;
			
			return card;
		}
		
		public static Team ConstructTeam( List<Potion> potions, JSONNode formation, JSONNode teamContent )
		{
			Team team = new Team();
			
			team.Formation = ParseFormation( formation.Value );
			
			// Each line below is selected by flag and position range, so the split does not depend
			// on the sort order of this list.
			List<Fighter> fighters = ExtractFighters( teamContent );
			
			List<Fighter> defenders = GetPositionFighters( team.Formation, FieldPositions.Defense, fighters );
			List<Fighter> midfielders = GetPositionFighters( team.Formation, FieldPositions.Midfield, fighters );
			List<Fighter> forwards = GetPositionFighters( team.Formation, FieldPositions.Forward, fighters );
			List<Fighter> reserves = GetPositionFighters( team.Formation, FieldPositions.Reserves, fighters );
			
			team.AddFighters( FieldPositions.Defense, defenders );
			team.AddFighters( FieldPositions.Midfield, midfielders );
			team.AddFighters( FieldPositions.Forward, forwards );
			team.AddFighters( FieldPositions.Reserves, reserves );
			
			// Potions are attached only after every line has its fighters.
			foreach (Potion p in potions) {
				team.SetPotion(p.fieldPosition, p); 
			}
			
			return team;
		}
		
		private static List<Fighter> GetPositionFighters(Formations formation, FieldPositions position, List<Fighter> fighters){
			List<Fighter> _fighters = new List<Fighter>();
			
			// Reserves are all fighters that are not lined up, whatever their position, while the
			// other lines take only lined-up fighters inside a position range.
			if( position == FieldPositions.Reserves )
			{
				_fighters = fighters.FindAll(x => x.isLinedUp == false);
			}else{
				List<Fighter> lineUp = fighters.FindAll(x => x.isLinedUp == true);
				int startingPosition = 0;
				int finalPosition = 0;
				// The start is the sum of the counts of every line whose enum value is below this
				// one, and the end adds this line's count; with counts 4,4,2 and index 1, the
				// start is 4 and the end is 8, so positions 4 to 7 are taken.
				for( int x = 0; x < (int)position; x++ ){

					startingPosition += Team.formationFighterQuantity[(int)formation][x];

				}
				
				finalPosition = startingPosition + Team.formationFighterQuantity[(int)formation][(int)position];
				
				_fighters.AddRange(lineUp.FindAll( x => ( x.position >= startingPosition && x.position < finalPosition ) ));
			}
			
			return _fighters;
		}
		
		private static List<Fighter> ExtractFighters(JSONNode fighters)
		{
			List<Fighter> _fighters = new List<Fighter>();
			for (int x = 0; x < fighters.Count; x++)
			{
				JSONNode f =  fighters[x];
				_fighters.Add( ExtractFighter( f ) );	
			}
			// Orders fighters by isLinedUp, with false before true, and then by position, so
			// reserves come first.
			_fighters.Sort
			(
				delegate(Fighter a, Fighter b)
				{
					int comparison = a.isLinedUp.CompareTo( b.isLinedUp );
					if( comparison == 0 )
					{
						comparison = a.position.CompareTo( b.position );
					}
					return comparison;
				}
			);
			return _fighters;
		}
		
		public static Fighter ExtractFighter( JSONNode fighter ){
			Attributes atts = new Attributes(
					fighter["trn"].AsBool, 
				fighter["hero"].AsBool, 
				ParseRank( fighter["cls"].Value ), 
				fighter["Health"].AsInt, 
				fighter["Speed"].AsInt, 
				fighter["Attack"].AsInt, 
				fighter["Defense"].AsInt,
				ExtractHeroInfo(fighter) 
				 );
			
			// Hero fighters take their name from "name" and other fighters from "n".
			String fighterName = fighter["hero"].AsBool ? fighter["name"] : fighter["n"];
				
			Fighter _fighter = new Fighter( fighterName, fighter["id"].Value, fighter["pos"].AsInt, fighter["lnp"].AsBool , atts );

			return _fighter;
		}
		
		public static Hero ExtractHeroInfo( JSONNode fighter ){
			Hero hero = null;
			
			// Non-hero fighters get a null Hero.
			if (fighter["hero"].AsBool) {
				hero = new Hero(fighter["id"].Value, fighter["name"].Value, fighter["icon"]["url"].Value);
			}
			
			return hero;
		}
		
		private static Attributes.Rank ParseRank( string rank )
		{
			// Any other string, including an empty or upper-case one, falls back to D.
			Attributes.Rank _rank = Attributes.Rank.D;
			switch (rank)
			{
			case "a":
				_rank = Attributes.Rank.A;
				break;	
			case "b":
				_rank = Attributes.Rank.B;
				break;
			case "c":
				_rank = Attributes.Rank.C;
				break;
			case "d":
				_rank = Attributes.Rank.D;
				break;
			}
			return _rank;
		}
		
		private static Formations ParseFormation( string formation )
		{
			// Unrecognised formation strings fall back to Defensive, the same result as "4-4-2".
			Formations _formation = Formations.Defensive;
			switch (formation)
			{
			case "4-4-2":
				_formation = Formations.Defensive;
				break;	
			case "4-3-3":
				_formation = Formations.Neutral;
				break;
			case "3-5-2":
				_formation = Formations.Offensive;
				break;
			}
			return _formation;
		}
	}
}
