/*
 * Holds the avatar, medal and hero torso sprite sets, each indexed by rank, and converts a rank
 * into that index.
 */
using static Combats.Attributes;
using UnityEngine;

public class FighterVisualData : ScriptableObject {
	[Header("Regular")]
	public Sprite[]	Medal;
	public Sprite[] Avatar;
	public Sprite[] OpponentAvatar;
	
	[Header("Hero")]
	public Sprite[] HeroTorso;
	public Sprite[] OpponentHeroTorso;
	public Sprite[]	HeroMedal;

	public static int RankToIndex(Rank rank) {
		int result;
		
		switch(rank) {
			// D, C, B and A map to 0 to 3, and any other rank falls through default to 0, so each
			// sprite array needs at least four entries.
			default:
			case Rank.D:
				result = 0;
				break;
			
			case Rank.C:
				result = 1;
				break;
			
			case Rank.B:
				result = 2;
				break;
			
			case Rank.A:
				result = 3;
				break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Same mapping as RankToIndex, written with the fully qualified rank type.
	/// </summary>
	public static int CombatsRankToIndex(Combats.Attributes.Rank rank) {
		int result;
		
		switch(rank) {
			default:
			case Combats.Attributes.Rank.D:
				result = 0;
				break;
			
			case Combats.Attributes.Rank.C:
				result = 1;
				break;
			
			case Combats.Attributes.Rank.B:
				result = 2;
				break;
			
			case Combats.Attributes.Rank.A:
				result = 3;
				break;
		}
		
		return result;
	}
}
