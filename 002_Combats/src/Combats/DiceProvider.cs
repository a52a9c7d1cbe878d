/*
 * Editor-created asset that holds die controllers and finds one by its die ID.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Combats
{
	[CreateAssetMenu(fileName="DiceProvider", menuName="Dice Provider", order=999)]
	public class DiceProvider:ScriptableObject
	{
		public List<DieController3d> Dice = new List<DieController3d>();
		
		public DieController3d GetDie(string dieID)
		{
			// Returns the first die whose DieID matches exactly, or null if none does.
			DieController3d die = Dice.Find(x=>string.Equals(x.DieID, dieID));
			
			return die;
		}
	}
}
